/*
 * Part of the CTaltaTec job processor that opens a panel session, parses job data, runs the job's
 * memory and procedure transfers, ends the call, and can write and run two fixed EEPROM byte
 * patches. StartSession moves through type resolution, account resolution, login and version
 * checks, and stops early when the job is terminated or aborted. ParseJobData builds m_JobParser
 * from the job and hands its properties to the device maps held by m_DeviceMapLoader.
 * OptimizeMemory moves optimized memory blocks first and then procedure-mapped properties. Most
 * steps report through PanelSession.Results, whose SessionResult later decides whether HangUp
 * reboots the panel.
 */
using System;
using System.Collections.Generic;

using RemotingJobServer;

using DeviceLib;

using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.ElvaZa;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.MemoryTools;

using BridaFen.Enterprise.Downloader.Jobs.Processor;



using DeviceMap;

using CommonTools.Collections;

using CommonObjects;
using System.Diagnostics;


namespace BridaFen.Enterprise.Downloader.Jobs.TaltaTec
{
    public partial class CTaltaTec : CJobProcessor
    {
        /// <summary>
        /// Runs the patch service for xTi reset issue.
        /// Sometimes (occurs randomly on some panels during transfers) XTi gets stuck in Reset loop, this code fixes it.
        /// we will transfer the code below to the panel and run it once.
        /// </summary>
        private void RunXTiResetPatchService()
        {
            // The patch is held as a string of 264 bracketed hex pairs that CByteArray.Parse turns
            // into the byte array sent to the panel.
            string strCode = "";
            IByteArray xtiPatchData = new CByteArray();
            strCode = "[ED][93][75][82][00][B8][0D][77][82][A2][F3][6A][07][77][82][15]";
            strCode += "[00][6E][56][75][42][B7][09][00][B7][BB][01][75][C3][08][01][AA]";
            strCode += "[F7][52][C4][FF][7C][EA][AA][F7][52][75][C3][4F][00][A2][58][52]";
            strCode += "[D8][03][77][82][15][00][6E][08][75][C3][4F][00][A2][A7][52][7C]";
            strCode += "[E8][75][C1][90][12][D9][03][75][C0][F7][52][D9][02][A2][08][01]";
            strCode += "[D9][05][7D][1D][06][FF][0F][75][D2][77][82][15][00][6E][06][FD]";
            strCode += "[E2][B7][0D][63][FD][C8][B7][0D][F3][35][89][1F][15][01][3E][93]";
            strCode += "[FE][00][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][C2][7B]";
            strCode += "[C4][77][58][02][02][00][C1][F8][10][00][02][6E][2A][77][0F][0E]";
            strCode += "[04][00][40][6E][07][E7][01][12][0B][6A][0F][C6][FF][FD][76][38]";
            strCode += "[05][0E][75][C8][02][C5][93][D2][FB][C4][FF][76][38][05][0E][75]";
            strCode += "[C8][02][40][93][D2][FB][FE][FF][8E][79][1F][15][01][58][93][FE]";
            strCode += "[00][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][C2][7B][C4]";
            strCode += "[77][58][02][02][00][C1][F8][10][00][02][6E][2A][77][0F][0E][04]";
            strCode += "[00][40][6E][07][E7][01][12][0B][6A][0F][C6][FF][FD][76][38][05]";
            strCode += "[0E][75][C8][02][DF][93][D2][FB][C4][FF][76][38][05][0E][75][C8]";
            strCode += "[02][5A][93][D2][FB][FE][FF][FF]";

            //Parse code to transfer 
            xtiPatchData.Parse(strCode);
            //Update job progress
            UpdateJobProgress(0, xtiPatchData.Count);
            //Where to transfer it?
            IMemoryBlockAction memxTiResetPatch = new CMemoryBlockAction(new CMemoryAddress(16, 167800), xtiPatchData.Count * 8, "EEPROM", MemoryAction.WriteAction);
            //Set memory object value from array we just made
            memxTiResetPatch.SetRange(0, xtiPatchData);
            //Transfer the patch!
            TransferMemoryLargeBlock(memxTiResetPatch);
            // A non-zero ActionResult after the large-block transfer ends the routine before the
            // run command is sent, and the panel revision is left as it was.
            if (memxTiResetPatch.ActionResult != 0)
            {
                LogManager.Write(LogLevel.ERROR, "CTaltaTec_RunXTiRestPatchService; Failed to execute TransferMemoryLargeBlock");
                Trace.WriteLine("------------CTaltaTec_RunXTiRestPatchService; Failed to execute TransferMemoryLargeBlock");
                return;
            }
            //Run the command contained within the patch 
            IProcedureRequest proc_request_RunFunction;
            // The single argument added to the run request is the value the panel is asked to
            // execute once the block has been written.
            proc_request_RunFunction = new CITIProc_RunFunction();
            proc_request_RunFunction.Add(20977);
            IProcedureResponse proc_response_tx = PanelCommManager.CallProcedure(proc_request_RunFunction);

            // A null response or any reply not named "ACK" counts as failure, and the revision
            // fields are then left untouched.
            if (proc_response_tx == null || proc_response_tx.Name != "ACK")
            {
                LogManager.Write(LogLevel.ERROR, "CTaltaTec_RunXTiRestPatchService; Failed to run RunCommand");
                Trace.WriteLine("CTaltaTec_RunXTiRestPatchService; Failed to run RunCommand");
                return;
            }
            // The ".1" suffix is added only once, so repeated runs never stack it: "2.0" becomes
            // "2.0.1", and "2.0.1" stays the same.
            if (!PanelSession.Results.PanelID.Type.Revision.EndsWith(".1"))
            {
                PanelSession.Results.PanelID.Type.Revision = PanelSession.Results.PanelID.Type.Revision + ".1";
            }
            PanelSession.Results.PanelID.Type.PatchRevision = "01";
        }

