/*
 * Builds logical conditions over panel object values and resolves object paths relative to a
 * context object. An object-value-equals element becomes a leaf that tests one named object's
 * value against a string, and an or-all element becomes a node whose children are leaves or
 * further or-all nodes, so nesting forms a tree. Resolve is called on the tree with an object
 * instance and asks each leaf's CExpressionObject to resolve against it; Evaluate then reads each
 * leaf's object through CExpressionObject.Obj. CObjectPath turns a './' or '../' path into a full
 * name under the context object's parent chain and looks it up on the panel at the root, throwing
 * InvalidObjectPathException when nothing is found.
 */
using System;
using System.Xml;

namespace PanelDefinition {
    /// <summary>
    /// Leaf condition: true when the named object's current value matches m_sCompareValue.
    /// </summary>
    internal class CExpression_SimpleValueEquals : CLogicalExpression {
        protected string m_sCompareValue;
        protected CExpressionObject m_CompareObject;

        public CExpression_SimpleValueEquals(XmlTextReader xmlRdr) : base(xmlRdr) {
        }

        /// <summary>
        /// Copy constructor used by Clone; both fields must be non-null here because Clone is
        /// called on each.
        /// </summary>
        protected CExpression_SimpleValueEquals(CExpression_SimpleValueEquals expr) : base(expr) {
            m_sCompareValue = (string)expr.m_sCompareValue.Clone();
            m_CompareObject = (CExpressionObject)expr.m_CompareObject.Clone();
        }

        /// <summary>
        /// Formats as (Name = "value"), e.g. (Mode = "2"); returns null when no compare object was
        /// set.
        /// </summary>
        public override string ToString() {
            if (m_CompareObject != null) {
                return string.Format(@"({0} = ""{1}"")", m_CompareObject.Name, m_sCompareValue);
            }
            return null;
        }

        /// <summary>
        /// For an enumerated restriction, the enum ID of the object's current value is compared as
        /// a string with the stored value; otherwise the stored string is parsed into the object's
        /// data type and compared with CDotNetDataType.ObjectValuesAreEqual. Returns false without
        /// a compare object.
        /// </summary>
        public override bool Evaluate() {
            if (m_CompareObject != null) {
                if (m_CompareObject.Obj.Restrictions.Restriction.IsEnumerated) {
                    IEnumeratedType enumRestriction = (IEnumeratedType)m_CompareObject.Obj.Restrictions.Restriction;
                    return enumRestriction.GetID(m_CompareObject.Obj.Value) == m_sCompareValue;
                }
                else {
                    return CDotNetDataType.ObjectValuesAreEqual(m_CompareObject.Obj.Value, CSimpleDataType.Parse(m_sCompareValue, m_CompareObject.Obj.DataType));
                }
            }
            return false;
        }

        /// <summary>
        /// Requires the reader on an object-value-equals start element; only its attributes are
        /// read, so the reader stays on that element for the caller's next Read.
        /// </summary>
        protected override void LoadXml(XmlTextReader xmlRdr) {
            string sName = xmlRdr.Name;
            if (xmlRdr.NodeType != XmlNodeType.Element || sName != "object-value-equals") {
                throw new XmlNodeHandlerArgumentException(string.Format("{0}.LoadXml", GetType()), xmlRdr);
            }

            LoadXmlAttributes(xmlRdr);
        }

        protected override void LoadXmlAttributes(XmlTextReader xmlRdr) {
            m_CompareObject = new CExpressionObject(xmlRdr.GetAttribute("objectName"));
            m_sCompareValue = xmlRdr.GetAttribute("value");
        }

        /// <summary>
        /// On success the compare object is also recorded in m_LocalExpressionObjects; on failure
        /// nothing is recorded and false is returned.
        /// </summary>
        public override bool Resolve(IObjectInstance obj) {
            if (m_CompareObject.Resolve(obj)) {
                m_LocalExpressionObjects.Add(m_CompareObject);
                return true;
            }
            return false;
        }

        public override bool IsResolved {
            get { return m_CompareObject.IsResolved; }
        }

        public override object Clone() {
            return new CExpression_SimpleValueEquals(this);
        }
    }

    /// <summary>
    /// Disjunction over SubExpressions.
    /// </summary>
    internal class CExpression_OrAll : CLogicalExpression {
        public CExpression_OrAll(XmlTextReader xmlRdr) : base(xmlRdr) {
        }

        protected CExpression_OrAll(CExpression_OrAll expr) : base(expr) {
        }

        /// <summary>
        /// Joins the children with " or " inside one pair of parentheses, e.g. ((A = "1") or (B =
        /// "2")); with no children it gives ().
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append("(");
            bool bFirst = true;
            foreach (ILogicalExpression iExpr in SubExpressions) {
                if (!bFirst) {
                    str.Append(" or ");
                }
                else {
                    bFirst = false;
                }
                str.Append(iExpr.ToString());
            }
            str.Append(")");
            return str.ToString();
        }

