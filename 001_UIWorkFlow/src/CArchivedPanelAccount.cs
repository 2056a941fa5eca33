/*
 * Defines an archived panel account record and event arguments that carry one such account
 * together with its collection. The account keeps its own scalar fields, while AccountNumber,
 * AccountExtension and the full account number read and write through Panel, which creates a
 * CPanel on first use if none was supplied. Customer and Folder also create empty objects on first
 * read, and they store copies of whatever is assigned, so later changes to the assigned object do
 * not reach the account. ID and JobID start at -1, the other numbers at 0 and the dates at
 * DateTime.MinValue.
 */
using System;

namespace __UIWorkFlow
{
  public class CArchivedPanelAccountEventArgs : EventArgs
  {
    //members
    protected EDUIWorkflowInterfaces.IArchivedPanelAccount m_Account;
    protected EDUIWorkflowInterfaces.IArchivedPanelAccounts m_Accounts;

    //constructor
    public CArchivedPanelAccountEventArgs(EDUIWorkflowInterfaces.IArchivedPanelAccount account, EDUIWorkflowInterfaces.IArchivedPanelAccounts Accounts)
    {
      // Stores both references as given; either may be null, and no check is made that the account
      // belongs to the collection.
      m_Account = account;
      m_Accounts = Accounts;
    }

    //properties
    public EDUIWorkflowInterfaces.IArchivedPanelAccount Account
    {
      get { return m_Account; }
      set { m_Account = value; }
    }

    public EDUIWorkflowInterfaces.IArchivedPanelAccounts Accounts
    {
      get { return m_Accounts; }
      set { m_Accounts = value; }
    }
  }

  public class CArchivedPanelAccount : EDUIWorkflowInterfaces.IArchivedPanelAccount, EDUIWorkflowInterfaces.IPanelAccount
  {

    //private members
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
    private int m_OemResult = 0;
    private string m_FullAccountNumber;

    private EDUIWorkflowInterfaces.IPanel m_Panel;
    private EDUIWorkflowInterfaces.ICustomer m_Customer;
    private EDUIWorkflowInterfaces.IAccountFolder m_Folder;
    private string m_JobReturnedValue;

    private string m_Archivedby;
    private DateTime m_ArchiveDate;
    private byte[] m_PanelDetails;

    private int m_Status;
    private string m_Description;

    //constructors

    public CArchivedPanelAccount()
    {
       
      Init();
    }

    /// <summary>
    /// Keeps the given panel by reference, not a copy; passing null defers to the CPanel that is
    /// created on the first read of Panel.
    /// </summary>
    public CArchivedPanelAccount(EDUIWorkflowInterfaces.IPanel aPanel)
    {
      Init();
      this.Panel = aPanel;
    }

    /// <summary>
    /// Public and callable again later, but it resets only the panel, customer, folder, ID and
    /// JobID, leaving comments, dates, codes and archive data as they were.
    /// </summary>
    public void Init()
    {
      m_Panel = null;
      m_Customer = null;
      m_Folder = null;
      m_ID = -1;
      m_JobID = -1;
    }

    #region IPanelAccount Members

    public int PanelStatusID
    {
      get { return m_PanelStatusID; }
      set { m_PanelStatusID = value; }
    }

    public int JobStatusID
    {
      get { return m_JobStatusID; }
      set { m_JobStatusID = value; }
    }

    public string Comment
    {
      get { return m_Comment; }
      set { m_Comment = value; }
    }

    public string CreatedBy
    {
      get { return m_AccountCreatedBy; }
      set { m_AccountCreatedBy = value; }
    }

    public DateTime CreationDate
    {
      get { return m_AccountCreatedDate; }
      set { m_AccountCreatedDate = value; }
    }

    /// <summary>
    /// Reading never returns null, because an empty CCustomer with ID -1 is created on first read;
    /// assigning copies the value into a new CCustomer, and assigning null stores a blank customer
    /// rather than null.
    /// </summary>
    public EDUIWorkflowInterfaces.ICustomer Customer
    {
      get
      {
        if (m_Customer == null)
          m_Customer = new CCustomer();
        return m_Customer;
      }
      set
      {
        m_Customer = null;
        m_Customer = new CCustomer(value);
      }
    }

