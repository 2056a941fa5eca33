/*
 * Collection of job history entries keyed by each entry's PropStringID string rather than by a
 * numeric ID.
 */
using EDUIWorkflowInterfaces;
using CommonTools.Collections;


namespace __UIWorkFlow
{
  public class CHistoriesData : DictionaryList<string, IJobHistoryData>, IJobHistoriesData, IDictionaryList<string, IJobHistoryData>
  {
    #region Overrides
    protected override string GetKeyForItem(IJobHistoryData item)
    {
      return item.PropStringID;
    }
    #endregion
  }
}
