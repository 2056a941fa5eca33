/*
 * A modal dialog that saves a new panel template and lists the existing templates for the same
 * panel type. Each constructor picks a mode. The panel constructor builds a fresh template from
 * the panel when OK is pressed. The template constructor fills in and saves the template object it
 * was given. On load, the captions are set and the list is filled from the workflow's templates.
 * OK checks the name and calls AddPanelTemplate. When that returns a positive id, the dialog
 * reloads the template from the refreshed workflow collection and closes, and the caller reads
 * TemplateAdded and PanelTemplate.
 */
#pragma warning disable 0108, 0114, 0219, 0162

using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace PanelTemplateCtl
{
	public class frmTemplates : System.Windows.Forms.Form
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// Template mode: m_Panel stays null, so btnOK_Click fills in and saves this template
		/// object and SetCaptionText keeps the default title.
		/// </summary>
		public frmTemplates(ref EDUIWorkflowInterfaces.IPanelTemplate oPanelTemplate, EDUIWorkflowInterfaces.IPanelAccountWorkflow oWorkFlow)
		{
			Load += new System.EventHandler(frmTemplates_Load);
			//This call is required by the Windows Form Designer
			InitializeComponent();
			m_PanelTemplate = oPanelTemplate;
			m_WorkFlow = oWorkFlow;
		}

		/// <summary>
		/// Panel mode: m_PanelTemplate stays null until btnOK_Click creates it from this panel's
		/// details.
		/// </summary>
		public frmTemplates(EDUIWorkflowInterfaces.IPanel oPanel, EDUIWorkflowInterfaces.IPanelAccountWorkflow oWorkFlow)
		{
			Load += new System.EventHandler(frmTemplates_Load);
			//This call is required by the Windows Form Designer
			InitializeComponent();
			m_Panel = oPanel;
			m_WorkFlow = oWorkFlow;
		}

		//Form overrides dispose to clean up the component list
		protected override void Dispose(bool disposing)
		{
			// Only an explicit Dispose releases the designer container; a finalizer call passes
			// false and skips it.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		internal virtual System.Windows.Forms.TextBox txtTemplateName
		{
			get
			{
				return _txtTemplateName;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtTemplateName = value;
			}
		}
		private System.Windows.Forms.TextBox _txtTemplateName;
		internal virtual System.Windows.Forms.TextBox txtTemplateDesc
		{
			get
			{
				return _txtTemplateDesc;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtTemplateDesc = value;
			}
		}
		private System.Windows.Forms.TextBox _txtTemplateDesc;
		internal virtual System.Windows.Forms.Label lblTemplateName
		{
			get
			{
				return _lblTemplateName;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblTemplateName = value;
			}
		}
		private System.Windows.Forms.Label _lblTemplateName;
		internal virtual System.Windows.Forms.Label lblTemplateDesc
		{
			get
			{
				return _lblTemplateDesc;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblTemplateDesc = value;
			}
		}
		private System.Windows.Forms.Label _lblTemplateDesc;
		internal virtual System.Windows.Forms.ListView lvwTemplates
		{
			get
			{
				return _lvwTemplates;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lvwTemplates = value;
			}
		}
		private System.Windows.Forms.ListView _lvwTemplates;
		internal virtual System.Windows.Forms.GroupBox GroupBox1
		{
			get
			{
				return _GroupBox1;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_GroupBox1 = value;
			}
		}
		private System.Windows.Forms.GroupBox _GroupBox1;
		internal virtual System.Windows.Forms.Button btnOK
		{
			get
			{
				return _btnOK;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Moves the btnOK_Click subscription from the old button to the new one, so
				// replacing the control never leaves two handlers or none; a null old or new value
				// is skipped.
				System.EventHandler handler = btnOK_Click;
				if (_btnOK != null)
				{
					_btnOK.Click -= handler;
				}
				_btnOK = value;
				if (_btnOK != null)
				{
					_btnOK.Click += handler;
				}
			}
		}
		private System.Windows.Forms.Button _btnOK;
		internal virtual System.Windows.Forms.Button btnCancel
		{
			get
			{
				return _btnCancel;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Same rewiring as btnOK, for btnCancel_Click.
				System.EventHandler handler = btnCancel_Click;
				if (_btnCancel != null)
				{
					_btnCancel.Click -= handler;
				}
				_btnCancel = value;
				if (_btnCancel != null)
				{
					_btnCancel.Click += handler;
				}
			}
		}
		private System.Windows.Forms.Button _btnCancel;
		internal virtual System.Windows.Forms.CheckBox chkCustomTemplate
		{
			get
			{
				return _chkCustomTemplate;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_chkCustomTemplate = value;
			}
		}
		private System.Windows.Forms.CheckBox _chkCustomTemplate;
		//Required by the Windows Form Designer
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.txtTemplateName = new System.Windows.Forms.TextBox();
			this.txtTemplateDesc = new System.Windows.Forms.TextBox();
			this.lblTemplateName = new System.Windows.Forms.Label();
			this.lblTemplateDesc = new System.Windows.Forms.Label();
			this.lvwTemplates = new System.Windows.Forms.ListView();
			this.GroupBox1 = new System.Windows.Forms.GroupBox();
			this.chkCustomTemplate = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.GroupBox1.SuspendLayout();
			this.SuspendLayout();
			//
			//txtTemplateName
			//
			this.txtTemplateName.Location = new System.Drawing.Point(136, 24);
			this.txtTemplateName.Name = "txtTemplateName";
			this.txtTemplateName.Size = new System.Drawing.Size(148, 21);
			this.txtTemplateName.TabIndex = 0;
			//
			//txtTemplateDesc
			//
			this.txtTemplateDesc.Location = new System.Drawing.Point(136, 64);
			this.txtTemplateDesc.Name = "txtTemplateDesc";
			this.txtTemplateDesc.Size = new System.Drawing.Size(148, 21);
			this.txtTemplateDesc.TabIndex = 1;
			//
			//lblTemplateName
			//
			this.lblTemplateName.Location = new System.Drawing.Point(8, 24);
			this.lblTemplateName.Name = "lblTemplateName";
			this.lblTemplateName.Size = new System.Drawing.Size(122, 20);
			this.lblTemplateName.TabIndex = 2;
			//
			//lblTemplateDesc
			//
			this.lblTemplateDesc.Location = new System.Drawing.Point(8, 64);
			this.lblTemplateDesc.Name = "lblTemplateDesc";
			this.lblTemplateDesc.Size = new System.Drawing.Size(122, 20);
			this.lblTemplateDesc.TabIndex = 3;
			//
			//lvwTemplates
			//
			this.lvwTemplates.FullRowSelect = true;
			this.lvwTemplates.GridLines = true;
			this.lvwTemplates.Location = new System.Drawing.Point(312, 16);
			this.lvwTemplates.Name = "lvwTemplates";
			this.lvwTemplates.Size = new System.Drawing.Size(283, 144);
			this.lvwTemplates.TabIndex = 6;
			this.lvwTemplates.UseCompatibleStateImageBehavior = false;
			this.lvwTemplates.View = System.Windows.Forms.View.Details;
			//
			//GroupBox1
			//
			this.GroupBox1.Controls.Add(this.txtTemplateName);
			this.GroupBox1.Controls.Add(this.txtTemplateDesc);
			this.GroupBox1.Controls.Add(this.chkCustomTemplate);
			this.GroupBox1.Controls.Add(this.lblTemplateName);
			this.GroupBox1.Controls.Add(this.lblTemplateDesc);
			this.GroupBox1.Location = new System.Drawing.Point(8, 8);
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Size = new System.Drawing.Size(296, 144);
			this.GroupBox1.TabIndex = 7;
			this.GroupBox1.TabStop = false;
			//
			//chkCustomTemplate
			//
			this.chkCustomTemplate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCustomTemplate.Location = new System.Drawing.Point(16, 104);
			this.chkCustomTemplate.Name = "chkCustomTemplate";
			this.chkCustomTemplate.Size = new System.Drawing.Size(268, 22);
			this.chkCustomTemplate.TabIndex = 2;
			//
			//btnOK
			//
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(368, 176);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 24);
			this.btnOK.TabIndex = 3;
			//
			//btnCancel
			//
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(488, 176);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 24);
			this.btnCancel.TabIndex = 4;
			//
			//frmTemplates
			//
			this.AcceptButton = this.btnOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(607, 216);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.GroupBox1);
			this.Controls.Add(this.lvwTemplates);
			this.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmTemplates";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.GroupBox1.ResumeLayout(false);
			this.GroupBox1.PerformLayout();
			this.ResumeLayout(false);


		}

		#endregion

		#region Private Members
		private EDUIWorkflowInterfaces.IPanel m_Panel;
		private EDUIWorkflowInterfaces.IPanelTemplate m_PanelTemplate;
		private EDUIWorkflowInterfaces.IPanelAccountWorkflow m_WorkFlow;
		/// <summary>
		/// Stays false until a save returns a positive id; frmTemplates_Load resets it each time
		/// the form loads.
		/// </summary>
		private bool m_TemplateAdded;
		#endregion

		#region Public Properties
		/// <summary>
		/// Callers check this after ShowDialog to learn whether a template was actually stored.
		/// </summary>
		public bool TemplateAdded
		{
			get
			{
				return m_TemplateAdded;
			}
		}

		/// <summary>
		/// After a successful save this is the instance fetched from the workflow's refreshed
		/// collection, not the object built in btnOK_Click.
		/// </summary>
		public EDUIWorkflowInterfaces.IPanelTemplate PanelTemplate
		{
			get
			{
				return m_PanelTemplate;
			}
		}
		#endregion

		#region Private Methods
		//Set the captions of the controls
		//to the correct language
		private void SetCaptionText()
		{
			this.lblTemplateName.Text = EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_NAME");
			this.lblTemplateDesc.Text = EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_DESC");
			this.btnOK.Text = EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_OK");
			this.btnCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_CANCEL");
			this.Text = EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_ADDNEW");
			// In panel mode the default "add new" title is replaced with a different resource
			// string.
			if ((m_Panel != null))
			{
				this.Text = EDUIRes.ResourceStrings.LoadString("FRMADDTEMPLATE_ADDNEW");
			}
			this.chkCustomTemplate.Text = EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_SET");
		}
		#endregion


		#region Private Event Handlers


		//On form load load the templates that the system has
		private void frmTemplates_Load(System.Object sender, System.EventArgs e)
		{
			//Set the titles of all the text.
			SetCaptionText();

			//Set the list view control to details mode
			lvwTemplates.View = System.Windows.Forms.View.Details;
			lvwTemplates.GridLines = true;

			//Columns for the list view - templatename and template description
			lvwTemplates.Columns.Add(EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_TEMPNAME"), 150, System.Windows.Forms.HorizontalAlignment.Left);
			lvwTemplates.Columns.Add(EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_DESCTEMP"), 100, System.Windows.Forms.HorizontalAlignment.Left);

			EDUIWorkflowInterfaces.IPanelTemplate oTemp;
			int itmIdx;
			//Find the templates in the db and show them in the list control
            PanelDefinition.IPanelDefinitions oPanelDefs = m_WorkFlow.PanelDefinitions;
			EDUIWorkflowInterfaces.IPanelTemplates oTemplates = m_WorkFlow.PanelTemplates;

			// -1 means no type filter; it stays -1 only when both m_Panel and m_PanelTemplate are
			// null, and then every template passes the test below.
			int panelTypeID = -1;
			if ((this.m_Panel != null))
			{
				panelTypeID = this.m_Panel.Type.ID;
			}
			else if ((m_PanelTemplate != null))
			{
				panelTypeID = this.m_PanelTemplate.PanelTypeID;
			}
			foreach (EDUIWorkflowInterfaces.IPanelTemplate oTemp_loopVariable in oTemplates)
			{
				oTemp = oTemp_loopVariable;
				// A template is shown when no filter is set or its type matches, e.g. panelTypeID
				// 5 keeps only templates whose PanelTypeID is 5.
				if ((panelTypeID < 0 | oTemp.PanelTypeID == panelTypeID))
				{
                    // The template is listed only if its type id, as a string key, is in the
                    // workflow's PanelDefinitions or, failing that, in PanelDefinitions2; a type
                    // found in neither is skipped.
                    if (oPanelDefs.Contains(oTemp.PanelTypeID.ToString()))
					{
						// Items.Add returns the new item, IndexOf gives its position, and the
						// description sub-item then fills the second column.
						itmIdx = lvwTemplates.Items.IndexOf(lvwTemplates.Items.Add(oTemp.Name));
						lvwTemplates.Items[itmIdx].SubItems.Add(oTemp.Description);
					}
					else //Intializing control with PDO data as well.
                        if (__UIWorkFlow.__UIWorkFlow.Instance.PanelDefinitions2.Contains(oTemp.PanelTypeID.ToString()))
					{
						itmIdx = lvwTemplates.Items.IndexOf(lvwTemplates.Items.Add(oTemp.Name));
						lvwTemplates.Items[itmIdx].SubItems.Add(oTemp.Description);
					}
				}
			}

			// Both columns are reset to half the list width, overriding the 150 and 100 set above;
			// with the designer width 283, 283/2.0 = 141.5 rounds to 142.
			lvwTemplates.Columns[0].Width = (int) Math.Round(lvwTemplates.Width/2.0);
			lvwTemplates.Columns[1].Width = (int) Math.Round(lvwTemplates.Width/2.0);
			// Clears any earlier result so a reused dialog does not report a stale save.
			m_TemplateAdded = false;
			chkCustomTemplate.Checked = false;
		}

		//OK button is clicked - check that we've got
		//somehow to name the template with
		private void btnOK_Click(System.Object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			// Rejects an empty name (length below 1) and one made only of spaces (trimmed text
			// equal to ""), then returns and leaves the dialog open.
			if (Strings.Len(txtTemplateName.Text) < 1 | Operators.CompareString(Strings.Trim(txtTemplateName.Text), "", false) == 0)
			{
				Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_REQ"), MsgBoxStyle.Information, EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_ADDPAN"));
				return;
			}

			int nPanelNum;
			// Panel mode: a PDO2 panel builds the template from PanelDetails2.Descendents, and any
			// other panel builds it from PanelDetails.Properties.
			if ((m_Panel != null))
			{
				//Add the template to the database with the new template in it
                if (__UIWorkFlow.__UIWorkFlow.Instance.IsPDO2(this.m_Panel))
                {
                    this.m_PanelTemplate = new __UIWorkFlow.CPanelTemplate(this.m_Panel.PanelDetails2.Descendents);
                }
                else 
                {
                    //Add the template to the database with the new template in it
                    this.m_PanelTemplate = new __UIWorkFlow.CPanelTemplate(this.m_Panel.PanelDetails.Properties);
                }
			    // This branch stores the name as typed, while the template branch trims it.
			    this.m_PanelTemplate.Name = txtTemplateName.Text;
				m_PanelTemplate.Description = txtTemplateDesc.Text;
				m_PanelTemplate.PanelTypeID = m_Panel.Type.ID;
				// Ties the template to this panel and its type; the template branch sets PanelID
				// to 0 instead.
				m_PanelTemplate.PanelID = m_Panel.ID;
				m_PanelTemplate.IsCustom = chkCustomTemplate.Checked;

				nPanelNum = m_WorkFlow.AddPanelTemplate(m_PanelTemplate);
			}
			else
			{
				//Template must be propegated to all panels
				m_PanelTemplate.Name = Strings.Trim(txtTemplateName.Text);
				// Template mode relies on m_PanelTemplate having been supplied by the template
				// constructor.
				m_PanelTemplate.Description = txtTemplateDesc.Text;
				m_PanelTemplate.PanelID = 0;
				m_PanelTemplate.IsCustom = chkCustomTemplate.Checked;
				nPanelNum = m_WorkFlow.AddPanelTemplate(m_PanelTemplate);
			}

			// AddPanelTemplate's return value counts as the new id only when it is positive; zero
			// or less shows the save-failed message, keeps the dialog open and leaves
			// TemplateAdded false.
			if (nPanelNum > 0)
			{
				m_PanelTemplate.ID = nPanelNum;
				//Set the new panel and the db refreshed
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
				m_WorkFlow.RefreshPanelTemplates();
				// Replaces the local object with the stored copy, looked up by the new id as a
				// string key in the refreshed collection.
				this.m_PanelTemplate = m_WorkFlow.PanelTemplates[nPanelNum.ToString()];
				m_TemplateAdded = true;
			}
			else
			{
				//Tell user that save didnt work
				Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_SAVEFLD"), MsgBoxStyle.OkOnly, null);
			}

			Cursor.Current = Cursors.Default;
		}

		private void btnCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// The designer already gives this button DialogResult.Cancel, so the explicit
			// assignment gives the same result.
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}
		#endregion
	}




}
