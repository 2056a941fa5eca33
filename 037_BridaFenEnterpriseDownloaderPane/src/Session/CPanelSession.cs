using CommonTools;

namespace BridaFen.Enterprise.Downloader.Panels.Session
{
    /// <summary>
    /// Panel session that contains all the settings and results
    /// Note: This is just a data holder. It does not actually perform the session.
    /// </summary>
    public class CPanelSession : IPanelSession
    {


        public CPanelSession()
        {
            // Both parts start filled, so Results and Settings are never null after this
            // constructor.
            Results = new CPanelSessionResults();
            Settings = new CPanelSessionSettings();
        }

        public CPanelSession(IPanelSessionSettings settings)
        {
            Results = new CPanelSessionResults();
            // The given settings are kept as passed, so a null argument leaves Settings null while
            // Results is still created.
            Settings = settings;
        }

        #region IPanelSession Members

        /// <summary>
        /// Resets the results, but not the settings of the session
        /// </summary>
        public void Reset()
        {
        }


        /// <summary>
        /// Results of the panel session
        /// </summary>
        public IPanelSessionResults Results { get; private set; }

        /// <summary>
        /// Settings for the panel session
        /// </summary>
        public IPanelSessionSettings Settings { get; set; }

        #endregion


    }
}
