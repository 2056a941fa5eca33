/*
 * Holds an integer restriction made of an ordered run of numeric sub-sequences and ranges, and
 * treats all their values as one flat list. LoadXml reads the element's default and null
 * attributes, loads each RestrictionNumSequence or RestrictionNumRange child into m_Sequences, and
 * only then sets the default and null values, because both are taken from or checked against the
 * loaded values. The indexer, Count, Contains and IndexOf all walk m_Sequences in load order, so a
 * flat index is the sum of the counts of earlier sub-sequences plus a position inside one of them.
 * Enumeration and data binding go through the nested enumerator and read-only list adapter, which
 * read values through that flat indexer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;

namespace PanelDefinition {
    internal class CNumericList : CRestriction, INumSequence, ICollection, IListSource {

        /// <summary>
        /// ArrayList of sub-sequences that can load itself from XML and gives typed access through
        /// INumSequences; the explicit members cast each stored element to INumSequence, so an
        /// element of another type throws InvalidCastException there.
        /// </summary>
        protected class CNumericSequences : ArrayList, INumSequences {
            public void LoadXml(XmlTextReader xmlRdr) {
                LoadXmlNumericSequences(xmlRdr);
            }

            /// <summary>
            /// Reads the children of the current element until its matching end tag, accepting only
            /// RestrictionNumSequence and RestrictionNumRange and throwing on any other name. The
            /// Read after each child moves past that child's last node, so child loaders are
            /// expected to stop on their own end tag, as CNumericSequence does.
            /// </summary>
            protected void LoadXmlNumericSequences(XmlTextReader xmlRdr) {
                string sName = xmlRdr.Name;

                xmlRdr.Read();
                xmlRdr.MoveToContent();
                while (xmlRdr.NodeType != XmlNodeType.EndElement || xmlRdr.Name != sName) {
                    string sArgName = xmlRdr.Name;
                    switch (sArgName) {
                        case "RestrictionNumSequence":
                            LoadXmlNumericSequence(xmlRdr);
                            break;
                        case "RestrictionNumRange":
                            LoadXmlNumericRange(xmlRdr);
                            break;
                        default:
                            throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlNumericSequences", xmlRdr);
                    }
                    xmlRdr.Read();
                    xmlRdr.MoveToContent();
                }
            }
            protected void LoadXmlNumericSequence(XmlTextReader xmlRdr) {
                CNumericSequence numList = new CNumericSequence();
                numList.LoadXml(xmlRdr);
                Add(numList);
            }

            protected void LoadXmlNumericRange(XmlTextReader xmlRdr) {
                CNumericRange numRange = new CNumericRange();
                numRange.LoadXml(xmlRdr);
                Add(numRange);
            }

            INumSequence INumSequences.this[int index] {
                get { return (INumSequence)this[index]; }
                set { this[index] = value; }
            }

            bool INumSequences.Contains(INumSequence value) {
                return this.Contains(value);
            }

            int INumSequences.IndexOf(INumSequence value) {
                return IndexOf(value);
            }

            int INumSequences.Count => this.Count;
        }

        /// <summary>
        /// Sub-sequences in XML order; this order fixes the flat index of every value.
        /// </summary>
        protected CNumericSequences m_Sequences;
        /// <summary>
        /// This and m_NullValue are set only at the end of loading and always hold members of the
        /// list, since SetDefaultValue and SetNullValue throw otherwise.
        /// </summary>
        protected int m_DefaultValue;
        protected int m_NullValue;

        #region Public Interface
        public CNumericList() {
            m_Sequences = new CNumericSequences();
        }

        public void LoadXml(XmlTextReader xmlRdr) {
            LoadXmlNumericList(xmlRdr);
        }

        /// <summary>
        /// The default and null attributes are read first, while the reader is still on the start
        /// element, because the Read below moves off it and GetAttribute would no longer see them.
        /// </summary>
        protected void LoadXmlNumericList(XmlTextReader xmlRdr) {
            string sName = xmlRdr.Name;

            String sDefaultValue = LoadXmlDefaultValue(xmlRdr);
            String sNull = LoadXmlNullValue(xmlRdr);

            xmlRdr.Read();
            xmlRdr.MoveToContent();
            // Runs until the end tag with the same name as the starting element; each pass
            // dispatches one child and then steps to the next content node.
            while (xmlRdr.NodeType != XmlNodeType.EndElement || xmlRdr.Name != sName) {
                string sArgName = xmlRdr.Name;
                switch (sArgName) {
                    case "RestrictionNumSequence":
                        LoadXmlNumericSequence(xmlRdr);
                        break;
                    case "RestrictionNumRange":
                        LoadXmlNumericRange(xmlRdr);
                        break;
                    default:
                        throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlNumericSequence", xmlRdr);
                }
                xmlRdr.Read();
                xmlRdr.MoveToContent();
            }
            // NOTE:  SetDefaultValue relies on all the restriction sequences being
            // loaded into the restriction list before the default value is set.
            // The restriction sequences are loaded by the parsing of the xml above, 
            // where they are added to the list.
            SetDefaultValue(sDefaultValue);
            SetNullValue(sNull);

        }

        protected String LoadXmlDefaultValue(XmlTextReader xmlRdr) {
            String sAttributeKey = "default";
            return xmlRdr.GetAttribute(sAttributeKey);
        }

        /// <summary>
        /// Uses the parsed attribute when present, otherwise the first flat value, e.g.
        /// sub-sequences {2,4,6} give 2. The result must be in the list: default="5" fails Validate
        /// and throws CTraceException. With no attribute and an empty list, this[0] throws
        /// ArgumentOutOfRangeException; a non-numeric attribute makes Int32.Parse throw
        /// FormatException.
        /// </summary>
        protected void SetDefaultValue(String sDefaultValue) {
            Int32 iDefault = 0;

            if (sDefaultValue != null) {
                iDefault = Int32.Parse(sDefaultValue);
            }
            else {
                iDefault = this[0];
            }

            if (Validate(iDefault)) {
                m_DefaultValue = iDefault;
            }
            else {
                throw new CTraceException(string.Format("Invalid default value found in {0}.SetDefaultValue", GetType()));
            }
        }

        protected String LoadXmlNullValue(XmlTextReader xmlRdr) {
            String sAttributeKey = "null";
            return xmlRdr.GetAttribute(sAttributeKey);
        }

        /// <summary>
        /// Same rules as SetDefaultValue, applied to the null attribute.
        /// </summary>
        protected void SetNullValue(String sNullValue) {
            Int32 iNull = 0;

            if (sNullValue != null) {
                iNull = Int32.Parse(sNullValue);
            }
            else {
                iNull = this[0];
            }

            if (Validate(iNull)) {
                m_NullValue = iNull;
            }
            else {
                throw new CTraceException(string.Format("Invalid Null value found in {0}.SetNullValue", GetType()));
            }
        }

        /// <summary>
        /// Each loaded child is appended to m_Sequences, so XML order becomes flat index order.
        /// </summary>
        protected void LoadXmlNumericRange(XmlTextReader xmlRdr) {
            CNumericRange numRange = new CNumericRange();
            numRange.LoadXml(xmlRdr);
            m_Sequences.Add(numRange);
        }

        protected void LoadXmlNumericSequence(XmlTextReader xmlRdr) {
            CNumericSequence numList = new CNumericSequence();
            numList.LoadXml(xmlRdr);
            m_Sequences.Add(numList);
        }

        /// <summary>
        /// Maps a flat index to one sub-sequence. iRunningCount holds the flat index of the last
        /// value covered so far and iRunningStartIndex the flat index of the current sub-sequence's
        /// first value. Example with counts 3 and 4, index 5: after the first, running is 2 and
        /// start becomes 3; after the second, running is 6, so it returns item 5 - 3 = 2 of the
        /// second sub-sequence.
        /// </summary>
        public Int32 this[Int32 index] {
            get {
                // Count sums all sub-sequences, so this bounds check walks them once before the
                // lookup walks them again.
                if (index < 0 || index >= Count) {
                    throw new ArgumentOutOfRangeException();
                }
                Int32 iRunningCount = -1;
                Int32 iRunningStartIndex = 0;
                foreach (INumSequence numSeq in m_Sequences) {
                    iRunningCount += numSeq.Count;
                    if (iRunningCount >= index) {
                        return numSeq[index - iRunningStartIndex];
                    }
                    iRunningStartIndex = iRunningCount + 1;
                }
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// True when any sub-sequence holds the value; a value repeated across sub-sequences still
        /// just gives true.
        /// </summary>
        public bool Contains(int value) {
            foreach (Object obj in m_Sequences) {
                if (((INumSequence)obj).Contains(value)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the flat index of the first match, searching sub-sequences in order. Example:
        /// counts 3 and 4, value found at position 1 of the second gives 3 + 1 = 4. Returns -1 when
        /// no sub-sequence holds it.
        /// </summary>
        public int IndexOf(int value) {
            // The index of the first item in each sequence
            int indexInSequence = 0;
            // The running count of indexes across sequences
            int RunningCount = 0;
            foreach (INumSequence seq in m_Sequences) {
                indexInSequence = seq.IndexOf(value);
                if (indexInSequence >= 0) {
                    return RunningCount + indexInSequence;
                }
                else {
                    RunningCount += seq.Count;
                }
            }
            return -1;
        }
        public override object DefaultValue => m_DefaultValue;

        public override object NullValue => m_NullValue;

        public override RESTRICTION_TYPE Type => RESTRICTION_TYPE.RESTRICTION_NUM_SEQUENCE;

        /// <summary>
        /// Accepts only values CDotNetDataType.IsIntegral approves; their string form is parsed as
        /// Int32, so an integral value outside the Int32 range makes Int32.Parse throw
        /// OverflowException instead of returning false.
        /// </summary>
        public override bool Validate(object val) {
            if (CDotNetDataType.IsIntegral(val)) {
                return Contains(Int32.Parse(val.ToString()));
            }
            else {
                // type is invalid.
                return false;
            }

        }

        /// <summary>
        /// BaseValue and CellValue both return the value as an Int32 when it validates and
        /// otherwise throw ArgumentOutOfRangeException, naming &lt;Null&gt; for a null value.
        /// </summary>
        public override object BaseValue(object value) {
            if (Validate(value)) {
                return Int32.Parse(Convert.ToString(value));
            }
            else {
                throw new ArgumentOutOfRangeException("value", (value == null ? "Argument out of range <Null>" : "Argument out of range " + Convert.ToString(value)));
            }
        }

        public override object CellValue(object value) {
            if (Validate(value)) {
                return Int32.Parse(Convert.ToString(value));
            }
            else {
                throw new ArgumentOutOfRangeException("value", (value == null ? "Argument out of range <Null>" : "Argument out of range " + Convert.ToString(value)));
            }
        }

        public bool IsSynchronized => false;

        /// <summary>
        /// Recomputed on each call by summing sub-sequence counts; nothing is cached.
        /// </summary>
        public int Count {
            get {
                Int32 iCount = 0;
                foreach (INumSequence seq in m_Sequences) {
                    iCount += seq.Count;
                }
                return iCount;
            }
        }
        public void CopyTo(Array array, int index) {
        }

        public object SyncRoot => null;

        /// <summary>
        /// Each Current read goes through the flat indexer, so it walks the sub-sequences again.
        /// </summary>
        public IEnumerator GetEnumerator() {
            return new CNumericListEnumerator(this);
        }

        /// <summary>
        /// Returns a read-only adapter over this list, so bound controls see the flat values.
        /// </summary>
        public IList GetList() {
            return new CNumericListSource(this);
        }

        public bool ContainsListCollection => true;

        /// <summary>
        /// Typed view of a sub-sequence list, used by CNumericSequencesEnumerator.
        /// </summary>
        internal interface INumSequences {
            INumSequence this[int index] { get; set; }
            bool Contains(INumSequence value);
            int IndexOf(INumSequence value);
            int Count { get; }
        }

        /// <summary>
        /// Read-only IList over any INumSequence: reads, Count, enumeration and CopyTo go to the
        /// wrapped sequence, and every mutating member throws NotSupportedException.
        /// </summary>
        protected class CNumericListSource : IList {
            private INumSequence m_List;
            public CNumericListSource(INumSequence seq) {
                m_List = seq;
            }

            public bool IsReadOnly => true;

            public object this[int index] {
                get { return m_List[index]; }
                set { throw new NotSupportedException(); }
            }

            public void RemoveAt(int index) {
                throw new NotSupportedException();
            }

            public void Insert(int index, object value) {
                throw new NotSupportedException();
            }

            public void Remove(object value) {
                throw new NotSupportedException();

            }

            /// <summary>
            /// Contains and IndexOf unbox the argument to Int32, so a boxed value of another type
            /// throws InvalidCastException and null throws NullReferenceException.
            /// </summary>
            public bool Contains(object value) {
                return m_List.Contains((Int32)value);
            }

            public void Clear() {
                throw new NotSupportedException();
            }

            public int IndexOf(object value) {
                return m_List.IndexOf((Int32)value);
            }

            public int Add(object value) {
                throw new NotSupportedException();
            }

            public bool IsFixedSize => true;

            #region ICollection Members

            public bool IsSynchronized => m_List.IsSynchronized;

            public int Count => m_List.Count;

            public void CopyTo(Array array, int index) {
                m_List.CopyTo(array, index);
            }

            public object SyncRoot => m_List.SyncRoot;

            #endregion

            #region IEnumerable Members

            public IEnumerator GetEnumerator() {
                return m_List.GetEnumerator();
            }

            #endregion
        }

        /// <summary>
        /// Walks a sub-sequence list by index through INumSequences.
        /// </summary>
        protected class CNumericSequencesEnumerator : IEnumerator {
            private CNumericList.INumSequences m_coll;
            private Int32 m_CurrentIndex = -1;

            public CNumericSequencesEnumerator(CNumericList.INumSequences lists) {
                m_coll = lists;
                m_CurrentIndex = -1;
            }

            /// <summary>
            /// Past the last element it resets to -1 and returns false, so Current then throws
            /// InvalidOperationException and a further MoveNext starts again from index 0.
            /// </summary>
            public Boolean MoveNext() {
                m_CurrentIndex++;
                if (m_CurrentIndex < m_coll.Count) {
                    return true;
                }
                else {
                    m_CurrentIndex = -1;
                    return false;
                }
            }

            public Object Current {
                get {
                    if (m_CurrentIndex <= -1)
                        throw new InvalidOperationException();
                    return m_coll[m_CurrentIndex];
                }
            }

            public void Reset() {
                m_CurrentIndex = -1;
            }
        }

        /// <summary>
        /// Same index walk as CNumericSequencesEnumerator, but over the flat values of an
        /// INumSequence.
        /// </summary>
        protected class CNumericListEnumerator : IEnumerator {
            private INumSequence m_coll;
            private Int32 m_CurrentIndex = -1;

            public CNumericListEnumerator(INumSequence list) {
                m_coll = list;
                m_CurrentIndex = -1;
            }

            public Boolean MoveNext() {
                m_CurrentIndex++;
                if (m_CurrentIndex < m_coll.Count) {
                    return true;
                }
                else {
                    m_CurrentIndex = -1;
                    return false;
                }
            }

            public Object Current {
                get {
                    if (m_CurrentIndex <= -1)
                        throw new InvalidOperationException();
                    return m_coll[m_CurrentIndex];
                }
            }
            public void Reset() {
                m_CurrentIndex = -1;
            }
        }
        #endregion
    }
}