        /// <summary>
        /// Writes a fixed patch to EEPROM and runs it, but only when two reads of the panel allow
        /// it. The first byte at one address must be '(' and a second region must compare equal to
        /// blank 0xFF bytes. Any failed check, transfer or run returns without changing the session
        /// results.
        /// </summary>
        private void TransferXTiResetPatch()
        {
            // These flags pick the run address used after the transfer; only the '(' branch below
            // sets one of them.
            bool isM = false;
            bool isL = false;
            string strCode = "";
            IByteArray xtiPatchData = new CByteArray();
            IMemoryBlockAction memxTiVersion = new CMemoryBlockAction(new CMemoryAddress(12, 27952), 8, "EEPROM", MemoryAction.ReadAction);
            // Eight bytes are read here, but only the first byte decides whether the patch
            // applies.
            ReadMemory(memxTiVersion);
            if (memxTiVersion[0] == (byte)'(')
            {
                strCode = "[8E][79][1F][15][01][58][93][FE][00][FF][FF][FF][FF][FF][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][C2][7B][C4][77][58][02][02][00][C1][F8][10]";
                strCode += "[00][02][6E][2A][77][0F][0E][04][00][40][6E][07][E7][01][12][0B]";
                strCode += "[6A][0F][C6][FF][FD][76][38][05][0E][75][C8][02][DF][93][D2][FB]";
                strCode += "[C4][FF][76][38][05][0E][75][C8][02][5A][93][D2][FB][FE][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF][FF]";
                strCode += "[FF][FF][FF][FF][FF][FF][FF][FF]";
                isM = true;
            }
            else
            {
                // Any first byte other than '(' ends the routine before anything is parsed or
                // written.
                return;
            }

            //Parse code to transfer 
            xtiPatchData.Parse(strCode);

            //Check for old xTi patch version - Only install patch if we have the old xTi verion
            memxTiVersion = new CMemoryBlockAction(new CMemoryAddress(16, 300160), 80, "EEPROM", MemoryAction.ReadAction);
            // The 80-byte region that will receive the patch is read first, so a patch that is
            // already there is not written again.
            ReadMemory(memxTiVersion);
            // Ten 0xFF bytes are the pattern checked at offset 0 of the region just read.
            Byte[] temp = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF};
            // The write goes ahead only when CompareRange returns 0 for this pattern; any other
            // result leaves the panel untouched.
            if (memxTiVersion.CompareRange(temp, 0) != 0)
            {
                return; 
            }

