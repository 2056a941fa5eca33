/*
 * Keyed collection of job history entries, each looked up by its integer PKID turned into a
 * string.
 */
using CommonTools.Collections;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CJobHistories : DictionaryList<string, IJobHistory>, IJobHistories
    {
        protected override string GetKeyForItem(IJobHistory item)
        {
            return item.PKID.ToString();
        }
    }
}
