/*
 * A dialog that adds a new account folder or edits an existing one through the panel workflow. The
 * constructor's id picks the mode, with -1 meaning add. On load it caps the input lengths, sets
 * localized captions and, in edit mode, fills the text boxes from the matching folder in the
 * workflow's folder list. OK trims and checks the name, then calls AddAccountFolder or
 * ChangeAccountFolder. On success the saved folder is exposed through AddedFolder and the form
 * closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.VisualBasic;
using EDUIRes;
using EDUIWorkflowInterfaces;
using __UIWorkFlow;


namespace EDUI
{
    /// <summary>
    /// Class Description: Form used to create a folder
    /// </summary>
    public class FolderManager : Form
    {
        __UIError.CError cError = new __UIError.CError();
        private IPanelAccountWorkflow m_Workflow;
        private IAccountFolders m_Folders;

        private IAccountFolder m_Folder;
        /// <summary>
        /// Holds -1 in add mode, or the id of the folder being edited. After a successful add it
        /// holds the new folder's id, which is also what lets the OK handler close the form.
        /// </summary>
        private int m_PassedID;

        private IContainer components;
        internal ToolStripButton tsbAdd;
        internal Button cmdOK;
        internal Button cmdCancel;
        internal Button cmdHelp;
        internal Label Label1;
        internal Label Label2;
        internal TextBox txtFolderName;
        internal TextBox txtFolderDescription;

        public FolderManager(IPanelAccountWorkflow workflow, int PKID = -1)
        {   
            // Subscribing before InitializeComponent is harmless because Load only fires when the
            // form is first shown, by which time every control exists.
            Load += FolderManager_Load;
            InitializeComponent();
            // Runs after InitializeComponent, so this replaces the Segoe UI font the designer code
            // assigns.
            this.Font = SystemFonts.MessageBoxFont;
            m_Workflow = workflow;
            m_Folders = m_Workflow.Folders;
            m_PassedID = PKID;
        }

        protected IPanelAccountWorkflow Workflow
        {
            get { return m_Workflow; }
        }

        /// <summary>
        /// Stays null when the user cancels or the save fails, so a caller can test it after the
        /// dialog closes to learn whether anything was saved.
        /// </summary>
        public IAccountFolder AddedFolder
        {
            get { return m_Folder; }
            set { m_Folder = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FolderManager));
            Label1 = new Label();
            Label2 = new Label();
            txtFolderName = new TextBox();
            txtFolderDescription = new TextBox();
            tsbAdd = new ToolStripButton();
            cmdOK = new Button();
            cmdCancel = new Button();
            cmdHelp = new Button();
            this.SuspendLayout();
            // 
            // Label1
            // 
            Label1.Location = new Point(12, 15);
            Label1.Name = "Label1";
            Label1.Size = new Size(64, 23);
            Label1.TabIndex = 2;
            // 
            // Label2
            // 
            Label2.Location = new Point(12, 50);
            Label2.Name = "Label2";
            Label2.Size = new Size(88, 23);
            Label2.TabIndex = 3;
            // 
            // txtFolderName
            // 
            txtFolderName.BorderStyle = BorderStyle.FixedSingle;
            txtFolderName.Location = new Point(94, 12);
            txtFolderName.Name = "txtFolderName";
            txtFolderName.Size = new Size(168, 23);
            txtFolderName.TabIndex = 1;
            // 
            // txtFolderDescription
            // 
            txtFolderDescription.BorderStyle = BorderStyle.FixedSingle;
            txtFolderDescription.Location = new Point(94, 49);
            txtFolderDescription.Multiline = true;
            txtFolderDescription.Name = "txtFolderDescription";
            txtFolderDescription.Size = new Size(250, 57);
            txtFolderDescription.TabIndex = 2;
            // 
            // tsbAdd
            // 
            tsbAdd.Image = (Image)resources.GetObject("tsbAdd.Image");
            tsbAdd.ImageTransparentColor = Color.Magenta;
            tsbAdd.Name = "tsbAdd";
            tsbAdd.Size = new Size(66, 28);
            tsbAdd.Text = "OK";
            // 
            // cmdOK
            // 
            cmdOK.Location = new Point(160, 128);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new Size(88, 24);
            cmdOK.TabIndex = 3;
            cmdOK.Text = "OK";
            cmdOK.UseVisualStyleBackColor = true;
            cmdOK.Click += cmdOK_Click_1;
            // 
            // cmdCancel
            // 
            cmdCancel.Location = new Point(256, 128);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new Size(88, 24);
            cmdCancel.TabIndex = 4;
            cmdCancel.Text = "Cancel";
            cmdCancel.UseVisualStyleBackColor = true;
            cmdCancel.Click += cmdCancel_Click_1;
            // 
            // cmdHelp
            // 
            cmdHelp.Image = EDUI.Properties.Resources.Help;
            cmdHelp.Location = new Point(8, 128);
            cmdHelp.Name = "cmdHelp";
            cmdHelp.Size = new Size(32, 24);
            cmdHelp.TabIndex = 5;
            cmdHelp.Tag = "EDUI\\FolderSummary.htm";
            cmdHelp.UseVisualStyleBackColor = true;
            cmdHelp.Click += cmdHelp_Click;
            // 
            // FolderManager
            // 
            this.AutoScaleDimensions = new SizeF(7f, 15f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(354, 161);
            this.Controls.Add(cmdHelp);
            this.Controls.Add(cmdCancel);
            this.Controls.Add(cmdOK);
            this.Controls.Add(txtFolderDescription);
            this.Controls.Add(txtFolderName);
            this.Controls.Add(Label2);
            this.Controls.Add(Label1);
            this.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FolderManager";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void EditExistingFolder()
        {
            IAccountFolder newFolder = null;
            newFolder = new CAccountFolder();

            // Check they do not try and leave empty.
            if (string.IsNullOrEmpty(Strings.Trim(txtFolderName.Text)))
            {
                MessageBox.Show(ResourceStrings.LoadString("FRMFOLDMANAG_EDITFOL"), ResourceStrings.LoadString("FRMFOLDMANAG_FOLED"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The edit sends a fresh folder object that carries the passed id with the trimmed
            // text, rather than changing the object held in m_Folders.
            newFolder.ID = m_PassedID;
            newFolder.Name = Strings.Trim(txtFolderName.Text);
            newFolder.Description = Strings.Trim(txtFolderDescription.Text);

            // When the workflow reports failure the form stays open with its text intact, so the
            // user can correct it and press OK again.
            if (Workflow.ChangeAccountFolder(newFolder))
            {
                this.AddedFolder = newFolder;
                this.Close();
            }
            else
            {
                MessageBox.Show(ResourceStrings.LoadString("FRMFOLDMANAG_FOLDED"));
            }
        }

        private void FolderManager_Load(object sender, EventArgs e)
        {
            IAccountFolder folder = null;
            // Set max size of labels
            txtFolderDescription.MaxLength = 200;
            txtFolderName.MaxLength = 50;

            SetCaptionText(); // Set UI text.

            // If EDIT MODE then set the fields else ADD
            if (m_PassedID != -1)
            {
                folder = GetFolderFromFolders(m_PassedID);
                txtFolderName.Text = Strings.Trim(folder.Name);
                txtFolderDescription.Text = Strings.Trim(folder.Description);
                // Edit mode switches the help topic away from the one set in InitializeComponent.
                cmdHelp.Tag = "UI_Edit_Folder.htm";
            }
        }

        private void SetCaptionText()
        {
            cmdOK.Text = ResourceStrings.LoadString("FRMFOLDMANAG_OK");
            cmdCancel.Text = ResourceStrings.LoadString("FRMFOLDMANAG_CANC");
            Label1.Text = ResourceStrings.LoadString("FRMFOLDMANAG_NAME");
            Label2.Text = ResourceStrings.LoadString("FRMFOLDMANAG_DES");
            Text = ResourceStrings.LoadString("FRMFOLDMANAG_FOLDMAN");
        }

        /// <summary>
        /// Returns null when no folder in m_Folders has this id.
        /// </summary>
        private IAccountFolder GetFolderFromFolders(int PKID)
        {
            IAccountFolder folder = null;

            folder = new CAccountFolder();

            // Scans the list in order and returns the first folder whose ID matches; the object
            // created just above is only overwritten.
            foreach (IAccountFolder pFolder in m_Folders)
            {
                folder = pFolder;
                if (folder.ID == PKID)
                {
                    return folder;
                }
            }

            return null;

        }
        public void ShowHTMLHelp(Control Control, string HelpID)
        {
            try
            {
                EDUIHelp.HelpManager managedHelp = new EDUIHelp.HelpManager();

                // Opens the HelpID topic in the help file named by HelpManager.UIFileName. Any
                // exception is shown in an error dialog instead of propagating to the click
                // handler.
                Help.ShowHelp(Control, managedHelp.UIFileName, HelpID);

            }
            catch (Exception ex)
            {
                __UIError.CError ocError = new __UIError.CError();
                ocError.DisplayMessageOnly(ex, ErrorStatus.REVALIDATE, ErrorSkip.ShowError, DisplayButtons.OKOnly | DisplayButtons.Help | DisplayButtons.Email, MessageBoxType.Error, DefaultButton.OKButtonDefault, MessageAlignment.MIDDLE);
            }
        }

        #region Events

        private void cmdOK_Click_1(object sender, EventArgs e)
        {
            IAccountFolder newFolder = null;
            try
            {
                newFolder = new CAccountFolder();

                // Edit mode or Add mode?
                if (m_PassedID != -1)
                {
                    // Edit mode hands over fully, including its own validation and closing, and
                    // the return skips the close check at the end of this method.
                    EditExistingFolder();
                    return;
                }

                // Check they do not try and leave empty.
                if (string.IsNullOrEmpty(Strings.Trim(txtFolderName.Text)))
                {
                    MessageBox.Show(ResourceStrings.LoadString("FRMFOLDMANAG_BLNK"), ResourceStrings.LoadString("FRMFOLDMANAG_DATAFLD"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                newFolder.Name = Strings.Trim(txtFolderName.Text);
                newFolder.Description = Strings.Trim(txtFolderDescription.Text);
                // The returned id doubles as the success flag. For example, a return of 12 sets ID
                // 12, fills AddedFolder and lets the form close. A return of 0 or less is reset to
                // -1, which keeps the form in add mode and open.
                m_PassedID = Workflow.AddAccountFolder(newFolder);

                // Pass back via property
                if (m_PassedID > 0)
                {
                    newFolder.ID = m_PassedID;
                    AddedFolder = newFolder;
                }
                else
                {
                    m_PassedID = -1;
                    MessageBox.Show(ResourceStrings.LoadString("FRMFOLDMANAG_FOLDCRT"));
                }
              }
            catch (Exception ex)
            {
                // The exception is logged rather than rethrown, and the check below still runs, so
                // the form closes only if a positive id was already stored.
                cError.AddErrorToEventLog("NOT", "", ex, ErrorStatus.CLOSEUIIMMEDIATELY, ErrorSkip.ContinueOperation, DisplayButtons.OKOnly, MessageBoxType.Critical, DefaultButton.OKButtonDefault, MessageAlignment.LEFT);
            }
            

            // Reached only in add mode. The empty-name return skips this check, so the form closes
            // only after a positive id from AddAccountFolder.
            if (m_PassedID > 0) { this.Close(); }
        }

        private void cmdCancel_Click_1(object sender, EventArgs e)
        {
            this.Close();
        }

        private void cmdHelp_Click(object sender, EventArgs e)
        {
            // The Tag holds the help topic path, set in InitializeComponent and replaced in edit
            // mode during Load.
            ShowHTMLHelp(this, cmdHelp.Tag.ToString());
        }

        #endregion

    }

}
