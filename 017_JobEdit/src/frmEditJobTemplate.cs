using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using CJobTreeNodes = JDOUI.JDOUI.CJobTreeNodes;
using IJobTreeNode = JDOUI.JDOUI.IJobTreeNode;
using JobDetailArgs = JDOUI.JDOUI.CJobChangedEventArgs;
using JobTreeNodes = JDOUI.JDOUI.IJobTreeNodes;
using CError = __UIError.CError;
using JobTemplate = EDUIWorkflowInterfaces.IJobTemplate;
using JobDetail = EDUIWorkflowInterfaces.IJobDetail;
using JobDetailCollection = EDUIWorkflowInterfaces.IJobDetails;
using CJobTemplate = __UIWorkFlow.CJobTemplate;
using CJobDetail = __UIWorkFlow.CJobDetail;
using CJobDetails = __UIWorkFlow.CJobDetails;
using IPanelAccountWorkflow = EDUIWorkflowInterfaces.IPanelAccountWorkflow;
using ErrorStatus = EDUIWorkflowInterfaces.ErrorStatus;
using ErrorSkip = EDUIWorkflowInterfaces.ErrorSkip;
using DisplayButtons = EDUIWorkflowInterfaces.DisplayButtons;
using MessageBoxType = EDUIWorkflowInterfaces.MessageBoxType;
using DefaultButton = EDUIWorkflowInterfaces.DefaultButton;
using MessageAlignment = EDUIWorkflowInterfaces.MessageAlignment;
using IUserRight = EDUIWorkflowInterfaces.IUserRight;
using PROPERTYACTION = EDUIWorkflowInterfaces.PROPERTYACTION;
using IPanelDefinition = PanelDefinition.IPanelDefinition;
using JOBACTION = JDOUI.JDOUI.JOBACTION;

namespace JobEdit
{
	public partial class frmEditJobTemplate
	{
		#region Members

		protected IPanelAccountWorkflow m_Workflow;
		protected JobTemplate m_CurrentTemplate;
		protected PanelDefinition.IPanelInstance m_PanelDetails;

		protected bool m_bIsDirty;

		protected EDUIHelp.HelpManager m_HelpManager;

		#endregion

		#region Overrides

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Construction

