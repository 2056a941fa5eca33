/*
 * Formats where a node sits in an XML document and builds the messages of several XML exception
 * types. AppendNodeInfo writes the base URI, node type and name, plus line and position when given
 * a reader. The exception constructors that take a handler name or message together with a reader
 * or node compose a multi-line text and store it in the inherited m_MessageOverride. TraceNode
 * walks the reader's current node and its attributes, setting the debug indent to the reader
 * depth.
 */
using System;
using System.Text;
using System.Xml;
using System.Diagnostics;

namespace CommonTools.Xml
{
    /// <summary>
    /// Helper class for XML debugging
    /// </summary>
    public class CXmlDebugger
    {
        public CXmlDebugger()
        {
        }

        /// <summary>
        /// Append XML Node information to the given string builder
        /// </summary>
        /// <param name="xmlRdr"></param>
        /// <param name="sbBase"></param>
        public static void AppendNodeInfo(XmlTextReader xmlRdr, StringBuilder sbBase)
        {
            // Produces text like XmlNode(BaseURI:file.xml, a newline, then Type:Element Name:item
            // line:3 position:5), appended after whatever sbBase already holds.
            sbBase.Append("XmlNode(BaseURI:");
            sbBase.Append(xmlRdr.BaseURI);
            sbBase.Append("\n Type:");
            sbBase.Append(xmlRdr.NodeType.ToString());
            sbBase.Append(" Name:");
            sbBase.Append(xmlRdr.Name);
            sbBase.Append(" line:");
            sbBase.Append(xmlRdr.LineNumber.ToString());
            sbBase.Append(" position:");
            sbBase.Append(xmlRdr.LinePosition.ToString());
            sbBase.Append(")");
        }
        /// <summary>
        /// Append XML Node information to the given string builder
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="sbBase"></param>
        public static void AppendNodeInfo(XmlNode xmlNode, StringBuilder sbBase)
        {
            // XmlNode carries no line information, so this form ends after the name.
            sbBase.Append("XmlNode(BaseURI:");
            sbBase.Append(xmlNode.BaseURI);
            sbBase.Append("\n Type:");
            sbBase.Append(xmlNode.NodeType.ToString());
            sbBase.Append(" Name:");
            sbBase.Append(xmlNode.Name);
            sbBase.Append(")");
        }

        /// <summary>
        /// Trace XmlTextReader contents
        /// </summary>
        /// <param name="xmlRdr"></param>
        public void TraceNode(XmlTextReader xmlRdr)
        {
            string sNodeType;
            string sNodeName;
            string sNodeValue;
            bool   bValid;
            StringBuilder sbNode;

            // Looks only at the node the reader is on and never calls Read, so the caller drives
            // the walk.
            XmlNodeType nodeType = xmlRdr.NodeType;
            sNodeType = nodeType.ToString();
            sNodeName = xmlRdr.Name.ToString();
            sNodeValue = null;
            bValid = false;
            // Debug.IndentLevel is shared by all Debug output and keeps this depth after the
            // method returns.
            Debug.IndentLevel = xmlRdr.Depth;
            switch (nodeType)
            {
                // Comments and end markers are skipped. Every other node type, attributes
                // included, gets its value read.
                case XmlNodeType.Comment:
                case XmlNodeType.EndElement:
                case XmlNodeType.EndEntity:
                    bValid = false;
                    break;
                default:
                    bValid = true;
                    sNodeValue = xmlRdr.Value;
                    break;
            }

            if (bValid)
            {
                sbNode = new StringBuilder();
                sbNode.Append(sNodeType);
                if (sNodeName.Length > 0)
                {
                    sbNode.Append(" : " + sNodeName);
                }
                if (sNodeValue.Length > 0)
                {
                    sbNode.Append(" : " + sNodeValue);
                }

                // Attribute nodes are not elements, so the recursion goes only one level, from an
                // element to its attributes.
                if (xmlRdr.NodeType == XmlNodeType.Element && xmlRdr.HasAttributes)
                {
                    xmlRdr.MoveToFirstAttribute();
                    do
                    {
                        TraceNode(xmlRdr);
                    } while (xmlRdr.MoveToNextAttribute());
                    // Moving back to the element leaves the reader on the node the caller passed
                    // in, so its name and type are unchanged after the call.
                    xmlRdr.MoveToElement();
                }
            }
        }
    }
    /// <summary>
    /// Exception class thrown when an invalid XML node argument is passed to the handler
    /// </summary>
    public class XmlNodeHandlerArgumentException : CommonTools.Exceptions.CTraceException
    {
        /// <summary>
        /// The first three constructors of each exception class forward straight to the base and do
        /// not assign m_MessageOverride.
        /// </summary>
        public XmlNodeHandlerArgumentException() { }
        public XmlNodeHandlerArgumentException(string message) : base(message) { }
        public XmlNodeHandlerArgumentException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Composes, for example, "XmlNodeHandler Root : Invalid XML node argument.", a newline,
        /// the node info and a final newline. The base is built without a message, and the text
        /// goes into m_MessageOverride.
        /// </summary>
        public XmlNodeHandlerArgumentException(string xmlNodeHandlerName, XmlTextReader xmlRdr)
        {
            StringBuilder msgBuilder = new StringBuilder();
            msgBuilder.Append("XmlNodeHandler ");
            msgBuilder.Append(xmlNodeHandlerName);
            msgBuilder.Append(" : Invalid XML node argument.\n");
            CXmlDebugger.AppendNodeInfo(xmlRdr, msgBuilder);
            msgBuilder.Append("\n");
            m_MessageOverride = msgBuilder.ToString();
        }
        public XmlNodeHandlerArgumentException(string xmlNodeHandlerName, XmlNode xmlNode)
        {
            StringBuilder msgBuilder = new StringBuilder();
            msgBuilder.Append("XmlNodeHandler ");
            msgBuilder.Append(xmlNodeHandlerName);
            msgBuilder.Append(" : Invalid XML node argument.\n");
            CXmlDebugger.AppendNodeInfo(xmlNode, msgBuilder);
            msgBuilder.Append("\n");
            m_MessageOverride = msgBuilder.ToString();
        }
    }

