/*
 * Keeps user groups keyed by each group's ID converted to a string.
 */
namespace __UIWorkFlow
{
    public class CUserGroups : CommonTools.Collections.DictionaryList<string, EDUIWorkflowInterfaces.IUserGroup>, EDUIWorkflowInterfaces.IUserGroups
    {
        protected override string GetKeyForItem(EDUIWorkflowInterfaces.IUserGroup item)
        {
            return item.ID.ToString();
        }
    }
}
