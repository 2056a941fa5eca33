using System;
using System.Windows.Forms;

namespace PanelDefinition
{
    /// <summary>
    /// CStringResource.cs
    /// CStringResource is a container class used by the CStringResources class.
    /// CStringResources is the class that manages the list of StringResource objects.
    /// </summary>
    internal class CStringResource : IStringResource
    {
        #region Public constructor
        /// <summary>
        /// Constructor is called by Loader methods.
        /// </summary>
        public CStringResource(string key, string value, bool bIsLocalizable)
        {
            Init();

            // Init runs before the argument checks, so the fields are already reset if either
            // check throws.
            if (key == null)
                throw new ArgumentNullException("key", "StringResource key value cannot be null.");

            if (value == null)
                throw new ArgumentNullException ("value", "StringResource value cannot be initialized to null.");

            m_StringKey = key;
            m_DefaultValue = value;
            m_Value = m_DefaultValue;
            m_IsLocalizable = bIsLocalizable;
        }
        #endregion Public constructor

        #region Public members

        /// <summary>
        /// IsLocalizable indicates whether the StringResource is
        /// localizable.
        /// </summary>
        public bool IsLocalizable
        {
            get
            {
                return m_IsLocalizable;
            }
        }

        public string Key
        {
            get
            {
                return m_StringKey;
            }
        }

        /// <summary>
        /// Value returns the current value of the StringResource.
        /// When the value is changed it calls OnStringResourceValueChanged()
        /// to update the CElement objects that are subscribers.
        /// </summary>
        public string Value
        {
            get
            {
                // Falls back to the default value, so Value never returns null.
                if (m_Value == null)
                    return m_DefaultValue;
                return m_Value;
            }
            // Setting null restores the default value. Subscribers are notified on every set, even
            // when the value does not change.
            set
            {
                if (value != null)
                    m_Value = value;
                else
                    m_Value = m_DefaultValue;

                OnStringResourceValueChanged();
            }
        }
        #endregion Public members
        #region Protected members
        #region StringResourceValueChanged
        /// <summary>
        /// StringResourceValueChanged
        /// This event's implementation is supported by OnStringResourceValueChanged.
        /// </summary>
        public event EventHandler StringResourceValueChanged;
        /// <summary>
        /// ValueChangedEventHandler OnStringResourceValueChanged
        /// Calls all Subscribers of StringResourceValueChangedEvent.
        /// </summary>
        protected void OnStringResourceValueChanged()
        {
            // Testing and invoking the field separately means a handler removed on another thread
            // in between can cause a NullReferenceException.
            if (StringResourceValueChanged != null)
            {
                StringResourceValueChanged(this, new System.EventArgs());
            }
        }
        #endregion StringResourceValueChanged
        #endregion Protected members
        #region Data members
        protected string m_StringKey;
        protected string m_Value;
        protected string m_DefaultValue;
        protected bool m_IsLocalizable;
        #endregion Data members
        #region Private members
        private void Init()
        {
            m_StringKey = null;
            m_Value = null;
            m_DefaultValue = null;
            m_IsLocalizable = true;
        }
        #endregion Private members
    }
}
