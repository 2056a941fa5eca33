/*
 * Holds a device type's ID, culture code, name and revision, with a copy constructor that is used
 * when a type is assigned to a device.
 */
namespace __UIWorkFlow
{
  public class CDeviceType : EDUIWorkflowInterfaces.IDeviceType
  {

    #region helpr methods
    protected void Init()
    {
      m_ID = -1;
      m_CultureCode = null;
      m_Name = null;
      m_Revision = null;
    }
    #endregion

    #region Constructors
    public CDeviceType()
    {
      Init();
    }

    /// <summary>
    /// A null source leaves the Init defaults of ID -1 and null strings; otherwise the four fields
    /// are copied directly, bypassing the property setters.
    /// </summary>
    public CDeviceType(EDUIWorkflowInterfaces.IDeviceType DeviceType)
    {
      Init();
      if (DeviceType != null)
      {
        this.m_ID = DeviceType.ID;
        this.m_CultureCode = DeviceType.CultureCode;
        this.m_Name = DeviceType.Name;
        this.m_Revision = DeviceType.Revision;
      }
    }

    #endregion

    #region members
    protected int m_ID;
    protected string m_CultureCode;
    protected string m_Name;
    protected string m_Revision;
    #endregion

    #region Idevice Members

    public string CultureCode
    {
      get { return m_CultureCode; }
      set { m_CultureCode = value; }
    }

    public int ID
    {
      get { return m_ID; }
      set { m_ID = value; }
    }

    public string Name
    {
      get { return m_Name; }
      set { m_Name = value; }
    }

    public string Revision
    {
      get { return m_Revision; }
      set { m_Revision = value; }
    }

    #endregion
  }

}
