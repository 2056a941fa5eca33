/*
 * Object groups keyed by object name.
 */
using System.Collections.ObjectModel;


namespace PanelDefinition2
{
    public class CObjectGroups:KeyedCollection<string, CObjectGroup>
    {
        protected override string GetKeyForItem(CObjectGroup item)
        {
            return item.ObjectName;
        }
        /// <summary>
        /// Linear scan that matches the object name or the ID as text, returning the first match or
        /// null.
        /// </summary>
        public new CObjectGroup this[string key]
        {
            get
            {
                foreach (CObjectGroup item in this)
                {
                    if (item.ObjectName == key || item.ObjectID.ToString() == key)
                        return item;
                }

                return null;
            }
        }
    }
}
