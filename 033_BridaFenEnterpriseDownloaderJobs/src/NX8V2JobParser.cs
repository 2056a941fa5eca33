using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/// <summary>
	/// Panel parser that adds no conversion of its own; all work is done by NXJobParser.
	/// </summary>
	public class NX8V2JobParser : NXJobParser
	{
		#region Construction

		public NX8V2JobParser() : base()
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
            // Only delegates to the base class. Add panel-specific load steps after this call.
            base.ConvertDatabaseValuesToProperties(safeArray);
        } // ConvertDatabaseValuesToProperties()


        /// <summary>
        /// converts the data from the job provider in the way the database needs it
        /// this type of conversion its necessary if we use SQL Server and we save message binary values
        /// </summary>
        /// <returns>safearray.</returns>
        public override JobData ConvertPropertiesToDatabaseValues()
        {
            // Returns the base result unchanged. Any changes must be applied to the returned
            // JobData.
            return base.ConvertPropertiesToDatabaseValues();
        } // ConvertPropertiesToDatabaseValues()

        #endregion Methods
    } // class NX8V2JobParser
} // namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
