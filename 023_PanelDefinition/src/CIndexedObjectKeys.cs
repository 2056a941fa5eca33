/*
 * Loads a set of indexed object keys from an XML element and makes deep copies of them. LoadXml
 * reads the element's attributes through the base class, then each IndexedObjectKey child in turn,
 * and Clone rebuilds the collection from clones of each key.
 */
using System.Xml;

namespace PanelDefinition
{
    public class CIndexedObjectKeys : CObjectKeys
    {
        public CIndexedObjectKeys()
        {

        }


        protected CIndexedObjectKeys(CObjectKeys keys)
            : base(keys)
        {
        }


        public override void LoadXml(XmlTextReader xmlRdr)
        {
            this.LoadXmlIndexedObjectKeys(xmlRdr);
        }

        protected void LoadXmlIndexedObjectKeys(XmlTextReader xmlRdr)
        {
            string nodeName = xmlRdr.Name;
            // Captured before the attributes are read, since moving onto an attribute changes what
            // IsEmptyElement reports.
            bool isEmptyElement = xmlRdr.IsEmptyElement;
            this.LoadXmlObjectKeysAttributes(xmlRdr);

            // A self-closing element has no children and no end element
            if (isEmptyElement)
            {
                // Moves the reader from any attribute back to the element, so the caller's next
                // Read continues after it.
                xmlRdr.MoveToElement();
                return;
            }

            // Advance to the next node
            xmlRdr.Read();
            xmlRdr.MoveToContent();

            while ((xmlRdr.NodeType != XmlNodeType.EndElement) || (xmlRdr.Name != nodeName))
            {
                string name = xmlRdr.Name;
                if (name == "IndexedObjectKey")
                {
                    this.LoadXmlIndexedObjectKey(xmlRdr);
                }
                else
                {
                    throw (new XmlNodeHandlerInvalidChildNodeException("LoadXmlIndexedObjectKeys", xmlRdr));
                }

                // Next node
                xmlRdr.Read();
                xmlRdr.MoveToContent();
            }
        }


        public override object Clone()
        {
            CIndexedObjectKeys clone = new CIndexedObjectKeys(this);
            int count = Count;
            // The copy constructor's entries share key objects with this collection, so they are
            // cleared and replaced by per-key clones added under each key's Name. Every item must
            // be a CIndexedObjectKey, or the cast throws.
            clone.Clear();
            for (int index = 0; index < count; index++)
            {
                CObjectKey thisKey;
                // Must clone here
                // Keys.Clone copies object reference
                thisKey = (CIndexedObjectKey)(GetObjectKey(index)).Clone();
                clone.Add(thisKey.Name, thisKey);
            }
            return clone;
        }
    }
}
