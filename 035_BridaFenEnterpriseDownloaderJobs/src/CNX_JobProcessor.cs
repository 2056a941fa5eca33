/*
 * Drives sessions and download jobs for NX panels over either the NX protocol or its
 * direct-connect variant, chosen from the protocol ID when the processor is built. DoJob resolves
 * panel type, account and login in turn. ParseJobData then reads the module list and turns job
 * data into device map properties. DoJob next writes the panel clock and, map by map, runs
 * procedure transfers, partition status calls, optimized memory block transfers and user code
 * writes. The shared m_AbortJob flag and the job termination checks cut these loops short, and one
 * result code carries a failure or the termination code back to the session. HangUp and
 * OnPanelConnection handle the two ends of a session, and the #define TRACE line keeps the Trace
 * output compiled into this file whatever the build settings are.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Lifetime;
using CommonObjects;
using CommonTools.Collections;
using CommonTools.Collections.Interfaces;
using DeviceLib;
using DeviceMap;
using DeviceMap.Loader;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Jobs.JobParser;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.MemoryTools;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;
using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{
    public partial class CNX_JobProcessor : CJobProcessor
    {
        /// <summary>
        /// Builds a new collection on every read, holding the IDs of the two protocols this
        /// processor handles: the NX protocol and the NX direct-connect protocol. A caller may
        /// change the returned collection without affecting any later read.
        /// </summary>
        public static System.Collections.Specialized.StringCollection SupportedProtocolIDs
        {
            get
            {
                System.Collections.Specialized.StringCollection c = new System.Collections.Specialized.StringCollection();

                c.Add(BridaFen.Enterprise.Downloader.Communications.NX_Protocol.CNX_Protocol.sID);
                c.Add(BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol.CNXDC_Protocol.sID);

                return c;
            }
        }

        #region NX Module List Constants

        /// <summary>
        /// Memory read result codes: zero means success, a positive value means failure and a
        /// negative value means a NAK reply. The sign alone tells a negative acknowledgement apart
        /// from other failures.
        /// </summary>
        protected const int MEMREAD_FAILED = 1;
        protected const int MEMREAD_SUCCEEDED = 0;
        protected const int MEMREAD_NAK = -1;

        // Property IDs of 'Entry' elements in ModuleList
        protected const string PROPID_MODULE_TYPE = "5490";
        /// <summary>
        /// Each ID here pairs with the property name of the same field below: type, version and
        /// device number.
        /// </summary>
        protected const string PROPID_MODULE_VERSION = "5495";
        protected const string PROPID_MODULE_DEVICENUMBER = "5500";

        // Property Names of 'Entry' elements in ModuleList
        protected const string PROPNAME_MODULE_TYPE = "ModuleType";
        protected const string PROPNAME_MODULE_VERSION = "ModuleVersion";
        protected const string PROPNAME_MODULE_DEVICENUMBER = "DeviceNumber";

        // Property Name of 'ModulesList' element of DataConnection
        protected const string PROPID_MODULES_ARRAY = "5480";

        // Property Name of 'Count' element in ModuleList
        protected const string PROPID_MODULE_COUNT = "5475";

        #endregion
        // Zone status query constants
        protected const byte ZONE_SEQUENCE_BYTE_CNT = 1;
        protected const byte ZONE_SEQUENCE_OFFSET = 18;
        /// <summary>
        /// Names under which each zone's status flags are published. The two AlarmMem names pair
        /// with the alarm-memory bit masks further down rather than with the main status bits.
        /// </summary>
        protected const string PROPNAME_ZONESTAT_FAULTED = "ZoneFaulted";
        protected const string PROPNAME_ZONESTAT_SHUNTED = "ZoneShunted";
        protected const string PROPNAME_ZONESTAT_INHIBITED = "ZoneInhibited";
        protected const string PROPNAME_ZONESTAT_FORCEARMED = "ZoneForceArmed";
        protected const string PROPNAME_ZONESTAT_TAMPER = "ZoneTamper";
        protected const string PROPNAME_ZONESTAT_TROUBLE = "ZoneTrouble";
        protected const string PROPNAME_ZONESTAT_LOWBATT = "ZoneLowBattery";
        protected const string PROPNAME_ZONESTAT_LOST = "ZoneLost";
        protected const string PROPNAME_ZONESTAT_FAULTEDALMMEM = "ZoneFaultedAlarmMem";
        protected const string PROPNAME_ZONESTAT_SHUNTEDALMMEM = "ZoneShuntedAlarmMem";
        /// <summary>
        /// Module list that ParseJobData hands to the job parser and ResolvedModules exposes. DoJob
        /// checks its ActionResult after all transfers to decide whether ForceAddAllModuleInfo
        /// runs.
        /// </summary>
        private BridaFen.Enterprise.Downloader.Panels.NX_Panels.INXModuleList m_ModuleList;
        /// <summary>
        /// Cached zone statuses. DoJob sets this to null at the start of every job, so each job
        /// begins without one.
        /// </summary>
        private BridaFen.Enterprise.Downloader.Panels.NX_Panels.INXZoneStatuses m_ZoneStatusList;

        // For ARM/DISARM commands
        protected const string PROPNAME_ARMDISARMCMD = "ArmDisarmCommand";
        /// <summary>
        /// 80 and 81 are the decimal forms of 0x50 and 0x51, which match the NUM50 and NUM51
        /// suffixes. The two SIZE values give the enhanced and plain bus function lengths of 9 and
        /// 6 bytes.
        /// </summary>
        protected const byte ARMDISARM_ENHANCEDBUSSCAN_NUM50 = 80;
        protected const byte ARMDISARM_BUSSCAN_NUM51 = 81;
        protected const byte ARMDISARM_ENHANCEDBUSFUNCTION_SIZE = 9;
        protected const byte ARMDISARM_BUSFUNCTION_SIZE = 6;
        protected const byte ARMDISARM_ENHANCED_BUS = 0x02;
        /// <summary>
        /// Arming command bytes for the NX protocol. The direct-connect set below uses different
        /// values for the same actions: disarm is 0x10 here and 0x01 there, and arm-night is 0x1D
        /// here and 0x13 there.
        /// </summary>
        protected const byte ARMDISARM_DISARM_CMD = 0x10;
        protected const byte ARMDISARM_ARMAWAY_CMD = 0x11;
        protected const byte ARMDISARM_ARMSTAY_CMD = 0x12;
        protected const byte ARMDISARM_AUTOBYPASSCANCEL_CMD = 0x19;
        protected const byte ARMDISARM_ARMNIGHT_CMD = 0x1D;
        protected const byte ARMDISARM_ARMNOBYPASS_CMD = 0x1E;
        protected const byte ARMDISARM_USERNUMBER = 0x08;
        protected const byte ARMDISARM_AUTHORITYMASK = 0x60;

        // dc commands
        protected const byte ARMDISARM_NONE = 0;
        /// <summary>
        /// Ordinal selectors from 0 to 4, where zero means no action. They are separate from the
        /// protocol command bytes that follow and do not share their values.
        /// </summary>
        protected const byte ARMDISARM_ARMSTAYPANEL = 1;
        protected const byte ARMDISARM_ARMAWAYPANEL = 2;
        protected const byte ARMDISARM_ARMNIGHTPANEL = 3;
        protected const byte ARMDISARM_DISARMPANEL = 4;

        /// <summary>
        /// Direct-connect command bytes. Arm-away (0x02) sorts below arm-stay (0x03) here, while
        /// the NX-protocol set has arm-away 0x11 below arm-stay 0x12.
        /// </summary>
        protected const byte ARMDISARM_ARMSTAY_DC_CMD = 0x03;
        protected const byte ARMDISARM_ARMAWAY_DC_CMD = 0x02;
        protected const byte ARMDISARM_DISARM_DC_CMD = 0x01;
        protected const byte ARMDISARM_AUTOBYPASSCANCEL_DC_CMD = 0x12;
        protected const byte ARMDISARM_ARMNIGHT_DC_CMD = 0x13;

        /// <summary>
        /// One bit per condition within a zone status byte, from 0x01 up to 0x40. For example, a
        /// status byte of 0x09 has both the faulted (0x01) and shunted (0x08) bits set, and 0x60
        /// means low battery plus lost.
        /// </summary>
        protected const byte ZONESTATUS_FAULTED = 0x01;
        protected const byte ZONESTATUS_TAMPER = 0x02;
        protected const byte ZONESTATUS_TROUBLE = 0x04;
        protected const byte ZONESTATUS_SHUNTED = 0x08;
        protected const byte ZONESTATUS_INHIBITED = 0x10;
        protected const byte ZONESTATUS_LOWBATTERY = 0x20;
        protected const byte ZONESTATUS_LOST = 0x40;
        /// <summary>
        /// These reuse bits 0x01 and 0x02, the same bits as faulted and tamper above. They must
        /// therefore be tested against whichever byte holds alarm memory, never against the main
        /// status byte.
        /// </summary>
        protected const byte ZONESTATUS_ALARMMEMFAULTED = 0x01;
        protected const byte ZONESTATUS_ALARMMEMSHUNTED = 0x02;

        /// <summary>
        /// 0b00010001 => Fault + Snapshot
        /// </summary>
        protected const byte ZONESTATUS_SNAPSHOT_FAULTED = 0x11;

        /// <summary>
        /// 0b00100010 => Shunt + Snapshot
        /// </summary>
        protected const byte ZONESTATUS_SNAPSHOT_SHUNTED = 0x22;

        /// <summary>
        /// 0b00100010 => Shunt + Snapshot
        /// </summary>
        protected const byte ZONESTATUS_SNAPSHOT_INHIBITED = 0x22;

        /// <summary>
        /// 0b01000100 => Tamper + Snapshot
        /// </summary>
        protected const byte ZONESTATUS_SNAPSHOT_TAMPER = 0x44;

        /// <summary>
        /// 0b01000100 => Trouble + Snapshot
        /// </summary>
        protected const byte ZONESTATUS_SNAPSHOT_TROUBLE = 0x44;

        /// <summary>
        /// 0b01000100 => LowBattery + Snapshot
        /// </summary>
        protected const byte ZONESTATUS_SNAPSHOT_LOWBATTERY = 0x44;

        /// <summary>
        /// 0b01000100 => Lost + Snapshot
        /// </summary>
        protected const byte ZONESTATUS_SNAPSHOT_LOST = 0x44;
        /// <summary>
        /// Both alarm-memory snapshot masks are 0x88 (bits 7 and 3). As with the snapshot masks
        /// above, one value stands for more than one condition, so a match cannot tell faulted from
        /// shunted alarm memory.
        /// </summary>
        protected const byte ZONESTATUS_SNAPSHOT_ALARMMEMFAULTED = 0x88;
        protected const byte ZONESTATUS_SNAPSHOT_ALARMMEMSHUNTED = 0x88;

        // for Keypad text message
        protected const byte KEYPADTEXT_LENGTH = 16;
        /// <summary>
        /// A keypad text message is sixteen bytes long. Partition number zero carries the name
        /// system partition.
        /// </summary>
        protected const byte SYSTEM_PARTITION = 0;

        // Status query constants
        protected const string PROPNAME_STAT_DATETIME = "LastStatusDateTime";
        /// <summary>
        /// Status property names grouped by prefix: ControlPanel for the panel itself, CompMod for
        /// the companion module, and Part for each partition.
        /// </summary>
        protected const string PROPNAME_CONTROLSTAT_LOWBATT = "ControlPanelLowBatt";
        protected const string PROPNAME_CONTROLSTAT_BOXTAMPER = "ControlPanelBoxTamper";
        protected const string PROPNAME_CONTROLSTAT_SIRENFAULT = "ControlPanelSirenFault";
        protected const string PROPNAME_CONTROLSTAT_PHONETROUBLE = "ControlPanelPhoneTrouble";
        protected const string PROPNAME_CONTROLSTAT_GROUNDFAULT = "ControlPanelGroundFault";
        protected const string PROPNAME_CONTROLSTAT_AUXCOMMFAIL = "ControlPanelAuxCommFail";
        protected const string PROPNAME_CONTROLSTAT_OVERCURRENT = "ControlPanelOverCurrent";
        protected const string PROPNAME_CONTROLSTAT_FAILTOCOMM = "ControlPanelFailToComm";
        protected const string PROPNAME_CONTROLSTAT_SETTIME = "ControlPanelLossOfTime";
        protected const string PROPNAME_CONTROLSTAT_ACPOWEROFF = "ControlPanelACPowerOff";
        protected const string PROPNAME_COMPMODSTAT_LOWBATT = "CompModLowBatt";
        protected const string PROPNAME_COMPMODSTAT_BOXTAMPER = "CompModBoxTamper";
        protected const string PROPNAME_COMPMODSTAT_SIRENFAULT = "CompModSirenFault";
        protected const string PROPNAME_COMPMODSTAT_OVERCURRENT = "CompModOverCurrent";
        protected const string PROPNAME_COMPMODSTAT_TROUBLE = "CompModTrouble";
        protected const string PROPNAME_COMPMODSTAT_ACPOWERTROUBLE = "CompModACPowerTrouble";
        protected const string PROPNAME_PARTSTAT_ARMED = "PartArmed";
        protected const string PROPNAME_PARTSTAT_INSTANT = "PartInstant";
        protected const string PROPNAME_PARTSTAT_READY = "PartReady";
        protected const string PROPNAME_PARTSTAT_FORCEREADY = "PartForceReady";
        protected const string PROPNAME_PARTSTAT_KEYPADSOUNDER = "PartKeypadSounder";
        protected const string PROPNAME_PARTSTAT_FIRE = "PartFire";
        protected const string PROPNAME_PARTSTAT_FIRETROUBLE = "PartFireTrouble";
        protected const string PROPNAME_PARTSTAT_YELPSIREN = "PartYelpSiren";
        protected const string PROPNAME_PARTSTAT_STEADYSIREN = "PartSteadySiren";
        protected const string PROPNAME_PARTSTAT_ENTRYGUARD = "PartEntryGuard";
        protected const string PROPNAME_PARTSTAT_CHIME = "PartChime";
        protected const string PROPNAME_PARTSTAT_NIGHT = "PartNight";
        /// <summary>
        /// Cached partition, control panel and companion module statuses. DoJob clears the
        /// partition and control panel caches at the start of each job, but the companion module
        /// status is not cleared there.
        /// </summary>
        private BridaFen.Enterprise.Downloader.Panels.NX_Panels.INXPartitionStatuses m_PartitionStatusList;
        private BridaFen.Enterprise.Downloader.Panels.NX_Panels.INXControlPanelStatus m_ControlPanelStatus;
        private BridaFen.Enterprise.Downloader.Panels.NX_Panels.INXModuleStatus m_CompModuleStatus;
        /// <summary>
        /// DoJob sets this back to false for each job, before job data is parsed.
        /// </summary>
        private bool m_bAnyModulesUploaded = false;
        protected byte KEYPAD_LANGUAGE_CODE;
        protected byte KEYPAD_INSTALL;
        protected byte KEYPAD_LANGUAGE_NUM;

        /// <summary>
        /// Created together with the processor, so the same traceability object serves every job
        /// that this instance runs.
        /// </summary>
        private BridaFen.Enterprise.Downloader.Panels.NX_Panels.ITraceability m_Traceabililty = new BridaFen.Enterprise.Downloader.Panels.NX_Panels.NX_TraceabilityValues();

        /// <summary>
        /// Placeholders for module entries. A module that is not enrolled gets device number -1 and
        /// empty strings, and an unknown type is shown as four question marks. Version has no
        /// separate unknown marker because both version constants are empty strings.
        /// </summary>
        protected const int MODULE_DEVICENUMBER_NOT_ENROLLED = -1;
        protected const string MODULE_VERSION_NOT_ENROLLED = "";
        protected const string MODULE_VERSION_UNKNOWN = "";
        protected const string MODULE_TYPE_NOT_ENROLLED = "";
        protected const string MODULE_TYPE_UNKNOWN = "????";

        /// <summary>
        /// Four slots for language LCIDs. Like any new int array, all four are zero until something
        /// fills them.
        /// </summary>
        protected int[] KEYPAD_MDK_LANGUAGE_LCID = new int[4];
        private const string CONST_NX_148E = "NX-148E";
        private const string CONST_NX_1048 = "NX-1048";
        private const string CONST_NX_1048_R_W = "NX-1048-R-W";
        /// <summary>
        /// Memory type names passed to memory block actions. SetCurrentPanelDateTime writes the
        /// clock bytes with CONST_RAM.
        /// </summary>
        protected const string CONST_EEPROM = "EEPROM";
		protected const string CONST_RAM  = "RAM";
        private const string CONST_NX_148E_RF = "NX-148E-RF";
        protected const int CONST_ISO_LANGUAGEID_LENGTH = 3;
        protected const int CONST_COUNTRYCODE_LENGTH = 1;

        /// <summary>
        /// Defaults for each new instance: plain rather than enhanced read/write, no LCD written
        /// yet, and modules allowed to verify access.
        /// </summary>
        private bool isEnhancedReadWrite = false;
        private bool m_bLCD_Written = false;
        private int m_iLCD_Written_Device;
        private bool isAllowModuleToVerifyAccess = true;

        /// <summary>
        /// DoJob sets this field to null before it works with user codes through the UserCodeData
        /// property, so the value from the previous job is dropped.
        /// </summary>
        private CNXUserCodeData m_UserCodeData;

        /// <summary>
        /// Panel facts used during transfers. DoJob takes MaxMemoryWrite from it as the block size,
        /// and SetCurrentPanelDateTime takes BitAddressing from it to build the clock address.
        /// </summary>
        protected CNXPanelInfo m_NXPanelInfo = new CNXPanelInfo();
        protected bool blnIsDirectConnect;
        private CNXDataConnection m_NXDataConnection;

        /// <summary>
        /// Runs the base setup first, then installs the NX panel type resolver. Direct-connect mode
        /// is set only when the protocol ID equals the NXDC protocol ID; any other protocol clears
        /// it.
        /// </summary>
        public CNX_JobProcessor(DeviceLib.IDevSession pDevSession,
            BridaFen.Enterprise.Downloader.Communications.IProtocol pProtocol, BridaFen.Enterprise.Downloader.Jobs.Processor.IJobProcessorCallbacks callbacks,
            DeviceMap.Loader.CDeviceMapLoader DeviceMapLoader)
            : base(pDevSession, pProtocol, callbacks, DeviceMapLoader)
        {
            // Assigned after the base constructor has run, so panel type resolution in this class
            // uses the NX resolver.
            m_PanelTypeResolver = new BridaFen.Enterprise.Downloader.Panels.NX_Panels.NX_PanelTypeResolver();

            // In the code shown here, this flag is the only thing that separates the two
            // protocols. HangUp skips the quit exchange when it is set.
            if (pProtocol.ID == BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol.CNXDC_Protocol.sID)
            {
                IsDirectConnect = true;
            }
            else
            {
                IsDirectConnect = false;
            }
        }

        
        protected CNXPanelInfo NXPanelInfo
        {
            get
            {
                return m_NXPanelInfo;
            }
        }

        /// <summary>
        /// INXModuleList
        /// </summary>
        public BridaFen.Enterprise.Downloader.Panels.NX_Panels.INXModuleList ResolvedModules
        {
            // Returns the stored list only if it exists, holds at least one entry and was read
            // with SUCCESS. Otherwise it returns a new empty NX_ModuleList, so callers never
            // receive null and never receive a failed or partial list.
            get
            {
                if (m_ModuleList != null && m_ModuleList.Count > 0 && m_ModuleList.ActionResult == BridaFen.Enterprise.Downloader.DeviceData.ACTIONRESULT.SUCCESS)
                {
                    return m_ModuleList;
                }

                return new NX_ModuleList(0);
            }
        }

        protected bool IsDirectConnect
        {
            get
            {
                return this.blnIsDirectConnect;
            }

            set
            {
                this.blnIsDirectConnect = value;
            }
        }

        protected bool IsEnhancedReadWrite
        {
            get
            {
                return this.isEnhancedReadWrite;
            }

            set
            {
                this.isEnhancedReadWrite = value;
            }
        }

        protected bool IsAllowModuleToVerifyAccess
        {
            get
            {
                return this.isAllowModuleToVerifyAccess;
            }

            set
            {
                this.isAllowModuleToVerifyAccess = value;
            }
        }

        /// <summary>
        /// Ends the session. Over the NX protocol, when the session is not already marked
        /// Disconnected, it sends a quit procedure and expects a reply named SessionDump. In
        /// direct-connect mode no quit is sent. OnPanelSessionTerminated is called in every case,
        /// so session teardown does not depend on the reply.
        /// </summary>
        public override void HangUp()
        {
            Trace.WriteLine(String.Format("\n>>>>>>>>>>>> [{0}].Hangup() <<<<<<<<<<<<\n", this.GetType().Name));
            IProcedureResponse r = null;
            string sExpectedRsponse = null;
            IProcedureRequest pRequest = null;

            if (!this.IsDirectConnect)
            {
                if (PanelSession.Results.SessionResult != COMMRESULT.Disconnected)
                {
                    pRequest = new CNXProc_Quit();
                    sExpectedRsponse = "SessionDump";
                    r = null;
                    // The reply is only logged, so a failed quit never prevents the termination
                    // call below.
                    r = CallProcedure(pRequest, "", 2);
                    bool blnSucceeded = false;

                    // Both conditions must hold: a successful call answered by any other procedure
                    // name still counts as failure and is logged with that name.
                    if (r.Succeeded && r.Name == sExpectedRsponse)
                        blnSucceeded = true;

                    if (blnSucceeded)
                    {
                        Trace.WriteLine(String.Format("\n>>>>>>>>>>>> {0}.Hangup() SUCCEEDED <<<<<<<<<<<<\n", this.GetType().Name));
                    }

                    else
                    {
                        Trace.WriteLine(String.Format("\n>>>>>>>>>>>> {0}.Hangup() FAILED (response = {1}) <<<<<<<<<<<<\n", this.GetType().Name,
                            r.Name));
                    }
                }
            }
            OnPanelSessionTerminated(PanelSession);
        }
        //=============================================================================
        public override COMMRESULT OnPanelConnection()
        //=============================================================================
        {
            Trace.WriteLine(String.Format("\n>>>>>>>>>>>> {0}.OnPanelConnection() <<<<<<<<<<<<\n", this.GetType().Name));
            COMMRESULT nSessionResult = COMMRESULT.Success;
            // If the panel type does not resolve, the session result is returned at once.
            // CommBroken is first replaced by PanelResolutionFailure, so the caller sees that the
            // failure happened during resolution.
            if (!ResolvePanelType())
            {
                if (PanelSession.Results.SessionResult == COMMRESULT.CommBroken)
                    PanelSession.Results.SessionResult = COMMRESULT.PanelResolutionFailure;
                return PanelSession.Results.SessionResult;
            }


            // When the account does not resolve, access is still granted. The same resolved,
            // session-started and login call-in notifications run as on success, and the only
            // difference is that the returned result then comes from PanelSession instead of
            // staying Success.
            if (!ResolvePanelAccount())
            {
                 Trace.WriteLine(String.Format("\n>>>>>>>>>>>> {0}.OnPanelConnection() : ResolvePanelAccount failed<<<<<<<<<<<<\n", this.GetType().Name));
                // doing this just so we continue for all the user code - even if we don't get a warning/fault message from the panel
                // we need this for users who are occasionally taking laptops off of customers
                // and the code is stored in the database
                PanelCommManager.OnPanelAccessGranted();
                OnPanelResolved(PanelSession.Results.PanelID);
                OnPanelSessionStarted(PanelSession);
                OnPanelCallin(PanelSession.Results.PanelID, JOBTYPE.Login);
                nSessionResult = PanelSession.Results.SessionResult;
            }
            else
            {
                OnPanelResolved(PanelSession.Results.PanelID);
                OnPanelSessionStarted(PanelSession);
                OnPanelCallin(PanelSession.Results.PanelID, JOBTYPE.Login);
            }

            Trace.WriteLine(String.Format("\n>>>>>>>>>>>> {0}.OnPanelConnection() : returning {1} <<<<<<<<<<<<\n", this.GetType().Name,
                nSessionResult.ToString()));
            return nSessionResult;
        }

        //==================================================================================
        // For NX direct connect, this loads the portion of database referenced in jobData
        //==================================================================================
        public override void DoJob(IPanelJob job, JobData jobData)
        {
            try
            {
                // The base DoJob runs first. The three status caches are then cleared, so any
                // status query in this job reads fresh data.
                base.DoJob(job, jobData);
                m_ControlPanelStatus = null;
                m_PartitionStatusList = null;
                m_ZoneStatusList = null;
                Trace.WriteLine(String.Format("\n>>>>>>>>>>>> {0}.DoJob Start() :  {1} <<<<<<<<<<<<\n", this.GetType().Name,
                    DateTime.Now.ToString()));
                TraceDeviceDataMaps(job.DeviceDataMaps);
                // CommBroken acts as the 'not yet decided' value. Any failed step below overwrites
                // it, and only if it survives all three steps does IsCompatiblePanelSession decide
                // the result.
                COMMRESULT nSessionResult = COMMRESULT.CommBroken;
                // Type, account and login are tried in that order. Each step runs only if the
                // previous one holds and has not already been done on this session, so a later job
                // on a live session goes straight to parsing.
                if (!PanelTypeResolved)
                {
                    if (!ResolvePanelType())
                    {
                        job.Status = RemotingJobServer.JOBSTATUS.Failed;
                        if (PanelSession.Results.SessionResult == COMMRESULT.CommBroken)
                            nSessionResult = COMMRESULT.PanelResolutionFailure;
                        else
                            nSessionResult = PanelSession.Results.SessionResult;
                    }
                }

                if (PanelTypeResolved && !PanelAccountResolved)  
                {
                    if (!ResolvePanelAccount())
                    {
                        job.Status = RemotingJobServer.JOBSTATUS.Failed;
                        nSessionResult = PanelSession.Results.SessionResult;
                    }
                    else
                    {
                        OnPanelResolved(PanelSession.Results.PanelID);
                        OnPanelSessionStarted(PanelSession);
                    }
                }

                if (PanelAccountResolved && !LoggedIntoPanel)
                {
                    if (!LoginToPanel())
                    {
                        job.Status = RemotingJobServer.JOBSTATUS.Failed;
                        nSessionResult = PanelSession.Results.SessionResult;
                    }
                }

                m_bAnyModulesUploaded = false;

                // For example, if login failed, nSessionResult already holds the session's failure
                // code and the compatibility check is skipped. If every step succeeded, or had
                // already been done earlier, IsCompatiblePanelSession sets the result.
                if (nSessionResult == COMMRESULT.CommBroken)
                {
                    nSessionResult = IsCompatiblePanelSession(job.SessionInfo.Settings);
                }

                // Parsing runs even after a failed step. A parser failure replaces the result only
                // when it is still Success, so an earlier failure is the one that gets reported.
                COMMRESULT nJobParserResult = ParseJobData(job, jobData);
                if ((nJobParserResult != COMMRESULT.Success) && (nSessionResult == COMMRESULT.Success))
                {
                    nSessionResult = nJobParserResult;
                }

                // Transfers run only when no abort has been flagged and the result is Success.
                // Otherwise control skips straight to storing the result.
                if ((!m_AbortJob) && (nSessionResult == COMMRESULT.Success))
                {
                    if ((job != null) && (job.DeviceDataMaps != null))
                    {
                        // Addresses are resolved and the panel clock is written before any byte
                        // totals or transfers. A failed clock write sets m_AbortJob, which then
                        // stops every transfer loop below.
                        ResolveMemoryAddresses(job.DeviceDataMaps);
                        SetCurrentPanelDateTime(job);

                        IMemoryBlockActions mbActions = null;
                        // The first pass only adds up the bytes expected in this session, so
                        // progress can be reported against a known total before any transfer
                        // starts.
                        foreach (IDeviceDataMap ddm in job.DeviceDataMaps)
                        {
                            if (ddm.ProcedureMappedProperties != null)
                            {
                                // Set the total number of bytes to be received in the session...
                                foreach (IProcedureDeviceProperty pddp in ddm.ProcedureMappedProperties)
                                {
                                    MemoryMap mm = GetMemoryMapFromProperty(pddp);
                                    if (mm != null)
                                    {
                                        CommStatistics.AddTotalBytesToReceive(mm.ByteSize);
                                    }
                                }
                            }

                            mbActions = null;
                            // The panel's MaxMemoryWrite is assigned before
                            // OptimizedMemoryBlockActions is read. The second pass reads that
                            // property again without assigning the size again.
                            ddm.OptimizedBlockSize = NXPanelInfo.MaxMemoryWrite;
                            mbActions = ddm.OptimizedMemoryBlockActions;
                            if (mbActions != null)
                            {
                                CMemoryBlockActionOptimizer.TraceBlocks(mbActions, String.Format("DoJob: TRANSFERRED OPTIMIZED BLOCKS FOR : [{0}]", ddm.ID));
                                CommStatistics.AddTotalBytesToReceive(mbActions.ByteSize);
                            }
                        }

                        m_StartTime = DateTime.Now;
                        m_UserCodeData = null;
                        // User code handling receives the panel info before any code digit count
                        // is resolved below.
                        UserCodeData.NXPanelInfo = this.NXPanelInfo;

                        // The second pass handles each map in turn: procedure transfers, then
                        // partition status calls, user code sizing, optimized memory blocks, and
                        // finally user code writes.
                        foreach (IDeviceDataMap ddMap in job.DeviceDataMaps)
                        {
                            if (ddMap.ProcedureMappedProperties != null)
                            foreach (IProcedureDeviceProperty pdpProp in ddMap.ProcedureMappedProperties)
                            {
                                // A terminated job records its termination code and leaves this
                                // map's procedure loop. An abort also leaves the loop but keeps
                                // the current result.
                                if (IsJobTerminated)
                                {
                                    nSessionResult = JobTerminationCode;
                                    break;
                                }

                                MemoryMap mm = GetMemoryMapFromProperty(pdpProp);
                                if (mm != null)
                                {
                                    UpdateJobProgress(mm.ByteSize);
                                }

                                if (m_AbortJob) // short circuit on aborted streams
                                {
                                    break;
                                }

                                CallTransferProcedure(pdpProp);
                            }

                            if (ddMap.ProcedureMappedProperties != null)
                            foreach (IProcedureDeviceProperty pdpProp in ddMap.ProcedureMappedProperties)
                            {
                                // Partition status properties get a separate call, matched by
                                // procedure name, after the main loop. This loop checks neither
                                // abort nor termination, so it runs even when the main loop
                                // stopped early.
                                if (pdpProp.ProcName == "TransferPartitionStatus")
                                {
                                    TransferPartitionStatus(pdpProp);
                                }
                            }

                            if (!m_AbortJob)
                            {
                                // The digit count is resolved only when codes are queued, and this
                                // happens before their sizes are added to the expected byte total.
                                if (UserCodeData.AnyCodesToTransfer)
                                {
                                    UserCodeData.ResolveCodeDigitCount();
                                }
                                foreach (IMemoryBlockAction mba in UserCodeData.GetMemoryToTransfer())
                                {
                                    CommStatistics.AddTotalBytesToReceive(mba.ByteSize);
                                }
                            }


                            mbActions = ddMap.OptimizedMemoryBlockActions;
                            // Memory blocks are sent only while the result is still Success, so a
                            // termination in this map or an earlier one skips them.
                            // UpdateMemoryFromPanel runs after the loop even if the loop broke
                            // early.
                            if (nSessionResult == COMMRESULT.Success && mbActions != null)
                            {
                                foreach (IMemoryBlockAction mba in mbActions)
                                {
                                    if (IsJobTerminated)
                                    {
                                        nSessionResult = JobTerminationCode;
                                        break;
                                    }

                                    UpdateJobProgress(mba.ByteSize);

                                    if (m_AbortJob) // short circuit on aborted streams
                                    {
                                        break;
                                    }

                                    TransferMemory(mba);
                                }

                                UpdateMemoryFromPanel(mbActions);
                                CMemoryBlockActionOptimizer.TraceBlocks(mbActions, String.Format("DoJob: TRANSFERRED OPTIMIZED BLOCKS FOR : [{0}]", ddMap.ID));
                            }
                            // write the user codes
                            if ((!m_AbortJob) && (!IsJobTerminated) && (UserCodeData.AnyCodesToTransfer))
                            {
                                IMemoryBlockActions codeActions = UserCodeData.GetMemoryToTransfer();
                                CMemoryBlockActionOptimizer.TraceBlocks(codeActions, String.Format("DoJob: START USERCODE OPTIMIZED BLOCKS FOR : [{0}]", ddMap.ID));

                                foreach (IMemoryBlockAction mba in codeActions)
                                {
                                    UpdateJobProgress(mba.ByteSize);

                                    if (m_AbortJob) // short circuit on aborted streams
                                    {
                                        break;
                                    }

                                    TransferMemory(mba);
                                }
                                CMemoryBlockActionOptimizer.TraceBlocks(codeActions, String.Format("DoJob: TRANSFERRED USERCODE OPTIMIZED BLOCKS FOR : [{0}]", ddMap.ID));

                                UserCodeData.UpdateProperties();
                            }
                        }

                        // Called once after every map has been handled, through the overload
                        // without arguments, which passes false.
                        SetProgramToken();
                        // force the modules list on stream with every download
                        if (m_ModuleList.ActionResult == ACTIONRESULT.SUCCESS)
                        {
                            ForceAddAllModuleInfo(job);
                        }
                    }
                    else
                    {
                        Trace.WriteLine(String.Format("\n>>>>>>>>>>>> {0}.DoJob No Job or Device Map() :  {1} <<<<<<<<<<<<\n", this.GetType().Name,
                            DateTime.Now.ToString()));
                    }

                    // StayOnline is copied from the job settings only on the transfer path. A job
                    // that fails before that point leaves the previous value in place.
                    base.StayOnLine = job.SessionInfo.Settings.StayOnline;
                }

                // Stored whether or not transfers ran, so the caller sees the recorded failure,
                // the termination code or Success.
                PanelSession.Results.SessionResult = nSessionResult;
            }
            catch (Exception ex)
            {
                // Any exception marks the job as not started, is logged as fatal and aborts the
                // job. The session result is not updated on this path.
                m_bJobStarted = false;
                LogManager.Write(LogLevel.Fatal, "FAILED to process job in DoJob().  Error: " + ex.ToString());
                Trace.WriteLine(ex.ToString());
                AbortJob();
            }
            // Cleared on both the normal path and the exception path.
            m_bJobStarted = false;
            Trace.WriteLine(String.Format("\n>>>>>>>>>>>> {0}.DoJob End() :  {1} Stayonline = {2}<<<<<<<<<<<<\n", this.GetType().Name, DateTime.Now.ToString(), this.StayOnLine));
        }

        //==================================================================================
        // For NX , this loads the portion of database referenced in jobData
        //==================================================================================
        protected COMMRESULT ParseJobData(IPanelJob job, JobData jobData)
        {
            // Returns Success only when a parser was created and its properties were copied into
            // the job's device maps. A missing parser or any exception gives DataBaseOutOfDate and
            // aborts the job. Missing job details also give DataBaseOutOfDate, but without an
            // abort.
            try
            {
                // parse the data
                if (PanelAccountResolved && LoggedIntoPanel)
                {
                    // The module list is resolved first, and only when logged in, because the
                    // parser receives m_ModuleList below.
                    ResolveModuleList();
                }

                if ((jobData != null) && (jobData.Details != null))
                {
                    m_JobParser = JobParserFactory.CreateJobParser(job);
                    if (m_JobParser != null)
                    {
                        // The parser is given the panel revision, the device map loader and the
                        // module list before UpdateJobSettings and the value conversion run.
                        m_JobParser.PanelVersion = (string)PanelTypeResolver.PanelValues["RevisionLevel"];
                        m_JobParser.DeviceMapLoader = m_DeviceMapLoader;
                        m_JobParser.ModuleList = m_ModuleList;
                        m_JobParser.UpdateJobSettings(job, jobData);


                        m_JobParser.ConvertDatabaseValuesToProperties(jobData);

                        // This was added as a temporary fix to differentiate between the two NXGSMx boards.
                        // Once the issue has been corrected on the ver1.2 or higher GSM boards this can 
                        // be removed.
                        if (CommunicationType == DEV_TYPE.DV_TYPE_DIRECT)
                        {
                            // On direct connections with a known panel type, any device-type 211
                            // property whose key ends with the GSM init string alias and is marked
                            // Transfer is changed to Retrieve, and its value is cleared. That
                            // property is therefore retrieved rather than transferred.
                            if ((PanelSession != null) && (PanelSession.Results != null) && (PanelSession.Results.PanelID != null)
                                && (PanelSession.Results.PanelID.Type != null) && (!string.IsNullOrEmpty(PanelSession.Results.PanelID.Type.ID)))
                            {
                                // Matching below uses EndsWith, so a job property key that has
                                // anything in front of this full ID still matches.
                                string strProp = this.m_DeviceMapLoader.DeviceMapDefinitions["211"].ExternalProperties[PROPERTY_ALIAS.PROP_ALIAS_GSMINITSTRING].FullID;

                                foreach (IJobProperties iJobProps in m_JobParser.DeviceJobProperties)
                                {
                                    if ((iJobProps != null) && (iJobProps.DeviceTypeID == "211"))
                                    {
                                        foreach (IJobProperty iJobProp in iJobProps)
                                        {
                                            if ((iJobProp.Key.EndsWith(strProp)) && (iJobProp.Action == PROPERTYACTION.Transfer))
                                            {
                                                iJobProp.Value = null;
                                                iJobProp.Action = PROPERTYACTION.Retrieve;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        
                        // Copies the parsed properties into the job's device maps, which DoJob
                        // then resolves and transfers.
                        if ((job != null) && (m_JobParser != null) && (m_DeviceMapLoader != null))
                        {
                            job.TransferCurrentPropertiesToDeviceMaps(m_JobParser.DeviceJobProperties,
                                m_DeviceMapLoader.DeviceMapDefinitions);
                        }

                        return COMMRESULT.Success;
                    }
                    else
                    {
                        LogManager.Write(LogLevel.Fatal, "FAILED to get a JobParser to parse job data.");
                        AbortJob();
                        return COMMRESULT.DataBaseOutOfDate;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Write(LogLevel.Fatal, "FAILED to parse job data.  Error: " + ex.ToString());
                Trace.WriteLine(ex.ToString());
                AbortJob();
                return COMMRESULT.DataBaseOutOfDate;
            }

            // Reached only when the job data or its details are null.
            return COMMRESULT.DataBaseOutOfDate;
        }
        
        /// <summary>
        /// Copies the set-time flag from the job. When the flag is on, it writes the panel clock as
        /// five bytes to RAM, using local time shifted by the job's TimeZone hours. A failed write
        /// sets m_AbortJob, and that flag then stops DoJob's transfer loops.
        /// </summary>
        private void SetCurrentPanelDateTime(IPanelJob job)
        {
            PanelSession.Settings.SetCurrentTime = job.SessionInfo.Settings.SetCurrentTime;
            if (PanelSession.Settings.SetCurrentTime)
            {
                PanelSession.Settings.TimeZone = job.SessionInfo.Settings.TimeZone;
                DateTime nowLocal = DateTime.Now;
                // TimeZone is added as hours to the machine's local time. For example, a value of
                // -2 turns an hour of 14 into 12.
                nowLocal = nowLocal.AddHours(PanelSession.Settings.TimeZone);

                Trace.WriteLine(String.Format("\nSetCurrentPanelDate() :  Date {0} Time {1} TimeZone {2} <<<<<<<<<<<<\n",
                    nowLocal.ToLongDateString(), nowLocal.ToLongTimeString(), PanelSession.Settings.TimeZone));

                // Built with 40 as its size argument, then emptied with RemoveRange right after,
                // so the five bytes added next make up its whole content.
                CMemoryBlockAction ma = new CMemoryBlockAction(
                    new CMemoryAddress(NXPanelInfo.BitAddressing, 896) { ExtAddress = 0x8 }, 40, CONST_RAM, MemoryAction.Write);

                ((CByteArray)ma).RemoveRange(0, ((CByteArray)ma).Count);

                // Byte layout: month in the high nibble and day of week plus one (Sunday = 1) in
                // the low nibble, then day, year modulo 1000, hour and minute. For example, month
                // 3 on a Wednesday gives 0x30 + 4 = 0x34. Years 2000 to 2099 give a year byte of 0
                // to 99.
                byte bMonth = (byte)(nowLocal.Month << 4);
                bMonth += (byte)((int)nowLocal.DayOfWeek + 1);
                ((CByteArray)ma).Add(bMonth);
                ((CByteArray)ma).Add((byte)nowLocal.Day);
                ((CByteArray)ma).Add((byte)(nowLocal.Year % 1000));
                ((CByteArray)ma).Add((byte)nowLocal.Hour);
                ((CByteArray)ma).Add((byte)nowLocal.Minute);

                if (!WriteMemory(ma))
                {
                    this.m_AbortJob = true;
                    System.Diagnostics.Trace.WriteLine(String.Format("\nSetCurrentPanelDate() :  Failed to write so set abort\n"));
                    return;
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine(String.Format("\nSetCurrentPanelDate() :  Did not need to set\n"));
            }
        }

        /// <summary>
        /// The overload without arguments passes false to the overload that takes a flag. DoJob
        /// calls it after all maps have been handled.
        /// </summary>
        public void SetProgramToken()
        {
            SetProgramToken(false);
        }
    }
}
