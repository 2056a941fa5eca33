/*
 * Keeps panel types keyed by each type's ID converted to a string.
 */
namespace __UIWorkFlow
{
    public class CPanelTypes : CommonTools.Collections.DictionaryList<string, EDUIWorkflowInterfaces.IPanelType>, EDUIWorkflowInterfaces.IPanelTypes
    {
        protected override string GetKeyForItem(EDUIWorkflowInterfaces.IPanelType item)
        {
            return item.ID.ToString();
        }
    }
}
