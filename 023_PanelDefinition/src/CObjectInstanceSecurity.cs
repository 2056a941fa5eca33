/*
 * Holds the seven scope settings of one object instance and answers scope queries about it. Each
 * setting starts either as a new property or from Clone of the matching setting on a component
 * object manager. Public reads and writes go through two virtual methods that defer to the
 * object's child collection when it has one. The internal interface reads the stored settings
 * directly. The same file defines the exceptions raised for an object instance, each building its
 * message from the object's full name and ID.
 */
using System;
using System.Text;

namespace PanelDefinition
{
    /// <summary>
    /// Summary description for CObjectInstanceSecurity.
    /// </summary>
    internal class CObjectInstanceSecurity : IObjectSecurity, ICloneable, IObjectInternalSecurity
    {
        // member data
        protected IObjectInstance      m_Object;
        /// <summary>
        /// Stored scopes, used when the object has no children and always reported by the internal
        /// interface.
        /// </summary>
        protected CComponentProperty   m_Editable;
        protected CComponentProperty   m_Viewable;
        protected CComponentProperty   m_Uploadable;
        protected CComponentProperty   m_Downloadable;
        protected CComponentProperty   m_Persistable;
        protected CComponentProperty   m_Componential;
        protected CComponentProperty   m_IsDatabasePropertyOnly;

        /// <summary>
        /// Without a manager every setting starts as a new CComponentProperty; with one, each is
        /// taken from the manager's setting.
        /// </summary>
        public CObjectInstanceSecurity(IObjectInstance obj, IComponentObjectMgr security)
        {
            Init(obj, security);
        }

        /// <summary>
        /// Copy constructor used by Clone. It shares the object reference and clones each of the
        /// seven properties.
        /// </summary>
        protected CObjectInstanceSecurity(CObjectInstanceSecurity security)
        {
            m_Object                = security.m_Object;
            m_Downloadable          = (CComponentProperty)security.m_Downloadable.Clone();
            m_Editable              = (CComponentProperty)security.m_Editable.Clone();
            m_Uploadable            = (CComponentProperty)security.m_Uploadable.Clone();
            m_Viewable              = (CComponentProperty)security.m_Viewable.Clone();
            m_Persistable           = (CComponentProperty)security.m_Persistable.Clone();
            m_Componential          = (CComponentProperty)security.m_Componential.Clone();
            m_IsDatabasePropertyOnly= (CComponentProperty)security.m_IsDatabasePropertyOnly.Clone();
        }

        /// <summary>
        /// The manager's values are cast through object, so each must be a CComponentProperty at
        /// run time.
        /// </summary>
        protected void Init(IObjectInstance obj, IComponentObjectMgr security)
        {
            m_Object = obj;
            if(security == null)
            {
                m_Downloadable              = new CComponentProperty();
                m_Editable                  = new CComponentProperty();
                m_Uploadable                = new CComponentProperty();
                m_Viewable                  = new CComponentProperty();
                m_Persistable               = new CComponentProperty();
                m_Componential              = new CComponentProperty();
                m_IsDatabasePropertyOnly    = new CComponentProperty();
            }
            else
            {
                m_Downloadable             = (CComponentProperty)((CComponentProperty)(object)security.Downloadable).Clone();
                m_Editable                 = (CComponentProperty)((CComponentProperty)(object)security.Editable).Clone();
                m_Uploadable               = (CComponentProperty)((CComponentProperty)(object)security.Uploadable).Clone();
                m_Viewable                 = (CComponentProperty)((CComponentProperty)(object)security.Viewable).Clone();
                m_Persistable              = (CComponentProperty)((CComponentProperty)(object)security.Persistable).Clone();
                m_Componential             = (CComponentProperty)((CComponentProperty)(object)security.Componential).Clone();
                m_IsDatabasePropertyOnly   = (CComponentProperty)((CComponentProperty)(object)security.IsDatabasePropertyOnly).Clone();
            }
        }

