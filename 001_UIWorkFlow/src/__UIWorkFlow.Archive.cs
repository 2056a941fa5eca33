/*
 * Archives, restores and deletes panel accounts, and reads and writes database option values, by
 * packing account fields into PanelOperation parameter lists and sending them to
 * ServerE3TransServer over DBConnect. AddArchivedAccount and SavePanelImage each flatten one
 * account and its panel image bytes into a single operation. RestoreAccount rebuilds a live
 * account from archived data by resolving its extension, customer, folder and default template,
 * then adds the account and its sub-modules and can remove the archive row. Dates before 1753 are
 * replaced because SQL Server's datetime type cannot hold earlier values. Most methods log
 * failures through m_ErrorClassObject and rethrow, while the option and difference methods log and
 * return a fallback.
 */
using System;
using System.Runtime.CompilerServices;
using System.Data;
using System.Data.SqlTypes;

using EDUIRes;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using BridaFen.Enterprise.Downloader.Server;
using PanelDefinition;
using IDeviceType = EDUIWorkflowInterfaces.IDeviceType;
using Validation;

namespace __UIWorkFlow
{
	public partial class __UIWorkFlow : IPanelAccountWorkflow, IWFSystem, IWFPanelAccount, IWFPanel, IWFPanelTemplate, IWFJob, IWFJobTemplate, IWFJobHistory, IWFCustomer, IWFAccountFolder, IWFAccountExtension, IWFOperator, IWFUserGroup, IWFJobSecurityData, IWFSubDevices
	{
		/// <summary>
		/// Returns the server's result for the archive insert; the panel ID is passed separately
		/// from the parameter list.
		/// </summary>
		private int AddArchivedAccount(IPanelAccount oAccount, string sArchiveUser, Byte[] byteArrayPanelData)
		{
			PanelOperation[] aoParams;
			int aiRet;
			
			try
			{
				aoParams = null;
				
				aoParams = new PanelOperation[1];
				
				// Parameters are positional, so inserting or reordering one shifts every later
				// position in the operation.
				aoParams[0] = new PanelOperation(PanelOptionType.panStoreArchivedPanelData);
				aoParams[0].AddParameter(oAccount.Panel.AccountNumber.ToString());
				
				// An extension ID of -1 means no extension, which is archived as an empty string.
				if (oAccount.Panel.AccountExtension.ID == - 1)
				{
					aoParams[0].AddParameter("");
				}
				else
				{
					aoParams[0].AddParameter(oAccount.Panel.AccountExtension.Extension);
				}
				
				// aiRet briefly holds the panel type ID here and is overwritten later by the
				// server result.
				aiRet = oAccount.Panel.Type.ID;
				aoParams[0].AddParameter(aiRet.ToString());
				aoParams[0].AddParameter(oAccount.Panel.Type.Revision);
				aoParams[0].AddParameter(oAccount.Panel.Type.CultureCode);
				aoParams[0].AddParameter(oAccount.Comment.ToString());
				aoParams[0].AddParameter(sArchiveUser);
				aoParams[0].AddParameter(DateTime.Now);
				
				// A default DateTime (year 1) is stored as 1753-01-01; because the test is ">
				// 1753", any date in 1753 itself is also replaced.
				if (oAccount.InstallationDate.Year > 1753)
					aoParams[0].AddParameter(oAccount.InstallationDate);
				else
					aoParams[0].AddParameter(new DateTime(1753, 1, 1, 0, 0, 0));
				aoParams[0].AddParameter(oAccount.CreatedBy.ToString());
				aoParams[0].AddParameter(oAccount.CreationDate);
				aoParams[0].AddParameter(oAccount.LastModifiedBy.ToString());
				
				if (oAccount.LastModifiedDate.Year < 1753)
					aoParams[0].AddParameter(new DateTime(1753, 1, 1, 0, 0, 0));
				else
					aoParams[0].AddParameter(oAccount.LastModifiedDate);
				aoParams[0].AddParameter(oAccount.PanelPhone);
				
				if (oAccount.LastFullUploadDate.Year < 1753)
					aoParams[0].AddParameter(new DateTime(1753, 1, 1, 0, 0, 0));
				else
					aoParams[0].AddParameter(oAccount.LastFullUploadDate);
				
				if (oAccount.LastPanelContactDate.Year < 1753)
					aoParams[0].AddParameter(new DateTime(1753, 1, 1, 0, 0, 0));
				else
					aoParams[0].AddParameter(oAccount.LastPanelContactDate);
				aoParams[0].AddParameter(oAccount.Folder.Name);
				aoParams[0].AddParameter(oAccount.Customer.LastName);
				aoParams[0].AddParameter(oAccount.Customer.FirstName);
				aoParams[0].AddParameter(byteArrayPanelData);
				
				aiRet = this.ServerE3TransServer.AddArchiveAccount(this.DBConnect, aoParams, oAccount.Panel.ID);
				
				return aiRet;
			}
			catch (Exception ex)
			{
				// The failing method's name comes from TargetSite; the exception is rethrown after
				// logging.
				this.m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, ErrorStatus.edStatic, ErrorSkip.edSkipLine, DisplayButtons.edOkCancel, MessageBoxType.edExclamation, DefaultButton.edButton1, MessageAlignment.edCenterForm);
				throw;
			}
		}
		
