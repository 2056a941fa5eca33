/*
 * Describes a panel account: creator, last modifier and their dates, codes, panel phone, contact
 * and upload dates, status and job numbers, serial number, encryption key, and the linked panel,
 * customer and folder. The account number and account extension are not stored here but read from
 * and written to the linked panel. The full account number is rebuilt from the panel on each read.
 * Panel, customer and folder are created on first read, so those getters never return null.
 */
using System;

using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CPanelAccount : IPanelAccount
    {
        private string m_DownLoaderCode;
        private string m_DealerAccessCode;
        private string m_AccountCreatedBy;
        private string m_LastModifiedBy;
        private DateTime m_LastModifiedDate;
        private DateTime m_AccountCreatedDate;
        private DateTime m_LastFullUploadDate;
        private DateTime m_LastPanelContactDate;
        private bool m_PanelContacted;
        private string m_PanelPhone;
        private string m_Comment;
        private DateTime m_InstallationDate;
        private int m_PanelStatusID;
        private int m_ID;
        private int m_JobID;
        private int m_JobStatusID;
        private int m_OemResult;
        private string m_FullAccountNumber;
        /// <summary>
        /// Stays null until Panel is read or set; AccountNumber, AccountExtension and
        /// FullAccountNumber all go through it.
        /// </summary>
        private IPanel m_Panel;
        private ICustomer m_Customer;
        private IAccountFolder m_Folder;

        private string m_SerialNumber;
        private string m_EncryptionKey;
        private string m_JobReturnedValue;
        #region CPanelAccount implementation

        public CPanelAccount()
        {
            Init();
        }

        /// <summary>
        /// Runs after Init through the Panel setter. A null argument leaves m_Panel null, so the
        /// next read of Panel creates an empty one.
        /// </summary>
        public CPanelAccount( IPanel aPanel)
        {
            Init();

            Panel = aPanel;
        }

        /// <summary>
        /// Public, so calling it later drops the linked panel, customer and folder and resets ID
        /// and JobID to -1. Every other field, such as the status numbers and dates, keeps its
        /// value.
        /// </summary>
        public void Init()
        {
            m_Panel = null;
            m_Customer = null;
            m_Folder = null;
            m_ID = -1;
            m_JobID = -1;
        }
        #endregion


        #region IPanelAccount Members

        public int PanelStatusID { get { return m_PanelStatusID; } set { m_PanelStatusID = value; } }
        public int JobStatusID { get { return m_JobStatusID; } set { m_JobStatusID = value; } }
        public string Comment { get { return m_Comment; } set { m_Comment = value; } }
        public string CreatedBy { get { return m_AccountCreatedBy; } set { m_AccountCreatedBy = value; } }
        public DateTime CreationDate { get { return m_AccountCreatedDate; } set { m_AccountCreatedDate = value; } }
        public ICustomer Customer
        {
            get
            {
                if (m_Customer == null)
                {
                    m_Customer = new CCustomer();
                }
                return m_Customer;
            }
            set
            {
                // Stores a new CCustomer built from the value, so Customer returns that new object
                // rather than the one assigned.
                m_Customer = null;
                m_Customer = new CCustomer(value);
            }
        }

        public IAccountFolder Folder
        {
            get
            {
                if (m_Folder == null)
                {
                    m_Folder = new CAccountFolder();
                }
                return m_Folder;
            }
            set
            {
                // Stores a new CAccountFolder built from the value, so Folder returns that new
                // object rather than the one assigned.
                m_Folder = null;
                m_Folder = new CAccountFolder(value);
            }
        }

        public int ID { get { return m_ID; } set { m_ID = value; } }
        /// <summary>
        /// Both forward to the panel through the lazy Panel getter. With no panel set, a read or
        /// write first creates an empty CPanel(null) and uses it.
        /// </summary>
        public string AccountNumber { get { return Panel.AccountNumber; } set { Panel.AccountNumber = value; } }
        public IAccountExtension AccountExtension { get { return Panel.AccountExtension; } set { Panel.AccountExtension = value; } }

        public DateTime InstallationDate { get { return m_InstallationDate; } set { m_InstallationDate = value; } }
        public int JobID { get { return m_JobID; } set { m_JobID = value; } }
        public DateTime LastFullUploadDate { get { return m_LastFullUploadDate; } set { m_LastFullUploadDate = value; } }
        public DateTime LastPanelContactDate { get { return m_LastPanelContactDate; } set { m_LastPanelContactDate = value; } }
        public bool PanelContacted { get { return m_PanelContacted; } set { m_PanelContacted = value; } }
        public string LastModifiedBy { get { return m_LastModifiedBy; } set { m_LastModifiedBy = value; } }
        public DateTime LastModifiedDate { get { return m_LastModifiedDate; } set { m_LastModifiedDate = value; } }

        public IPanel Panel
        {
            get
            {
                if (m_Panel == null)
                {
                    // Passes null as the panel instance, so this default panel's Description and
                    // FullObjectID return null until details are set.
                    m_Panel = new CPanel(null);
                }
                return m_Panel;
            }
            set
            {
                m_Panel = value;
            }
        }

        public string PanelPhone { get { return m_PanelPhone; } set { m_PanelPhone = value; } }
        public int OemResult { get { return m_OemResult; } set { m_OemResult = value; } }
        public string JobReturnedValue { get { return m_JobReturnedValue; } set { m_JobReturnedValue = value; } }

        #endregion

        #region IPanelAccount Members

        /// <summary>
        /// For example, extension 12 and account number "3456" read as "123456"; a null account
        /// number adds nothing to the result.
        /// </summary>
        public string FullAccountNumber
        {
            get
            {
                // Always rebuilt as extension followed by account number, so any value assigned
                // through the setter is overwritten on the next read. This reads through the lazy
                // Panel getter, so an empty panel is created if none was ever set or read.
                m_FullAccountNumber = Panel.AccountExtension.Extension + Panel.AccountNumber;
                return m_FullAccountNumber;
            }
            set
            {
                m_FullAccountNumber = value;
            }
        }

        public string DealerCode
        {
            get
            {
                return m_DealerAccessCode;
            }
            set
            {
                m_DealerAccessCode = value;
            }
        }

        public string DownloaderCode
        {
            get
            {
                return m_DownLoaderCode;
            }
            set
            {
                m_DownLoaderCode = value;
            }
        }

        #endregion

        #region IPanelAccount Members


        public string SerialNumber
        {
            get
            {
                return m_SerialNumber;
            }
            set
            {
                m_SerialNumber = value;
            }
        }

        public string EncryptionKey
        {
            get
            {
                return m_EncryptionKey;
            }
            set
            {
                m_EncryptionKey = value;
            }
        }

        #endregion
    }
}
