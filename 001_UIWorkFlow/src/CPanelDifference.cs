/*
 * Holds one reported difference: an ID, a name, a parent name, a critical flag, a marked flag, two
 * untyped values, and two sub-module fields. The class implements IPanelDifference explicitly, and
 * each interface member forwards through a protected i-prefixed property to the public property,
 * so all three views share the same fields. Through the interface, only Marked can be written;
 * every other value is set through the public properties. The sub-module fields are not part of
 * the interface at all and are reached only through the class type. CPanelDifferences keys entries
 * by ID and scans IsCritical and Marked.
 */
using System;

namespace __UIWorkFlow
{
    public class CPanelDifference : EDUIWorkflowInterfaces.IPanelDifference 
    {
        /// <summary>
        /// CPanelDifferences uses this value as the entry's key.
        /// </summary>
        private string m_ID;
        private string m_Name;
        private bool m_IsCritical;
        private string m_ParentName;
        /// <summary>
        /// Both values are held as Object with no type check, so readers must know which type was
        /// stored.
        /// </summary>
        private Object m_SavedValue;
        private Object m_UploadValue;
        /// <summary>
        /// This is the only value that IPanelDifference lets callers change;
        /// CPanelDifferences.AnyMarked reads it.
        /// </summary>
        private bool m_Marked;

        private bool m_IsSubModProp;
        private int m_ModuleTypeID;

        /// <summary>
        /// Each protected i-prefixed property reads the matching public property rather than the
        /// field, so a change made through either route is visible through the other.
        /// </summary>
        protected string iID
        {
            get { return ID; }
        }

        #region IPanelDifference Members

        string EDUIWorkflowInterfaces.IPanelDifference.ID
        {
            get { return iID; }
        }

        protected bool iCritical
        {
            get { return IsCritical; }
        }

        bool EDUIWorkflowInterfaces.IPanelDifference.IsCritical
        {
            get { return iCritical; }
        }

        protected bool iMarked
        {
            get { return Marked; }
            set { Marked = value; }
        }

        /// <summary>
        /// Writes travel from here through iMarked into Marked and end in m_Marked, so a mark set
        /// through the interface shows on the public property.
        /// </summary>
        bool EDUIWorkflowInterfaces.IPanelDifference.Marked
        {
            get { return iMarked; }
            set { iMarked = value; }
        }

        protected string iName
        {
            get { return Name; }
        }

        string EDUIWorkflowInterfaces.IPanelDifference.Name
        {
            get { return iName; }
        }

        protected string iParentName
        {
            get { return ParentName; }
        }

        string EDUIWorkflowInterfaces.IPanelDifference.ParentName
        {
            get { return iParentName; }
        }

        protected Object iSavedValue
        {
            get { return SavedValue; }
        }

        Object EDUIWorkflowInterfaces.IPanelDifference.SavedValue
        {
            get { return iSavedValue; }
        }

        protected Object iUploadValue
        {
            get { return UploadValue; }
        }

        Object EDUIWorkflowInterfaces.IPanelDifference.UploadValue
        {
            get { return iUploadValue; }
        }

        #endregion

        #region IPanelDifference Members


        /// <summary>
        /// These public setters are the only way to fill ID, Name, ParentName, IsCritical and the
        /// two values, since their interface members are read-only.
        /// </summary>
        public string ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }

        /// <summary>
        /// CPanelDifferences.AnyCritical reads this flag through the interface.
        /// </summary>
        public bool IsCritical
        {
            get
            {
                return m_IsCritical;
            }
            set
            {
                m_IsCritical = value;
            }
        }

        public bool Marked
        {
            get
            {
                return m_Marked;
            }
            set
            {
                m_Marked = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
 
        public string ParentName
        {
            get
            {
                return m_ParentName;
            }
            set
            {
                m_ParentName=value;
            }
        }

        public Object SavedValue
        {
            get
            {
                return m_SavedValue;
            }
            set
            {
                m_SavedValue=value;
            }
        }

        public Object UploadValue
        {
            get
            {
                return m_UploadValue;
            }
            set
            {
                m_UploadValue=value;
            }
        }
        #endregion

        #region Sub Module Specific Members
        public bool IsSubModProp //this is sub module and whether this row is for submodule info
        {
            get
            {
                return m_IsSubModProp;
            }
            set
            {
                m_IsSubModProp=value;
            }
        }

        /// <summary>
        /// Like IsSubModProp, this is reachable only through the class type, not through
        /// IPanelDifference.
        /// </summary>
        public int ModuleTypeID
        {
            get
            {
                return m_ModuleTypeID;
            }
            set
            {
                m_ModuleTypeID=value;
            }
        }
        #endregion
    }
}
