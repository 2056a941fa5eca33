/*
 * Lets the user browse, create, edit and delete job templates for one panel type, using the
 * workflow object as the data source and the JDOUI2 job control as the editor. The constructor
 * fixes the panel type ID on a fresh template. Load fills the captions, the panel type list and
 * the template list, and then UpdateControls sets which controls are enabled. Picking a template
 * loads its details into the tree through the CurrentTemplate setter. Edits in the tree, the
 * description or the check boxes mark the form dirty, and Apply or OK copy the tree back into the
 * template and pass it to ChangeJobTemplate.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using EDUIHelp;
using EDUIRes;

using __UIWorkFlow;
using __UIError;

using CommonTools;
using JDOUI2;

using Microsoft.VisualBasic;
using PanelDefinition2;
using EDUIWorkflowInterfaces;

namespace JobEdit2
{
	public partial class frmEditJobTemplate2 : System.Windows.Forms.Form
	{
        /// <summary>
        /// Pairs a sub-module's type ID with its property index, both read from a template detail's
        /// property ID by AddSubModulesToPanel.
        /// </summary>
        private struct SubModule
        {
			public string ModuleType;
			public string Index;
		}


		#region Declaractions
		/// <summary>
		/// Supplies the help file name that ShowHTMLHelp passes to Help.ShowHelp.
		/// </summary>
		protected HelpManager m_HelpManager = new HelpManager();
		
        protected __UIWorkFlow.__UIWorkFlow m_Workflow;
        /// <summary>
        /// Template being edited. It is read through CurrentTemplate, which creates an empty
        /// CJobTemplate on first access, so reads never see null.
        /// </summary>
        protected IJobTemplate m_CurrentTemplate;

        /// <summary>
        /// Device instance for the panel; it is handed to the job control on Load and set to null
        /// on Closing.
        /// </summary>
        protected PanelDefinition2.CDeviceInstance m_PanelDetails;

        /// <summary>
        /// True once the tree, the description or a check box has changed since the last Clean;
        /// SaveJobTemplate calls ChangeJobTemplate only while it is true.
        /// </summary>
        protected bool m_bIsDirty;
		#endregion

		#region Constructor
        /// <summary>
        /// Handlers are attached before InitializeComponent. The panel details come from the
        /// workflow's static Instance rather than from wf. The definition's FullObjectID string is
        /// parsed into the template's PanelTypeID, so a non-numeric ID makes int.Parse throw here.
        /// Reading CurrentTemplate here creates the default template whose type ID
        /// PopulateJobTemplates later queries by.
        /// </summary>
        public frmEditJobTemplate2(__UIWorkFlow.__UIWorkFlow wf, PanelDefinition2.CDeviceDefinition panelDef)
		{
			this.Closing += new System.ComponentModel.CancelEventHandler(frmEditJobTemplate_Closing);
			this.Load += new System.EventHandler(frmEditJobTemplate_Load);
			//This call is required by the Windows Form Designer
			InitializeComponent();

			//Add any initialization after the InitializeComponent() call
			m_Workflow = wf;
            m_PanelDetails = __UIWorkFlow.__UIWorkFlow.Instance.CreatePanelDetails2(panelDef.FullObjectID);
            CurrentTemplate.PanelTypeID = int.Parse(panelDef.FullObjectID);
		}
		#endregion

		#region Properties
        /// <summary>
        /// Setting this swaps the template and at once rebuilds the job tree and the enabled state
        /// of the controls, so assign it only after the template's Details are loaded.
        /// </summary>
        protected IJobTemplate CurrentTemplate
        {
            get
            {
                if (m_CurrentTemplate == null)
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

        protected __UIWorkFlow.__UIWorkFlow Workflow
		{
			get
			{
				return m_Workflow;
			}
		}

        protected PanelDefinition2.CDeviceInstance PanelDetails
		{
			get
			{
				return m_PanelDetails;
			}
		}
		#endregion

		#region Private
		bool IsDirty()
		{
			return m_bIsDirty;
		}

		/// <summary>
		/// Reloads the template list for the current PanelTypeID, shown by each template's Name
		/// property. SelectedIndex is cleared both before the items are cleared and after they are
		/// added, so nothing is selected afterwards. Clean resets the dirty flag, so edits made
		/// before the reload no longer count as unsaved.
		/// </summary>
		void PopulateJobTemplates()
		{

			cboJobTemplates.BeginUpdate();
			cboJobTemplates.SelectedIndex = -1;
			cboJobTemplates.Items.Clear();
			cboJobTemplates.DisplayMember = "Name";  
            foreach (IJobTemplate oJobTemplate in Workflow.GetJobTemplates(CurrentTemplate.PanelTypeID))
			{
				cboJobTemplates.Items.Add(oJobTemplate);
			}
            Clean();
			cboJobTemplates.SelectedIndex = -1;
            cboJobTemplates.Refresh();
			cboJobTemplates.EndUpdate();

		}

        /// <summary>
        /// Loads every caption from the resource strings by key; the form title reuses the job
        /// template label key.
        /// </summary>
        private void SetCaptionText()
        {
            // Buttons, Labels, Group Captions etc.
            //
            GroupBox1.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_JOBT");
            lblPanelType.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_PANT");
            lblJobTemplate.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_JOBTEM");
            lblDescription.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_DESC");

            tabJobDetails.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_JOBDET");

            cmdDelete.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_DELE");
            cmdApply.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_APPL");
			cmdNew.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_NEW");
			cmdOK.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_OK");
			cmdCancel.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_CANC");
			cmdHelp.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_HLP");
            chkSetOEM.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_SETOEM");
            chkClearOEM.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_CLROEM");

            chkEnableDiffTracking.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_ENABLEDIFFS");
            chkSetPanelTime.Text = ResourceStrings.LoadString("FRMJOBSETTING_SETPTIME");

            this.Text = ResourceStrings.LoadString("FRMEDITJOBTEMP_JOBTEM");

        }

        /// <summary>
        /// The JobChanged handler and the panel are attached to the tree control before the
        /// templates are loaded. Later tree changes then mark the form dirty, and
        /// PopulateJobDetails looks up nodes in a tree already loaded with this panel.
        /// </summary>
        private void frmEditJobTemplate_Load(object sender, System.EventArgs e)
		{
			SetCaptionText();
			this.ctlJobDetails.JobChanged += new JDOUI2.JobChanged_EventHandler(this.JobDetailsChangedEventHandler);
			this.ctlJobDetails.Panel = this.PanelDetails;
			this.ctlJobDetails.LoadPanelDetails(m_PanelDetails);

            // Fills the read-only panel type list, then selects the definition keyed by this
            // panel's FullObjectID. If that lookup returns null, the first entry chosen by
            // PopulatePanelTypeList stays selected.
            this.PopulatePanelTypeList(Workflow.PanelDefinitions2);
            PanelDefinition2.CDeviceDefinition oMDef = null;
            oMDef = (PanelDefinition2.CDeviceDefinition)Workflow.PanelDefinitions2[this.PanelDetails.FullObjectID];
            
            if (oMDef != null)
            {
                cboPanelType.SelectedItem = oMDef;
            }

            cmdDelete.Enabled = false;
			cmdApply.Enabled = false;
			cmdOK.Enabled = false;
            chkSetPanelTime.Checked = false;
            chkEnableDiffTracking.Enabled = false;
            chkEnableDiffTracking.Checked = false;
            // For a definition whose BaseObjectID is 1 or above 100, the OEM boxes are hidden.
            // Otherwise they are enabled here, but UpdateControls below disables them again while
            // no template is selected.
            if (oMDef != null && (oMDef.BaseObjectID == 1 || oMDef.BaseObjectID > 100))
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
            // New is offered only to an operator whose UserRights contain "6". The same check
            // gates editing in UpdateControls and Apply/OK in Dirty.
            if (m_Workflow.GetLoginOperator().UserRights.Contains("6"))
			{
                cmdNew.Enabled = true;
			}

			PopulateJobTemplates();
			UpdateControls();
		}

        /// <summary>
        /// DataSource is set to null first, so the previous binding is dropped before the new
        /// collection is bound. A null collection leaves the list as it was. The box is disabled
        /// either way, so it only displays the panel type.
        /// </summary>
        private void PopulatePanelTypeList(PanelDefinition2.CDeviceDefinitions iPanelDefs)
        {
            Cursor.Current = Cursors.WaitCursor;

            if (iPanelDefs != null)
            {
                cboPanelType.DataSource = null;
                cboPanelType.BeginUpdate();
                cboPanelType.DataSource = iPanelDefs;
                cboPanelType.DisplayMember = "Name";
                cboPanelType.EndUpdate();

                if (cboPanelType.Items.Count > 0)
                {
                    cboPanelType.SelectedIndex = 0;
                }
            }
            cboPanelType.Enabled = false;

            Cursor.Current = Cursors.Default;
        
        }

		/// <summary>
		/// With a template selected, Apply and OK are switched off. For an operator with right "6",
		/// the editing controls follow the template's IsSystem flag, so a system template is
		/// read-only; other operators keep the controls' previous state. Assigning the description
		/// fires TextChanged when the text differs, and that handler calls Dirty. With nothing
		/// selected, every editing control is disabled and the description is emptied.
		/// </summary>
		protected void UpdateControls()
		{
			bool bIsSystemTemplate=false;

			if (cboJobTemplates.SelectedIndex > -1)
			{	
				IJobTemplate oJobTemplate = null;
				oJobTemplate = (IJobTemplate) cboJobTemplates.SelectedItem;
                if (oJobTemplate != null)
				{
					cmdApply.Enabled = false;
					cmdOK.Enabled = false;
					if (m_Workflow.GetLoginOperator().UserRights.Contains("6"))
					{
						bIsSystemTemplate = oJobTemplate.IsSystem;
						txtDescription.Enabled = !bIsSystemTemplate; 
						ctlJobDetails.Enabled = !bIsSystemTemplate;
                        chkSetOEM.Enabled = !bIsSystemTemplate;
                        chkClearOEM.Enabled = !bIsSystemTemplate;
                        chkEnableDiffTracking.Enabled = !bIsSystemTemplate;
                        chkSetPanelTime.Enabled = !bIsSystemTemplate;
                        cmdDelete.Enabled = !bIsSystemTemplate;
					}
					txtDescription.Text = oJobTemplate.Description;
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

                // unbind template
				txtDescription.Enabled = false;
				txtDescription.Text = "";
				ctlJobDetails.Enabled = false;
			}
            ctlJobDetails.SelectRoot();
        }

        /// <summary>
        /// Clears the tree, then looks up each detail's PropertyID in AllJobNodes and sets that
        /// node to READ or WRITE. A detail with no matching node is skipped without notice. A
        /// detail with any other action shows one error box and the loop goes on.
        /// </summary>
        protected void PopulateJobDetails()
        {
            JDOUI2.CJobTreeNodes oDetails = null;
            JDOUI2.IJobTreeNode oNode = null;
            ctlJobDetails.Clear();
            AddSubModulesToPanel();
			ctlJobDetails.JobTree.BeginPopulate();
            oDetails = ctlJobDetails.AllJobNodes;
			foreach (IJobDetail oJobDetail in CurrentTemplate.Details)
			{
				oNode = oDetails[oJobDetail.PropertyID];
                if (oNode != null)
				{	
					switch (oJobDetail.PropertyAction)
					{
						case PROPERTYACTION.READ:
                            oNode.Action = JOBACTION.READ;
							break;
						case PROPERTYACTION.WRITE:
                            oNode.Action = JOBACTION.WRITE;
							break;
						default:
							Interaction.MsgBox(ResourceStrings.LoadString("FRMEDITJOBTEMP_SETALL"), MsgBoxStyle.Critical, ResourceStrings.LoadString("FRMEDITJOBTEMP_JOBTEM"));
							break;
					}
				}
			}
            ctlJobDetails.JobTree.EndPopulate();
            ctlJobDetails.SelectRoot();
        }
        private void AddSubModulesToPanel()
        {
            string sTempModID = "";
            string sSubModuleType = "";

            Hashtable oSubModules = new Hashtable();
			SubModule oSubModule = new SubModule();

            foreach (IJobDetail oJobDetail in CurrentTemplate.Details)
            {
                if (oJobDetail.IsSubModule)
                {
                    sSubModuleType = StringHelper.ReturnModuleTypeID(oJobDetail.PropertyID).ToString();
                    // Details of module type "5490", "5495" or "5500" are skipped. For the others,
                    // only the first detail seen for each property index is stored, so the table
                    // holds one entry per index.
                    if (sSubModuleType != "5490" && sSubModuleType != "5495" && sSubModuleType != "5500")
                    {
                        sTempModID = StringHelper.ReturnModPropertyIndex(oJobDetail.PropertyID);

                        if (oSubModules[sTempModID] == null)
                        {
							oSubModule = new SubModule();
                            oSubModule.Index = sTempModID;
							oSubModule.ModuleType = sSubModuleType;
                            oSubModules.Add(sTempModID, oSubModule);
                        }
                    }
                }
            }

            // Add subdevices
            if (m_PanelDetails.SubDevices.Count > 0)
            {
                // Resets the panel details only when it has sub-devices.
                m_PanelDetails.Reset();
            }

        }

		/// <summary>
		/// For a non-system template, copies the description, replaces Details with an empty
		/// collection, and then adds one CJobDetail per node, with ID 0 and the node's action. It
		/// returns -1 as soon as a node has an action other than READ or WRITE, and Details then
		/// holds only the nodes before that one. Otherwise it returns the detail count, so 0 is a
		/// valid result. For a system template nothing is copied and the existing count is
		/// returned.
		/// </summary>
		private int RetrieveJobDetails()
		{
            JDOUI2.CJobTreeNodes oDetails = new JDOUI2.CJobTreeNodes();
			int iDetails = 0;

			PROPERTYACTION iAction = PROPERTYACTION.NONE;

			ctlJobDetails.GetJobNodes(oDetails);
			
			// if current template not system, save job action
			//
			if (!CurrentTemplate.IsSystem)
			{	
				CurrentTemplate.Description = txtDescription.Text;
				ClearJobDetails();
				foreach  (JDOUI2.IJobTreeNode oDetail in oDetails)
				{
                    iDetails += 1;
					switch (oDetail.Action)
					{
                    case JOBACTION.READ:
							iAction = PROPERTYACTION.READ;
							break;
                    case JOBACTION.WRITE:
							iAction = PROPERTYACTION.WRITE;
							break;
						default:
							Interaction.MsgBox(ResourceStrings.LoadString("FRMEDITJOBTEMP_SETALL"), MsgBoxStyle.Critical, ResourceStrings.LoadString("FRMEDITJOBTEMP_JOBTEM"));
							return -1;
					}

                    CurrentTemplate.Details.Add(new __UIWorkFlow.CJobDetail(0, oDetail.ID, iAction));

				}
			}
			return CurrentTemplate.Details.Count;
		}

		/// <summary>
		/// Replaces the detail collection only for a non-system template, and returns whether it
		/// did.
		/// </summary>
		private bool ClearJobDetails()
		{
			if (!CurrentTemplate.IsSystem)
			{ 
                CurrentTemplate.Details = new __UIWorkFlow.CJobDetails();
				return true;
			}
			return false;
		}

		private void cboJobTemplates_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			if (cboJobTemplates.SelectedItem != null)
			{
				IJobTemplate oTemplate = null;
				oTemplate = (IJobTemplate) cboJobTemplates.SelectedItem;
                // A template with no Details is filled by GetJobTemplate before assignment,
                // because the CurrentTemplate setter builds the tree from Details at once.
                if (oTemplate.Details.Count == 0)
                {
                    Workflow.GetJobTemplate(oTemplate, true);
                }

                CurrentTemplate = oTemplate;
                // OEMState maps to the two boxes as 0 = neither, 1 = set, 2 = clear; any other
                // value leaves both boxes as they were.
                if (CurrentTemplate.OEMState == 0)
                {
                    chkSetOEM.CheckState = CheckState.Unchecked; ;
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

            // These lines run even when nothing is selected, and then read the previous or default
            // template. A box whose value changes fires its CheckedChanged handler, which writes
            // back into the template and calls Dirty.
            chkEnableDiffTracking.Checked = CurrentTemplate.EnableDiffTracking;
            chkSetPanelTime.Checked = CurrentTemplate.SetPanelTime;
			UpdateControls();
            if (cboJobTemplates.SelectedItem != null)
            {
                // Templates named Full Upload, Full Download or Custom, compared without regard to
                // case, keep Delete disabled even when UpdateControls enabled it. The
                // non-short-circuit | evaluates all three comparisons.
                if ((string.Compare(cboJobTemplates.Text, "Full Upload", true) == 0) | (string.Compare(cboJobTemplates.Text, "Full Download", true) == 0) | (string.Compare(cboJobTemplates.Text, "Custom", true) == 0))
                {
                    cmdDelete.Enabled = false;
                }
            }
            Cursor.Current = Cursors.Default;
		}

        /// <summary>
        /// The new template takes the current panel type ID and is passed by reference to the
        /// new-template dialog. After OK the list is reloaded, and the entry whose ID equals
        /// oNewTemplate.ID is selected, which loads it through SelectedIndexChanged. If no ID
        /// matches, nothing is selected.
        /// </summary>
        private void cmdNew_Click(object sender, System.EventArgs e)
		{
            IJobTemplate oNewTemplate = new CJobTemplate();
            oNewTemplate.PanelTypeID = CurrentTemplate.PanelTypeID;
			using (frmNewJobTemplate2 frmNewTemplate = new frmNewJobTemplate2(Workflow, ref oNewTemplate))
			if (frmNewTemplate.ShowDialog() == DialogResult.OK)
			{
				PopulateJobTemplates();
                foreach (IJobTemplate oTemplate in cboJobTemplates.Items)
				{
                    if (oTemplate.ID == oNewTemplate.ID)
					{
						cboJobTemplates.SelectedItem = oTemplate;
						break;
					}
				}
			}
		}
        private void cmdDelete_Click(object sender, System.EventArgs e)
		{	
			try
			{
				// A system template is refused with a message. Any other template is deleted after
				// an OK/Cancel prompt naming it, and the list is reloaded, which clears the
				// selection, only when DeleteJobTemplate reports success.
				if (!CurrentTemplate.IsSystem)
				{
					if (System.Windows.Forms.MessageBox.Show(string.Format(ResourceStrings.LoadString("FRMEDITJOBTEMP_DELETE_QUESTION"), CurrentTemplate.Name), ResourceStrings.LoadString("FRMEDITJOBTEMP_DELE"), System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
					{
						if (Workflow.DeleteJobTemplate(CurrentTemplate.ID))
						{
							PopulateJobTemplates();
						}
					}
				}
				else
				{
					
					Interaction.MsgBox(string.Format(ResourceStrings.LoadString("FRMEDITJOBTEMP_DELFLD") + "[{0}]", CurrentTemplate.Name), MsgBoxStyle.OkOnly, null);
				}
			}
			catch (Exception)
			{
			}


		}		
	
		/// <summary>
		/// Only when both RetrieveJobTemplate and SaveJobTemplate succeed are the Details of every
		/// listed template set to null and the form closed. Exceptions are written to the event log
		/// through CError.
		/// </summary>
		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			CError oError = new CError();
			try
			{
				if (RetrieveJobTemplate())
				{
                    if (SaveJobTemplate())
                    {
                        int iCount = 0;
                        for (iCount = 0; iCount <= cboJobTemplates.Items.Count - 1; iCount++)
                        {
                            ((IJobTemplate)cboJobTemplates.Items[iCount]).Details = null;
                        }
                        Close();
                    }

				}
			}
			catch (Exception ex)
			{
                oError.AddErrorToEventLog(ex.TargetSite.ReflectedType.FullName, ex.Message, ex, ErrorStatus.STATUS_CRITICAL, ErrorSkip.SKIP_NEXT, DisplayButtons.BUTTONS_OKCANCEL, MessageBoxType.MSGBOX_QUESTION, DefaultButton.BUTTON2, MessageAlignment.ALIGN_SSS);
			}
		}

		/// <summary>
		/// Any non-negative detail count counts as success. A -1 from RetrieveJobDetails shows the
		/// no-selection message and returns false.
		/// </summary>
		protected bool RetrieveJobTemplate()
		{

			if (RetrieveJobDetails() >= 0)
			{
				return true;
			}
			Interaction.MsgBox(ResourceStrings.LoadString("FRMEDITJOBTEMP_NOSEL"), MsgBoxStyle.Critical, ResourceStrings.LoadString("FRMEDITJOBTEMP_NOSEL"));
			return false;
		}

		/// <summary>
		/// Writes the template only when it is not a system template and is dirty. On success,
		/// Clean clears the flag and true is returned. A template that is not dirty closes the form
		/// here and returns false; a system template returns false without closing. A failed
		/// ChangeJobTemplate or an exception is shown as a message and also gives false.
		/// </summary>
		private bool SaveJobTemplate()
		{
			bool bResult = false;	
			try
			{
                Cursor.Current = Cursors.WaitCursor;
				if (!CurrentTemplate.IsSystem)
				{
					if (IsDirty())
					{
                        if (Workflow.ChangeJobTemplate(CurrentTemplate))
						{
							Clean();
							bResult = true;
                        }
                        else
                        {
                            Interaction.MsgBox(ResourceStrings.LoadString("FRMPANEDITCTL_SAVEFL"), MsgBoxStyle.Critical, ResourceStrings.LoadString("FRMPANEDITCTL_SAVEFL"));
                            bResult = false;
                        }
					}
					else
					{
						this.Close();
					}
				}
                Cursor.Current = Cursors.Default;
			}
			catch (Exception ex)
			{
				Interaction.MsgBox(ex.Message, MsgBoxStyle.OkOnly, null);
			}
			return bResult;
		}

		/// <summary>
		/// The flag is set for every operator, but Apply and OK are enabled only when UserRights
		/// contain "6".
		/// </summary>
		void Dirty()
		{
			m_bIsDirty = true;
			if (m_Workflow.GetLoginOperator().UserRights.Contains("6"))
			{
				cmdApply.Enabled = true;
				cmdOK.Enabled = true;
			}

		}

		/// <summary>
		/// Clears the flag and disables Apply but enables OK, so OK stays available after a reload
		/// or a save.
		/// </summary>
		void Clean()
		{
			m_bIsDirty = false;
			cmdApply.Enabled = false;
			cmdOK.Enabled = true;
		}

		/// <summary>
		/// Wired to the tree control's JobChanged event in Load, so every change in the tree marks
		/// the form dirty.
		/// </summary>
		public void JobDetailsChangedEventHandler(object sender, JDOUI2.CJobChangedEventArgs e)
		{
			Dirty();
		}



		/// <summary>
		/// Runs the same retrieve-and-save path as OK without closing and ignores the result. A
		/// template that is not dirty still closes the form inside SaveJobTemplate.
		/// </summary>
		private void cmdApply_Click(object sender, System.EventArgs e)
		{
			CError oError = new CError();
			try
			{
				if (RetrieveJobTemplate())
				{ 
					SaveJobTemplate();
				}
			}
			catch (Exception ex)
			{
				oError.AddErrorToEventLog(ex.TargetSite.ReflectedType.FullName, ex.Message, ex, ErrorStatus.STATUS_CRITICAL, ErrorSkip.SKIP_NEXT, DisplayButtons.BUTTONS_OKCANCEL, MessageBoxType.MSGBOX_QUESTION, DefaultButton.BUTTON2, MessageAlignment.ALIGN_SSS);
			}
		}

		private void txtDescription_TextChanged(object sender, System.EventArgs e)
		{
			Dirty();
		}

		private void cmdHelp_Click(object sender, System.EventArgs e)
		{
			// The help topic path comes from the button's Tag, set in the designer.
			ShowHTMLHelp((Control) this, (string) cmdHelp.Tag);
		}
		/// <summary>
		/// Opens HelpID in the help file named by m_HelpManager; a failure is shown as an error
		/// message instead of being thrown.
		/// </summary>
		public void ShowHTMLHelp(Control Control, string HelpID)
		{
			try
			{
				Help.ShowHelp(Control, m_HelpManager.UIFileName, HelpID);

			}
			catch (Exception ex)
			{
				CError oError = new CError();
                oError.DisplayMessageOnly(ex, ErrorStatus.STATUS_ERROR, ErrorSkip.SKIP_NEXT, DisplayButtons.BUTTONS_OK, MessageBoxType.MSGBOX_EXCLAIMATION, DefaultButton.BUTTON2, MessageAlignment.ALIGN_SSS);
			}
		}

		/// <summary>
		/// Sets the Cancel result, then drops the Details of every listed template, as OK does,
		/// before closing.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
            int iCount = 0;
            this.DialogResult = DialogResult.Cancel;
            for (iCount = 0; iCount <= cboJobTemplates.Items.Count - 1; iCount++)
            {
               ((IJobTemplate) cboJobTemplates.Items[iCount]).Details = null;
            }

			this.Close();
		}


		/// <summary>
		/// Keeps the two OEM boxes exclusive and derives OEMState from them. Checking clear gives 2
		/// and unchecks set, which fires chkSetOEM_CheckedChanged; that handler sees clear checked
		/// and also writes 2. Unchecking clear gives 1 if set is checked and 0 if not.
		/// </summary>
		private void chkClearOEM_CheckedChanged(object sender, EventArgs e)
		{
			if (chkClearOEM.CheckState == CheckState.Checked) 
			{
                if (chkSetOEM.CheckState == CheckState.Checked)
                {
                    chkSetOEM.CheckState = CheckState.Unchecked;
                }
                CurrentTemplate.OEMState = 2;
            }
			else 
			{
                if (chkSetOEM.CheckState == CheckState.Checked)
                {
                    CurrentTemplate.OEMState = 1;
                }
                else
                {
                    CurrentTemplate.OEMState = 0;
                }
				
			}
            
            Dirty();
		}

		/// <summary>
		/// Mirrors chkClearOEM_CheckedChanged, with set giving 1. For example, checking set while
		/// clear is checked unchecks clear; clear's handler then writes 1, and this handler writes
		/// 1 again.
		/// </summary>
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
            else
            {
                if (chkClearOEM.CheckState == CheckState.Checked)
                {
                    CurrentTemplate.OEMState = 2;
                }
                else
                {
                    CurrentTemplate.OEMState = 0;
                }
            }
            Dirty();
		}

		private void chkEnableDiffTracking_CheckedChanged(object sender, EventArgs e)
		{
			// The template value changes at once, but it is stored only when OK or Apply reaches
			// ChangeJobTemplate.
			CurrentTemplate.EnableDiffTracking = chkEnableDiffTracking.Checked;
			Dirty();
		}
		/// <summary>
		/// Runs on every close path, including the Close calls in OK, Cancel and SaveJobTemplate.
		/// </summary>
		private void frmEditJobTemplate_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Since the IJobTemplate retrieved within this DLL is also used by the edit DLL
			//we have to set the reference to null before closing the form. This is to
			// prevent additional references on these objects when they are instantiated
			//within the COM for SQL server. This prevents references on these objects and thus 
			//not allowing them to be cleaned up with the SQL connection closes.
			//
			e.Cancel = false;

			ctlJobDetails.Panel = null;
			m_PanelDetails = null;
		}

        private void chkSetPanelTime_CheckedChanged(object sender, EventArgs e)
        {

            // Like the diff-tracking box, the template value changes immediately and the form is
            // marked dirty.
            CurrentTemplate.SetPanelTime = chkSetPanelTime.Checked;
            Dirty();

        }
		#endregion
   	}
}
