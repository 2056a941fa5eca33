/*
 * Plain holder for one job history entry: an untyped value plus integer JobTypeID and PKID and
 * string PropStringID and PropName, with no defaults or checks.
 */
using EDUIWorkflowInterfaces;
using CommonTools.Collections;
namespace __UIWorkFlow
{
  public class CHistoryData : IJobHistoryData
  {
    private object m_oHistoryValue;
    private int m_iJobTypeID;
    private int m_iPKID;
    private string m_sPropStringID;
    private string m_sPropName;

    /// <summary>
    /// Typed as object, so any value or boxed number can be stored, and readers must cast it back.
    /// </summary>
    public object HistoryValue
    {
      get { return m_oHistoryValue; }
      set { m_oHistoryValue = value;}
    }

    public int JobTypeID
    {
      get { return m_iJobTypeID; }
      set { m_iJobTypeID = value; }
    }

    public int PKID
    {
      get { return m_iPKID; }
      set { m_iPKID = value; }
    }

    public string PropStringID
    {
      get { return m_sPropStringID; }
      set { m_sPropStringID = value; }
    }

    public string PropName
    {
      get { return m_sPropName; }
      set { m_sPropName = value; }
    }
  }
}
