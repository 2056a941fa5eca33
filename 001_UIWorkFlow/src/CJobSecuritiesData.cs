/*
 * Keyed collection of job security data entries, each looked up by its PropertyStringID.
 */
using CommonTools.Collections;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CJobSecuritiesData : DictionaryList<string, IJobSecurityData>, IJobSecuritiesData
    {
        protected override string GetKeyForItem(IJobSecurityData item)
        {
            return item.PropertyStringID;
        }
    }
}
