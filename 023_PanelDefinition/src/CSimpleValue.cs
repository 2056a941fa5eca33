/*
 * Holds one value typed by a data-type name and checks every assignment against that name.
 * DataType must be set before Value or StringValue, because both go through m_DataType, and it can
 * be set only once because CSimpleDataType.Name is write-once. To load from XML, the nil and
 * dataType attributes are read first, then the element text. The reader is moved to the closing
 * tag, and the text is assigned through StringValue, which parses it and then validates it.
 */
using System;
using System.Xml;

namespace PanelDefinition
{
    /// <summary>
    /// CSimpleValue is a container class for Object Instances that contain a Simple Type.
    /// </summary>	
    public class CSimpleValue : ICloneable
    {
        #region Constructors
        public CSimpleValue()
        {
            Init();
        }

        /// <summary>
        /// DataType is assigned before Value because the Value setter validates through m_DataType.
        /// </summary>
        public CSimpleValue(Object value, string dataType)
        {
            Init();
            this.DataType = dataType;
            this.Value = value;
        }

        /// <summary>
        /// For "string" the default is null, so the value starts out nil.
        /// </summary>
        public CSimpleValue(string dataType)
        {
            Init();
            this.DataType = dataType;
            SetDefaultValue();
        }

        /// <summary>
        /// The Value setter works out m_IsNil again from the copied value, so the copied flag holds
        /// only until that line.
        /// </summary>
        public CSimpleValue(CSimpleValue simpleValue)
        {
            Init();
            this.DataType = simpleValue.DataType;
            this.m_IsNil = simpleValue.m_IsNil;
            this.Value = simpleValue.Value;
        }

        protected void Init()
        {
            m_DataType = null;
            m_IsNil = false;
            m_Value = null;
        }
        #endregion
        #region Properties
        public bool IsNumeric
        {
            get
            {
                return CSimpleDataType.IsNumeric(DataType);
            }
        }

        public string StringValue
        {
            get
            {
                if (this.Value == null)
                    return null;

                return this.Value.ToString();
            }
            set
            {
                // The text is parsed and then validated. For example, "12" with "int" stores the
                // int 12. A null string stores null for "string", but for other types the parse
                // fails and throws CTraceException.
                this.Value = m_DataType.Parse(value);
            }
        }

        public object Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // A value of the wrong .NET type, such as the int 5 for "float", throws
                // InCorrectDataTypeException. m_IsNil tracks whether the stored value is null.
                if (m_DataType.Validate(value))
                {
                    m_IsNil = (value == null);
                    m_Value = value;
                }
                else
                    throw new InCorrectDataTypeException(this.GetType().ToString(), CSimpleDataType.GetValueDataType(value), this.DataType);
            }
        }

        public string DataType
        {
            get
            {
                if (m_DataType == null)
                    throw new CTraceException(string.Format("{0} DataType is not set", this.GetType()));

                return m_DataType.Name;
            }
            // A second assignment throws CTraceException from the write-once CSimpleDataType.Name.
            set
            {
                if (m_DataType == null)
                    m_DataType = new CSimpleDataType(value);
                else
                    m_DataType.Name = value;
            }
        }
        #endregion

        #region Public Methods

        protected void SetDefaultValue()
        {
            Value = m_DataType.GetDefaultValue;
        }

        public void LoadXml(XmlTextReader xmlRdr)
        {
            LoadXmlSimpleValue(xmlRdr);
        }
        #endregion

        #region Protected Methods
        protected void LoadXmlSimpleValue(XmlTextReader xmlRdr)
        {
            if ((xmlRdr.NodeType != XmlNodeType.Element)
                || (xmlRdr.Name != "SimpleValue"))
                throw new XmlNodeHandlerArgumentException("LoadXmlSimpleValue", xmlRdr);

            LoadXmlAttributes(xmlRdr);
            LoadXmlSimpleValueValue(xmlRdr);
        }

        protected void LoadXmlAttributes(XmlTextReader xmlRdr)
        {
            String bSimpleValNil;

            bSimpleValNil = xmlRdr.GetAttribute("nil");
            // A nil attribute other than "true" or "false" (case ignored) makes bool.Parse throw
            // FormatException.
            m_IsNil = ((bSimpleValNil != null) && (bool.Parse(bSimpleValNil)));

            // The DataType is taken from the dataType attribute in the XML.
            this.DataType = xmlRdr.GetAttribute("dataType");
        }

        /// <summary>
        /// A nil or empty element gives a null string, which only a "string" value accepts when
        /// StringValue parses it. The loop below leaves the reader on the SimpleValue end tag, on
        /// the empty element, or at end of file.
        /// </summary>
        protected void LoadXmlSimpleValueValue(XmlTextReader xmlRdr)
        {
            string strVal = null;
            if (m_IsNil == true)
                strVal = null;
            else
                if (xmlRdr.IsEmptyElement)
                {
                    strVal = null;
                    m_IsNil = true;
                }
                else
                {
                    strVal = null;
                    strVal = LoadXmlElementString(xmlRdr);
                }
            // Read up to the end element tag.
            // test to see if we got an early eof on the xmlRdr.
            while ( ( !(xmlRdr.EOF)) &&
                    // test to see if we are looking at an empty element
                    ( !((xmlRdr.Name == "SimpleValue") && (xmlRdr.IsEmptyElement))) &&
                    // test to see if we found the end element tag.
                    ((xmlRdr.NodeType != XmlNodeType.EndElement) || (xmlRdr.Name != "SimpleValue")))
                xmlRdr.Read();

            this.StringValue = strVal;
        }

        /// <summary>
        /// Returns the first text node's value. If the end tag comes first, it returns that node's
        /// Value, which is an empty string.
        /// </summary>
        protected string LoadXmlElementString(XmlTextReader xmlRdr)
        {
            while ((xmlRdr.NodeType != XmlNodeType.Text) &&
                   (xmlRdr.NodeType != XmlNodeType.EndElement))
                xmlRdr.Read();
            return xmlRdr.Value;
        }
        #endregion

        #region Transparent Effects - Implementation of IClonable
        public object Clone()
        {
            return new CSimpleValue(this);
        }
        #endregion

        #region Data Members
        protected bool m_IsNil;
        protected object m_Value;
        protected CSimpleDataType m_DataType;
        #endregion
    }
}