		public frmEditJobTemplate(EDUIWorkflowInterfaces.IPanelAccountWorkflow wf, PanelDefinition.IPanelDefinition panelDef)
		{
			this.Load += frmEditJobTemplate_Load;
			Closing += frmEditJobTemplate_Closing;

			m_HelpManager = new EDUIHelp.HelpManager();

			InitializeComponent();

			m_Workflow = wf;

			if (m_PanelDetails != null)
			{
				Workflow.ReleasePanelDetails(m_PanelDetails);
				m_PanelDetails = null;
			}

			// The form owns this instance; it is released in the Closing handler.
			m_PanelDetails = Workflow.CreatePanelDetails(panelDef.FullObjectID);

			// This goes through the getter, which creates a placeholder template without running
			// the setter, so no tree or control refresh happens here. int.Parse throws if
			// FullObjectID is not a plain integer. This PanelTypeID later decides which templates
			// are listed and is copied into new ones.
			CurrentTemplate.PanelTypeID = int.Parse(panelDef.FullObjectID);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Never returns null, because a blank CJobTemplate is created on first read. The setter
		/// rebuilds the job tree before updating control states.
		/// </summary>
		protected JobTemplate CurrentTemplate
		{
			get
			{
				if (Information.IsNothing(m_CurrentTemplate))
				{
					m_CurrentTemplate = new CJobTemplate();
				}
				return m_CurrentTemplate;
			}
			set
			{
				m_CurrentTemplate = value;
				PopulateJobDetails();
				UpdateControls();
			}
		}

		protected IPanelAccountWorkflow Workflow
		{
			get
			{
				return m_Workflow;
			}
		}

		protected PanelDefinition.IPanelInstance PanelDetails
		{
			get
			{
				return m_PanelDetails;
			}
		}

		private bool IsDirty()
		{
			return m_bIsDirty;
		}

		private void PopulateJobTemplates()
		{
			cboJobTemplates.BeginUpdate();
			// When an item was selected, clearing the selection first raises SelectedIndexChanged
			// with no item, which disables the editors through UpdateControls.
			cboJobTemplates.SelectedIndex = -1;
			cboJobTemplates.Items.Clear();
			cboJobTemplates.DisplayMember = "Name";

			EDUIWorkflowInterfaces.IJobTemplates jobTemplates = Workflow.GetJobTemplates(CurrentTemplate.PanelTypeID);
			foreach (JobTemplate template in jobTemplates)
			{
				cboJobTemplates.Items.Add(template);
			}
			// Resets the dirty flag and leaves OK enabled. The list ends with no template
			// selected.
			Clean();
			cboJobTemplates.SelectedIndex = -1;
			cboJobTemplates.Refresh();
			cboJobTemplates.EndUpdate();
		}

		private void SetCaptionText()
		{
			GroupBox1.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_JOBT");
			lblPanelType.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_PANT");
			lblJobTemplate.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_JOBTEM");
			lblDescription.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_DESC");
			tabJobDetails.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_JOBDET");
			cmdDelete.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_DELE");
			cmdApply.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_APPL");
			cmdNew.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_NEW");
			cmdOK.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_OK");
			cmdCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_CANC");
			cmdHelp.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_HLP");
			chkSetOEM.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_SETOEM");
			chkClearOEM.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_CLROEM");
			chkEnableDiffTracking.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_ENABLEDIFFS");
			chkSetPanelTime.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_SETPTIME");
			this.Text = EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_JOBTEM");
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Handles the Load event of the frmEditJobTemplate control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void frmEditJobTemplate_Load(object sender, EventArgs e)
		{
			SetCaptionText();

			ctlJobDetails.JobChanged += this.JobDetailsChangedEventHandler;
			ctlJobDetails.Panel = PanelDetails;
			PopulatePanelTypeList(Workflow.PanelDefinitions);

			PanelDefinition.IPanelDefinition panDef = (PanelDefinition.IPanelDefinition)Workflow.PanelDefinitions[PanelDetails.FullObjectID];
			if (!Information.IsNothing(panDef))
			{
				cboPanelType.SelectedItem = panDef;
			}

			cmdDelete.Enabled = false;
			cmdApply.Enabled = false;
			cmdOK.Enabled = false;
			chkSetPanelTime.Checked = false;
			chkEnableDiffTracking.Enabled = false;
			chkEnableDiffTracking.Checked = false;

			int base_objectid = Information.IsNothing(panDef) ? 0 : panDef.BaseObjectID;
			// The OEM boxes are hidden for base object ID 1 and for IDs above 100, and shown and
			// enabled otherwise.
			if (base_objectid == 1 || base_objectid > 100)
			{
				chkSetOEM.Visible = false;
				chkClearOEM.Visible = false;
			}
			else
			{
				chkSetOEM.Enabled = true;
				chkClearOEM.Enabled = true;
			}

			cmdNew.Enabled = false;

			// Creating templates needs the user right "6".
			if (this.Workflow.GetLoginOperator().UserRights.Contains("6") == true)
			{
				cmdNew.Enabled = true;
			}

			PopulateJobTemplates();

			// After the list is filled nothing is selected, so this disables every editor.
			UpdateControls();
		}

		/// <summary>
		/// Populates the type of the panel list.
		/// </summary>
		/// <param name="iPanelDefs">The i panel defs.</param>
		private void PopulatePanelTypeList(PanelDefinition.IPanelDefinitions iPanelDefs)
		{
			Cursor.Current = Cursors.WaitCursor;

			if (!(iPanelDefs == null))
			{
				cboPanelType.DataSource = null;
				cboPanelType.BeginUpdate();

				cboPanelType.DataSource = iPanelDefs;

				cboPanelType.DisplayMember = "Name";

				cboPanelType.EndUpdate();
				if (cboPanelType.Items.Count > 0)
					cboPanelType.SelectedIndex = 0;
			}

			// The panel type is fixed by the constructor's definition, so the list is display
			// only. Load then selects the matching entry.
			cboPanelType.Enabled = false;

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Updates the controls.
		/// </summary>
		protected void UpdateControls()
		{
			if (cboJobTemplates.SelectedIndex > -1)
			{
				bool bReadOnly;

				JobTemplate template = (JobTemplate)cboJobTemplates.SelectedItem;
				if (!Information.IsNothing(template))
				{
					cmdApply.Enabled = false;
					cmdOK.Enabled = false;

					// Without right "6" the enabled state of the editors is left as it was, which
					// after Load is disabled.
					if (this.m_Workflow.GetLoginOperator().UserRights.Contains("6") == true)
					{
						bReadOnly = template.IsSystem;
						txtDescription.Enabled = !bReadOnly;
						ctlJobDetails.Enabled = !bReadOnly;
						chkSetOEM.Enabled = !bReadOnly;
						chkClearOEM.Enabled = !bReadOnly;
						chkEnableDiffTracking.Enabled = !bReadOnly;
						chkSetPanelTime.Enabled = !bReadOnly;
						cmdDelete.Enabled = !bReadOnly;
					}
					// Assigning Text raises TextChanged when the value differs. That calls Dirty()
					// and, with right "6", re-enables the Apply and OK buttons just disabled
					// above.
					txtDescription.Text = template.Description;
				}
			}
			else
			{
				cmdApply.Enabled = false;
				cmdOK.Enabled = false;
				cmdDelete.Enabled = false;
				chkSetOEM.Enabled = false;
				chkClearOEM.Enabled = false;
				chkEnableDiffTracking.Enabled = false;
				chkSetPanelTime.Enabled = false;

				txtDescription.Enabled = false;
				txtDescription.Text = "";
				ctlJobDetails.Enabled = false;
			}
			ctlJobDetails.SelectRoot();
		}

		/// <summary>
		/// Populates the job details.
		/// </summary>
		protected void PopulateJobDetails()
		{
			ctlJobDetails.Clear();
			// Sub-modules must be on the panel instance before the nodes are looked up, so that
			// their properties have tree nodes.
			AddSubModulesToPanel();


			ctlJobDetails.JobTree.BeginPopulate();

			JobTreeNodes nodes = ctlJobDetails.AllJobNodes;
			foreach (JobDetail detail in CurrentTemplate.Details)
			{
				IJobTreeNode node = nodes[detail.PropertyID];
				// Details whose property has no node in the tree are skipped without notice.
				if (!Information.IsNothing(node))
				{
					switch (detail.PropertyAction)
					{
						case PROPERTYACTION.ActionSet:
							node.Action = JOBACTION.JOBACTION_SET;
							break;
						case PROPERTYACTION.ActionClear:
							node.Action = JOBACTION.JOBACTION_CLEAR;
							break;
						// Shows one message per such detail and carries on with the rest.
						default:
							Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_SETALL"), MsgBoxStyle.Critical, EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_JOBTEM"));
							break;
					}
				}
			}
			ctlJobDetails.JobTree.EndPopulate();
			ctlJobDetails.SelectRoot();
		}

		private void AddSubModulesToPanel()
		{
			string modPropId = "";
			string propType = "";

			Hashtable subModuleList = new Hashtable();
			SubModule tempModule;
			string key = "";
			string panelProperty = "";
			foreach (JobDetail detail in CurrentTemplate.Details)
			{
				if (detail.IsSubModule)
				{
					propType = CommonTools.StringHelper.ReturnModuleTypeID(detail.PropertyID).ToString();
					// Sub-modules whose module type ID is 5490, 5495 or 5500 are not added to the
					// panel. The comparison is case-sensitive on the decimal text of the type ID.
					if ((string.Compare(propType, Convert.ToString(5490), false) != 0) && (string.Compare(propType, Convert.ToString(5495), false) != 0)
                        && (string.Compare(propType, Convert.ToString(5500), false) != 0))
                    {
						modPropId = CommonTools.StringHelper.ReturnModPropertyIndex(detail.PropertyID);
						// The table is keyed by sub-module index. When several details share an
						// index, the first one's module type is kept and the rest are ignored.
						if (subModuleList[modPropId] == null)
						{
							tempModule = new SubModule();
							tempModule.Index = modPropId;
							tempModule.ModuleType = propType;
							subModuleList.Add(modPropId, tempModule);
						}
					}
				}
			}

			// Clear all subdevices to for new ones.
			if (PanelDetails.SubDevices.ObjectCount > 0)
			{
				PanelDetails.Reset();
			}


			if (subModuleList.Count > 0)
			{
				foreach (SubModule submod in subModuleList.Values)
				{
                    // For FullObjectID "12" and index "3" this builds "12.5480(3).5490", then
                    // writes the module type into that property. Hashtable order is unspecified,
                    // so sub-modules are not written in any fixed order.
                    panelProperty = string.Format("{0}.{1}({2}).{3}", PanelDetails.FullObjectID, 5480, submod.Index, 5490);
					PanelDetails[panelProperty].Value = submod.ModuleType;

				}			
			}

			// set panel instance
			ctlJobDetails.Panel = PanelDetails;

		}


		/// <summary>
		/// Retrieves the job details.
		/// </summary>
		/// <returns></returns>
		private int RetrieveJobDetails()
		{
			int retVal = 0;
			JobTreeNodes nodes = new CJobTreeNodes();
			PROPERTYACTION action = PROPERTYACTION.ActionNotSet;
			int nRetrieved = 0;

			ctlJobDetails.GetJobNodes(nodes);
			// System templates keep their details untouched, and the returned count is then just
			// their existing count.
			if (!CurrentTemplate.IsSystem)
			{
				CurrentTemplate.Description = txtDescription.Text;
				ClearJobDetails();

				foreach (IJobTreeNode node in nodes)
				{
					nRetrieved++;

					switch (node.Action)
					{
						case JOBACTION.JOBACTION_SET:
							action = PROPERTYACTION.ActionSet;
							break;
						case JOBACTION.JOBACTION_CLEAR:
							action = PROPERTYACTION.ActionClear;
							break;
						default:
							Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_SETALL"), MsgBoxStyle.Critical, EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_JOBTEM"));
							// Returns at once. The template's details have already been replaced
							// and hold only the nodes before this one.
							return -1;
					}
					CurrentTemplate.Details.Add(new CJobDetail(0, node.ID, action));
				}
			}
			retVal = CurrentTemplate.Details.Count;
			return retVal;
		}

