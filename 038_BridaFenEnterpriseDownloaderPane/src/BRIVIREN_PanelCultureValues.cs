/*
 * Holds only the LanguageCode and CountryCode entries, both added as null and then passed to the
 * inherited Reset().
 */
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Panels.ElvaZa
{
    internal class BRIVIREN_PanelCultureValues :CPanelValues
    {
        public BRIVIREN_PanelCultureValues() 
        {
            Add("LanguageCode", null);
            Add("CountryCode", null);
            Reset();
        }
    }
}