            //Update job progress
            UpdateJobProgress(0, xtiPatchData.Count);
            //Where to transfer it?
            memxTiVersion = new CMemoryBlockAction(new CMemoryAddress(16, 300160), xtiPatchData.Count * 8, "EEPROM", MemoryAction.WriteAction);
            //Set memory object value from array we just made
            memxTiVersion.SetRange(0, xtiPatchData);
            //Transfer the patch!
            TransferMemoryLargeBlock(memxTiVersion);
            // The transfer result is checked before the run command, so code is never executed
            // from a partial or failed write.
            if (memxTiVersion.ActionResult != 0)
            {
                LogManager.Write(LogLevel.ERROR, "CTaltaTec_TransferXTiRestPatch; Failed to execute TransferMemoryLargeBlock");
                Trace.WriteLine("------------CTaltaTec_TransferXTiRestPatch; Failed to execute TransferMemoryLargeBlock");
                return;
            }
            //Run the command contained within the patch - Yes, this is also board specific.
            IProcedureRequest proc_request_RunFunction;
            proc_request_RunFunction = new CITIProc_RunFunction();
            // The run address depends on which branch set a flag; with neither flag set the
            // routine returns without calling the panel.
            if (isM)
            {
                proc_request_RunFunction.Add(899042);
                Trace.WriteLine("------------CTaltaTec_TransferXTiRestPatch; Executing Run command for M panel");
            }
            else if (isL)
            {
                proc_request_RunFunction.Add(899016);
                Trace.WriteLine("------------CTaltaTec_TransferXTiRestPatch; Executing Run command for L panel");
            }
            else
            {
                return;
            }
            IProcedureResponse proc_response_tx = PanelCommManager.CallProcedure(proc_request_RunFunction);
            
            // Unlike the other failure paths, this one logs only to LogManager and writes no Trace
            // line.
            if (proc_response_tx == null || proc_response_tx.Name != "ACK")
            {
                LogManager.Write(LogLevel.ERROR, "CTaltaTec_TransferXTiRestPatch; Failed to run RunCommand");
                return;
            }
            // This is the same revision update as in RunXTiResetPatchService: ".1" is added once
            // and PatchRevision is set to "01".
            if (!PanelSession.Results.PanelID.Type.Revision.EndsWith(".1"))
            {
                PanelSession.Results.PanelID.Type.Revision = PanelSession.Results.PanelID.Type.Revision + ".1";
            }
            PanelSession.Results.PanelID.Type.PatchRevision = "01";
        }

