/*
 * Indexes property aliases by a composite string key built from the alias name and the panel type
 * ID, and offers lookup and membership tests by that pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CPropertyAliases : System.Collections.ObjectModel.KeyedCollection<string, IPropertyAlias>, IPropertyAliases
    {
        protected override string GetKeyForItem(IPropertyAlias item)
        {
            return KeyValue(item);
        }

        protected string KeyValue(IPropertyAlias iAlias)
        {
            return KeyValue(iAlias.Alias, iAlias.PanelType);
        }

        /// <summary>
        /// For example, an alias whose enum name is A with a panel type of ID 7 gives "A_7". The
        /// panelType argument must be non-null.
        /// </summary>
        protected string KeyValue(PROPERTY_ALIAS eAlias, IPanelType panelType)
        {
            return eAlias.ToString() + "_" + panelType.ID;
        }

        #region IPropertyAliases Members

        /// <summary>
        /// Returns null instead of throwing when the pair is absent. KeyedCollection leaves
        /// Dictionary null until an item is added, so an empty collection also yields null.
        /// </summary>
        public IPropertyAlias this[PROPERTY_ALIAS eAlias, IPanelType panelType]
        {
            get
            {
                if (this.Dictionary != null && this.Dictionary.ContainsKey(KeyValue(eAlias, panelType)))
                {
                    return this.Dictionary[KeyValue(eAlias, panelType)];
                }

                return null;

            }
        }

        /// <summary>
        /// Builds the same key format and defers to the base Contains that takes a string key.
        /// </summary>
        public bool Contains(PROPERTY_ALIAS prop_alias, IPanelType panelType)
        {
            return base.Contains(KeyValue(prop_alias, panelType));
        }

        #endregion
    }
}
