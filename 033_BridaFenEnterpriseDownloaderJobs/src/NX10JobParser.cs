/*
 * Behaves exactly as NXJobParser: the constructor and both conversions, JobData in and JobData
 * out, pass straight to the base class.
 */
namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    using RemotingJobServer;

    public class NX10JobParser : NXJobParser
    {
        public NX10JobParser() : base()
        {
        }

        public override void ConvertDatabaseValuesToProperties(JobData safeArray)
        {
            base.ConvertDatabaseValuesToProperties(safeArray);
        }

        public override JobData ConvertPropertiesToDatabaseValues()
        {
            return base.ConvertPropertiesToDatabaseValues();
        }
    }
}
