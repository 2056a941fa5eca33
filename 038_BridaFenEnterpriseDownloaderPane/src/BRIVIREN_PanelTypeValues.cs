using CommonTools;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Panels.ElvaZa
{
    /// <summary>
    /// This class is used to provide values for further examination by 
    /// Resolver classes
    /// </summary>
    internal class BRIVIREN_PanelTypeValues : CPanelValues
    {
        /// <summary>
        /// All six keys must be present, because the resolvers cast each value to byte and a
        /// missing key or a null value would fail.
        /// </summary>
        public BRIVIREN_PanelTypeValues() 
        {
            Add("PanelType", null);
            Add("PanelVersion", null);
            Add("LanguageCode", null);
            Add("CountryCode", null);
            Add("InitialPanelVersion", null);
            Add("LatestPanelVersion", null); 
        }
    }
}
