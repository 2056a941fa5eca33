/*
 * Name-to-object-ID aliases read from Alias elements, held in a collection keyed by alias name.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml;

namespace PanelDefinition2
{
    public class CAlias
    {
        public CAlias(XmlNode node)
        {
            Name = node.GetAttribute("name");
            PropertyID = node.GetAttribute("objectID");
        }
        public string Name
        {
            get;
            private set;
        }
        public string PropertyID
        {
            get;
            private set;
        }
    }
    public class CAliases:KeyedCollection<string, CAlias>
    {
        protected override string GetKeyForItem(CAlias item)
        {
            return item.Name;
        }
        /// <summary>
        /// Matches by name only, so a different alias with the same name counts as contained.
        /// </summary>
        public bool Contains(CAlias alias)
        {
            return base.Contains(alias.Name);
        }
    }
}