        /// <summary>
        /// When the object has a child collection, the children's security answers and the stored
        /// value is ignored; otherwise the stored scope is returned. Any kind not in the switch
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        protected virtual COMPONENT_SCOPE  GetPropertyScope(COMPONENT_PROPERTY propID)
        {
            switch(propID)
            {
                case COMPONENT_PROPERTY.Download:
                    if(m_Object.Children != null)
                    {
                        return m_Object.Children.Security.Downloadable;
                    }
                    return m_Downloadable.Scope;
                case COMPONENT_PROPERTY.Upload:
                    if(m_Object.Children != null)
                    {
                        return m_Object.Children.Security.Uploadable;
                    }
                    return m_Uploadable.Scope;
                case COMPONENT_PROPERTY.Edit:
                    if(m_Object.Children != null)
                    {
                        return m_Object.Children.Security.Editable;
                    }
                    return m_Editable.Scope;
                case COMPONENT_PROPERTY.View:
                    if(m_Object.Children != null)
                    {
                        return m_Object.Children.Security.Viewable;
                    }
                    return m_Viewable.Scope;
                case COMPONENT_PROPERTY.Persist:
                    if(m_Object.Children != null)
                    {
                        return m_Object.Children.Security.Persistable;
                    }
                    return m_Persistable.Scope;
                case COMPONENT_PROPERTY.Componential:
                    if(m_Object.Children != null)
                    {
                        return m_Object.Children.Security.Componential;
                    }
                    return m_Componential.Scope;
                case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
                    if(m_Object.Children != null)
                    {
                        return m_Object.Children.Security.IsDatabasePropertyOnly;
                    }
                    return m_IsDatabasePropertyOnly.Scope;
            }
            throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit");
        }
        /// <summary>
        /// Only FULL or NONE can be set; PARTIAL comes only from aggregation when reading. The
        /// value goes to the children's security when they exist and is stored here as well,
        /// keeping the stored scope in step with what the children received.
        /// </summary>
        protected virtual void  SetPropertyScope(COMPONENT_PROPERTY propID, COMPONENT_SCOPE scope)
        {
            if(scope != COMPONENT_SCOPE.NONE && scope != COMPONENT_SCOPE.FULL)
            {
                throw new ArgumentOutOfRangeException(
                    string.Format("Can only set scope to FULL or NONE : arg = {0}", scope.ToString()));
            }

            switch(propID)
            {
                case COMPONENT_PROPERTY.Download:
                    if(m_Object.Children != null)
                    {
                        m_Object.Children.Security.Downloadable = scope;
                    }
                    m_Downloadable.Scope = scope;
                    break;
                case COMPONENT_PROPERTY.Upload:
                    if(m_Object.Children != null)
                    {
                        m_Object.Children.Security.Uploadable = scope;
                    }
                    m_Uploadable.Scope = scope;
                    break;
                case COMPONENT_PROPERTY.Edit:
                    if(m_Object.Children != null)
                    {
                        m_Object.Children.Security.Editable = scope;
                    }
                     m_Editable.Scope = scope;
                    break;
                case COMPONENT_PROPERTY.View:
                    if(m_Object.Children != null)
                    {
                        m_Object.Children.Security.Viewable = scope;
                    }
                    m_Viewable.Scope = scope;
                    break;
                case COMPONENT_PROPERTY.Persist:
                    if(m_Object.Children != null)
                    {
                        m_Object.Children.Security.Persistable = scope;
                    }
                    m_Persistable.Scope = scope;
                    break;
                case COMPONENT_PROPERTY.Componential:
                    if(m_Object.Children != null)
                    {
                        m_Object.Children.Security.Componential = scope;
                    }
                    m_Componential.Scope = scope;
                    break;
                case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
                    if(m_Object.Children != null)
                    {
                        m_Object.Children.Security.IsDatabasePropertyOnly = scope;
                    }
                    m_IsDatabasePropertyOnly.Scope = scope;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit");
            }
        }

        /// <summary>
        /// The instance these settings describe; subclasses cast it to their own type.
        /// </summary>
        protected IObjectInstance  Obj { get {return m_Object;} }

