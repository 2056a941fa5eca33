/*
 * Reads one integer from the text content of the current element into Value, leaving the reader on
 * that element's end tag.
 */
using System;
using System.Xml;

namespace PanelDefinition {
    internal class CNumericValue {
        protected Int32 m_Value;

        public CNumericValue() {
            m_Value = 0;
        }

        public Int32 Value {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public void LoadXml(XmlTextReader xmlRdr) {
            LoadXmlNumericSequence(xmlRdr);
        }

        public void LoadXmlNumericSequence(XmlTextReader xmlRdr) {
            LoadXmlNumericValueContent(xmlRdr);
        }

        /// <summary>
        /// Rejects a self-closing element, then reads forward to the first text node; reaching this
        /// element's end tag or the end of input first throws CTraceException. Non-numeric text
        /// makes Int32.Parse throw FormatException.
        /// </summary>
        protected void LoadXmlNumericValueContent(XmlTextReader xmlRdr) {
            if (xmlRdr.IsEmptyElement) {
                throw new CTraceException(string.Format("{0} empty element XML used NumericSequence element", GetType()));
            }

            string sElement = xmlRdr.Name;
            string sDataValue = null;

            while (xmlRdr.NodeType != XmlNodeType.Text) {
                if ((xmlRdr.NodeType == XmlNodeType.EndElement && xmlRdr.Name == sElement) || !xmlRdr.Read()) {
                    throw new CTraceException(string.Format("{0} no text content in NumericSequence element", GetType()));
                }
            }

            sDataValue = xmlRdr.Value;

            // Skips the rest of the element so the caller's next Read starts after it.
            xmlRdr.Read();
            while (xmlRdr.NodeType != XmlNodeType.EndElement || xmlRdr.Name != sElement) {
                xmlRdr.Read();
            }

            Value = Int32.Parse(sDataValue);
        }
    }
}
