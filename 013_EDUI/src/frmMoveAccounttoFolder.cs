/*
 * A dialog that assigns a set of panel accounts to an account folder picked from a drop-down list.
 * On load it lists the accounts passed to the constructor, fills the folder list from the global
 * workflow, then replaces the captions with resource strings. Assign checks that at least one
 * account is listed and a folder is selected. It then either reads account rows from the data
 * source object and moves each account that a search finds, or walks the passed accounts and saves
 * each one whose folder differs through the workflow. Cancel sets a flag that the assign loop
 * checks, and closing raises RefreshAccountSummary to any listeners.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace EDUI
{
    public class frmMoveAccounttoFolder : Form
    {
#region  class variables

        /// <summary>
        /// Accounts supplied by the caller; both the display list and the assign loop enumerate
        /// them and cast each item to CPanelAccount.
        /// </summary>
        private EDUIWorkflowInterfaces.IPanelAccounts m_Accounts;                 //Account Objects

        /// <summary>
        /// Captured from the global workflow when the form is created, whereas the Workflow
        /// property reads the global again on every access.
        /// </summary>
        private EDUIWorkflowInterfaces.IPanelAccountWorkflow m_Workflow = EDUI.modMain.gbl_Workflow;
        /// <summary>
        /// Holds a panel-details object only for the length of one MoveAccountToFolder call; it is
        /// released before a new one is created and again after the account is saved.
        /// </summary>
        private PanelDefinition.IPanelInstance m_PanelDetails;
        private GetDataFromExcel m_DataSourceObj = null;
        /// <summary>
        /// Set by Cancel and checked inside the assign loop. Because that loop calls
        /// Application.DoEvents, a Cancel click can run while the loop is in progress. The loop
        /// resets the flag to false when it uses it.
        /// </summary>
        private bool m_CancelAssign = false;

#endregion

#region  controls

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.CheckBox chkMoveAccounts;
        internal System.Windows.Forms.TextBox txtNewAccntFile;
        internal System.Windows.Forms.GroupBox grpFolder;
        internal System.Windows.Forms.ComboBox cboFolder;
        internal System.Windows.Forms.Label lblSelectFolder;
        internal System.Windows.Forms.GroupBox GroupBox2;
        internal System.Windows.Forms.ListBox lstAccountNos;
        internal System.Windows.Forms.Label lblAccount;
        internal System.Windows.Forms.ToolTip ToolTip1;
        internal System.Windows.Forms.Button cmdClose;
        internal System.Windows.Forms.Button cmdMoveAccounts;

#endregion

        /// <summary>
        /// Listeners receive the sender and an event name string; the Closing handler passes
        /// "RefreshAccountSummary".
        /// </summary>
        public delegate void RefreshAccountSummaryEventHandler(System.Object sender, string strEvent);
        public event RefreshAccountSummaryEventHandler RefreshAccountSummary;

        //Constructor Function
        public frmMoveAccounttoFolder(EDUIWorkflowInterfaces.IPanelAccounts oPanelAccounts)
        {
            // Handlers are attached before InitializeComponent; the Load handler fills the lists
            // and then sets the captions.
            Activated += new EventHandler(frmMoveAccounttoFolder_Activated);
            Closing += new CancelEventHandler(frmMoveAccounttoFolder_Closing);
            Load += new EventHandler(frmChangePanelType_Load);
            m_Accounts = oPanelAccounts;
            InitializeComponent();
        }

        /// <summary>
        /// Returns the current global workflow, so a replaced global is seen here but not through
        /// m_Workflow.
        /// </summary>
        protected EDUIWorkflowInterfaces.IPanelAccountWorkflow Workflow
        {
            get
            {
                return EDUI.modMain.gbl_Workflow;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The designer captions are overwritten by SetCaptionText on Load. The file checkbox and
        /// the file text box start hidden, and the Cancel button has both a Click and a MouseDown
        /// handler.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmdClose = new System.Windows.Forms.Button();
            this.cmdMoveAccounts = new System.Windows.Forms.Button();
            this.chkMoveAccounts = new System.Windows.Forms.CheckBox();
            this.txtNewAccntFile = new System.Windows.Forms.TextBox();
            this.grpFolder = new System.Windows.Forms.GroupBox();
            this.cboFolder = new System.Windows.Forms.ComboBox();
            this.lblSelectFolder = new System.Windows.Forms.Label();
            this.GroupBox2 = new System.Windows.Forms.GroupBox();
            this.lstAccountNos = new System.Windows.Forms.ListBox();
            this.lblAccount = new System.Windows.Forms.Label();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.grpFolder.SuspendLayout();
            this.GroupBox2.SuspendLayout();
            this.SuspendLayout();
            //
            // cmdClose
            //
            this.cmdClose.Location = new System.Drawing.Point(295, 212);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(84, 29);
            this.cmdClose.TabIndex = 3;
            this.cmdClose.Text = "Cancel";
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            this.cmdClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmdClose_MouseDown);
            //
            // cmdMoveAccounts
            //
            this.cmdMoveAccounts.Location = new System.Drawing.Point(199, 212);
            this.cmdMoveAccounts.Name = "cmdMoveAccounts";
            this.cmdMoveAccounts.Size = new System.Drawing.Size(90, 29);
            this.cmdMoveAccounts.TabIndex = 2;
            this.cmdMoveAccounts.Text = "Assign";
            this.cmdMoveAccounts.Click += new System.EventHandler(this.cmdChange_Click);
            //
            // chkMoveAccounts
            //
            this.chkMoveAccounts.AutoSize = true;
            this.chkMoveAccounts.Location = new System.Drawing.Point(20, 89);
            this.chkMoveAccounts.Name = "chkMoveAccounts";
            this.chkMoveAccounts.Size = new System.Drawing.Size(247, 24);
            this.chkMoveAccounts.TabIndex = 28;
            this.chkMoveAccounts.Text = "Assign Accounts specified in file ";
            this.chkMoveAccounts.UseVisualStyleBackColor = true;
            this.chkMoveAccounts.Visible = false;
            this.chkMoveAccounts.CheckedChanged += new System.EventHandler(this.chkMoveAccounts_CheckedChanged);
            //
            // txtNewAccntFile
            //
            this.txtNewAccntFile.BackColor = System.Drawing.SystemColors.Control;
            this.txtNewAccntFile.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtNewAccntFile.Location = new System.Drawing.Point(11, 192);
            this.txtNewAccntFile.Multiline = true;
            this.txtNewAccntFile.Name = "txtNewAccntFile";
            this.txtNewAccntFile.Size = new System.Drawing.Size(75, 21);
            this.txtNewAccntFile.TabIndex = 30;
            this.txtNewAccntFile.Visible = false;
            //
            // grpFolder
            //
            this.grpFolder.Controls.Add(this.cboFolder);
            this.grpFolder.Controls.Add(this.lblSelectFolder);
            this.grpFolder.Location = new System.Drawing.Point(11, 124);
            this.grpFolder.Name = "grpFolder";
            this.grpFolder.Size = new System.Drawing.Size(368, 59);
            this.grpFolder.TabIndex = 31;
            this.grpFolder.TabStop = false;
            this.grpFolder.Text = "Folder";
            //
            // cboFolder
            //
            this.cboFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFolder.Location = new System.Drawing.Point(144, 24);
            this.cboFolder.Name = "cboFolder";
            this.cboFolder.Size = new System.Drawing.Size(185, 28);
            this.cboFolder.TabIndex = 30;
            //
            // lblSelectFolder
            //
            this.lblSelectFolder.AutoSize = true;
            this.lblSelectFolder.Location = new System.Drawing.Point(16, 24);
            this.lblSelectFolder.Name = "lblSelectFolder";
            this.lblSelectFolder.Size = new System.Drawing.Size(118, 20);
            this.lblSelectFolder.TabIndex = 31;
            this.lblSelectFolder.Text = "Select the folder";
            //
            // GroupBox2
            //
            this.GroupBox2.Controls.Add(this.lstAccountNos);
            this.GroupBox2.Controls.Add(this.lblAccount);
            this.GroupBox2.Controls.Add(this.chkMoveAccounts);
            this.GroupBox2.Location = new System.Drawing.Point(11, 5);
            this.GroupBox2.Name = "GroupBox2";
            this.GroupBox2.Size = new System.Drawing.Size(368, 111);
            this.GroupBox2.TabIndex = 32;
            this.GroupBox2.TabStop = false;
            this.GroupBox2.Text = "Assign Accounts";
            //
            // lstAccountNos
            //
            this.lstAccountNos.FormattingEnabled = true;
            this.lstAccountNos.ItemHeight = 20;
            this.lstAccountNos.Location = new System.Drawing.Point(169, 19);
            this.lstAccountNos.Name = "lstAccountNos";
            this.lstAccountNos.ScrollAlwaysVisible = true;
            this.lstAccountNos.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lstAccountNos.Size = new System.Drawing.Size(184, 64);
            this.lstAccountNos.TabIndex = 33;
            //
            // lblAccount
            //
            this.lblAccount.AutoSize = true;
            this.lblAccount.Location = new System.Drawing.Point(16, 28);
            this.lblAccount.Name = "lblAccount";
            this.lblAccount.Size = new System.Drawing.Size(147, 20);
            this.lblAccount.TabIndex = 32;
            this.lblAccount.Text = "Selected Account(s) :";
            //
            // frmMoveAccounttoFolder
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(395, 264);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.cmdMoveAccounts);
            this.Controls.Add(this.GroupBox2);
            this.Controls.Add(this.txtNewAccntFile);
            this.Controls.Add(this.grpFolder);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMoveAccounttoFolder";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Assign Account(s) to Folder";
            this.grpFolder.ResumeLayout(false);
            this.grpFolder.PerformLayout();
            this.GroupBox2.ResumeLayout(false);
            this.GroupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        //Form Load Function
        private void frmChangePanelType_Load(object sender, EventArgs e)
        {
            // Captions are set last, so the resource strings replace the designer text after the
            // lists are filled.
            LoadSelectedAccounts();
            LoadFolders();
            SetCaptionText();
        }

        /// <summary>
        /// Loads each caption by its resource key; the designer text is only seen if this is not
        /// reached.
        /// </summary>
        private void SetCaptionText()
        {
            this.Text = EDUIRes.ResourceStrings.LoadString("ASSIGN_ACCOUNTSTOFOLDER_FRMTITLE");
            cmdClose.Text = EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_CLOSE");
            cmdMoveAccounts.Text = EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_BTNASSIGN");
            lblSelectFolder.Text = EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_BTNSELECTFOLDER");
            grpFolder.Text = EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_GRPFOLDER");
            lblAccount.Text = EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_LBLSELECTEDACNTS");
            GroupBox2.Text = EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_ASSIGNACCOUNTS");

        }
        //Get all the available acount folders
        private void LoadFolders()
        {
            // Cleared first so that a repeated call does not add the folders twice.
            cboFolder.Items.Clear();
            if (Workflow.Folders.Count > 0)
            {
                //Fill Combobox with the available folders
                foreach (EDUIWorkflowInterfaces.IAccountFolder oFolder in Workflow.Folders)
                    cboFolder.Items.Add(oFolder);
            }
            // The combo box shows each folder's Name property, while SelectedItem stays the folder
            // object that later code casts to CAccountFolder. The box is enabled only when at
            // least one folder was added.
            cboFolder.DisplayMember = "Name";
            if (cboFolder.Items.Count > 0)
                cboFolder.Enabled = true;
            else
                cboFolder.Enabled = false;
        }

        /// <summary>
        /// Sets the selected folder on the account object. Only when the account's panel has no
        /// details does it create details for the panel type ID, attach them, save the account with
        /// ChangeAccount, release the details and return true. Otherwise the folder is changed on
        /// the object but not saved, and the method returns false.
        /// </summary>
        private bool MoveAccountToFolder(__UIWorkFlow.CPanelAccount objAcnt)
        {
            __UIWorkFlow.CAccountFolder oSelectedFolder;
            oSelectedFolder = (__UIWorkFlow.CAccountFolder)cboFolder.SelectedItem;
            objAcnt.Folder = oSelectedFolder;

            if (objAcnt.Panel.PanelDetails == null && objAcnt !=null)
            {
                if(m_PanelDetails!= null)
                {
                    // Releases any details left from an earlier call before new ones are created.
                    m_Workflow.ReleasePanelDetails(m_PanelDetails);
                    m_PanelDetails = null;
                }

                m_PanelDetails = m_Workflow.CreatePanelDetails(objAcnt.Panel.Type.ID.ToString());
                objAcnt.Panel.Details = m_PanelDetails;

                m_Workflow.ChangeAccount(objAcnt);
                if (m_PanelDetails != null)
                {
                    m_Workflow.ReleasePanelDetails(m_PanelDetails);
                    m_PanelDetails = null;
                }

                return true;
            }

            return false;
        }
        //Move Screen Validations
        private bool ValidateScreen()
        {
            // The account check comes first, so an empty list reports missing accounts even when
            // no folder is chosen either.
            if (lstAccountNos.Items.Count>0)
            {
                if ((__UIWorkFlow.CAccountFolder)cboFolder.SelectedItem == null)
                {
                    MessageBox.Show(EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_MSGSELECTFOLDER"),
                                EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                return true;

            }
            else
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_MSGSELECTACCOUNTS"), 
                                EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }

        //Move button event
        private void cmdChange_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (ValidateScreen() == true)
                {
                    if (chkMoveAccounts.Checked == true)
                    {
                        // A false result from the file path shows a failure message and returns,
                        // leaving the dialog open.
                        if (!MoveAccountsInFiletoFolder())
                        {
                            MessageBox.Show(EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_MSGFAILEDTOASSIGN"),
                                    EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                                
                        }
                    }
                    else
                    {
                        //Assign accounts to a folder
                        __UIWorkFlow.CAccountFolder oAcntFolder = (__UIWorkFlow.CAccountFolder)cboFolder.SelectedItem;
                        Cursor = Cursors.WaitCursor;
                        foreach (__UIWorkFlow.CPanelAccount Acnt in m_Accounts)
                        {
                            // Pumps pending messages, so a Cancel click can set m_CancelAssign
                            // between accounts.
                            Application.DoEvents();
                            // Skips accounts already in a folder with the same name, compared
                            // without regard to case (for example "Sales" and "SALES" match). A
                            // null folder or a folder ID of -1 counts as no folder, so those
                            // accounts are always assigned.
                            if (Acnt.Folder == null || Acnt.Folder.ID == -1 || Acnt.Folder.Name.ToString().ToUpper() != oAcntFolder.Name.ToString().ToUpper())
                            {
                                // Cancel is checked only for accounts that need a change. Accounts
                                // already saved stay in the new folder, and the flag is cleared
                                // for the next attempt.
                                if (m_CancelAssign == true)
                                {
                                    m_CancelAssign = false;
                                    break;
                                }

                                Acnt.Folder = oAcntFolder;
                                if(Acnt!=null)
                                {
                                    m_Workflow.ChangeAccount(Acnt);
                                    Application.DoEvents();
                                }    
                            }
                        }

                        Cursor = Cursors.Default;
                    }

                    //Close Screen
                    DialogResult = DialogResult.OK;
                    Close();
                }
                
            }
            catch (Exception)
            {
                // An exception from validation or assignment shows a general message and leaves
                // the dialog open.
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_MSGCOULDNOTCOMPLETE"), 
                                    EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

        }

        

        //Check if the account exists in the system
        private bool CheckIfAccountExistsInSystem(string strAccount, string PanelType, ref __UIWorkFlow.CPanelAccount Acnt)
        {
            // Builds search criteria as parallel comma-separated lists of field names, values and
            // search IDs. For example, account "1001" and panel type "X" give LookFor "1001,X,".
            // The result replaces this initial collection through the out parameter.
            EDUIWorkflowInterfaces.IPanelAccounts objPanelAccounts = new __UIWorkFlow.CPanelAccounts();

            __UIWorkFlow.CSearchCriteria oSearchCriteriaLocal = new __UIWorkFlow.CSearchCriteria();
            //'Set the fields to search on
            oSearchCriteriaLocal.Filter = "Account Number,Panel Type,";
                
            // 'Set the account number

            oSearchCriteriaLocal.LookFor = strAccount + "," + PanelType + ",";
            //'Maxinum records to fetch
            oSearchCriteriaLocal.MaxRecords = EDUIConfig.EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
            //'Set the search with search id
            oSearchCriteriaLocal.SearchIDs = "3,6";

            modMain.gbl_Workflow.SearchAccounts(out objPanelAccounts, oSearchCriteriaLocal);
            if (objPanelAccounts.Count > 0)
            {
                // Only the first match is returned; Acnt is left unchanged when nothing matches.
                Acnt = (__UIWorkFlow.CPanelAccount)objPanelAccounts[0];
                return true;
            }

            return false;
        }

        //display account from excel
        public void ImportAccountfromExcel()
        {
           
        }
        #region Load selected accounts
        private void LoadSelectedAccounts()
        {
            string strDisplayCaption = null;
            // The extension is joined directly to the account number without a separator; for
            // example, extension "12" and number "3456" display as "123456". This is done only
            // when the extension exists and its ID is above zero.
            lstAccountNos.Items.Clear();

            //forming the account number string to be displayed in Display account list box
            //with extension number
            foreach (__UIWorkFlow.CPanelAccount Acnt in m_Accounts)
            {
                if (Acnt.AccountExtension != null && Acnt.AccountExtension.ID > 0)
                {
                    strDisplayCaption = Acnt.AccountExtension.Extension.ToString() + Acnt.AccountNumber.ToString();
                    lstAccountNos.Items.Add(strDisplayCaption);
                }
                else
                {
                    lstAccountNos.Items.Add(Acnt.AccountNumber.ToString());
                }
            }

        }
        #endregion

        #region Get accounts from file checkbox value changed
        /// <summary>
        /// When checked, the file import method runs. When unchecked, the list of passed accounts
        /// is restored, the file text is cleared and the tooltip is set.
        /// </summary>
        private void chkMoveAccounts_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            if (chkMoveAccounts.Checked == true)
            {
                ImportAccountfromExcel();
            }
            else 
            {
                LoadSelectedAccounts();
                txtNewAccntFile.Text = "";
                ToolTip1.SetToolTip(this.chkMoveAccounts, EDUIRes.ResourceStrings.LoadString("ASSIGN_TOFOLDER_MSGSELECTLOC"));
            }
        }
        #endregion

        #region Move accounts in file to a folder
        //Move Accounts from file to a folder
        private bool MoveAccountsInFiletoFolder()
        {
            // The connection is closed and disposed in finally, whichever way the method exits.
            System.Data.OleDb.OleDbConnection ActiveConnection = new System.Data.OleDb.OleDbConnection();

            __UIWorkFlow.CPanelAccount objAcnt = null;
            System.Data.DataTable dtAcntList;
            try
            {
                //Validate Inputs Passed for creating new accounts
                if (m_DataSourceObj != null)
                {
                    if (m_DataSourceObj.ValidateInputFile() == true)
                    {
                        //Get all the accounts designated in the file
                        dtAcntList = m_DataSourceObj.GetAllAccounts();

                        if (dtAcntList != null)
                        {
                            // Column 1 of each row is used as the account number and column 3 as
                            // the panel type.
                            foreach (DataRow dr in dtAcntList.Rows)
                            {

                                //Check whether the account exists in our system
                                if (CheckIfAccountExistsInSystem(dr[1].ToString(), dr[3].ToString(), ref objAcnt))
                                {

                                    //Move the account to a folder
                                    MoveAccountToFolder(objAcnt);

                                }
                            }
                        }

                    }

                }

                // Also returns true when no data source is set, validation fails or no rows match,
                // so the caller treats those cases as success.
                return true;
            }
            catch (Exception)
            {
                ///Error Handling
                ActiveConnection.Close();
                return false;
            }
            finally
            {
                ActiveConnection.Close();
                ActiveConnection.Dispose();
            }


        }
        #endregion

        /// <summary>
        /// Runs on every close, through either Assign or Cancel, so listeners can refresh their
        /// account counts.
        /// </summary>
        private void frmMoveAccounttoFolder_Closing(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Get latest account count
            if(this.RefreshAccountSummary!=null)
                this.RefreshAccountSummary(sender, "RefreshAccountSummary");
        }

        /// <summary>
        /// Replaces the listed accounts with column 1 of each row from the data source object, and
        /// returns false if reading the rows throws.
        /// </summary>
        private bool DisplayAccountsFromExcel()
        {

            try
            {
                lstAccountNos.Items.Clear();

                //If the get accounts from the file option is selected, Clear the accounts in the Multi lines text box, print the account names
                if (m_DataSourceObj != null)
                {
                    DataTable dtAcntList = m_DataSourceObj.GetAllAccounts();
                    if (dtAcntList != null)
                    {
                        foreach (DataRow dr in dtAcntList.Rows)
                        {
                            lstAccountNos.Items.Add(dr[1].ToString());
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
                //Error Handling
                return false;
            }
        }

        /// <summary>
        /// Sets the start position again each time the form is activated.
        /// </summary>
        private void frmMoveAccounttoFolder_Activated(System.Object sender, System.EventArgs e)
        {
            StartPosition = FormStartPosition.CenterScreen;
        }

        private void cmdClose_Click(System.Object sender, System.EventArgs e)
        {
            // The flag is set before closing so that an assign loop still running through DoEvents
            // stops at its next account needing a change.
            m_CancelAssign = true;
            Close();
        }

        private void cmdClose_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing the mouse on Cancel sets the flag and closes at once, without waiting for
            // the button to be released.
            cmdClose_Click(this, e);
        }

    }

}
