/*
 * Collection of devices keyed by FullObjectID, so each device needs its details set before it can
 * be keyed.
 */
namespace __UIWorkFlow
{
  public class CDevices : CommonTools.Collections.DictionaryList<string, EDUIWorkflowInterfaces.IDevice>, EDUIWorkflowInterfaces.IDevices
  {
    #region Overrides
    protected override string GetKeyForItem(EDUIWorkflowInterfaces.IDevice item)
    {
      return item.FullObjectID;
    }
    #endregion
  }
}
