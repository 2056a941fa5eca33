/*
 * Keyed collection of lookup strings, each looked up by its ID as a string, so an item still at
 * the default ID is filed under "-1".
 */
using CommonTools;
using CommonTools.Collections;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CLookupStrings : DictionaryList<string, ILookupString>, ILookupStrings
    {
        protected override string GetKeyForItem(ILookupString item)
        {
            return item.ID.ToString();
        }
    }
}
