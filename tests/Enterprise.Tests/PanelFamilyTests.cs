using AdvisorOnePanel;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Communications.ATS_Protocol;
using BridaFen.Enterprise.Downloader.Communications.DL_Protocol;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;
using DeviceLib;
using DeviceMap.Loader;
using DLPanel;
using RemotingJobServer;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Concord 4 (DL protocol) and AdvisorOne (CA) jobs through the factory's processor over
    /// DeviceLib's TCP session against the stand-ins (stubs/DLPanel, stubs/AdvisorOnePanel), the job
    /// data built as the comm server builds it (see JobProcessorTests).
    /// </summary>
    public class PanelFamilyTests
    {
        private const string Concord4Account = "70.1000.1020";
        private const string Concord4EntryDelay = "70.1100";
        private const string AdvisorOneUser2Name = "310.2(1).1";
        private const string AdvisorOneUser2Code = "310.2(1).2";

        private static JobDetail[] RunJob(int port, CPanelSessionSettings settings, IProtocol protocol, out IPanelJob job, params JobDetail[] details)
        {
            settings.PhoneNumber = "127.0.0.1:" + port;
            settings.SupportedOEMCodes = new int[] { 0 };
            JobData jobData = new JobData(new JobSettings(settings).RawData, details);

            // Communicator.ParseJobFromDatabase
            CDeviceMapLoader loader = new CDeviceMapLoader();
            IJobSettings jobSettings = new JobSettings();
            jobSettings.RawData = jobData.Settings;
            job = new PanelJob(jobSettings, loader.DeviceMapDefinitions);

            // Communicator's callbacks: the downloader codes come from the job server.
            CJobProcessorCallbacks callbacks = new CJobProcessorCallbacks();
            callbacks.GetDownloaderAccessCodes = delegate(IPanelID panelID, ref string[] codes) { codes = new string[] { "12345678" }; };
            callbacks.GetDBOption = delegate(string key, ref string value) { };

            DevTCPSession session = new DevTCPSession();
            session.Init(0);
            Assert.Equal(ERROR_RESULTS.ERROR_SUCCESS, session.Connect(settings.PhoneNumber, ""));
            CJobProcessor processor = (CJobProcessor)new CJobProcessorFactory().CreateInstance(session, protocol, callbacks, loader);
            try
            {
                processor.DoJob(job, jobData);
                return processor.ConvertPanelValuesToDatabaseValues(job).Details;
            }
            finally
            {
                processor.HangUp();
                processor.Dispose();
                session.Disconnect();
            }
        }

        private static CPanelSessionSettings Settings(string typeId, string revision, string account)
        {
            CPanelSessionSettings settings = new CPanelSessionSettings();
            settings.PanelID.Type = new CPanelTypeInfo(typeId, revision, null);
            settings.PanelID.AccountNumber = account;
            return settings;
        }

        private static object Value(JobDetail[] details, string id)
        {
            foreach (JobDetail detail in details)
                if (detail.id == id)
                    return detail.value;
            return null;
        }

        [Fact]
        public void ConcordUploadReturnsThePanelsValues()
        {
            using (DLPanelStandIn panel = new DLPanelStandIn(0))
            {
                // Account 1234 at 0x10: nybbles swapped, padded with 0xA.
                panel[0x10] = 0x21;
                panel[0x11] = 0x43;
                panel[0x12] = 0xAA;
                panel[0x20] = 30;
                panel.Start();
                IPanelJob job;
                CPanelSessionSettings settings = Settings("70", "4.1", "1234");
                settings.PanelAccessCode = "12345678";
                JobDetail[] result = RunJob(panel.Port, settings, new CDL_Protocol(), out job,
                    new JobDetail(Concord4Account, PROPERTYACTION.GET, null),
                    new JobDetail(Concord4EntryDelay, PROPERTYACTION.GET, null));

                Assert.Equal(COMMRESULT.SUCCESS, job.SessionInfo.Results.SessionResult);
                Assert.Equal("1234", Value(result, Concord4Account));
                Assert.Equal(30, System.Convert.ToInt32(Value(result, Concord4EntryDelay)));
            }
        }

        [Fact]
        public void ConcordDownloadChangesThePanelsValue()
        {
            using (DLPanelStandIn panel = new DLPanelStandIn(0))
            {
                panel[0x20] = 30;
                panel.Start();
                IPanelJob job;
                CPanelSessionSettings settings = Settings("70", "4.1", "1234");
                settings.PanelAccessCode = "12345678";
                RunJob(panel.Port, settings, new CDL_Protocol(), out job, new JobDetail(Concord4EntryDelay, PROPERTYACTION.SET, (byte)45));

                Assert.Equal(COMMRESULT.SUCCESS, job.SessionInfo.Results.SessionResult);
                Assert.Equal(45, panel[0x20]);
            }
        }

        [Fact]
        public void AdvisorOneUploadReturnsThePanelsValues()
        {
            using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
            {
                panel.Users[2] = new[] { "Bob", "2222" };
                panel.Start();
                IPanelJob job;
                CPanelSessionSettings settings = Settings("310", "RC_001.50", panel.AccountNumber);
                settings.DealerCode = panel.Pin;
                JobDetail[] result = RunJob(panel.Port, settings, new CCA_Protocol(), out job,
                    new JobDetail(AdvisorOneUser2Name, PROPERTYACTION.GET, null),
                    new JobDetail(AdvisorOneUser2Code, PROPERTYACTION.GET, null));

                Assert.Equal(COMMRESULT.SUCCESS, job.SessionInfo.Results.SessionResult);
                Assert.Equal("Bob", Value(result, AdvisorOneUser2Name));
                Assert.Equal("2222", Value(result, AdvisorOneUser2Code));
            }
        }

        [Fact]
        public void AdvisorOneDownloadChangesThePanelsValues()
        {
            using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
            {
                panel.Users[2] = new[] { "Bob", "2222" };
                panel.Start();
                IPanelJob job;
                CPanelSessionSettings settings = Settings("310", "RC_001.50", panel.AccountNumber);
                settings.DealerCode = panel.Pin;
                RunJob(panel.Port, settings, new CCA_Protocol(), out job,
                    new JobDetail(AdvisorOneUser2Name, PROPERTYACTION.SET, "Carol"),
                    new JobDetail(AdvisorOneUser2Code, PROPERTYACTION.SET, "3333"));

                Assert.Equal(COMMRESULT.SUCCESS, job.SessionInfo.Results.SessionResult);
                Assert.Equal(new[] { "Carol", "3333" }, panel.Users[2]);
            }
        }
    }
}
