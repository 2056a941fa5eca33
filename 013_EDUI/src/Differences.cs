/*
 * Shows the differences between saved property values and the values read from a panel, lets the
 * operator tick the ones to update, and sends those back through the workflow. The constructor
 * stores the workflow and account and decides whether the form owns the panel details. On load,
 * the form rebuilds the details if it owns them, asks the workflow to fill a fresh differences
 * collection, and turns each difference into a grid row tagged with its object ID. Ticking a row,
 * or using the select and menu commands, sets Marked on the matching difference; a component
 * member marks its whole component. Update asks the workflow to apply the marked differences and
 * then reloads, and closing releases details the form created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonTools;
using PanelDefinition;
using MelraRio;
using EDUIRes;
using EDUIConfig;
using EDUIWorkflowInterfaces;
using __UIWorkFlow;
using __UIError;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace EDUI
{
	/// <summary>
	/// Grid columns by index are 0 property name (Tag holds the FullObjectID), 1 saved value, 2
	/// panel value, and 3 the mark-to-update checkbox; every handler below relies on these indexes.
	/// </summary>
	public class Differences : Form
	{

	#region Enum Type


	#endregion

	#region Local Vars


		/// <summary>
		/// Filled by PreparePropertyArray with one column per ticked row: rows 0 and 2 hold
		/// parameter type codes, row 1 holds the object ID and row 3 holds the panel value.
		/// </summary>
		private object[,] strArray;
		/// <summary>
		/// Grid row index for each column of strArray, in the same order.
		/// </summary>
		private int[] intRowIndex;

		/// <summary>
		/// Backing field for PanelDifferences, which is created lazily when it is read while null.
		/// </summary>
		private IPanelDifferences m_PanelDifferences;
		private IPanelAccount m_PanelAccount;
		private IPanelAccountWorkflow m_Workflow;

		/// <summary>
		/// Receives unexpected errors from the update command, which are logged rather than shown
		/// to the user.
		/// </summary>
		private CError m_UIError = new CError();

		private System.ComponentModel.IContainer components;

	#endregion

	#region Friend Controls


		internal ImageButton cmdSelectAllRows;
		internal ImageButton cmdUnSelectAllRows;
		internal DataGridViewTextBoxColumn Column1;
		internal DataGridViewTextBoxColumn Column2;
		internal DataGridViewTextBoxColumn Column3;
		internal DataGridViewCheckBoxColumn Column4;
		internal ContextMenuStrip ContextMnuUpdate;
		internal ToolStripMenuItem UpdateToolStripMenuItem;
		internal Button cmdUpdate;
		internal Button cmdClose;
		internal Label lblDifferencesCount;
		internal DataGridView dgvDifferences;

	#endregion

	#region Properties

		protected IPanelAccountWorkflow Workflow
		{
			get
			{
				return this.m_Workflow;
			}
			set
			{
				this.m_Workflow = value;
			}
		}

		/// <summary>
		/// Setting this to null and reading it again gives a new empty CPanelDifferences, which is
		/// how LoadPanelDifferences discards old differences and their Marked flags.
		/// </summary>
		protected IPanelDifferences PanelDifferences
		{
			get
			{
				if (this.m_PanelDifferences == null)
				{
					this.m_PanelDifferences = new CPanelDifferences();
				}
				return this.m_PanelDifferences;
			}
			set
			{
				this.m_PanelDifferences = value;
			}
		}

		protected IPanelAccount PanelAccount
		{
			get
			{
				return this.m_PanelAccount;
			}
			set
			{
				this.m_PanelAccount = value;
			}
		}
		/// <summary>
		/// True only when the account's panel had no details at construction; the form then builds
		/// the details on load and releases them on close, leaving details supplied by the caller
		/// alone.
		/// </summary>
		private bool m_bOwnsPanelDetails;

	#endregion

	#region Events

		/// <summary>
		/// With this constructor no account is set, so Load shows the no-panel message and closes
		/// the form.
		/// </summary>
		public Differences()
		{
			this.Closing += this.Differences_Closing;
			this.Load += this.Differences_Load;
			this.InitializeComponent();
			// Replaces the designer font with the system message box font.
			this.Font = SystemFonts.MessageBoxFont;
		}

		// Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

	#region Windows Form Designer generated code

		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Differences));
			this.cmdClose = new Button();
			this.cmdUpdate = new Button();
			this.lblDifferencesCount = new Label();
			this.dgvDifferences = new DataGridView();
			this.Column1 = new DataGridViewTextBoxColumn();
			this.Column2 = new DataGridViewTextBoxColumn();
			this.Column3 = new DataGridViewTextBoxColumn();
			this.Column4 = new DataGridViewCheckBoxColumn();
			this.ContextMnuUpdate = new ContextMenuStrip(this.components);
			this.UpdateToolStripMenuItem = new ToolStripMenuItem();
			this.cmdSelectAllRows = new ImageButton();
			this.cmdUnSelectAllRows = new ImageButton();
			((System.ComponentModel.ISupportInitialize)(this.dgvDifferences)).BeginInit();
			this.ContextMnuUpdate.SuspendLayout();
			this.SuspendLayout();
			//
			// cmdClose
			//
			this.cmdClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cmdClose.FlatStyle = FlatStyle.System;
			this.cmdClose.Location = new Point(656, 384);
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.Size = new Size(88, 24);
			this.cmdClose.TabIndex = 1;
			this.cmdClose.Text = "Close";
			this.cmdClose.Click += this.cmdClose_Click;
			//
			// cmdUpdate
			//
			this.cmdUpdate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cmdUpdate.Enabled = false;
			this.cmdUpdate.FlatStyle = FlatStyle.System;
			this.cmdUpdate.Location = new Point(560, 384);
			this.cmdUpdate.Name = "cmdUpdate";
			this.cmdUpdate.Size = new Size(88, 24);
			this.cmdUpdate.TabIndex = 2;
			this.cmdUpdate.Text = "Update";
			this.cmdUpdate.Click += this.cmdUpdate_Click;
			//
			// lblDifferencesCount
			//
			this.lblDifferencesCount.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblDifferencesCount.Location = new Point(8, 384);
			this.lblDifferencesCount.Name = "lblDifferencesCount";
			this.lblDifferencesCount.Size = new Size(328, 35);
			this.lblDifferencesCount.TabIndex = 4;
			//
			// dgvDifferences
			//
			this.dgvDifferences.AllowUserToAddRows = false;
			this.dgvDifferences.AllowUserToDeleteRows = false;
			this.dgvDifferences.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = Color.LemonChiffon;
			this.dgvDifferences.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvDifferences.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = SystemColors.Control;
			dataGridViewCellStyle2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
			dataGridViewCellStyle2.Padding = new Padding(2);
			dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
			this.dgvDifferences.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dgvDifferences.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvDifferences.Columns.AddRange(new DataGridViewColumn[] { this.Column1, this.Column2, this.Column3, this.Column4 });
			this.dgvDifferences.ContextMenuStrip = this.ContextMnuUpdate;
			this.dgvDifferences.Location = new Point(8, 8);
			this.dgvDifferences.Name = "dgvDifferences";
			this.dgvDifferences.RowHeadersVisible = false;
			this.dgvDifferences.RowTemplate.Height = 24;
			this.dgvDifferences.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dgvDifferences.Size = new Size(736, 360);
			this.dgvDifferences.TabIndex = 9;
			this.dgvDifferences.CellValueChanged += this.dgvDifferences_CellValueChanged;
			this.dgvDifferences.CurrentCellDirtyStateChanged += this.dgvDifferences_CurrentCellDirtyStateChanged;
			//
			// Column1
			//
			this.Column1.HeaderText = "Property Name";
			this.Column1.Name = "Column1";
			this.Column1.ReadOnly = true;
			this.Column1.Width = 283;
			//
			// Column2
			//
			this.Column2.HeaderText = "Saved Value";
			this.Column2.Name = "Column2";
			this.Column2.ReadOnly = true;
			this.Column2.Width = 175;
			//
			// Column3
			//
			this.Column3.HeaderText = "Panel Value";
			this.Column3.Name = "Column3";
			this.Column3.ReadOnly = true;
			this.Column3.Width = 175;
			//
			// Column4
			//
			this.Column4.HeaderText = "Mark to Update";
			this.Column4.Name = "Column4";
			this.Column4.Resizable = DataGridViewTriState.True;
			//
			// ContextMnuUpdate
			//
			this.ContextMnuUpdate.Items.AddRange(new ToolStripItem[] { this.UpdateToolStripMenuItem });
			this.ContextMnuUpdate.Name = "ContextMnuUpdate";
			this.ContextMnuUpdate.Size = new Size(113, 26);
			//
			// UpdateToolStripMenuItem
			//
			this.UpdateToolStripMenuItem.Name = "UpdateToolStripMenuItem";
			this.UpdateToolStripMenuItem.Size = new Size(112, 22);
			this.UpdateToolStripMenuItem.Text = "&Update";
			this.UpdateToolStripMenuItem.Click += this.UpdateToolStripMenuItem_Click;
			//
			// cmdSelectAllRows
			//
			this.cmdSelectAllRows.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cmdSelectAllRows.FlatStyle = FlatStyle.System;
			this.cmdSelectAllRows.Image = (Image)resources.GetObject("cmdSelectAllRows.Image");
			this.cmdSelectAllRows.ImageAlign = ContentAlignment.MiddleLeft;
			this.cmdSelectAllRows.Location = new Point(344, 384);
			this.cmdSelectAllRows.Name = "cmdSelectAllRows";
			this.cmdSelectAllRows.Size = new Size(96, 24);
			this.cmdSelectAllRows.TabIndex = 4;
			this.cmdSelectAllRows.Text = "Select All";
			this.cmdSelectAllRows.Click += this.cmdSelectAllRows_Click;
			//
			// cmdUnSelectAllRows
			//
			this.cmdUnSelectAllRows.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cmdUnSelectAllRows.FlatStyle = FlatStyle.System;
			this.cmdUnSelectAllRows.Image = (Image)resources.GetObject("cmdUnSelectAllRows.Image");
			this.cmdUnSelectAllRows.ImageAlign = ContentAlignment.MiddleLeft;
			this.cmdUnSelectAllRows.Location = new Point(448, 384);
			this.cmdUnSelectAllRows.Name = "cmdUnSelectAllRows";
			this.cmdUnSelectAllRows.Size = new Size(104, 24);
			this.cmdUnSelectAllRows.TabIndex = 3;
			this.cmdUnSelectAllRows.Text = "Select None";
			this.cmdUnSelectAllRows.Click += this.cmdUnSelectAllRows_Click;
			//
			// Differences
			//
			this.AutoScaleDimensions = new SizeF(7F, 15F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(752, 430);
			this.Controls.Add(this.cmdUnSelectAllRows);
			this.Controls.Add(this.cmdSelectAllRows);
			this.Controls.Add(this.dgvDifferences);
			this.Controls.Add(this.lblDifferencesCount);
			this.Controls.Add(this.cmdUpdate);
			this.Controls.Add(this.cmdClose);
			this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Differences";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Differences";
			((System.ComponentModel.ISupportInitialize)(this.dgvDifferences)).EndInit();
			this.ContextMnuUpdate.ResumeLayout(false);
			this.ResumeLayout(false);
		}

	#endregion

		/// <summary>
		/// Any exception while storing the arguments is swallowed, which leaves the ownership flag
		/// false.
		/// </summary>
		public Differences(IPanelAccountWorkflow wf, IPanelAccount pnlAccount)
		{
			this.Closing += this.Differences_Closing;
			this.Load += this.Differences_Load;
			this.InitializeComponent();
			try
			{
				this.Workflow = wf;
				// Clears any differences so the next read creates a new collection.
				this.PanelDifferences = null;
				this.PanelAccount = pnlAccount;
				if (this.PanelAccount != null && this.PanelAccount.Panel != null && this.PanelAccount.Panel.PanelDetails == null)
				{
					m_bOwnsPanelDetails = true;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Captions and grid colour are set before the account check, so the warning appears over a
		/// localised form.
		/// </summary>
		private void Differences_Load(System.Object sender, System.EventArgs e)
		{
			this.SetCaptionText();
			this.SetGridColor();

			// Assertion: Panel accounts required
			if (this.PanelAccount == null)
			{
				MessageBox.Show(ResourceStrings.LoadString("FRMDIFFERENCES_NOPAN"), ResourceStrings.LoadString("FRMDIFFERENCES_CAPTION"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				this.Close();
				return;
			}

			// The wait cursor covers the workflow calls that load details and differences.
			Cursor.Current = Cursors.WaitCursor;

			// Initialize the grid control
			this.InitializeGrid();
			// Load the information from the panel accounts into the panel update object.
			this.LoadPanelDifferences();

			// Determine whether to enable update based on the inseted record
			this.cmdUpdate.Enabled = this.AnyDifferencesToUpdate();
			// The menu image is set here rather than in the designer code.
			UpdateToolStripMenuItem.Image = EDUI.Properties.Resources.Paste;
			Cursor.Current = Cursors.Default;
		}
		private void SetCaptionText()
		{
			this.cmdClose.Text = EDUIRes.ResourceStrings.LoadString("FRMDIFFERENCES_CLOSE");
			this.cmdUpdate.Text = EDUIRes.ResourceStrings.LoadString("FRMDIFFERENCES_UPDATE");
			this.cmdSelectAllRows.Text = EDUIRes.ResourceStrings.LoadString("FRMDIFFERENCES_SELALL");
			this.cmdUnSelectAllRows.Text = EDUIRes.ResourceStrings.LoadString("FRMDIFFERENCES_UNSELALL");

			this.Text = EDUIRes.ResourceStrings.LoadString("FRMDIFFERENCES_CAPTION");
		}

		private void SetGridColor()
		{
			// Set the alternate row style from the configured grid color
			DataGridViewCellStyle vStyle = new DataGridViewCellStyle();
			// The configured grid colour is an ARGB integer; it replaces the designer's
			// alternating row colour.
			vStyle.BackColor = Color.FromArgb(EDUIConfigManager.EDUIConfig.GridColor);
			this.dgvDifferences.AlternatingRowsDefaultCellStyle = vStyle;
		}

	#endregion

	#region Methods

		/// <summary>
		/// Rebuilds everything from the workflow: a new differences object keyed to the panel ID,
		/// reloaded details if owned, differences filled by the workflow, then the grid. Callers on
		/// load and after an update set the Update button again afterwards from the ticked rows.
		/// </summary>
		protected void LoadPanelDifferences()
		{
			this.PanelDifferences = null;
			this.PanelDifferences.PanelID = this.PanelAccount.Panel.ID;

			this.LoadPanelDetails();

			this.Workflow.GetPanelDifferences(this.PanelAccount.Panel, this.PanelDifferences);

			// Fill the grid with the differences loaded in objPanelDifferences
			this.FillGrid(this.PanelDifferences);

			// For simple upload, allow update button if the operator has update rights
			this.cmdUpdate.Enabled = false;
			// The operator's rights must contain the string "4" for the button to be enabled here.
			if (Workflow.GetLoginOperator().UserRights.Contains("4"))
			{
				this.cmdUpdate.Enabled = true;
			}
		}

		/// <summary>
		/// Looks up the panel definition by the panel type ID as a string. If found, it releases
		/// any existing details, clears the panel, creates new details from the definition and has
		/// the workflow reload the account into them. If no definition is found the details stay
		/// unchanged, so with no prior details FillGrid fails on the first difference and shows its
		/// no-details message.
		/// </summary>
		private void LoadPanelDetails()
		{
			if (m_bOwnsPanelDetails)
			{
				IPanelDefinition objPanelDefinition = (IPanelDefinition)Workflow.PanelDefinitions[PanelAccount.Panel.Type.ID.ToString()];
				if (objPanelDefinition != null)
				{
					if (PanelAccount.Panel.PanelDetails != null)
					{
						IPanelInstance panelDetails = PanelAccount.Panel.PanelDetails;
						Workflow.ReleasePanelDetails(panelDetails);
						PanelAccount.Panel.PanelDetails = null;
					}
					PanelAccount.Panel.ClearDetails();
					PanelAccount.Panel.PanelDetails = Workflow.CreatePanelDetails(objPanelDefinition.FullObjectID);
					Workflow.GetAccount(PanelAccount);
				}
			}
		}

		/// <summary>
		/// Each difference becomes a row only if its object can be found. Sub-module properties are
		/// searched in the panel's sub devices by the property suffix, and the row is skipped when
		/// no device contains it; other properties are looked up directly in the panel details.
		/// </summary>
		private void FillGrid(IPanelDifferences objPanelDifferences)
		{
			IObjectInstance objPDW = null;
			IPanelInstance objPanelDetail = null;
			IDeviceInstance objDevice = null;
			objPanelDetail = this.PanelAccount.Panel.PanelDetails;

			try
			{
				this.dgvDifferences.Rows.Clear();
				foreach (IPanelDifference objdiff in objPanelDifferences)
				{
					DataGridViewRow newRow = new DataGridViewRow();
					DataGridViewTextBoxCell propCell = new DataGridViewTextBoxCell();
					DataGridViewTextBoxCell savedCell = new DataGridViewTextBoxCell();
					DataGridViewTextBoxCell uploadCell = new DataGridViewTextBoxCell();
					DataGridViewCheckBoxCell criticalCell = new DataGridViewCheckBoxCell();

					if (objdiff.IsSubModProp)
					{
						objPDW = null;
						foreach (object objTempPanelSubDevice in objPanelDetail.SubDevices)
						{
							objDevice = (IDeviceInstance)objTempPanelSubDevice;
							if(objDevice.Contains(StringHelper.ReturnModPropertySuffix(objdiff.ID)))
							{
								objPDW = objDevice[StringHelper.ReturnModPropertySuffix(objdiff.ID)];
								break;
							}
						}
						if (objPDW == null)
						{
							continue;
						}
					}
					else
					{
						objPDW = objPanelDetail[objdiff.ID];
					}

					// Date values that match once formatted with "g" (short date, short time)
					// produce no row; for example 10:15:20 and 10:15:45 on the same day both
					// format to the same minute and are skipped.
					if (!(objdiff.SavedValue is DateTime && objdiff.UploadValue is DateTime && Strings.Format(objdiff.SavedValue, "g") == Strings.Format(objdiff.UploadValue, "g")))
					{

						newRow.Cells.Add(propCell);
						// Critical properties are shown with a leading asterisk.
						if (objdiff.IsCritical)
						{
							propCell.Value = "*" + objPDW.FullName;
						}
						else
						{
							propCell.Value = objPDW.FullName;
						}
						// The Tag is the key that later handlers use to find the difference and
						// the object again.
						propCell.Tag = objPDW.FullObjectID;
						object strOff =Convert.ToString("Off");
						// Non-boolean values, or booleans whose restriction type is 0, are shown
						// as text, with "Off" wherever the date helper reports a null date time.
						// Booleans that cannot be viewed get empty text cells that are filled
						// below. Any other boolean is shown as a pair of checkboxes.
						if (!(objPDW.Value is bool) || objPDW.Restrictions.Restriction.Type == 0)
						{
							newRow.Cells.Add(savedCell);
							newRow.Cells.Add(uploadCell);
							if (DateTools.IsNullDateTime(objdiff.SavedValue))
							{
								savedCell.Value = strOff;
							}
							else
							{
								savedCell.Value = GetFormattedData(objPDW, objdiff, true);
							}
							if (DateTools.IsNullDateTime(objdiff.UploadValue))
							{
								uploadCell.Value = strOff;
							}
							else
							{
								uploadCell.Value = GetFormattedData(objPDW, objdiff, false);
							}
						}
						else if (objPDW.Security.Viewable == 0)
						{
							newRow.Cells.Add(savedCell);
							newRow.Cells.Add(uploadCell);
						}
						else
						{
							DataGridViewCheckBoxCell updatedCell = new DataGridViewCheckBoxCell();
							DataGridViewCheckBoxCell updateCell = new DataGridViewCheckBoxCell();
							newRow.Cells.Add(updatedCell);
							newRow.Cells.Add(updateCell);
							updatedCell.Value = objdiff.SavedValue is bool && (bool)objdiff.SavedValue;
							updateCell.Value = objdiff.UploadValue is bool && (bool)objdiff.UploadValue;
						}
						// Every row starts unticked, so no difference is marked right after a
						// load.
						criticalCell.Value = false;
						newRow.Cells.Add(criticalCell);
						this.dgvDifferences.Rows.Add(newRow);

						// The row has already been added at this point, so its cells can be
						// reached by index. Hidden values are replaced by the restriction message
						// and the mark cell is made read-only, which the select, refresh and menu
						// handlers all respect.
						if (objPDW.Security.Viewable == 0)
						{
							newRow.Cells[1].Style.BackColor = Color.LightGray;
							newRow.Cells[2].Style.BackColor = Color.LightGray;
							newRow.Cells[1].Value = string.Format(ResourceStrings.LoadString("FRMDIFFERENCES_PROPRESTRICTION"), modMain.gbl_Log.UserName);
							newRow.Cells[2].Value = string.Format(ResourceStrings.LoadString("FRMDIFFERENCES_PROPRESTRICTION"), modMain.gbl_Log.UserName);
							criticalCell.ReadOnly = true;
						}
					}
				}
				// The count covers only rows actually added, not skipped sub-module or equal-date
				// differences.
				this.lblDifferencesCount.Text = string.Format("{0}  " + ResourceStrings.LoadString("FRMDIFFERENCES_SAVPAN"), this.dgvDifferences.Rows.Count);
			}
			catch (Exception ex)
			{
				// An exception stops filling part-way, so rows added before it stay in the grid,
				// and the count label is not updated.
				MessageBox.Show(ResourceStrings.LoadString("FRMDIFFERENCES_NODET"), ResourceStrings.LoadString("FRMDIFFERENCES_CAPTION"), MessageBoxButtons.OK);
				return;
			}

		}


		/// <summary>
		/// Only simple objects that have a restriction are formatted, using that restriction's
		/// DisplayValue on either the saved or the upload value; anything else shows as an empty
		/// string.
		/// </summary>
		private string GetFormattedData(IObjectInstance iObj, IPanelDifference panelDiff, bool blnSavedValue)
		{
			if (iObj.IsSimple && iObj.Restrictions != null && iObj.Restrictions.Restriction != null)
			{
				if (blnSavedValue)
				{
					return iObj.Restrictions.Restriction.DisplayValue(panelDiff.SavedValue);
				}
				else
				{
					return iObj.Restrictions.Restriction.DisplayValue(panelDiff.UploadValue);
				}
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Resource headers replace the designer's English header text.
		/// </summary>
		private void InitializeGrid()
		{
		// Initialize the grid column headers
			dgvDifferences.Columns[0].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMDIFFERENCES_PROPNAME");
			dgvDifferences.Columns[1].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMDIFFERENCES_SAVEDVAL");
			dgvDifferences.Columns[2].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMDIFFERENCES_PANVAL");
			dgvDifferences.Columns[3].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMDIFFERENCES_MRKUPD");
		}
	#endregion

	#region Private

		private void cmdClose_Click(System.Object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Marks the ticked rows, sends the differences to the workflow if any are marked, and on
		/// success reloads and reports how many differences remain. Any exception is only written
		/// to the event log.
		/// </summary>
		private void cmdUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// Prepare the string array to contain the properties to update
				this.PreparePropertyArray();

				// Proceed to update if not empty
				if (this.PanelDifferences.AnyMarked)
				{
					// Update differences
					if (this.Workflow.UpdatePanelDifferences(this.PanelDifferences))
					{
						// Reloading replaces the differences object, so the Marked flags set for
						// this update are dropped.
						this.LoadPanelDifferences();

						if (this.dgvDifferences.Rows.Count != 0)
						{
							MessageBox.Show(string.Format("{0} " + EDUIRes.ResourceStrings.LoadString("FRMDIFFERENCES_SAVPAN"), this.dgvDifferences.Rows.Count));
						}
					}
					// Check to ensure update button still applicable
					this.cmdUpdate.Enabled = this.AnyDifferencesToUpdate();

				}
			}
			catch (Exception ex)
			{
				m_UIError.AddErrorToEventLog("UNEXPECTEDERR_DIFFUPDATE", " cmdUpdate_Click ", ex);
			}
		}

		/// <summary>
		/// For every ticked row, sets Marked on the difference keyed by the row's Tag and grows
		/// both arrays by one. For example, if rows 0 and 2 are ticked, strArray becomes 4 by 2 and
		/// intRowIndex becomes {0, 2}. Rows that are not ticked are not unmarked here.
		/// </summary>
		private void PreparePropertyArray()
		{
			// Loop through the grid and create the string array listing all the differences to update
			int i = 0;
			int row;

			// Loop through the rows to see which have been marked for update
			for (row = 0; row <= this.dgvDifferences.Rows.Count - 1; row++)
			{
				// If the row is checked as update, add by changing the array size and entering in the row data
				if (Convert.ToBoolean(this.dgvDifferences.Rows[row].Cells[3].Value) == true)
				{

					this.PanelDifferences[Convert.ToString(this.dgvDifferences.Rows[row].Cells[0].Tag)].Marked = true;

					// Utils.CopyArray copies the existing contents into the larger array, like
					// ReDim Preserve.
					this.strArray = (object[,])Utils.CopyArray(this.strArray, new object[4, i + 1]);
					Array.Resize(ref this.intRowIndex, i + 1);
					this.intRowIndex[i] = row;

					this.strArray[0, i] = 2; // objDWA.ePropertyParameterType.eIDParam
					this.strArray[1, i] = this.dgvDifferences.Rows[row].Cells[0].Tag;
					this.strArray[2, i] = 1; // objDWA.ePropertyParameterType.eValueParam
					this.strArray[3, i] = this.dgvDifferences.Rows[row].Cells[2].Value;
					i += 1;
				}
			}
		}

		/// <summary>
		/// Resolves an ID to its object, first in the panel details and then, for IDs with a
		/// positive module type ID, in the sub devices' details. A member of a component marks or
		/// unmarks its whole component root and then refreshes the checkboxes so the sibling rows
		/// show the change. IDs that resolve to nothing are ignored.
		/// </summary>
		private void SetDifferenceUpdateState(string diffID, bool update)
		{
			IObjectInstance objParent = null;
			IObjectInstance objObj = null;
			if (diffID != null)
			{
				objParent = this.PanelAccount.Panel.PanelDetails[diffID];
				if (objParent != null)
				{
					if (objParent.IsComponentMember)
					{
						objObj = objParent.ComponentRoot;
						this.SetObjectDifferenceUpdateState(objObj, update);
						this.RefreshUpdateCheckBoxes();
					}
					else
					{
						this.SetObjectDifferenceUpdateState(objParent, update);
					}
				}
				else if (StringHelper.ReturnModuleTypeID(diffID) > 0)
				{
					foreach (IDevice objSubDevice in this.PanelAccount.Panel.SubDevices)
					{
						if (objSubDevice.Details.Contains(diffID))
						{
							objParent = objSubDevice.Details[diffID];
							break;
						}
					}
					if (objParent != null)
					{
						if (objParent.IsComponentMember)
						{
							objObj = objParent.ComponentRoot;
							this.SetObjectDifferenceUpdateState(objObj, update);
							this.RefreshUpdateCheckBoxes();
						}
						else
						{
							this.SetObjectDifferenceUpdateState(objParent, update);
						}
					}
				}
			}
		}

		/// <summary>
		/// Works recursively: arrays recurse into their elements and complex objects into their
		/// simple descendants. Only simple leaves set Marked, and only when a difference exists for
		/// their FullObjectID.
		/// </summary>
		private void SetObjectDifferenceUpdateState(IObjectInstance obj, bool update)
		{
			IPanelDifference objDifference = null;

			if (obj.IsArray)
			{
				foreach (IObjectInstance objMember in (IObjectInstanceArray) obj)
				{
					this.SetObjectDifferenceUpdateState(objMember, update);
				}
			}
			else if (obj.IsComplex)
			{
				foreach (IObjectInstance objMember in obj.SimpleDescendents)
				{
					this.SetObjectDifferenceUpdateState(objMember, update);
				}
			}
			else
			{
				objDifference = this.PanelDifferences[obj.FullObjectID];
				if (objDifference != null)
				{
					objDifference.Marked = update;
				}
			}
		}

		/// <summary>
		/// Copies each difference's Marked flag into the editable mark cells; read-only rows keep
		/// the value they have.
		/// </summary>
		private void RefreshUpdateCheckBoxes()
		{
			IPanelDifference objDifference = null;
			int row;
			
			for (row = 0; row <= this.dgvDifferences.Rows.Count - 1; row++)
			{
				if (this.dgvDifferences.Rows[row].Cells[3].ReadOnly == false)
				{
					objDifference = this.PanelDifferences[Convert.ToString(this.dgvDifferences.Rows[row].Cells[0].Tag)];
					this.dgvDifferences.Rows[row].Cells[3].Value = objDifference.Marked;
				}
			}
		}

		/// <summary>
		/// Returns true at the first ticked mark cell; an empty grid gives false.
		/// </summary>
		private bool AnyDifferencesToUpdate()
		{
			int row;
			for (row = 0; row <= this.dgvDifferences.Rows.Count - 1; row++)
			{
				if (Convert.ToBoolean(this.dgvDifferences.Rows[row].Cells[3].Value) == true)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Releases only details this form created, so details supplied by the caller survive the
		/// form.
		/// </summary>
		private void Differences_Closing(object sender, CancelEventArgs e)
		{
			if (m_bOwnsPanelDetails)
			{
				this.Workflow.ReleasePanelDetails(this.PanelAccount.Panel.PanelDetails);
				this.PanelAccount.Panel.PanelDetails = null;
				this.PanelAccount.Panel.ClearDetails();
			}
		}

		/// <summary>
		/// Commits checkbox edits at once, so CellValueChanged fires on the click instead of when
		/// the cell loses focus.
		/// </summary>
		private void dgvDifferences_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (dgvDifferences.CurrentCell is DataGridViewCheckBoxCell)
			{
				dgvDifferences.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		/// <summary>
		/// Header cells report index -1 and are ignored.
		/// </summary>
		private void dgvDifferences_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex == -1 | e.ColumnIndex == -1)
				return;
			// Syncs the difference's Marked flag with the tick and updates the Update button.
			if (dgvDifferences.CurrentCell is DataGridViewCheckBoxCell && e.ColumnIndex == 3)
			{
				this.SetDifferenceUpdateState(Convert.ToString(this.dgvDifferences.Rows[e.RowIndex].Cells[0].Tag), Convert.ToBoolean(this.dgvDifferences.Rows[e.RowIndex].Cells[3].Value));
				this.cmdUpdate.Enabled = this.AnyDifferencesToUpdate();
			}
		}

		/// <summary>
		/// Marks every row whose object can be resolved, skipping read-only rows, then refreshes
		/// all checkboxes once and updates the button.
		/// </summary>
		private void cmdSelectAllRows_Click(object sender, EventArgs e)
		{
			string strDiffID = null;
			IObjectInstance objObj = null;
			int row;
			
			for (row = 0; row <= this.dgvDifferences.Rows.Count - 1; row++)
			{
				strDiffID = Convert.ToString(this.dgvDifferences.Rows[row].Cells[0].Tag);
				if (strDiffID != null)
				{
					objObj = this.PanelAccount.Panel.PanelDetails[strDiffID];
					if (objObj == null && StringHelper.ReturnModuleTypeID(strDiffID) > 0)
					{
						foreach (IDevice subdev in this.PanelAccount.Panel.SubDevices)
						{
							if (subdev.Details.Contains(strDiffID))
							{
								objObj = subdev.Details[strDiffID];
								break;
							}
						}
					}
					if (objObj != null && !this.dgvDifferences.Rows[row].Cells[3].ReadOnly)
					{
						this.SetObjectDifferenceUpdateState(objObj, true);
					}
					strDiffID = null;
					objObj = null;
				}
			}
			this.RefreshUpdateCheckBoxes();
			//Set the update button
			this.cmdUpdate.Enabled = this.AnyDifferencesToUpdate();

		}

		/// <summary>
		/// Unlike Select All, this does not skip read-only rows, so their differences are unmarked
		/// too, while their cells keep their displayed value during the refresh.
		/// </summary>
		private void cmdUnSelectAllRows_Click(object sender, EventArgs e)
		{
			string strDiffID = null;
			IObjectInstance objObj = null;
			int row;
			
			for (row = 0; row <= this.dgvDifferences.Rows.Count - 1; row++)
			{
				strDiffID = Convert.ToString(this.dgvDifferences.Rows[row].Cells[0].Tag);
				if (strDiffID != null)
				{
					objObj = this.PanelAccount.Panel.PanelDetails[strDiffID];
					if (objObj != null)
					{
						this.SetObjectDifferenceUpdateState(objObj, false);
					}
					else
					{
						if (StringHelper.ReturnModuleTypeID(strDiffID) > 0)
						{
							foreach (IDevice subdev in this.PanelAccount.Panel.SubDevices)
							{
								if (subdev.Details.Contains(strDiffID))
								{
									objObj = subdev.Details[strDiffID];
									break;
								}
							}
							if (objObj != null)
							{
								this.SetObjectDifferenceUpdateState(objObj, false);
							}
						}
					}
					strDiffID = null;
					objObj = null;
				}
			}
			this.RefreshUpdateCheckBoxes();
			//Set the update button
			this.cmdUpdate.Enabled = this.AnyDifferencesToUpdate();

		}

		/// <summary>
		/// Ticks the editable selected rows and runs the update at once; PreparePropertyArray marks
		/// those rows from their ticks either way.
		/// </summary>
		private void UpdateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			foreach (DataGridViewRow item in dgvDifferences.SelectedRows)
			{
				if (!item.Cells[3].ReadOnly)
				{
					item.Cells[3].Value = true;
				}
			}

			cmdUpdate_Click(sender, e);

		}

	#endregion
	}
}
