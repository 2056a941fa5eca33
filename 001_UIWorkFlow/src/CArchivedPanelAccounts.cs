/*
 * Collection of archived panel accounts keyed by ID as a decimal string; accounts still at ID -1
 * all map to key "-1".
 */
namespace __UIWorkFlow
{
  public class CArchivedPanelAccounts : CommonTools.Collections.DictionaryList<string, EDUIWorkflowInterfaces.IArchivedPanelAccount>, EDUIWorkflowInterfaces.IArchivedPanelAccounts
  {
    #region Overrides

    protected override string GetKeyForItem(EDUIWorkflowInterfaces.IArchivedPanelAccount item)
    {
      return  item.ID.ToString();
    }
    #endregion
  }
}
