/*
 * Loads, merges and saves panel account records for the workflow object, working with two panel
 * models: PDO2 panels, whose properties live in PanelDetails2 and are stored as a compressed XML
 * blob, and older panels, whose properties are stored as typed rows. GetAccount calls GetPanel,
 * which fills the panel from the database; for PDO2 panels GetPanel first merges the default panel
 * template through MergeDefaultAndAccountDetails. GetAccount then copies the account columns and
 * applies validation and operator access limits. ChangeBatchJobProps writes changes back,
 * reloading the account first for PDO2 panels and reusing the cached m_defaultXMLTemplate across
 * calls. The remaining methods forward single operations to ServerE3TransServer.
 */
using CommonTools;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using EDUIWorkflowInterfaces;

using PanelDefinition;
using PanelDefinition2;

namespace __UIWorkFlow
{
	public partial class __UIWorkFlow : EDUIWorkflowInterfaces.IPanelAccountWorkflow, EDUIWorkflowInterfaces.IWFSystem, EDUIWorkflowInterfaces.IWFPanelAccount, EDUIWorkflowInterfaces.IWFPanel, EDUIWorkflowInterfaces.IWFPanelTemplate, EDUIWorkflowInterfaces.IWFJob, EDUIWorkflowInterfaces.IWFJobTemplate, EDUIWorkflowInterfaces.IWFJobHistory, EDUIWorkflowInterfaces.IWFCustomer, EDUIWorkflowInterfaces.IWFAccountFolder, EDUIWorkflowInterfaces.IWFAccountExtension, EDUIWorkflowInterfaces.IWFOperator, EDUIWorkflowInterfaces.IWFUserGroup, EDUIWorkflowInterfaces.IWFJobSecurityData, EDUIWorkflowInterfaces.IWFSubDevices
	{
		#region Public Methods

		/// <summary>
		/// Fills CurrentAccount.PanelDetails2 with the values of the default template for the
		/// panel's type. When no default template exists, the blob for ID 0 is read instead.
		/// GetPanel calls this before parsing the stored blob, so the stored values are parsed into
		/// details that already hold the template values.
		/// </summary>
		public void MergeDefaultAndAccountDetails(IPanel CurrentAccount)
		{
			IPanelTemplate oDefaultPanelTemplate = GetDefaultPanelTemplate(CurrentAccount.Type.ID);
			int iPanelTemplate = oDefaultPanelTemplate != null ? oDefaultPanelTemplate.PanelID : 0;
			byte[] arrTemplateBuffer = ReturnBlob(DBConnect, iPanelTemplate);

			//Begin:: Load Panel Template XML
			using (MemoryStream memTemplate = CommonTools.ZipHelper.Decompress(arrTemplateBuffer, 0, arrTemplateBuffer.Length))
			{
				XmlDocument xmlTemplateDoc = new XmlDocument();

				// An empty or null decompressed stream is not loaded, but the empty document is
				// still passed to ParseRetrievedDataProperties below.
				if (memTemplate != null && memTemplate.Length > 0)
				{
					xmlTemplateDoc.Load(memTemplate);
				}

				ParseRetrievedDataProperties(xmlTemplateDoc, CurrentAccount.PanelDetails2, false);

				// The raw buffer and the parsed document references are cleared before the forced
				// collection, so both can be reclaimed.
				arrTemplateBuffer = null;
				xmlTemplateDoc = null;

				GC.Collect();
			}
			//End:: Load Panel Template XML
		}

