/*
 * Reads one SimpleObjectType XML element into a simple type. The typeName and dataType attributes
 * are read first, then any Restrictions child elements. The constructor marks the type as
 * resolved, so CObjectTypes.IsResolved counts it as resolved. After loading, LoadXml makes sure
 * DefaultRestrictions is never null.
 */
using System.Xml;

namespace PanelDefinition
{
    /// <summary>
    /// CSimpleType is the base class for all simple types.
    /// </summary>
    internal class CSimpleType : CObjectType, ISimpleType
    {
        public CSimpleType()
        {
            m_Resolved = true;
        }

        #region Properties

        #region ISimpleType
        public string DataType
        {
            get
            {
                return m_DataType.Name;
            }
        }

        public IValueRestrictions DefaultRestrictions
        {
            get
            {
                return m_DefaultRestrictions;
            }
        }
        #endregion

        #endregion

        #region Protected Methods
        protected void LoadXmlSimpleType(XmlTextReader xmlRdr)
        {
            // The reader must be on the SimpleObjectType start tag. On return it rests on the
            // matching end tag, or on the start tag itself for an empty element.
            if ((xmlRdr.NodeType != XmlNodeType.Element)
                || (xmlRdr.Name != "SimpleObjectType"))
                throw new XmlNodeHandlerArgumentException("LoadXmlSimpleType", xmlRdr);

            LoadXmlAttributes(xmlRdr);

            if (!xmlRdr.IsEmptyElement)
            {
                xmlRdr.Read();
                xmlRdr.MoveToContent();
                // Each child must be Restrictions, and any other element throws. The Read and
                // MoveToContent after each child assume the handler leaves the reader on that
                // child's last node.
                while ((xmlRdr.NodeType != XmlNodeType.EndElement) ||
                        (xmlRdr.Name != "SimpleObjectType"))
                {
                    switch (xmlRdr.Name)
                    {
                        case ("Restrictions"):
                        {
                            LoadXmlRestrictions(xmlRdr);
                            break;
                        }
                        default:
                        {
                            throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlSimpleType", xmlRdr);
                        }

                    }
                    xmlRdr.Read();
                    xmlRdr.MoveToContent();
                }
            }
        }

        protected void LoadXmlAttributes(XmlTextReader xmlRdr)
        {
            m_TypeName = xmlRdr.GetAttribute("typeName");
            // A missing or unsupported dataType attribute throws UnSupportedDataTypeNameException
            // from the CSimpleDataType constructor.
            m_DataType = new CSimpleDataType(xmlRdr.GetAttribute("dataType"));
        }

        /// <summary>
        /// Each Restrictions child replaces the earlier one, so only the last one is kept.
        /// </summary>
        protected void LoadXmlRestrictions(XmlTextReader xmlRdr)
        {
            CValueRestrictions lcRestrictions = new CValueRestrictions(this.TypeName, this.DataType);
            lcRestrictions.LoadXml(xmlRdr);

            m_DefaultRestrictions = lcRestrictions;
        }
        #endregion

        #region Interface Implementations

        #region IObjectType Implementation
        public override METATYPE MetaType
        {
            get { return METATYPE.METATYPE_SIMPLE; }
        }
        #endregion

        #region ISimpleType Implementation
        /// <summary>
        /// An empty restriction set is created for this type name and data type when the XML held
        /// no Restrictions child.
        /// </summary>
        public void LoadXml(XmlTextReader xmlRdr)
        {
            LoadXmlSimpleType(xmlRdr);

            if (DefaultRestrictions == null)
                m_DefaultRestrictions = new CValueRestrictions(TypeName, DataType);
        }
        #endregion

        #endregion

        #region Data Members
        protected CSimpleDataType m_DataType;
        protected IValueRestrictions m_DefaultRestrictions;
        #endregion
    }
}
