using System.Xml;

namespace PanelDefinition
{
    /// <summary>
    /// CSimpleTypes is a container class that holds all simple types for a definition file.
    /// </summary>
    internal class CSimpleTypes : CObjectTypes, ISimpleTypes
    {
        #region Interface Implementations

        #region IObjectTypes
        public override void LoadXml(XmlTextReader xmlRdr)
        {
            LoadXmlSimpleTypes(xmlRdr);
        }
        #endregion

        #endregion

        #region Protected Methods
        /// <summary>
        /// Reads children until the end tag whose name matches the element the reader started on.
        /// Any child other than SimpleObjectType throws.
        /// </summary>
        protected void LoadXmlSimpleTypes(XmlTextReader xmlRdr)
        {
            string startingElementName;
            startingElementName = xmlRdr.Name;

            if (xmlRdr.IsEmptyElement)
                return;

            xmlRdr.Read();  // start with first child element
            xmlRdr.MoveToContent();

            while ((xmlRdr.NodeType != XmlNodeType.EndElement) ||
                    (xmlRdr.Name != startingElementName))
            {
                switch (xmlRdr.Name)
                {
                    case ("SimpleObjectType"):
                    {
                        LoadXmlSimpleType(xmlRdr);
                        break;
                    }
                    default:
                    {
                        throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlSimpleTypes", xmlRdr);
                    }
                }
                // This read statement can read past the end of this document. It does not cause a problem.
                xmlRdr.Read();
                xmlRdr.MoveToContent();
            }
        }

        
        /// <summary>
        /// Adding a second type with a TypeName already in the collection depends on how
        /// CDictionaryList.Add treats duplicate keys.
        /// </summary>
        protected void LoadXmlSimpleType(XmlTextReader xmlRdr)
        {
            CSimpleType st = new CSimpleType();
            st.LoadXml(xmlRdr);
            Add(((IObjectType)st).TypeName, st);
        }
        #endregion
    }
}