		/// <summary>
		/// Clears the job details.
		/// </summary>
		/// <returns></returns>
		private bool ClearJobDetails()
		{
			bool retVal = false;
			if (!CurrentTemplate.IsSystem)
			{
				CurrentTemplate.Details = new CJobDetails();
				retVal = true;
			}
			return (retVal);
		}

		/// <summary>
		/// Handles the SelectedIndexChanged event of the cboJobTemplates control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cboJobTemplates_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			if (Information.IsNothing(cboJobTemplates.SelectedItem) == false)
			{
				JobTemplate tmpTemplate = (JobTemplate)cboJobTemplates.SelectedItem;
				// A template with no details is filled from the workflow, so an empty one is
				// reloaded on every selection.
				if (tmpTemplate.Details.Count == 0)
				{
					Workflow.GetJobTemplate(tmpTemplate, false);
				}
				// Details must be loaded before this assignment, because the setter rebuilds the
				// job tree from them.
				CurrentTemplate = tmpTemplate;
				// OEMState 0 means neither box, 1 means Set OEM and 2 means Clear OEM. Any other
				// value leaves both boxes as they were. Setting CheckState raises the
				// CheckedChanged handlers, which rewrite OEMState and call Dirty().
				if (CurrentTemplate.OEMState == 0)
				{
					chkSetOEM.CheckState = CheckState.Unchecked;
					chkClearOEM.CheckState = CheckState.Unchecked;
				}
				else if (CurrentTemplate.OEMState == 1)
				{
					chkSetOEM.CheckState = CheckState.Checked;
					chkClearOEM.CheckState = CheckState.Unchecked;
				}
				else if (CurrentTemplate.OEMState == 2)
				{
					chkSetOEM.CheckState = CheckState.Unchecked;
					chkClearOEM.CheckState = CheckState.Checked;
				}
			}
			// This runs even with nothing selected, using whatever CurrentTemplate holds. These
			// assignments also raise CheckedChanged and mark the form dirty.
			chkEnableDiffTracking.Checked = CurrentTemplate.EnableDiffTracking;
			chkSetPanelTime.Checked = CurrentTemplate.SetPanelTime;
			// Called after the check boxes are set, so Apply and OK, enabled by those Dirty()
			// calls, end up disabled. m_bIsDirty is left set.
			UpdateControls();

