/*
 * Turns result sets from the server transaction calls into workflow objects for the UI: job
 * templates, the logged-in operator with its groups and rights, and search results for panel
 * accounts, extensions, customers and jobs. The loader and search methods pass DBConnect to
 * ServerTransServer or ServerE3TransServer and read the returned DataSet. They then build one new
 * object per row of the first table and add it to a collection, returning the count. Row fields
 * are resolved against lookup collections held by the class (UserGroups, UserRights, PanelTypes,
 * AccountExtensions, Folders, JobStatuses, PropertyAliases, PanelDefinitions), so those must be
 * filled before these methods run. Exceptions are logged through m_ErrorClassObject; the search
 * methods then return 0 and the login method returns false.
 */
namespace __UIWorkFlow 
{
	using System;
	using System.Data;
	using System.Security;
	using System.Diagnostics;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using CommonTools;
	using EDUIWorkflowInterfaces;	// IWF interfaces
	using BridaFen.Enterprise.Downloader.Server;
	using EDUIRes;
	using __UIError;

	public partial class __UIWorkFlow : 
		EDUIWorkflowInterfaces.IPanelAccountWorkflow,
		EDUIWorkflowInterfaces.IWFSystem,
		EDUIWorkflowInterfaces.IWFPanelAccount,
		EDUIWorkflowInterfaces.IWFPanel,
		EDUIWorkflowInterfaces.IWFPanelTemplate,
		EDUIWorkflowInterfaces.IWFJob,
		EDUIWorkflowInterfaces.IWFJobTemplate,
		EDUIWorkflowInterfaces.IWFJobHistory,
		EDUIWorkflowInterfaces.IWFCustomer,
		EDUIWorkflowInterfaces.IWFAccountFolder,
		EDUIWorkflowInterfaces.IWFAccountExtension,
		EDUIWorkflowInterfaces.IWFOperator,
		EDUIWorkflowInterfaces.IWFUserGroup,
		EDUIWorkflowInterfaces.IWFJobSecurityData,
		EDUIWorkflowInterfaces.IWFSubDevices
	{
		#region private methods
		/// <summary>
		/// Replaces m_PanelJobTemplates with a fresh collection on every call, so earlier templates
		/// are dropped even when the query returns no rows and the count is 0. Columns are read by
		/// position: 0 ID, 1 panel type, 2 name, 3 job ID, 4 description, 5 OEM state, 6 diff
		/// tracking and an optional 7 for panel time. There is no try/catch here, so a failed query
		/// or conversion reaches the caller.
		/// </summary>
		private int LoadJobTemplates()
		{
			m_PanelJobTemplates = new CPanelJobTemplates();
			
			DataSet ds=null;
			ds = ServerE3TransServer.JobGet(DBConnect, BridaFen.Enterprise.Downloader.Server.JobOptionType.ByPanelType, 0);
			if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
			{
				IJobTemplate jobtemplate=null;
				foreach(DataRow dr in ds.Tables[0].Rows)
				{
					jobtemplate = new CJobTemplate();
					jobtemplate.ID = Convert.ToInt32(dr[0]);
					jobtemplate.PanelTypeID = Convert.ToInt32(dr[1]);	// fakes a ForeignKey
					jobtemplate.Name = Convert.ToString(dr[2].ToString());
					jobtemplate.JobID = Convert.ToInt32(dr[3].ToString());
					jobtemplate.Description = Convert.ToString(dr[4].ToString());
					
					jobtemplate.OEMState = Convert.ToInt32(dr[5]);
					jobtemplate.EnableDiffTracking = Convert.ToBoolean(dr[6]);
					// Column 7 is used only when the result has more than seven columns and the
					// value is a Boolean. A DBNull or missing column leaves SetPanelTime as the
					// new template set it.
					if (dr.Table.Columns.Count>7 && dr[7] is Boolean) 
					{
						jobtemplate.SetPanelTime = Convert.ToBoolean(dr[7]);
					}					
					
					m_PanelJobTemplates.Add(jobtemplate);
				}
			}
			return ((ICollection<IJobTemplates>)m_PanelJobTemplates).Count;
		}
		#endregion
		#region public methods

	
		/// <summary>
		/// Succeeds only when the first table has a row. Table 0 row 0 holds the operator fields by
		/// position, table 1 holds UserGroupID rows and table 2 holds UserRightID rows. Each ID is
		/// matched against the already loaded UserGroups and UserRights, so IDs with no match there
		/// are silently dropped.
		/// </summary>
		public bool GetLoginOperator(string sUserName, string sPassword, out IOperator op)
		{
			bool lReturnValue=false;
			op=null;

			try 
			{
				DataSet ds=null;
				try 
				{
					// This inner try is kept apart from the outer one so that a failure reaching
					// the server shows the user a message box and logs it. Execution then
					// continues with ds null, and the method returns false.
					ds = ServerTransServer.GetLoginOperator(DBConnect,sUserName, sPassword);
				}
				catch (Exception ex)
				{
					MessageBox.Show (LoadString("FRMLOGIN_SQLSERVERNOTEXIST") + Environment.NewLine + Environment.NewLine + ex.Message, LoadString("UIWORKFLOW_WORKFLOWTAG"), MessageBoxButtons.OK,MessageBoxIcon.Error);	
					m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",ex.Source,ex,ErrorStatus.warning,ErrorSkip.format_and_keystack_1_2,DisplayButtons.ok,MessageBoxType.info,DefaultButton.button2,MessageAlignment.left);
					ds=null;
				}
				if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
				{
					DataRow dr = ds.Tables[0].Rows[0];
					// CurrentOperator is replaced only once a row has been found, so a login with
					// no matching row leaves the previous operator in place.
					CurrentOperator = new COperator();
					CurrentOperator.ID = Convert.ToInt32(dr[0]);

					CurrentOperator.OperatorName = dr[1].ToString();
					CurrentOperator.UserName = dr[2].ToString();
					CurrentOperator.Password = dr[3].ToString();
					CurrentOperator.Active = Convert.ToBoolean(dr[4]);
					CurrentOperator.ChangePassword = Convert.ToBoolean(dr[5]);
					CurrentOperator.Description = dr[6].ToString();
					IUserGroup userGroup=null;
					IUserRight userRight=null;
					if (ds.Tables.Count>1)
					{
						// load the groups that the operator is contained within
						foreach(DataRow dg in ds.Tables[1].Rows)
						{
							dr=dg;
							// This is a linear scan for each group row; the break ends the scan as
							// soon as the matching ID is found.
							foreach(IUserGroup ug in UserGroups)
							{
								userGroup=ug;
								if (userGroup.ID == Convert.ToInt32(dr["UserGroupID"]))
								{
									// The Contains check keeps a group out when the same
									// UserGroupID appears more than once in table 1. The rights
									// loop below does the same for table 2.
									if (CurrentOperator.UserGroups.Contains(userGroup))
										break;
									CurrentOperator.UserGroups.Add(userGroup);
									break;	// find next dr
								}
							}
						}
					}
					if (ds.Tables.Count>2)
					{
						// load the rights that the operator will have
						foreach(DataRow rightRow in ds.Tables[2].Rows)
						{
							dr=rightRow;
							foreach(IUserRight ur in UserRights)
							{
								userRight=ur;
								if (userRight.ID == Convert.ToInt32(dr["UserRightID"]))
								{
									if (CurrentOperator.UserRights.Contains(userRight))
										break;
									CurrentOperator.UserRights.Add(userRight);
									break;	// find next dr
								}
							}
						}
					}
					op = CurrentOperator;
					lReturnValue = true;
				}
				return lReturnValue;
			}
			catch(Exception ex)
			{
				// Any exception after the assignment above also lands here. In that case
				// CurrentOperator may already hold a partly filled operator while the method
				// returns false and op stays null.
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",ex.TargetSite.Name,ex,ErrorStatus.warning,ErrorSkip.format_only_1,DisplayButtons.retryOcancel,MessageBoxType.warning,DefaultButton.button2,MessageAlignment.left);
			}
			return false;
		}
		/// <summary>
		/// Returns the cached CurrentOperator without any server call.
		/// </summary>
		public IOperator GetLoginOperator() 
		{
			return CurrentOperator;
		}

		#region Loading EDUI and WF resource strings/colors
		public string LoadString(string sID)
		{
			return EDUIRes.ResourceStrings.LoadString(sID);
		}
		private string LoadEDUIDBString(string sID)
		{
			return EDUIRes.ResourceStrings.LoadEDUIDBString(sID);
		}
		#endregion

		#region PanelAccount functionality
		/// <summary>
		/// accounts becomes a new empty collection before any row is read, so it is null only if
		/// SearchSummary throws. Most columns are read by name and copied only when the value has
		/// the expected type. A DBNull therefore leaves the default from the new CPanelAccount.
		/// </summary>
		public int SearchAccounts(out IPanelAccounts accounts,ISearchCriteria srch)
		{
			accounts=null;
			IPanelAccount pacc=null; 
			
			try
			{
				DataSet ds = ServerTransServer.SearchSummary(DBConnect, BridaFen.Enterprise.Downloader.Server.SearchType.SearchPanel, srch.SearchIDs, srch.LookFor, srch.MaxRecords);
				accounts = new CPanelAccounts();
				// Tables[0] is indexed without checking the table count; a DataSet with no tables
				// throws, and the catch below returns 0.
				if (ds!=null && ds.Tables[0].Rows.Count>0)
				{
					IPropertyAlias palias=null;
					foreach(DataRow dr in ds.Tables[0].Rows)
					{
						pacc = new CPanelAccount();
						if (dr[0] is Int32) 
						{
							pacc.ID = Convert.ToInt32(dr[0]);
						}
						if (dr["PanelID"] is Int32) 
						{
							pacc.Panel.ID = Convert.ToInt32(dr["PanelID"]);
						}
						if (dr["PanelTypeID"] is Int32) 
						{
							pacc.Panel.Type.ID = Convert.ToInt32(dr["PanelTypeID"]);
							 // PanelTypes is keyed by the type ID as a string. For example, type
							 // 12 looks up "12", and the name is copied only when that entry
							 // exists.
							 if (PanelTypes[pacc.Panel.Type.ID.ToString()] != null)
							 {
								 pacc.Panel.Type.Name = PanelTypes[pacc.Panel.Type.ID.ToString()].Name;
							 }
						}
						pacc.Panel.Type.Revision = Convert.ToString(dr["Revision"].ToString());
						pacc.Panel.Type.CultureCode = Convert.ToString(dr["CultureCode"].ToString());

						pacc.Panel.AccountNumber = Convert.ToString(dr["AccountNumber"].ToString());

						if (dr["ExtID"] is Int32)
						{
							pacc.Panel.AccountExtension = AccountExtensions[Convert.ToInt32(dr["ExtID"]).ToString()];
						}

						// This check runs whether or not ExtID was read. Any extension whose ID is
						// -1, including the default held by a new panel, is swapped for the entry
						// keyed "0".
						if (pacc.Panel.AccountExtension.ID == -1)
						{
							pacc.Panel.AccountExtension = AccountExtensions["0"];	// standard extension
						}
						// update any panel aliases if they exist
						try {
							palias = PropertyAliases[PROPERTY_ALIAS.Extension, pacc.Panel.Type];
							if (palias != null)
								pacc.Panel.ExtensionPropID = palias.PropID;
							else
								pacc.Panel.ExtensionPropID = null;
						}
						catch(Exception ex) 
						{
							pacc.Panel.ExtensionPropID = null;
							System.Diagnostics.Trace.WriteLine(ex.Message);
						}

						// additional Panel data
						if (dr["CustID"] is Int32)
						{
							pacc.Customer= new CCustomer();
							if (!dr.IsNull("CustID"))
								pacc.Customer.ID = Convert.ToInt32(dr["CustID"]);
							pacc.Customer.FirstName = dr["CustFirstName"].ToString();
							pacc.Customer.MiddleInitial = dr["CustMI"].ToString();
							pacc.Customer.LastName = dr["CustLastName"].ToString();
							pacc.Customer.Street = dr["CustStreet"].ToString();
							pacc.Customer.City = dr["CustCity"].ToString();
							pacc.Customer.State = dr["CustState"].ToString();
							pacc.Customer.ZipCode = dr["CustZipCode"].ToString();
							pacc.Customer.Country = dr["CustCountry"].ToString();
							pacc.Customer.Phone = dr["CustPhone"].ToString();
							pacc.Customer.Fax = dr["CustFax"].ToString();	
							pacc.Customer.CustomerAccount = dr["CustAccount"].ToString();
							pacc.Customer.CustomerClass = dr["CustClass"].ToString();
							pacc.Customer.UserDefined = dr["User_Def"].ToString();
						}
						if (dr["FolderID"] is Int32)
						{
							pacc.Folder = Folders[Convert.ToInt32(dr["FolderID"]).ToString()];
						}
						
						if (dr["JobID"] is Int32)
						{
							pacc.JobID = Convert.ToInt32(dr["JobID"]);
						}
						
						if (dr["CreationDate"] is System.DateTime)
						{
							pacc.CreationDate = (DateTime)dr["CreationDate"];
						}
						pacc.CreatedBy = Convert.ToString(dr["CreatedBy"].ToString());
						if (dr["InstallationDate"] is System.DateTime)
						{
							pacc.InstallationDate = (DateTime)dr["InstallationDate"];
						}
						if (dr["LastModifiedDate"] is System.DateTime)
						{
							pacc.LastModifiedDate = (DateTime)dr["LastModifiedDate"];
						}
						pacc.LastModifiedBy = Convert.ToString(dr["LastModifiedBy"].ToString());
						pacc.PanelPhone = Convert.ToString(dr["PanelPhone"].ToString());
						pacc.Comment = Convert.ToString(dr["Comment"].ToString());
						// PanelStatusID may arrive as either an int or a byte, and both are
						// converted to int. The single | evaluates both type tests, which has no
						// side effect here.
						if (dr["PanelStatusID"] is Int32 | dr["PanelStatusID"] is byte)
						{
							pacc.PanelStatusID = Convert.ToInt32(dr["PanelStatusID"]);
						}
						if (dr["LastFullUploadDate"] is System.DateTime)
						{
							pacc.LastFullUploadDate = (DateTime)dr["LastFullUploadDate"];
						}
						if (dr["JobStatusID"] is Int32)
						{
							pacc.JobStatusID = Convert.ToInt32(dr["JobStatusID"]);
						}
						// LastPanelContact is optional in the result. PanelContacted is true
						// whenever the column holds any non-null value, even one that is not a
						// DateTime.
						if (dr.Table.Columns.Contains("LastPanelContact") && dr["LastPanelContact"] is System.DateTime)
						{
							pacc.LastPanelContactDate = (DateTime)dr["LastPanelContact"];
						}
						if (dr.Table.Columns.Contains("LastPanelContact"))
							pacc.PanelContacted = !(dr["LastPanelContact"] is DBNull);
						
						// OEMResult, ReturnedValue, SerialNumber and EncryptionKey are read only
						// when their columns exist. They are converted without the type checks
						// used for the columns above.
						if (dr.Table.Columns.Contains("OEMResult"))
						{
							pacc.OemResult = Convert.ToInt32(dr["OEMResult"]);
						}
						if (dr.Table.Columns.Contains("ReturnedValue"))
						{
							pacc.JobReturnedValue = Convert.ToString(dr["ReturnedValue"]);
						}
						if (dr.Table.Columns.Contains("SerialNumber"))
						{
							pacc.SerialNumber = Convert.ToString(dr["SerialNumber"]);
						}
						if (dr.Table.Columns.Contains("EncryptionKey"))
						{
							pacc.EncryptionKey = Convert.ToString(dr["EncryptionKey"]);
						}

						accounts.Add(pacc);	// build collection
					}
				}

				return ((ICollection<IPanelAccount>)accounts).Count;

			}
			catch(Exception ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",ex.TargetSite.Name,ex,ErrorStatus.warning,ErrorSkip.format_only_1,DisplayButtons.retryOcancel,MessageBoxType.warning,DefaultButton.button2,MessageAlignment.left);
				return 0;
			}
		}

		#endregion
		#region Extensions functionality
		/// <summary>
		/// The collection is created before the try, so the out value is never null and is empty
		/// when the search fails. Columns are positional: ID, extension, panel extension value and
		/// description.
		/// </summary>
		public int SearchExtensions(out IAccountExtensions AcctExtensions,ISearchCriteria srch)
		{
			IAccountExtension ext=null; AcctExtensions=new CAccountExtensions();
			try
			{
				DataSet ds = ServerTransServer.SearchSummary(DBConnect, BridaFen.Enterprise.Downloader.Server.SearchType.SearchExt, srch.SearchIDs, srch.LookFor, srch.MaxRecords);
				if (ds!=null && ds.Tables[0].Rows.Count>0)
				{
					foreach(DataRow dr in ds.Tables[0].Rows)
					{
						ext = new CAccountExtension();
						ext.ID = Convert.ToInt32(dr[0]);
						ext.Extension = Convert.ToString(dr[1]);
						ext.PanelExtensionValue = Convert.ToString(dr[2]);
						ext.Description = Convert.ToString(dr[3]);
						
						((ICollection<IAccountExtension>)AcctExtensions).Add(ext);	// build collection
					}
				}
				return ((ICollection<IAccountExtension>)AcctExtensions).Count;
			}
			catch (Exception ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",ex.TargetSite.Name,ex,ErrorStatus.warning,ErrorSkip.format_only_1,DisplayButtons.retryOcancel,MessageBoxType.warning,DefaultButton.button2,MessageAlignment.left);
				return 0;
			}
		}
		#endregion
		#region Customer functionality
		/// <summary>
		/// Columns 0 to 13 are read by position into the customer fields. Converting each through
		/// ToString turns DBNull into an empty string.
		/// </summary>
		public int SearchCustomers(out ICustomers customers,ISearchCriteria srch)
		{
			customers = null;
			ICustomer cust=null;
			
			try
			{
				DataSet ds = ServerTransServer.SearchSummary(DBConnect, BridaFen.Enterprise.Downloader.Server.SearchType.SearchCust, srch.SearchIDs, srch.LookFor, srch.MaxRecords);
				customers = new CCustomers();
				if (ds!=null && ds.Tables[0].Rows.Count>0)
				{

					foreach(DataRow dr in ds.Tables[0].Rows)
					{
						cust = new CCustomer();
						((ICustomer)cust).ID = Convert.ToInt32(dr[0]);
						((ICustomer)cust).CustomerAccount = Convert.ToString(dr[1].ToString());
						((ICustomer)cust).CustomerClass = Convert.ToString(dr[2].ToString());
						((ICustomer)cust).LastName = Convert.ToString(dr[3].ToString());
						((ICustomer)cust).MiddleInitial = Convert.ToString(dr[4].ToString());
						((ICustomer)cust).FirstName = Convert.ToString(dr[5].ToString());
						((ICustomer)cust).Street = Convert.ToString(dr[6].ToString());
						((ICustomer)cust).City = Convert.ToString(dr[7].ToString());
						((ICustomer)cust).State = Convert.ToString(dr[8].ToString());
						((ICustomer)cust).ZipCode = Convert.ToString(dr[9].ToString());
						((ICustomer)cust).Country = Convert.ToString(dr[10].ToString());
						((ICustomer)cust).Phone = Convert.ToString(dr[11].ToString());
						((ICustomer)cust).Fax = Convert.ToString(dr[12].ToString());
						((ICustomer)cust).UserDefined = Convert.ToString(dr[13].ToString());
						// The six extra fields are read only when the row has more than 14
						// columns, and all of indices 14 to 19 are then assumed to be present. For
						// example, a 20-column result fills them, while a 14-column result stops
						// at index 13.
						if (dr.Table.Columns.Count > 14)
						{
							((ICustomer)cust).ContactPhone2 = Convert.ToString(dr[14].ToString());
							((ICustomer)cust).ContactPhone3 = Convert.ToString(dr[15].ToString());
							((ICustomer)cust).ContactPhone4 = Convert.ToString(dr[16].ToString());
							((ICustomer)cust).ContactPhone5 = Convert.ToString(dr[17].ToString());
							((ICustomer)cust).Password = Convert.ToString(dr[18].ToString());
							((ICustomer)cust).BranchOffice = Convert.ToString(dr[19].ToString());
						}

						customers.Add(cust);	// build collection
						cust=null;
					}
				}
				return ((ICollection<ICustomer>)customers).Count;
			}
			catch (Exception ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",ex.TargetSite.Name,ex,ErrorStatus.warning,ErrorSkip.format_only_1,DisplayButtons.retryOcancel,MessageBoxType.warning,DefaultButton.button2,MessageAlignment.left);
				return 0;
			}
		}
		#endregion
		#region Jobs functionality
		/// <summary>
		/// Column order is the one listed in the comment inside the loop. Each row has its own try,
		/// so a row that fails to convert is logged and skipped while the remaining rows are still
		/// read.
		/// </summary>
		public int SearchJobs(out IJobs jobs, ISearchCriteria srch)
		{
			jobs = null;
			IJob job=null;
			try
			{
				DataSet ds = ServerTransServer.SearchSummary(DBConnect, BridaFen.Enterprise.Downloader.Server.SearchType.SearchJob, srch.SearchIDs, srch.LookFor, srch.MaxRecords);
				jobs = new CJobs();
				if (IsValidDataSet(ds) && ds.Tables[0].Rows.Count>0)
				{
					IPropertyAlias palias=null;
					foreach(DataRow dr in ds.Tables[0].Rows)
					{
						job= new CJob();
						((IJob)job).Panel = new CPanel(null);
						// The status comes from JobStatuses when its numeric key is known.
						// Otherwise a new lookup string is made with the number as its text; for
						// example, status 7 missing from the map gets the text "7". StartTime and
						// StopTime are cast directly, so a DBNull in either throws and drops the
						// row.
						try {
							// IjobID,TypeID,Status,StartTime,StopTime,LastPanelContact,JOBServer,CommServer,Owner,FolderID,PanelID,PanelTypeID,Revision,CultureCode,AccountNumber,ExtID;
							((IJob)job).ID = Convert.ToInt32(dr[0]);
							((IJob)job).TypeID = Convert.ToInt32(dr[1]);	

							// add the lookup strings etc to these Well Known Fields
							if (dr[2] is int && JobStatuses.ContainsKey(Convert.ToInt32(dr[2]).ToString())) 								
								((IJob)job).Status = JobStatuses[Convert.ToInt32(dr[2]).ToString()];
							else if (dr[2] is int)
								((IJob)job).Status = new CLookupString(Convert.ToInt32(dr[2]),dr[2].ToString());


							((IJob)job).StartTime = (DateTime)dr[3];
							((IJob)job).StopTime = (DateTime)dr[4];
							if (dr[5] is DateTime) 
							{
								((IJob)job).LastPanelContactDate = Convert.ToDateTime(dr[5]);
							}
							// Server name columns that are not strings, such as DBNull, get the
							// literal text "Not Available". The same applies to the comm server
							// below.
							if (dr[6] is String) 
							{
								((IJob)job).JOBServerName = Convert.ToString(dr[6]);
							}
							else
							{
								((IJob)job).JOBServerName = "Not Available";
							}
							if (dr[7] is String) 
							{
								((IJob)job).CommServerName = Convert.ToString(dr[7]);
							}
							else
							{
								((IJob)job).CommServerName = "Not Available";
							}
							((IJob)job).Owner = Convert.ToString(dr[8].ToString());

							if (dr[9] is int) 
							{
								((IJob)job).Folder = Folders[Convert.ToInt32(dr[9]).ToString()];
							}
							if (dr[10] is int) 
							{
								((IJob)job).Panel.ID = Convert.ToInt32(dr[10]);
							}
							if (dr[11] is int) 
							{
								((IJob)job).Panel.Type.ID = Convert.ToInt32(dr[11]);
								// IsPDO2 chooses which definitions collection supplies the type
								// name. If the chosen collection has no entry for the ID, the name
								// is left unset.
								if (IsPDO2(((IJob)job).Panel.Type.ID))
								{
									
									if (PanelDefinitions2[((IJob)job).Panel.Type.ID.ToString()] != null)
									{
										((IJob)job).Panel.Type.Name = PanelDefinitions2[((IJob)job).Panel.Type.ID.ToString()].Name;
									}
								}
								else if (PanelDefinitions[((IJob)job).Panel.Type.ID.ToString()] != null)
								{
                                    ((IJob)job).Panel.Type.Name = PanelDefinitions[((IJob)job).Panel.Type.ID.ToString()].Name;
								}
							}
							((IJob)job).Panel.Type.Revision = Convert.ToString(dr[12].ToString());
							((IJob)job).Panel.Type.CultureCode = Convert.ToString(dr[13].ToString());

							((IJob)job).Panel.AccountNumber = Convert.ToString(dr[14].ToString());

							if (dr[15] is int)
							{
								((IJob)job).Panel.AccountExtension = AccountExtensions[Convert.ToInt32(dr[15]).ToString()];
							}

							// update any panel aliases if they exist
							palias = PropertyAliases[PROPERTY_ALIAS.Extension,((IJob)job).Panel.Type];
							// Unlike in SearchAccounts, this alias lookup sits inside the row's
							// try, so an exception from it drops only this row.
							if (palias != null) 
								((IJob)job).Panel.ExtensionPropID = palias.PropID;
							else 
								((IJob)job).Panel.ExtensionPropID = null;

							// The actual returned Value from the job
							if (dr.Table.Columns.Contains("ReturnedValue"))
							{
									((IJob)job).ReturnedValue = Convert.ToString(dr["ReturnedValue"]);
							}

							((IJob)job).Panel.ClearDetails();	// no need to load this up
							((IJob)job).Details=null;	//no need to load this up

							// Panel details and job Details are cleared above, so search results
							// carry only summary fields and any details must be loaded separately.
							jobs.Add(job);	// build collection
							job=null;
						}
						catch (Exception ex)
						{
							m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",ex.TargetSite.Name,ex,ErrorStatus.warning,ErrorSkip.format_only_1,DisplayButtons.retryOcancel,MessageBoxType.warning,DefaultButton.button2,MessageAlignment.left);
						}
					}
				}
				// This count covers only the rows that converted successfully, so it can be
				// smaller than the number of rows returned.
				return ((ICollection<IJob>)jobs).Count;
			}
			catch (Exception ex)
			{
				// This catch handles a failure in the search call or in the collection setup. If
				// SearchSummary threw, jobs is still null when 0 is returned.
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",ex.TargetSite.Name,ex,ErrorStatus.warning,ErrorSkip.format_only_1,DisplayButtons.retryOcancel,MessageBoxType.warning,DefaultButton.button2,MessageAlignment.left);
				return 0;
			}
		}
        #endregion
		#endregion

    }	
}
