/*
 * Groups job templates into one IJobTemplates set per panel type, creating a new set the first
 * time a panel type appears.
 */
namespace __UIWorkFlow
{
    public class CPanelJobTemplates : CommonTools.Collections.DictionaryList<string, EDUIWorkflowInterfaces.IJobTemplates>, EDUIWorkflowInterfaces.IPanelJobTemplates
    {
        protected override string GetKeyForItem(EDUIWorkflowInterfaces.IJobTemplates item)
        {
            return item.ID.ToString();
        }

        /// <summary>
        /// Finding an existing group works only if that group's ID string equals the item's
        /// PanelTypeID string, because groups are keyed through GetKeyForItem by their own ID.
        /// </summary>
        public void Add(EDUIWorkflowInterfaces.IJobTemplate item)
        {
            string panelID = item.PanelTypeID.ToString();

            if (Contains(panelID))
            {
                this[panelID].Add(item);
            }
            else
            {
                EDUIWorkflowInterfaces.IJobTemplates jobTemplate = new CJobTemplates();
                jobTemplate.Add(item);
                Add(jobTemplate);
            }
        }
    }
}
