/*
 * Runs an interactive batch import of accounts from an Excel sheet. The parameterless constructor
 * calls ImportAccountfromExcel, which takes a file from SelectDataFile, loads the first sheet into
 * m_dtMainTable and checks its key columns. It then resolves the panel type from the rows and runs
 * Execute_BatchImport, which matches each row against the accounts cached by LoadAccounts. Any
 * table it gets back is passed to BatchJobsMod.LoadImportBatchJobs. Problem rows are written
 * through one shared ImportBatchLog, and m_blnLogExits records that something was logged. The
 * checks read fields set by earlier steps, so they depend on that call order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using EDUIRes;
using CommonTools;
using __UIWorkFlow;
using EDUIWorkflowInterfaces;
using Microsoft.VisualBasic;
using __UIError;
using EDUIConfig;

namespace EDUI
{
	public class SelectImportFields
	{
		// --- FIELDS ---
		private IPanelAccountWorkflow m_Workflow = modMain.gbl_Workflow;
		/// <summary>
		/// Panel type ID found by GetPanelTypeForBatchProcess and passed on to the batch jobs.
		/// </summary>
		private int m_SelectedPanelType;
		/// <summary>
		/// Account cache; once it is non-null, LoadAccounts returns its count without searching
		/// again, and CheckIfAccountExistsInSystem scans it.
		/// </summary>
		private IPanelAccounts objAccounts;
		private ISearchCriteria m_SearchCriteria;
		private ImportBatchLog m_LogImportBatch;
		private string CONST_DuplicateAcntExists = ResourceStrings.LoadString("BATCH_IMPORT_DUPLICATE_VALUE_EXISTS");
		private string CONST_SelectedFile = ResourceStrings.LoadString("BATCH_IMPORT_SELECTEDFILE");
		protected GetDataFromExcel m_DataSourceObj;
		private string m_ImportPathFromMain;
		private const string CONST_NOTEPAD = "NOTEPAD.EXE";
		private const string CONST_LOGDETAILS = "Log Details : ";
		private const string CONST_ACCOUNT = "ACCOUNT";
		private const string CONST_PANELTYPE = "PANEL TYPE";
		private const string CONST_NEW_ACCOUNT = "NEW ACCT#";
		private const string CONST_FOLDER = "FOLDER";
		private const string CONST_ACNTEXT = "EXT";
		private const string CONST_RECIEVERNO = "RECIEVER NUMBER";
		/// <summary>
		/// Once set, this name is used by GetPanelTypeForBatchProcess instead of the PANEL TYPE
		/// cell of each row.
		/// </summary>
		private string m_PanelType;
		/// <summary>
		/// The matched panel type's ID as text, used as the LookFor value in
		/// GetAccountsByPanelType.
		/// </summary>
		private string m_PanelTypeWithRev;
		/// <summary>
		/// Matched accounts keyed by panel type, upper-case extension ending in '-' and upper-case
		/// account number.
		/// </summary>
		private IDictionary<string, IPanelAccount> m_objValidAcnts = new Dictionary<string, IPanelAccount>();
		private string[] m_strSheets;
		private DataSet m_dsExcel;
		/// <summary>
		/// First table of the first sheet; every row check in this class walks this table.
		/// </summary>
		private DataTable m_dtMainTable;
		/// <summary>
		/// Set true whenever a row is written to the import log, and handed by reference to the
		/// batch jobs.
		/// </summary>
		private bool m_blnLogExits;

		// --- PROPERTIES ---
		public ISearchCriteria SearchCriteria
		{
			get
			{
				// Created lazily, so the getter never returns null.
				if (m_SearchCriteria == null)
				{
					m_SearchCriteria = new CSearchCriteria();
				}
				return m_SearchCriteria;
			}
			set
			{
				// Copies the four values into the existing object instead of keeping the given
				// reference; reading this.SearchCriteria first makes sure m_SearchCriteria exists
				// before the next lines use the field directly.
				this.SearchCriteria.SearchIDs = value.SearchIDs;
				this.m_SearchCriteria.MaxRecords = value.MaxRecords;
				this.m_SearchCriteria.LookFor = value.LookFor;
				this.m_SearchCriteria.Filter = value.Filter;
			}
		}

		// --- METHODS ---
		public SelectImportFields()
		{
			// Constructing the object runs the whole import, including the file dialog and any
			// message boxes.
			this.ImportAccountfromExcel();
		}

		public SelectImportFields(string strSelectedPath, string strPanelType, ref DataTable dtImportFields, ref ImportBatchLog objLogImport, string strFolder, ref IDictionary<string, IPanelAccount> objValidAcnts, ref bool blnLogExists)
		{
		}

		private int LoadAccounts()
		{
			int maxRecords = 0;
			try
			{
				if (this.objAccounts != null)
				{
					return this.objAccounts.Count;
				}
				if (!(string.IsNullOrEmpty(this.SearchCriteria.Filter) || (this.SearchCriteria.Filter == ResourceStrings.LoadString("1150"))))
				{
					if (this.SearchCriteria.Filter.Trim().EndsWith(","))
					{
						this.SearchCriteria.Filter.Trim().Substring(0, this.SearchCriteria.Filter.Trim().Length - 1);
					}
					else
					{
						this.SearchCriteria.Filter.Trim();
					}
					if (Strings.Len(this.SearchCriteria.LookFor) > 1)
					{
						if (this.SearchCriteria.LookFor.Trim().EndsWith(","))
						{
							this.SearchCriteria.LookFor.Trim().Substring(0, this.SearchCriteria.LookFor.Trim().Length - 1);
						}
						else
						{
							string lookFor = this.SearchCriteria.LookFor;
						}
					}
				}
				// The non-short-circuit | evaluates both checks. The current criteria are used
				// only when SearchIDs and LookFor are both non-empty; otherwise the criteria are
				// reset to search ID "1" with no filter, capped at the configured
				// MaxDisplayAccounts.
				if (!(string.IsNullOrEmpty(this.SearchCriteria.SearchIDs) | string.IsNullOrEmpty(this.SearchCriteria.LookFor)))
				{
					this.m_Workflow.SearchAccounts(out this.objAccounts, this.SearchCriteria);
				}
				else
				{
					maxRecords = EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
					this.SearchCriteria.SearchIDs = "1";
					this.SearchCriteria.Filter = "";
					this.SearchCriteria.LookFor = "";
					this.SearchCriteria.MaxRecords = maxRecords;
					this.m_Workflow.SearchAccounts(out this.objAccounts, this.SearchCriteria);
				}
				// The workflow search can leave the cache null, in which case the count is 0.
				if (this.objAccounts != null)
				{
					return this.objAccounts.Count;
				}
				return 0;
			}
			catch (Exception exception)
			{
				throw exception;
			}
		}

		public bool ImportAccountfromExcel()
		{
			bool result = false;
			string strSelectedPath = "";
			DataTable table;
			try
			{
				if (this.SelectDataFile(ref strSelectedPath))
				{
					ExcelHelper helper = new ExcelHelper(strSelectedPath);
					this.m_strSheets = helper.GetExcelSheetNames();
					// Only the first sheet is read; a workbook with no sheets throws here and ends
					// in the failed-to-read message below.
					this.m_dsExcel = helper.GetDataFromSheet(this.m_strSheets[0]);
					this.m_dtMainTable = this.m_dsExcel.Tables[0];
					// A fresh log per import; its shared counter is reset later in
					// Execute_BatchImport.
					this.m_LogImportBatch = new ImportBatchLog();
					if (this.VerifyKeyFieldsExistsInFile())
					{
						if (this.GetPanelTypeForBatchProcess())
						{
							Cursor.Current = Cursors.WaitCursor;
							table = this.Execute_BatchImport(strSelectedPath);
							// The batch jobs are loaded only when at least one row came back.
							if ((table != null) && (table.Rows.Count > 0))
							{
								BatchJobsMod.LoadImportBatchJobs(this.m_SelectedPanelType, null, table, strSelectedPath, this.m_LogImportBatch, ref this.m_objValidAcnts, ref this.m_blnLogExits);
							}
						}
						else
						{
							// Shown when no row's panel type matches a workflow panel type.
							MessageBox.Show(ResourceStrings.LoadString("BATCH_IMPORT_FAILEDTOREAD"), ResourceStrings.LoadString("BATCH_IMPORT_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							strSelectedPath = "";
						}
					}
				}
				return result;
			}
			catch (Exception exception)
			{
				// Any failure in the steps above ends here, and ClearScreen drops the data source,
				// the log and the preset path.
				MessageBox.Show(ResourceStrings.LoadString("BATCH_IMPORT_FAILEDTOREAD"), ResourceStrings.LoadString("BATCH_IMPORT_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				Trace.WriteLine("Error in frmSelectImportFileds.cs_ImportAccountfromExcel: " + exception.Message);
				this.ClearScreen();
			}
			return result;
		}

		/// <summary>
		/// Clearing m_ImportPathFromMain makes the next SelectDataFile call open the dialog again.
		/// </summary>
		private void ClearScreen()
		{
			if (this.m_DataSourceObj != null)
			{
				this.m_DataSourceObj.Disconnect();
				this.m_DataSourceObj.SelectedPath = "";
				this.m_DataSourceObj = null;
			}
			if (this.m_LogImportBatch != null)
			{
				this.m_LogImportBatch = null;
			}
			this.m_ImportPathFromMain = "";
		}

		/// <summary>
		/// Walks the rows and trims each PANEL TYPE value, then compares it case-sensitively with
		/// the workflow's panel type names; the first match sets the name, ID text and ID and
		/// returns true. With rows "  Main" and "Other", "Main" is tried first and wins if it
		/// exists. A preset m_PanelType that does not match fails on every row. Failure clears
		/// m_PanelType.
		/// </summary>
		private bool GetPanelTypeForBatchProcess()
		{
			string strPanelTypeName = null;
			try
			{
				if (this.m_dtMainTable != null)
				{
					if (this.m_dtMainTable.Rows.Count > 0)
					{
						foreach (DataRow row in this.m_dtMainTable.Rows)
						{
							if (string.IsNullOrEmpty(this.m_PanelType))
							{
								strPanelTypeName = row["PANEL TYPE"].ToString();
							}
							else
							{
								strPanelTypeName = this.m_PanelType;
							}
							strPanelTypeName = strPanelTypeName.Trim();
							foreach (IPanelType type in modMain.gbl_Workflow.PanelTypes)
							{
								if (type.Name == strPanelTypeName)
								{
									this.m_PanelType = strPanelTypeName;
									this.m_PanelTypeWithRev = type.ID.ToString();
									this.m_SelectedPanelType = type.ID;
									return true;
								}
							}
						}
						this.m_PanelType = "";
						return false;
					}
					this.m_PanelType = "";
					return false;
				}
				this.m_PanelType = "";
				return false;
			}
			catch (Exception exception)
			{
				// A missing PANEL TYPE column or any other exception counts as no match.
				return false;
			}
		}

		/// <summary>
		/// Returns true unless the account check throws; unmatched accounts only set blnLogExits.
		/// </summary>
		private bool ValidateImportFile(int intPanelType, ref ImportBatchLog objLogAccnts, ref bool blnLogExits)
		{
			try
			{
				if (!this.VerifyAccountsExistInSystem(intPanelType, ref objLogAccnts))
				{
					blnLogExits = true;
				}
				return true;
			}
			catch (Exception exception)
			{
				return false;
			}
		}

		private bool CheckforBlankValuesInKeyFields(string strPanelType, ImportBatchLog objLogAcnt, ref DataTable dtInvalidAcvnt)
		{
			bool result = false;
			DataTable table = null;
			try
			{
				if ((this.m_DataSourceObj != null) && (this.m_DataSourceObj.CheckForBlankKeyColumnValues(strPanelType, ref table) && ((table != null) && (table.Rows.Count > 0))))
				{
					dtInvalidAcvnt = table;
					foreach (DataRow row in table.Rows)
					{
						objLogAcnt.WriteImportLog(this.CONST_SelectedFile, row["PANEL TYPE"].ToString() + "  " + row[CONST_ACNTEXT].ToString() + row["ACCOUNT"].ToString(), ResourceStrings.LoadString("BATCH_IMPORT_BLANK_VALUE_EXISTS"));
						this.m_blnLogExits = true;
					}
					return true;
				}
			}
			catch (Exception exception)
			{
				return false;
			}
			return result;
		}

		private bool CheckforDuplicateAccounts(string strPanelType, ImportBatchLog objLogAcnt, ref DataTable dbInvalidAcnts)
		{
			bool result = false;
			DataTable table = null;
			try
			{
				if ((this.m_DataSourceObj != null) && (this.m_DataSourceObj.CheckForDuplicateAccounts(strPanelType, ref table) && ((table != null) && (table.Rows.Count > 0))))
				{
					dbInvalidAcnts = table;
					foreach (DataRow row in table.Rows)
					{
						objLogAcnt.WriteImportLog(this.CONST_SelectedFile, row["PANEL TYPE"].ToString() + "  " + row[CONST_ACNTEXT].ToString() + row["ACCOUNT"].ToString(), this.CONST_DuplicateAcntExists);
						this.m_blnLogExits = true;
					}
					return true;
				}
			}
			catch (Exception exception)
			{
				return false;
			}
			return result;
		}

		/// <summary>
		/// Counts the columns whose upper-cased name is one of the three key names, and all three
		/// are required. For columns "Account", "Panel Type" and "Notes" the count is 2, below 3,
		/// so the message is shown and false returned.
		/// </summary>
		public bool VerifyKeyFieldsExistsInFile()
		{
			int foundCount = 0;
			try
			{
				ArrayList list = new ArrayList();
				list.Add("ACCOUNT");
				list.Add("PANEL TYPE");
				list.Add("EXT");
				if (this.m_dtMainTable != null)
				{
					foreach (DataColumn column in this.m_dtMainTable.Columns)
					{
						if (list.Contains(column.ColumnName.ToUpper()))
						{
							foundCount++;
						}
					}
					if (foundCount < list.Count)
					{
						MessageBox.Show(ResourceStrings.LoadString("BATCH_IMPORT_REQUIREDFIELDSNOTEXITS"), ResourceStrings.LoadString("BATCH_IMPORT_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return false;
					}
					return true;
				}
			}
			catch (Exception exception)
			{
				Trace.WriteLine("Error in frmSelectImportFileds.cs_VerifyKeyFieldsExistsInFile: " + exception.Message);
				return false;
			}
			// Reached when no sheet table is loaded; returns false without a message.
			return false;
		}

		/// <summary>
		/// Returns the first sheet table itself, the same object as m_dtMainTable, or null on an
		/// exception.
		/// </summary>
		private DataTable GetSelectedFields(string strPanelType, string strFolderName = "")
		{
			string strColumnList = "";
			try
			{
				DataTable dtMappedFields = new DataTable();
				dtMappedFields = this.m_dsExcel.Tables[0];
				foreach (DataColumn column in dtMappedFields.Columns)
				{
					if (((column.ColumnName.ToUpper() != "ACCOUNT") & (column.ColumnName.ToUpper() != "EXT")) & (column.ColumnName.ToUpper() != "PANEL TYPE"))
					{
						strColumnList = strColumnList + "[" + column.ColumnName.ToUpper() + "],";
					}
				}
				return dtMappedFields;
			}
			catch (Exception exception)
			{
			}
			return null;
		}

		/// <summary>
		/// A blank or whitespace-only name shows a message and returns null. Otherwise the trimmed
		/// name is added through the workflow, and the folder is returned only when it receives a
		/// positive ID.
		/// </summary>
		private IAccountFolder CreateFolder(string strFolderName)
		{
			IAccountFolder folder = null;
			int folderID = 0;
			try
			{
				folder = new CAccountFolder();
				if (string.IsNullOrEmpty(Strings.Trim(strFolderName)))
				{
					MessageBox.Show(ResourceStrings.LoadString("FRMFOLDMANAG_BLNK"), ResourceStrings.LoadString("BATCH_IMPORT_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return null;
				}
				folder.Name = Strings.Trim(strFolderName);
				folder.Description = ResourceStrings.LoadString("BATCH_IMPORT_FOLDER_CREATEDFROMBATCH");
				folderID = this.m_Workflow.AddAccountFolder(folder);
				if (folderID > 0)
				{
					folder.ID = folderID;
					return folder;
				}
				return null;
			}
			catch (Exception exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Clears the valid-account map and refreshes the cache, then checks each row. Matches go
		/// into the map; a repeated key is logged as a duplicate. Rows with no match are logged and
		/// make the result false.
		/// </summary>
		private bool VerifyAccountsExistInSystem(int intPanelType, ref ImportBatchLog objLocAcnt)
		{
			IPanelAccount Acnt = null;
			bool allAccountsFound = true;
			string strLocation = "";
			string strAcnt = "";
			try
			{
				this.m_objValidAcnts.Clear();
				// Processes pending window messages before the possibly long account load.
				Application.DoEvents();
				this.LoadAccounts();
				if (this.m_dtMainTable != null)
				{
					foreach (DataRow row in this.m_dtMainTable.Rows)
					{
						string strExt = "";
						if (!string.IsNullOrEmpty(row[CONST_ACNTEXT].ToString().Trim()))
						{
							strExt = row[CONST_ACNTEXT].ToString().Trim();
							// Ensures a non-empty extension ends in '-': "A" becomes "A-", while
							// "A-" stays as it is. An empty extension stays "".
							if (strExt.Substring(strExt.Length - 1, 1) != "-")
							{
								strExt = strExt + "-";
							}
						}
						strLocation = row["PANEL TYPE"].ToString();
						strAcnt = row["ACCOUNT"].ToString().ToUpper();
						if (this.CheckIfAccountExistsInSystem(strAcnt, strExt, strLocation, ref Acnt))
						{
							// The account is already upper-cased; for example panel type "Main",
							// extension "a-" and account "x1" give the key "MainA-X1".
							if (!this.m_objValidAcnts.ContainsKey(strLocation + strExt.ToUpper() + strAcnt))
							{
								this.m_objValidAcnts.Add(strLocation + strExt.ToUpper() + strAcnt, Acnt);
							}
							else
							{
								objLocAcnt.WriteImportLog(this.CONST_SelectedFile, strLocation + "  " + strExt + strAcnt, this.CONST_DuplicateAcntExists);
							}
							continue;
						}
						allAccountsFound = false;
						string strAcctNo = null;
						strAcctNo = row["PANEL TYPE"].ToString() + "  " + strExt + row["ACCOUNT"].ToString();
						objLocAcnt.WriteImportLog(this.CONST_SelectedFile, strAcctNo, ResourceStrings.LoadString("BATCH_IMPORT_NO_MATCHINGACNT"));
						this.m_blnLogExits = true;
						string filterExpression = null;
						string strFilterAcnt = row["ACCOUNT"].ToString().ToUpper().Replace("'", "''");
						string strFilterPanelType = (this.m_PanelType ?? "").Replace("'", "''");
						if (!string.IsNullOrEmpty(strExt))
						{
							filterExpression = "ACCOUNT = '" + strFilterAcnt + "' AND EXT IS NULL AND [PANEL TYPE] = '" + strFilterPanelType + "'";
						}
						else
						{
							filterExpression = "ACCOUNT = '" + strFilterAcnt + "' AND EXT IS NOT NULL AND [PANEL TYPE] = '" + strFilterPanelType + "'";
						}
						new DataView(this.m_dtMainTable, filterExpression, "ACCOUNT", DataViewRowState.CurrentRows);
					}
				}
				return allAccountsFound;
			}
			catch (Exception exception)
			{
				// Rethrown with its stack intact; ValidateImportFile catches it and returns false.
				throw;
			}
		}

		/// <summary>
		/// Copies rows whose PANEL TYPE exactly equals the argument. The target table takes the
		/// sheet's columns, so ImportRow keeps the field values.
		/// </summary>
		public DataTable GetFilteredData(string strPanelType)
		{
			try
			{
				DataTable table2 = this.m_dtMainTable.Clone();
				foreach (DataRow row in this.m_dtMainTable.Rows)
				{
					if (row["PANEL TYPE"].ToString() == strPanelType)
					{
						table2.ImportRow(row);
					}
				}
				return table2;
			}
			catch (Exception exception)
			{
				// Any failure, including an unloaded sheet table, shows the message and returns
				// null.
				MessageBox.Show(ResourceStrings.LoadString("BATCH_IMPORT_FAILEDTOREAD"), ResourceStrings.LoadString("BATCH_IMPORT_TITLE"));
				return null;
			}
		}

		/// <summary>
		/// Reuses a folder whose name matches case-insensitively, otherwise creates one, then saves
		/// the account through ChangeAccount and returns that result.
		/// </summary>
		private bool AssignAccountToFolder(IPanelAccount objAcnt, string strFolder)
		{
			IAccountFolder folder = this.CheckFolderExits(strFolder);
			if (folder == null)
			{
				folder = this.CreateFolder(strFolder.Trim());
			}
			objAcnt.Folder = folder;
			return this.m_Workflow.ChangeAccount(objAcnt);
		}

		/// <summary>
		/// Linear scan of the cache. The panel type name must match exactly, while the account and
		/// extension match case-insensitively. The extension must already carry the trailing '-',
		/// or be "" for none. A null cache throws and yields false.
		/// </summary>
		private bool CheckIfAccountExistsInSystem(string strAccount, string strAcntExtension, string strPanelType, ref IPanelAccount Acnt)
		{
			try
			{
				if (this.objAccounts.Count > 0)
				{
					foreach (IPanelAccount account in this.objAccounts)
					{
						if (((account.Panel.Type.Name == strPanelType) && (account.AccountNumber.ToUpper() == strAccount.ToUpper())) && (account.AccountExtension.Extension.ToUpper() == strAcntExtension.ToUpper()))
						{
							Acnt = account;
							return true;
						}
					}
					return false;
				}
				return false;
			}
			catch (Exception exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Replaces the account cache with a workflow search on the panel type ID text, up to 20000
		/// records. The filter and LookFor values end in a comma.
		/// </summary>
		private void GetAccountsByPanelType(int PanelType)
		{
			CSearchCriteria searchCriteria = new CSearchCriteria();
			try
			{
				this.objAccounts = new CPanelAccounts();
				searchCriteria.Filter = "PANEL TYPE,";
				searchCriteria.LookFor = this.m_PanelTypeWithRev + ",";
				searchCriteria.MaxRecords = 20000;
				searchCriteria.SearchIDs = "6,";
				modMain.gbl_Workflow.SearchAccounts(out this.objAccounts, searchCriteria);
			}
			catch (Exception exception)
			{
				Trace.WriteLine("Error in BetAccountsByPanelType: " + exception.Message);
			}
		}

		/// <summary>
		/// Case-insensitive name lookup over the workflow's folders; returns null when none
		/// matches.
		/// </summary>
		private IAccountFolder CheckFolderExits(string strFolderName)
		{
			IAccountFolder folder = null;
			folder = new CAccountFolder();
			foreach (IAccountFolder folder2 in this.m_Workflow.Folders)
			{
				folder = folder2;
				if (folder.Name.ToUpper() == strFolderName.ToUpper())
				{
					return folder;
				}
			}
			return null;
		}

		/// <summary>
		/// A preset path skips the dialog. The dialog offers only .xls files; cancelling clears the
		/// path and returns false, and a whitespace-only name also returns false.
		/// </summary>
		public bool SelectDataFile(ref string strSelectedFile)
		{
			try
			{
				if (!string.IsNullOrEmpty(this.m_ImportPathFromMain))
				{
					strSelectedFile = this.m_ImportPathFromMain;
					return true;
				}
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Filter = "Account Files(*.xls)|*.xls";
				dialog.FilterIndex = 1;
				dialog.Title = ResourceStrings.LoadString("BATCH_IMPORT_SELECTBATCHIMPORTFILE");
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					strSelectedFile = dialog.FileName;
					dialog.RestoreDirectory = true;
					dialog.Dispose();
					dialog = null;
					if (!string.IsNullOrEmpty(strSelectedFile.Trim()))
					{
						return true;
					}
					return false;
				}
				strSelectedFile = "";
				return false;
			}
			catch (Exception exception)
			{
				// Errors are reported through CError, and the method then returns false.
				new CError().DisplayMessageOnly(exception, ErrorStatus.Critical, ErrorSkip.SkipException, DisplayButtons.OK, MessageBoxType.Error, DefaultButton.Button1, MessageAlignment.Center);
			}
			return false;
		}

		private DataTable Execute_BatchImport(string strSelectedPath)
		{
			bool blnLogExists = false;
			// Resets the flag so it reflects only this import.
			this.m_blnLogExits = false;
			try
			{
				if (this.m_LogImportBatch != null)
				{
					// A zero counter makes the next WriteImportLog call start a new header block
					// in the log file.
					this.m_LogImportBatch.LogCounter = 0;
				}
				if (this.ValidateImportFile(this.m_SelectedPanelType, ref this.m_LogImportBatch, ref blnLogExists))
				{
					// Returns the sheet table when account validation did not throw.
					DataTable selectedFields = this.GetSelectedFields(this.m_PanelType, null);
					if (selectedFields != null)
					{
						return selectedFields;
					}
					if (selectedFields != null)
					{
						if (selectedFields.Rows.Count > 0)
						{
							blnLogExists = false;
						}
						else
						{
							MessageBox.Show(string.Format(ResourceStrings.LoadString("BATCH_IMPORT_NO_VALIDACCOUNTS"), this.m_PanelType), ResourceStrings.LoadString("BATCH_IMPORT_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
					}
				}
				return null;
			}
			catch (Exception exception)
			{
				Interaction.MsgBox(ResourceStrings.LoadString("BATCH_IMPORT_FAILEDTOREAD"), MsgBoxStyle.Critical, ResourceStrings.LoadString("BATCH_IMPORT_TITLE"));
				return null;
			}
		}
	}
}
