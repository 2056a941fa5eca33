/*
 * Keeps user rights keyed by each right's ID converted to a string.
 */
namespace __UIWorkFlow
{
    public class CUserRights : CommonTools.Collections.DictionaryList<string, EDUIWorkflowInterfaces.IUserRight>, EDUIWorkflowInterfaces.IUserRights
    {
        protected override string GetKeyForItem(EDUIWorkflowInterfaces.IUserRight item)
        {
            return item.ID.ToString();
        }
    }
}
