/*
 * Collection of account extensions, keyed by each item's ID as a decimal string, e.g. ID 7 gives
 * "7" and a default ID gives "-1".
 */
namespace __UIWorkFlow
{
  public  class CAccountExtensions : CommonTools.Collections.DictionaryList<string, EDUIWorkflowInterfaces.IAccountExtension>, EDUIWorkflowInterfaces.IAccountExtensions
    {
     
      #region Overrides
      protected override string GetKeyForItem(EDUIWorkflowInterfaces.IAccountExtension item)
      {
        return item.ID.ToString();
      }
      #endregion
    }
}
