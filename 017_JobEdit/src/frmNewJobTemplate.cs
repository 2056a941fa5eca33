/*
 * A modal dialog that collects a name and description for a new job template, writes them into the
 * template object the caller passes in, and registers that template through the workflow. The
 * constructor stores the template and workflow and resets the template's ID to 0. Loading the form
 * fills the labels, buttons and title from resource strings. OK trims the name and rejects a blank
 * one. Otherwise it adds the template, copies the returned ID, name and description into public
 * properties, and closes with DialogResult.OK. Errors raised in OK are logged, not rethrown.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace JobEdit
{
    public class frmNewJobTemplate : Form
    {
        private IContainer components;
        private Label _Label1;
        private Button _cmdCancel;
        private TextBox _txtJobTemplates;
        private Button _cmdOK;
        private TextBox _txtJobDescription;
        private Label _Label2;
        protected IPanelAccountWorkflow m_Workflow;
        protected IJobTemplate m_CurrentTemplate;
        protected __UIError.CError m_cObjError;
        protected int m_TemplateID;
        protected string m_TemplateName;
        protected string m_TemplateDescription;

        /// <summary>
        /// The template is taken by ref but only read. m_CurrentTemplate must be assigned before
        /// the ID reset, because CurrentTemplate reads that field; a null template throws at the
        /// reset.
        /// </summary>
        public frmNewJobTemplate(IPanelAccountWorkflow wf, ref IJobTemplate template) : base()
        {
            this.Load += this.frmNewJobTemplate_Load;
            this.m_cObjError = new __UIError.CError();
            // InitializeComponent assigns the buttons through the cmdOK and cmdCancel property
            // setters, which is where their Click handlers get attached.
            this.InitializeComponent();
            this.m_CurrentTemplate = template;
            this.CurrentTemplate.ID = 0;
            this.m_Workflow = wf;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        internal virtual Label Label1
        {
            get
            {
                return this._Label1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label1 = value;
            }
        }

        internal virtual Button cmdCancel
        {
            get
            {
                return this._cmdCancel;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // A new delegate for the same instance and method compares equal to the stored
                // one, so the -= removes the earlier subscription. Swapping buttons therefore
                // never leaves a handler on the old button or attaches it twice.
                EventHandler handler = new EventHandler(cmdCancel_Click);
                var button = this._cmdCancel;
                if (button != null)
                    button.Click -= handler;
                this._cmdCancel = value;
                button = this._cmdCancel;
                if (button != null)
                    button.Click += handler;
            }
        }

        internal virtual TextBox txtJobTemplates
        {
            get
            {
                return this._txtJobTemplates;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtJobTemplates = value;
            }
        }

        internal virtual Button cmdOK
        {
            get
            {
                return this._cmdOK;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(cmdOK_Click);
                var button = this._cmdOK;
                if (button != null)
                    button.Click -= handler;
                this._cmdOK = value;
                button = this._cmdOK;
                if (button != null)
                    button.Click += handler;
            }
        }

        internal virtual TextBox txtJobDescription
        {
            get
            {
                return this._txtJobDescription;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtJobDescription = value;
            }
        }

        internal virtual Label Label2
        {
            get
            {
                return this._Label2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label2 = value;
            }
        }

        /// <summary>
        /// AcceptButton makes Enter run cmdOK_Click. CancelButton, together with
        /// cmdCancel.DialogResult = Cancel, makes Escape close the dialog as cancelled.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.Label1 = new Label();
            this.cmdCancel = new Button();
            this.txtJobTemplates = new TextBox();
            this.cmdOK = new Button();
            this.txtJobDescription = new TextBox();
            this.Label2 = new Label();
            base.SuspendLayout();
            this.Label1.Anchor = AnchorStyles.Left;
            this.Label1.Location = new Point(13, 14);
            this.Label1.Name = "Label1";
            this.Label1.Size = new Size(139, 23);
            this.Label1.TabIndex = 0;
            this.cmdCancel.Anchor = AnchorStyles.Left;
            this.cmdCancel.DialogResult = DialogResult.Cancel;
            this.cmdCancel.Location = new Point(296, 88);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new Size(88, 24);
            this.cmdCancel.TabIndex = 4;
            this.txtJobTemplates.Anchor = AnchorStyles.Left;
            this.txtJobTemplates.Location = new Point(160, 14);
            this.txtJobTemplates.Name = "txtJobTemplates";
            this.txtJobTemplates.Size = new Size(0xe0, 0x15);
            this.txtJobTemplates.TabIndex = 1;
            this.cmdOK.Anchor = AnchorStyles.Left;
            this.cmdOK.Location = new Point(200, 88);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new Size(88, 24);
            this.cmdOK.TabIndex = 3;
            this.txtJobDescription.Anchor = AnchorStyles.Left;
            this.txtJobDescription.Location = new Point(160, 0x30);
            this.txtJobDescription.Name = "txtJobDescription";
            this.txtJobDescription.Size = new Size(0xe0, 0x15);
            this.txtJobDescription.TabIndex = 2;
            this.Label2.Anchor = AnchorStyles.Left;
            this.Label2.Location = new Point(13, 0x30);
            this.Label2.Name = "Label2";
            this.Label2.Size = new Size(0x90, 0x18);
            this.Label2.TabIndex = 5;
            this.AcceptButton = this.cmdOK;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.CancelButton = this.cmdCancel;
            base.ClientSize = new Size(0x188, 0x76);
            base.Controls.Add(this.Label2);
            base.Controls.Add(this.txtJobDescription);
            base.Controls.Add(this.txtJobTemplates);
            base.Controls.Add(this.cmdOK);
            base.Controls.Add(this.cmdCancel);
            base.Controls.Add(this.Label1);
            base.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmNewJobTemplate";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        protected IJobTemplate CurrentTemplate
        {
            get
            {
                return this.m_CurrentTemplate;
            }
        }

        protected IPanelAccountWorkflow Workflow
        {
            get
            {
                return this.m_Workflow;
            }
        }

        public string TemplateDescription
        {
            get
            {
                return this.m_TemplateDescription;
            }
            set
            {
                this.m_TemplateDescription = value;
            }
        }

        public string TemplateName
        {
            get
            {
                return this.m_TemplateName;
            }
            set
            {
                this.m_TemplateName = value;
            }
        }

        /// <summary>
        /// Holds the ID returned by AddJobTemplate after a successful OK. Otherwise it keeps
        /// whatever value it had, 0 unless the caller set one.
        /// </summary>
        public int TemplateID
        {
            get
            {
                return this.m_TemplateID;
            }
            set
            {
                this.m_TemplateID = value;
            }
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
          try
          {
            string blank = "";
            // Only an empty or whitespace-only name is rejected. For example, "  Sales " is stored
            // as "Sales", while the description is stored untrimmed.
            if (!(Strings.Trim(this.txtJobTemplates.Text) == blank))
            {
              this.CurrentTemplate.Name = Strings.Trim(this.txtJobTemplates.Text);
              this.CurrentTemplate.Description = this.txtJobDescription.Text;
              this.CurrentTemplate.PanelTypeID = this.CurrentTemplate.PanelTypeID;
              // The workflow object must also implement IWFJobTemplate. If the cast or the add
              // throws, the catch below logs it and the dialog stays open with no DialogResult
              // set.
              this.TemplateID = ((IWFJobTemplate) this.m_Workflow).AddJobTemplate(this.CurrentTemplate);
              // The public properties are read back from the template after the add, so the caller
              // can read them once ShowDialog returns OK.
              this.TemplateDescription = this.CurrentTemplate.Description;
              this.TemplateName = this.CurrentTemplate.Name;
              this.DialogResult = DialogResult.OK;
              this.Close();
            }
            else
            {
              MessageBox.Show(EDUIRes.ResourceStrings.LoadString("FRMJOBTEMPLATE_NAMBLNK"), EDUIRes.ResourceStrings.LoadString("FRMJOBTEMPLATE_JOBTEMP"), MessageBoxButtons.OK);
            }
          }
          catch (Exception ex)
          {
            ProjectData.SetProjectError(ex);
            Exception exc = ex;
            // The error is reported through the error object using the failing method's declaring
            // type name and the exception message. The SetProjectError and ClearProjectError pair
            // around it records the exception for Visual Basic's Err object and then resets it.
            this.m_cObjError.AddErrorToEventLog(exc.TargetSite.ReflectedType.FullName, exc.Message, exc, ErrorStatus.CoreError, ErrorSkip.SkipFunctionCall, DisplayButtons.OK, MessageBoxType.Information, DefaultButton.Button1, MessageAlignment.Center);
            ProjectData.ClearProjectError();
          }
        }

        /// <summary>
        /// Cancelling leaves the template untouched apart from the ID reset done in the
        /// constructor.
        /// </summary>
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void frmNewJobTemplate_Load(object sender, EventArgs e)
        {
            this.SetCaptionText();
        }

        /// <summary>
        /// Runs on each Load, so the captions always come from the current resource strings. The
        /// window title uses the same key as the caption of the blank-name message box.
        /// </summary>
        private void SetCaptionText()
        {
            this.Label1.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBTEMPLATE_NAME");
            this.cmdCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBTEMPLATE_CANCEL");
            this.cmdOK.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBTEMPLATE_OK");
            this.Label2.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBTEMPLATE_DESC");
            this.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBTEMPLATE_JOBTEMP");
        }
    }
}
