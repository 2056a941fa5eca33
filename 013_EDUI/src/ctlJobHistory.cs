/*
 * Shows a panel account's job history as three stacked grids, with one visible at a time. The
 * levels are the list of jobs, the property values recorded by one selected job, and the values of
 * one selected property across all of the account's jobs. Load fills the job grid through the
 * workflow; Get Properties (or double-clicking a job) drills into the selected job, and Prop
 * History (or double-clicking a property) drills into the selected property, formatting each
 * stored value according to the property's restriction type. Back steps up one level, and each
 * populate method resets grid visibility and toolbar enabled states to match its level. Panel must
 * be assigned before the control loads, and iPanelDetails holds a live panel-details instance only
 * while GetPropertyDataHistory runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CommonTools;
using Microsoft.VisualBasic;
using PanelDefinition;
using MelraRio;
using EDUIConfig;
using EDUIHelp;
using EDUIRes;
using EDUIWorkflowInterfaces;
using __UIWorkFlow;

namespace EDUI
{
	public partial class ctlJobHistory : UserControl
	{
		/// <summary>
		/// Event handlers are attached before InitializeComponent builds the child controls. Only
		/// the workflow is taken here; Panel must be set separately before Load fires, because
		/// ctlJobHistory_Load dereferences it straight away.
		/// </summary>
		public ctlJobHistory(IPanelAccountWorkflow WF)
		{
			
			Load += ctlJobHistory_Load;
			Disposed += ctlJobHistory_Disposed;
			InitializeComponent();
			m_Workflow = WF;
		}
		/// <summary>
		/// Supplies the help file name (UIFileName) that ShowHTMLHelp opens.
		/// </summary>
		protected HelpManager m_HelpManager = new HelpManager();

		/// <summary>
		/// Raised by tsbClose_Click with the string "Close" as its argument; the host decides what
		/// closing means.
		/// </summary>
		public delegate void CloseControlEventHandler(object sender, string e);
		public event CloseControlEventHandler CloseControl;

		/// <summary>
		/// Wraps m_Workflow; the class reads the workflow through both this property and the field,
		/// and they refer to the same object.
		/// </summary>
		protected IPanelAccountWorkflow Workflow {
			get { return m_Workflow; }
			set { m_Workflow = value; }
		}

		/// <summary>
		/// Account whose histories are shown; its Panel supplies the ID used for fetching, the type
		/// ID used to build panel details, and the label texts.
		/// </summary>
		public IPanelAccount Panel {
			get { return m_oPanel; }
			set { m_oPanel = value; }
		}
		
		private IPanelAccount m_oPanel;
		protected IPanelAccountWorkflow m_Workflow;
		/// <summary>
		/// Panel-details instance used to resolve property string IDs into definitions. It is
		/// assigned in GetPropertyDataHistory just before PopulatePropDataHistory runs, then
		/// released and set back to null, so GetValue can only work inside that window.
		/// </summary>
		protected IPanelInstance iPanelDetails;

		/// <summary>
		/// Turns one stored history value into display form by looking up the property's definition
		/// in iPanelDetails and switching on its restriction type. Callers must pass a property ID
		/// that resolves there, because objProperty is dereferenced without a null check;
		/// PopulatePropDataHistory calls this only after the same lookup returned non-null.
		/// </summary>
		private object GetValue(string strPanelTypeID, string strProperty, IJobHistPropData objProData)
		{
			IObjectInstance objProperty = null;
			IDateTimeRestriction objDate = null;

			//Helper object for device property



			objProperty = iPanelDetails[strProperty];




			// A property with no restriction returns the raw stored value unchanged.
			if (objProperty.Restrictions.Restriction != null) {
				switch (objProperty.Restrictions.Restriction.Type) {
					case RESTRICTION_TYPE.Enum:
						// Enumerated properties map the stored value to its display name through
						// the restriction's GetName.
						return ((IEnumeratedType)objProperty.Restrictions.Restriction).GetName(objProData.HistoryValue);
					case RESTRICTION_TYPE.Range:
						return objProData.HistoryValue;
					case RESTRICTION_TYPE.Numsequence:
						return objProData.HistoryValue;
					case RESTRICTION_TYPE.Alphanumeric:
						return objProData.HistoryValue;
					case RESTRICTION_TYPE.Boolean:
						return ((IEnumeratedType)objProperty.Restrictions.Restriction).GetName(objProData.HistoryValue);
					case RESTRICTION_TYPE.Date:
						objDate = (IDateTimeRestriction)objProperty.Restrictions.Restriction;
						// Both operands of & are always evaluated, so the value is converted to
						// DateTime even when the restriction is not nillable. A nillable date
						// equal to the restriction's NullValue displays as "Off".
						if ((objDate.Nillable) & (objDate.NullValue == Convert.ToDateTime(objProData.HistoryValue))) { return "Off"; }
						if (objDate.HasDateMembers) {
							return objProData.HistoryValue;
						} else {
							// Date restrictions without date members are shown through Visual
							// Basic's named "Medium Time" format; those with date members are
							// returned raw.
							return Microsoft.VisualBasic.Strings.Format(objProData.HistoryValue, "Medium Time");
						}
					case RESTRICTION_TYPE.Time:
						objDate = (IDateTimeRestriction)objProperty.Restrictions.Restriction;
						// Same rule as Date: the null value shows as "Off", a value with date
						// members is returned raw, and any other value gets the Medium Time
						// format.
						if ((objDate.Nillable) & (objDate.NullValue == Convert.ToDateTime(objProData.HistoryValue))) { return "Off"; }
						if (objDate.HasDateMembers) {
							return objProData.HistoryValue;
						} else {
							return Microsoft.VisualBasic.Strings.Format(objProData.HistoryValue, "Medium Time");
						}
					default:
						return objProData.HistoryValue;
				}
			} else {
				return objProData.HistoryValue;
			}
		}

		/// <summary>
		/// Runs when the control is disposed, so the module-level close handler does not keep a
		/// subscription.
		/// </summary>
		private void ctlJobHistory_Disposed(object sender, EventArgs e)
		{
			RemoveAllEventhandlers();
		}

		private void RemoveAllEventhandlers()
		{
			// Unsubscribes JobHistoryMod.ctlJobHistoryEvents from the CloseControl event of the
			// instance held in modMain.g_ctlJobHistory.
			modMain.g_ctlJobHistory.CloseControl -= new ctlJobHistory.CloseControlEventHandler(JobHistoryMod.ctlJobHistoryEvents);
		}

		#region " Setup Methods "

		/// <summary>
		/// Sets captions and grid colours, fills the account labels, then fetches every job history
		/// for the panel ID into a fresh collection and shows it at the top level.
		/// </summary>
		private void ctlJobHistory_Load(System.Object sender, System.EventArgs e)
		{
			SetCaptionText();
			SetGridColor();
			// The account label is the account extension followed directly by the account number,
			// with no separator.
			lblAcctNum.Text = m_oPanel.Panel.AccountExtension.Extension + m_oPanel.Panel.AccountNumber;
			lblPnlType.Text = m_oPanel.Panel.Type.Name;

			IJobHistories tempJobHistories = null;
			tempJobHistories = new CJobHistories();
			// The wait cursor covers the workflow fetch and the grid fill and is reset to the
			// default afterwards.
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			Workflow.GetJobHistories(this.m_oPanel.Panel.ID, tempJobHistories);
			PopulateJobHistories(tempJobHistories);
			System.Windows.Forms.Cursor.Current = Cursors.Default;


		}

		/// <summary>
		/// Headers are assigned by column index, so these lines depend on the designer's column
		/// order. In the job grid that order is Account, JobType, StatusID, JobCommTime, Owner.
		/// </summary>
		private void SetCaptionText()
		{
			tsbPropHistory.Text = ResourceStrings.LoadString("FRMJOBHISTORY_PROPHIST");
			tsbGetProperties.Text = ResourceStrings.LoadString("FRMJOBHISTORY_SHOWPROP");
			// The Close caption comes from the workflow's own string table by ID; the other
			// captions come from ResourceStrings.
			tsbClose.Text = m_Workflow.LoadString("726");
			tsbBack.Text = ResourceStrings.LoadString("FRMJOBHISTORY_BACK");
			lblAccountNum.Text = ResourceStrings.LoadString("FRMJOBHISTORY_ACCNUM");
			lblPanelType.Text = ResourceStrings.LoadString("FRMJOBHISTORY_PANTYPE");
			tsbDeleteHistory.Text = ResourceStrings.LoadString("FRMJOBHISTORY_DELETE");
			grpAccDetails.Text = ResourceStrings.LoadString("FRMPANEDITCTL_ACCNTDET");
			grpJobDetail.Text = ResourceStrings.LoadString("FRMJOBSETTING_JOBDET");
			lblJobType.Text = ResourceStrings.LoadString("FRMJOBHISTORY_JOBTYPE") + ":";
			lblStatus.Text = ResourceStrings.LoadString("FRMJOBHISTORY_STATUSID") + ":";
			lblCommTime.Text = ResourceStrings.LoadString("FRMJOBHISTORY_JOBCOMTIM") + ":";
			lblJobOwner.Text = ResourceStrings.LoadString("FRMJOBHISTORY_OWNER") + ":";
			tsbHelp.Text = ResourceStrings.LoadString("FRMJOBHISTORY_HELP");

			dgvJobHistory.Columns[0].HeaderText = ResourceStrings.LoadString("FRMJOBHISTORY_ACCNT");
			dgvJobHistory.Columns[1].HeaderText = ResourceStrings.LoadString("FRMJOBHISTORY_JOBTYPE");
			dgvJobHistory.Columns[2].HeaderText = ResourceStrings.LoadString("FRMJOBHISTORY_STATUSID");
			dgvJobHistory.Columns[3].HeaderText = ResourceStrings.LoadString("FRMJOBHISTORY_JOBCOMTIM");
			dgvJobHistory.Columns[4].HeaderText = ResourceStrings.LoadString("FRMJOBHISTORY_OWNER");
			// Column 3 holds comm times written as strings by PopulateJobHistories, so automatic
			// sorting compares their text.
			dgvJobHistory.Columns[3].SortMode = DataGridViewColumnSortMode.Automatic;

			dgvPropertyHistory.Columns[0].HeaderText = ResourceStrings.LoadString("FRMJOBHISTORY_PROPERTYNAME");
			dgvPropertyHistory.Columns[1].HeaderText = ResourceStrings.LoadString("FRMJOBHISTORY_HISTORYVALUE");
			dgvPropertyHistory.Columns[2].HeaderText = ResourceStrings.LoadString("FRMJOBHISTORY_JOBTYPE");

			dgvDataHistory.Columns[0].HeaderText = ResourceStrings.LoadString("FRMJOBHISTORY_PROPERTYNAME");
			dgvDataHistory.Columns[1].HeaderText = ResourceStrings.LoadString("FRMJOBHISTORY_HISTORYVALUE");
			dgvDataHistory.Columns[2].HeaderText = ResourceStrings.LoadString("FRMJOBHISTORY_JOBTYPE");
			dgvDataHistory.Columns[3].HeaderText = ResourceStrings.LoadString("FRMJOBHISTORY_JOBCOMTIM");
			dgvDataHistory.Columns[3].SortMode = DataGridViewColumnSortMode.Automatic;
		}

		/// <summary>
		/// Replaces the LightBlue alternating-row style set in the designer with the configured
		/// ARGB GridColor.
		/// </summary>
		private void SetGridColor()
		{
			// A single style object is shared by all three grids, so changing it later affects
			// every grid.
			System.Windows.Forms.DataGridViewCellStyle alternateStyle = new System.Windows.Forms.DataGridViewCellStyle();
			alternateStyle.BackColor = System.Drawing.Color.FromArgb(EDUIConfig.EDUIConfigManager.EDUIConfig.GridColor);
			dgvJobHistory.AlternatingRowsDefaultCellStyle = alternateStyle;
			dgvPropertyHistory.AlternatingRowsDefaultCellStyle = alternateStyle;
			dgvDataHistory.AlternatingRowsDefaultCellStyle = alternateStyle;
		}

		/// <summary>
		/// Fills the job grid from the fetched collection, keeps the user's sort, selection and
		/// scroll position, and switches the view back to the top level.
		/// </summary>
		private void PopulateJobHistories(IJobHistories tempJobHistories)
		{
			int i = 0;
			IJobHistory tempJobHistory = null;
			ILookupString objToDoType = null;

			// Setting RowCount adds or trims rows to match the list; the rows that remain are
			// overwritten below rather than cleared first.
			dgvJobHistory.RowCount = tempJobHistories.Count;
			int irowCnt = 0;
			int nRow = 0;
			int FirstRowIndex = 0;
			// The selected row and first visible row are captured here and handed to SetSelected
			// after the re-sort, so a refresh after a delete stays near where the user was.
			nRow = DataGridViewUtilities.GetSelectedRowIndex(dgvJobHistory);
			FirstRowIndex = DataGridViewUtilities.GetFirstDisplayedRowIndex(dgvJobHistory);

			for (i = 0; i <= tempJobHistories.Count - 1; i++) {
				System.Windows.Forms.DataGridViewRow gridrow = dgvJobHistory.Rows[irowCnt];

				tempJobHistory = tempJobHistories[i];
				objToDoType = null;
				// The row Tag keeps the history's PKID; delete and Get Properties read it back as
				// the job history ID.
				gridrow.Tag = tempJobHistory.PKID;
				gridrow.Cells[0].Value = tempJobHistory.Account;
				// A job type ID missing from JobToDoTypes leaves the type cell blank.
				if (Workflow.JobToDoTypes.Contains(tempJobHistory.JobTypeID.ToString())) {
					gridrow.Cells[1].Value = Workflow.JobToDoTypes[tempJobHistory.JobTypeID.ToString()].Name;
				} else {
					gridrow.Cells[1].Value = "";
				}
				if (Workflow.JobStatuses.ContainsKey(tempJobHistory.StatusID.ToString())) {
					objToDoType = Workflow.JobStatuses[tempJobHistory.StatusID.ToString()];
				}
				// A status ID with no entry in JobStatuses is shown as its number; for example, an
				// unknown status ID 7 appears as "7".
				if (objToDoType != null) {
					gridrow.Cells[2].Value = objToDoType.Name;
				} else {
					gridrow.Cells[2].Value = tempJobHistory.StatusID.ToString();
				}
				gridrow.Cells[3].Value = tempJobHistory.JobCommTime.ToString();
				gridrow.Cells[4].Value = tempJobHistory.Owner;
				tempJobHistory = null;
				irowCnt++;
			}
			ListSortDirection tempDirection = ListSortDirection.Ascending;
			if ((dgvJobHistory.SortOrder == System.Windows.Forms.SortOrder.Descending)) {
				tempDirection = ListSortDirection.Descending;
			}
			// The grid is re-sorted only if the user had sorted a column before; otherwise rows
			// keep the order in which the workflow returned them.
			if ((dgvJobHistory.SortedColumn != null)) {
				dgvJobHistory.Sort(dgvJobHistory.SortedColumn, tempDirection);
			}
			dgvJobHistory.ClearSelection();
			DataGridViewUtilities.SetSelected(dgvJobHistory, nRow, FirstRowIndex);
			dgvJobHistory.Visible = true;
			dgvPropertyHistory.Visible = false;
			dgvDataHistory.Visible = false;
			grpJobDetail.Visible = false;
			tsbPropHistory.Enabled = false;
			tsbBack.Enabled = false;
			tsbGetProperties.Enabled = false;
			tsbDeleteHistory.Enabled = false;
			// Get Properties and Delete are enabled only when at least one history row exists.
			if ((dgvJobHistory.Rows.Count > 0)) {
				tsbGetProperties.Enabled = true;
				tsbDeleteHistory.Enabled = true;

			}
		}
		#endregion
		#region " Methods "

		/// <summary>
		/// Drills into the first selected job. It copies the job's type, status, comm time and
		/// owner cells into the detail labels, then fetches that job's recorded property values by
		/// the PKID held in the row Tag.
		/// </summary>
		private void GetPropertyHistoryForListView()
		{
			IJobHistoriesData tempJobHistoriesData = null;
			int iJobHistoryID = 0;
			tempJobHistoriesData = new CHistoriesData();

			if (dgvJobHistory.SelectedRows.Count > 0) {
				iJobHistoryID = System.Convert.ToInt32(dgvJobHistory.SelectedRows[0].Tag);
				lblJobTypeData.Text = dgvJobHistory.SelectedRows[0].Cells[1].Value.ToString();
				lblStatusData.Text = dgvJobHistory.SelectedRows[0].Cells[2].Value.ToString();
				lblCommTimeData.Text = dgvJobHistory.SelectedRows[0].Cells[3].Value.ToString();
				lblOwnerData.Text = dgvJobHistory.SelectedRows[0].Cells[4].Value.ToString();
			} else {
				// With no selection the user sees an error box and the method returns before
				// fetching, so the view stays on the job grid.
				Interaction.MsgBox(ResourceStrings.LoadString("FRMJOBHISTORY_SELECTROW"), MsgBoxStyle.Critical,
				  ResourceStrings.LoadString("FRMJOBHISTORY_JOBHIST"));
				return;
			}

			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			Workflow.GetJobHistData(iJobHistoryID, tempJobHistoriesData);
			PopulatePropertyHistory(tempJobHistoriesData);
			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Fills the property grid for one job, with one row per recorded property. The row shows
		/// the property name, its value formatted by the property's restriction and the job type
		/// name. Property definitions come from a panel-details instance created for the panel type
		/// here and released at the end.
		/// </summary>
		private void PopulatePropertyHistory(IJobHistoriesData tempJobHistoriesData)
		{
			int i = 0;
			IJobHistoryData tempJobHistoryData = null;
			IObjectInstance objProperty = null;
			IPanelInstance iCreatedPanel = null;
			IDeviceInstance tempDevice = null;
			string strProperty = "";
			Dictionary<string, IDeviceInstance> Devices = new Dictionary<string, IDeviceInstance>();
			IEnumeratedType objEnum = null;
			IDateTimeRestriction objDate = null;

			// Built from the panel type ID; it is only used to resolve each PropStringID into a
			// definition and is released after the loop.
			iCreatedPanel = Workflow.CreatePanelDetails(this.Panel.Panel.Type.ID.ToString());

			//Data Grid View
			dgvPropertyHistory.RowCount = tempJobHistoriesData.Count;
			int irowCnt = 0;

			for (i = 0; i <= tempJobHistoriesData.Count - 1; i++) {
				System.Windows.Forms.DataGridViewRow gridrow = dgvPropertyHistory.Rows[irowCnt];

				tempJobHistoryData = new CHistoryData();
				tempJobHistoryData = tempJobHistoriesData[i];

				objProperty = iCreatedPanel[tempJobHistoryData.PropStringID];
				// The row Tag keeps the property string ID; GetPropertyDataHistory reads it to
				// fetch that property's history across jobs.
				gridrow.Tag = tempJobHistoryData.PropStringID;
				gridrow.Cells[0].Value = tempJobHistoryData.PropName;

				// Range, numeric sequence, alphanumeric and object ID values show as plain text,
				// and enum or boolean values show their enumerated name. Date and Time values show
				// "Off" for a nillable null, the raw value when they have date members, or the
				// Medium Time format otherwise.
				if ((objProperty != null) && (objProperty.Restrictions != null) && (objProperty.Restrictions.Restriction != null)) {
					switch (objProperty.Restrictions.Restriction.Type) {
						case RESTRICTION_TYPE.Range:
						case RESTRICTION_TYPE.Numsequence:
						case RESTRICTION_TYPE.Alphanumeric:
						case RESTRICTION_TYPE.ObjectID:

							gridrow.Cells[1].Value = tempJobHistoryData.HistoryValue.ToString();
							break;

						case RESTRICTION_TYPE.Enum:
						case RESTRICTION_TYPE.Boolean:

							objEnum = (IEnumeratedType)objProperty.Restrictions.Restriction;
							gridrow.Cells[1].Value = objEnum.GetName(tempJobHistoryData.HistoryValue).ToString();
							break;

						case RESTRICTION_TYPE.Date:

							objDate = (IDateTimeRestriction)objProperty.Restrictions.Restriction;
							if ((objDate.Nillable) & (objDate.NullValue == Convert.ToDateTime(tempJobHistoryData.HistoryValue))) {
								gridrow.Cells[1].Value = "Off";
							} else if (objDate.HasDateMembers) {
								gridrow.Cells[1].Value = Convert.ToString(tempJobHistoryData.HistoryValue);
							} else {
								gridrow.Cells[1].Value = Microsoft.VisualBasic.Strings.Format(tempJobHistoryData.HistoryValue, "Medium Time").ToString();
							}
							break;

						case RESTRICTION_TYPE.Time:

							objDate = (IDateTimeRestriction)objProperty.Restrictions.Restriction;
							if ((objDate.Nillable) & (objDate.NullValue == Convert.ToDateTime(tempJobHistoryData.HistoryValue))) {
								gridrow.Cells[1].Value = "Off";
							} else if (objDate.HasDateMembers) {
								gridrow.Cells[1].Value = Convert.ToString(tempJobHistoryData.HistoryValue);
							} else {
								// For Time values the Medium Time text is parsed back into a
								// DateTime and printed with its default ToString, so the cell also
								// carries a date part; the Date branch keeps the formatted text as
								// it is.
								gridrow.Cells[1].Value = Convert.ToDateTime(Microsoft.VisualBasic.Strings.Format(tempJobHistoryData.HistoryValue, "Medium Time")).ToString();
							}
							break;

						default:
							gridrow.Cells[1].Value = Convert.ToString(tempJobHistoryData.HistoryValue);
							break;
					}
				} else if (objProperty == null) {
					//It may be a module property
					if (StringHelper.GetModuleIndex(tempJobHistoryData.PropStringID) > -1) {
						//It is a module property
						string strModTypeID = StringHelper.ReturnModuleTypeID(tempJobHistoryData.PropStringID).ToString();
						// IDs the panel does not know are treated as module properties when
						// StringHelper finds a module index. Devices caches each device by module
						// type ID, so every module type is fetched at most once per call.
						if (Devices.ContainsKey(strModTypeID)) {
							tempDevice = Devices[strModTypeID];
						} else {
							// The device is fetched from the __UIWorkFlow singleton the first time
							// a module type appears and kept for later rows.
							tempDevice = __UIWorkFlow.__UIWorkFlow.Instance.GetDevice(strModTypeID);
							Devices.Add(strModTypeID, tempDevice);
						}
						// The property suffix after the module part is the key into the device's
						// own property list.
						strProperty = StringHelper.ReturnModPropertySuffix(tempJobHistoryData.PropStringID);
						// objProperty now refers to the device property, so the viewability check
						// below also applies to module properties.
						objProperty = tempDevice.Properties[strProperty];
						if ((objProperty != null) && (objProperty.Restrictions != null) && (objProperty.Restrictions.Restriction != null)) {
							switch (objProperty.Restrictions.Restriction.Type) {
								case RESTRICTION_TYPE.Range:
								case RESTRICTION_TYPE.Numsequence:
								case RESTRICTION_TYPE.Alphanumeric:
								case RESTRICTION_TYPE.ObjectID:
									gridrow.Cells[1].Value = tempJobHistoryData.HistoryValue.ToString();
									break;

								case RESTRICTION_TYPE.Enum:
								case RESTRICTION_TYPE.Boolean:

									objEnum = (IEnumeratedType)objProperty.Restrictions.Restriction;
									gridrow.Cells[1].Value = objEnum.GetName(tempJobHistoryData.HistoryValue).ToString();
									break;

								case RESTRICTION_TYPE.Date:

									objDate = (IDateTimeRestriction)objProperty.Restrictions.Restriction;
									if ((objDate.Nillable) & (objDate.NullValue == Convert.ToDateTime(tempJobHistoryData.HistoryValue))) {
										gridrow.Cells[1].Value = "Off";
									} else if (objDate.HasDateMembers) {
										gridrow.Cells[1].Value = Convert.ToString(tempJobHistoryData.HistoryValue);
									} else {
										gridrow.Cells[1].Value = Microsoft.VisualBasic.Strings.Format(tempJobHistoryData.HistoryValue, "Medium Time").ToString();
									}
									break;

								case RESTRICTION_TYPE.Time:

									objDate = (IDateTimeRestriction)objProperty.Restrictions.Restriction;
									if ((objDate.Nillable) & (objDate.NullValue == Convert.ToDateTime(tempJobHistoryData.HistoryValue))) {
										gridrow.Cells[1].Value = "Off";
									} else if (objDate.HasDateMembers) {
										gridrow.Cells[1].Value = Convert.ToString(tempJobHistoryData.HistoryValue);
									} else {
										gridrow.Cells[1].Value = Convert.ToDateTime(Microsoft.VisualBasic.Strings.Format(tempJobHistoryData.HistoryValue, "Medium Time")).ToString();
									}
									break;

								default:
									gridrow.Cells[1].Value = Convert.ToString(tempJobHistoryData.HistoryValue);
									break;
							}
						} else {
							// A module property with no definition or no restriction falls back to
							// the raw value as a string.
							gridrow.Cells[1].Value = Convert.ToString(tempJobHistoryData.HistoryValue);
						}
					} else {
						//It is not a module  and not a device property
						gridrow.Cells[1].Value = tempJobHistoryData.HistoryValue.ToString();
					}
				} else {
					//it is some other type of property
					gridrow.Cells[1].Value = Convert.ToString(tempJobHistoryData.HistoryValue);
				}

				// if property is not viewable by site - grey the cell out
				if ((objProperty != null) && objProperty.Security.Viewable == COMPONENT_SCOPE.NONE) {
					// A property whose Viewable scope is NONE has its value replaced by a
					// localized restriction message formatted with the current user name, on a
					// light grey background.
					gridrow.Cells[1].Style.BackColor = System.Drawing.Color.LightGray;
					gridrow.Cells[1].Value = string.Format(ResourceStrings.LoadString("FRMDIFFERENCES_PROPRESTRICTION"), modMain.gbl_Log.UserName);

				} 

				// An unknown job type ID leaves the job type cell blank, as in the job grid.
				if (Workflow.JobToDoTypes.Contains(tempJobHistoryData.JobTypeID.ToString())) {
					gridrow.Cells[2].Value = Workflow.JobToDoTypes[tempJobHistoryData.JobTypeID.ToString()].Name;
				} else {
					gridrow.Cells[2].Value = "";
				}
				tempJobHistoryData = null;
				irowCnt++;
			}
			// The user's previous sort on this grid is reapplied after the refill.
			ListSortDirection tempDirection = ListSortDirection.Ascending;
			if ((dgvPropertyHistory.SortOrder == System.Windows.Forms.SortOrder.Descending)) {
				tempDirection = ListSortDirection.Descending;
			}

			if ((dgvPropertyHistory.SortedColumn != null)) {
				dgvPropertyHistory.Sort(dgvPropertyHistory.SortedColumn, tempDirection);
			}
			// Switches to the second level: the property grid and job details show, Back is
			// enabled, and Prop History is enabled only if the job recorded at least one property.
			dgvPropertyHistory.Visible = true;
			grpJobDetail.Visible = true;
			tsbGetProperties.Enabled = false;
			dgvJobHistory.Visible = false;
			dgvDataHistory.Visible = false;
			tsbDeleteHistory.Enabled = false;
			tsbBack.Enabled = true;
			tsbPropHistory.Enabled = false;
			if ((dgvPropertyHistory.Rows.Count > 0)) {
				tsbPropHistory.Enabled = true;
			}
			//unload the panel
			if (iCreatedPanel != null) {
                // Releases the panel details created at the start of this method, after which the
                // local reference is cleared.
                m_Workflow.ReleasePanelDetails(iCreatedPanel);
				iCreatedPanel = null;
			}
		}

		/// <summary>
		/// Drills into the selected property. It fetches that property's history for the whole
		/// panel by panel ID and the property ID kept in the row Tag, so the results span every job
		/// rather than only the selected one.
		/// </summary>
		private void GetPropertyDataHistory()
		{
			IJobHistPropertiesData tempJobHistPropertiesData = null;
			string strPropStringID = null;
			tempJobHistPropertiesData = new CJobHistPropertiesData();
			if (dgvPropertyHistory.SelectedRows.Count > 0) {
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				strPropStringID = dgvPropertyHistory.SelectedRows[0].Tag.ToString();
				Workflow.GetJobHistPropData(m_oPanel.Panel.ID, strPropStringID, tempJobHistPropertiesData);
				// iPanelDetails must be set before PopulatePropDataHistory runs, because that
				// method and GetValue read the field. It is released and cleared right after
				// populating.
				iPanelDetails = Workflow.CreatePanelDetails(m_oPanel.Panel.Type.ID.ToString());
				PopulatePropDataHistory(tempJobHistPropertiesData);
				System.Windows.Forms.Cursor.Current = Cursors.Default;
				m_Workflow.ReleasePanelDetails(iPanelDetails);
				iPanelDetails = null;
			} else {
				// With no property selected the user sees an error box and nothing is fetched.
				Interaction.MsgBox(ResourceStrings.LoadString("FRMJOBHISTORY_SELECTROW"), MsgBoxStyle.Critical,
				  ResourceStrings.LoadString("FRMJOBHISTORY_JOBHIST"));
			}
		}

		/// <summary>
		/// Fills the data grid with one row per history entry of a single property: the name, the
		/// formatted value, the job type name and the comm time. It reads iPanelDetails, so it must
		/// only be called while GetPropertyDataHistory holds that instance.
		/// </summary>
		private void PopulatePropDataHistory(IJobHistPropertiesData tempJobHistPropertiesData)
		{
			int i = 0;
			IJobHistPropData tempJobHistPropData = null;

			int irowCnt = 0;
			IObjectInstance objProperty = null;

			dgvDataHistory.RowCount = tempJobHistPropertiesData.Count;

			for (i = 0; i <= tempJobHistPropertiesData.Count - 1; i++) {
				System.Windows.Forms.DataGridViewRow gridrow = dgvDataHistory.Rows[irowCnt];

				tempJobHistPropData = new CJobHistPropertyData();
				tempJobHistPropData = tempJobHistPropertiesData[i];
				objProperty = iPanelDetails[tempJobHistPropData.PropertyStringID];

				// A property the panel does not define shows its raw value, and GetValue is not
				// called, because GetValue needs a definition.
				if (objProperty == null) {
					gridrow.Cells[1].Value = tempJobHistPropData.HistoryValue.ToString();
				}

				gridrow.Cells[0].Value = tempJobHistPropData.PropName;
				if (objProperty != null) {
					// if property is not viewable by site - grey the cell out
					if (objProperty.Security.Viewable == COMPONENT_SCOPE.NONE) {
						gridrow.Cells[1].Style.BackColor = System.Drawing.Color.LightGray;
						// Properties not viewable by the site show the restriction message on
						// grey, as in the property grid.
						gridrow.Cells[1].Value = string.Format(ResourceStrings.LoadString("FRMDIFFERENCES_PROPRESTRICTION"), modMain.gbl_Log.UserName);
					} else {
						// GetValue does the restriction-based formatting; its result is turned
						// into text for the cell.
						gridrow.Cells[1].Value = Convert.ToString(GetValue(tempJobHistPropData.PKID.ToString(), tempJobHistPropData.PropertyStringID, tempJobHistPropData));
					}
				}
				if (Workflow.JobToDoTypes.Contains(tempJobHistPropData.JobTypeID.ToString())) {
					gridrow.Cells[2].Value = Workflow.JobToDoTypes[tempJobHistPropData.JobTypeID.ToString()].Name;
				} else {
					gridrow.Cells[2].Value = "";
				}

				// Comm time is stored as a string, so the column's automatic sort compares text.
				gridrow.Cells[3].Value = tempJobHistPropData.JobCommTime.ToString();
				tempJobHistPropData = null;
				irowCnt++;
			}

			ListSortDirection tempDirection = ListSortDirection.Ascending;
			if ((dgvDataHistory.SortOrder == System.Windows.Forms.SortOrder.Descending)) {
				tempDirection = ListSortDirection.Descending;
			}
			if ((dgvDataHistory.SortedColumn != null)) {
				dgvDataHistory.Sort(dgvDataHistory.SortedColumn, tempDirection);
			}

			// Switches to the third level; Prop History is disabled here, and Back returns to the
			// property grid.
			dgvPropertyHistory.Visible = false;
			dgvJobHistory.Visible = false;
			dgvDataHistory.Visible = true;
			grpJobDetail.Visible = true;
			tsbGetProperties.Enabled = false;
			tsbDeleteHistory.Enabled = false;
			tsbBack.Enabled = true;
			tsbPropHistory.Enabled = false;
		}
		#endregion

		#region " Event Handlers "

		/// <summary>
		/// Double-clicking a property does the same as the Prop History button.
		/// </summary>
		private void dgvPropertyHistory_DoubleClick(object sender, System.EventArgs e)
		{
			tsbPropHistory_Click(sender, e);
		}
		/// <summary>
		/// Double-clicking a job does the same as the Get Properties button.
		/// </summary>
		private void dgvJobHistory_DoubleClick(object sender, System.EventArgs e)
		{
			tsbGetProperties_Click(sender, e);
		}
		/// <summary>
		/// Deletes every selected job history after a Yes/No confirmation, then refetches the list
		/// and repopulates it. That returns the view to the top level with the previous selection
		/// position restored.
		/// </summary>
		private void tsbDeleteHistory_Click(object sender, System.EventArgs e)
		{
			int[] arrHistoriesToDelete = null;
			if (dgvJobHistory.SelectedRows.Count > 0) {
				arrHistoriesToDelete = new int[dgvJobHistory.SelectedRows.Count];
				if (Interaction.MsgBox(ResourceStrings.LoadString("FRMJOBHISTORY_DELETEHIST"), MsgBoxStyle.YesNo, ResourceStrings.LoadString("FRMJOBHISTORY_JOBHIST")) == MsgBoxResult.Yes) {
					System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
					for (int i = 0; i <= dgvJobHistory.SelectedRows.Count - 1; i++) {
						// IDs are read from the row Tags, which hold each history's PKID.
						arrHistoriesToDelete[i] = System.Convert.ToInt32(dgvJobHistory.SelectedRows[i].Tag);
					}
					// UBound of the array is its length minus one, so all collected IDs are
					// deleted one at a time through the workflow; for example, three selected rows
					// give indexes 0 to 2.
					for (int j = 0; j <= Information.UBound(arrHistoriesToDelete, 1); j++) {
						Workflow.DeleteJobHistory(arrHistoriesToDelete[j]);
					}
					IJobHistories objTempJobHistories = null;

					objTempJobHistories = new CJobHistories();
					// A fresh collection is fetched, so the grid only shows what the workflow
					// still returns after the deletes.
					Workflow.GetJobHistories(this.m_oPanel.Panel.ID, objTempJobHistories);
					PopulateJobHistories(objTempJobHistories);
					System.Windows.Forms.Cursor.Current = Cursors.Default;
				}
			} else {
				Interaction.MsgBox(ResourceStrings.LoadString("FRMJOBHISTORY_SELECTROW"), MsgBoxStyle.Critical,
				  ResourceStrings.LoadString("FRMJOBHISTORY_JOBHIST"));
			}
		}
		private void tsbGetProperties_Click(object sender, System.EventArgs e)
		{
			GetPropertyHistoryForListView();
		}
		private void tsbPropHistory_Click(object sender, System.EventArgs e)
		{
			GetPropertyDataHistory();
		}
		/// <summary>
		/// Steps up one level without refetching: from the data grid back to the property grid, or
		/// from the property grid back to the job grid. On the job grid itself nothing changes.
		/// </summary>
		private void tsbBack_Click(object sender, System.EventArgs e)
		{
			if ((dgvDataHistory.Visible)) {
				dgvPropertyHistory.Visible = true;
				grpJobDetail.Visible = true;
				tsbGetProperties.Enabled = false;
				dgvJobHistory.Visible = false;
				dgvDataHistory.Visible = false;
				tsbDeleteHistory.Enabled = false;
				tsbBack.Enabled = true;
				// Returning to the property grid enables Prop History, whatever the row count.
				tsbPropHistory.Enabled = true;
			} else if (dgvPropertyHistory.Visible) {
				dgvJobHistory.Visible = true;
				dgvPropertyHistory.Visible = false;
				dgvDataHistory.Visible = false;
				grpJobDetail.Visible = false;
				tsbPropHistory.Enabled = false;
				tsbBack.Enabled = false;
				tsbGetProperties.Enabled = true;
				tsbDeleteHistory.Enabled = true;

			}
		}
		private void tsbClose_Click(object sender, System.EventArgs e)
		{
			// The event is raised only when something is subscribed; the string "Close" is passed
			// as its argument.
			if (CloseControl != null) {
				CloseControl(sender, "Close");
			}
		}
		private void tsbHelp_Click(object sender, System.EventArgs e)
		{
			// The button's Tag, set in the designer, names the help topic to open.
			ShowHTMLHelp(this, tsbHelp.Tag.ToString());
		}
		/// <summary>
		/// Opens the help file given by HelpManager.UIFileName at the requested topic. Any
		/// exception is shown as an informational message instead of propagating to the caller.
		/// </summary>
		public void ShowHTMLHelp(Control Control, string HelpID)
		{
			try {
				Help.ShowHelp(Control, m_HelpManager.UIFileName, HelpID);
			} catch (Exception ex) {
                new __UIError.CError().DisplayMessageOnly(ex, ErrorStatus.Informational, ErrorSkip.AskAndLog, DisplayButtons.OK, MessageBoxType.Informational, DefaultButton.Button1, MessageAlignment.Center);
			}
		}

		#endregion
	}
}