        /// <summary>
        /// Stops at the first child that evaluates true; with no children the result is false.
        /// </summary>
        public override bool Evaluate() {
            foreach (object obj in SubExpressions) {
                if (((ILogicalExpression)obj).Evaluate()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Requires an or-all start element. A self-closing element returns with no children.
        /// Otherwise each child is built while the reader sits on its start element, nested or-all
        /// elements recurse, reading stops at the matching end tag, and an unknown child name
        /// throws.
        /// </summary>
        protected override void LoadXml(XmlTextReader xmlRdr) {
            string sName = xmlRdr.Name;
            if (xmlRdr.NodeType != XmlNodeType.Element || sName != "or-all") {
                throw new XmlNodeHandlerArgumentException(string.Format("{0}.LoadXml", GetType()), xmlRdr);
            }

            LoadXmlAttributes(xmlRdr);
            if (xmlRdr.IsEmptyElement) {
                return;
            }
            xmlRdr.Read();
            xmlRdr.MoveToContent();
            while (xmlRdr.NodeType != XmlNodeType.EndElement || xmlRdr.Name != sName) {
                string sArgName = xmlRdr.Name;
                switch (sArgName) {
                    case "object-value-equals": {
                            SubExpressions.Add(new CExpression_SimpleValueEquals(xmlRdr));
                            break;
                        }
                    case "or-all": {
                            SubExpressions.Add(new CExpression_OrAll(xmlRdr));
                            break;
                        }
                    default: {
                            throw new XmlNodeHandlerInvalidChildNodeException(string.Format("{0}.LoadXml", GetType()), xmlRdr);
                        }
                }
                xmlRdr.Read();
                xmlRdr.MoveToContent();
            }
        }

        protected override void LoadXmlAttributes(XmlTextReader xmlRdr) {
        }
        /// <summary>
        /// Resolves every child, without stopping at a failure, then reports IsResolved; a node
        /// with no children counts as resolved.
        /// </summary>
        public override bool Resolve(IObjectInstance obj) {
            foreach (object arg in SubExpressions) {
                ((IExpressionResolver)((ILogicalExpression)arg)).Resolve(obj);
            }
            return IsResolved;
        }

        public override bool IsResolved {
            get {
                foreach (object arg in SubExpressions) {
                    IExpressionResolver res = (IExpressionResolver)arg;
                    if (!res.IsResolved) {
                        return false;
                    }
                }
                return true;
            }
        }

        public override object Clone() {
            return new CExpression_OrAll(this);
        }
    }

    /// <summary>
    /// Static helpers that locate objects on the panel found at the root of a context object.
    /// </summary>
    public class CObjectPath {
        public CObjectPath() { }
        /// <summary>
        /// Three path forms: one with no leading '.' and no '/' is looked up as given; "./Name"
        /// appends Name to the context object's full name with a '.' separator; any other path
        /// containing '/' starts at the context object, climbs one parent for each "../" found and
        /// appends what follows the last one. Example: "../../Options" climbs two parents to P and
        /// looks up P.FullObjectName + ".Options". A missing panel, a null object at the end of the
        /// climb, or a failed lookup all throw InvalidObjectPathException.
        /// </summary>
        public static IObjectInstance GetObject(IObjectInstance contextObject, string sObjectPath) {
            string sObjectPathRemainder = sObjectPath;
            IPanelInstance objDevice = GetDevice(contextObject);
            IObjectInstance objFound = null;
            if (objDevice != null) {
                if (sObjectPath.StartsWith(".") || sObjectPath.IndexOf("/") != -1) {
                    int forwardSlashIndex = 0;
                    int parentRefIndex = 0;
                    IObjectInstance contextObjectParent = contextObject;
                    // Handle first object in path
                    // 
                    // If we start with '.' we are referencing an item in the current context object
                    // e.g contextObject = Panel/Device/Device Specification/Miscellaneous
                    // the path ./Transmit Enable would translate to Panel/Device/Device Specification/Miscellaneous/Transmit Enable
                    if (sObjectPath.StartsWith("./")) {
                        // A './' path may name only a direct child, so a second '/' after it is
                        // rejected.
                        if (sObjectPath.IndexOf("/", 2) != -1) {
                            throw new InvalidObjectPathException(sObjectPath, contextObject);
                        }
                        forwardSlashIndex = 2;
                    }
                    // If we start with '..' we are referencing a peer of our context object
                    // e.g contextObject = Panel/Device/Device Specification/Miscellaneous
                    // the path ../Miscellaneous/Acoustic Vent Control 
                    // would translate to Panel/Device/Device Specification/Miscellaneous/Acoustic Vent Control
                    //
                    // The '..' can go up the object heirarchy more than one level
                    // e.g ../../Device would come out as Panel/Device/Device
                    // and ../../../System/Options would come out as Panel/System/Options
                    // Since the object path is relative to the context object these paths
                    // could be two completely different devices - but can only reference a device 
                    // that is an attached child of the panel.
                    else {
                        // IndexOf searches from the end of the previous match, so every "../" in
                        // the path, not only leading ones, climbs a level: "../A/../B" climbs two
                        // and keeps "B".
                        parentRefIndex = sObjectPath.IndexOf("../", forwardSlashIndex);
                        while (parentRefIndex != -1) {
                            // Skip past the '..'
                            forwardSlashIndex = parentRefIndex + 3;
                            // The first '..' corresponds to us moving up the tree 1 level,
                            // Each subsequent occurrence of '..' also moves up the tree 1 level.
                            contextObjectParent = contextObjectParent.Parent;
                            parentRefIndex = sObjectPath.IndexOf("../", forwardSlashIndex);
                        }
                    }

                    // Create the new object path by combining the parent of the context object,
                    // with the new object path
                    //
                    // We should end up with something similiar to the following
                    // e.g contextObject = Panel/Device/Device Specification/Miscellaneous
                    // the path ../Miscellaneous/Acoustic Vent Control 
                    // would translate to Panel/Device/Device Specification/Miscellaneous/Acoustic Vent Control
                    if (contextObjectParent != null) {
                        // Only reached when the climb ended on a non-null object; otherwise
                        // objFound stays null and the method throws below.
                        System.Text.StringBuilder str = new System.Text.StringBuilder(contextObjectParent.FullObjectName);
                        sObjectPathRemainder = sObjectPathRemainder.Remove(0, forwardSlashIndex);
                        str.Append(@".");
                        str.Append(sObjectPathRemainder);
                        sObjectPathRemainder = str.ToString();
                        objFound = objDevice[sObjectPathRemainder];
                    }
                }
                else {
                    objFound = objDevice[sObjectPathRemainder];
                }
            }
            if (objFound != null) {
                return objFound;
            }
            else {
                throw new InvalidObjectPathException(sObjectPath, contextObject);
            }
        }

        /// <summary>
        /// Returns the root object as IPanelInstance, or null when the root is some other type.
        /// </summary>
        public static IPanelInstance GetDevice(IObjectInstance obj) {
            IPanelInstance objDevice = null;
            IObjectInstance objRoot = obj.Root;
            if (objRoot is IPanelInstance) {
                objDevice = (IPanelInstance)objRoot;
            }
            return objDevice;
        }
    }

    /// <summary>
    /// Carries the failing path and the context object it was resolved against.
    /// </summary>
    internal class InvalidObjectPathException : CTraceException {
        protected string m_ObjectPath;
        protected IObjectInstance m_ContextObject;

        public InvalidObjectPathException() : base() { }

        /// <summary>
        /// The base message reads contextObj.FullObjectName, so contextObj must be non-null. The
        /// fields are assigned before GenerateMessage because it reads them through ObjectPath and
        /// ContextObject; its result is stored in m_MessageOverride.
        /// </summary>
        public InvalidObjectPathException(string sObjectPath, IObjectInstance contextObj) : base(
            string.Format("\nInvalidObjectPathException\nPath : {0}\nContext: {1}\n", sObjectPath, contextObj.FullObjectName)
            ) {
            m_ObjectPath = sObjectPath;
            m_ContextObject = contextObj;
            m_MessageOverride = GenerateMessage();
        }

        /// <summary>
        /// Adds the context object's FullObjectID to the path and name that the base message
        /// already holds.
        /// </summary>
        protected String GenerateMessage() {
            System.Text.StringBuilder msg = new System.Text.StringBuilder();

            msg.Append("\n\n");
            msg.Append("InvalidObjectPathException\n");
            msg.Append(string.Format("ObjectPath : {0}\n", ObjectPath));
            msg.Append(string.Format("ContextObject Name : {0}\n", ContextObject.FullObjectName));
            msg.Append(string.Format("ContextObject ID : {0}\n", ContextObject.FullObjectID));
            msg.Append("\n\n");
            return msg.ToString();
        }

        /// <summary>
        /// This and the parameterless constructor leave ObjectPath and ContextObject null.
        /// </summary>
        public InvalidObjectPathException(string message, Exception inner) : base(message, inner) { }

        public string ObjectPath {
            get { return m_ObjectPath; }
        }

        public IObjectInstance ContextObject {
            get { return m_ContextObject; }
        }
    }
}