        #region IObjectSecurity Members

        /// <summary>
        /// Each public scope routes through the virtual getter and setter, so a subclass such as
        /// the array security changes the behaviour of all seven at once.
        /// </summary>
        COMPONENT_SCOPE IObjectSecurity.Editable
        {
            get
            {
                return this.GetPropertyScope(COMPONENT_PROPERTY.Edit);
            }
            set
            {
                this.SetPropertyScope(COMPONENT_PROPERTY.Edit, value);
            }
        }

        COMPONENT_SCOPE IObjectSecurity.Viewable
        {
            get
            {
                return this.GetPropertyScope(COMPONENT_PROPERTY.View);
            }
            set
            {
                this.SetPropertyScope(COMPONENT_PROPERTY.View, value);
            }
        }

        COMPONENT_SCOPE IObjectSecurity.Uploadable
        {
            get
            {
                return this.GetPropertyScope(COMPONENT_PROPERTY.Upload);
            }
            set
            {
                this.SetPropertyScope(COMPONENT_PROPERTY.Upload, value);
            }
        }

        COMPONENT_SCOPE IObjectSecurity.Downloadable
        {
            get
            {
                return this.GetPropertyScope(COMPONENT_PROPERTY.Download);
            }
            set
            {
                this.SetPropertyScope(COMPONENT_PROPERTY.Download, value);
            }
        }

        COMPONENT_SCOPE IObjectSecurity.Persistable
        {
            get
            {
                return this.GetPropertyScope(COMPONENT_PROPERTY.Persist);
            }
            set
            {
                this.SetPropertyScope(COMPONENT_PROPERTY.Persist, value);
            }
        }

        COMPONENT_SCOPE IObjectSecurity.Componential
        {
            get
            {
                return this.GetPropertyScope(COMPONENT_PROPERTY.Componential);
            }
            set
            {
                this.SetPropertyScope(COMPONENT_PROPERTY.Componential, value);
            }
        }
        COMPONENT_SCOPE IObjectSecurity.IsDatabasePropertyOnly
        {
            get
            {
                return this.GetPropertyScope(COMPONENT_PROPERTY.IsDatabasePropertyOnly);
            }
            set
            {
                this.SetPropertyScope(COMPONENT_PROPERTY.IsDatabasePropertyOnly, value);
            }
        }
        #endregion
        #region ICloneable Members

        /// <summary>
        /// Builds a CObjectInstanceSecurity through the copy constructor for the same object.
        /// </summary>
        public object Clone()
        {
            return new CObjectInstanceSecurity(this);
        }

        #endregion

        #region IObjectInternalSecurity Members

        /// <summary>
        /// Goes through the public setters, so the reset reaches children or a subclass's
        /// overrides. Every scope becomes FULL except Componential, which becomes NONE.
        /// </summary>
        void IObjectInternalSecurity.Reset()
        {
            ((IObjectSecurity)this).Downloadable = COMPONENT_SCOPE.FULL;
            ((IObjectSecurity)this).Editable = COMPONENT_SCOPE.FULL;
            ((IObjectSecurity)this).Persistable = COMPONENT_SCOPE.FULL;
            ((IObjectSecurity)this).Uploadable = COMPONENT_SCOPE.FULL;
            ((IObjectSecurity)this).Viewable = COMPONENT_SCOPE.FULL;
            ((IObjectSecurity)this).Componential = COMPONENT_SCOPE.NONE;
            ((IObjectSecurity)this).IsDatabasePropertyOnly = COMPONENT_SCOPE.FULL;
        }

        /// <summary>
        /// Reads the stored value directly, bypassing children and any subclass aggregation.
        /// </summary>
        COMPONENT_SCOPE IObjectInternalSecurity.Viewable
        {
            get
            {
                return m_Viewable.Scope;
            }
        }

        COMPONENT_SCOPE IObjectInternalSecurity.Editable
        {
            get
            {
                return m_Editable.Scope;
            }
        }

        COMPONENT_SCOPE IObjectInternalSecurity.Uploadable
        {
            get
            {
                return m_Uploadable.Scope;
            }
        }