			// Templates shown as "Full Upload", "Full Download" or "Custom", matched
			// case-insensitively, can never be deleted, whatever IsSystem says.
			if (((Information.IsNothing(cboJobTemplates.SelectedItem) == false)) && (string.Compare(cboJobTemplates.Text, "Full Upload", true) == 0 | string.Compare(cboJobTemplates.Text, "Full Download", true) == 0 | string.Compare(cboJobTemplates.Text, "Custom", true) == 0))
			{
				cmdDelete.Enabled = false;
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Handles the Click event of the cmdNew control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cmdNew_Click(System.Object sender, System.EventArgs e)
		{
			JobTemplate newTemplate = new CJobTemplate();
			newTemplate.PanelTypeID = CurrentTemplate.PanelTypeID;
			// The dialog receives the template by ref and may fill or replace it. Its ID is then
			// used to find the saved copy in the reloaded list.
			using (frmNewJobTemplate frmNewTemplate = new frmNewJobTemplate(Workflow, ref newTemplate))
			if (frmNewTemplate.ShowDialog() == DialogResult.OK)
			{
				PopulateJobTemplates();
				// Selecting the match raises SelectedIndexChanged, which loads it. If no ID
				// matches, nothing is selected.
				foreach (JobTemplate template in cboJobTemplates.Items)
				{
					if (template.ID == newTemplate.ID)
					{
						cboJobTemplates.SelectedItem = template;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Handles the Click event of the cmdDelete control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cmdDelete_Click(System.Object sender, System.EventArgs e)
		{
			try
			{
				if (CurrentTemplate.IsSystem == false)
				{
					if (MessageBox.Show(string.Format(EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_DELETE_QUESTION"), CurrentTemplate.Name), EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_DELE"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
					{
						if (Workflow.DeleteJobTemplate(CurrentTemplate.ID) == true)
						{
							// Reloading leaves no template selected, and only happens when the
							// workflow reports the delete succeeded.
							PopulateJobTemplates();
						}
					}
				}
				else
				{
					Interaction.MsgBox(string.Format(EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_DELFLD") + "[{0}]", CurrentTemplate.Name), MsgBoxStyle.OkOnly, null);
				}

			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Handles the Click event of the cmdOK control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cmdOK_Click(System.Object sender, System.EventArgs e)
		{
			CError error = new CError();

			try
			{
				if (RetrieveJobTemplate() == true)
				{
					if (SaveJobTemplate() == true)
					{
						// After a successful save every listed template drops its loaded details
						// before the form closes.
						for (int count = 0; count <= cboJobTemplates.Items.Count - 1; count++)
						{
							((JobTemplate)cboJobTemplates.Items[count]).Details = null;
						}
						// Close the form if the save went ok
						Close();
					}
				}
			}
			catch (Exception exc)
			{
				error.AddErrorToEventLog(exc.TargetSite.ReflectedType.FullName, exc.Message, exc, ErrorStatus.ERR_LOG, ErrorSkip.SKIP_NONE, DisplayButtons.DISP_BTN_OKONLY, MessageBoxType.UI_ERROR_INFORMATION, DefaultButton.DEFBTN_FIRST, MessageAlignment.ALIGN_NONE);
			}
		}

		/// <summary>
		/// Retrieves the job template.
		/// </summary>
		/// <returns></returns>
		protected bool RetrieveJobTemplate()
		{
			bool retVal = false;
			// Zero details counts as success; only the -1 from an unset node fails.
			if (RetrieveJobDetails() >= 0)
			{
				retVal = true;
			}
			else
			{
				Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_NOSEL"), MsgBoxStyle.Critical, EDUIRes.ResourceStrings.LoadString("FRMEDITJOBTEMP_NOSEL"));
				retVal = false;
			}
			return (retVal);
		}

		/// <summary>
		/// Saves the job template.
		/// </summary>
		/// <returns></returns>
		private bool SaveJobTemplate()
		{
			bool retVal = false;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// System templates are never saved: false is returned and the form stays open.
				if (!CurrentTemplate.IsSystem)
				{
					if (IsDirty())
					{
						if (Workflow.ChangeJobTemplate(CurrentTemplate) == true)
						{
							Clean();
							retVal = true;
						}
						else
						{
							Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_SAVEFL"), MsgBoxStyle.Critical, EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_SAVEFL"));
							retVal = false;
						}
					}
					else
					{
						// When nothing is dirty the form closes here, for Apply as well as OK, and
						// false is returned, so OK's clean-up loop is skipped.
						Close();
					}
				}
				Cursor.Current = Cursors.Default;
			}
			catch (Exception exc)
			{
				Interaction.MsgBox(exc.Message, MsgBoxStyle.OkOnly, null);
			}
			return retVal;
		}

		/// <summary>
		/// Dirties this instance.
		/// </summary>
		private void Dirty()
		{
			m_bIsDirty = true;

			// The dirty flag is set for every user, but only holders of right "6" get Apply and
			// OK.
			if (this.m_Workflow.GetLoginOperator().UserRights.Contains("6") == true)
			{
				cmdApply.Enabled = true;
				cmdOK.Enabled = true;
			}
		}

		/// <summary>
		/// Cleans this instance.
		/// </summary>
		private void Clean()
		{
			m_bIsDirty = false;
			cmdApply.Enabled = false;
			// OK is enabled regardless of user rights; only Dirty() checks rights.
			cmdOK.Enabled = true;
		}

		/// <summary>
		/// Handles the JobChanged event of the frmEditJobTemplate control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		public void JobDetailsChangedEventHandler(System.Object sender, JobDetailArgs e)
		{
			Dirty();
		}

		/// <summary>
		/// Handles the Click event of the cmdApply control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cmdApply_Click(System.Object sender, System.EventArgs e)
		{
			CError error = new CError();

			try
			{
				if (RetrieveJobTemplate() == true)
				{
					SaveJobTemplate();
				}
			}
			catch (Exception ex)
			{
				error.AddErrorToEventLog(ex.TargetSite.ReflectedType.FullName, ex.Message, ex, ErrorStatus.ERR_LOG, ErrorSkip.SKIP_NONE, DisplayButtons.DISP_BTN_OKONLY, MessageBoxType.UI_ERROR_INFORMATION, DefaultButton.DEFBTN_FIRST, MessageAlignment.ALIGN_NONE);
			}
		}

		/// <summary>
		/// Handles the TextChanged event of the txtDescription control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void txtDescription_TextChanged(System.Object sender, System.EventArgs e)
		{
			Dirty();
		}

		/// <summary>
		/// Handles the Click event of the cmdHelp control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cmdHelp_Click(System.Object sender, System.EventArgs e)
		{
			// The help topic comes from the Tag set in the designer.
			ShowHTMLHelp(this, cmdHelp.Tag.ToString());
		}

		public void ShowHTMLHelp(System.Windows.Forms.Control Control, string HelpID)
		{
			try
			{
				Help.ShowHelp(Control, m_HelpManager.UIFileName, HelpID);
			}
			catch (Exception exc)
			{
				CError error = new CError();
				error.DisplayMessageOnly(exc, ErrorStatus.ERR_DISPLAY_AND_LOG, ErrorSkip.SKIP_NONE, DisplayButtons.DISP_BTN_OK_ONLY, MessageBoxType.UI_ERROR_STOP, DefaultButton.DEFBTN_FIRST, MessageAlignment.ALIGN_NONE);
			}
		}

		#region Cancel Button
		/// <summary>
		/// Handles the Click event of the cmdCancel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cmdCancel_Click(System.Object sender, System.EventArgs e)
		{

			DialogResult = DialogResult.Cancel;

			for (int count = 0; count <= cboJobTemplates.Items.Count - 1; count++)
			{
				((JobTemplate)cboJobTemplates.Items[count]).Details = null;
			}

			Close();
		}
		#endregion
		#endregion

		#region Dire Hack to fix inconsistant naming of Clear/Set OEM

		private void chkClearOEM_CheckedChanged(object sender, EventArgs e)
		{
			if (chkClearOEM.CheckState == CheckState.Checked)
			{
				if (chkSetOEM.CheckState == CheckState.Checked)
				{
					// Set and Clear OEM are exclusive. Unchecking the other box re-enters its
					// handler, which recomputes OEMState from both boxes before this one does the
					// same.
					chkSetOEM.CheckState = CheckState.Unchecked;
				}
				CurrentTemplate.OEMState = 2;
			}
			else if (chkSetOEM.CheckState == CheckState.Checked)
			{
				CurrentTemplate.OEMState = 1;
			}
			else
			{
				CurrentTemplate.OEMState = 0;
			}

			// Called for programmatic changes too, such as those made when a template is selected.
			Dirty();
		}

		private void chkSetOEM_CheckedChanged(object sender, EventArgs e)
		{
			if (chkSetOEM.CheckState == CheckState.Checked)
			{
				if (chkClearOEM.CheckState == CheckState.Checked)
				{
					chkClearOEM.CheckState = CheckState.Unchecked;
				}
				CurrentTemplate.OEMState = 1;
			}
			else if (chkClearOEM.CheckState == CheckState.Checked)
			{
				CurrentTemplate.OEMState = 2;
			}
			else
			{
				CurrentTemplate.OEMState = 0;
			}
			Dirty();
		}
		#endregion
		#region Code to handle EnableDiff flag

		private void chkEnableDiffTracking_CheckedChanged(object sender, EventArgs e)
		{
			CurrentTemplate.EnableDiffTracking = chkEnableDiffTracking.Checked;
			Dirty();
		}
		#endregion
		private void frmEditJobTemplate_Closing(object sender, CancelEventArgs e)
		{
			// Nulling the field makes a second Closing skip the release.
			if (!Information.IsNothing(PanelDetails))
			{
				Workflow.ReleasePanelDetails(m_PanelDetails);
				m_PanelDetails = null;
			}
		}

		private void chkSetPanelTime_CheckedChanged(object sender, EventArgs e)
		{
			CurrentTemplate.SetPanelTime = chkSetPanelTime.Checked;
			Dirty();
		}

		/// <summary>
		/// A value type; Index doubles as the Hashtable key.
		/// </summary>
		private struct SubModule
		{
			public string ModuleType;
			public string Index;
		}
	}
}
