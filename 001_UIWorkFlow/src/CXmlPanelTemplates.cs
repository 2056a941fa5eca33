/*
 * Keeps XML panel templates keyed by each template's ID converted to a string.
 */
using System.Collections.ObjectModel;

namespace __UIWorkFlow
{
    public class CXmlPanelTemplates : KeyedCollection<string, CXmlPanelTemplate>
    {

        #region KeyedCollection Members

        protected override string GetKeyForItem(CXmlPanelTemplate item)
        {
            return item.ID.ToString();
        }

        #endregion
    }
}
