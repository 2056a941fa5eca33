/*
 * Collection of account folders keyed by each folder's ID as a decimal string, e.g. ID 3 gives key
 * "3".
 */
namespace __UIWorkFlow
{
  public  class CAccountFolders : CommonTools.Collections.DictionaryList<string, EDUIWorkflowInterfaces.IAccountFolder>, EDUIWorkflowInterfaces.IAccountFolders
    {

      #region Overrides
      protected override string GetKeyForItem(EDUIWorkflowInterfaces.IAccountFolder item)
      {
        return item.ID.ToString();
      }
      #endregion
    }
}
