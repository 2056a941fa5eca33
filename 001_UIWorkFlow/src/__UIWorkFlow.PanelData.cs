/*
 * Loads and saves panel-related data through ServerE3TransServer over the shared DBConnect
 * connection: job templates, panel sub-modules, panel differences, TAM account and configuration
 * rows, account info and panel properties. Reads mostly map the first DataSet row onto an object
 * the caller passes in, so results land in the argument and the bool return reports success.
 * Panels for which IsPDO2 holds use compressed XML blobs instead: job details are decompressed and
 * parsed, and property saves are merged into an XML document, compressed and saved as a panel
 * image. Methods that catch exceptions log them through m_ErrorClassObject and return false or
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using CommonTools;
using EDUIWorkflowInterfaces;
using __UIError;
using EDServerInterface = BridaFen.Enterprise.Downloader.Server;

namespace __UIWorkFlow
{
	public partial class __UIWorkFlow
	{
        #region "Class Variables"
        #endregion
        #region "Private Functions"
        /// <summary>
        /// Fills oJobTemplate from the first row of table 0 by column position (0 ID, 1
        /// PanelTypeID, 2 Name, 3 JobID, 4 Description, 5 OEMState, 6 EnableDiffTracking). If a
        /// second table exists, Details is rebuilt from its rows. Returns true only on that path.
        /// isPDO2Job switches the search to GetJob2Template. When no row comes back and the current
        /// PanelTypeID passes IsPDO2, details are read from the compressed blob instead, but the
        /// method still returns false.
        /// </summary>
        public bool GetJobTemplate(EDUIWorkflowInterfaces.IJobTemplate oJobTemplate, bool isPDO2Job = false)
        {
            EDServerInterface.JobOptionType thisSearch = EDServerInterface.JobOptionType.GetJobTemplate;

            if (isPDO2Job)
                thisSearch = EDServerInterface.JobOptionType.GetJob2Template;

            try
            {
                DataSet JobDataSet = null;
                JobDataSet = ServerE3TransServer.JobGet(DBConnect, thisSearch, EDServerInterface.JobGetType_JobTables.JTBL_ALL, oJobTemplate.ID, oJobTemplate.JobID);
                if (JobDataSet != null)
                {
                    if ((JobDataSet.Tables.Count > 0 & JobDataSet.Tables[0].Rows.Count > 0))
                    {
                        oJobTemplate.ID = Convert.ToInt32(JobDataSet.Tables[0].Rows[0][0]);
                        oJobTemplate.PanelTypeID = Convert.ToInt32(JobDataSet.Tables[0].Rows[0][1]);
                        oJobTemplate.Name = Convert.ToString(JobDataSet.Tables[0].Rows[0][2].ToString());
                        oJobTemplate.JobID = Convert.ToInt32(JobDataSet.Tables[0].Rows[0][3].ToString());
                        oJobTemplate.Description = Convert.ToString(JobDataSet.Tables[0].Rows[0][4]);
                        oJobTemplate.OEMState = Convert.ToInt32(JobDataSet.Tables[0].Rows[0][5]);
                        oJobTemplate.EnableDiffTracking = Convert.ToBoolean(JobDataSet.Tables[0].Rows[0][6]);
                        // Details is reset so a template read without a second table does not keep
                        // details from an earlier load.
                        oJobTemplate.Details = null;

                        if (JobDataSet.Tables.Count > 1)
                        {
                            oJobTemplate.Details = new CJobDetails();
                            foreach (DataRow row in JobDataSet.Tables[1].Rows)
                            {
                                // Each detail row supplies an int ID in column 0, text in column 1
                                // and a PROPERTYACTION value in column 2.
                                oJobTemplate.Details.Add(new CJobDetail(Convert.ToInt32(row[0]), Convert.ToString(row[1].ToString()), (PROPERTYACTION)Convert.ToInt32(row[2])));
                            }
                        }

                        return true;
                    }
                    else
                    {
                        // This branch uses the PanelTypeID and JobID already held by oJobTemplate,
                        // because no row was read to replace them.
                        if (IsPDO2(oJobTemplate.PanelTypeID))
                        {
                            byte[] jobDetailBlob = ReturnJobDetailsBlob(DBConnect, oJobTemplate.JobID);

                            // An empty blob skips decompression, leaving the template as it was.
                            if (jobDetailBlob.Length != 0x0)
                            {
                                MemoryStream decompressedFile = ZipHelper.Decompress(jobDetailBlob, 0, jobDetailBlob.Length);
                                XmlDocument jobDetailXml = new XmlDocument();
                                // "is object" is a null test, so a failed decompression or an
                                // empty stream is not loaded as XML.
                                if (decompressedFile is object && decompressedFile.Length > 0)
                                {
                                    jobDetailXml.Load(decompressedFile);
                                    this.ParseJobTemplateDataProperties(jobDetailXml, ref oJobTemplate);
                                }
                            }
                        }
                    }
                }

                // Reached when the data set is null and also after the PDO2 blob fallback, so
                // false here does not mean oJobTemplate was left untouched.
                return false;
            }

            catch (Exception Ex)
            {
                // Ex.TargetSite.Name passes the name of the method that threw, alongside the
                // exception, to the event log.
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", Ex.TargetSite.Name, Ex, ErrorStatus.WARNING, ErrorSkip.NEVER, DisplayButtons.OK, MessageBoxType.ERROR_MESSAGE, DefaultButton.OK, MessageAlignment.MSGDefault);
                return false;
            }
        }
        /// <summary>
        /// For PDO2 panel types, loads the compressed job-detail blob for oJobTemplate.JobID and
        /// parses it into the template through ParseJobTemplateDataProperties. Returns true
        /// whenever no exception occurs, including when the panel type is not PDO2 or the blob is
        /// empty.
        /// </summary>
        public bool GetJobTemplateDetails2(EDUIWorkflowInterfaces.IJobTemplate oJobTemplate)
        {
            EDServerInterface.JobOptionType thisSearch = EDServerInterface.JobOptionType.GetJob2Template;
            try
            {
                ServerE3TransServer.JobGet(DBConnect, thisSearch, EDServerInterface.JobGetType_JobTables.JTBL_ALL, oJobTemplate.ID, oJobTemplate.JobID);
                if (IsPDO2(oJobTemplate.PanelTypeID))
                {
                    byte[] jobDetailBlob = ReturnJobDetailsBlob(DBConnect, oJobTemplate.JobID);

                    if (jobDetailBlob.Length != 0x0)
                    {
                        MemoryStream decompressedFile = ZipHelper.Decompress(jobDetailBlob, 0, jobDetailBlob.Length);
                        XmlDocument jobDetailXml = new XmlDocument();
                        if (decompressedFile is object && decompressedFile.Length > 0)
                        {
                            jobDetailXml.Load(decompressedFile);
                            this.ParseJobTemplateDataProperties(jobDetailXml, ref oJobTemplate);
                            // The reference is dropped and a collection forced so the parsed
                            // document's memory can be reclaimed before returning.
                            jobDetailXml = null;
                            GC.Collect();
                        }
                    }
                }

                return true;
            }

            catch (Exception Ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", Ex.TargetSite.Name, Ex, ErrorStatus.WARNING, ErrorSkip.NEVER, DisplayButtons.OK, MessageBoxType.ERROR_MESSAGE, DefaultButton.OK, MessageAlignment.MSGDefault);
                return false;
            }
        }
		#endregion
		#region "Public Properties"
		#endregion
		#region "Public Methods"
		/// <summary>
		/// Nulls the cached panel job template list. It always returns true.
		/// </summary>
		protected bool RefreshJobTemplates()
		{
			m_PanelJobTemplates = null;
			return true;
		}

		/// <summary>
		/// Nulls the cached account extensions. It always returns true.
		/// </summary>
		public bool RefreshAccountExtensions()
		{
			m_AccountExtensions = null;
			return true;
		}
		/// <summary>
		/// Calls the overload that takes a DataSet by reference, discards that data set and returns
		/// only its success flag.
		/// </summary>
		public bool GetPanel(EDUIWorkflowInterfaces.IPanel panel)
		{
			try
			{
				DataSet dsPanelData = null;
				if (GetPanel(panel, ref dsPanelData))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (System.Exception Ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", Ex.TargetSite.Name, Ex, ErrorStatus.WARNING, ErrorSkip.NEVER, DisplayButtons.OK, MessageBoxType.ERROR_MESSAGE, DefaultButton.OK, MessageAlignment.MSGDefault);
				return false;
			}
		}

		/// <summary>
		/// Reads the TAM account row for the panel's ID and copies its columns into a new
		/// CTAMAccount. A failure in the server call returns null without logging. A failure while
		/// mapping columns is logged and also returns null. A data set rejected by IsValidDataSet
		/// gives null. Only the first row is used.
		/// </summary>
		public CTAMAccount GetTAMAccount(IPanelAccount account)
		{
			try
			{
				DataSet TAMAccountInfo = null;
				try
				{
                    TAMAccountInfo = ServerE3TransServer.GetTAMAccount(DBConnect, account.Panel.ID);
				}
				catch (Exception)
				{
					return null;
				}

				if (IsValidDataSet(TAMAccountInfo))
				{
					DataRow TAMAccountRow = TAMAccountInfo.Tables[0].Rows[0];
					CTAMAccount TAMAccountInfoClass = new CTAMAccount();
					TAMAccountInfoClass.TAM_AccountID = Convert.ToInt32(TAMAccountRow["TAM_Account_ID"]);
					// CheckNullInt turns DBNull into 0, so 0 in these integer fields can also mean
					// the column was empty.
					TAMAccountInfoClass.EDSAccountPKID = CheckNullInt(TAMAccountRow["EDSAccountPKID"]);
					TAMAccountInfoClass.T1M_InventoryID = CheckNullInt(TAMAccountRow["T1M_InventoryID"]);
					// ToString on a DBNull value gives an empty string, so missing text columns
					// come back as "".
					TAMAccountInfoClass.CentralStationIP = TAMAccountRow["CentralStationIP"].ToString();
					TAMAccountInfoClass.CentralStationPort = CheckNullInt(TAMAccountRow["CentralStationPort"]);
					TAMAccountInfoClass.EDSSMSStatus = TAMAccountRow["EDSSMSStatus"].ToString();
					TAMAccountInfoClass.EDSTCPStatus = TAMAccountRow["EDSTCPStatus"].ToString();
					TAMAccountInfoClass.CentralStationIP = TAMAccountRow["CentralStationIP"].ToString();
					TAMAccountInfoClass.CentralStationPort = CheckNullInt(TAMAccountRow["CentralStationPort"]);
					TAMAccountInfoClass.CSCO_ID = CheckNullInt(TAMAccountRow["CSCO_ID"]);
					TAMAccountInfoClass.EDSSMSStatus = TAMAccountRow["EDSSMSStatus"].ToString();
					TAMAccountInfoClass.TAMSMSStatus = TAMAccountRow["TAMSMSStatus"].ToString();
					TAMAccountInfoClass.EDSTCPStatus = TAMAccountRow["EDSTCPStatus"].ToString();
					TAMAccountInfoClass.TAMTCPStatus = TAMAccountRow["TAMTCPStatus"].ToString();
					TAMAccountInfoClass.MacAddress = TAMAccountRow["MacAddress"].ToString();
					TAMAccountInfoClass.SerialNumber = TAMAccountRow["SerialNumber"].ToString();
					TAMAccountInfoClass.ICCID = TAMAccountRow["ICCID"].ToString();
					TAMAccountInfoClass.IMEI = TAMAccountRow["IMEI"].ToString();
					TAMAccountInfoClass.MSISDNPhoneNumber = TAMAccountRow["MSISDNPhoneNumber"].ToString();
					TAMAccountInfoClass.T1MEncryptionKey = TAMAccountRow["T1MEncryptionKey"].ToString();
					TAMAccountInfoClass.T1MStatus = CheckNullInt(TAMAccountRow["T1MStatus"]);
					TAMAccountInfoClass.T1MActivationStatus = CheckNullInt(TAMAccountRow["T1MActivationStatus"]);
					// GroupID is optional in the result. When the column is absent,
					// T1MConfigGroupID keeps whatever value the CTAMAccount constructor gave it.
					if (TAMAccountRow.Table.Columns.Contains("GroupID"))
                    {
						TAMAccountInfoClass.T1MConfigGroupID = CheckNullInt(TAMAccountRow["GroupID"]);
                    }
					return TAMAccountInfoClass;
				}
				return null;
			}
			catch (System.Exception Ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", Ex.TargetSite.Name, Ex, ErrorStatus.WARNING, ErrorSkip.NEVER, DisplayButtons.OK, MessageBoxType.ERROR_MESSAGE, DefaultButton.OK, MessageAlignment.MSGDefault);
				return null;
			}
		}
		/// <summary>
		/// Returns 0 for null or DBNull. Anything else goes through Convert.ToInt32, so for example
		/// "42" gives 42, while a non-numeric string throws and ends in the caller's handler.
		/// </summary>
		private int CheckNullInt(object drCol)
		{
			if (drCol == null)
			{
				return 0;
			}
			else if (drCol is DBNull)
			{
				return 0;
			}
			else
			{
				return Convert.ToInt32(drCol);
			}
		}
		/// <summary>
		/// Reads the TAM configuration for group nGroupID and maps its first row into a
		/// CTAMConfiguration. Returns null when the data set is rejected or an exception is logged.
		/// </summary>
		public CTAMConfiguration GetTAMConfig(int nGroupID)
		{
			try
			{
				DataSet groupInfoDS = ServerE3TransServer.GetTAMConfig(DBConnect, nGroupID);

				if (IsValidDataSet(groupInfoDS))
                {
					DataRow oGroupRow = groupInfoDS.Tables[0].Rows[0];

                    // Column names differ from property names in two places: TAMWebServerName and
                    // TAMWebServerPortNumber fill the TAMWebService properties.
                    return new CTAMConfiguration()
                    {
                        EDSServerName = oGroupRow["EDSServerName"].ToString(),
                        EDSPortNumber = CheckNullInt(oGroupRow["EDSPortNumber"]),
                        TAMServerName = oGroupRow["TAMServerName"].ToString(),
                        TAMPortNumber = CheckNullInt(oGroupRow["TAMPortNumber"]),
                        TAMWebServiceServerName = oGroupRow["TAMWebServerName"].ToString(),
                        TAMWebServicePortNumber = CheckNullInt(oGroupRow["TAMWebServerPortNumber"]),
                        DeviceType = CheckNullInt(oGroupRow["DeviceType"]),
                        PrimaryAPN = oGroupRow["PrimaryAPN"].ToString(),
                        SecondaryAPN = oGroupRow["SecondaryAPN"].ToString(),
                        ISPKSPartnerName = oGroupRow["ISPKSPartnerName"].ToString(),
                        ISPKSPartnerIdentity = oGroupRow["ISPKSPartnerIdentity"].ToString()
                    };
                }
                return null;
			}
			catch (System.Exception Ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", Ex.TargetSite.Name, Ex, ErrorStatus.WARNING, ErrorSkip.NEVER, DisplayButtons.OK, MessageBoxType.ERROR_MESSAGE, DefaultButton.OK, MessageAlignment.MSGDefault);
				return null;
			}
		}
		/// <summary>
		/// Clears panel.SubDevices, then builds a CDevice for each row of table 0 whose
		/// FullObjectID has a definition in panel.Details.SubDevices. Rows without a matching
		/// definition are skipped. Each added module's properties are parsed from every table after
		/// the first. At least two tables and one row are required; otherwise it returns false.
		/// </summary>
		protected bool GetPanelSubModules(EDUIWorkflowInterfaces.IPanel panel, EDServerInterface.PanelDataType lDataType)
		{
			EDUIWorkflowInterfaces.IDevice oSubModule = null;
			EDUIWorkflowInterfaces.IDeviceType oType = null;
			string sObjectID = null;
			PanelDefinition.IDeviceInstance oDevInst = null;
			string strModRev = null;
			string strModCC = null;
			DataSet PanelModuleInfo = null;
			DataRow PanelModuleData = null;
			try
			{
                PanelModuleInfo = (DataSet) ServerE3TransServer.GetSubModsWithDataType(DBConnect, panel.ID, lDataType);
				// Clearing happens before the data check, so a failed or empty read leaves the
				// panel with no sub-devices.
				panel.SubDevices.Clear();
				if ((PanelModuleInfo != null && PanelModuleInfo.Tables.Count > 1 && PanelModuleInfo.Tables[0].Rows.Count > 0))
				{
					for (int ii = 0; ii <= PanelModuleInfo.Tables[0].Rows.Count - 1; ii++)
					{
						sObjectID = Convert.ToString(PanelModuleInfo.Tables[0].Rows[ii]["FullObjectID"]);
						PanelModuleData = PanelModuleInfo.Tables[0].Rows[ii];

						// A DBNull revision or culture code becomes an empty string before the
						// device type is built.
						if (PanelModuleData["ModRev"] is DBNull)
						{
							strModRev = "";
						}
						else
						{
							strModRev = Convert.ToString(PanelModuleData["ModRev"]);
						}
						if (PanelModuleData["ModCC"] is DBNull)
						{
							strModCC = "";
						}
						else
						{
							strModCC = Convert.ToString(PanelModuleData["ModCC"]);
						}
						oType = GetDeviceType(Convert.ToInt32(PanelModuleData["ModuleType"]), strModRev, strModCC);
						oDevInst = panel.Details.SubDevices[sObjectID];
						// Rows whose FullObjectID gives no device instance add no sub-device and
						// parse no properties.
						if (oDevInst is object)
						{
							// Only modules with a null ParentID are built. Any other parent
							// throws; the catch logs it and returns false, and the remaining rows
							// are not processed.
							if (PanelModuleData["ParentID"] == System.DBNull.Value)
							{
								oSubModule = new CDevice(panel, panel, oDevInst);
							}
							else
							{
								throw new System.NotImplementedException("We don't yet handle non-panel parents");
							}
							int nModuleID = Convert.ToInt32(PanelModuleData["ID"]);
							// -1 stands for "no default sub-module" when the DefaultSubModID
							// column is DBNull.
							int nDefaultSubModID = -1;

							if (PanelModuleData["DefaultSubModID"] != DBNull.Value)
								nDefaultSubModID = Convert.ToInt32(PanelModuleData["DefaultSubModID"]);

							oSubModule.Type = oType;
							oSubModule.ID = Convert.ToInt32(PanelModuleData["ID"]);
							panel.SubDevices.Add(oSubModule);
							// Every table from index 1 on is passed to the parser together with
							// this module's ID and default sub-module ID, so the same tables are
							// scanned once per added module.
							for (int jj = 1; jj <= PanelModuleInfo.Tables.Count - 1; jj++)
							{
								ParseRetrievedSubModProperties(PanelModuleInfo.Tables[jj], oDevInst, nModuleID, nDefaultSubModID);
							}
						}
					}
					// Returns true once table 0 had rows, even if no row matched a definition.
					return true;
				}
			}
			catch (System.Exception Ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", Ex.TargetSite.Name, Ex, ErrorStatus.WARNING, ErrorSkip.NEVER, DisplayButtons.OK, MessageBoxType.ERROR_MESSAGE, DefaultButton.OK, MessageAlignment.MSGDefault);
				return false;
			}
			return false;
		}

		/// <summary>
		/// There is no exception handling here: server errors reach the caller, and otherwise the
		/// method returns true.
		/// </summary>
		public bool SubModuleDelete(EDUIWorkflowInterfaces.IPanelAccount account, int moduleIndex)
		{
			ServerE3TransServer.SubModuleDelete(DBConnect, account.Panel.PanelID, moduleIndex);
			return true;
		}
        /// <summary>
        /// The argument array is positional. Its seven entries are panel ID, module type, full
        /// object ID, revision, culture code, index and false, in the order the server call
        /// receives them.
        /// </summary>
        public bool SetSubModule(IPanelAccount account, int moduleTypeID, string fullObjectID, string moduleRev, string moduleCC, int moduleIndex)
        {
            object[] SubModInfo = { account.Panel.PanelID, moduleTypeID, fullObjectID, moduleRev, moduleCC, moduleIndex, false };
            ServerE3TransServer.SetSubModule(DBConnect, SubModInfo);
            return true;
        }
        /// <summary>
        /// Same seven-entry array as the account overload, but the panel ID is passed directly.
        /// </summary>
        public bool SetSubModule(int PanelID, int moduleTypeID, string fullObjectID, string moduleRev, string moduleCC, int moduleIndex)
        {
            object[] SubModInfo = { PanelID, moduleTypeID, fullObjectID, moduleRev, moduleCC, moduleIndex, false };
            ServerE3TransServer.SetSubModule(DBConnect, SubModInfo);
            return true;
        }
        /// <summary>
        /// The four positional entries are template ID, panel ID, the device's type ID and the
        /// module index. Exceptions are not caught.
        /// </summary>
        public bool SetSubModuleData(int PanelTemplateID, int PanelID, IDevice device, int moduleIndex)
        {
            object[] SubModInfo = { PanelTemplateID, PanelID, device.Type.ID, moduleIndex };
            ServerE3TransServer.SetSubModuleData(DBConnect, SubModInfo);
            return true;
        }

		/// <summary>
		/// Builds a new CDeviceType on every call from the given values, without any lookup or
		/// cache.
		/// </summary>
		protected IDeviceType GetDeviceType(int TypeID, string ModRev, string CC)
		{
			IDeviceType newType = new CDeviceType();
			newType.ID = TypeID;
			newType.Revision = ModRev;
			newType.CultureCode = CC;
			return newType;
		}
		/// <summary>
		/// Makes two PDT_DIFF reads for the panel: panel-level differences, then sub-module
		/// differences. In each, table 0 only serves as a presence check, and the tables from index
		/// 1 on are parsed into oPanelDiffers. Returns true unless an exception occurs, even when
		/// both reads are empty.
		/// </summary>
		public bool GetPanelDifferences(EDUIWorkflowInterfaces.IPanel oPanel, EDUIWorkflowInterfaces.IPanelDifferences oPanelDiffers)
		{
			try
			{
                DataSet objPanel = null;
				objPanel = ServerE3TransServer.GetPanelWithDataType(DBConnect, oPanel.ID, EDServerInterface.PanelDataType.PDT_DIFF);

				if ((objPanel != null && objPanel.Tables.Count > 0 & objPanel.Tables[0].Rows.Count > 0))
				{
					int baseObjectID = oPanel.Details.BaseObjectID;
					// Sub-modules are reloaded only when BaseObjectID equals 110. They are
					// reloaded through GetPanelSubModules with PDT_DIFF data, and its return value
					// is ignored.
					if (baseObjectID == 110)
					{
						oPanel.SubDevices.Clear();
						GetPanelSubModules(oPanel, EDServerInterface.PanelDataType.PDT_DIFF);
					}

					for (int ii = 1; ii <= objPanel.Tables.Count - 1; ii++)
					{
						ParsePanelDifferences(objPanel.Tables[ii], oPanelDiffers, oPanel.PanelDetails);
					}
				}

                objPanel = (DataSet) ServerE3TransServer.GetSubModsWithDataType(DBConnect, oPanel.ID, EDServerInterface.PanelDataType.PDT_DIFF);
				if ((objPanel != null && objPanel.Tables.Count > 0 & objPanel.Tables[0].Rows.Count > 0))
				{
					for (int ii = 1; ii <= objPanel.Tables.Count - 1; ii++)
					{
						ParseSubModuleDifferences(objPanel.Tables[ii], oPanelDiffers, oPanel.PanelDetails);
					}
				}

				return true;
			}
			catch (System.Exception Ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", Ex.TargetSite.Name, Ex, ErrorStatus.WARNING, ErrorSkip.NEVER, DisplayButtons.OK, MessageBoxType.ERROR_MESSAGE, DefaultButton.OK, MessageAlignment.MSGDefault);
				return false;
			}
		}

		/// <summary>
		/// Collects every marked difference into a ChangePanelProperty array and sends it in one
		/// SETALL ChangePanel call. Returns true only when the server reports a count above 0.
		/// Returns true with no server call when nothing is marked.
		/// </summary>
		public bool UpdatePanelDifferences(IPanelDifferences oPanelDiffers)
        {
            int sPosition = 0;
			CPanelDifference oDiffers = null;

			try
			{
				//Determine changes, create change array, then write changes to unit
				if ((oPanelDiffers.AnyMarked))
				{
					EDServerInterface.ChangePanelProperty[] Property = null;
					foreach (IPanelDifference oItem in oPanelDiffers)
					{
						oDiffers = (CPanelDifference)oItem;
						if ((oDiffers.Marked))
						{
							// The array starts null and grows by one for each marked item; for
							// example, three marked items resize it to 1, then 2, then 3.
							Array.Resize(ref Property, sPosition + 1);
							Property[sPosition].PropertyID = oDiffers.ID;
							Property[sPosition].PropertyType = EDServerInterface.PanelDataType.PDT_DIFF;
							Property[sPosition].Value = oDiffers.UploadValue;
							// Module fields are set only for sub-module properties; other entries
							// keep their default module values.
							if (oDiffers.IsSubModProp)
							{
								Property[sPosition].ModuleTypeID = oDiffers.ModuleTypeID.ToString();
								Property[sPosition].ModuleID = oDiffers.ModuleTypeID;
							}
							sPosition = sPosition + 1;
						}
					}
					if ((ServerE3TransServer.ChangePanel(DBConnect, EDServerInterface.PanelOptionType.SETALL, oPanelDiffers.PanelID, Property) > 0))
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				return true;
			}
			catch (System.Exception Ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", Ex.TargetSite.Name, Ex, ErrorStatus.WARNING, ErrorSkip.NEVER, DisplayButtons.OK, MessageBoxType.ERROR_MESSAGE, DefaultButton.OK, MessageAlignment.MSGDefault);
			}
			return false;
		}

        /// <summary>
        /// Creates the XML template cache on first access. Nothing in this code resets it
        /// afterwards.
        /// </summary>
        public CXmlPanelTemplates XMLPanelTemplates
        {
            get
            {
                if (m_XMLPanelTemplates is null)
                {
                    m_XMLPanelTemplates = new CXmlPanelTemplates();
                }

                return m_XMLPanelTemplates;
            }
        }

        /// <summary>
        /// Cache lookup keyed by the template ID as a string. The first request loads the document
        /// through GetPanelXmlDocument and stores it; later requests return the stored entry.
        /// </summary>
        private CXmlPanelTemplate ReturnXMLPanelTemplate(int TemplateID)
        {
            CXmlPanelTemplate xmlPanelTemplate = null;
            if (!XMLPanelTemplates.Contains(TemplateID.ToString()))
            {
                xmlPanelTemplate = new CXmlPanelTemplate(TemplateID, GetPanelXmlDocument(TemplateID), null);
                // The field is non-null here because the Contains check above went through the
                // property getter.
                m_XMLPanelTemplates.Add(xmlPanelTemplate);
            }
            else
            {
                xmlPanelTemplate = XMLPanelTemplates[TemplateID.ToString()];
            }

            return xmlPanelTemplate;
        }

        /// <summary>
        /// A null or empty list returns true without saving. PDO2 panels split the properties by
        /// PropertyType into four groups and merge them into the panel's current XML. Values are
        /// removed against the type's default template, and the result is compressed and stored
        /// through SavePanelImage. Properties of any other type are not merged on this path. Other
        /// panels send the whole list in one SETALL ChangePanel call. A failed save or a logged
        /// exception returns false.
        /// </summary>
        public bool UpdatePanelProperties(IPanelAccount oAccount, List<EDServerInterface.ChangePanelProperty> properties)
        {
            try
            {
                if (properties is null || properties.Count == 0)
                {
                    return true;
                }

                List<EDServerInterface.ChangePanelProperty> intrusionProperties = properties.FindAll(item => item.PropertyType == EDServerInterface.PanelDataType.PDT_PANEL);
                List<EDServerInterface.ChangePanelProperty> fireProperties = properties.FindAll(item => item.PropertyType == EDServerInterface.PanelDataType.PDT_CONV_MODULE);
                List<EDServerInterface.ChangePanelProperty> cameraProperties = properties.FindAll(item => item.PropertyType == EDServerInterface.PanelDataType.PDT_DIFF);
                List<EDServerInterface.ChangePanelProperty> EN50131Properties = properties.FindAll(item => item.PropertyType == EDServerInterface.PanelDataType.PDT_EN50131);

                bool IsValidSave = false;
                var aliasRT_CRT1_BACK_ID = PropertyAliases[PROPERTY_ALIAS.RT_CRT1_BACK_ID, oAccount.Panel.Type];

                if (IsPDO2(oAccount.Panel))
                {
                    // The default template for the panel type supplies the PanelID that keys the
                    // XML template cache.
                    IPanelTemplate panelTemplate = GetDefaultPanelTemplate(oAccount.Panel.Type.ID);
                    CXmlPanelTemplate xmlPanelTemplate = this.ReturnXMLPanelTemplate(panelTemplate.PanelID);
                    var xmlPanelNodeValues = new CXmlPanelValues(GetPanelXmlDocument(oAccount.Panel.PanelID));
                    xmlPanelNodeValues.AddRange(new CXmlPanelValues(intrusionProperties, oAccount.Panel.PanelDetails2), EDServerInterface.PanelDataType.PDT_PANEL);
                    xmlPanelNodeValues.AddRange(new CXmlPanelValues(fireProperties, oAccount.Panel.PanelDetails2), EDServerInterface.PanelDataType.PDT_CONV_MODULE);
                    xmlPanelNodeValues.AddRange(new CXmlPanelValues(cameraProperties, oAccount.Panel.PanelDetails2), EDServerInterface.PanelDataType.PDT_DIFF);
                    xmlPanelNodeValues.AddRange(new CXmlPanelValues(EN50131Properties, oAccount.Panel.PanelDetails2), EDServerInterface.PanelDataType.PDT_EN50131);
                    xmlPanelNodeValues.RemoveDefaultTemplateValues(xmlPanelTemplate);

                    XmlDocument AccountDataXml = xmlPanelNodeValues.GetXmlAccountDocument(oAccount);

                    MemoryStream ms = new MemoryStream();
                    AccountDataXml.Save(ms);
                    // The stream is rewound after Save so Compress reads the XML from its start.
                    ms.Seek(0, SeekOrigin.Begin);
                    ms = ZipHelper.Compress(ms);

                    if (SavePanelImage(oAccount, ms.ToArray()))
                    {
                        IsValidSave = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (ServerE3TransServer.ChangePanel(DBConnect, EDServerInterface.PanelOptionType.SETALL, oAccount.Panel.ID, properties) > 0)
                    {
                        IsValidSave = true;
                    }
                    else
                    {
                        return false;
                    }
                }

                // IsValidSave can only be true here, because both failure branches return false
                // earlier.
                return IsValidSave;
            }
            catch (System.Exception Ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", Ex.TargetSite.Name, Ex, ErrorStatus.WARNING, ErrorSkip.NEVER, DisplayButtons.OK, MessageBoxType.ERROR_MESSAGE, DefaultButton.OK, MessageAlignment.MSGDefault);
            }
            return false;
        }

        /// <summary>
        /// Dates with a year before 1753 are replaced with the current time; for example, a default
        /// DateTime in year 1 becomes now. Then the last-modified fields are stamped and every
        /// account field is sent positionally with the INFO option. Exceptions are not caught.
        /// Convert.ToByte throws when PanelStatusID lies outside 0 to 255. Returns true only when
        /// the server reports a count above 0.
        /// </summary>
        public bool UpdatePanelAccount(IPanelAccount oAccount)
        {
            if (oAccount.InstallationDate.Year < 1753)
            {
                oAccount.InstallationDate = DateTime.Now;
            }
            if (oAccount.CreationDate.Year < 1753)
            {
                oAccount.CreationDate = DateTime.Now;
            }
            oAccount.LastModifiedDate = DateTime.Now;
            oAccount.LastModifiedBy = CurrentOperator.UserName;

            if (ServerE3TransServer.ChangePanel(DBConnect, EDServerInterface.PanelOptionType.INFO,
                oAccount.Panel.ID,
                oAccount.AccountNumber,
                oAccount.AccountExtension.ID,
                oAccount.Panel.Type.Revision,
                oAccount.Panel.Type.CultureCode,
                oAccount.Customer.ID,
                oAccount.Folder.ID,
                Convert.ToByte(oAccount.PanelStatusID),
                oAccount.InstallationDate,
                oAccount.CreatedBy,
                oAccount.CreationDate,
                oAccount.LastModifiedBy,
                oAccount.LastModifiedDate,
                oAccount.PanelPhone,
                oAccount.Comment,
                oAccount.OemResult,
                oAccount.SerialNumber,
                oAccount.EncryptionKey) > 0) {
                return true;
            }
            else
            {
                return false;
            }
		}
		/// <summary>
		/// Returns true only when the server reports a count above 0. Exceptions are logged through
		/// an overload that omits the method name and passes Cancel and YESNO options.
		/// </summary>
		public bool SetPanelContacted(IPanelAccount oAccount)
		{
			try
			{
                if ((ServerE3TransServer.SetPanelContacted(DBConnect, oAccount.Panel.PanelID) > 0))
                {
                    return true;
                }
            }
            catch (Exception Ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", Ex, ErrorStatus.WARNING, ErrorSkip.NEVER, DisplayButtons.Cancel, MessageBoxType.YESNO, DefaultButton.OK, MessageAlignment.MSGDefault);
            }
			return false;
		}
		#endregion
	}
}
