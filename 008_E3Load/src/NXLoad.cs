/*
 * Extends E3Load with submodule handling for panel jobs. GetJob runs the base load, then appends
 * the descendant property details E3TransServer returns for each detail whose id ends in 5490 and
 * holds a non-empty string. SavePanelData turns .5490 details into submodule add or delete calls
 * before handing the job to the base save. SaveJobDetails converts details into
 * ChangePanelProperty entries written by two ChangePanel calls, using GetModuleTypeID for
 * module-section ids. The jobs field is cleared by SavePanelData and read by CreateSubModuleJob.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BridaFen.Enterprise.Downloader.Server;
using BridaFen.Enterprise.Downloader.Panels;
using RemotingJobServer;
using System.Data;
using CommonTools;

namespace E3Load
{
    public class NXLoad : E3Load
    {
        // JobOperation list for submodule add and delete
        BridaFen.Enterprise.Downloader.Server.JobOperation[] jobs;

        public NXLoad()
        {
        }

        /// <summary>
        /// Adds nothing to the base call-in lookup; all arguments and results pass straight
        /// through.
        /// </summary>
        public override void GetCallinJob(string scConnect, string scPanelAccount, string scExtFieldValue,
int lFolderID, int lJobTypeID, int lExistingAcctJobTypeID, int lNewPanelTemplateID, string scPanelVersion,
string serialNumber, out int plJobID, object[] pvPanelType, ref JobData pvData)
        {
            base.GetCallinJob(scConnect, scPanelAccount, scExtFieldValue, lFolderID, lJobTypeID, lExistingAcctJobTypeID, 
                lNewPanelTemplateID, scPanelVersion, serialNumber, out plJobID, pvPanelType, ref pvData);
        }

        protected override void GetJob(string scConnect, int lJobPKID, int lJobOptionType, ref JobData job)
        {
            // The base load must run first, because the detail count captured next marks where the
            // original details end in the merged array.
            base.GetJob(scConnect, lJobPKID, lJobOptionType, ref job);


            int mainJobDetailsCount = job.Details.Length;

            E3TransServer trans = new E3TransServer();

            int cnt = 0, sub_cnt = 0;

            DataSet ds;
            DataTable dt;

            string propertyID;

            JobDetail[] moreDetails = null;

            int loadbrandid = (int)job.Settings[12];


                // Only the original details are scanned, so descendants added here are not
                // themselves expanded.
                for (int idx = 0; idx < mainJobDetailsCount; idx++ )
                {
                    // Matches ids ending in 5490, with no dot required, whose value is a non-empty
                    // string; that string is the property id passed to GetAllSubModDescendentIDs.
                    if (job.Details[idx].id != null && job.Details[idx].id.EndsWith("5490") && job.Details[idx].value is string &&
                        ((string)job.Details[idx].value) != null && ((string)job.Details[idx].value) != "")
                    {
                        propertyID = (string)job.Details[idx].value;
                        ds = trans.GetAllSubModDescendentIDs(scConnect, propertyID);
                        // Table 0 is skipped here and in the copy loop below. Rows of tables 1
                        // onward count toward sub_cnt, which keeps growing across matched details.
                        for (int i = 1; i < ds.Tables.Count; i++)
                            sub_cnt += ds.Tables[i].Rows.Count;
                        // moreDetails is regrown to the running total, and earlier entries are
                        // copied to its front so detailCounter resumes after them. Example: a
                        // first match adding 2 rows and a second adding 3 give sizes 2 then 5,
                        // with the new rows in slots 2 to 4.
                        JobDetail[] previousDetails = moreDetails;
                        moreDetails = new JobDetail[sub_cnt];
                        int detailCounter = 0;
                        if (previousDetails != null)
                        {
                            previousDetails.CopyTo(moreDetails, 0);
                            detailCounter = previousDetails.Length;
                        }

                        for (int i = 1; i < ds.Tables.Count; i++)
                        {
                            dt = ds.Tables[i];

                            if (dt.Rows.Count > 0)
                            {
                                for (int j = 0; j < dt.Rows.Count; j++)
                                {
                                    moreDetails[detailCounter] = new JobDetail();
                                    // Columns are read by position: 1 is the property id, 2 the
                                    // action (it must be a boxed int or the cast throws), and 3
                                    // the value; column 0 is not used.
                                    moreDetails[detailCounter].id = dt.Rows[j][1].ToString();
                                    moreDetails[detailCounter].action = (int)dt.Rows[j][2];
                                    moreDetails[detailCounter].value = dt.Rows[j][3];

                                    detailCounter++;
                                }
                            }
                        }

                    }

                }

                // Example: 4 original details and 3 descendants give cnt 7, with originals in
                // slots 0 to 3 and descendants in slots 4 to 6. Every slot gets a new JobDetail
                // with copied fields.
                cnt = sub_cnt + mainJobDetailsCount;
                JobDetail[] totalDetails = new JobDetail[cnt];
                for (int i = 0; i < mainJobDetailsCount; i++)
                {
                    totalDetails[i] = new JobDetail();
                    totalDetails[i].id = job.Details[i].id;
                    totalDetails[i].action = job.Details[i].action;
                    totalDetails[i].value = job.Details[i].value;

                }
                for (int i = mainJobDetailsCount; i < cnt; i++)
                {
                    totalDetails[i] = new JobDetail();
                    totalDetails[i].id = moreDetails[i - mainJobDetailsCount].id;
                    totalDetails[i].action = moreDetails[i - mainJobDetailsCount].action;
                    totalDetails[i].value = moreDetails[i - mainJobDetailsCount].value;

                }

                // Replacing job.Details last means the caller sees the originals followed by all
                // descendant details.
                job.Details = totalDetails;

        }

        public override void SavePanelData(ref JobData varJobData)
        {

            object[] settings = null;
            settings = varJobData.Settings;
            string scConnect = "";
            bool subModuleAdd = false;
            int baseModuleID = 0;

            ArrayList uploadQueue = new ArrayList();

            jobs = null;

            JobOperation panelSendJob = new JobOperation(JobOptionType.JobOptionType_PanelSendData);

            panelSendJob.AddParameter(settings[12]);									// PanelID
            panelSendJob.AddParameter(2);										// AcctgCode
            panelSendJob.AddParameter(1);									// PanelTypeID
            panelSendJob.AddParameter(settings[20]);											// PanelTypeName
            panelSendJob.AddParameter(settings[21]);									// TemplateName
            panelSendJob.AddParameter(settings[22]);										// Version 

            panelSendJob.AddParameter(DateTime.Now);										// IssuedDate 

            panelSendJob.AddParameter("JOBSVR1");											// JobServerName

            panelSendJob.AddParameter("COMMSVR3");

            // remote updates
            DateTime now = System.DateTime.Now;
            TimeSpan timeout;
            // TimeSpan takes days, hours, minutes and seconds, so this is 10 minutes and
            // LastActiveDate is now minus 10 minutes.
            timeout = new TimeSpan(0, 0, 10, 0);
            DateTime lastActiveDate = now.Subtract(timeout);
            panelSendJob.AddParameter(lastActiveDate);											// LastActiveDate
            // One day, so ExpireDate is 24 hours after now.
            timeout = new TimeSpan(1, 0, 0, 0);

            DateTime expireDate = now.Add(timeout);
            panelSendJob.AddParameter(expireDate);											// ExpireDate


            panelSendJob.AddParameter(settings[8]);												// CallerName
            panelSendJob.AddParameter(settings[11]);										// CallerPassword

            panelSendJob.AddParameter(null);													// CallerInfo
            panelSendJob.AddParameter(0);													// CallerType

            panelSendJob.AddParameter(settings[32]);										// KeyGenMethod


            panelSendJob.AddParameter(null);													// ApplyDate
            panelSendJob.AddParameter(null);													// Description

            panelSendJob.AddParameter(1);
            panelSendJob.AddParameter(settings[35]);														// ModifiedByID
            // This is an unboxing cast: settings[36] must hold a boxed byte, otherwise
            // InvalidCastException is thrown here, outside the per-detail try.
            panelSendJob.AddParameter((byte)(settings[36]));														// GroupPanelswapLimit
            panelSendJob.AddParameter(0);													// ProvisionSpec

            panelSendJob.AddParameter(0);													// AesKey

            scConnect = Convert.ToString(settings[0]);
            // baseModuleID stays 0 unless settings[12] is a boxed int; it is the module id passed
            // to SubModuleDelete and SetSubModule.
            if (settings[12] is int)
            {
                baseModuleID = (int)settings[12];                              // modID
            }
            byte jobType = 0;
            if (settings[16] is System.Byte)
            {
                jobType = (byte)(settings[16]);
            }
            E3TransServer etrans = new E3TransServer();
            CPanelTypeInfo panelTypeInfo = new CPanelTypeInfo();

            string panelTypeID;
            string account;
            string panelID;
            string accountExt;
            panelTypeID = settings[1].ToString(); 
            account = settings[2].ToString();
            panelID = settings[12].ToString();
            accountExt = settings[5].ToString();

            panelTypeID = panelTypeID != null ? panelTypeID : ""; 
            account = account != null ? account : "";
            panelID = panelID != null ? panelID : "";
            accountExt = accountExt != null ? accountExt : "";

            System.Diagnostics.Trace.WriteLine(string.Format("****** {0}.SavePanelData() START ******", GetType().ToString()));
            System.Diagnostics.Trace.WriteLine(string.Format("****** PanelTypeID = '{0}' PanelID = '{1}' ******",
                panelTypeID, panelID));
            System.Diagnostics.Trace.WriteLine(string.Format("****** Account = '{0}' AccountExt = '{1}' ******",
                account, accountExt));

            int arraycnt = varJobData.Details.Length;
            for (int i = 0; i < arraycnt; i++) 
            {
                // Each detail has its own try, so a failure is traced, added to m_Errors, and the
                // loop moves on to the next detail.
                try
                {
                    // check for submodule
                    if (varJobData.Details[i].id.EndsWith(".5490"))
                    {
                        object valueReplacingType = varJobData.Details[i].value;
                        // Acts only on string values other than the literal "????", and only for
                        // details whose action equals PROPERTYACTION_GET.
                        if (valueReplacingType is string && (valueReplacingType as String) != "????" && varJobData.Details[i].action == PROPERTYACTION_GET)
                        {
                            object[] pvData = new object[7];
                            string propID = varJobData.Details[i].id;
                            int submodPId = -1;

                            // Reads the number inside the last parentheses: for
                            // panel15(30).xx(7).5490, start points after the last '(', the
                            // substring is "7", and submodPId becomes 7. An id that fails to parse
                            // is skipped by the continue below; parentheses that make Substring
                            // throw end in the catch.
                            int start = propID.LastIndexOf("(") + 1;
                            if (!int.TryParse(propID.Substring(start, propID.LastIndexOf(")") - start), out submodPId))
                            {
                                submodPId = -1;
                            }

                            if (submodPId == -1)
                                continue;

                            string subModuleIdString = (string)valueReplacingType;
                            if (subModuleIdString != null)
                            {
                                subModuleIdString = subModuleIdString.Trim();
                            }
                            
                            // A null, empty or all-whitespace value (after Trim) deletes the
                            // submodule at submodPId; any other value goes on to the add.
                            if (string.IsNullOrEmpty(subModuleIdString))
                            {
                                // delete sub module
                                etrans.SubModuleDelete(scConnect, baseModuleID, submodPId);
                            }
                            else
                            {
                                // change propID 
                                // before: panel15(30).xx(7).5490
                                // after:  panel15(30).xx(7).subModuleId
                                propID = propID.Substring(0, propID.Length - 4); // 4 = length of 5490
                                
                                propID += subModuleIdString;
                                // pvData slots for SetSubModule are: base module id, trimmed
                                // value, rewritten property id, two nulls, submodPId, false.
                                pvData[0] = baseModuleID;
                                pvData[1] = subModuleIdString;
                                pvData[2] = propID;
                                pvData[3] = null;
                                pvData[4] = null;
                                pvData[5] = submodPId;
                                pvData[6] = false;
                                System.Diagnostics.Trace.WriteLine(string.Format("****** Adding SubModule : Type = '{0}', ID = '{1}'",
                                    pvData[1], pvData[2]));

                                // The add is sent only when IsInteger accepts the trimmed value;
                                // otherwise nothing is written for this detail.
                                if (IsInteger(subModuleIdString))
                                {
                                    etrans.SetSubModule(scConnect, pvData);
                                    subModuleAdd = true;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                    m_Errors.Add(ex);
                }
            }
            // The base save runs after all submodule adds and deletes, and receives varJobData
            // with its details unchanged by the loop above.
            base.SavePanelData(ref varJobData);
            System.Diagnostics.Trace.WriteLine(string.Format("****** {0}.SavePanelData() END ******", GetType().ToString()));
        }

        public override void CreateSubModuleJob(string scConnect)
        {

            int lJobID = 0;
            if (jobs != null)
            {
                // we won't care about the return value
                // let's update database directly
                new E3TransServer().JobAdd(scConnect, jobs, ref lJobID);
            }
        }

        /// <summary>
        /// Builds one ChangePanelProperty per job detail, each typed Integer, and sends them all in
        /// one ChangePanel call. Ids inside a .5480( section that contain ).5490, ).5495 or ).5500
        /// also get a String-typed copy collected for a second call. Other .5480( ids get a module
        /// type from GetModuleTypeID.
        /// </summary>
        protected override void SaveJobDetails(string scConnect, int lPanelPKID, JobDetail[] varJobDetails)
        {
            ChangePanelProperty[] newJobDetails = new ChangePanelProperty[0];
            List<ChangePanelProperty> newPanelDetails = new List<ChangePanelProperty>();

            newJobDetails = new ChangePanelProperty[varJobDetails.Length];
            for (int i = 0; i < newJobDetails.Length; i++)
            {
                newJobDetails[i].PropertyID = varJobDetails[i].id;
                newJobDetails[i].Value = varJobDetails[i].value;

                // IndexOf > 0 requires the marker to sit past position 0, so an id beginning with
                // .5480( is treated as outside a section.
                if (newJobDetails[i].PropertyID.IndexOf(".5480(", 0) > 0)
                {

                    if (newJobDetails[i].PropertyID.IndexOf(").5490", 0) > 0 ||
                        newJobDetails[i].PropertyID.IndexOf(").5495", 0) > 0 ||
                        newJobDetails[i].PropertyID.IndexOf(").5500", 0) > 0) // submodule id or altered subprop changed
                    {
                        newJobDetails[i].PropertyType = PanelDataType.PanelDataType_Integer;
                        newPanelDetails.Add(new ChangePanelProperty(newJobDetails[i].PropertyID, PanelDataType.PanelDataType_String, newJobDetails[i].Value));
                    }
                    else
                    {
                        newJobDetails[i].ModuleTypeID = GetModuleTypeID(newJobDetails[i].PropertyID);
                        newJobDetails[i].PropertyType = PanelDataType.PanelDataType_Integer;
                    }
                }
                else
                {
                    newJobDetails[i].PropertyType = PanelDataType.PanelDataType_Integer;
                }

            }

            PanelOptionType lOptionType = PanelOptionType.GENItemType_Common;


            // The full Integer-typed list is written first and the String-typed submodule entries
            // second, so those properties are sent twice, with the String version last.
            E3TransServer trans = new E3TransServer();
            // update job details
            trans.ChangePanel(scConnect, lOptionType, lPanelPKID, newJobDetails);


            // submodule sections
            // add and delete sections
            trans.ChangePanel(scConnect, PanelOptionType.GENItemType_Common, lPanelPKID, newPanelDetails);


        }


        /// <summary>
        /// Returns the segment between the first two dots after .5480(. It returns an empty string
        /// when there is no such section, no dot follows, or the segment is 5490, 5495 or 5500.
        /// </summary>
        private string GetModuleTypeID(string propID)
        {
            int startIdx = 0, dotBeforeType = 0, typeEnd = 0;
            string moduleTypeStr = "";

            startIdx = propID.IndexOf(".5480(");
            if (startIdx > 0)
            {
                dotBeforeType = propID.IndexOf(".", startIdx + 1);
                // When no second dot exists typeEnd is -1, and the segment then runs to the end of
                // the id.
                typeEnd = propID.IndexOf(".", dotBeforeType + 1);

                // no further dot found
                if (typeEnd < 1)
                    typeEnd = propID.Length;

                if (dotBeforeType > 0)
                {
                    // Example: for panel15(30).5480(2).17.4, dotBeforeType is the dot after (2)
                    // and typeEnd the dot after 17, so the result is "17";
                    // panel15(30).5480(2).5490 returns "".
                    moduleTypeStr = propID.Substring(dotBeforeType + 1, typeEnd - (dotBeforeType + 1));
                    // 5490 is for submodules and 5495 is for altered module properties so return empty string
                    if (moduleTypeStr == "5490" || moduleTypeStr == "5495" || moduleTypeStr == "5500")
                    {
                        return "";
                    }
                    else
                    {
                        return moduleTypeStr;
                    }
                }
            }
            return "";
        }


    }
}