		/// <summary>
		/// Saves an edited account. oChangePanelProperty must be a ChangePanelProperty array,
		/// because the cast throws for any other type. PDO2 panels have their changes folded into
		/// PanelDetails2 and sent as one compressed XML blob. Other panels send each property as a
		/// typed row first. Both paths then send a ChangePanel operation with the account fields.
		/// The method returns true only when that final call reports more than zero, so the result
		/// of the earlier row update is overwritten. Exceptions are rethrown to the caller.
		/// </summary>
		public bool ChangeBatchJobProps(IPanelAccount oAccount, object oChangePanelProperty, int iAcctExtAction)
		{
			bool ok = false;

			BridaFen.Enterprise.Downloader.Server.ChangePanelProperty[] changePanelPropertyArray = null;

			IPropertyAlias oNumStates = null;
			IPropertyAlias oVersion = null;
			
			if (oChangePanelProperty != null)
			{
				changePanelPropertyArray = (BridaFen.Enterprise.Downloader.Server.ChangePanelProperty[])oChangePanelProperty;
			}

			try
			{
				List<BridaFen.Enterprise.Downloader.Server.ChangePanelProperty> lstValid = new List<BridaFen.Enterprise.Downloader.Server.ChangePanelProperty>();
				List<BridaFen.Enterprise.Downloader.Server.ChangePanelProperty> lstVer = new List<BridaFen.Enterprise.Downloader.Server.ChangePanelProperty>();

				// This stream stays empty on the non-PDO2 path, so xml.ToArray() then adds an
				// empty byte array as the last ChangePanel parameter.
				MemoryStream xml = new MemoryStream();

				if (IsPDO2(oAccount.Panel))
				{
					//oAccount.Panel is of type IPanel. We need a  
					//specific panel type of CDeviceDefinition.
					foreach (PanelDefinition2.CDeviceDefinition def in PanelDefinitions2)
					{
						// The account's PanelDetails2 is replaced with a fresh instance for the
						// matching definition, discarding any values it held. GetAccount below
						// then refills it from the template and the database before the incoming
						// changes are applied.
						if (def.FullObjectID == oAccount.Panel.Type.ID.ToString())
						{
							oAccount.Panel.PanelDetails2 = CreatePanelDetails2(def.FullObjectID);
							break;
						}
					}

					if (!GetAccount(oAccount))
						return false;

					if (oAccount.Panel.PanelDetails2 != null)
					{
						// Only non-null incoming values are copied, and only into SavedValue. A
						// null entry leaves the stored SavedValue untouched.
						for (int i = 0; i < changePanelPropertyArray.Length; i++)
						{
							// if the new Value is not null and the new value does not match the saved value
							if ((changePanelPropertyArray[i].Value != null) &&
								(changePanelPropertyArray[i].Value != oAccount.Panel.PanelDetails2[changePanelPropertyArray[i].PropertyID].SavedValue))
							{

								oAccount.Panel.PanelDetails2[changePanelPropertyArray[i].PropertyID].SavedValue = changePanelPropertyArray[i].Value;
							}

						}

						IPanelTemplate template = GetDefaultPanelTemplate(oAccount.Panel.Type.ID);

						// m_defaultXMLTemplate is shared across calls and rebuilt only when the
						// panel type differs, so consecutive saves for the same type reuse one
						// parsed template. The template fetched above is used only when such a
						// rebuild happens.
						if (m_defaultXMLTemplate == null || m_defaultXMLTemplate.PanelTypeID != oAccount.Panel.Type.ID)
						{
							m_defaultXMLTemplate = new CXmlPanelTemplate(template.ID, GetPanelXmlDocument(template.PanelID), null);
						}

						CXmlPanelValues panelValues = new CXmlPanelValues(oAccount.Panel.PanelDetails2, m_defaultXMLTemplate);
						panelValues.GetXmlAccountDocument(oAccount).Save(xml);

						// The stream is rewound after saving so Compress reads the document from
						// the start. After that, xml refers to the compressed stream, whose bytes
						// are sent at the end.
						xml.Seek(0, SeekOrigin.Begin);

						xml = CommonTools.ZipHelper.Compress(xml);

					}
					else
					{
						return false;
					}
				}
				else if (oAccount != null)
				{
					// Both aliases are resolved for the panel's type, and their PropID is compared
					// against every incoming property below.
					oNumStates = PropertyAliases[PROPERTY_ALIAS.TELINE_STATES, oAccount.Panel.Type];
					oVersion = PropertyAliases[PROPERTY_ALIAS.FIRMWARE, oAccount.Panel.Type];

					// Each incoming property becomes a ValidAccountExtensionValue row. The
					// TELINE_STATES property is queued only when iAcctExtAction is 3, 4 or 5, and
					// any other action drops it. The FIRMWARE property is queued twice, once as a
					// valid value and once into lstVer as a RevisionNumber. Every other property
					// also carries its module type and module ID.
					for (int i = 0; i < changePanelPropertyArray.Length; i++)
					{
						if (changePanelPropertyArray[i].PropertyID == oNumStates.PropID)
						{
							switch (iAcctExtAction)
							{
								case 3:
									lstValid.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(changePanelPropertyArray[i].PropertyID, BridaFen.Enterprise.Downloader.Server.PanelDataType.ValidAccountExtensionValue, changePanelPropertyArray[i].Value));
									break;
								case 4:
									lstValid.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(changePanelPropertyArray[i].PropertyID, BridaFen.Enterprise.Downloader.Server.PanelDataType.ValidAccountExtensionValue, changePanelPropertyArray[i].Value));
									break;
								case 5:
									lstValid.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(changePanelPropertyArray[i].PropertyID, BridaFen.Enterprise.Downloader.Server.PanelDataType.ValidAccountExtensionValue, changePanelPropertyArray[i].Value));
									break;
							}

						}
						else
						{
							if (changePanelPropertyArray[i].PropertyID == oVersion.PropID)
							{
								lstVer.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(changePanelPropertyArray[i].PropertyID, BridaFen.Enterprise.Downloader.Server.PanelDataType.RevisionNumber, changePanelPropertyArray[i].Value));
								lstValid.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(changePanelPropertyArray[i].PropertyID, BridaFen.Enterprise.Downloader.Server.PanelDataType.ValidAccountExtensionValue, changePanelPropertyArray[i].Value));
							}
							else
							{
								lstValid.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(changePanelPropertyArray[i].PropertyID, BridaFen.Enterprise.Downloader.Server.PanelDataType.ValidAccountExtensionValue, changePanelPropertyArray[i].Value, changePanelPropertyArray[i].ModuleTypeID, changePanelPropertyArray[i].ModuleID));
							}
						}
					}

					try
					{
						// lstVer is sent only after the valid-data update reports more than zero.
						// With an empty lstValid neither list is sent, and the method still goes
						// on to the ChangePanel operation.
						if (lstValid != null && lstValid.Count > 0 && ServerE3TransServer.ChangePanel(DBConnect, BridaFen.Enterprise.Downloader.Server.PanelOptionType.ChangeValidPanelData, oAccount.Panel.ID, lstValid) > 0)
						{
							ok = true;

							if (lstVer != null && lstVer.Count > 0)
							{
								ServerE3TransServer.ChangePanel(DBConnect, BridaFen.Enterprise.Downloader.Server.PanelOptionType.ChangeValidPanelData, oAccount.Panel.ID, lstVer);
							}
						}
					}
					catch (Exception e)
					{
						// The failure is logged and rethrown, and the outer catch passes it on
						// unchanged.
						m_ErrorClassObject.AddErrorToEventLog("", e, ErrorStatus.Fail, ErrorSkip.ExitSFunction, DisplayButtons.DisplayNone, MessageBoxType.Warning, DefaultButton.Button1, MessageAlignment.CenterOnApplication);
						throw;
					}

				}



				// Years before 1753, such as DateTime.MinValue (year 1) on an account whose date
				// was never set, are replaced with the current time before being sent.
				if (oAccount.InstallationDate.Year < 1753)
				{
					oAccount.InstallationDate = System.DateTime.Now;
				}

				if (oAccount.CreationDate.Year < 1753)
				{
					oAccount.CreationDate = System.DateTime.Now;
				}

				oAccount.LastModifiedDate = System.DateTime.Now;
				oAccount.LastModifiedBy = CurrentOperator.UserName;

				// A single ChangePanel operation carries the account fields as positional
				// parameters. The XML bytes, compressed for PDO2 panels and empty otherwise, go
				// last.
				BridaFen.Enterprise.Downloader.Server.PanelOperation[] oPanelOp = new BridaFen.Enterprise.Downloader.Server.PanelOperation[1];
				oPanelOp[0] = new BridaFen.Enterprise.Downloader.Server.PanelOperation(BridaFen.Enterprise.Downloader.Server.PanelOptionType.ChangePanel);
				oPanelOp[0].AddParameter(oAccount.Panel.PanelID);
				oPanelOp[0].AddParameter(oAccount.Panel.AccountNumber.ToString());
				if (oAccount.Panel.AccountExtension.ID == -1)
					oPanelOp[0].AddParameter(WF_CONSTANTS.INVALID_ID); // We can't have -1 in the db so change it to 0
				else
					oPanelOp[0].AddParameter(oAccount.Panel.AccountExtension.ID);
				oPanelOp[0].AddParameter(oAccount.Panel.Type.Revision);
				oPanelOp[0].AddParameter(oAccount.Panel.Type.CultureCode);
				oPanelOp[0].AddParameter(oAccount.Customer.ID);
				oPanelOp[0].AddParameter(oAccount.Folder.ID);
				oPanelOp[0].AddParameter(Convert.ToByte(oAccount.PanelStatusID));
				oPanelOp[0].AddParameter(oAccount.InstallationDate);
				oPanelOp[0].AddParameter(oAccount.CreatedBy);
				oPanelOp[0].AddParameter(oAccount.CreationDate);
				oPanelOp[0].AddParameter(oAccount.LastModifiedBy);
				oPanelOp[0].AddParameter(oAccount.LastModifiedDate);
				oPanelOp[0].AddParameter(oAccount.PanelPhone);
				oPanelOp[0].AddParameter(oAccount.Comment);
				oPanelOp[0].AddParameter(oAccount.OemResult);
				oPanelOp[0].AddParameter(oAccount.SerialNumber);
				oPanelOp[0].AddParameter(oAccount.EncryptionKey);
				oPanelOp[0].AddParameter(xml.ToArray());

				if(ServerE3TransServer.ChangePanel(DBConnect, oPanelOp) > 0)
					ok = true;
				else
					ok = false;

				return ok;
			}
			catch (Exception)
			{
				throw;
			}
		}


		/// <summary>
		/// Forwards the job ID and new number as a two-element object array and returns the status
		/// from the server call without interpreting it.
		/// </summary>
		public int ChangePanelPhoneInJob(int JobID, string NewPhoneNum)
		{
			int jobStatus = 0;

			jobStatus = ServerE3TransServer.ChangeJobPhone(DBConnect, new object[] { JobID, NewPhoneNum});

			return jobStatus;

		}

		/// <summary>
		/// Returns the first account extension whose non-empty PanelExtensionValue is a suffix of
		/// strNewVal, or has strNewVal as its suffix, or null when none matches. For example,
		/// strNewVal "1234" matches an extension value "34", and "4" matches "1234". Extensions
		/// with empty values are skipped. An empty strNewVal matches the first extension with any
		/// value, since every string ends with the empty string.
		/// </summary>
		public IAccountExtension VerifyUniqueMappingValue(string strNewVal)
		{
			IAccountExtension result = null;

			foreach (IAccountExtension ext in AccountExtensions)
			{
				if (!string.IsNullOrEmpty(ext.PanelExtensionValue) && strNewVal.EndsWith(ext.PanelExtensionValue))
				{
					result = ext;
					break;
				}
				else if (!string.IsNullOrEmpty(ext.PanelExtensionValue) && ext.PanelExtensionValue.EndsWith(strNewVal))
				{
					result = ext;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Converts sData into ChangePanelProperty entries, reading property IDs from row 1 and
		/// values from row 3; the second dimension indexes the records. With second-dimension
		/// bounds 1 to 3, the array has 3 - 1 + 1 = 3 entries, filled at offsets 0, 1 and 2. Every
		/// entry is sent as RevisionNumber. Returns the server's count, or 0 after logging an
		/// exception. iNumRecordsChanged is only the loop index, not a count.
		/// </summary>
		public int UpdateChangedProperties(IPanelAccount oAccount, object[,] sData)
		{
			int iNumRecordsChanged = 0;
			int loPropertyID = 0;
			int hiPropertyID = 0;

			try
			{
				loPropertyID = sData.GetLowerBound(1);
				hiPropertyID = sData.GetUpperBound(1);

				BridaFen.Enterprise.Downloader.Server.ChangePanelProperty[] panelArray = new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty[hiPropertyID - loPropertyID + 1];

				for (iNumRecordsChanged = loPropertyID; iNumRecordsChanged <= hiPropertyID; iNumRecordsChanged++)
				{
					panelArray[iNumRecordsChanged - loPropertyID].PropertyID = System.Convert.ToString(sData[1, iNumRecordsChanged]);
					panelArray[iNumRecordsChanged - loPropertyID].PropertyType = BridaFen.Enterprise.Downloader.Server.PanelDataType.RevisionNumber;
					panelArray[iNumRecordsChanged - loPropertyID].Value = sData[3, iNumRecordsChanged];
				}


				return ServerE3TransServer.ChangePanel(DBConnect, BridaFen.Enterprise.Downloader.Server.PanelOptionType.ChangeValidPanelData, oAccount.Panel.ID, panelArray);
			}
			catch (Exception excep)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", excep.TargetSite.Name, excep, ErrorStatus.Fail, ErrorSkip.StayInSFunction, DisplayButtons.DisplayOkOnly, MessageBoxType.Stop, DefaultButton.Button1, MessageAlignment.CenterOnApplication);
			}

			return 0;
		}


		/// <summary>
		/// Returns true only when the server reports more than zero for the full delete.
		/// </summary>
		public bool DeleteAccount(int lAccountID)
		{
			bool bSuccess = false;

			if (ServerE3TransServer.DeletePanelFully(DBConnect, BridaFen.Enterprise.Downloader.Server.PanelOptionType.DeletePanel, lAccountID) > 0)
			{
				bSuccess = true;
			}

			return bSuccess;
		}


		/// <summary>
		/// Fills oAccount from the first row returned by GetPanel, after GetPanel has filled
		/// oAccount.Panel. Date and integer columns are copied only when they hold the expected
		/// type, so DBNull leaves the current value. Returns false when GetPanel finds no row or
		/// any step throws. The exception is logged, not rethrown.
		/// </summary>
		public bool GetAccount(IPanelAccount oAccount)
		{
			try
			{
				DataSet ds = null;

				if (GetPanel(oAccount.Panel, ref ds))
				{
					DataRow dr = null;

					dr = ds.Tables[0].Rows[0];

					object aobjField = null;

					// Determine the type and set the value to something useful
					oAccount.Comment = Convert.ToString(dr["Comment"].ToString());

					oAccount.ID = System.Convert.ToInt32(dr["PKID"]);

					aobjField = dr["InstallationDate"];
					if (aobjField is System.DateTime)
					{
						oAccount.InstallationDate = (System.DateTime)aobjField;
					}

					oAccount.CreatedBy = Convert.ToString(dr["AccountCreatedBy"].ToString());

					aobjField = dr["AccountCreatedDate"];
					if (aobjField is System.DateTime)
					{
						oAccount.CreationDate = (System.DateTime)aobjField;
					}

					oAccount.LastModifiedBy = Convert.ToString(dr["LastModifiedBy"].ToString());

					aobjField = dr["LastModifiedDate"];
					if (aobjField is System.DateTime)
					{
						oAccount.LastModifiedDate = (System.DateTime)aobjField;
					}

					if (dr["FolderID"] is int)
						oAccount.Folder.ID = System.Convert.ToInt32(dr["FolderID"]);

					if (dr["PanelStatusID"] is int)
						oAccount.PanelStatusID = System.Convert.ToInt32(dr["PanelStatusID"]);

					if (dr["CustomerID"] is int)
						oAccount.Customer.ID = System.Convert.ToInt32(dr["CustomerID"]);


					oAccount.PanelPhone = Convert.ToString(dr["PanelPhone"].ToString());

					// Column 19 is read by position rather than by name, so the query's column
					// order must keep the last full upload date in that slot.
					aobjField = dr[19];
					if (aobjField is System.DateTime)
					{
						oAccount.LastFullUploadDate = (System.DateTime)aobjField;
					}

					//Check if LastPanelContact column exists first
					//If DB is newer the column exists
					//if value is null set boolean to false; otherwise set true
					if (dr.Table.Columns.Contains("LastPanelContact") && 
						dr["LastPanelContact"] is System.DateTime)
						oAccount.LastPanelContactDate = (System.DateTime)dr["LastPanelContact"];

					// PanelContacted is true whenever the column holds any non-null value. When
					// the column is absent, both contact fields keep their previous values.
					if (dr.Table.Columns.Contains("LastPanelContact"))
						oAccount.PanelContacted = dr["LastPanelContact"] is System.DBNull ? false : true;

					if (dr.Table.Columns.Contains("OEMResult"))
						oAccount.OemResult = Convert.ToInt32(dr["OEMResult"]);

					// PDO2 panels read the downloader and dealer codes from PanelDetails2 through
					// their property aliases, while other panels read them from columns 22 and 23
					// by position. A missing dealer alias yields an empty string, while a missing
					// downloader alias leaves DownloaderCode unchanged.
					if (IsPDO2(oAccount.Panel))
					{
						if (PropertyAliases.Contains(PROPERTY_ALIAS.DOWNLOADER_CODE, oAccount.Panel.Type))
							oAccount.DownloaderCode = Convert.ToString(oAccount.Panel.PanelDetails2[PropertyAliases[PROPERTY_ALIAS.DOWNLOADER_CODE, oAccount.Panel.Type].PropID].Value);

						if (PropertyAliases.Contains(PROPERTY_ALIAS.DEALER_CODE, oAccount.Panel.Type))
							oAccount.DealerCode = Convert.ToString(oAccount.Panel.PanelDetails2[PropertyAliases[PROPERTY_ALIAS.DEALER_CODE, oAccount.Panel.Type].PropID].Value);
						else
							oAccount.DealerCode = string.Empty;
					}
					else
					{
						oAccount.DownloaderCode = Convert.ToString(dr[22].ToString());
						oAccount.DealerCode = Convert.ToString(dr[23].ToString());
					}

					if (dr.Table.Columns.Contains("SerialNumber"))
						oAccount.SerialNumber = Convert.ToString(dr["SerialNumber"]);

					if (dr.Table.Columns.Contains("EncryptionKey"))
						oAccount.EncryptionKey = Convert.ToString(dr["EncryptionKey"]);
					
					// For PDO2 panels, the EncryptionKey read from the column is overwritten by
					// the property value, or emptied when the type has no such alias. Validation
					// runs after every field is set, and the access limits for CurrentOperator's
					// rights are applied last.
					if (IsPDO2(oAccount.Panel))
					{
                        if (PropertyAliases.Contains(PROPERTY_ALIAS.ENCRYPTION_KEY, oAccount.Panel.Type))
                            oAccount.EncryptionKey = Convert.ToString(oAccount.Panel.PanelDetails2[PropertyAliases[PROPERTY_ALIAS.ENCRYPTION_KEY, oAccount.Panel.Type].PropID].Value);
						else
							oAccount.EncryptionKey = string.Empty;

						Validation2.PanelValidation.ValidateAccount(oAccount);
						Validation2.PanelValidation.LimitPropertyAccess(oAccount.Panel.PanelDetails2, CurrentOperator.UserRights);
					}
					else
					{
						Validation.PanelValidation.ValidateAccount(oAccount);
						Validation.PanelValidation.LimitPropertyAccess(oAccount.Panel.PanelDetails, CurrentOperator.UserRights);
					}

					return true;
				}
			}
			catch (Exception e)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", e.TargetSite.Name, e, ErrorStatus.Fail, ErrorSkip.StayInSFunction, DisplayButtons.DisplayOkOnly, MessageBoxType.Stop, DefaultButton.Button1, MessageAlignment.CenterOnApplication);
				return false;
			}

			return false;
		}

		//Returns the dataset from the database
		private bool GetPanel(IPanel panel, ref DataSet ds)
		{
			// PDO2 panels: PanelDetails2 is created if needed and filled with the default template
			// values, then the stored PanelDetails blob is parsed into it. A null blob is parsed
			// as an empty array. Other panels fetch rows of type ValidAccountExtensionValue
			// instead.
			if (IsPDO2(panel))
			{
				if (panel.PanelDetails2 == null)
					CreatePanelDetails(panel);

				//Merge the Default Panel Template XML with the Job Details
				MergeDefaultAndAccountDetails(panel);

				ds = ServerE3TransServer.GetPanelWithBlob(DBConnect, panel.ID);

				byte[] details = new byte[0];

				//Get panel details from DB (XML blob)
				if (!ds.Tables[0].Rows[0].IsNull("PanelDetails"))
					details = (byte[])ds.Tables[0].Rows[0]["PanelDetails"];

				ParseRetrievedProperties(details, panel.PanelDetails2);
			}
			else
			{
				ds = ServerE3TransServer.GetPanelWithDataType(DBConnect, panel.ID, BridaFen.Enterprise.Downloader.Server.PanelDataType.ValidAccountExtensionValue);
			}

			// Columns of the first row are read by position: 0 panel ID, 1 type ID, 2 account
			// number, 3 account extension key, 4 revision, 5 culture code.
			if (ds != null && ds.Tables.Count > 0 & ds.Tables[0].Rows.Count > 0)
			{
				panel.ID = System.Convert.ToInt32(ds.Tables[0].Rows[0][0]);
				panel.AccountNumber = Convert.ToString(ds.Tables[0].Rows[0][2].ToString());
				if (!(ds.Tables[0].Rows[0][3] is System.DBNull))
					panel.AccountExtension = AccountExtensions[System.Convert.ToInt32(ds.Tables[0].Rows[0][3]).ToString()];
				else
					panel.AccountExtension = null;
				// An extension resolved with ID -1 is replaced by the entry keyed "0", so the
				// panel never keeps the -1 extension.
				if (panel.AccountExtension != null && panel.AccountExtension.ID == -1)
					panel.AccountExtension = (IAccountExtension)AccountExtensions["0"];

				panel.Type.ID = System.Convert.ToInt32(ds.Tables[0].Rows[0][1]);

				if (PanelTypes[panel.Type.ID.ToString()] != null)
				{
					//set the name
					panel.Type.Name = PanelTypes[panel.Type.ID.ToString()].Name;
				}

				// An empty revision column keeps whatever revision the panel type already had.
				if (!string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[0][4].ToString())))
					panel.Type.Revision = Convert.ToString(ds.Tables[0].Rows[0][4].ToString());
				panel.Type.CultureCode = Convert.ToString(ds.Tables[0].Rows[0][5].ToString());
				IPropertyAlias oVersionPropAlias = null;
				// The next line will throw an exception if the property name doesn't exist
				try
				{
					oVersionPropAlias = PropertyAliases[PROPERTY_ALIAS.TELINE_STATES, panel.Type];
					if (oVersionPropAlias != null)
						panel.ExtensionPropID = oVersionPropAlias.PropID;
					else
						panel.ExtensionPropID = null;
				}
				catch (Exception ex)
				{
					panel.ExtensionPropID = null;
					System.Diagnostics.Trace.WriteLine(ex.Message);
				}
				if (!IsPDO2(panel) && panel.PanelDetails == null)
					panel.PanelDetails = CreatePanelDetails(panel.Type.ID.ToString());

				// The sub-device list is cleared on every load and refilled below only when the
				// database and definition allow it.
				panel.SubDevices.Clear();
				if (ds.Tables.Count > 1)
				{
					// Tables after the first hold property rows and are parsed into PanelDetails,
					// starting at table index 1.
					ParseRetrievedProperties(ds.Tables, 1, panel.PanelDetails);
				}

				// Both Value and SavedValue of the PanelVersion property are set to the revision,
				// so the two agree after loading.
				if (panel.PanelDetails != null && panel.PanelDetails[panel.PanelDetails.FullObjectName + ".PanelVersion"] != null)
				{
					panel.PanelDetails[panel.PanelDetails.FullObjectName + ".PanelVersion"].Value = panel.Type.Revision;
					panel.PanelDetails[panel.PanelDetails.FullObjectName + ".PanelVersion"].SavedValue = panel.Type.Revision;
				}

				// Sub-modules are loaded only when the database version's major number is above 3
				// and the definition lists supported sub-devices. For example, a DBVersion of
				// "4.0" qualifies and "3.9" does not.
				if (Preferences.DBVersion != null && Preferences.DBVersion.Length > 0 && new Version(Preferences.DBVersion).Major > 3)
				{
					if (panel.Details2 != null)//only Panel2 has multiple commlines, so only do this if it is panel 2
					{
						if (PanelDefinitions2[panel.Type.ID.ToString()].SupportedSubDevices.Count > 0)
						{
							GetPanelSubModules(panel, BridaFen.Enterprise.Downloader.Server.PanelDataType.ValidAccountExtensionValue);
						}
					}
					else if (panel.Details != null && panel.Details.SupportedSubDevices.Count > 0)
					{
						GetPanelSubModules(panel, BridaFen.Enterprise.Downloader.Server.PanelDataType.ValidAccountExtensionValue);
					}
				}

				// The firmware property is marked External for download and editing, and the
				// downloader code and dealer code are marked External for download. On PDO2 panels
				// the encryption key is also marked for download. All of this happens before
				// LimitPropertyAccess applies the operator's rights. This lookup expects a
				// FIRMWARE alias for the type.
				string fullPropID = PropertyAliases[PROPERTY_ALIAS.FIRMWARE, panel.Type].PropID;
				PanelDefinition.IObjectInstance instance = null;

				if (!IsPDO2(panel))
				{
					instance = panel.PanelDetails[fullPropID];
					instance.Security.Downloadable = PanelDefinition.COMPONENT_SCOPE.External;
					instance.Security.Editable = PanelDefinition.COMPONENT_SCOPE.External;

					fullPropID = PropertyAliases[PROPERTY_ALIAS.DOWNLOADER_CODE, panel.Type].PropID;
					instance = panel.PanelDetails[fullPropID];
					instance.Security.Downloadable = PanelDefinition.COMPONENT_SCOPE.External;

					if (PropertyAliases.Contains(PROPERTY_ALIAS.DEALER_CODE, panel.Type))
					{
						instance = panel.PanelDetails[PropertyAliases[PROPERTY_ALIAS.DEALER_CODE, panel.Type].PropID];
						if (instance != null)
							instance.Security.Downloadable = PanelDefinition.COMPONENT_SCOPE.External;
					}

					Validation.PanelValidation.LimitPropertyAccess(panel.PanelDetails, CurrentOperator.UserRights);
				}
				else
				{
					PanelDefinition2.CObjectInstance objInstance = panel.PanelDetails2[fullPropID];
					objInstance.Security.Downloadable = PanelDefinition2.COMPONENT_SCOPE.External;
					objInstance.Security.Editable = PanelDefinition2.COMPONENT_SCOPE.External;

					fullPropID = PropertyAliases[PROPERTY_ALIAS.DOWNLOADER_CODE, panel.Type].PropID;
					objInstance = panel.PanelDetails2[fullPropID];
					objInstance.Security.Downloadable = PanelDefinition2.COMPONENT_SCOPE.External;

                    // On PDO2 panels, the dealer code and the fixed property ID below mark every
                    // sibling under their parent as downloadable, not only themselves.
                    if (PropertyAliases.Contains(PROPERTY_ALIAS.DEALER_CODE, panel.Type))
                    {
                        objInstance = panel.PanelDetails2[PropertyAliases[PROPERTY_ALIAS.DEALER_CODE, panel.Type].PropID];
                        if (objInstance != null)
                            SetDownloadableProperties(objInstance.Parent.Children, PanelDefinition2.COMPONENT_SCOPE.External);
                    }

					objInstance = panel.PanelDetails2["310.3(5).1"];
					if (objInstance != null)
						SetDownloadableProperties(objInstance.Parent.Children, PanelDefinition2.COMPONENT_SCOPE.External);

					if (PropertyAliases.Contains(PROPERTY_ALIAS.ENCRYPTION_KEY, panel.Type))
					{
						objInstance = panel.PanelDetails2[PropertyAliases[PROPERTY_ALIAS.ENCRYPTION_KEY, panel.Type].PropID];
						if (objInstance != null)
							objInstance.Security.Downloadable = PanelDefinition2.COMPONENT_SCOPE.External;
					}

					Validation2.PanelValidation.LimitPropertyAccess(panel.PanelDetails2, CurrentOperator.UserRights);
				}

				// Returns true once a row was found. False means no row, and ds may then be null
				// or empty.
				return true;
			}

			return false;
		}

		#endregion
	}
}
