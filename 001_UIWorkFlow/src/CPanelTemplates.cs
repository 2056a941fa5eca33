/*
 * Keeps panel templates keyed by each template's ID converted to a string.
 */
namespace __UIWorkFlow
{
    public class CPanelTemplates : CommonTools.Collections.DictionaryList<string, EDUIWorkflowInterfaces.IPanelTemplate>, EDUIWorkflowInterfaces.IPanelTemplates
    {
        protected override string GetKeyForItem(EDUIWorkflowInterfaces.IPanelTemplate item)
        {
            return item.ID.ToString();
        }
    }
}
