/*
 * Keyed collection of job templates, each looked up by its ID. ID records the single panel type
 * shared by the templates seen, or 0 once two types differ.
 */
using CommonTools.Collections;
using EDUIWorkflowInterfaces;
using PanelDefinition;

namespace __UIWorkFlow
{
    public class CJobTemplates : DictionaryList<string, IJobTemplate>, IJobTemplates
    {
        protected int m_ID = -1;
        
        public int ID { get { return m_ID; } }

        protected override void InsertItem(int index, IJobTemplate item)
        {
            base.InsertItem( index, item);
        }

        protected override string GetKeyForItem(IJobTemplate item)
        {
            // ID starts at -1, and the first template with a different panel type sets it to that
            // type; any later mismatch sets it to 0. For example, types 5, 5, 7 give 5, then 5,
            // then 0.
            if (item.PanelTypeID != m_ID)
            {
                if (m_ID != -1)
                {
                    m_ID = 0;
                }
                else
                {
                    m_ID = item.PanelTypeID;
                }
            }

            return item.ID.ToString();
        }
    }
}
