/*
 * Active jobs are read from the server's job summary into job objects, and jobs are added or
 * changed by sending the server an array of JobOperation entries: a header operation at index 0,
 * then one AddDetail entry per job detail. For panels where IsPDO2 is false, LeafDetails first
 * expands the job's details, and the array is sized from the expanded list. For IsPDO2 panels,
 * each detail is also turned into XML entries through InitXmlJobDetail and the recursive property
 * walkers, and that XML is compressed and appended to the header. CheckJobForAvailableCommServers
 * warns in a message box when no comm server user can take a job. All methods share DBConnect, the
 * lookup tables and m_ErrorClassObject, which logs any exception before a fallback value is
 * returned.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;

using CommonTools;
using CommonTools.Collections;

using EDUIWorkflowInterfaces;
using PDOManager;
using BridaFen;
using BridaFen.Enterprise.Downloader.Server;


using __UIError;
namespace __UIWorkFlow
{
	public partial class __UIWorkFlow : IPanelAccountWorkflow
	{

        #region ##### IWFJob Members #####

        /// <summary>
        /// Returns the number of jobs built from the first table of the summary result. An empty
        /// result gives an empty CJobs and 0. If an exception is thrown, it is logged and 0 is
        /// returned, so a failed search and an empty search return the same count.
        /// </summary>
        public int SearchActiveJobs(out IJobs jobs, ISearchCriteria srch)
		{
            // Left null until the search succeeds, so a failure inside SearchSummary leaves the
            // caller with null rather than an empty collection.
            jobs = null;
            IJob oJob = null;
            DataSet oData;
            try
            {
                oData = ServerTransServer.SearchSummary(DBConnect, SearchType.JobActive, srch.SearchIDs, srch.LookFor, srch.MaxRecords);
            
                jobs = new CJobs();
                
                if (IsValidDataSet(oData) && oData.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in oData.Tables[0].Rows)
                    {
                        oJob = new CJob();
                        oJob.Panel = new CPanel(null);
                        IJob curr = oJob;
                        curr.Panel.AccountNumber = Convert.ToString(row["Account"].ToString());
                        // The extension is looked up by the text of AccountExtID in the
                        // AccountExtensions table.
                        curr.Panel.AccountExtension = this.AccountExtensions[Convert.ToString(row["AccountExtID"]).ToString()];
                        curr.Panel.Type.ID = System.Convert.ToInt32(row["PanelTypeID"]);

                        // The type name comes from PanelDefinitions2 for IsPDO2 panels and from
                        // PanelDefinitions otherwise. Both are keyed by the type ID as text.
                        if (this.IsPDO2(oJob.Panel))
                            curr.Panel.Type.Name = PanelDefinitions2[curr.Panel.Type.ID.ToString()].Name;
                        else
                            curr.Panel.Type.Name = PanelDefinitions[curr.Panel.Type.ID.ToString()].Name;

						curr.ID = System.Convert.ToInt32(row["PKID"]);
						curr.TypeID = System.Convert.ToInt32(row["JobTypeID"]);
                        // A status ID missing from JobStatuses gets a new lookup whose name is the
                        // ID itself. For example, an unlisted 7 becomes (7, "7").
                        if (this.JobStatuses.ContainsKey(System.Convert.ToInt32(row["JobStatusID"]).ToString()))
                            curr.Status = this.JobStatuses[Convert.ToInt32(row["JobStatusID"]).ToString()];
                        else
                            curr.Status = new CLookupString(System.Convert.ToInt32(row["JobStatusID"]), row["JobStatusID"].ToString());
						// This is a direct cast, so the column must hold a DateTime. Any other
						// value throws, which ends the whole search in the catch block.
						curr.StartTime = (DateTime) row["JobStartTime"];
                        // A DBNull column is not a string, so a job with no comm server name shows
                        // "Not Available".
                        if (row["JobCommName"] is System.String)
                            curr.CommServerName = Convert.ToString(row["JobCommName"]);
                        else
                            curr.CommServerName = "Not Available";
                        // Progress is read only for IsPDO2 panels and is left unset for the
                        // others.
                        if (this.IsPDO2(curr.Panel))
                        {
                            curr.Progress = Convert.ToInt32(row["Progress"]);
                        }
                        curr.Owner = Convert.ToString(row["JobOwner"].ToString());
                        // Summary rows carry no detail data, so both the panel details and the job
                        // details are cleared.
                        curr.Panel.ClearDetails();
                        curr.Details = (IJobDetails)null;
                        jobs.Add(oJob);
                        oJob = null; // dereference it since it has been added to the collection
                    }
                }

                return jobs.Count;
            }
            catch (Exception ex)
            {
                //UPDATE LAST ERROR PROPERTY
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, ErrorStatus.NOTDEFINED,
                ErrorSkip.DataAndIdentity, DisplayButtons.OK, MessageBoxType.Critical, DefaultButton.First,
                MessageAlignment.CenterJustified);
                
                return 0;
            }
        }
        /// <summary>
        /// A job's job or comm server name as it is stored: "Not available", which the job readers
        /// show for a job that names no server and the job dialogs give a new job, is stored as none.
        /// </summary>
        private static object JobServerName(string name)
        {
            // The comparison ignores case, so any casing of the localized "not available" text is
            // stored as DBNull instead of as a name.
            if (string.Equals(name, EDUIRes.ResourceStrings.LoadString("MSG_NOT_AVAILABLE"), StringComparison.OrdinalIgnoreCase))
                return System.DBNull.Value;
            return name;
        }

        /// <summary>
        /// Returns the new job ID when JobAdd returns a positive value, and -1 otherwise. An
        /// exception inside the try is logged and gives 0.
        /// </summary>
        public int AddJob(IJob oJob)
        {
            //ADD A JOB TO THE JOB TABLE AND ADD REFERENCE ID TO PASSED IN PARAMATER
            // RETURN JOB ID IF SUCCESSFUL OR -1 OTHERWISE

            DBNull dbNull = System.DBNull.Value;
            // The new instance is replaced at once by the cast. The cast sits outside the try, so
            // if it fails, the exception goes to the caller and is not logged.
            CPanelSecurity panelSecurity = new CPanelSecurity();
            panelSecurity = (CPanelSecurity)oJob.PanelSecurity;
            try
            {
                JobOperation[] jobops = null;
                // IsPDO2 panels use an AddEx header and keep their details as given. Other panels
                // use an Add header after LeafDetails has expanded their details. Either way, the
                // array holds one header plus one slot per detail; for example, 3 details give 4
                // operations.
                if (this.IsPDO2(oJob.Panel))
                {
                    if (oJob.Details.Count > 0)
                    {
                        jobops = new JobOperation[oJob.Details.Count + 1];
                        jobops[0] = new JobOperation(JobOptionType.AddEx);
                    }
                    else
                    {
                        jobops = new JobOperation[1];
                        jobops[0] = new JobOperation(JobOptionType.AddEx);
                    }
                }
                else
                {
                    oJob.Details = this.LeafDetails(oJob.Panel, oJob.Details);
                    if (oJob.Details.Count > 0)
                    {
                        jobops = new JobOperation[oJob.Details.Count + 1];
                        jobops[0] = new JobOperation(JobOptionType.Add);
                    }
                    else
                    {
                        jobops = new JobOperation[1];
                        jobops[0] = new JobOperation(JobOptionType.Add);
                    }
                }
                // Header parameters are appended by position, so their order is the contract.
                // ChangeJob builds a differently ordered list that begins with the job ID.
                jobops[0].AddParameter(oJob.Panel.ID);
                jobops[0].AddParameter(oJob.HowToCallID);
                jobops[0].AddParameter(oJob.TypeID);
                jobops[0].AddParameter(oJob.AllowEarlyCallin);
                jobops[0].AddParameter(oJob.StayOnLine);
                jobops[0].AddParameter(oJob.DoHangupRedial);
                jobops[0].AddParameter(oJob.LastPanelContactDate);
                jobops[0].AddParameter(JobServerName(oJob.JOBServerName));
                jobops[0].AddParameter(JobServerName(oJob.CommServerName));
                jobops[0].AddParameter(oJob.StartTime);
				jobops[0].AddParameter(oJob.StopTime);
                jobops[0].AddParameter(oJob.PanelPhone);
                jobops[0].AddParameter(oJob.Status.ID);

                // A null, empty or whitespace-only new account number is sent as DBNull.
                if ((panelSecurity.NewAccountNumber == null) || (string.IsNullOrEmpty(panelSecurity.NewAccountNumber.Trim())))
                    jobops[0].AddParameter(dbNull);
				else
					jobops[0].AddParameter(panelSecurity.NewAccountNumber);

                // A negative extension ID is sent as DBNull. Otherwise the extension number, not
                // the ID, is sent.
                if (panelSecurity.NewAccountExtensionID.ToString() == null ||
                    panelSecurity.NewAccountExtensionID  < 0)
                    jobops[0].AddParameter(dbNull);
                else
					jobops[0].AddParameter(panelSecurity.NewAccountExtensionNumber);

                jobops[0].AddParameter(oJob.Owner);
                // A null downloader code or dealer code is sent as DBNull.
                if (panelSecurity.DownloaderCode == null)
                    jobops[0].AddParameter(dbNull);
                else
                    jobops[0].AddParameter(panelSecurity.DownloaderCode);
                if (panelSecurity.DealerCode == null)
                    jobops[0].AddParameter(dbNull);
                else
                    jobops[0].AddParameter(panelSecurity.DealerCode);
                jobops[0].AddParameter(oJob.UseUnassignedCommChannel);
                jobops[0].AddParameter(oJob.SetCurrentTime);
                jobops[0].AddParameter(oJob.OEMState);
                jobops[0].AddParameter(oJob.TimeOffset);
                jobops[0].AddParameter(oJob.EnableDiffTracking);
                // Only IsPDO2 headers carry the downloader password, the dealer lock setting and,
                // when Details is not null, a compressed XML stream of the details as the last
                // parameter.
                if (this.IsPDO2(oJob.Panel))
                {
                    jobops[0].AddParameter(panelSecurity.DownloaderPassword);
                    jobops[0].AddParameter(oJob.DealerLockSetting);

                    MemoryStream oXmlResultStream = new MemoryStream();
                    if (oJob.Details != null)
                    {
                        CXmlJobDetails _oXmlJobDetails = new CXmlJobDetails();
                        foreach (IJobDetail oDetail in oJob.Details)
                        {
                            // Each detail's property is looked up in PanelDetails2. Complex
                            // properties are walked recursively and arrays are handed to
                            // SetArrayedPropertiesRecursive. A simple property adds one entry
                            // holding its current value, with an empty RestrictionType here,
                            // whereas ChangeJob fills in the value's type name.
                            if (oJob.Panel.PanelDetails2[oDetail.PropertyID].IsComplex)
                            {
                                SetComplexPropertiesRecursive(oJob.Panel.PanelDetails2[oDetail.PropertyID].Children, ref _oXmlJobDetails, oDetail, oJob.ID);
                            }
                            else if (oJob.Panel.PanelDetails2[oDetail.PropertyID].IsArray)
                            {
                                CXmlJobDetail _oXmlJobDetail = this.InitXmlJobDetail(oDetail);
                                _oXmlJobDetail.JobID = oJob.ID;
                                SetArrayedPropertiesRecursive(oJob.Panel.PanelDetails2[oDetail.PropertyID].Children, ref _oXmlJobDetails, oDetail, oJob.ID);
                            }
                            else if (oJob.Panel.PanelDetails2[oDetail.PropertyID].IsSimple)
                            {
                                CXmlJobDetail _oXmlJobDetail = this.InitXmlJobDetail(oDetail);
                                _oXmlJobDetail.JobID = oJob.ID;
                                _oXmlJobDetail.PropertyValue = oJob.Panel.PanelDetails2[oDetail.PropertyID].Value;
                                _oXmlJobDetail.RestrictionType = "";
                                _oXmlJobDetails.Add(_oXmlJobDetail);
                            }
                        }
                        // The stream is rewound after saving so that compression reads the XML
                        // from its start. The variable then refers to the compressed stream.
                        _oXmlJobDetails.GetXmlJobDetailsDocument().Save(oXmlResultStream);
                        oXmlResultStream.Seek(0, SeekOrigin.Begin);
                        oXmlResultStream = ZipHelper.Compress(oXmlResultStream);
                        jobops[0].AddParameter(oXmlResultStream);
                    }
                }
                // Detail slots start at index 1, after the header. Each one carries the property
                // ID, the action as an int, the submodule flag and the descendant ID as text. No
                // job ID is sent here, unlike in ChangeJob.
                if (oJob.Details.Count > 0)
                {
                    for (int i = 0; i <= oJob.Details.Count - 1; i++)
                    {
                        jobops[i + 1] = new JobOperation(JobOptionType.AddDetail);
                        jobops[i + 1].AddParameter(oJob.Details[i].PropertyID);
                        jobops[i + 1].AddParameter(System.Convert.ToInt32(oJob.Details[i].PropertyAction));
                        jobops[i + 1].AddParameter(System.Convert.ToBoolean(oJob.Details[i].IsSubModule));
                        jobops[i + 1].AddParameter(System.Convert.ToString(oJob.Details[i].SubModDescendentID));
                    }
                }
                int nID = 0;
                int newTemplateID = 0;
                // The template ID returned through the ref parameter is not used by this method.
                nID = this.ServerE3TransServer.JobAdd(this.DBConnect, jobops, ref newTemplateID);
                if (nID > 0)
                    return (nID);
                return (-1);
            }
            catch (Exception ex)
            {
                //UPDATE LAST ERROR PROPERTY
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, ErrorStatus.NOTDEFINED,
                 ErrorSkip.DataAndIdentity, DisplayButtons.OK, MessageBoxType.Critical, DefaultButton.First,
                 MessageAlignment.CenterJustified);
                return 0;
            }
        }


        /// <summary>
        /// Only warns the user; it changes nothing and returns nothing. The job counts as covered
        /// when some comm server user, on a single row, matches the job. When
        /// UseUnassignedCommChannel is set, the user must be "AnyOne"; otherwise it must be the job
        /// owner, compared without case.
        /// </summary>
        public void CheckJobForAvailableCommServers(IJob oJob)
        {
            DataSet users = this.ServerTransServer.SetupGet(this.DBConnect, SetupType.Users, (object[])null);
            // iterate through them and see if this jobs owner has a communication type.
            bool bFound = false;

            // If the users table is missing or has no CommSvrUsers column, no match is possible.
            // The warning then follows, unless HowToCallID is 21.
            if (users != null && users.Tables.Count > 0 && users.Tables[0].Columns.Contains("CommSvrUsers"))
            {
                foreach (DataRow row in users.Tables[0].Rows)
                {
                    string[] sUsernames = new string[] { };

                    // Names are separated by semicolons, and empty entries are dropped. For
                    // example, "a;;b" gives "a" and "b".
                    if (!row.IsNull("CommSvrUsers"))
                        sUsernames = row["CommSvrUsers"].ToString().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                    // A missing or null comm server type leaves -1, which never matches the
                    // channel check below.
                    int channelType = -1;
                    if (row.Table.Columns.Contains("CommSvrTypeID") && !row.IsNull("CommSvrTypeID"))
                        channelType = Convert.ToInt32(row["CommSvrTypeID"]);

                    foreach (string user in sUsernames)
 					{
						if(oJob.UseUnassignedCommChannel)
						{	
							if(String.Compare(user, "AnyOne", true)==0)
							{
								// job owner is in the list
								bFound = true;
							}
						}
						else
						{	
							if(String.Compare(user, oJob.Owner, true)==0)
							{
								// job owner is in the list
								bFound = true;
							}
						}

                        // When HowToCallID ends in 2, its tens value must also equal the row's
                        // comm server type. For example, 32 needs type 3. This check can undo a
                        // name match, so the name and the type must both match on the same user.
                        if (oJob.HowToCallID % 10 == 2 &&
                            (oJob.HowToCallID / 10) != channelType)
                            bFound = false;

                        if (bFound)
                            break;
                    }

                    if (bFound)
                        break;
                }
            }

            if (!bFound)
            {
                // The resource key is built from the tens value; for example, HowToCallID 32 gives
                // "COMMSVRTYPE_3". For HowToCall.Download, the name is blanked in the message.
                string commServerType = "COMMSVRTYPE_" + (oJob.HowToCallID / 10);
                string strCommObject = EDUIRes.ResourceStrings.LoadEDUIDBString(commServerType);
                if (oJob.HowToCallID == HowToCall.Download)
                {
                    strCommObject = "";
                }

                // No warning is shown for HowToCallID 21, even though no user matched.
                if (oJob.HowToCallID == 21)
                {
                    return;
                }

                // The "no users" text is used for unassigned jobs. The per-user text, which also
                // gets the owner's name, is used otherwise.
                if (oJob.UseUnassignedCommChannel)
                {
                    System.Windows.Forms.MessageBox.Show(string.Format(EDUIRes.ResourceStrings.LoadString("MSG_JOB_WILL_NOT_PROCESS_NOUSERS"), strCommObject), EDUIRes.ResourceStrings.LoadString("MSG_JOB_WILL_NOT_PROCESS_TITILE"),
                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(string.Format(EDUIRes.ResourceStrings.LoadString("MSG_JOB_WILL_NOT_PROCESS_USER"), strCommObject, oJob.Owner), EDUIRes.ResourceStrings.LoadString("MSG_JOB_WILL_NOT_PROCESS_TITILE"),
                           System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
        }


        /// <summary>
        /// Returns true when JobChange reports zero or more rows, and false when it reports a
        /// negative count or an exception is logged. The operation array is built the same way as
        /// in AddJob, except for the parameter order and the job IDs.
        /// </summary>
        public bool ChangeJob(IJob oJob)
		{
			// CHANGE A JOB.
			// RETURN TRUE IF SUCCESSFUL FALSE OTHERWISE
			DBNull dbNull = System.DBNull.Value;
			CPanelSecurity panelSecurity = new CPanelSecurity();
            panelSecurity = (CPanelSecurity)oJob.PanelSecurity;
			try
			{
				JobOperation[] jobops = null;

				if (this.IsPDO2(oJob.Panel))
				{
					if (oJob.Details.Count > 0)
					{
						jobops = new JobOperation[oJob.Details.Count + 1];
						jobops[0] = new JobOperation(JobOptionType.AddEx);
					}
					else
					{
						jobops = new JobOperation[1];
						jobops[0] = new JobOperation(JobOptionType.AddEx);
					}
				}
				else
				{
					oJob.Details = this.LeafDetails(oJob.Panel, oJob.Details);
					if (oJob.Details.Count > 0)
					{
						jobops = new JobOperation[oJob.Details.Count + 1];
						jobops[0] = new JobOperation(JobOptionType.Add);
					}
					else
					{
						jobops = new JobOperation[1];
						jobops[0] = new JobOperation(JobOptionType.Add);
					}
				}

				// The job ID leads the header, followed by the contact date and the server names
				// before the call settings, unlike the order used in AddJob.
				jobops[0].AddParameter(oJob.ID);
				jobops[0].AddParameter(oJob.LastPanelContactDate);
				jobops[0].AddParameter(JobServerName(oJob.JOBServerName));
				jobops[0].AddParameter(JobServerName(oJob.CommServerName));
				jobops[0].AddParameter(oJob.HowToCallID);
				jobops[0].AddParameter(oJob.TypeID);
				jobops[0].AddParameter(oJob.AllowEarlyCallin);
				jobops[0].AddParameter(oJob.StayOnLine);
				jobops[0].AddParameter(oJob.DoHangupRedial);
				jobops[0].AddParameter(oJob.StartTime);
				jobops[0].AddParameter(oJob.StopTime);
                jobops[0].AddParameter(oJob.PanelPhone);
                jobops[0].AddParameter(oJob.Status.ID);

                if ((panelSecurity.NewAccountNumber == null) || (string.IsNullOrEmpty(panelSecurity.NewAccountNumber.Trim())))
                    jobops[0].AddParameter(dbNull);
				else
					jobops[0].AddParameter(panelSecurity.NewAccountNumber);

				if (panelSecurity.NewAccountExtensionID.ToString() == null ||
					panelSecurity.NewAccountExtensionID  < 0)
                    jobops[0].AddParameter(dbNull);
                else
					jobops[0].AddParameter(panelSecurity.NewAccountExtensionNumber);

                jobops[0].AddParameter(oJob.Owner);
				if (panelSecurity.DownloaderCode == null)
                    jobops[0].AddParameter(dbNull);
				else
					jobops[0].AddParameter(panelSecurity.DownloaderCode);
				if (panelSecurity.DealerCode == null)
                    jobops[0].AddParameter(dbNull);
                else
					jobops[0].AddParameter(panelSecurity.DealerCode);
				jobops[0].AddParameter(oJob.UseUnassignedCommChannel);
                jobops[0].AddParameter(oJob.SetCurrentTime);
                jobops[0].AddParameter(oJob.OEMState);
                jobops[0].AddParameter(oJob.TimeOffset);

                //NEW PARAMETERS
                jobops[0].AddParameter(oJob.EnableDiffTracking);

                if (this.IsPDO2(oJob.Panel))
                {
                    jobops[0].AddParameter(panelSecurity.DownloaderPassword);
                    jobops[0].AddParameter(oJob.DealerLockSetting);

                    MemoryStream oXmlResultStream = new MemoryStream();
                    if (oJob.Details != null)
                    {
                        CXmlJobDetails _oXmlJobDetails = new CXmlJobDetails();
                        foreach (IJobDetail oDetail in oJob.Details)
                        {
                            if (oJob.Panel.PanelDetails2[oDetail.PropertyID].IsComplex)
                            {
                                SetComplexPropertiesRecursive(oJob.Panel.PanelDetails2[oDetail.PropertyID].Children, ref _oXmlJobDetails, oDetail, oJob.ID);
                            }
                            else if (oJob.Panel.PanelDetails2[oDetail.PropertyID].IsArray)
                            {
                                CXmlJobDetail _oXmlJobDetail = this.InitXmlJobDetail(oDetail);
                                _oXmlJobDetail.JobID = oJob.ID;
                                SetArrayedPropertiesRecursive(oJob.Panel.PanelDetails2[oDetail.PropertyID].Children, ref _oXmlJobDetails, oDetail, oJob.ID);
                            }
                            else if (oJob.Panel.PanelDetails2[oDetail.PropertyID].IsSimple)
                            {
                                CXmlJobDetail _oXmlJobDetail = this.InitXmlJobDetail(oDetail);
                                _oXmlJobDetail.JobID = oJob.ID;
                                _oXmlJobDetail.PropertyValue = oJob.Panel.PanelDetails2[oDetail.PropertyID].Value;
                                // Unlike AddJob, a simple entry records the runtime type name of
                                // its value; for example, an int gives "System.Int32". A null
                                // value gives "".
                                if (oJob.Panel.PanelDetails2[oDetail.PropertyID].Value == null)
                                    _oXmlJobDetail.RestrictionType = "";
                                else
                                    _oXmlJobDetail.RestrictionType = oJob.Panel.PanelDetails2[oDetail.PropertyID].Value.GetType().ToString();
                                _oXmlJobDetails.Add(_oXmlJobDetail);
                            }
                        }
                        _oXmlJobDetails.GetXmlJobDetailsDocument().Save(oXmlResultStream);
                        oXmlResultStream.Seek(0, System.IO.SeekOrigin.Begin);
                        oXmlResultStream = ZipHelper.Compress(oXmlResultStream);
                        jobops[0].AddParameter(oXmlResultStream);
                    }
                }

                if (oJob.Details.Count > 0)
				{
					for (int i = 0; i <= oJob.Details.Count - 1; i++)
					{
						jobops[i + 1] = new JobOperation(JobOptionType.AddDetail);
						// Each detail operation starts with the job ID, because the job already
						// exists.
						jobops[i + 1].AddParameter(oJob.ID);
						jobops[i + 1].AddParameter(oJob.Details[i].PropertyID);
						jobops[i + 1].AddParameter(System.Convert.ToInt32(oJob.Details[i].PropertyAction));
                        jobops[i + 1].AddParameter(System.Convert.ToBoolean(oJob.Details[i].IsSubModule));
                        jobops[i + 1].AddParameter(System.Convert.ToString(oJob.Details[i].SubModDescendentID));
                    }
				}

                // The elapsed JobChange time is written to the trace output in seconds.
                DateTime start = DateTime.Now;
                int nRowsAffected = this.ServerE3TransServer.JobChange(DBConnect, jobops);
                System.Diagnostics.Trace.WriteLine("UIWorkflow.ChangeJob.E3TransServer.JobChange time: " + DateTime.Now.Subtract(start).TotalSeconds.ToString());
				// Zero rows affected still counts as success; only a negative count returns false.
				if (nRowsAffected >= 0)
					return true;
				return false;
			}
			catch (Exception ex)
			{
                //UPDATE LAST ERROR PROPERTY
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, ErrorStatus.NOTDEFINED,
                ErrorSkip.DataAndIdentity, DisplayButtons.OK, MessageBoxType.Critical, DefaultButton.First,
                MessageAlignment.CenterJustified);
                return false;
			}
        }
        /// <summary>
        /// Copies the action (as an int), the property ID and the submodule fields from the detail.
        /// JobID, PropertyValue and RestrictionType are left for the caller to set.
        /// </summary>
        public CXmlJobDetail InitXmlJobDetail(IJobDetail detail)
        {
            CXmlJobDetail oXmlJobDetail = new CXmlJobDetail();
            oXmlJobDetail.PropertyAction = Convert.ToInt32(detail.PropertyAction);
            oXmlJobDetail.PropertyID = detail.PropertyID;
            oXmlJobDetail.IsSubModule = detail.IsSubModule;
            oXmlJobDetail.SubModDescendentID = detail.SubModDescendentID;
            return oXmlJobDetail;
        }
        
        /// <summary>
        /// An old-model job's details as the job service takes them: a detail that names an object
        /// or group of the panel's definition (the job template editor saves a fully ticked object or
        /// group by its ID) stands for the properties of the object or of the group's members, which
        /// alone the device map holds, as a new-model detail is expanded into its leaves above.
        /// </summary>
        public IJobDetails LeafDetails(IPanel oPanel, IJobDetails jobDetails)
        {
            // If PanelInstance finds no definition for the panel type, the details are returned
            // unchanged.
            CPanelDetails panel = PanelInstance(oPanel.Type.ID.ToString());
            if (panel == null)
                return jobDetails;
            IJobDetails details = new CJobDetails();
            foreach (IJobDetail oDetail in jobDetails)
            {
                // The count is taken before matching so that the code can tell afterwards whether
                // this detail added anything.
                int count = details.Count;
                // The matching IDs are the detail's own ID plus, when it names an object group,
                // each member's full object ID with "()" removed.
                System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string> { oDetail.PropertyID };
                if (panel.Details.ObjectGroups.Contains(oDetail.PropertyID))
                    foreach (PanelDefinition.IObjectInstance member in panel.Details.ObjectGroups[oDetail.PropertyID].Members)
                        ids.Add(member.FullObjectID.Replace("()", ""));
                // A property matches an ID when its full ID equals it, continues it with "." or
                // continues it with "(". For example, "Zone" matches "Zone.Name" and
                // "Zone(1).Type" but not "ZoneList.X". There is no duplicate check, so overlapping
                // details can add the same property twice.
                foreach (PanelDefinition.IObjectInstance property in panel.Details.Properties)
                    if (ids.Exists(id => (property.FullObjectID + ".").StartsWith(id + ".") || property.FullObjectID.StartsWith(id + "(")))
                        details.Add(new CJobDetail(oDetail.JobID, property.FullObjectID, oDetail.PropertyAction));
                // A detail that matched no property is kept as it was, so nothing given is
                // dropped.
                if (details.Count == count)
                    details.Add(oDetail);
            }
            return details;
        }

        /// <summary>
        /// Walks the children depth first. Complex children recurse, and arrays are passed to
        /// SetArrayedPropertiesRecursive. Each leaf adds one entry that copies the action and
        /// submodule fields from the top detail but uses the leaf's own full ID and value.
        /// </summary>
        public void SetComplexPropertiesRecursive(PanelDefinition2.CObjectInstances children, ref CXmlJobDetails oJobDetails, IJobDetail detail, int JobID)
        {
            foreach (PanelDefinition2.CObjectInstance child in children)
            {
                if (child.IsComplex)
                {
                    SetComplexPropertiesRecursive(child.Children, ref oJobDetails, detail, JobID);
                }
                else if (child.IsArray)
                {
                    SetArrayedPropertiesRecursive(child.Children, ref oJobDetails, detail, JobID);
                }
                else
                {
                    try
                    {
                        CXmlJobDetail oXmlJobDetail = this.InitXmlJobDetail(detail);
                        oXmlJobDetail.JobID = JobID;
                        oXmlJobDetail.PropertyID = child.FullObjectID;
                        oXmlJobDetail.PropertyValue = child.Value;
                        // A null value is recorded as "System.String", and the property's declared
                        // DataType is written to the trace.
                        if (child.Value == null)
                        {
                            oXmlJobDetail.RestrictionType = "System.String";
                            Trace.WriteLine(string.Format("{0} Type of child value: {1}", child.FullObjectID.ToString(), child.DataType));
                        }
                        else
                            oXmlJobDetail.RestrictionType = child.Value.GetType().ToString();
                        oJobDetails.Add(oXmlJobDetail);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message);
                    }
                }
            }
        }

        #endregion
    }
}
