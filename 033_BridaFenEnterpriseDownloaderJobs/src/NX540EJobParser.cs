using CommonTools.Collections;
using CommonTools.Collections.Interfaces;
using RemotingJobServer;

using BridaFen.Enterprise.Downloader.DeviceData;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/// <summary>
	/// Module parser with no extra conversion; both directions are passed straight through to
	/// NXModuleJobParser.
	/// </summary>
	public class NX540EJobParser : NXModuleJobParser
	{
		#region Construction

		public NX540EJobParser() : base()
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
            // Only delegates to the base class. Add module-specific steps after this call so they
            // work on the converted properties.
            base.ConvertDatabaseValuesToProperties();
        } // ConvertDatabaseValuesToProperties()

        /// <summary>
        /// converts the data from the job provider in the way the database needs it
        /// this type of conversion its necessary if we use SQL Server and we save message binary values
        /// </summary>
        public override void ConvertPropertiesToDatabaseValues()
        {
            // Only delegates to the base class, so stored values match what the base conversion
            // produces.
            base.ConvertPropertiesToDatabaseValues();
        } // ConvertPropertiesToDatabaseValues()

        #endregion Methods
    } // class NX540EJobParser
} // namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
