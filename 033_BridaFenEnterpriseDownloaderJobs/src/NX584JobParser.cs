namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/// <summary>
	/// Module parser with no extra conversion; both directions use NXModuleJobParser unchanged.
	/// </summary>
	public class NX584JobParser : NXModuleJobParser
	{
		#region Construction

		public NX584JobParser() : base()
		{
		}

        #endregion Construction

        #region Methods

        /// <summary>
        /// converts the data from the database in the way the job provider needs it
        /// this type of conversion its necessary if we use SQL Server and we retrieve message binary values
        /// </summary>
        public override void ConvertDatabaseValuesToProperties()
        {
            // Only delegates to the base class. Add module-specific steps after this call.
            base.ConvertDatabaseValuesToProperties();
        } // ConvertDatabaseValuesToProperties()


        /// <summary>
        /// converts the data from the job provider in the way the database needs it
        /// this type of conversion its necessary if we use SQL Server and we save message binary values
        /// </summary>
        public override void ConvertPropertiesToDatabaseValues()
        {
            // Only delegates; no module-specific save rules apply.
            base.ConvertPropertiesToDatabaseValues();
        } // ConvertPropertiesToDatabaseValues()

        #endregion Methods
    } // class NX584JobParser
} // namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
