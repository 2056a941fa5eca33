/*
 * Describes a job template: its ID, a description, a name, the panel type it applies to, an OEM
 * state number, a job ID and the job details it carries. It also holds flags for custom, system,
 * difference tracking and setting panel time. Details are created on first read, so that getter
 * never returns null. IsSystem can only be switched on and never back off.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;

namespace __UIWorkFlow
{
    public class CJobTemplate : IJobTemplate
    {
        private int m_ID;
        private string m_Description;
        private int m_PanelTypeID;
        /// <summary>
        /// Read and written through the Name property.
        /// </summary>
        private string m_PanelName;
        private bool m_IsCustom;
        private bool m_IsSystem;
        private IJobDetails m_Details;
        private int m_JobID;
        private int m_OEMState;
        private bool m_EnableDiffTracking;
        private bool m_SetPanelTime;

        #region IJobTemplate Members

        public int ID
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

        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
            }
        }

        public string Name
        {
            get
            {
                return m_PanelName;
            }
            set
            {
                m_PanelName = value;
            }
        }

        public int PanelTypeID
        {
            get
            {
                return m_PanelTypeID;
            }
            set
            {
                m_PanelTypeID = value;
            }
        }

        /// <summary>
        /// Creates an empty CJobDetails on first read. Assigning null only makes the next read
        /// create a fresh empty list, so callers can add to Details without a null check.
        /// </summary>
        public IJobDetails Details
        {
            get
            {
                if (m_Details == null)
                {
                    m_Details = new CJobDetails();
                }
                return m_Details;
            }
            set
            {
                m_Details = value;
            }
        }

        public bool IsCustom
        {
            get
            {
                return m_IsCustom;
            }
            set
            {
                m_IsCustom = value;
            }
        }

        public bool IsSystem
        {
            get
            {
                return m_IsSystem;
            }
            set
            {
                // Once the flag is true, every later assignment is ignored. The flag can therefore
                // go from false to true but never back.
                if( ! m_IsSystem )
                {
                    m_IsSystem = value;
                }
            }
        }

        public int JobID
        {
            get
            {
                return m_JobID;
            }
            set
            {
                m_JobID = value;
            }
        }

        public int OEMState
        {
            get
            {
                return m_OEMState;
            }
            set
            {
                m_OEMState = value;
            }
        }

        public bool EnableDiffTracking
        {
            get
            {
                return m_EnableDiffTracking;
            }
            set
            {
                m_EnableDiffTracking = value;
            }
        }

        public bool SetPanelTime
        {
            get
            {
                return m_SetPanelTime;

            }
            set
            {
                m_SetPanelTime = value;
            }
        }

        #endregion
    }
}
