/*
 * Keyed collection of job details in which each detail is looked up by its PropertyID string.
 */
using CommonTools.Collections;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CJobDetails : DictionaryList<string, IJobDetail>, IJobDetails
    {
        protected override string GetKeyForItem(IJobDetail item)
        {
            return item.PropertyID;
        }
    }
}
