/*
 * Builds diagnostic text for XML parsing failures. The static AppendNodeInfo overloads write a
 * reader's or node's base URI, type and name into a caller's StringBuilder, and the reader form
 * also adds line and position. Each exception class composes a message from a handler name and
 * that node text and stores it in m_MessageOverride. TraceNode walks the current node and its
 * attributes, setting the debug indent from the reader's depth.
 */
using System;
using System.Text;

namespace PanelDefinition {
    public class CXmlDebugger
    {
        /// <summary>
        /// Appends in place without clearing, so callers can write a header first.
        /// </summary>
        public static void AppendNodeInfo( System.Xml.XmlTextReader xmlRdr, System.Text.StringBuilder sbBase )
        {
            sbBase.Append("XmlNode[\n     BaseURI : "); sbBase.Append(xmlRdr.BaseURI);
            sbBase.Append("\n     Type : "); sbBase.Append(xmlRdr.NodeType);
            sbBase.Append("\n     Name : "); sbBase.Append(xmlRdr.Name);
            sbBase.Append("\n     line : "); sbBase.Append(xmlRdr.LineNumber.ToString());
            sbBase.Append("\n     position : "); sbBase.Append(xmlRdr.LinePosition.ToString());
            sbBase.Append("\n]");
        }
        /// <summary>
        /// XmlNode carries no line information, so this form shows only base URI, type and name. It
        /// closes with "]" and no newline before it.
        /// </summary>
        public static void AppendNodeInfo( System.Xml.XmlNode xmlNode, System.Text.StringBuilder sbBase )
        {
            sbBase.Append("XmlNode[\n     BaseURI : "); sbBase.Append(xmlNode.BaseURI);
            sbBase.Append("\n     Type : "); sbBase.Append(xmlNode.NodeType);
            sbBase.Append("\n     Name : "); sbBase.Append(xmlNode.Name);
            sbBase.Append("]");
        }

        // member functions
        public void TraceNode(  System.Xml.XmlTextReader xmlRdr )
        {
            // For an element with attributes, the method moves onto each attribute and recurses.
            // MoveToElement then returns the reader to the element, so the caller's position is
            // unchanged. Attribute nodes are not elements, so the recursion stops one level down.
            string sNodeType = xmlRdr.NodeType.ToString();
            string sName = xmlRdr.Name;
            string sData = null;
            bool bIsDataInResults = false;
            // describe the xmlRdr object
            System.Diagnostics.Debug.IndentLevel = xmlRdr.Depth; 
            switch( xmlRdr.NodeType ){
                case System.Xml.XmlNodeType.Comment: 
                case System.Xml.XmlNodeType.EndElement: 
                case System.Xml.XmlNodeType.EndEntity:
                    // don't show these...
                    bIsDataInResults = false;
                    break;
                default:
                    bIsDataInResults = true;
                    // XmlReader.Value is the empty string for nodes without a value, so the length
                    // checks below never see null.
                    sData = xmlRdr.Value;
                    break;
            }
            // display the node
            if( bIsDataInResults ){
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(sNodeType);
                if( sName.Length != 0 ){ sb.Append(" : " + sName ); }
                if( sData.Length != 0 ){ sb.Append(" : " + sData ); }
                if( ( xmlRdr.NodeType == System.Xml.XmlNodeType.Element   )
                    && ( xmlRdr.HasAttributes ) ){
                    xmlRdr.MoveToFirstAttribute();
                    do{
                        TraceNode(xmlRdr);
                    } while ( xmlRdr.MoveToNextAttribute());
                    xmlRdr.MoveToElement();
                }
            }
        }
    }


