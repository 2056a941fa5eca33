/*
 * Keyed collection of jobs, each looked up by its integer ID converted to a string.
 */
using CommonTools.Collections;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CJobs : DictionaryList<string, IJob>, IJobs
    {
        protected override string GetKeyForItem(IJob item)
        {
            return item.ID.ToString();
        }
    }
}