        COMPONENT_SCOPE IObjectInternalSecurity.Downloadable
        {
            get
            {
                return m_Downloadable.Scope;
            }
        }

        COMPONENT_SCOPE IObjectInternalSecurity.Persistable
        {
            get
            {
                return m_Persistable.Scope;
            }
        }

        COMPONENT_SCOPE IObjectInternalSecurity.Componential
        {
            get
            {
                return m_Componential.Scope;
            }
        }

        COMPONENT_SCOPE IObjectInternalSecurity.IsDatabasePropertyOnly
        {
            get
            {
                return m_IsDatabasePropertyOnly.Scope;
            }
        }
        #endregion

        /// <summary>
        /// Describes the effective scopes: "Componential" when that scope is FULL, then a
        /// comma-prefixed tag for each other scope that is NONE; PARTIAL adds nothing. For
        /// Componential FULL and Editable NONE the result is "Componential,NotEditable". A
        /// non-componential object that is only not viewable gives ",NotViewable", and one matching
        /// no case gives an empty string.
        /// </summary>
        public override string ToString()
        {
            string strDisplay = string.Empty;

            if(((IObjectSecurity)this).Componential == COMPONENT_SCOPE.FULL)
            {
                strDisplay += "Componential";
            }
            if(((IObjectSecurity)this).Downloadable == COMPONENT_SCOPE.NONE)
            {
                strDisplay += ",NotDownloadable";
            }
            if(((IObjectSecurity)this).Editable == COMPONENT_SCOPE.NONE)
            {
                strDisplay += ",NotEditable";
            }
            if(((IObjectSecurity)this).IsDatabasePropertyOnly == COMPONENT_SCOPE.NONE)
            {
                strDisplay += ",DbOnly";
            }
            if(((IObjectSecurity)this).Persistable == COMPONENT_SCOPE.NONE)
            {
                strDisplay += ",NotPersitable";
            }
            if(((IObjectSecurity)this).Uploadable == COMPONENT_SCOPE.NONE)
            {
                strDisplay += ",NotUploadable";
            }
            if(((IObjectSecurity)this).Viewable == COMPONENT_SCOPE.NONE)
            {
                strDisplay += ",NotViewable";
            }
            return strDisplay;
        }
    }

    /// <summary>
    /// Exception for a problem with one object instance, carrying its full name and ID.
    /// </summary>
    internal class ObjectInstanceException : CTraceException
    {
        // Member data
        protected string m_PropertyName;
        protected string m_PropertyID;

        public ObjectInstanceException():base(){}
        /// <summary>
        /// The base text is formatted from the object's name and ID. The fields are then set and
        /// the result of the virtual GenerateMessage is stored in m_MessageOverride. In a derived
        /// class that override runs here too, before the derived constructor has set its own
        /// fields.
        /// </summary>
        public ObjectInstanceException(IObjectInstance obj) :
            base(string.Format("\n\nObjectInstanceException\nPropertyName : {0}\nPropertyID : {1}\n\n",
                    obj.FullObjectName,
                    obj.FullObjectID))
        {
            // Member Data
            m_PropertyID    = obj.FullObjectID;
            m_PropertyName  = obj.FullObjectName;

            // override the message
            m_MessageOverride   = GenerateMessage();
        }

        /// <summary>
        /// Builds a header block with the exception name, property name and ID between blank lines;
        /// derived classes replace it with their own.
        /// </summary>
        protected virtual string    GenerateMessage()
        {
            StringBuilder   sb = new StringBuilder();

            sb.Append("\n\n");
            sb.Append("ObjectInstanceException\n");
            sb.Append(string.Format("PropertyName : {0}\n",PropertyName));
            sb.Append(string.Format("PropertyID : {0}\n",PropertyID));
            sb.Append("\n\n");

            return sb.ToString();
        }
        /// <summary>
        /// Leaves the property name and ID null.
        /// </summary>
        public ObjectInstanceException(string message, Exception inner) :base(message,inner) {}
        public string PropertyName {get{return m_PropertyName;}}
        public string PropertyID   {get{return m_PropertyID;}}
    }

