/*
 * Plain data holder for one job history entry. It records the panel and panel type concerned, the
 * account number and account extension ID, the job type, a status number, the commit time as text,
 * an owner name and a primary key. All properties are direct field accessors with no validation.
 */
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CJobHistory : IJobHistory
    {
        private int m_PanelID;
        /// <summary>
        /// CJobHistories keys each entry by this value's string form.
        /// </summary>
        private int m_PKID;
        private int m_PanelTypeID;
        private int m_AccountExtID;
        private string m_Account;
        /// <summary>
        /// Held as a byte, so only job type numbers from 0 to 255 fit. CJobHistPropertyData keeps
        /// its JobTypeID as an int.
        /// </summary>
        private byte m_JobTypeID;
        private int m_StatusID;
        /// <summary>
        /// Kept as text rather than a DateTime, so no parsing or format check happens here.
        /// </summary>
        private string m_JobCommTime;
        private string m_Owner;

        public string Account
        {
            get
            {
                return m_Account;
            }
            set
            {
                m_Account = value;
            }
        }

        public int AccountExtID
        {
            get
            {
                return m_AccountExtID;
            }
            set
            {
                m_AccountExtID = value;
            }
        }

        public string JobCommTime
        {
            get
            {
                return m_JobCommTime;
            }
            set
            {
                m_JobCommTime = value;
            }
        }

        public byte JobTypeID
        {
            get
            {
                return m_JobTypeID;
            }
            set
            {
                m_JobTypeID = value;
            }
        }

        public string Owner
        {
            get
            {
                return m_Owner;
            }
            set
            {
                m_Owner = value;
            }
        }

        public int PanelID
        {
            get
            {
                return m_PanelID;
            }
            set
            {
                m_PanelID = value;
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

        public int PKID
        {
            get
            {
                return m_PKID;
            }
            set
            {
                m_PKID = value;
            }
        }

        public int StatusID
        {
            get
            {
                return m_StatusID;
            }
            set
            {
                m_StatusID = value;
            }
        }
    }
}