		/// <summary>
		/// Changes oAccount before sending it: blank install and creation dates become now, and the
		/// modified date and user are stamped with the current operator. Returns true only for a
		/// positive ChangePanel result.
		/// </summary>
		private bool SavePanelImage(IPanelAccount oAccount, Byte[] byteArrayPanelData)
		{
			PanelOperation[] aoParams;
			
			try
			{
				if (oAccount.InstallationDate.Year < 1753)
					oAccount.InstallationDate = DateTime.Now;
				if (oAccount.CreationDate.Year < 1753)
					oAccount.CreationDate = DateTime.Now;
				oAccount.LastModifiedDate = DateTime.Now;
				oAccount.LastModifiedBy = __UIWorkFlow.CurrentOperator.UserName;
				
				aoParams = null;
				aoParams = new PanelOperation[1];
				
				aoParams[0] = new PanelOperation(PanelOptionType.panUpdateAccounts);
				
				aoParams[0].AddParameter(oAccount.Panel.PanelID);
				aoParams[0].AddParameter(oAccount.Panel.AccountNumber.ToString());
				
				// Unlike the archive path, a missing extension is sent as WF_CONSTANTS.INVALID_ID
				// rather than as an empty string.
				if (oAccount.Panel.AccountExtension.ID == - 1)
				{
					aoParams[0].AddParameter(WF_CONSTANTS.INVALID_ID);
				}
				else
				{
					aoParams[0].AddParameter(oAccount.Panel.AccountExtension.ID);
				}
				
				aoParams[0].AddParameter(oAccount.Panel.Type.Revision);
				aoParams[0].AddParameter(oAccount.Panel.Type.CultureCode);
				aoParams[0].AddParameter(oAccount.Customer.ID);
				aoParams[0].AddParameter(oAccount.Folder.ID);
				aoParams[0].AddParameter(oAccount.PanelStatusID);
				aoParams[0].AddParameter(oAccount.InstallationDate);
				aoParams[0].AddParameter(oAccount.CreatedBy);
				aoParams[0].AddParameter(oAccount.CreationDate);
				aoParams[0].AddParameter(oAccount.LastModifiedBy);
				aoParams[0].AddParameter(oAccount.LastModifiedDate);
				aoParams[0].AddParameter(oAccount.PanelPhone);
				aoParams[0].AddParameter(oAccount.Comment);
				aoParams[0].AddParameter(oAccount.OemResult);
				aoParams[0].AddParameter(oAccount.SerialNumber);
				aoParams[0].AddParameter(oAccount.EncryptionKey);
				aoParams[0].AddParameter(byteArrayPanelData);
				
				if (this.ServerE3TransServer.ChangePanel(this.DBConnect, aoParams) > 0)
					return true;
				else
					return false;
			}
			catch (Exception ex)
			{
				this.m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, ErrorStatus.edStatic, ErrorSkip.edSkipLine, DisplayButtons.edOkCancel, MessageBoxType.edExclamation, DefaultButton.edButton1, MessageAlignment.edCenterForm);
				throw;
			}
		}
		
		/// <summary>
		/// True only when DeletePanelFully reports a positive result for the archived row.
		/// </summary>
		public bool DeleteArchivedAccount(int iArchivedAccountID)
		{
			if (this.ServerE3TransServer.DeletePanelFully(this.DBConnect, PanelOptionType.panStoreArchivedPanelData, iArchivedAccountID) > 0)
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// Returns -1 if the account already exists before anything is added, 0 with sRestoreError
		/// set on an extension mismatch, and otherwise the AddAccount result.
		/// </summary>
		public int RestoreAccount(IPanelAccount oAccount, int iArchivedAccountId, out string sRestoreError, bool blnDeleteArchivedAccountAfterRestore)
		{
			sRestoreError = "";
			
			int lngFID = 0;
			int lngEID = 0;
			int lngAID = 0;
			IPanelTemplate oTemplate = null;
			int ModIndex = 0;
			
			try
			{
				// Get the Default Template.
				foreach (IPanelTemplate panelTemplate in this.PanelTemplates)
				{
					// If no default template matches the panel type, the loop leaves oTemplate on
					// the last template enumerated.
					oTemplate = panelTemplate;
					if (oTemplate.PanelTypeID == oAccount.Panel.Type.ID && oTemplate.IsDefault == true)
						break;
				}
				
				// If there's an account extension, add it.  An account extension
				//  won't be present in all of the newer panels.
				
				if (oAccount.AccountExtension.PanelExtensionValue != null && ! string.IsNullOrEmpty(oAccount.AccountExtension.PanelExtensionValue))
				{
					// A -1 from AddAccountExtension is resolved by finding an existing extension
					// with the same Extension and PanelExtensionValue; if none is found, the
					// restore stops and returns 0.
					lngEID = this.AddAccountExtension(oAccount.AccountExtension);
					if (lngEID == - 1)
					{
						// Get the Extension info.
						oAccount.AccountExtension.ID = this.GetExtensionID(oAccount.AccountExtension);
						if (oAccount.AccountExtension.ID == - 1)
						{
							sRestoreError = "Account Extension Mismatch";
							return 0;
						}
					}
					else
					{
						oAccount.AccountExtension.ID = lngEID;
					}
				}
				
				// The extension ID has to be resolved first, because GetPanelID matches on it.
				oAccount.Panel.ID = this.GetPanelID(oAccount);
				
				if (oAccount.Panel.ID > 0)
					return - 1;
				
				// Add Customer.
				if (oAccount.Customer.LastName != null)
				{
					
					ISearchCriteria oCriteria = new CSearchCriteria();
					
					// Searches field 8 for the last name, using the same comma-terminated list
					// format as GetPanelID.
					oCriteria.SearchIDs = "8,";
					oCriteria.LookFor = oAccount.Customer.LastName + ",";
					
					ICustomers oCustomers = new CCustomers();
					
					bool blnCustomerFound = false;
					
					if (this.SearchCustomers(out oCustomers, oCriteria) > 0)
					{
						foreach (ICustomer oCustomer in oCustomers)
						{
							// The candidate's ID is copied before Equals is called, so the
							// comparison sees that ID on the account's customer; if no candidate
							// matches, AddCustomer replaces it.
							oAccount.Customer.ID = oCustomer.ID;
							
							if (oCustomer.Equals(oAccount.Customer))
							{
								oAccount.Customer.ID = oCustomer.ID;
								blnCustomerFound = true;
								break;
							}
						}
					}
					
					if (! blnCustomerFound)
					{
						oAccount.Customer.ID = this.AddCustomer(oAccount.Customer);
					}
				}
				else
				{
					// A customer with no last name is recorded as ID 0 rather than searched for or
					// added.
					oAccount.Customer.ID = 0;
				}
				
				// Add Account Folder.
				if (oAccount.Folder.Name != null && ! string.IsNullOrEmpty(oAccount.Folder.Name.Trim()))
				{
					// A -1 from AddAccountFolder falls back to looking up the folder by its
					// trimmed name, which can itself yield -1.
					lngFID = this.AddAccountFolder(oAccount.Folder);
					if (lngFID == - 1)
					{
						oAccount.Folder.ID = this.GetFolderID(oAccount.Folder.Name.Trim());
					}
					else
					{
						oAccount.Folder.ID = lngFID;
					}
				}
				
				lngAID = this.AddAccount(oTemplate.ID, oAccount);
				
				if (lngAID > 0)
				{
					oAccount.Panel.ID = lngAID;
					
					// Sub-modules are added one by one only for panels that IsPDO2 rejects.
					if (! this.IsPDO2(oAccount.Panel))
					{
						foreach (IDeviceInstance oModule in oAccount.Panel.PanelDetails.SubDevices)
						{
							this.AddSubModule(oModule, oAccount.Panel.ID);
							ModIndex++;
						}
					}
				}
				
				// Any result of 1 or less is treated as a duplicate, so the panel ID is read back
				// from the database and the user is told the account exists.
				if (lngAID <= 1)
				{
					// The account was a dupe.
					oAccount.Panel.ID = this.GetPanelID(oAccount);
					MessageBox.Show(string.Format(ResourceStrings.LoadString("RESTORE_ACCTEXISTS"), oAccount.Panel.Type.Name + " " + oAccount.FullAccountNumber), ResourceStrings.LoadString("MSG_ARCHIVE_RESTOREACCTS"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				}
				else
				{
					// The account didn't exist and has been added, so update the account number
					//  since it won't have added with the panel.
					oAccount.Panel.ID = lngAID;
					
					// The account number is saved only when its text is not blank, and the archive
					// row is deleted only after a successful add with the flag set.
					if (! string.IsNullOrEmpty(oAccount.AccountNumber.ToString().Trim()))
					{
						this.ChangeAccount(oAccount);
					}
					
					if (blnDeleteArchivedAccountAfterRestore)
					{
						this.DeleteArchivedAccount(iArchivedAccountId);
					}
				}
				
				return lngAID;
			}
			catch (Exception ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, ErrorStatus.edStatic, ErrorSkip.edSkipCaller, DisplayButtons.edOkCancel, MessageBoxType.edExclamation, DefaultButton.edButton1, MessageAlignment.edCenterForm);
				throw;
			}
		}
		
		/// <summary>
		/// Exact, case-sensitive name match over the cached folders; -1 when none match.
		/// </summary>
		private int GetFolderID(string sFolderName)
		{
			foreach (IAccountFolder oFolder in this.Folders)
			{
				if (oFolder.Name == sFolderName)
				{
					return oFolder.ID;
				}
			}
			
			return - 1;
		}
		
		/// <summary>
		/// Both Extension and PanelExtensionValue must be equal; returns -1 when no cached
		/// extension matches.
		/// </summary>
		private int GetExtensionID(IAccountExtension oExtension)
		{
			foreach (IAccountExtension localoExtension in this.AccountExtensions)
			{
				if (localoExtension.Extension == oExtension.Extension & localoExtension.PanelExtensionValue == oExtension.PanelExtensionValue)
				{
					return localoExtension.ID;
				}
			}
			
			return - 1;
		}
		
		private int GetPanelID(IPanelAccount currentPanelAccount)
		{
			IPanelAccounts oAccounts = null;
			ISearchCriteria oCriteria;
			int lngCount = 0;
			
			oCriteria = new CSearchCriteria();
			// For account 1234, type 5 and extension "01" this builds "1234,5,01,", paired in
			// order with the field IDs "3,6,2,".
			oCriteria.LookFor = currentPanelAccount.AccountNumber + "," + currentPanelAccount.Panel.Type.ID + "," + currentPanelAccount.Panel.AccountExtension.Extension + ",";
			oCriteria.Filter = "Account Number, Panel Type ID, Account Extension ID";
			
			oCriteria.SearchIDs = "3,6,2,";
			
			lngCount = this.SearchAccounts(out oAccounts, oCriteria);
			if (lngCount > 0)
			{
				int index = 0;
				
				for (index = 0; index <= lngCount - 1; index++)
				{
					// Each search hit is checked again on account number, type ID and extension
					// ID, and the first full match wins.
					if (oAccounts[index].AccountNumber == currentPanelAccount.AccountNumber & oAccounts[index].Panel.Type.ID == currentPanelAccount.Panel.Type.ID & oAccounts[index].AccountExtension.ID == currentPanelAccount.AccountExtension.ID)
					{
						return oAccounts[index].Panel.ID;
					}
				}
			}
			return - 1;
		}
		
		/// <summary>
		/// Uses a parameterized query; returns null for an empty key, a missing row or a logged
		/// error.
		/// </summary>
		public string GetDBOption(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return null;
			}
			string sQuery = "SELECT Value from tblDBOptions WHERE [Key] = @key";
			string[] keys = new string[] { "key" };
			try
			{
				System.Data.DataSet ds = ServerE3TransServer.ExecuteDataset(DBConnect, sQuery, keys, key);
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
					return ds.Tables[0].Rows[0][0].ToString();
			}
			catch (Exception ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("UIWorkflow.GetDBOption", ex, ErrorStatus.edStatic, ErrorSkip.edSkipCaller);
			}
			return null;
		}
		
		public bool SetDBOption(string key, string value)
		{
			if (string.IsNullOrEmpty(key))
			{
				return false;
			}
			try
			{
				// True when the stored procedure reports at least one affected row; errors are
				// logged and give false.
				return ServerE3TransServer.ExecuteNonQuery(DBConnect, //string dbConnect
					"E3_SetDBOption", //string storedProcName
					key, //params object[] parameterValues
					value) > 0;
			}
			catch (Exception ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("UIWorkflow.SetDBOption", ex, ErrorStatus.edStatic, ErrorSkip.edSkipCaller);
				return false;
			}
		}
		
		/// <summary>
		/// Fills oPanelDiffers from the panel's PanelDetails2 and reports failure as false after
		/// logging instead of rethrowing.
		/// </summary>
		public bool GetPanelDifferences2(IPanel oPanel, IPanelDifferences oPanelDiffers)
		{
			try
			{
				ParsePanelDifferences2(oPanelDiffers, oPanel.PanelDetails2);
				return true;
			}
			catch (Exception ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, ErrorStatus.edStatic, ErrorSkip.edSkipCaller, DisplayButtons.edOkCancel, MessageBoxType.edExclamation, DefaultButton.edButton1, MessageAlignment.edCenterForm);
				return false;
			}
		}
	}
}
