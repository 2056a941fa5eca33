using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/// <summary>
	/// Panel parser with no conversion of its own; both directions are passed straight through to
	/// NXJobParser.
	/// </summary>
	public class NX4V2JobParser : NXJobParser
	{
        #region Constructor

		public NX4V2JobParser() : base()
		{
		}

        #endregion Constructor

        #region Methods

        /// <summary>
        /// converts the data from the database in the way the job provider needs it
        /// this type of conversion its necessary if we use SQL Server and we retrieve message binary values
        /// </summary>
        public override void ConvertDatabaseValuesToProperties(JobData safeArray)
        {
            // Only delegates to the base class. Add panel-specific load steps after this call.
            base.ConvertDatabaseValuesToProperties(safeArray);
        } // ConvertDatabaseValuesToProperties()


        /// <summary>
        /// converts the data from the job provider in the way the database needs it
        /// this type of conversion its necessary if we use SQL Server and we save message binary values
        /// </summary>
        public override JobData ConvertPropertiesToDatabaseValues()
        {
            // The JobData returned by the base class is passed on as is.
            return base.ConvertPropertiesToDatabaseValues();
        } // ConvertPropertiesToDatabaseValues()

        #endregion Methods
    } // class NX4V2JobParser
} // namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
