using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Communications.NX_Protocol;
using BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using System.Linq;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;
using DeviceLib;
using DeviceMap.Loader;
using NXPanel;
using RemotingJobServer;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// NX-8 jobs through the factory's processor over DeviceLib's TCP session against the
    /// stand-in panel (stubs/NXPanel), with the job data built as the comm server builds it.
    /// </summary>
    public class JobProcessorTests
    {
        private const string Account = "125.1000.1020";
        private const string DownloaderCode = "125.2120.2130";

        private static JobDetail[] RunJob(NXPanelStandIn panel, string accessCode, out IPanelJob job, params JobDetail[] details)
        {
            return RunJob(panel, accessCode, new CNXDC_Protocol(), out job, details);
        }

        private static JobDetail[] RunJob(NXPanelStandIn panel, string accessCode, IProtocol protocol, out IPanelJob job, params JobDetail[] details)
        {
            CPanelSessionSettings settings = new CPanelSessionSettings();
            settings.PanelID.Type = new CPanelTypeInfo("125", "1.07", null);
            settings.PanelID.AccountNumber = "1234";
            settings.PanelAccessCode = accessCode;
            settings.PhoneNumber = "127.0.0.1:" + panel.Port;
            settings.SupportedOEMCodes = new int[] { 0 };
            JobData jobData = new JobData(new JobSettings(settings).RawData, details);

            // Communicator.ParseJobFromDatabase
            CDeviceMapLoader loader = new CDeviceMapLoader();
            IJobSettings jobSettings = new JobSettings();
            jobSettings.RawData = jobData.Settings;
            job = new PanelJob(jobSettings, loader.DeviceMapDefinitions);

            DevTCPSession session = new DevTCPSession();
            session.Init(0);
            Assert.Equal(ERROR_RESULTS.ERROR_SUCCESS, session.Connect(settings.PhoneNumber, ""));
            CJobProcessor processor = (CJobProcessor)new CJobProcessorFactory().CreateInstance(
                session, protocol, new CJobProcessorCallbacks(), loader);
            try
            {
                processor.DoJob(job, jobData);
                return processor.ConvertPanelValuesToDatabaseValues(job).Details;
            }
            finally
            {
                processor.Dispose();
                session.Disconnect();
            }
        }

        private static object Value(JobDetail[] details, string id)
        {
            foreach (JobDetail detail in details)
                if (detail.id == id)
                    return detail.value;
            return null;
        }

        [Fact]
        public void UploadReturnsThePanelsValues()
        {
            using (NXPanelStandIn panel = new NXPanelStandIn(0))
            {
                panel.Start();
                IPanelJob job;
                JobDetail[] result = RunJob(panel, "12345678", out job,
                    new JobDetail(Account, PROPERTYACTION.GET, null),
                    new JobDetail(DownloaderCode, PROPERTYACTION.GET, null));

                Assert.Equal(COMMRESULT.SUCCESS, job.SessionInfo.Results.SessionResult);
                Assert.Equal("1234", Value(result, Account));
                Assert.Equal("12345678", Value(result, DownloaderCode));
            }
        }

        [Fact]
        public void DownloadChangesThePanelsValue()
        {
            using (NXPanelStandIn panel = new NXPanelStandIn(0))
            {
                panel.Start();
                IPanelJob job;
                RunJob(panel, "12345678", out job, new JobDetail(Account, PROPERTYACTION.SET, "4321"));

                Assert.Equal(COMMRESULT.SUCCESS, job.SessionInfo.Results.SessionResult);
                Assert.Equal("4321", panel.AccountNumber);
            }
        }

        [Fact]
        public void ClearedParserTakesTheNextJob()
        {
            CDeviceMapLoader loader = new CDeviceMapLoader();
            IJobParser parser = null;
            foreach (JobDetail detail in new[] { new JobDetail(Account, PROPERTYACTION.GET, null), new JobDetail(DownloaderCode, PROPERTYACTION.GET, null) })
            {
                // Communicator.ParseJobFromDatabase and the processor's ParseJobData; the parser of
                // the first job is cleared and given the second.
                CPanelSessionSettings settings = new CPanelSessionSettings();
                settings.PanelID.Type = new CPanelTypeInfo("125", "1.07", null);
                settings.PanelID.AccountNumber = "1234";
                settings.SupportedOEMCodes = new int[] { 0 };
                JobData jobData = new JobData(new JobSettings(settings).RawData, new[] { detail });
                if (parser == null)
                    parser = BridaFen.Enterprise.Downloader.Jobs.JobParser.JobParserFactory.CreateJobParser(jobData);
                else
                    parser.Clear();
                parser.DeviceMapLoader = loader;
                parser.UpdateJobSettings(null, jobData);
                parser.ConvertDatabaseValuesToProperties(jobData);
                parser.OverwriteDefaultAccountNumber(loader);
            }

            string[] ids = parser.ConvertPropertiesToDatabaseValues().Details.Select(d => d.id).ToArray();
            Assert.Contains(DownloaderCode, ids);
            Assert.Contains(Account, ids);
        }

        /// <summary>
        /// A Concord 3 job whose partition extended delay is longer than the panel holds (35
        /// minutes) is parsed as the processor parses it, with the panel's largest delay (255 steps).
        /// </summary>
        [Fact]
        public void Concord3LongExtendedDelayIsParsedAsThePanelsLargest()
        {
            IJobParser parser = LoadedParser("6", new JobDetail("6.20092(0).20095", PROPERTYACTION.SET, (byte)35));

            Assert.Equal((byte)255, parser.DeviceJobProperties["6"]["6.20092(0).20095"].Value);
        }

        /// <summary>
        /// A Concord Express job of one sensor (not the first) without encryption, loaded and saved
        /// as the processor does, is saved without the panel-only sensor keys that the load added.
        /// </summary>
        [Fact]
        public void ConcordExpressSensorIsSavedInDatabaseForm()
        {
            IJobParser parser = LoadedParser("2", new JobDetail("2.20142(3).20147", PROPERTYACTION.GET, null));

            string[] ids = parser.ConvertPropertiesToDatabaseValues().Details.Select(d => d.id).ToArray();
            Assert.DoesNotContain("2.20142(3).RForHWZone", ids);
        }

        /// <summary>A parser of a one-detail job of the panel type, its stored values loaded as the processor loads them.</summary>
        private static IJobParser LoadedParser(string panelTypeID, JobDetail detail)
        {
            CPanelSessionSettings settings = new CPanelSessionSettings();
            settings.PanelID.Type = new CPanelTypeInfo(panelTypeID, "1.0", null);
            settings.SupportedOEMCodes = new int[] { 0 };
            JobData jobData = new JobData(new JobSettings(settings).RawData, new[] { detail });
            IJobParser parser = BridaFen.Enterprise.Downloader.Jobs.JobParser.JobParserFactory.CreateJobParser(jobData);
            parser.UpdateJobSettings(null, jobData);
            parser.ConvertDatabaseValuesToProperties(jobData);
            return parser;
        }

        [Fact]
        public void StatusListsReportTheirFaults()
        {
            NX_PartitionStatusList partitions = new NX_PartitionStatusList(2);
            Assert.False(partitions.AnyFaultConditions);
            partitions[1].FireTrouble = true;
            Assert.True(partitions.AnyFaultConditions);

            NX_ZoneStatusList zones = new NX_ZoneStatusList(3);
            Assert.False(zones.AnyFaultConditions);
            zones[2].Tamper = true;
            Assert.True(zones.AnyFaultConditions);
        }

        [Fact]
        public void WrongDownloaderCodeIsRefused()
        {
            using (NXPanelStandIn panel = new NXPanelStandIn(0))
            {
                panel.Start();
                IPanelJob job;
                JobDetail[] result = RunJob(panel, "11111111", out job, new JobDetail(Account, PROPERTYACTION.SET, "4321"));

                Assert.Equal(COMMRESULT.FAILED_NO_USER_KEYPAD_CODE, job.SessionInfo.Results.SessionResult);
                Assert.IsType<SerializableErrorWrapper>(Value(result, Account));
                Assert.Equal("1234", panel.AccountNumber);
            }
        }

        /// <summary>
        /// The NXDC protocol without the handlers of these requests: building one of them throws, so
        /// the processor's call of it fails with an exception (and gives no response).
        /// </summary>
        private class ProtocolWithout : CNXDC_Protocol
        {
            public ProtocolWithout(params string[] requests)
            {
                foreach (string request in requests)
                    MessageHandlers.Remove(request);
            }
        }

        /// <summary>
        /// A failed enhanced interface configuration call leaves the network module to check the
        /// downloader code (which the stand-in refuses); the job ends with that failed login.
        /// </summary>
        [Fact]
        public void FailedEnhancedInterfaceCallGoesOnToTheModulesLogin()
        {
            using (NXPanelStandIn panel = new NXPanelStandIn(0))
            {
                panel.Start();
                IPanelJob job;
                RunJob(panel, "12345678", new ProtocolWithout("EnhancedInterfaceConfigurationRequest"), out job, new JobDetail(Account, PROPERTYACTION.GET, null));

                Assert.Equal(COMMRESULT.FAILED_NO_USER_KEYPAD_CODE, job.SessionInfo.Results.SessionResult);
            }
        }

        /// <summary>A failed login call fails the login.</summary>
        [Fact]
        public void FailedLoginCallFailsTheLogin()
        {
            using (NXPanelStandIn panel = new NXPanelStandIn(0))
            {
                panel.Start();
                IPanelJob job;
                RunJob(panel, "12345678", new ProtocolWithout("EnhancedInterfaceConfigurationRequest", "DownloadAccessValidation"), out job,
                    new JobDetail(Account, PROPERTYACTION.GET, null));

                Assert.Equal(COMMRESULT.FAILED_TIMEOUT, job.SessionInfo.Results.SessionResult);
            }
        }

        /// <summary>The NX protocol without the account number request's handler.</summary>
        private class NxProtocolWithoutAccountRequest : CNX_Protocol
        {
            public NxProtocolWithoutAccountRequest()
            {
                MessageHandlers.Remove("AccountNumberRequest");
            }
        }

        /// <summary>A failed account number call (NX protocol) fails the account's resolution.</summary>
        [Fact]
        public void FailedAccountNumberCallFailsTheAccountsResolution()
        {
            DevTCPSession session = new DevTCPSession();
            session.Init(0);
            CJobProcessor processor = (CJobProcessor)new CJobProcessorFactory().CreateInstance(
                session, new NxProtocolWithoutAccountRequest(), new CJobProcessorCallbacks(), new CDeviceMapLoader());
            try
            {
                Assert.Equal(false, processor.GetType().GetMethod("ResolvePanelAccount", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(processor, null));
                Assert.Equal(COMMRESULT.FAILED_COND_UNABLE_TO_DETERMINE_PANEL_IDENTITY, processor.PanelSession.Results.SessionResult);
            }
            finally
            {
                processor.Dispose();
            }
        }
    }
}
