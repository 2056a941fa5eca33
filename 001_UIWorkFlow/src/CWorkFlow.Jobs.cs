/*
 * Reads and writes jobs, job histories, job security data, user preferences and job templates
 * through ServerE3TransServer, passing this.DBConnect on each call and mapping the returned
 * DataSet rows onto interface objects by column position. Writes go out as arrays of JobOperation
 * whose parameters are appended in a fixed order that the server reads by position. For PDO2
 * panels, GetJob unzips and parses an XML detail blob, and ChangeJobTemplate builds such a blob by
 * walking the panel's property tree with the two recursive helpers at the top. The query methods
 * catch exceptions, log them to the event log and return false or 0, while the delete, clean-up
 * and template methods let exceptions reach the caller.
 */
using CommonTools;
using EDUIWorkflowInterfaces;
using BridaFen.Enterprise.Downloader.Server;
using PanelDefinition2;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Xml;
namespace __UIWorkFlow
{
    public partial class __UIWorkFlow
    {
        #region IWFJobStuff
        /// <summary>
        /// Walks an array node of the panel property tree and appends one CXmlJobDetail to
        /// oJobDetails for each leaf beneath it, each tagged with JobID and started from the same
        /// template detail. Nested arrays recurse here and complex nodes go to
        /// SetComplexPropertiesRecursive, so a mixed tree is flattened to its leaves in child
        /// order.
        /// </summary>
        public void SetArrayedPropertiesRecursive(CObjectInstances children, ref CXmlJobDetails oJobDetails, IJobDetail detail, int JobID)
        {
            foreach (CObjectInstance arrayChild in children)
            {
                if (arrayChild.IsArray)
                {
                    SetArrayedPropertiesRecursive(arrayChild.Children, ref oJobDetails, detail, JobID);
                }
                else if (arrayChild.IsComplex)
                {
                    SetComplexPropertiesRecursive(arrayChild.Children, ref oJobDetails, detail, JobID);
                }
                else
                {
                    try
                    {
                        // A fresh detail is built for each leaf from the same IJobDetail, and only
                        // JobID, PropertyID, PropertyValue and RestrictionType are set per leaf
                        // below.
                        var xmljobdetail = InitXmlJobDetail(detail);
                        xmljobdetail.JobID = JobID;
                        // FullObjectID is used rather than the parent detail's PropertyID, so each
                        // array element is recorded under its own property key.
                        xmljobdetail.PropertyID = arrayChild.FullObjectID;
                        xmljobdetail.PropertyValue = arrayChild.Value;
                        // A null value has no runtime type to report, so it is recorded as a
                        // string type: a leaf holding the Int32 5 gets "System.Int32", and a leaf
                        // holding null gets "System.String".
                        if (arrayChild.Value == null)
                        {
                            xmljobdetail.RestrictionType = "System.String";
                        }
                        else
                        {
                            xmljobdetail.RestrictionType = arrayChild.Value.GetType().ToString();
                        }
                        oJobDetails.Add(xmljobdetail);
                    }
                    catch (Exception e)
                    {
                        // Only the message is traced, and because the catch sits inside the loop,
                        // the leaf's siblings are still added.
                        Trace.WriteLine(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Sets Security.Downloadable to cs on every leaf under children. Array and complex nodes
        /// are only descended into, so their own Security is not changed.
        /// </summary>
        public void SetDownloadableProperties(CObjectInstances children, COMPONENT_SCOPE cs)
        {
            foreach (CObjectInstance arrayChild in children)
            {
                if (arrayChild.IsArray)
                {
                    SetDownloadableProperties(arrayChild.Children, cs);
                }
                else if (arrayChild.IsComplex)
                {
                    SetDownloadableProperties(arrayChild.Children, cs);
                }
                else
                {
                    try
                    {
                        // A failure on one leaf is traced and the walk carries on with the next
                        // child.
                        arrayChild.Security.Downloadable = cs;
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Sends one JobEditULS operation with five positional parameters: job ID, status ID,
        /// progress, then two database nulls for the last two slots. Any result of zero or more
        /// counts as success, unlike DeleteJob, which needs a result above zero. An exception is
        /// logged and gives false.
        /// </summary>
        public bool ChangeJobStatus(IJob oJob)
        {
            // DBNull.Value is passed instead of a plain null so that the two trailing parameters
            // carry a database null.
            object lNull = DBNull.Value;
            try
            {
                var operations = new[] { new JobOperation(JobOptionType.JobEditULS) };
                operations[0].AddParameter(oJob.ID);
                operations[0].AddParameter(oJob.Status.ID);
                operations[0].AddParameter(oJob.Progress);
                operations[0].AddParameter(lNull);
                operations[0].AddParameter(lNull);
                if (this.ServerE3TransServer.JobChange(this.DBConnect, operations) >= 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception exc)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", exc.TargetSite.Name, exc);
                return false;
            }
        }

        /// <summary>
        /// Any non-negative result from the server for the job's ID counts as a successful cancel,
        /// and an exception is logged and gives false.
        /// </summary>
        public bool CancelBatchJob(IJob oJob)
        {
            try
            {
                if (ServerE3TransServer.CancelBatchJob(this.DBConnect, oJob.ID) >= 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception exc)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", exc.TargetSite.Name, exc);
                return false;
            }
        }

        /// <summary>
        /// There is no exception handling here, so server errors reach the caller. The method
        /// returns true only when the server result is greater than zero.
        /// </summary>
        public bool DeleteJob(int lJobPKID)
        {
            return this.ServerE3TransServer.JobDelete(this.DBConnect, JobOptionType.Job, lJobPKID) > 0;
        }

        /// <summary>
        /// Fills the passed job in place. Row 0 of table 0 holds the job columns, read by position,
        /// and any further tables hold detail rows. For PDO2 panels the XML detail blob is also
        /// parsed, and finally the panel is reloaded through GetPanel when its details are missing.
        /// Returns false when no job row comes back or when anything throws.
        /// </summary>
        public bool GetJob(IJob job)
        {
            try
            {
                DataSet data = null;
                data = ServerE3TransServer.JobGet(this.DBConnect, JobOptionType.JobDetail, JobOptionType.Job, job.ID);
                if (data != null && data.Tables.Count > 0 & data.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = null;
                    // Load job extension
                    dr = data.Tables[0].Rows[0];
                    // Columns are read by ordinal, so the column order of the JobGet result is
                    // binding: 0 ID, 1 type, 2 and 3 start and stop, 4 status, 5 owner, 6 panel
                    // ID, 7 folder, 8 to 11 flags, 12 last contact, then 13 to 19. Columns 2 and 3
                    // must hold dates, because the direct casts throw on DBNull.
                    job.ID = Convert.ToInt32(dr[0]);
                    job.TypeID = Convert.ToInt32(dr[1]);
                    job.StartTime = (DateTime)dr[2];
                    job.StopTime = (DateTime)dr[3];
                    // The status is looked up in JobStatuses by its string form, so a status of 3
                    // becomes the key "3". An unknown status gets a new CLookupString whose ID is
                    // that number and whose text is the same string, so column 4 must then be
                    // numeric.
                    if (JobStatuses.ContainsKey(Convert.ToString(dr[4])))
                    {
                        job.Status = (ILookupString)JobStatuses[(string)Convert.ToString(dr[4])];
                    }
                    else
                    {
                        job.Status = new CLookupString(Convert.ToInt32(dr[4]), dr[4].ToString());
                    }

                    job.Owner = Convert.ToString(dr[5].ToString());
                    // The folder is set only when column 7 holds a boxed int, so DBNull leaves it
                    // null. The ID is turned into its string form to index Folders, so 12 looks up
                    // "12".
                    if (dr[7] is int)
                    {
                        job.Folder = this.Folders[Convert.ToInt32(dr[7]).ToString()];
                    }
                    else
                    {
                        job.Folder = null;
                    }

                    job.AllowEarlyCallin = Convert.ToBoolean(dr[8]);
                    job.UseUnassignedCommChannel = Convert.ToBoolean(dr[9]);
                    job.StayOnLine = Convert.ToBoolean(dr[10]);
                    job.SetCurrentTime = Convert.ToBoolean(dr[11]);
                    // When column 12 is not a date, LastPanelContactDate keeps whatever value the
                    // job already held.
                    if (dr[12] is System.DateTime)
                    {
                        job.LastPanelContactDate = (System.DateTime)dr[12];
                    }
                    job.HowToCallID = Convert.ToInt32(dr[13]);
                    job.PanelPhone = (string)Convert.ToString(dr[14].ToString());
                    job.DoHangupRedial = Convert.ToInt32(dr[15]);
                    job.OEMState = Convert.ToInt32(dr[16]);
                    job.TimeOffset = Convert.ToInt32(dr[17]);
                    job.EnableDiffTracking = Convert.ToBoolean(dr[18]);
                    job.ReturnedValue = Convert.ToString(dr[19].ToString());
                    job.Details = null;

                    if (data.Tables.Count > 1)
                    {
                        // Every table after the first holds detail rows with ID, property string
                        // and action in columns 0 to 2. A property string that is already present
                        // is skipped, so a property listed twice keeps its first row.
                        for (int i = 1; i <= data.Tables.Count - 1; i++)
                        {
                            foreach (DataRow jobdr in data.Tables[i].Rows)
                            {
                                if (!job.Details.Contains(Convert.ToString(jobdr[1].ToString())))
                                {
                                    job.Details.Add(new CJobDetail(Convert.ToInt32(jobdr[0]), Convert.ToString(jobdr[1].ToString()), (PROPERTYACTION)Convert.ToInt32(jobdr[2])));
                                }
                            }
                        }
                    }


                    // For PDO2 panels the job's property values are also read from a zipped XML
                    // blob fetched by job ID. An empty blob, or one that decompresses to nothing,
                    // leaves those values untouched.
                    if (IsPDO2(job.Panel) == true)
                    {
                        //Parse Job Data
                        byte[] jobXML = ReturnJobDetailsBlob(this.DBConnect, job.ID);
                        if (jobXML.Length > 0)
                        {
                            using (MemoryStream instream = CommonTools.ZipHelper.Decompress(jobXML, 0, jobXML.Length))
                            {
                                XmlDocument iXMLDoc = new XmlDocument();
                                // XmlDocument.Load throws on an empty stream because there is no
                                // root element, so this length check skips that case.
                                if (instream.Length > 0)
                                {
                                    iXMLDoc.Load(instream);
                                    ParseJobDataProperties(iXMLDoc, ref job);
                                    // Dropping the reference and calling GC.Collect reclaims the
                                    // parsed document now rather than at the next collection.
                                    iXMLDoc = null;
                                    GC.Collect();
                                }
                            }
                        }
                    }
                    // A reload is needed when there is no panel at all, or when the details set
                    // that matches the panel's model is missing: PanelDetails2 for PDO2 panels and
                    // PanelDetails otherwise.
                    bool toRefresh = false;
                    if(job.Panel != null)
                    {
                        if (IsPDO2(job.Panel) == true)
                        {
                            if (job.Panel.PanelDetails2 == null)
                            {
                                toRefresh = true;
                            }
                        }
                        else
                        {
                            if (job.Panel.PanelDetails == null)
                            {
                                toRefresh = true;
                            }
                        }                         
                    }
                    else
                    {
                        toRefresh = true;
                    }
                    if (toRefresh == true )
                    {
                        // The panel keeps its type, by which GetPanel reads it in its model.
                        int panelTypeID = job.Panel != null ? job.Panel.Type.ID : 0;
                        // The type ID has to be read before the panel is replaced, and it falls
                        // back to 0 when there was no panel. The new panel's ID comes from column
                        // 6 of the job row, and GetPanel's result becomes this method's result.
                        job.Panel = new CPanel(null);
                        job.Panel.ID = Convert.ToInt32(dr[6]);
                        job.Panel.Type.ID = panelTypeID;
                        return this.GetPanel(job.Panel);
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (Exception exc)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", exc.TargetSite.Name, exc);
                return false;
            }

            // Reached when JobGet returns no tables or no job row.
            return false;
        }
        #endregion

        #region IWFJobHistory
        /// <summary>
        /// Returns true only when the server result is above zero. There is no exception handling,
        /// so errors reach the caller.
        /// </summary>
        public bool DeleteJobHistory(int lJobPKID)
        {
            return this.ServerE3TransServer.DeleteJobHistory(this.DBConnect, lJobPKID) > 0;
        }

        /// <summary>
        /// Returns the server's result unchanged and, like the delete methods, lets exceptions
        /// propagate.
        /// </summary>
        public int CleanOldJobHistories()
        {
            return this.ServerE3TransServer.CleanOldJobHistories(this.DBConnect);
        }

        /// <summary>
        /// Appends one CJobHistory per row for the panel, reading columns 0 to 8 by position,
        /// without clearing oJobHistories first. The return value is 0 whether rows were found,
        /// none were found, or an exception was logged, so callers must inspect the collection.
        /// Rows added before an exception stay in it.
        /// </summary>
        public int GetJobHistories(int lPanelID, IJobHistories oJobHistories)
        {
            IJobHistory jobHistory = null;
            try
            {
                DataSet dataHist = null;
                dataHist = ServerE3TransServer.JobGet(this.DBConnect, JobOptionType.History, lPanelID);
                if (dataHist != null && dataHist.Tables.Count > 0 & dataHist.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow histdr in dataHist.Tables[0].Rows)
                    {
                        // Load JobsHist extension
                        jobHistory = new CJobHistory();
                        jobHistory.PanelID = Convert.ToInt32(histdr[0]);
                        jobHistory.PKID = Convert.ToInt32(histdr[1]);
                        jobHistory.PanelTypeID = Convert.ToInt32(histdr[2]);
                        jobHistory.AccountExtID = Convert.ToInt32(histdr[3]);
                        jobHistory.Account = Convert.ToString(histdr[4].ToString());
                        // The job type is narrowed to a byte, so the column must hold 0 to 255.
                        // Otherwise Convert.ToByte throws and ends the loop.
                        jobHistory.JobTypeID = Convert.ToByte(histdr[5]);
                        jobHistory.StatusID = Convert.ToInt32(histdr[6]);
                        jobHistory.JobCommTime = Convert.ToString(histdr[7].ToString());
                        jobHistory.Owner = Convert.ToString(histdr[8].ToString());
                        oJobHistories.Add(jobHistory);
                        jobHistory = null;
                    }
                }
            }
            catch (Exception exc)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", exc.TargetSite.Name, exc);
            }

            return 0;
        }
        #endregion

        #region IWFUserPreferences
        /// <summary>
        /// m_Preferences is replaced with a new CPreference before the query, so a failed load
        /// leaves that new object rather than the earlier values. If several rows come back, each
        /// one writes into the same object and the last row wins. Returns true also when no rows
        /// are found.
        /// </summary>
        public bool LoadPreferences()
        {
            this.m_Preferences = new CPreference();
            try
            {
                DataSet data = null;
                data = ServerE3TransServer.GetPreferences(this.DBConnect);
                if (data != null && data.Tables.Count > 0 & data.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in data.Tables[0].Rows)
                    {
                        IPreferences pref = this.m_Preferences;
                        pref.DBVersion = Convert.ToString(dr[0]);
                        pref.HistorySpan = Convert.ToInt32(dr[1]);
                        // Columns 0 and 1 are required, but columns 2 to 4 are read only when the
                        // result set has them and they are not null. Shorter or partial rows
                        // therefore keep the values of the new CPreference.
                        if (dr.Table.Columns.Count > 2 && dr.IsNull(2) == false)
                        {
                            pref.LateToTest = Convert.ToBoolean(dr[2]);
                        }

                        if (dr.Table.Columns.Count > 3 && dr.IsNull(3) == false)
                        {
                            pref.CheckFireSensor = Convert.ToBoolean(dr[3]);
                        }

                        if (dr.Table.Columns.Count > 4 && dr.IsNull(4) == false)
                        {
                            pref.PhoneTestFrequency = Convert.ToInt32(dr[4]);
                        }
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", exc.TargetSite.Name, exc);
            }

            return false;
        }

        /// <summary>
        /// Sends four values as strings in a fixed order: HistorySpan, LateToTest, CheckFireSensor,
        /// PhoneTestFrequency. DBVersion is not sent. Booleans become "True" or "False" through
        /// ToString. The server's result is returned as it is, or -1 after any exception, which is
        /// not logged.
        /// </summary>
        public int ChangePreferences(IPreferences oPreference)
        {
            string[] propnames = null;
            propnames = new string[4];
            try
            {
                propnames[0] = oPreference.HistorySpan.ToString();
                propnames[1] = oPreference.LateToTest.ToString();
                propnames[2] = oPreference.CheckFireSensor.ToString();
                propnames[3] = oPreference.PhoneTestFrequency.ToString();
                return ServerE3TransServer.SetPreferences(this.DBConnect, propnames);
            }
            catch (Exception)
            {
            }

            return -1;
        }

        /// <summary>
        /// Queries the history record once for each job type from 0 to 5, six calls in all, and
        /// appends every row to oJobHistoriesData in that order. Always returns 0. An exception
        /// stops the remaining job types but keeps the rows already added.
        /// </summary>
        public int GetJobHistData(int iJobHistID, IJobHistoriesData oJobHistoriesData)
        {
            IJobHistoryData jobHistoryData = null;
            int jobTypeID = 0;
            try
            {
                DataSet histdata = null;
                for (jobTypeID = 0; jobTypeID <= 5; jobTypeID++)
                {
                    histdata = this.ServerE3TransServer.GetJobHistoryData(this.DBConnect, iJobHistID, jobTypeID);
                    if (histdata != null && histdata.Tables.Count > 0 & histdata.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow histdr in histdata.Tables[0].Rows)
                        {
                            jobHistoryData = new CHistoryData();
                            jobHistoryData.PKID = Convert.ToInt32(histdr[0]);
                            jobHistoryData.PropStringID = Convert.ToString(histdr[1].ToString());
                            jobHistoryData.PropName = Convert.ToString(histdr[2].ToString());
                            jobHistoryData.HistoryValue = histdr[3];
                            if (histdr[4] is int)
                            {
                                jobHistoryData.JobTypeID = Convert.ToInt32(histdr[4]);
                            }
                            // Rows with a null or empty property string are dropped, and JobTypeID
                            // above is set only when column 4 holds a boxed int.
                            if (!string.IsNullOrEmpty(jobHistoryData.PropStringID))
                            {
                                oJobHistoriesData.Add(jobHistoryData);
                            }
                            jobHistoryData = null;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", exc.TargetSite.Name, exc);
            }

            return 0;
        }

        /// <summary>
        /// Uses the same six passes over job types 0 to 5, filtered by panel and object ID. Column
        /// 0 is not read, so the fields start at column 1. Every row is kept, including rows with
        /// an empty property string, and the method returns 0 in every case.
        /// </summary>
        public int GetJobHistPropData(int lPanelID, string sObjectID, IJobHistPropertiesData oJobHistPropertiesData)
        {
            IJobHistPropData jobhistorpropdata = null;
            int eJobType = 0;
            try
            {
                for (eJobType = 0; eJobType <= 5; eJobType++)
                {
                    DataSet histdata = null;
                    histdata = ServerE3TransServer.GetJobHistPropData(this.DBConnect, lPanelID, sObjectID, eJobType);
                    if (histdata != null && histdata.Tables.Count > 0 & histdata.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow histdr in histdata.Tables[0].Rows)
                        {
                            jobhistorpropdata = new CJobHistPropertyData();
                            jobhistorpropdata.PKID = Convert.ToInt32(histdr[1]);
                            jobhistorpropdata.PropertyStringID = Convert.ToString(histdr[2].ToString());
                            jobhistorpropdata.PropName = Convert.ToString(histdr[3].ToString());
                            jobhistorpropdata.HistoryValue = histdr[4];
                            jobhistorpropdata.JobTypeID = Convert.ToInt32(histdr[5]);
                            jobhistorpropdata.JobCommTime = Convert.ToString(histdr[6].ToString());
                            oJobHistPropertiesData.Add(jobhistorpropdata);
                            jobhistorpropdata = null;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", exc.TargetSite.Name, exc);
            }

            return 0;
        }
        #endregion
        /// <summary>
        /// Builds one CJobSecurityData per row for the job and appends it to oJobSecuritiesData.
        /// Returns true also when no rows come back, and false only after a logged exception.
        /// </summary>
        public bool GetJobSecurityData(IJobSecuritiesData oJobSecuritiesData, int lJobID)
        {
            IJobSecurityData JobSecurityRet = null;
            DataSet data = null;
            try
            {
                data = ServerE3TransServer.GetJobSecurityData(this.DBConnect, lJobID);
                if (data != null && data.Tables.Count > 0 & data.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in data.Tables[0].Rows)
                    {
                        JobSecurityRet = new CJobSecurityData();
                        // Each of columns 1 to 8 is copied only when it is not DBNull, so missing
                        // values leave the matching properties as a new CJobSecurityData has them.
                        if (dr[1] != DBNull.Value)
                        {
                            JobSecurityRet.PropertyStringID = dr[1].ToString();
                        }
                        if (dr[2] != DBNull.Value)
                        {
                            JobSecurityRet.DataTypeID = Convert.ToInt32(dr[2]);
                        }
                        if (dr[3] != DBNull.Value)
                        {
                            JobSecurityRet.BoolValue = Convert.ToBoolean(dr[3]);
                        }
                        if (dr[4] != DBNull.Value)
                        {
                            JobSecurityRet.DateValue = Convert.ToDateTime(dr[4]);
                        }
                        if (dr[5] != DBNull.Value)
                        {
                            JobSecurityRet.FloatValue = Convert.ToSingle(dr[5]);
                        }
                        if (dr[6] != DBNull.Value)
                        {
                            JobSecurityRet.IntValue = Convert.ToInt32(dr[6]);
                        }
                        if (dr[7] != DBNull.Value)
                        {
                            JobSecurityRet.StringValue = dr[7].ToString();
                        }
                        if (dr[8] != DBNull.Value)
                        {
                            JobSecurityRet.TinyIntValue = Convert.ToInt32(dr[8]);
                        }
                        oJobSecuritiesData.Add(JobSecurityRet);
                        JobSecurityRet = null;
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", exc.TargetSite.Name, exc);
            }

            return false;
        }
        #region IWFJobTemplate
        /// <summary>
        /// Sends one JobAdd batch. First comes a TemplateJob operation whose five leading zeros
        /// fill the slots before SetPanelTime and EnableDiffTracking. Then comes a Template
        /// operation with panel type, name, description and OEM state, and after it one
        /// TemplateDetailAdd per detail.
        /// </summary>
        public int AddJobTemplate(IJobTemplate oJobTemplate)
        {
            var operations = new[] { new JobOperation(JobOptionType.TemplateJob) };
            operations[0].AddParameter(0);
            operations[0].AddParameter(0);
            operations[0].AddParameter(0);
            operations[0].AddParameter(0);
            operations[0].AddParameter(0);
            operations[0].AddParameter((object)oJobTemplate.SetPanelTime);
            operations[0].AddParameter((object)oJobTemplate.EnableDiffTracking);
            // The array is rebuilt with the first operation kept at index 0, since an array cannot
            // grow in place.
            operations = new[] { operations[0], new JobOperation(JobOptionType.Template) };
            operations[1].AddParameter((object)oJobTemplate.PanelTypeID);
            operations[1].AddParameter((object)oJobTemplate.Name);
            operations[1].AddParameter((object)oJobTemplate.Description);
            operations[1].AddParameter((object)oJobTemplate.OEMState);
            if (oJobTemplate.Details.Count > 0)
            {
                // Array.Resize keeps indexes 0 and 1 and adds one slot per detail. With three
                // details the array has five entries, and the details sit at 2, 3 and 4.
                Array.Resize(ref operations, oJobTemplate.Details.Count + 2);
                for (int i = 0; i <= oJobTemplate.Details.Count - 1; i++)
                {
                    operations[i + 2] = new JobOperation(JobOptionType.TemplateDetailAdd);
                    operations[i + 2].AddParameter((object)oJobTemplate.Details[i].PropertyID);
                    operations[i + 2].AddParameter((object)Convert.ToInt32(oJobTemplate.Details[i].PropertyAction));
                }
            }
            int retval = 0;
            int pkid = 0;
            // The new key comes back through pkid. A positive result stores it in ID, calls
            // RefreshJobTemplates and returns the key. Otherwise the server result is returned, so
            // callers should treat only values above zero as IDs.
            retval = this.ServerE3TransServer.JobAdd(this.DBConnect, operations, ref pkid);
            if (retval > 0)
            {
                oJobTemplate.ID = pkid;
                RefreshJobTemplates();
                return oJobTemplate.ID;
            }
            else
            {
                return retval;
            }
        }

        /// <summary>
        /// Sends one JobChange batch whose first operation updates the template:
        /// TemplateEditJobSecurity for PDO2 panel types and Template otherwise. Here diff tracking
        /// comes before panel time, which is the reverse of the TemplateJob operation in
        /// AddJobTemplate. For PDO2 a zipped XML document of property values is appended as a
        /// seventh parameter. Success needs a result above zero and calls RefreshJobTemplates.
        /// </summary>
        public bool ChangeJobTemplate(IJobTemplate oJobTemplate)
        {
            var operations = new JobOperation[1];
            if (IsPDO2(oJobTemplate.PanelTypeID) == true)
            {
                operations[0] = new JobOperation(JobOptionType.TemplateEditJobSecurity);
            }
            else
            {
                operations[0] = new JobOperation(JobOptionType.Template);
            }
            operations[0].AddParameter((object)oJobTemplate.ID);
            operations[0].AddParameter((object)oJobTemplate.Name);
            operations[0].AddParameter((object)oJobTemplate.Description);
            operations[0].AddParameter((object)oJobTemplate.OEMState);
            operations[0].AddParameter((object)oJobTemplate.EnableDiffTracking);
            operations[0].AddParameter((object)oJobTemplate.SetPanelTime);
            //Add job security data respect to new functionality          
            if (IsPDO2(oJobTemplate.PanelTypeID) == true)
            {
                MemoryStream docStream = new System.IO.MemoryStream();
                if (oJobTemplate.Details != null)
                {
                    // A property tree built for the panel type supplies the structure and the
                    // values, and each template detail is looked up in it by PropertyID.
                    CDeviceInstance deviceInstanceDetails = CreatePanelDetails2(Convert.ToString(oJobTemplate.PanelTypeID));
                    CXmlJobDetails jobDetails = new CXmlJobDetails();
                    foreach (IJobDetail detail in oJobTemplate.Details)
                    {
                        // Complex and array nodes expand to one XML detail per leaf through the
                        // recursive helpers. A simple node becomes one detail whose value comes
                        // from the tree and whose RestrictionType is empty. A node of none of
                        // these kinds adds nothing.
                        if (deviceInstanceDetails[detail.PropertyID].IsComplex == true)
                        {
                            SetComplexPropertiesRecursive(deviceInstanceDetails[detail.PropertyID].Children, ref jobDetails, detail, oJobTemplate.ID);
                        }
                        else if (deviceInstanceDetails[detail.PropertyID].IsArray == true)
                        {
                            CXmlJobDetail newdetail = InitXmlJobDetail(detail);
                            newdetail.JobID = oJobTemplate.ID;
                            SetArrayedPropertiesRecursive(deviceInstanceDetails[detail.PropertyID].Children, ref jobDetails, detail, oJobTemplate.ID);
                        }
                        else if (deviceInstanceDetails[detail.PropertyID].IsSimple == true)
                        {
                            CXmlJobDetail newdetail = InitXmlJobDetail(detail);
                            newdetail.JobID = oJobTemplate.ID;
                            newdetail.PropertyValue = deviceInstanceDetails[detail.PropertyID].Value;
                            newdetail.RestrictionType = "";
                            jobDetails.Add(newdetail);
                        }
                    }
                    // The document is saved into the stream, compressed, and the compressed stream
                    // becomes the extra parameter. When Details is null, no seventh parameter is
                    // added.
                    jobDetails.GetXmlJobDetailsDocument().Save(docStream);
                    docStream = ZipHelper.Compress(docStream);
                    operations[0].AddParameter((object)docStream);
                }
            }

            if (oJobTemplate.Details.Count > 0)
            {
                // Resize keeps the update at index 0, so with two details the array grows to three
                // entries, with the detail operations at 1 and 2. Each one passes
                // oJobTemplate.JobID, the property ID and the action as an int.
                Array.Resize(ref operations, oJobTemplate.Details.Count + 1);
                for (int i = 0; i <= oJobTemplate.Details.Count - 1; i++)
                {
                    operations[i + 1] = new JobOperation(JobOptionType.TemplateDetailAdd);
                    operations[i + 1].AddParameter((object)oJobTemplate.JobID);
                    operations[i + 1].AddParameter((object)oJobTemplate.Details[i].PropertyID);
                    operations[i + 1].AddParameter((object)Convert.ToInt32(oJobTemplate.Details[i].PropertyAction));
                }
            }
            if ((this.ServerE3TransServer.JobChange(this.DBConnect, operations) > 0))
            {
                RefreshJobTemplates();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes by template key, and calls RefreshJobTemplates and returns true only when the
        /// server result is above zero.
        /// </summary>
        public bool DeleteJobTemplate(int lPKID)
        {
            if (this.ServerE3TransServer.JobDelete(this.DBConnect, JobOptionType.Template, lPKID) > 0)
            {
                this.RefreshJobTemplates();
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