        /// <summary>
        /// Returns 0 both when parsing succeeds and when no job details are supplied. It returns
        /// UNRETRIEVABLE_JOB_DATA, after setting the session result and aborting the job, when no
        /// parser can be created or any step throws.
        /// </summary>
        protected virtual int ParseJobData(IPanelJob job, RemotingJobServer.JobData jobData)
        {
            // Missing job data is not treated as an error; nothing is parsed and m_JobParser keeps
            // whatever value it had before.
            if (jobData == null || jobData.Details == null)
            {
                return 0;
            }
            try
            {
                // The factory may return null for a job it cannot handle, and that case takes the
                // same abort path as an exception.
                m_JobParser = JobParser.JobParserFactory.CreateJobParser(job);
                if (m_JobParser == null)
                {
                    LogManager.Write(LogLevel.ERROR, "CTaltaTec.ParseJobData() FAILED to get a JobParser to parse job data.");
                    PanelSession.Results.SessionResult = COMMRESULT.UNRETRIEVABLE_JOB_DATA;
                    AbortJob();
                    return (int)COMMRESULT.UNRETRIEVABLE_JOB_DATA;

                }
                // The panel revision and the device-map loader are given to the parser before any
                // job settings are applied to it.
                m_JobParser.PanelVersion = PanelSession.Results.PanelID.Type.Revision;
                m_JobParser.DeviceMapLoader = m_DeviceMapLoader;

                // The option changes the parser only when its text parses as a bool, such as
                // "true" or "False". An empty, missing or other value leaves the parser's own
                // default in place.
                string strBRARANIXInstallerCodeUpdate = OnGetDBOption("BRARANIXInstallerCodeUpdate");
                bool bBRARANIXInstallerCodeAccountUpdate = false;
                if (bool.TryParse(strBRARANIXInstallerCodeUpdate, out bBRARANIXInstallerCodeAccountUpdate))
                {
                    m_JobParser.BRARANIXInstallerCodeUpdate = (bool.Parse(strBRARANIXInstallerCodeUpdate));
                }

                // Settings are applied first, then the call-in flag, then database values are
                // converted to properties; the account override below works on the result.
                m_JobParser.UpdateJobSettings(job, jobData);
                m_JobParser.IsCallin = IsCallin;
                m_JobParser.ConvertDatabaseValuesToProperties(jobData);

                /* Reset the default account back to what it should be if current account is different from
                 * specified account and current account has not been refined as the specified account.  
                 * The account we start off with is device map file's default account.  If the specified
                 * account is different from that then we need to do this account override.
                 * If current account is appropriately refined, then skip this processing step. */

                if (PanelTypeResolved && PanelSession.Results.PanelID.AccountNumber != PanelSession.Settings.PanelID.AccountNumber
                    && !string.IsNullOrEmpty(PanelSession.Results.PanelID.AccountNumber)
                    && PanelSession.Results.PanelID.AccountNumber == BRIVIRENPanelInfo.DefaultAccountNumber)
                {
                    // current account is not the result of panel resolution and the 
                    //  specified account is different from the default account. 
                    m_JobParser.OverwriteDefaultAccountNumber(m_DeviceMapLoader);
                }

                // This is the last step: the parser's property set is copied into the device map
                // definitions loaded for this panel.
                job.TransferCurrentPropertiesToDeviceMaps(m_JobParser.DeviceJobProperties, m_DeviceMapLoader.DeviceMapDefinitions);

            }
            catch (Exception ex)
            {
                // Every exception in the steps above ends here, so a failure part-way leaves the
                // parser only partly configured while the job is aborted.
                LogManager.Write(LogLevel.ERROR, "FAILED to parse job data.  Error: " + ex.ToString());
                System.Diagnostics.Trace.WriteLine(ex.ToString());

                PanelSession.Results.SessionResult = COMMRESULT.UNRETRIEVABLE_JOB_DATA;
                AbortJob();

                return (int)COMMRESULT.UNRETRIEVABLE_JOB_DATA;
            }
            return 0;
        }

        /// <summary>
        /// The panel is rebooted only when the session result is one of the two "transfers
        /// completed successfully" codes. Any other result, including an abort, closes the session
        /// without a reboot.
        /// </summary>
        public override void HangUp()
        {
            bool rebootPanel = true;
        
            if ((PanelSession.Results.SessionResult != COMMRESULT.COMM_TRANSFERS_COMPLETED_SUCCESSFULLY_FAILED_REBOOT) &&
                (PanelSession.Results.SessionResult != COMMRESULT.COMM_TRANSFERS_COMPLETED_SUCCESSFULLY))
            {
                rebootPanel = false;
            }
            TerminateSession(rebootPanel);
        }

        /// <summary>
        /// Pinging starts only after the base class has handled the session start.
        /// </summary>
        protected override void OnPanelSessionStarted(IPanelSession session)
        {
            base.OnPanelSessionStarted(session);
            StartPingingPanel();
        }

        /// <summary>
        /// Sets up a keep-alive in which the panel comm manager repeatedly sends an account request
        /// and expects an account response, with a timeout value of 4.
        /// </summary>
        protected void StartPingingPanel()
        {
            PanelCommManager.PingRequest = new CITIProc_AccountRequest();
            PanelCommManager.PingResponse = new CITIProc_AccountResponse();
            PanelCommManager.PingTimeout = 4;
            PanelCommManager.StartSendingPing();
        }

