/*
 * Holds a named set of enumerated pairs, each with an ID, a display name and a value, and answers
 * lookups among IDs, names and values for enumerated restrictions. Pairs are stored in the base
 * dictionary list keyed by ID. m_ValueList keeps a second index keyed by each value's string form,
 * and Validate uses it to accept or reject a value. LoadXml fills the set from an XML element: it
 * reads the default and null IDs from the attributes and takes children as single pairs or numeric
 * lists, then checks that both IDs resolve. After loading, the value and name lookups serve
 * display and data binding, and the IList members that would change the list throw
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Xml;

namespace PanelDefinition
{
    internal class CEnumeratedPairs : CDictionaryList, IEnumeratedType, IRestriction
    {
        #region MEMBERS

        /// <summary>
        /// Name of the enumeration; it is passed to every pair built while loading and appears in
        /// the error messages of DefaultValue and NullValue.
        /// </summary>
        protected string m_EnumerationName;
        /// <summary>
        /// Created by the first DataType assignment and renamed on later ones; Validate calls it
        /// directly, so it must exist, which the constructor ensures.
        /// </summary>
        protected CSimpleDataType m_DataType;
        /// <summary>
        /// ID named by the XML default attribute after numeric normalization by GetEnumID; null
        /// when the attribute is absent.
        /// </summary>
        protected string m_DefaultID;
        /// <summary>
        /// ID named by the XML null attribute, normalized the same way; null when absent.
        /// </summary>
        protected string m_NullID;

        /// <summary>
        /// Second index of the same pairs, keyed by Value.ToString(); Add keeps it in step with the
        /// base list, and Validate accepts only values whose string form is a key here.
        /// </summary>
        protected CDictionaryList m_ValueList;

        #endregion

        #region CEnumeratedPairs CLASS OVERRIDE METHODS

        /// <summary>
        /// The data type is assigned through the property so that m_DataType is created here; the
        /// default and null IDs stay null until LoadXml reads them.
        /// </summary>
        public CEnumeratedPairs(string typeName, string dataType)
        {
            m_EnumerationName = typeName;
            m_ValueList = new CDictionaryList();
            DataType = dataType;
            m_DefaultID = null;
            m_NullID = null;
        }


		#endregion

		#region PUBLIC PROPERTIES

        /// <summary>
        /// Reading before any assignment throws CTraceException; the constructor always assigns it.
        /// The name also decides how numeric IDs are formatted and which types a numeric list
        /// accepts.
        /// </summary>
        public string DataType
        {
            get
            {
                if (null == m_DataType)
                {
					throw new CTraceException(string.Format("{0} DataType is not set", GetType()));
				}

                return m_DataType.Name;
            }
            set
            { 
                if (null == m_DataType)
                {
                    m_DataType = new CSimpleDataType(value);
                }
				else
				{
					m_DataType.Name = value;
				}

			}
		}

        /// <summary>
        /// Null means no default was given, and DefaultValue then falls back to the first pair.
        /// </summary>
        public string DefaultID
        {
            get { return m_DefaultID; }
        }

        public string NullID
        {
            get { return m_NullID; }
        }

        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Registers the pair twice: under its ID in the base list, and under its value's string
        /// form in m_ValueList. For a pair with value 3 the second key is "3", which is what
        /// Validate later looks up.
        /// </summary>
        public void Add(IEnumeratedPair value)
        {
            Add(value.ID, value);
            m_ValueList.Add(value.Value.ToString(), value.Value);

        }

        bool Contains(IEnumeratedPair value)
        {
            return ContainsKey(value.ID);
        }
        
        /// <summary>
        /// Returns null when Validate rejects the value, so a value of the wrong data type, or one
        /// never added, is not searched. Otherwise it walks the pairs and compares string forms, so
        /// an int 3 and a string "3" match the same pair.
        /// </summary>
        IEnumeratedPair GetEnumWithValue(object val)
        {
            if (Validate(val))
            {
                foreach (IEnumeratedPair enm in this)
                {
                    if ((enm.Value.ToString() == val.ToString()))
                    {
                        return enm;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Null when no pair carries the value.
        /// </summary>
        string GetID(object val)
        {
            IEnumeratedPair enm = GetEnumWithValue(val);
            if (enm != null)
            {
                return enm.ID;
            }
            return null;
        }
        /// <summary>
        /// Same lookup as GetID, but yields the display name.
        /// </summary>
        string GetName(object val)
        {
            IEnumeratedPair enm = GetEnumWithValue(val);
            if (enm != null)
            {
                return enm.Name;
            }
            return null;
        }
        /// <summary>
        /// Linear search by exact ID; null when no pair has it. DefaultValue and NullValue rely on
        /// this null to detect a bad ID.
        /// </summary>
        object GetValueFromID(string enumID)
        {
            foreach (IEnumeratedPair enm in this)
            {
                if ((enm.ID == enumID))
                {
                    return enm.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Exact, case-sensitive name match; the first matching pair wins, and null means no match.
        /// </summary>
        object GetValueFromName(string name)
        {
             foreach (IEnumeratedPair enm in this)
            {
                if ((enm.Name == name))
                {
                    return enm.Value;
                }
            }
             return null;
       }


        /// <summary>
        /// The position is found through the ID key only, so any pair object with the same ID
        /// reports the same index.
        /// </summary>
        int IndexOf(IEnumeratedPair value)
        {
            return IndexOfKey(value.ID);
        }
        

        /// <summary>
        /// Names come back in enumeration order, one slot per pair, and unnamed pairs keep a null
        /// slot.
        /// </summary>
        public string[] GetNames()
        {
            string[] names = new string[(Count)];
            int index = 0;

            foreach (IEnumeratedPair enm in this)
            {
                names[index] = (enm.Name == null ? null : enm.Name);
                index++;
            }
            return names;
        }

        /// <summary>
        /// Reading both properties forces their checks: each throws CTraceException if its ID was
        /// given but matches no pair. The return value is always true, so failure is reported only
        /// through the exception.
        /// </summary>
        protected bool TestEnumeratedPairs()
        {

            object temp;
            temp = DefaultValue;
            temp = NullValue;
            return true;
        }

        #endregion

        #region XML LOADING

        /// <summary>
        /// Expects the reader positioned on the enumeration element; on return it sits on that
        /// element's end tag.
        /// </summary>
        public void LoadXml(XmlTextReader xmlRdr)
        {
            LoadXmlEnumeration(xmlRdr);
        }

        protected virtual void LoadXmlEnumeration(XmlTextReader xmlRdr)
        {
            // The element name is saved so the loop stops at the matching end element rather than
            // at a child's end tag.
            string nodeName = xmlRdr.Name;
            LoadXmlAttributes(xmlRdr);

            // Advance to the next node
            xmlRdr.Read();
            xmlRdr.MoveToContent();

            // Each child handler is expected to leave the reader on the last node of its child, so
            // Read moves to the next sibling or to the closing tag. Any child other than
            // EnumeratedPair or EnumeratedNumList aborts loading with an exception.
            while ((xmlRdr.NodeType != XmlNodeType.EndElement) || (xmlRdr.Name != nodeName))
            {
                string name = xmlRdr.Name;
                if (name == "EnumeratedPair")
                {
                    LoadXmlEnumeratedPair(xmlRdr);
                }
                else if (name == "EnumeratedNumList")
                {
                    LoadXmlNumericList(xmlRdr);
                }
                else
                {
                    throw (new XmlNodeHandlerInvalidChildNodeException("LoadXmlEnumeratedPairs", xmlRdr));
                }

                // Next node
                xmlRdr.Read();
                xmlRdr.MoveToContent();
            }

            // Runs only after all children are read, because the default and null IDs may name
            // pairs that appear anywhere in the element.
            this.TestEnumeratedPairs();
        }


        /// <summary>
        /// Both attributes are optional; a missing one leaves its ID null, so the matching value
        /// falls back to the first pair.
        /// </summary>
        protected void LoadXmlAttributes(XmlTextReader xmlRdr)
        {
            string attrVal = null;

            attrVal = xmlRdr.GetAttribute("default");
            m_DefaultID = GetEnumID(attrVal);

            attrVal = xmlRdr.GetAttribute("null");
            m_NullID = GetEnumID(attrVal);

        }

        /// <summary>
        /// Turns an all-digit attribute into the ID form used for numeric pairs, so default="2"
        /// matches the ID that FormatNumericEnumID produces for value 2 with the current DataType.
        /// Any other text, including a sign or spaces, is returned unchanged, and null or empty
        /// input is returned as is. A digit string beyond int range makes int.Parse throw
        /// OverflowException.
        /// </summary>
        protected string GetEnumID(string sAttrValue)
        {
            if (!String.IsNullOrEmpty(sAttrValue))
            {

                //Test for whole number
                bool fIsNumber = true;
                foreach (char c in sAttrValue)
                {
                    if (!char.IsDigit(c))
                    {
                        fIsNumber = false;
                        break;
                    }
                }

                if (fIsNumber)
                {
                    sAttrValue = CEnumeratedPair.FormatNumericEnumID(int.Parse(sAttrValue), DataType);
                }
            }
            return sAttrValue;
        }


        protected void LoadXmlEnumeratedPair(XmlTextReader xmlRdr)
        {
            // The pair reads its own element from the reader and receives the enumeration name and
            // data type.
            CEnumeratedPair xmlEnum = new CEnumeratedPair(xmlRdr, m_EnumerationName, DataType);
            this.Add(xmlEnum);
        }

        /// <summary>
        /// Only the unsignedByte and int data types can hold list numbers. Any other type throws at
        /// the first number, after pairs from earlier children have already been added.
        /// </summary>
        protected void LoadXmlNumericList(XmlTextReader xmlRdr)
        {
            CNumericList list = new CNumericList();
            list.LoadXml(xmlRdr);
            foreach (int i in list)
            {
                CEnumeratedPair xmlEnum;
                switch (DataType)
                {
                    case "unsignedByte":
                    case "int":
                        xmlEnum = new CEnumeratedPair(i, m_EnumerationName, DataType);
                            break;
                    default:
                        throw new CTraceException(string.Format("Invalid dataType '{0}' used to convert NumericList value to CEnumeratedPair value.", DataType));

                }
                this.Add(xmlEnum);
            }
        }
        
        #endregion


        /// <summary>
        /// These explicit interface members forward to the private lookups of the same names.
        /// </summary>
        string IEnumeratedType.GetID(object value)
        {
            return this.GetID(value);
        }

        string IEnumeratedType.GetName(object value)
        {
            return this.GetName(value);
        }

        object IEnumeratedType.GetValueFromID(string id)
        {
            return this.GetValueFromID(id);
        }

        object IEnumeratedType.GetValueFromName(string name)
        {
            return this.GetValueFromName (name);
        }

        bool IEnumeratedType.Contains(IEnumeratedPair value)
        {
            return this.Contains (value);
        }

        int IEnumeratedType.IndexOf(IEnumeratedPair value)
        {
            return this.IndexOf (value);
        }

        // Enumerator
        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Each enumeration gets a new enumerator over this object's Count and indexer, so
            // separate loops do not share a position.
            return new CEnumPairEnumerator(this);
        }
        /* ENUMERATOR*/
        protected class CEnumPairEnumerator : IEnumerator
        {
            /// <summary>
            /// Read through the IEnumeratedType view, so the Count and indexer used are the ones
            /// that interface exposes.
            /// </summary>
            private IEnumeratedType m_coll;
            private int m_CurrentIndex = -1;
            public CEnumPairEnumerator(IEnumeratedType coll)
            {
                m_coll = coll;
                m_CurrentIndex = -1;
            }

            /// <summary>
            /// Past the end the index goes back to -1, so a further MoveNext starts again from the
            /// first item instead of staying finished.
            /// </summary>
            public bool MoveNext()
            {
                //move to next
                m_CurrentIndex++;
                //are we within the bounds of the collection?
                if (m_CurrentIndex < m_coll.Count)
                {
                    return  true;
                }
                else
                {
                    //reset
                    m_CurrentIndex = -1;
                    return false;
                }
            }


            /// <summary>
            /// Throws before the first MoveNext and after MoveNext has returned false, since both
            /// leave the index at -1.
            /// </summary>
            public object Current
            {
                get
                {
                    if (m_CurrentIndex <= -1)
                    {
                        throw new InvalidOperationException();
                    }
                    return m_coll[m_CurrentIndex];
                }
            }

            public void Reset()
            {
                m_CurrentIndex = -1;
            }
        }

        /// <summary>
        /// A default ID that matches no pair throws CTraceException naming the enumeration and the
        /// ID. Without a default ID, the first pair's value is returned, which needs at least one
        /// pair.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                object defaultValue = null;
                if (DefaultID != null)
                {
                    defaultValue = GetValueFromID(DefaultID);
                    if (defaultValue == null)
                    {
                        throw (new CTraceException(string.Format("Invalid default Enum value for {0} : {1} ", Name, DefaultID)));
                    }
                }
                else
                {
                    // Not set, return first item
                    IEnumeratedPair encPair = (IEnumeratedPair)this[0];
                    defaultValue = encPair.Value;
                }
                return defaultValue;
            }
        }

        /// <summary>
        /// Follows the same rules as DefaultValue, using the null ID.
        /// </summary>
        public object NullValue
        {
            get
            {
                object nullValue = null;
                if (NullID != null)
                {
                    nullValue = GetValueFromID(NullID);
                    if (nullValue == null)
                    {
                        throw (new CTraceException(string.Format("Invalid Null Enum value for {0} : {1} ", Name, NullID)));
                    }
                }
                else
                {
                    // Not set, return first item
                    nullValue = ((IEnumeratedPair)this[0]).Value;
                }
                return nullValue;
            }
        }

        public string Name
        {
            get
            {
                return m_EnumerationName;
            }
        }

        /* IRestriction members */
        RESTRICTION_TYPE IRestriction.Type
        {
            get
            {
                return RESTRICTION_TYPE.RESTRICTION_ENUM;
            }
        }

        public bool IsEnumerated
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Null is never valid. Otherwise the value must pass the data type's own check, and its
        /// string form must be a key in m_ValueList; for example, 7 passes only if some added pair
        /// has a value whose ToString() is "7".
        /// </summary>
        public bool Validate(object val)
        {
            if (val == null)
            {
                return false;
            }
            else
            {
                return m_DataType.Validate(val) && m_ValueList.ContainsKey(val.ToString());
            }
        }
        

        /// <summary>
        /// MemberwiseClone copies fields by reference, so the clone shares m_DataType, m_ValueList
        /// and the base list's reference-typed fields with this object.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        /* ENUMERATED TYPE MEMBERS*/
        public string DisplayValue(object value)
        {
            return GetName(value);
        }
        /// <summary>
        /// Maps a display name back to its value; the argument is turned into a string first, and
        /// an unknown name yields null.
        /// </summary>
        public object BaseValue(object value)
        {
            return GetValueFromName(Convert.ToString(value));
        }

        public object CellValue(object value)
        {
            return GetName(value);
        }


        #region ILIST



        #region IList Members
        /// <summary>
        /// Reads by position from the base list; assigning through the indexer always throws.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return (IEnumeratedPair)GetByIndex (index); 
            }

            set
            {
                throw new NotSupportedException("Not Supported:" + GetType() + " IList.this[set]");
            }
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException("Not Supported:" + GetType() + " IList.Add");

        }

        void IList.Clear()
        {
            throw new NotSupportedException("Not Supported:" + GetType() + " IList.Clear");
        }

        /// <summary>
        /// The argument is cast to IEnumeratedPair, so any other type throws InvalidCastException;
        /// the lookup is by ID.
        /// </summary>
        bool IList.Contains(object value)
        {
            return Contains((IEnumeratedPair)value);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf((IEnumeratedPair)value);
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException("Not Supported:" + GetType() + " IList.Insert");
        }

        bool IList.IsFixedSize
        {
            get
            {
                return IsFixedSize;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return IsReadOnly;
            }
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException("Not Supported:" + GetType() + " IList.Remove");
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException("Not Supported:" + GetType() + " IList.RemoveAt");
        }

        #endregion

        #endregion
        #region TYPED LIST IMPLEMENTATION


        #region ITypedList Members

        /// <summary>
        /// A sample pair with fixed placeholder arguments is built only so TypeDescriptor can
        /// report the properties each list item exposes for data binding.
        /// </summary>
        public System.ComponentModel.PropertyDescriptorCollection GetItemProperties(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            // return the collection of public properties we want for each list item
            
            return System.ComponentModel.TypeDescriptor.GetProperties(
                new CEnumeratedPair("TypedListName","TypedListEnumID","TypedListEnumName",false,1,"int"));
        }

        public string GetListName(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            // return a name for the list
            return GetType().Name;
        }

        #endregion
        #endregion

    }
}
