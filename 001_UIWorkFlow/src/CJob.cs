/*
 * Defines a job record (scheduling window, calling and server options, status, progress, and links
 * to a panel, folder and job details) plus event arguments that carry either one job or a job
 * collection. Most members are plain stored values. Folder and Details create empty objects on
 * first read, Folder and Status store new objects built from what is assigned, and Panel and
 * Details keep the assigned reference. The full account number is rebuilt from the panel on every
 * read, and unlike in the archived account, the panel is never created automatically.
 */
#region Using directives

using System;

#endregion

namespace __UIWorkFlow
{
  public class CJob : EDUIWorkflowInterfaces.IJob
  {
    //members
    protected int m_ID;
    protected string m_Owner;
    protected int m_TypeID;
    protected EDUIWorkflowInterfaces.ILookupString m_Status;
    protected DateTime m_StartTime;
    protected DateTime m_StopTime;
    protected bool m_EnableDiffTracking;
    protected string m_ReturnedValue;
    protected string m_FullAccountNumber;
    protected bool m_UseUnassignedCommChannel;
    protected bool m_StayOnLine;
    protected int m_HowToCallID;
    protected string m_PanelPhone;
    protected DateTime m_LastPanelContactDate;
    protected string m_CommServerName;
    protected int m_TimeOffset;
    protected bool m_SetCurrentTime;
    protected string m_JobServerName;
    protected int m_DealerLockSetting;
    protected int m_Progress;
    /// <summary>
    /// Defaults to true through its initializer; Init does not touch it.
    /// </summary>
    protected bool m_AllowEarlyCallin = true;

    protected int m_DoHangupRedial;

    protected EDUIWorkflowInterfaces.IPanel m_Panel;
    protected object m_PanelSecurity;
    protected int m_OEMState;

    protected EDUIWorkflowInterfaces.IAccountFolder m_Folder;

    protected EDUIWorkflowInterfaces.IJobDetails m_Details;



    #region helpr methods
    /// <summary>
    /// Sets a default window from ten minutes before construction to one day after, in local time:
    /// a job built at 12:00 starts at 11:50 and stops at 12:00 the next day. Other numeric fields
    /// keep 0, and Status stays null until assigned.
    /// </summary>
    protected void Init()
    {
      m_Panel = null;
      m_Folder = null;
      m_Details = null;
      m_StartTime = DateTime.Now.AddMinutes(-10);
      m_StopTime = DateTime.Now.AddDays(1);
      m_EnableDiffTracking = false;
    }
    #endregion

    #region Constructors
    public CJob ()
    {
      Init();
    }
    #endregion
    #region IJob Members

    public bool AllowEarlyCallin
    {
      get
      {
        return m_AllowEarlyCallin;
      }
      set
      {
        m_AllowEarlyCallin = value;
      }
    }

    public int DoHangupRedial
    {
      get
      {
        return m_DoHangupRedial;
      }
      set
      {
        m_DoHangupRedial = value;
      }
    }

    public int HowToCallID
    {
      get 
      {
        return m_HowToCallID;
      }
      set 
      {
        m_HowToCallID = value;
      }
    }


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