        /// <summary>
        /// Brings the session to a usable state step by step: panel type, then account and
        /// extension, then login, then the extended version and OEM and revision checks. It returns
        /// 0 on success or the first COMMRESULT code that stops it. After each stage a terminated
        /// job returns JobTerminationCode and an aborted one returns JOB_ABORTED.
        /// </summary>
        protected virtual int StartSession(IPanelJob job)
        {
            int nRetVal = 0;

            if (!PanelTypeResolved)
            {
                // When the type is not yet known only ResolvePanelType runs. Its non-zero result
                // is kept in nRetVal and is returned later, because the stages that follow all
                // need a resolved type.
                nRetVal = ResolvePanelType();
            }
            else
            {
                // When the type is already resolved, an RS232 link to panel type "50" or "51"
                // first gets SendTestHead.
                if (ConnectionType == CONNECTION_TYPE.RS232)
                {
                    if ((PanelSession.Settings.PanelID.Type.ID == "50") ||
                            (PanelSession.Settings.PanelID.Type.ID == "51"))
                    {
                        SendTestHead();
                    }
                }
            }
            
            if (IsJobTerminated)
            {
                return (int)JobTerminationCode;
            }
            if (m_AbortJob)
            {
                return (int)COMMRESULT.JOB_ABORTED;
            }

            // An account failure returns at once. The extension is resolved only after the account
            // succeeds, and its failure also returns at once.
            if (PanelTypeResolved && !PanelAccountResolved)
                {

                    nRetVal = ResolvePanelAccount();
                    if (nRetVal == 0)
                    {
                        nRetVal = ResolvePanelAccountExtension();
                        if (nRetVal != 0)
                            return nRetVal;
                    }
                    else
                        return nRetVal;
                }

            if (IsJobTerminated)
            {
                return (int)JobTerminationCode;
            }
            if (m_AbortJob)
            {
                return (int)COMMRESULT.JOB_ABORTED;
            }

            // LogIntoPanel's result replaces nRetVal, so a login failure becomes the value this
            // method returns.
            if (PanelTypeResolved && !LoggedIntoPanel)
            {
                nRetVal = LogIntoPanel(job);
            }
            
            if (IsJobTerminated)
            {
                return (int)JobTerminationCode;
            }
            if (m_AbortJob)
            {
                return (int)COMMRESULT.JOB_ABORTED;
            }
            // Account and panel resolved events fire only when login succeeded and the account is
            // known. For an enhanced panel with a job whose OEM code is not yet read, the extended
            // version must be read and the revision check must pass first.
            if (nRetVal == 0 && LoggedIntoPanel && PanelAccountResolved)
            {
                if ((!OEMCodeInPanelRetrieved) && BRIVIRENPanelInfo.EnhancedPanel && (job != null))
                {
                    nRetVal = GetExtendedPanelVersion();
                    if (nRetVal != 0)
                    {
                        return nRetVal;
                    }
                    // The OEM comparison has no return value here; its outcome is left to
                    // OptimizeMemory, which checks OEMResult.
                    CompareOEMCodes();
                    nRetVal = CompareSupportedVersions();
                    if (nRetVal != 0)
                    {
                        return nRetVal;
                    }
                }
                OnPanelAccountResolved(PanelSession.Results.PanelID.AccountNumber, PanelSession.Results.PanelID.AccountExtension);
                OnPanelResolved(PanelSession.Results.PanelID);
            }
            if (nRetVal == 0)
            {
                // Only a zero result starts the session, which through the override above also
                // starts the ping loop.
                OnPanelSessionStarted(PanelSession);
            }
            LogManager.Write(LogLevel.DEBUG, string.Format("CTaltaTec.StartSession(): Start session verification result: {0}", (COMMRESULT)nRetVal));
            return nRetVal;
        }
        /// <summary>
        /// Returns OLD_REV and sets WrongVerificationVal when the device map lists the panel's
        /// version with a minimum revision above the panel's patch revision. For example, a minimum
        /// of 3 with revision 2 fails, while revision 3 or the value 0xFF passes. Only the first
        /// entry matching the version is checked, and a missing map or unlisted version returns 0.
        /// </summary>
        protected int CompareSupportedVersions()
        {
            // Type "51" over RS232 skips the check entirely and is always accepted.
            if ((PanelSession.Settings.PanelID.Type.ID == "51") && ConnectionType == CONNECTION_TYPE.RS232)
            {
                return 0;
            }
            if (m_DeviceMapLoader != null)
            {
                DeviceMap.DeviceMap dm = m_DeviceMapLoader.DeviceMapDefinitions[PanelSession.Results.PanelID.Type.ID];

                if (dm != null)
                {
                    foreach (SupportedVersion version in dm.SupportedVersions)
                    {
                        if (m_AccountInfo.PanelVersion == version.PanelVersion)
                        {
                            if (m_AccountInfo.PanelPatchRevision >= version.MinRevision || m_AccountInfo.PanelPatchRevision == 0xFF)
                                break;
                            PanelSession.Results.WrongVerificationVal = "Old Revision";
                            return (int)COMMRESULT.OLD_REV;
                        }
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Runs the job's transfers and returns 0 or the last failing result code. Optimized memory
        /// blocks go first, then procedure-mapped properties in this order: ordinary procedures,
        /// extended zone status, queued arm/disarm commands, and finally extended partition status.
        /// Termination or abort stops the loops early.
        /// </summary>
        private int OptimizeMemory(IPanelJob job)
        {
            dLastComputeTime = DateTime.Now;
            int nRetVal = 0;

            LogManager.Write(LogLevel.DEBUG, string.Format("CTaltaTec.OptimizeMemory(): Start job details processing."));

            // An OEM mismatch only sets the return code; the transfers below still run.
            if (PanelSession.Results.OEMResult == OEMRESULT.FAIL)
                nRetVal = (int)COMMRESULT.UNSUPPORTED_OEM_CODE;


            IMemoryBlockActions opMemBlkActions = null;
            CMemoryBlockActionOptimizer opMemOptimizer = new CMemoryBlockActionOptimizer();
            // The block size must be set before OptimizedMemoryBlockActions is read, so that the
            // blocks are split to the comm layer's maximum transfer size.
            job.ControlPanelDataMap.OptimizedBlockSize = this.MaxMemoryTransfer;


            opMemBlkActions = job.ControlPanelDataMap.OptimizedMemoryBlockActions;

            if (opMemBlkActions != null)
            {
                CMemoryBlockActionOptimizer.TraceBlocks(opMemBlkActions, "DoJob: ALLOCATED OPTIMIZED BLOCKS");

                // The progress total counts the bytes of every optimized block plus one unit for
                // each procedure-mapped property.
                CommStatistics.AddTotalBytesToReceive(opMemBlkActions.ByteSize);
                System.Diagnostics.Trace.WriteLine(string.Format("CTaltaTec::OptimizeMemory() Total items being processed : {0}", CommStatistics.TotalBytesToReceive.ToString()));
            }

            if (job.ControlPanelDataMap.ProcedureMappedProperties != null)
            {
                CommStatistics.AddTotalBytesToReceive(job.ControlPanelDataMap.ProcedureMappedProperties.Count);
                System.Diagnostics.Trace.WriteLine(String.Format("CTaltaTec::OptimizeMemory() Total items being processed : {0}", CommStatistics.TotalBytesToReceive.ToString()));
            }
            m_StartTime = DateTime.Now;

            if (opMemBlkActions != null)
            {
                int nMemProgressIndex = 0;
                // TransferMemory returns how many of the following blocks it has already covered,
                // and those blocks are only counted for progress. For example, if the first call
                // returns 3, blocks 1 and 2 are skipped and block 3 is transferred.
                int nBytesSentInAdvance = 0;

                foreach (IMemoryBlockAction memAction in opMemBlkActions)
                {
                    if (nMemProgressIndex < nBytesSentInAdvance)
                    {
                        UpdateJobProgress(memAction.ByteSize, 0);
                        nMemProgressIndex++;
                        continue;
                    }

                    if (IsJobTerminated)
                    {
                        nRetVal = (int)JobTerminationCode;
                        break;
                    }
                    if (m_AbortJob)
                    {
                        System.Diagnostics.Trace.WriteLine("CTaltaTec::OptimizeMemory Aborted");
                        // An abort leaves nRetVal as it is and still falls through to
                        // UpdateMemoryFromPanel for the blocks handled so far.
                        break;
                    }

                    nBytesSentInAdvance += TransferMemory(memAction, opMemBlkActions);

                    UpdateJobProgress(memAction.ByteSize, 0);
                    nMemProgressIndex++;

                }

                // The panel data gathered in the block actions is applied back to the memory model
                // once, after the loop.
                UpdateMemoryFromPanel(opMemBlkActions);

                CMemoryBlockActionOptimizer.TraceBlocks(opMemBlkActions, "DoJob: TRANSFERRED OPTIMIZED BLOCKS");

                if (IsJobTerminated)
                {
                    nRetVal = (int)JobTerminationCode;
                    // This early return on termination skips the clearing of the cached status
                    // lists done at the other exits.
                    return nRetVal;
                }
            }

            // With no procedure-mapped properties there is nothing more to transfer.
            if (job.ControlPanelDataMap.ProcedureMappedProperties == null)
            {
                m_PartStatusList = null;
                m_ZoneStatusList = null;
                m_SystemStatusInfo = null;
                return nRetVal;
            }
            // nProgressIndex follows each property's position in ProcedureMappedProperties, so the
            // arm/disarm indices recorded below can be used later to index that list.
            int nPropCount = job.ControlPanelDataMap.ProcedureMappedProperties.Count;

            int nProgressIndex = 0;

            bool bArmDisarmPending = false;
            bool bTransferNXExtendedZoneStatus = false;
            List<int> lTransferCMDArmDisarmCMDIndices = new List<int>();
            int nPropRetVal = 0;
            foreach (IProcedureDeviceProperty prop in job.ControlPanelDataMap.ProcedureMappedProperties)
            {

                if (IsJobTerminated)
                {
                    nRetVal = (int)JobTerminationCode;
                    break;
                }
                if (m_AbortJob)
                {
                    break;
                }

                // Arm/disarm commands are not sent here. Each one adds 15 to the progress total
                // and its index is queued for the pass after zone status.
                if (prop.Name.EndsWith(PROPNAME_ARMDISARMCMD))
                {
                    UpdateJobProgress(0, 15);
                    bArmDisarmPending = true;
                    lTransferCMDArmDisarmCMDIndices.Add(nProgressIndex);
                    nProgressIndex++;
                    continue;
                }
                // Extended zone status properties are also deferred, so they run after every
                // ordinary procedure has been transferred.
                if (prop.ProcName.CompareTo("TransferNXExtendedZoneStatus") ==0)
                {
                    bTransferNXExtendedZoneStatus = true;
                    nProgressIndex++;
                    continue;
                }
                CallTransferProcedure(prop);

                // A failed property does not stop the loop; nRetVal ends up holding the last
                // failure seen.
                nPropRetVal = CheckProcedurePropActionResult(prop);
                if (nPropRetVal != ACTIONRESULT.SUCCESS)
                {
                    nRetVal = nPropRetVal;
                }
                nProgressIndex++;
            }
            // This second pass over the whole list calls TransferNXExtendedZoneStatus for each
            // property with that procedure name.
            if (bTransferNXExtendedZoneStatus)
            {
                foreach (IProcedureDeviceProperty prop in job.ControlPanelDataMap.ProcedureMappedProperties)
                {
                    if (prop.ProcName == "TransferNXExtendedZoneStatus")
                    {
                        TransferNXExtendedZoneStatus(prop);
                        nPropRetVal = CheckProcedurePropActionResult(prop);
                        if (nPropRetVal != ACTIONRESULT.SUCCESS)
                        {
                            nRetVal = nPropRetVal;
                        }
                    }
                }
            }
            if (bArmDisarmPending)
            {
                for (int nCMDIndex = 0; nCMDIndex < lTransferCMDArmDisarmCMDIndices.Count; nCMDIndex++)
                {
                    // Every queued command runs even if an earlier one failed; each result is
                    // checked.
                    CallTransferProcedure((IProcedureDeviceProperty)job.ControlPanelDataMap.ProcedureMappedProperties[lTransferCMDArmDisarmCMDIndices[nCMDIndex]]);
                    // The property is looked up again by its saved index so that its action result
                    // is read from the same list entry that was just sent.
                    nPropRetVal = CheckProcedurePropActionResult((IProcedureDeviceProperty)job.ControlPanelDataMap.ProcedureMappedProperties[lTransferCMDArmDisarmCMDIndices[nCMDIndex]]);
                    if (nPropRetVal != ACTIONRESULT.SUCCESS)
                    {
                        nRetVal = nPropRetVal;
                        LogManager.Write(LogLevel.ERROR, string.Format("CTaltaTec.OptimizeMemory(): Arm/disarm command failed with result {0}", nPropRetVal));
                    }
                    // We do not break if something goes wrong but we log it in the log.
                }
                if (nPropRetVal != ACTIONRESULT.SUCCESS)
                {
                    nRetVal = nPropRetVal;
                }
                                
                // The partition status pass runs only when at least one arm/disarm command was
                // queued, and only after all of those commands have run.
                foreach (IProcedureDeviceProperty prop in job.ControlPanelDataMap.ProcedureMappedProperties)
                {
                    if (prop.ProcName == "TransferNXExtendedPartitionStatus")
                    {
                        TransferNXExtendedPartitionStatus(prop);
                        nPropRetVal = CheckProcedurePropActionResult(prop);
                        if (nPropRetVal != ACTIONRESULT.SUCCESS)
                        {
                            nRetVal = nPropRetVal;
                        }
                    }
                }
            }
            // The cached partition, zone and system status lists are cleared before a normal
            // return.
            m_PartStatusList = null;
            m_ZoneStatusList = null;
            m_SystemStatusInfo = null;
            return nRetVal;
        }

        /// <summary>
        /// Reads the block's memory range from the panel and then writes the block back, returning
        /// the last call's result. Values of 1 or more count as success; the write is attempted
        /// only after a successful read, so a failed read returns its own result.
        /// </summary>
        protected int ReadModifyWriteMemory(IMemoryBlockAction memoryBlockAction)
        {
            int nRetVal = 0;

            // ByteAddress is printed in hex padded to at least four digits, for example 0x00A0.
            System.Diagnostics.Trace.WriteLine(string.Format("CTaltaTec ReadModifyWriteMemory() Starting: [ByteAddress = 0x{0}][size = {1} BYTES] : {2} ",
                    memoryBlockAction.Address.ByteAddress.ToString("X4"), memoryBlockAction.Count, memoryBlockAction.ToString()));

            nRetVal = ReadMemory(memoryBlockAction);
            if (nRetVal >= 1)
            {
                nRetVal = WriteMemory(memoryBlockAction);
            }
            if (nRetVal >= 1)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("CTaltaTec ReadModifyWriteMemory SUCCEEDED : [ByteAddress = 0x{0}][size = {1} BYTES] : {2} ",
                    memoryBlockAction.Address.ByteAddress.ToString("X4"), memoryBlockAction.Count, memoryBlockAction.ToString()));
            }
            else
            {
                System.Diagnostics.Trace.WriteLine(string.Format("CTaltaTec ReadModifyWriteMemory FAILED : [ByteAddress = 0x{0}][size = {1} BYTES]",
                    memoryBlockAction.Address.ByteAddress.ToString("X4"), memoryBlockAction.Count));
            }
            return nRetVal;
        }

    }
}
