/*
 * Parser for one module type that inherits every conversion from its base and starts with its job
 * properties set to null.
 */
using CommonTools.Collections;
using DeviceMap;


namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    public class NX7002JobParser : NXModuleJobParser
    {
        #region Construction

        public NX7002JobParser()
            : base()
        {
            // Runs after the base constructor, so anything that constructor assigned to
            // JobProperties is discarded.
            this.JobProperties = null;
        }

        #endregion Construction
    } // class NX7002JobParser
} // namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
