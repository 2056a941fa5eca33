/*
 * Holds an integer restriction as an explicit list of values read from NumericValue child
 * elements, and validates a value by checking membership in that list. Loading must finish before
 * DefaultValue or NullValue are read, since both are set to the first loaded value at the end of
 * LoadXml.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;

namespace PanelDefinition {
    internal class CNumericSequence : CRestriction, INumSequence, ICollection, IListSource {
        private ArrayList m_Sequence;
        int m_DefaultValue;
        int m_NullValue;

        #region Public Interface
        public CNumericSequence() {
            m_Sequence = new ArrayList();
        }

        public void LoadXml(XmlTextReader xmlRdr) {
            LoadXmlNumericSequence(xmlRdr);
        }

        /// <summary>
        /// Leaves the reader on this element's end tag. With no NumericValue child, this[0] throws
        /// ArgumentOutOfRangeException from the ArrayList.
        /// </summary>
        protected void LoadXmlNumericSequence(XmlTextReader xmlRdr) {
            string sName = xmlRdr.Name;

            xmlRdr.Read();
            xmlRdr.MoveToContent();
            // CNumericValue leaves the reader on each child's end tag, so the Read below moves to
            // the next sibling; any child name other than NumericValue throws.
            while (xmlRdr.NodeType != XmlNodeType.EndElement || xmlRdr.Name != sName) {
                string sArgName = xmlRdr.Name;
                switch (sArgName) {
                    case "NumericValue":
                        LoadXmlNumericValue(xmlRdr);
                        break;
                    default:
                        throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlNumericSequence", xmlRdr);
                }
                xmlRdr.Read();
                xmlRdr.MoveToContent();
            }

            // Default value is the value of the first item in the sequence
            m_DefaultValue = this[0];

            // Null value is the value of the first item in the sequence
            m_NullValue = this[0];
        }

        protected void LoadXmlNumericValue(XmlTextReader xmlRdr) {
            CNumericValue numValue = new CNumericValue();
            numValue.LoadXml(xmlRdr);
            m_Sequence.Add(numValue.Value);
        }

        /// <summary>
        /// Values are stored boxed in the ArrayList; the setter replaces a value without any check
        /// against the restriction.
        /// </summary>
        public int this[int index] {
            get { return (int)m_Sequence[index]; }
            set { m_Sequence[index] = value; }
        }

        /// <summary>
        /// Membership uses ArrayList equality on boxed Int32, which compares by value.
        /// </summary>
        public bool Contains(int value) {
            return m_Sequence.Contains(value);
        }

        public int IndexOf(int value) {
            return m_Sequence.IndexOf(value);
        }

        public bool IsSynchronized => m_Sequence.IsSynchronized;

        public int Count => m_Sequence.Count;

        public void CopyTo(Array array, int index) {
            m_Sequence.CopyTo(array, index);
        }

        public object SyncRoot => m_Sequence.SyncRoot;

        public IEnumerator GetEnumerator() {
            return m_Sequence.GetEnumerator();
        }

        /// <summary>
        /// Returns the internal ArrayList itself, so changes made through it alter this sequence.
        /// </summary>
        public IList GetList() {
            return m_Sequence;
        }

        public bool ContainsListCollection => true;

        public override object DefaultValue {
            get { return m_DefaultValue; }
        }

        public override object NullValue {
            get { return m_NullValue; }
        }

        public override RESTRICTION_TYPE Type => RESTRICTION_TYPE.RESTRICTION_NUM_SEQUENCE;

        /// <summary>
        /// Unlike CNumericList, BaseValue and CellValue return null instead of throwing when the
        /// value does not validate.
        /// </summary>
        public override object BaseValue(object value) {
            if (Validate(value)) {
                return Int32.Parse(Convert.ToString(value));
            }
            else {
                return null;
            }
        }

        public override object CellValue(object value) {
            if (Validate(value)) {
                return Int32.Parse(Convert.ToString(value));
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Same integral check and Int32 parse as CNumericList.Validate; values outside the Int32
        /// range make Int32.Parse throw OverflowException.
        /// </summary>
        public override bool Validate(object val) {
            if (CDotNetDataType.IsIntegral(val)) {
                return Contains(Int32.Parse(val.ToString()));
            }
            else {
                // Invalid type
                return false;
            }
        }
        #endregion
    }
}