    /// <summary>
    /// Exception class thrown when an invalid XML node is passed to a node handler
    /// </summary>
    public class XmlNodeHandlerInvalidChildNodeException : CommonTools.Exceptions.CTraceException
    {
        public XmlNodeHandlerInvalidChildNodeException() { }
        public XmlNodeHandlerInvalidChildNodeException(string message) : base(message) { }
        public XmlNodeHandlerInvalidChildNodeException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Same layout as XmlNodeHandlerArgumentException, with "Invalid child XML node." as the
        /// fixed text.
        /// </summary>
        public XmlNodeHandlerInvalidChildNodeException(string xmlNodeHandlerName, XmlTextReader xmlRdr)
        {
            StringBuilder msgBuilder = new StringBuilder();
            msgBuilder.Append("XmlNodeHandler ");
            msgBuilder.Append(xmlNodeHandlerName);
            msgBuilder.Append(" : Invalid child XML node.\n");
            CXmlDebugger.AppendNodeInfo(xmlRdr, msgBuilder);
            msgBuilder.Append("\n");
            m_MessageOverride = msgBuilder.ToString();
        }
        public XmlNodeHandlerInvalidChildNodeException(string xmlNodeHandlerName, XmlNode xmlNode)
        {
            StringBuilder msgBuilder = new StringBuilder();
            msgBuilder.Append("XmlNodeHandler ");
            msgBuilder.Append(xmlNodeHandlerName);
            msgBuilder.Append(" : Invalid child XML node.\n");
            CXmlDebugger.AppendNodeInfo(xmlNode, msgBuilder);
            msgBuilder.Append("\n");
            m_MessageOverride = msgBuilder.ToString();
        }
    }

    /// <summary>
    /// Exception class thrown when an XML attribute has an invalid value
    /// </summary>
    public class XmlInvalidAttributeValueException : CommonTools.Exceptions.CTraceException
    {
        public XmlInvalidAttributeValueException() { }
        /// <summary>
        /// This class has no message-only constructor. The reader form prefixes the message with
        /// "Invalid Attribute Value : " and appends the node info.
        /// </summary>
        public XmlInvalidAttributeValueException(string message, XmlTextReader xmlRdr)
        {
            StringBuilder msgBuilder = new StringBuilder();
            msgBuilder.Append("Invalid Attribute Value : ");
            msgBuilder.Append(message);
            msgBuilder.Append("\n");
            CXmlDebugger.AppendNodeInfo(xmlRdr, msgBuilder);
            msgBuilder.Append("\n");
            m_MessageOverride = msgBuilder.ToString();
        }
        public XmlInvalidAttributeValueException(string message, Exception inner) : base(message, inner) { }
    }
    /// <summary>
    /// Exception class thrown when the XML content is invalid
    /// </summary>
    public class XmlContentException : CommonTools.Exceptions.CTraceException
    {
        public XmlContentException() { }
        public XmlContentException(string message) : base(message) { }
        public XmlContentException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Passes message and inner to the base and also composes an override that adds the node
        /// info and inner.Message, so inner must not be null here.
        /// </summary>
        public XmlContentException(string message, XmlTextReader xmlRdr, Exception inner)
            : base(message, inner)
        {
            StringBuilder msgBuilder = new StringBuilder();
            msgBuilder.Append("Invalid Xml Content ");
            msgBuilder.Append(message);
            msgBuilder.Append("\n");
            CXmlDebugger.AppendNodeInfo(xmlRdr, msgBuilder);
            msgBuilder.Append("\n");
            msgBuilder.Append("\n");
            msgBuilder.Append("Inner Exception : ");
            msgBuilder.Append(inner.Message);
            m_MessageOverride = msgBuilder.ToString();
        }
        /// <summary>
        /// Same text as the form above, without the inner-exception part.
        /// </summary>
        public XmlContentException(string message, XmlTextReader xmlRdr)
        {
            StringBuilder msgBuilder = new StringBuilder();
            msgBuilder.Append("Invalid Xml Content ");
            msgBuilder.Append(message);
            msgBuilder.Append("\n");
            CXmlDebugger.AppendNodeInfo(xmlRdr, msgBuilder);
            msgBuilder.Append("\n");
            m_MessageOverride = msgBuilder.ToString();
        }
    }
}
