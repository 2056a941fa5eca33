using System;
using System.ComponentModel;

namespace PanelDefinition2
{
    /// <summary>
    /// This class specifies the protection to be held on an object within the communication space.  The communication space root (CCommunications)
    /// will have a default value for this scope, however, any structures or variables wihin the communication space can override this
    /// on a case-by-case basis.
    /// Various parties (software vendors, equipment owners, application developers, product suppliers, etc) may choose to 
    /// define default profiles themselves either through the indivdual assignment of individual properties, or through
    /// the use of a named scope.
    /// </summary>
    [TypeConverter(typeof(CExpandableObjectConverter))]
    public class CObjectSecurity : ICloneable
    {
        #region Constructors

        /// <summary>
        /// Default constructor.  This will be initialized to the default scope of everything exists
        /// This is usually used as a starting point.
        /// </summary>
        public CObjectSecurity()
        {
        }

        /// <summary>
        /// This is an internal clone constructor.  It is used to support copying of an object for clone operations.
        /// </summary>
        /// <param name="scope">Scope to copy from</param>
        protected CObjectSecurity(CObjectSecurity scope)
        {
            m_Downloadable.Scope = scope.Downloadable;
            m_Editable.Scope = scope.Editable;
            m_Uploadable.Scope = scope.Uploadable;
            m_Viewable.Scope = scope.Viewable;
            m_Persistable.Scope = scope.Persistable;
            m_Componential.Scope = scope.Componential;
            m_IsDatabasePropertyOnly.Scope = scope.IsDatabasePropertyOnly;
        }

        #endregion

        #region Properties

        /// <summary>
        /// This parameter details the scope of accessibility for view capability (field, (this is a marriage of get and print)
        /// </summary>
        public COMPONENT_SCOPE Viewable { get { return m_Viewable.Scope; } set { m_Viewable.Scope = value; } }

        /// <summary>
        /// This parameter details the scope of accessibility for editting (set) capability (field)
        /// </summary>
        public COMPONENT_SCOPE Editable { get { return m_Editable.Scope; } set { m_Editable.Scope = value; } }

        /// <summary>
        /// This parameter details the scope of accessibility for upload (write) capability (field, local variable, method parameter)
        /// </summary>
        public COMPONENT_SCOPE Uploadable { get { return m_Uploadable.Scope; } set { m_Uploadable.Scope = value; } }

        /// <summary>
        /// This parameter details the scope of accessibility for download (read) capability (field, local variable, method parameter, (this is a marriage of get and read)
        /// </summary>
        public COMPONENT_SCOPE Downloadable { get { return m_Downloadable.Scope; } set { m_Downloadable.Scope = value; } }

        /// <summary>
        /// This parameter details the scope of accessibility for persistence operation of this item to and from a database operation (field, (this is a marriage of get and print)
        /// </summary>
        public COMPONENT_SCOPE Persistable { get { return m_Persistable.Scope; } set { m_Persistable.Scope = value; } }

        /// <summary>
        /// This parameter details the scope of accessibility for componential operation of this item to and from a database operation (field, (this is a marriage of get and print)
        /// </summary>
        public COMPONENT_SCOPE Componential { get { return m_Componential.Scope; } set { m_Componential.Scope = value; } }

        /// <summary>
        /// This parameter details whether this item exists as a database property only
        /// </summary>
        public COMPONENT_SCOPE IsDatabasePropertyOnly { get { return m_IsDatabasePropertyOnly.Scope; } set { m_IsDatabasePropertyOnly.Scope = value; } }



        #endregion
    
        #region Utility Methods

        /// <summary>
        /// Needed for ICloneable
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone constructor gives the copy its own CComponentProperty objects.
            return new CObjectSecurity(this);
        }

        /// <summary>
        /// Lists only the settings that differ from the defaults, which are FULL for most
        /// properties and NONE for Componential and DbOnly. When Componential is NONE, the text can
        /// start with a comma.
        /// </summary>
        public override string ToString()
        {
            string s = string.Empty;

            if (Componential == COMPONENT_SCOPE.FULL) s += "Componential";
            if (Downloadable == COMPONENT_SCOPE.NONE) s += ",NotDownloadable";
            if (Editable == COMPONENT_SCOPE.NONE) s += ",NotEditable";
            if (IsDatabasePropertyOnly == COMPONENT_SCOPE.FULL) s += ",DbOnly";
            if (Persistable == COMPONENT_SCOPE.NONE) s += ",NotPersitable";
            if (Uploadable == COMPONENT_SCOPE.NONE) s += ",NotUploadable";
            if (Viewable == COMPONENT_SCOPE.NONE) s += ",NotViewable";

            return s;
        }
        #endregion

        #region Private Members

        /// <summary>
        /// These all default to FULL, while Componential and IsDatabasePropertyOnly below default
        /// to NONE.
        /// </summary>
        protected CComponentProperty m_Editable = new CComponentProperty();
        protected CComponentProperty m_Viewable = new CComponentProperty();
        protected CComponentProperty m_Uploadable = new CComponentProperty();
        protected CComponentProperty m_Downloadable = new CComponentProperty();
        protected CComponentProperty m_Persistable = new CComponentProperty();
        protected CComponentProperty m_Componential = new CComponentProperty(COMPONENT_SCOPE.NONE);
        protected CComponentProperty m_IsDatabasePropertyOnly = new CComponentProperty(COMPONENT_SCOPE.NONE);
        #endregion
    }

}