    public DateTime LastPanelContactDate
    {
      get
      {
        return m_LastPanelContactDate;
      }
      set
      {
        m_LastPanelContactDate = value;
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

    public string PanelPhone
    {
      get
      {
        return m_PanelPhone;
      }
      set
      {
        m_PanelPhone = value;
      }
    }

    public bool SetCurrentTime
    {
      get
      {
        return m_SetCurrentTime;
      }
      set
      {
        m_SetCurrentTime = value;
      }
    }

    public int DealerLockSetting
    {
      get
      {
        return m_DealerLockSetting;
      }
      set
      {
        m_DealerLockSetting = value;
      }
    }

    public DateTime StartTime
    {
      get
      {
        return m_StartTime;
      }
      set
      {
        m_StartTime = value;
      }
    }

    /// <summary>
    /// Returns null on a new job; assigning stores a new CLookupString built from the value rather
    /// than the value itself.
    /// </summary>
    public EDUIWorkflowInterfaces.ILookupString Status
    {
      get
      {
        return m_Status;  
      }
      set
      {
        m_Status = null;
        m_Status = new CLookupString(value);
      }
    }

    public bool StayOnLine
    {
      get
      {
        return m_StayOnLine;
      }
      set
      {
        m_StayOnLine = value;
      }
    }

    public DateTime StopTime
    {
      get
      {
        return m_StopTime;
      }
      set
      {
        m_StopTime = value;
      }
    }

    public int TypeID
    {
      get
      {
        return m_TypeID;
      }
      set
      {
        m_TypeID = value;
      }
    }

    public bool UseUnassignedCommChannel
    {
      get
      {
        return m_UseUnassignedCommChannel;
      }
      set
      {
        m_UseUnassignedCommChannel = value;
      }
    }

    /// <summary>
    /// Never null on read; assigning stores a copy, and assigning null gives a folder with ID 0, as
    /// set by the CAccountFolder copy constructor.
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

    /// <summary>
    /// Nothing is created on read here: a new job's Panel is null until assigned, and the reference
    /// is stored as given.
    /// </summary>
    public EDUIWorkflowInterfaces.IPanel Panel
    {
      get
      {
        return m_Panel;
      }
      set
      {
        m_Panel = value;
      }
    }

    /// <summary>
    /// Typed as object and stored as given; no type is enforced here.
    /// </summary>
    public object PanelSecurity
    {
      get
      {
        return m_PanelSecurity;
      }
      set
      {
        m_PanelSecurity = value; 
      }
    }

    /// <summary>
    /// Created on first read, but the setter stores the given reference as is, including null,
    /// which is replaced by a new CJobDetails on the next read.
    /// </summary>
    public EDUIWorkflowInterfaces.IJobDetails Details
    {
      get 
      {
        if (m_Details == null)
          m_Details = new CJobDetails();

        return m_Details; 
      }
      set 
      { 
        m_Details = value; 
      }
    }

    public int OEMState
    {
      get { return m_OEMState; }
      set { m_OEMState = value; }
    }

    public int Progress
    {
      get { return m_Progress; }
      set { m_Progress = value; }
    }

    public string JOBServerName
    {
      get
      {
        return m_JobServerName;
      }
      set
      {
        m_JobServerName = value;
      }
    }

    public string CommServerName
    {
      get
      {
        return m_CommServerName;
      }
      set
      {
        m_CommServerName = value;
      }
    }

    public int TimeOffset
    {
      get
      {
        return m_TimeOffset;
      }
      set
      {
        m_TimeOffset = value;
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

    #endregion

    #region IJob Members

    public string ReturnedValue
    {
      get
      {
           return m_ReturnedValue;
      }
      set
      {
        m_ReturnedValue = value;
      }
    }

    /// <summary>
    /// Recomputed from Panel on every read, overwriting any set value, e.g. extension "01" and
    /// account "2345" give "012345"; Panel and its AccountExtension must be non-null, or the read
    /// throws.
    /// </summary>
    public string FullAccountNumber
    {
      get
      {
        m_FullAccountNumber = Panel.AccountExtension.Extension + Panel.AccountNumber;
        return m_FullAccountNumber;
      }
      set
      {
        m_FullAccountNumber = value;
      }
    }
    #endregion
  }

  /// <summary>
  /// Each constructor fills only one of Job and Jobs and leaves the other null, so handlers must
  /// check which one the event carries.
  /// </summary>
  public class CJobEventArgs : EventArgs
  {
    //members
    protected EDUIWorkflowInterfaces.IJob m_Job;
    protected EDUIWorkflowInterfaces.IJobs m_Jobs;

    //constructor
    public CJobEventArgs(EDUIWorkflowInterfaces.IJob job)
    {

      m_Job = job;

    }

    public CJobEventArgs(EDUIWorkflowInterfaces.IJobs jobs)
    {
      m_Jobs = jobs;
    }

    //properties
    public EDUIWorkflowInterfaces.IJob Job
    {
      get { return m_Job; }
      set { m_Job = value; }
    }

    public EDUIWorkflowInterfaces.IJobs Jobs
    {
      get { return m_Jobs; }
      set { m_Jobs = value; }
    }
  }
}
