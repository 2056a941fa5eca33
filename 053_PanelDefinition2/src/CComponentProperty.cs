using System;

namespace PanelDefinition2
{
    /// <summary>
    /// This class indicates a single property that controls a specific function / access scope / capability / accessibility.
    /// The parameter "Scope" defines what can be done to the property
    /// The parameter "IsLocked" indicates that it cannot be changed
    /// </summary>
    public class CComponentProperty : ICloneable
    {
        #region Constructors
        
        /// <summary>
        /// Default parameterless constructor - initializes as full scope, unlocked
        /// </summary>
        public CComponentProperty()
        {
            // A new property starts as FULL and unlocked.
            m_Scope = COMPONENT_SCOPE.FULL;
            m_Locked = false;
        }


        /// <summary>
        /// Parameter constructor - initializes to scope specified, but unlocked
        /// </summary>
        public CComponentProperty(COMPONENT_SCOPE scope)
        {
            m_Scope = scope;
            m_Locked = false;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Indicates the scope of this property.
        /// </summary>
        public COMPONENT_SCOPE Scope
        {
            get
            {
                return m_Scope;
            }

            // While the property is locked, any assignment is silently ignored, even PARTIAL.
            // While unlocked, only NONE and FULL are accepted. PARTIAL can therefore only come out
            // of aggregation, never be stored.
            set
            {
                if (!IsLocked)
                    switch (value)
                    {
                        case COMPONENT_SCOPE.NONE:
                        case COMPONENT_SCOPE.FULL:
                            m_Scope = value;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(
                                "COMPONENT_SCOPE must be SET to FULL or NONE (PARTIAL not allowed)");
                    }
            }
        }

        /// <summary>
        /// Indicates if this property is locked.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return m_Locked;
            }
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Indicates that this property is locked, and cannot be changed
        /// </summary>
        public void Lock()
        {
            // There is no unlock, so once locked, Scope is fixed for this object. Clones made
            // afterwards are also locked.
            m_Locked = true;
        }

        /// <summary>
        /// Required to support IClonable
        /// </summary>
        /// <returns>an IClonable based clone of this <b>CComponentProperty</b></returns>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

        #region Internal State

        protected COMPONENT_SCOPE m_Scope;
        protected bool m_Locked;

        #endregion
    }

}