    /// <summary>
    /// Same pattern as Customer, except that assigning null produces a folder with ID 0, whereas
    /// the folder created on first read has ID -1.
    /// </summary>
    public EDUIWorkflowInterfaces.IAccountFolder Folder
    {
      get
      {
        if (m_Folder == null)
          m_Folder = new CAccountFolder();
        return m_Folder;
      }
      set
      {
        m_Folder = null;
        m_Folder = new CAccountFolder(value);
      }
    }

    public int ID
    {
      get { return m_ID; }
      set
      {
        m_ID = value;
      }
    }

    /// <summary>
    /// Not stored here: it forwards to the panel, so reading it on a new account creates the panel
    /// first.
    /// </summary>
    public string AccountNumber
    {
      get { return Panel.AccountNumber; }
      set { Panel.AccountNumber = value; }
    }

    /// <summary>
    /// Also forwarded to the panel; the full account number getter reads .Extension from this
    /// value, so it must be non-null there.
    /// </summary>
    public EDUIWorkflowInterfaces.IAccountExtension AccountExtension
    {
      get { return Panel.AccountExtension; }
      set { Panel.AccountExtension = value; }
    }


    public DateTime InstallationDate
    {
      get { return m_InstallationDate; }
      set { m_InstallationDate = value; }
    }

    public int JobID
    {
      get { return m_JobID; }
      set { m_JobID = value; }
    }

    public DateTime LastFullUploadDate
    {
      get { return m_LastFullUploadDate; }
      set { m_LastFullUploadDate = value; }
    }

    public DateTime LastPanelContactDate
    {
      get { return m_LastPanelContactDate; }
      set { m_LastPanelContactDate = value; }
    }

    public bool PanelContacted
    {
      get { return m_PanelContacted; }
      set { m_PanelContacted = value; }
    }

    public string LastModifiedBy
    {
      get { return m_LastModifiedBy; }
      set { m_LastModifiedBy = value; }
    }

    public DateTime LastModifiedDate
    {
      get { return m_LastModifiedDate; }
      set { m_LastModifiedDate = value; }
    }

    /// <summary>
    /// Creates CPanel(null) when no panel is set; the setter accepts null, which only causes a new
    /// panel to be created on the next read.
    /// </summary>
    public EDUIWorkflowInterfaces.IPanel Panel
    {
      get
      {
        if (m_Panel == null)
          m_Panel = new CPanel(null);
        return m_Panel;
      }
      set { m_Panel = value; }
    }

    public string PanelPhone
    {
      get { return m_PanelPhone; }
      set { m_PanelPhone = value; }
    }

    #endregion

    #region IPanelAccount Members FIG-Configuration

    public int OemResult
    {
      get { return m_OemResult; }
      set { m_OemResult = value; }
    }

    public string JobReturnedValue
    {
      get { return m_JobReturnedValue; }
      set { m_JobReturnedValue = value; }
    }

    public string FullAccountNumber
    {
      get
      {
        // Recomputed from the panel on every read, so a value given to the setter is overwritten.
        // Extension "01" and AccountNumber "2345" give "012345". This reads through Panel, so a
        // panel is created first if none is set.
        m_FullAccountNumber = Panel.AccountExtension.Extension + Panel.AccountNumber;
        return m_FullAccountNumber;
      }
      set { m_FullAccountNumber = value; }
    }

    public string DealerCode
    {
      get { return m_DealerAccessCode; }
      set { m_DealerAccessCode = value; }
    }

    public string DownloaderCode
    {
      get { return m_DownLoaderCode; }
      set { m_DownLoaderCode = value; }
    }

    #endregion
    #region IPanelAccount Members - Archived Accounts

    public string ArchivedBy
    {
      get { return m_Archivedby; }
      set { m_Archivedby = value; }
    }

    public DateTime ArchivedDate
    {
      get { return m_ArchiveDate; }
      set { m_ArchiveDate = value; }
    }

    /// <summary>
    /// Returns and stores the array reference itself, so a caller that modifies the returned bytes
    /// changes the archived data.
    /// </summary>
    public byte[] PanelData
    {
      get { return m_PanelDetails; }
      set { m_PanelDetails = value; }
    }

    public int Status
    {
      get
      {
        return m_Status;
      }
      set
      {
        this.m_Status = value;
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
       this.m_Description = value;
      }
    }

    #endregion
    /// <summary>
    /// These auto-properties are outside Init, so they start null and Init does not reset them.
    /// </summary>
    public string SerialNumber { get; set; } 
    public string EncryptionKey { get; set; }
  }
}