    internal class ObjectInstanceValueException : ObjectInstanceException
    {
        public ObjectInstanceValueException():base(){}
        /// <summary>
        /// The message is the generated header followed by msg. The fields are assigned again after
        /// the base constructor, before the header is built.
        /// </summary>
        public ObjectInstanceValueException(string msg, IObjectInstance obj) :base (obj)
        {
            // Member Data
            m_PropertyID    = obj.FullObjectID;
            m_PropertyName  = obj.FullObjectName;

            // Calls this class's override, so the header carries this exception's name.
            StringBuilder   sb = new StringBuilder(GenerateMessage());
            sb.Append(msg);

            // override the message
            m_MessageOverride   = sb.ToString();
        }

        /// <summary>
        /// Same layout as the base header, under this exception's own name.
        /// </summary>
        protected override string    GenerateMessage()
        {
            StringBuilder   sb = new StringBuilder();

            sb.Append("\n\n");
            sb.Append("ObjectInstanceValueException\n");
            sb.Append(string.Format("PropertyName : {0}\n",PropertyName));
            sb.Append(string.Format("PropertyID : {0}\n",PropertyID));
            sb.Append("\n\n");

            return sb.ToString();
        }

        public ObjectInstanceValueException(string message, Exception inner) :base(message,inner) {}
    }

    /// <summary>
    /// Reports that a value of one data type was assigned to an instance expecting another.
    /// </summary>
    internal class InCorrectInstanceDataTypeException : ObjectInstanceException
    {
        // member data
        protected string  m_IncorrectDataType;
        protected string  m_CorrectDataType;

        public InCorrectInstanceDataTypeException () : base () {}
        /// <summary>
        /// Takes both type names from the data type exception and then regenerates the message. The
        /// base constructor built it before these names were set, so its type line would have been
        /// empty.
        /// </summary>
        public InCorrectInstanceDataTypeException(IObjectInstance obj, InCorrectDataTypeException ex) : base(obj)
        {
            // Member Data
            m_PropertyID        = obj.FullObjectID;
            m_PropertyName      = obj.FullObjectName;
            m_IncorrectDataType = ex.IncorrectDataType;
            m_CorrectDataType   = ex.CorrectDataType;

            // override the message
            m_MessageOverride   = GenerateMessage();
        }
        /// <summary>
        /// Same as the previous constructor, with the type names given directly.
        /// </summary>
        public InCorrectInstanceDataTypeException(IObjectInstance obj, string incorrectTypeName, string correctTypeName) : base(obj)
        {
            // Member Data
            m_PropertyID        = obj.FullObjectID;
            m_PropertyName      = obj.FullObjectName;
            m_IncorrectDataType = incorrectTypeName;
            m_CorrectDataType   = correctTypeName;

            // override the message
            m_MessageOverride   = GenerateMessage();
        }

        /// <summary>
        /// Adds a line naming the incorrect and correct data types in square brackets. Unlike the
        /// base header, it opens with a single newline.
        /// </summary>
        protected override string    GenerateMessage()
        {
            StringBuilder   sb = new StringBuilder();

            sb.Append("\n");
            sb.Append("InCorrectInstanceDataTypeException\n");
            sb.Append(string.Format("PropertyName : {0}\n",PropertyName));
            sb.Append(string.Format("PropertyID : {0}\n",PropertyID));
            sb.Append(string.Format("Incorrect DataType : [{0}] assigned to DataType : [{1}]",
                IncorrectDataType,
                CorrectDataType));
            sb.Append("\n\n");

            return sb.ToString();
        }


        /// <summary>
        /// Leaves the name, ID and both type names null.
        /// </summary>
        public InCorrectInstanceDataTypeException(string message, Exception inner) :base(message,inner) {}
        public string  IncorrectDataType    {get{return m_IncorrectDataType;}}
        public string  CorrectDataType      {get{return m_CorrectDataType;}}
    }
}
