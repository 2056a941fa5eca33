/*
 * Keyed collection of job history property records, looked up by each record's numeric PKID in
 * decimal string form.
 */
using CommonTools.Collections;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CJobHistPropertiesData : DictionaryList<string, IJobHistPropData>, IJobHistPropertiesData
    {
        protected override string GetKeyForItem(IJobHistPropData item)
        {
            return item.PKID.ToString();
        }
    }
}
