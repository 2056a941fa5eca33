/*
 * Implements the customer, account-extension, account-folder and panel-template operations of the
 * workflow class, plus the creation and release of panel detail objects. The customer, extension
 * and folder methods send their change to the server transaction layer over DBConnect, then either
 * reload the matching cached list or null its backing field. Panels follow one of two models
 * chosen by IsPDO2: the older model keeps one reusable details object per panel type in a
 * dictionary, reserved by Lock in CreatePanelDetails and freed by ReleasePanelDetails, so those
 * calls must come in pairs. The PDO2 model keeps a single master instance and a single template
 * instance, and each create call empties and replaces the previous one. Template and security
 * reads merge the panel type's default template first and the panel's own stored values on top.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;

using EDUIWorkflowInterfaces;
using PanelDefinition;
using PanelDefinition2;
using BridaFen.Enterprise.Downloader.Server;
using EDUIRes;

namespace __UIWorkFlow
{
    public partial class __UIWorkFlow: IPanelAccountWorkflow, IWFSystem, IWFPanelAccount, IWFPanel, IWFPanelTemplate, IWFJob, IWFJobTemplate, IWFJobHistory, IWFCustomer, IWFAccountFolder, IWFAccountExtension, IWFOperator, IWFUserGroup, IWFJobSecurityData, IWFSubDevices
    {
        /// <summary>
        /// Fills jobtemplate.Details with one CJobDetail per /JobDetails/Details/Detail element and
        /// traces the count and elapsed time. The parse is all-or-nothing: the first element that
        /// fails to convert sets Details to null and returns, so callers see null rather than a
        /// partial list.
        /// </summary>
        private void ParseJobTemplateDataProperties(XmlDocument doc, ref IJobTemplate jobtemplate)
        {
            DateTime start = DateTime.Now;
            int propcount = 0;

            // A null or differently named root element adds nothing; only the timing trace runs.
            if (doc.DocumentElement != null && doc.DocumentElement.Name == ("JobDetails"))
            {
                XmlNodeList propsNode = doc.SelectNodes("/JobDetails/Details/Detail");
                foreach (XmlNode node in propsNode)
                {

                    try
                    {
                        CJobDetail jobDetail = new CJobDetail();
                        jobDetail.JobID = Convert.ToInt32(node.GetAttribute("JobID"));
                        jobDetail.PropertyID = Convert.ToString(node.GetAttribute("PropertyID"));
                        jobDetail.IsSubModule = Convert.ToBoolean(node.GetAttribute("IsSubModule"));

                        // "1" maps to UPLOAD and "2" to DOWNLOAD; any other value, including an
                        // empty one, also falls back to UPLOAD.
                        switch (node.GetAttribute("PropertyAction").ToString())
                        {
                            case "1":
                                jobDetail.PropertyAction = PROPERTYACTION.UPLOAD;
                                break;
                            case "2":
                                jobDetail.PropertyAction = PROPERTYACTION.DOWNLOAD;
                                break;
                            default:
                                jobDetail.PropertyAction = PROPERTYACTION.UPLOAD;
                                break;
                        }

                        jobDetail.SubModDescendentID = Convert.ToString(node.GetAttribute("SubModDescendentID"));
                        jobtemplate.Details.Add(jobDetail);
                        propcount++;
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("Error in ParseJobDataProperties: " + ex.Message);
                        // Details entries added before the failing element are discarded with the
                        // list, and the timing trace below is skipped.
                        jobtemplate.Details = null;
                        return;
                    }
                }
            }

            TimeSpan elapsed = DateTime.Now.Subtract(start);
            System.Diagnostics.Trace.WriteLine(string.Format("*** ParseJobDataProperties() property count: {0} - elapsed time: {1} sec", propcount, elapsed.TotalSeconds));
        }

        /// <summary>
        /// Loads a panel and its template values into oPanel. It returns true once the dataset has
        /// at least one table, even when that table has no rows, and returns false on a null
        /// dataset, no tables, or any exception, which is logged.
        /// </summary>
        public bool GetPanelTemplate(IPanel oPanel)
        {
            try
            {
                // PDO2 panels are read with their details blob; older panels are read as the
                // revision configuration data type.
                DataSet ds = null;

                /* PDO2 */
                if (IsPDO2(oPanel))
                {
                    ds = ServerE3TransServer.GetPanelWithBlob(DBConnect, oPanel.ID);
                }
                else
                {
                    ds = ServerE3TransServer.GetPanelWithDataType(DBConnect, oPanel.ID, PanelDataType.RevisionConfiguration);
                }

                if (ds != null && ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Overwrites the panel's identity and type fields from the first row, so
                        // the IsPDO2 call below decides the parse branch from the type stored in
                        // the database.
                        oPanel.ID = Convert.ToInt32(ds.Tables[0].Rows[0]["PanelID"]);
                        oPanel.Type.ID = Convert.ToInt32(ds.Tables[0].Rows[0]["PanelTypeID"]);
                        oPanel.AccountNumber = Convert.ToString(ds.Tables[0].Rows[0]["Account"].ToString());
                        oPanel.Type.Revision = Convert.ToString(ds.Tables[0].Rows[0]["Revision"].ToString());
                        oPanel.Type.CultureCode = Convert.ToString(ds.Tables[0].Rows[0]["CultureCode"].ToString());
                    }

                    /* PDO2 */
                    if (IsPDO2(oPanel))
                    {

                        /****************************************
                        * First parse the default template document
                        *****************************************/
                        IPanelTemplate oDefaultPanelTemplate = GetDefaultPanelTemplate(oPanel.Type.ID);
                        // The default template is applied only when the panel is not itself that
                        // template, since its own values are parsed next anyway.
                        if (oDefaultPanelTemplate != null && oDefaultPanelTemplate.PanelID != oPanel.ID)
                        {
                            XmlDocument defaultPanelXmlDocument = GetPanelXmlDocument(oDefaultPanelTemplate.PanelID);
                            ParseRetrievedProperties(defaultPanelXmlDocument, oPanel.PanelDetails2);
                        }

                        /*********************************
                        * Then overwrite with panel values
                        **********************************/
                        byte[] Bytes = new byte[0];

                        // A missing row or a DBNull PanelDetails column leaves an empty array, so
                        // only the default template's values remain in PanelDetails2.
                        if (ds.Tables[0].Rows.Count > 0 && (!ds.Tables[0].Rows[0].IsNull("PanelDetails")))
                        {
                            Bytes = (byte[])ds.Tables[0].Rows[0]["PanelDetails"];
                        }

                        // Parsed after the default template so that values stored for this panel
                        // replace the defaults.
                        ParseRetrievedProperties(Bytes, oPanel.PanelDetails2);

                        /*********************************
                         * Then get submodules if any
                        **********************************/
                        if (oPanel.Details2 != null)
                        {
                            // Submodules are fetched only when the type's definition lists
                            // supported sub-devices; a type with none skips the extra query.
                            if (PanelDefinitions2[oPanel.Type.ID.ToString()].SupportedSubDevices.Count > 0)
                            {
                                GetPanelSubModules(oPanel, PanelDataType.RevisionConfiguration);
                            }
                        }
                    }
                    else
                    {
                        // Older panels take their values straight from the dataset tables, passed
                        // with the start value 1, with no default-template merge.
                        ParseRetrievedProperties(ds.Tables, 1, oPanel.PanelDetails);

                        // Then get submodules if any
                        if (oPanel.Details != null)
                        {
                            if ((PanelDefinitions[oPanel.Type.ID.ToString()] as IDeviceDefinition).SupportedSubDevices.Count > 0)
                            {
                                GetPanelSubModules(oPanel, PanelDataType.RevisionConfiguration);
                            }
                        }
                    }

                    // Reached with zero rows as well, in which case oPanel keeps its incoming
                    // identity fields.
                    return true;
                }
            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex);
            }

            return false;
        }

        /// <summary>
        /// Returns the template ID, not the panel ID, of the first template in PanelTemplates that
        /// matches the type and is flagged default, or 0 when none matches.
        /// </summary>
        public int GetPanelTemplateDefaultID(int iPanelTypeID)
        {
            foreach (IPanelTemplate oPanelTemplate in PanelTemplates)
            {
                if (iPanelTypeID == oPanelTemplate.PanelTypeID)
                {
                    if (oPanelTemplate.IsDefault)
                    {
                        return oPanelTemplate.ID;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the first default template for the type in PanelTemplates order, or null;
        /// callers such as GetPanelTemplate and GetDefaultSecurityValues use its PanelID to fetch
        /// the template's XML.
        /// </summary>
        public IPanelTemplate GetDefaultPanelTemplate(int iPanelTypeID)
        {
            foreach (IPanelTemplate oPanelTemplate in PanelTemplates)
            {
                if (oPanelTemplate.PanelTypeID == iPanelTypeID && oPanelTemplate.IsDefault)
                {
                    return oPanelTemplate;
                }
            }
            return null;
        }

        /// <summary>
        /// Only clears the m_PanelTemplates backing field and reports success unconditionally.
        /// </summary>
        public bool RefreshPanelTemplates()
        {
            m_PanelTemplates = null;

            return true;
        }

        /// <summary>
        /// Builds the dealer code, downloader code and downloader password for a panel. Values that
        /// cannot be found keep whatever a new CPanelSecurity holds. Only the non-PDO2 branch
        /// catches exceptions; errors in the PDO2 branch reach the caller.
        /// </summary>
        public CPanelSecurity GetDefaultSecurityValues(int nPanelID, int iPanelTypeID)
        {
            CPanelSecurity security = new CPanelSecurity();

            if (PanelDefinitions2.Contains(iPanelTypeID.ToString()))   //PDO2
            {
                DateTime start = DateTime.Now;

                int PanelTemplateDefaultID;

                // A panel type carrying only its ID is enough to look up the type-specific
                // property aliases.
                IPanelType panelType = new CPanelType();

                panelType.ID = iPanelTypeID;
                IPropertyAlias DealerCodeAlias = this.PropertyAliases[PROPERTY_ALIAS.DEALER_CODE, panelType];
                IPropertyAlias DownloadCodeAlias = this.PropertyAliases[PROPERTY_ALIAS.DOWNLOAD_CODE, panelType];

                IPanelTemplate oDefaultPanelTemplate = GetDefaultPanelTemplate(iPanelTypeID);
                // With no default template the ID falls back to 0, and GetPanelXmlDocument is then
                // called with 0.
                PanelTemplateDefaultID = oDefaultPanelTemplate != null ? oDefaultPanelTemplate.PanelID : 0;

                CXmlPanelTemplate xmlPanelTemplate = null;
                // When the panel is the default template, no separate panel document is passed;
                // otherwise the panel document is layered over the default one.
                if (nPanelID == PanelTemplateDefaultID)
                {
                    xmlPanelTemplate = new CXmlPanelTemplate(nPanelID, GetPanelXmlDocument(PanelTemplateDefaultID), null);
                }
                else
                {
                    xmlPanelTemplate = new CXmlPanelTemplate(nPanelID, GetPanelXmlDocument(PanelTemplateDefaultID), GetPanelXmlDocument(nPanelID));
                }

                if (DealerCodeAlias != null && xmlPanelTemplate.Properties.Contains(DealerCodeAlias.PropID))
                {
                    security.DealerCode = (xmlPanelTemplate.Properties[DealerCodeAlias.PropID].SavedValue);
                }

                if (DownloadCodeAlias != null && xmlPanelTemplate.Properties.Contains(DownloadCodeAlias.PropID))
                {
                    security.DownloaderCode = (xmlPanelTemplate.Properties[DownloadCodeAlias.PropID].SavedValue);
                }

                // Built from the type ID, e.g. type 42 gives "42.30100".
                string propertyID = string.Format("{0}.30100", iPanelTypeID.ToString()); /* DownloaderPasswordID 30100 */

                if (xmlPanelTemplate.Properties.Contains(propertyID))
                {
                    security.DownloaderPassword = (xmlPanelTemplate.Properties[propertyID].SavedValue);
                }

                TimeSpan elapsed = DateTime.Now.Subtract(start);
                System.Diagnostics.Trace.WriteLine(String.Format("GetDefaultSecurityValues() elapsed time: {0} sec", elapsed.TotalSeconds));
            }
            else
            {
                try
                {
                    DataSet ds = null;
                    // Older panels read the security option set, where column 0 holds the
                    // downloader code and column 1 the dealer code.
                    ds = ServerE3TransServer.GetPanel(DBConnect, nPanelID, PanelOptionType.Security);

                    if (ds != null && ds.Tables.Count > 0 & ds.Tables[0].Rows.Count > 0)
                    {
                        security.DownloaderCode = ds.Tables[0].Rows[0][0].ToString();
                        security.DealerCode = ds.Tables[0].Rows[0][1].ToString();
                    }
                }
                catch (Exception ex)
                {
                    m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex);
                }
            }
            return security;
        }

        /// <summary>
        /// Returns the ID of a matching existing customer, or adds a new one. A new customer
        /// returns its ID after the customer cache is reloaded, a failed add returns -1, and any
        /// exception is logged and returns 0.
        /// </summary>
        public int AddCustomer(ICustomer oCustomer)
        {
            try
            {
                int nID = 0;

                ISearchCriteria oSearch = new CSearchCriteria();
                // Narrows candidates to customers sharing the last name; the full match is done by
                // Equals below.
                oSearch.SearchIDs = "8,";
                oSearch.LookFor = oCustomer.LastName + ",";

                ICustomers oCustomers = new CCustomers();
                bool found = false;
                if (SearchCustomers(out oCustomers, oSearch) > 0)
                {
                    foreach (ICustomer customer in oCustomers)
                    {
                        // Each candidate's ID is copied into oCustomer before Equals runs, so the
                        // comparison is made with matching IDs.
                        oCustomer.ID = customer.ID;
                        if (customer.Equals(oCustomer))
                        {
                            oCustomer.ID = customer.ID;
                            found = true;
                            break;
                        }
                    }
                }

                // Reached only with no match; SetupAdd's result then replaces whatever ID the loop
                // left in oCustomer.
                if (!found)
                {
                    nID = ServerTransServer.SetupAdd(DBConnect, SetupType.Customer, oCustomer.LastName, oCustomer.FirstName, oCustomer.MiddleInitial, oCustomer.Street, oCustomer.City, oCustomer.State, oCustomer.ZipCode, oCustomer.Country, oCustomer.Phone, oCustomer.Fax, oCustomer.CustomerAccount, oCustomer.CustomerClass, oCustomer.UserDefined, oCustomer.ContactPhone2, oCustomer.ContactPhone3, oCustomer.ContactPhone4, oCustomer.ContactPhone5, oCustomer.Password, oCustomer.BranchOffice);
                    oCustomer.ID = nID;
                }
                else
                {
                    return oCustomer.ID;
                }

                if (nID > 0)
                {
                    oCustomer.ID = nID;

                    LoadCustomers();

                    return oCustomer.ID;
                }

                // SetupAdd returned 0 or less.
                return -1;
            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex);
            }
            return 0;
        }

        /// <summary>
        /// Returns true and reloads the customer cache when the server reports at least one changed
        /// row. Otherwise it shows resource message 749 through the error object and returns false,
        /// and exceptions are logged.
        /// </summary>
        public bool ChangeCustomer(ICustomer oCustomer)
        {
            try
            {
                if (ServerTransServer.SetupChange(DBConnect, SetupType.Customer, oCustomer.ID, oCustomer.LastName, oCustomer.FirstName, oCustomer.MiddleInitial, oCustomer.Street, oCustomer.City, oCustomer.State, oCustomer.ZipCode, oCustomer.Country, oCustomer.Phone, oCustomer.Fax, oCustomer.CustomerAccount, oCustomer.CustomerClass, oCustomer.UserDefined, oCustomer.ContactPhone2, oCustomer.ContactPhone3, oCustomer.ContactPhone4, oCustomer.ContactPhone5, oCustomer.Password, oCustomer.BranchOffice) > 0)
                {
                    LoadCustomers();

                    return true;
                }
                else
                {
                    // The exception is thrown and caught here only to hand the message to
                    // DisplayMessageOnly; it does not reach the outer catch.
                    try
                    {
                        throw new Exception(ResourceStrings.LoadString("749"));
                    }
                    catch (Exception ex)
                    {
                        m_ErrorClassObject.DisplayMessageOnly(ex);
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex);
            }
            return false;
        }

        /// <summary>
        /// No exception handling here: server errors reach the caller. The cache is reloaded only
        /// when a row was deleted.
        /// </summary>
        public bool DeleteCustomer(int lCustomerPKID)
        {
            if (ServerTransServer.SetupDelete(DBConnect, SetupType.Customer, lCustomerPKID) > 0)
            {
                LoadCustomers();

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the customer edits, attaching and detaching leave the customer cache untouched;
        /// success means at least one affected row.
        /// </summary>
        public bool DetachCustomer(int lPanelID)
        {
            if (ServerTransServer.DetachCustomer(DBConnect, lPanelID) > 0)
            {
                return true;
            }

            return false;
        }

        public bool AttachCustomer(int lPanelID, int lCustomerID)
        {
            if (ServerTransServer.AttachCustomer(DBConnect, lPanelID, lCustomerID) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds an extension linked to the first account-mapping row. A missing mapping throws, and
        /// that is caught below, logged, and returns 0. A non-positive SetupAdd result is returned
        /// as is without a reload.
        /// </summary>
        public int AddAccountExtension(IAccountExtension oAccountExtension)
        {
            try
            {
                DataSet ds
                    = ServerTransServer.SetupGet(DBConnect, SetupType.AccountMapping, 0);

                if (ds == null)
                {
                    throw new Exception("Mapping field is required but no mapping field exists.");
                }

                if (ds.Tables[0].Rows.Count == 0)
                {
                    throw new Exception("Mapping field is required but no mapping field exists.");
                }

                // Only the first mapping row is used; extra rows are ignored.
                int nMappingFieldID = Convert.ToInt32(ds.Tables[0].Rows[0]["PKID"]);

                int nID = 0;
                nID = ServerTransServer.SetupAdd(DBConnect, SetupType.Extension, oAccountExtension.Extension, oAccountExtension.PanelExtensionValue, nMappingFieldID, oAccountExtension.Description);

                if (nID > 0)
                {
                    oAccountExtension.ID = nID;

                    LoadAccountExtensions();

                    return oAccountExtension.ID;
                }

                return nID;
            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex);
            }
            return 0;
        }

        public bool ChangeAccountExtension(IAccountExtension oAccountExtension)
        {
            try
            {
                DataSet ds
                    = ServerTransServer.SetupGet(DBConnect, SetupType.AccountMapping, 0);

                if (ds == null)
                {
                    throw new Exception("Mapping field is required but no mapping field exists.");
                }

                if (ds.Tables[0].Rows.Count == 0)
                {
                    throw new Exception("Mapping field is required but no mapping field exists.");
                }

                int nMappingFieldID = Convert.ToInt32(ds.Tables[0].Rows[0]["PKID"]);

                int nRows
                = ServerTransServer.SetupChange(DBConnect, SetupType.Extension, oAccountExtension.ID, oAccountExtension.Extension, oAccountExtension.PanelExtensionValue, nMappingFieldID, oAccountExtension.Description);

                // Reloaded before the row count is checked, so the cache refreshes even when
                // nothing changed.
                LoadAccountExtensions();

                if (nRows > 0)
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex);
            }
            return false;
        }

        public bool DeleteAccountExtension(int lAccountExtensionPKID)
        {
            try
            {

                if (ServerTransServer.SetupDelete(DBConnect, SetupType.Extension, lAccountExtensionPKID) > 0)
                {

                    LoadAccountExtensions();

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers here, this one logs as a minor problem with yes/no
                // buttons.
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, ErrorStatus.MINOR_PROBLEM, ErrorSkip.IGNORE_OTHERS, DisplayButtons.YES_NO);
            }
            return false;
        }

        /// <summary>
        /// Returns the new folder's ID and reloads folders when it is positive; otherwise it
        /// returns SetupAdd's result, or 0 after a logged exception.
        /// </summary>
        public int AddAccountFolder(IAccountFolder oAccountFolder)
        {
            try
            {
                int nID = 0;
                nID = ServerTransServer.SetupAdd(DBConnect, SetupType.PanelFolder, oAccountFolder.Name, oAccountFolder.Description);

                if (nID > 0)
                {

                    oAccountFolder.ID = nID;

                    LoadFolders();
                }

                return nID;
            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex);
            }
            return 0;
        }

        /// <summary>
        /// Instead of reloading, a successful change drops m_Folders. Exceptions are not caught and
        /// reach the caller.
        /// </summary>
        public bool ChangeAccountFolder(IAccountFolder oAccountFolder)
        {
            int nRows
                = ServerTransServer.SetupChange(DBConnect, SetupType.PanelFolder, oAccountFolder.ID, oAccountFolder.Name, oAccountFolder.Description);

            if (nRows > 0)
            {
                m_Folders = null;

                return true;
            }

            return false;
        }

        public bool DeleteAccountFolder(int lAccountFolderPKID)
        {
            if (ServerTransServer.SetupDelete(DBConnect, SetupType.PanelFolder, lAccountFolderPKID) > 0)
            {
                m_Folders = null;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hands out the shared details object for an older-model panel type, reserved by Lock
        /// until ReleasePanelDetails unlocks it. It returns null for a type with no definition. The
        /// same object is reused for every request of that type, so one holder at a time may use
        /// it.
        /// </summary>
        public PanelDefinition.IPanelInstance CreatePanelDetails(string sPanelTypeID)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("CreatePanelDetails {0}", sPanelTypeID));

            CPanelDetails panel = null;

            panel = PanelInstance(sPanelTypeID);

            if (panel == null)
            {
                return null;
            }

            // On first reservation the object is cleared, given the current culture and, when an
            // operator is logged in, limited to that operator's rights.
            if (!panel.IsLocked)
            {
                panel.Lock();

                panel.Details.Reset();

                panel.Details.CultureCode = CultureCode;
                if (CurrentOperator != null)
                {
                    Validation.PanelValidation.LimitPropertyAccess(panel.Details, CurrentOperator.UserRights);
                }
            }
            else
            {
                // A second request while locked unlocks the object before throwing, so the next
                // request for that type succeeds.
                IPanelInstance pi = panel.Details;
                ReleasePanelDetails(pi);
                throw new System.ApplicationException(string.Format("PanelDetails {0} have not been released!", panel.Details.FullName));
            }

            return panel.Details;
        }

        /// <summary>
        /// Returns the cached CPanelDetails for a key, building it from PanelDefinitions on first
        /// use under m_objLock, or null when no definition exists. Keys come from callers as
        /// passed: type ID strings from CreatePanelDetails and FullObjectID values from
        /// ReleasePanelDetails and LoadAllPanels.
        /// </summary>
        private CPanelDetails PanelInstance(string sPanelTypeID)
        {
            lock (m_objLock)
            {
                if (m_PanelDetails == null)
                {
                    m_PanelDetails = new Dictionary<string, CPanelDetails>();
                }

                // Created unlocked; reservation happens only in CreatePanelDetails.
                if (!m_PanelDetails.ContainsKey(sPanelTypeID))
                {
                    IPanelDefinition aDef = null;
                    aDef = (IPanelDefinition)PanelDefinitions[sPanelTypeID];
                    if (aDef != null)
                    {
                        CPanelDetails panel = new CPanelDetails((IPanelInstance)aDef.CreateObject());
                        m_PanelDetails.Add(sPanelTypeID, panel);
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return m_PanelDetails[sPanelTypeID] as CPanelDetails;
        }

        /// <summary>
        /// Unlocks the cached object whose key is the instance's FullObjectID. A null instance
        /// skips the unlock and still returns true.
        /// </summary>
        public bool ReleasePanelDetails(PanelDefinition.IPanelInstance panelInstance)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("ReleasePanelDetails {0}",
                panelInstance == null ? "null" : panelInstance.FullObjectID));
            bool retVal = false;

            try
            {
                if (panelInstance != null)
                {
                    PanelInstance(panelInstance.FullObjectID).Unlock();
                }
                retVal = true;
            }
            finally
            {
                panelInstance = null;
            }
            return retVal;
        }

        /// <summary>
        /// Unlocks only older-model panels; for PDO2 panels nothing is unlocked and the method just
        /// clears the reference.
        /// </summary>
        public bool ReleasePanelDetails(IPanel panel)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("ReleasePanelDetails {0}",
                panel == null ? "null" : panel.FullObjectID));
            bool retVal = false;

            try
            {
                if (!IsPDO2(panel))
                {
                    if (panel != null && panel.PanelDetails != null)
                    {
                        PanelInstance(panel.PanelDetails.FullObjectID).Unlock();
                    }
                }
                retVal = true;
            }
            finally
            {
                // panel.PanelDetails is cleared whether or not the unlock ran.
                panel.PanelDetails = null;
            }

            return retVal;
        }

        public bool ReleasePanelDetails(CDeviceInstance panelInstance) //PDO2
        {
            System.Diagnostics.Trace.WriteLine(string.Format("ReleasePanelDetails {0}",
                panelInstance == null ? "null" : panelInstance.FullObjectID));

            bool retVal = false;

            try
            {
                retVal = true;
            }
            finally
            {
                panelInstance = null;
            }

            return retVal;
        }

        /// <summary>
        /// Every call replaces the single m_MasterPanelDetails2: the previous instance has its
        /// collections emptied first, so an object returned by an earlier call is left empty. An
        /// unknown type returns null and leaves the current master as it is.
        /// </summary>
        public CDeviceInstance CreatePanelDetails2(string panelTypeId) //PDO2
        {
                CDeviceDefinition panelDefinition = PanelDefinitions2[panelTypeId];

                if (panelDefinition == null)
                {
                    return null;
                }

                if (ReleasMasterPanelDetails())
                {
                    GC.Collect();
                }

                m_MasterPanelDetails2 = panelDefinition.CreateObject();

                return m_MasterPanelDetails2;

        }

        /// <summary>
        /// Empties the seven child collections of the master instance before dropping it. It
        /// returns true only when an instance existed, which is what triggers the GC.Collect in
        /// CreatePanelDetails2.
        /// </summary>
        public bool ReleasMasterPanelDetails()  //PDO2
        {
            bool retVal = false;

            if (m_MasterPanelDetails2 != null)
            {
                m_MasterPanelDetails2.Children.Clear();
                m_MasterPanelDetails2.ObjectGroups.Clear();
                m_MasterPanelDetails2.Descendents.Clear();
                m_MasterPanelDetails2.SimpleDescendents.Clear();
                m_MasterPanelDetails2.ComplexDescendents.Clear();
                m_MasterPanelDetails2.DynamicChildren.Clear();
                m_MasterPanelDetails2.SubDevices.Clear();

                m_MasterPanelDetails2 = null;

                retVal = true;
            }

            return retVal;

        }

        /// <summary>
        /// Same replace-and-empty cycle as CreatePanelDetails2, but on the separate
        /// m_PanelTemplateDetails2 slot, so a template instance and a master instance can coexist.
        /// </summary>
        public CDeviceInstance CreatePanelTemplateDetails2(string panelTypeId) //PDO2
        {
            CDeviceDefinition panelDefinition = PanelDefinitions2[panelTypeId];

            if (panelDefinition == null)
            {
                return null;
            }

            if (m_PanelTemplateDetails2 != null)
            {
                m_PanelTemplateDetails2.Children.Clear();
                m_PanelTemplateDetails2.ObjectGroups.Clear();
                m_PanelTemplateDetails2.Descendents.Clear();
                m_PanelTemplateDetails2.SimpleDescendents.Clear();
                m_PanelTemplateDetails2.ComplexDescendents.Clear();
                m_PanelTemplateDetails2.DynamicChildren.Clear();
                m_PanelTemplateDetails2.SubDevices.Clear();

                m_PanelTemplateDetails2 = null;

                GC.Collect();
            }

            m_PanelTemplateDetails2 = panelDefinition.CreateObject();

            return m_PanelTemplateDetails2;

        }

        /// <summary>
        /// Fills the matching details property only when it is still null; an existing object is
        /// kept as is and not reset.
        /// </summary>
        public void CreatePanelDetails(IPanel panel)
        {
            /* PDO2 */
            if (IsPDO2(panel))
            {
                if (panel.PanelDetails2 == null)
                {
                    panel.PanelDetails2 = CreatePanelDetails2(panel.Type.ID.ToString());
                }
            }
            else
            {
                if (panel.PanelDetails == null)
                {
                    panel.PanelDetails = CreatePanelDetails(panel.Type.ID.ToString());
                }
            }

        }

        /// <summary>
        /// Prebuilds cached details objects for older-model panel types listed in the InitPanels
        /// registry value under the 64-bit local-machine hive. The objects are created but not
        /// locked.
        /// </summary>
        public void LoadAllPanels()
        {
           Microsoft.Win32.RegistryKey registrykey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey("SOFTWARE\\TorriTec");
            string regvalueStr = "";

             if (registrykey != null)
             {
                 regvalueStr = Convert.ToString(registrykey.GetValue("InitPanels", ""));
             }

            // Entries are separated by semicolons; a missing or empty value splits into one empty
            // entry, which switches on loading of every definition.
            string[] initpanelArr = regvalueStr.Split(char.Parse(";"));

            bool loaddummypanels = initpanelArr.Length == 0;
            if (initpanelArr.Length == 1)
            {
                loaddummypanels = string.IsNullOrEmpty(initpanelArr[0]);
            }

            System.Threading.Thread.Sleep(1);

            int pdocnt = DeviceDefinitions2.Count;  //PDO2

            for (int i = 0; (i <= PanelDefinitions.Count - 1); i++)
            {
                // Either all definitions load, or only those whose FullObjectID is listed, e.g.
                // the value "A;B" loads just the definitions with FullObjectID "A" or "B".
                if (loaddummypanels | Array.IndexOf(initpanelArr, PanelDefinitions[i].FullObjectID) >= 0)
                {

                    // Reading Details forces PanelInstance to build and cache the object for this
                    // definition.
                    IPanelInstance t = PanelInstance(PanelDefinitions[i].FullObjectID).Details;

                  System.Threading.Thread.Sleep(50); 
                }
            }
        }

    }
   
}