    /// <summary>Make standard Exceptions have parameters</summary>
    internal class XmlNodeHandlerArgumentException:CTraceException 
    { 
        public XmlNodeHandlerArgumentException() : base() {	}
        public XmlNodeHandlerArgumentException( string message ) : base (message) {	}
        public XmlNodeHandlerArgumentException( string message, Exception inner ) : base( message, inner ){ }
        /// <summary>
        /// Uses the base parameterless constructor. The message is "XmlNodeHandler" and the handler
        /// name, a fixed line, then the reader's node description, for example "XmlNodeHandler
        /// LoadXmlRestrictions" followed by "Invalid XML node argument.".
        /// </summary>
        public XmlNodeHandlerArgumentException( string xmlNodeHandlerName, System.Xml.XmlTextReader xmlRdr )
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("XmlNodeHandler "); sb.Append( xmlNodeHandlerName );
            sb.Append("\n     Invalid XML node argument.\n");
            CXmlDebugger.AppendNodeInfo( xmlRdr, sb );
            sb.Append("\n");
            m_MessageOverride = sb.ToString();
        }
        public XmlNodeHandlerArgumentException( string xmlNodeHandlerName, System.Xml.XmlNode xmlNode )
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("XmlNodeHandler "); sb.Append( xmlNodeHandlerName );
            sb.Append("\n     Invalid XML node argument.\n");
            CXmlDebugger.AppendNodeInfo( xmlNode, sb );
            sb.Append("\n");
            m_MessageOverride = sb.ToString();
        }
    }
    /// <summary>This is for when an element contains an unexpected element</summary>
    internal class XmlNodeHandlerInvalidChildNodeException:CTraceException 
    { 
        public XmlNodeHandlerInvalidChildNodeException() : base() {	}
        public XmlNodeHandlerInvalidChildNodeException( string message ) : base (message) {	}
        public XmlNodeHandlerInvalidChildNodeException( string message, Exception inner ) : base( message, inner ){ }
        public XmlNodeHandlerInvalidChildNodeException( string xmlNodeHandlerName, System.Xml.XmlTextReader xmlRdr )
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("XmlNodeHandler "); sb.Append( xmlNodeHandlerName );
            // Unlike the argument exception, this adds a blank line between the fixed text and the
            // node description.
            sb.Append("\n     Invalid child XML node.\n"); 
            sb.Append("\n"); CXmlDebugger.AppendNodeInfo(xmlRdr, sb ); 
            sb.Append("\n");
            m_MessageOverride = sb.ToString();
        }
        public XmlNodeHandlerInvalidChildNodeException( string xmlNodeHandlerName, System.Xml.XmlNode xmlNode )
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("XmlNodeHandler "); sb.Append( xmlNodeHandlerName );
            sb.Append("\n     Invalid child XML node.\n"); 
            sb.Append("\n"); CXmlDebugger.AppendNodeInfo(xmlNode, sb ); 
            sb.Append("\n");
            m_MessageOverride = sb.ToString();
        }
    }
    /// <summary>Make standard Exceptions have parameters</summary>
    internal class InvalidValueRestrictionsException:CTraceException 
    { 
        public InvalidValueRestrictionsException() : base() {	}
        /// <summary>
        /// The object name goes both to the base constructor and into the override text. For
        /// example, "CDateTimeRange" gives "Invalid Value Restrictions : CDateTimeRange" followed
        /// by a newline.
        /// </summary>
        public InvalidValueRestrictionsException( string sObjectName ) : base (sObjectName) 
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("Invalid Value Restrictions : "); sb.Append(sObjectName); 
            sb.Append("\n");
            m_MessageOverride = sb.ToString();
        }
        public InvalidValueRestrictionsException( string message, Exception inner ) : base( message, inner ){ }
    }
    /// <summary>This is for when an element has an unexpected value</summary>
    internal class InvalidAttributeValueException:CTraceException 
    { 
        public InvalidAttributeValueException() : base() {	}
        /// <summary>
        /// Composes its message the same way as the value-restrictions exception, with the prefix
        /// "Invalid Attribute Value : ".
        /// </summary>
        public InvalidAttributeValueException( string sObjectName ) : base (sObjectName) 
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("Invalid Attribute Value : "); sb.Append(sObjectName); 
            sb.Append("\n");
            m_MessageOverride = sb.ToString();
        }
        public InvalidAttributeValueException( string message, Exception inner ) : base( message, inner ){ }
    }
}
