/*
 * Keeps search type fields keyed by each field's ID converted to a string.
 */
namespace __UIWorkFlow
{
    public class CSearchTypeFields: CommonTools.Collections.DictionaryList<string, EDUIWorkflowInterfaces.ISearchTypeField>, EDUIWorkflowInterfaces.ISearchTypeFields
    {
        protected override string GetKeyForItem(EDUIWorkflowInterfaces.ISearchTypeField item)
        {
            return item.ID.ToString();
        }
    }
}
