using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/// <summary>
	/// Panel parser that passes both conversions straight through to NXJobParser.
	/// </summary>
	public class NX6V2JobParser : NXJobParser
	{
        #region Constants
        /// <summary>
        /// Matches stored zone partition keys ending in "2680(n)". Nothing in this class uses these
        /// constants.
        /// </summary>
        const string REGEX_DBID_ZONE_PARTASSIGN = ("[.]*" + @"2680" + @"\(" + "[0-9]+" + @"\)$");
        /// <summary>
        /// Matches job keys ending in "2680.ZonePartitionAssign(n)", the job-side form of the key
        /// above.
        /// </summary>
        const string REGEX_DMAPID_ZONE_PARTASSIGN = ("[.]*" + @"2680\.ZonePartitionAssign" + @"\(" + "[0-9]+" + @"\)$");
        #endregion Constants

        #region Construction

		public NX6V2JobParser() : base()
		{
		}

        #endregion Construction

        #region Methods

        /// <summary>
        /// converts the data from the database in the way the job provider needs it
        /// this type of conversion its necessary if we use SQL Server and we retrieve message binary values
        /// </summary>
        public override void ConvertDatabaseValuesToProperties(JobData safeArray)
        {
            // Only delegates to the base class; zone partition keys are not renamed here.
            base.ConvertDatabaseValuesToProperties(safeArray);
        } // ConvertDatabaseValuesToProperties()


        /// <summary>
        /// converts the data from the job provider in the way the database needs it
        /// this type of conversion its necessary if we use SQL Server and we save message binary values
        /// </summary>
        /// <returns>safearray.</returns>
        public override JobData ConvertPropertiesToDatabaseValues()
        {
            // Returns the base result unchanged.
            return base.ConvertPropertiesToDatabaseValues();
        } // ConvertPropertiesToDatabaseValues()

        #endregion Methods
    } // class NX6V2JobParser
} // namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
