/*
 * Keyed collection of panel accounts, each looked up by its ID as a string, so an account still at
 * the default ID is filed under "-1".
 */
using CommonTools.Collections;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CPanelAccounts : DictionaryList<string, IPanelAccount>, IPanelAccounts
    {
        protected override string GetKeyForItem(IPanelAccount item)
        {
            return item.ID.ToString();
        }
    }
}
