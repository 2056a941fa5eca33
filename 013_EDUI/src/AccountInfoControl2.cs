/*
 * Shows and edits one panel account's header fields (extension, account number, folder, install
 * date, phone and comment, plus a serial number and key for panel type 310) inside a WinForms user
 * control. The constructor hooks one shared pair of Enter and Validating handlers onto each
 * editable control. It then fills every field from the IPanelAccount it is given and from the
 * workflow singleton's extension and folder lists. Enter records the control's text and attaches a
 * per-keystroke filter. Validating writes the edit back to the account and, for number and
 * extension, to its panel details, rejects duplicates found by account searches, and sets the
 * dirty flags the container reads. Outside callers push values in through the public update
 * methods, which move to the UI thread when called from another thread.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Linq;
using PanelDefinition;
using PanelDefinition2;
using RESTRICTION_TYPE = PanelDefinition2.RESTRICTION_TYPE;
using CSimpleDataType = PanelDefinition2.CSimpleDataType;
using __UIWorkFlow;
using Validation2;
using CommonTools;
using EDUIWorkflowInterfaces;

namespace EDUI
{
    public partial class AccountInfoControl2 : UserControl
    {
        #region "Objects"
        /// <summary>
        /// Text a control held when it was entered, set by Delegate_CellEnter and compared in
        /// Delegate_CellValidating to decide whether the value changed. It is shared by all
        /// controls, so it only reflects the most recently entered one.
        /// </summary>
        object m_oOriginalValue;

        public delegate void LinkedValueChangedEventHandler(CObjectInstance obj);
        /// <summary>
        /// Raised with no arguments at the end of validation whenever IsDirty is true, so the
        /// container can save.
        /// </summary>
        public event ValueChangedEventHandler ValueChanged;
        /// <summary>
        /// Raised with the changed detail object when an account-number or extension edit updates a
        /// panel detail, so linked views can refresh.
        /// </summary>
        public event LinkedValueChangedEventHandler LinkedValueChanged;

        #endregion

        #region "Constructors"
        public AccountInfoControl2(IPanelAccount account)
        {
            // Must run first, because every later step reads or configures the designer-created
            // controls.
            InitializeComponent();

            // Stored before any field is filled, because every region below and every handler
            // reads the account through this property.
            CurrentAccount = account;

            SetCaptionText();
            

            toolTip1.SetToolTip(this.lblPanelPhone, EDUIRes.ResourceStrings.LoadString("LBLPANELPHONE_TOOLTIP"));

            #region "Events handler Attachments"
            // Every editable control shares the same pair of handlers, which tell controls apart
            // by Name, so a renamed control would fall through every switch case.
            // ParentFormClosing removes these same pairs.
            cboAcctExtension.Enter += new EventHandler(Delegate_CellEnter);
            cboAcctExtension.Validating += new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtAcctNumber.Enter += new EventHandler(Delegate_CellEnter);
            txtAcctNumber.Validating += new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtPanelVersion.Enter += new EventHandler(Delegate_CellEnter);
            txtPanelVersion.Validating += new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            cboFolder.Enter += new EventHandler(Delegate_CellEnter);
            cboFolder.Validating += new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            dtInstallDate.Enter += new EventHandler(Delegate_CellEnter);
            dtInstallDate.Validating += new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtLastModBy.Enter += new EventHandler(Delegate_CellEnter);
            txtLastModBy.Validating += new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtCreatedBy.Enter += new EventHandler(Delegate_CellEnter);
            txtCreatedBy.Validating += new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtPanelPhone.Enter += new EventHandler(Delegate_CellEnter);
            txtPanelPhone.Validating += new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtComment.Enter += new EventHandler(Delegate_CellEnter);
            txtComment.Validating += new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtSerialNumber.Enter += new EventHandler(Delegate_CellEnter);
            txtSerialNumber.Validating += new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtEncryptionKey.Enter += new EventHandler(Delegate_CellEnter);
            txtEncryptionKey.Validating += new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);
            #endregion "Events handler Attachements"

            #region "Account Extension Combo"
            cboAcctExtension.Items.Clear();

            foreach (IAccountExtension iter in Workflow.AccountExtensions)
            {
                cboAcctExtension.Items.Add(iter);

                // Entries with an extension get a display text of the form extension (panel
                // value); for example 'A' and '01' give 'A (01)'. Entries with an empty extension
                // keep whatever Description they already had.
                if (!String.IsNullOrEmpty(iter.Extension))
                {
                    iter.Description = iter.Extension + " (" + iter.PanelExtensionValue + ")";
                }

            }
            cboAcctExtension.MaxDropDownItems = 10;
            // Setting Sorted after the items are added sorts the existing list in place.
            cboAcctExtension.Sorted = true;
            cboAcctExtension.DropDownStyle = ComboBoxStyle.DropDownList;
            cboAcctExtension.TabIndex = 0;

            // Uses the non-short-circuit |, so OemResult is read even when PanelContacted is
            // already true. Either condition locks the account number and serial number boxes.
            if(CurrentAccount.PanelContacted | CurrentAccount.OemResult == 2)
            {
                SetReadOnly(txtAcctNumber, true);
                SetReadOnly(txtSerialNumber, true);
            }

            cboAcctExtension.DisplayMember = "Description";
            // Selecting by Text depends on an item with exactly the same 'extension (value)'
            // string built in the loop above; the current extension is formatted the same way so
            // it can match.
            cboAcctExtension.Text = CurrentAccount.Panel.AccountExtension.Extension + " (" + CurrentAccount.Panel.AccountExtension.PanelExtensionValue + ")";
            #endregion "Account Extension"

            #region "Account Number"
            CObjectInstance objAcctNbr = null;
            // Finds the panel detail behind the account number through the workflow's alias table
            // for this panel type.
            objAcctNbr = CurrentAccount.Panel.PanelDetails2[Workflow.PropertyAliases[PROPERTY_ALIAS.ACCTNUMBER, CurrentAccount.Panel.Type].PropID];
            if ((objAcctNbr != null) && objAcctNbr.IsSimple)
            {
                if (objAcctNbr.Restriction != null)
                {
                    if (objAcctNbr.Restriction.Type == RESTRICTION_TYPE.RESTRICTION_TYPE_PATTERN)
                    {
                        CRestrictionPattern RestrictionObject;
                        RestrictionObject = objAcctNbr.Restriction as CRestrictionPattern;

                        // A pattern restriction's maxLength caps how many characters can be typed
                        // into the box.
                        this.txtAcctNumber.MaxLength = RestrictionObject.maxLength;
                    }
                }
                    

                // Upper-casing is turned on only when the pattern accepts 'E' but rejects 'V'. Any
                // other outcome leaves normal casing, including no restriction, where both checks
                // return true.
                if ((ValidateObjectKeyChar(objAcctNbr,'E')) && (!ValidateObjectKeyChar(objAcctNbr, 'V')))
                {
                    txtAcctNumber.CharacterCasing = CharacterCasing.Upper;
                }
                else
                {
                    txtAcctNumber.CharacterCasing = CharacterCasing.Normal;
                }
            }
            // The box is filled from the account whether or not a detail object was found.
            txtAcctNumber.Text = CurrentAccount.AccountNumber;
            #endregion "Account Number"

            #region "Panel Version"
            txtPanelVersion.Text = CurrentAccount.Panel.Type.Revision;
            // Panel version is display-only here; SetPanelRevision is the path by which it
            // changes.
            SetReadOnly(txtPanelVersion, true);
            #endregion "Panel Version"

            #region "Install Folder"
            cboFolder.MaxDropDownItems = 10;
            cboFolder.Sorted = true;
            cboFolder.DropDownStyle = ComboBoxStyle.DropDownList;
            cboFolder.Items.Clear();
            IAccountFolder objFolder = null;

            foreach (IAccountFolder iter in Workflow.Folders)
            {
                objFolder = iter;
                cboFolder.Items.Add(objFolder);
            }
            // A folder with a null or empty name falls back to the first entry of the sorted list,
            // which needs at least one folder in the workflow.
            if ((CurrentAccount.Folder.Name != null) & (!String.IsNullOrEmpty(CurrentAccount.Folder.Name)))
            {
                cboFolder.Text = CurrentAccount.Folder.Name;
            }
            else
            {
                cboFolder.SelectedIndex = 0;
            }
            #endregion "Install Folder"

            #region "Installation Date"
            // MinValue marks an unset date; in that case the picker keeps its own default value.
            if (CurrentAccount.InstallationDate > DateTime.MinValue)
            {
                dtInstallDate.Value = CurrentAccount.InstallationDate;
            }
            #endregion "Installation Date"

            #region "Last Modified by / Created by"
            txtLastModBy.Text = CurrentAccount.LastModifiedBy;
            SetReadOnly(txtLastModBy, true);


            // 'G' is the general date and long time pattern of the current culture. This box is
            // set read-only directly, without the colour change SetReadOnly applies.
            txtLastModDate.Text = CurrentAccount.LastModifiedDate.ToString("G");
            this.txtLastModDate.ReadOnly = true;


            txtCreatedBy.Text = CurrentAccount.CreatedBy;
            SetReadOnly(txtCreatedBy, true);

            txtCreatedDate.Text = CurrentAccount.CreationDate.ToString("G");
            this.txtCreatedDate.ReadOnly = true;

            #endregion "Last Modified by / Created by"

            #region "Panel Phone"
            txtPanelPhone.Text = CurrentAccount.PanelPhone;
            #endregion "Panel Phone"

            #region "Comments"
            // Comment input is capped at 50 characters.
            txtComment.MaxLength = 50;
            txtComment.Text = CurrentAccount.Comment;
            #endregion "Comments"

            // Only panel type 310 shows the serial number and key fields, each capped at 255
            // characters. For other types they are hidden and emptied.
            if (CurrentAccount.Panel.Type.ID == 310)
            {
                lblSerialNumber.Visible = true;
                txtSerialNumber.Visible = true;
                txtSerialNumber.MaxLength = 255;
                txtSerialNumber.Text = CurrentAccount.SerialNumber;
                lblEncryptionKey.Visible = true;
                txtEncryptionKey.Visible = true;
                txtEncryptionKey.MaxLength = 255;
                txtEncryptionKey.Text = CurrentAccount.EncryptionKey;
            }
            else
            {
                lblSerialNumber.Visible = false;
                txtSerialNumber.Visible = false;
                txtSerialNumber.Text = "";
                lblEncryptionKey.Visible = false;
                txtEncryptionKey.Visible = false;
                txtEncryptionKey.Text = "";
            }
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// The account being edited. It is private, set only by the constructor, and read by every
        /// handler.
        /// </summary>
        IPanelAccount CurrentAccount{get; set;}

        /// <summary>
        /// Returns the shared workflow instance on every read rather than caching it.
        /// </summary>
        __UIWorkFlow.__UIWorkFlow Workflow
        {
            get { return __UIWorkFlow.__UIWorkFlow.Instance; }
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// May be called from a worker thread. Off the UI thread it queues itself through
        /// BeginInvoke and returns at once, and the queued call runs the else branch. It marks
        /// IsDirty but raises no ValueChanged.
        /// </summary>
        internal void SetPanelRevision(string revision)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => SetPanelRevision(revision)));
            }

            else
            {
                txtPanelVersion.Text = revision;
                IsDirty = true;
            }
        }

        internal void SetReadOnly(TextBox txt, bool readOnly)
        {
            // the property in the textbox won't control background color
            txt.ReadOnly = readOnly;
            // Control colour greys the box out when it is locked, and Window colour restores the
            // normal editable look.
            txt.BackColor = readOnly ? System.Drawing.SystemColors.Control : System.Drawing.SystemColors.Window;
        }

        /// <summary>
        /// Per-keystroke filter, attached on Enter and removed on Validating. A Tag holding a
        /// detail object takes priority, and its pattern restriction decides each printable
        /// character; only txtAcctNumber gets a Tag, in Delegate_CellEnter. Without a Tag, the
        /// control name selects a numeric rule for ValidateObjectKeyChar(int, char). Setting
        /// e.Handled drops the key. Control characters such as Backspace always pass.
        /// </summary>
        protected void fpEdit_KeyPress(System.Object sender, KeyPressEventArgs e)
        {
            int intVal = 0;
            System.Windows.Forms.TextBox txtCurrentCell = null;
            string currentControlName = "";
            PanelDefinition2.CObjectInstance newObj;
            bool status;

            if (sender is System.Windows.Forms.TextBox)
            {
                txtCurrentCell = (System.Windows.Forms.TextBox)sender;
                currentControlName = txtCurrentCell.Name;
                if (txtCurrentCell.Tag != null)
                {
                    newObj = (PanelDefinition2.CObjectInstance)txtCurrentCell.Tag;
                    if (Char.IsControl(e.KeyChar) == false && !ValidateObjectKeyChar(newObj, e.KeyChar))
                    {
                        e.Handled = true;
                        return;
                    }

                }
                else if (!Char.IsControl(e.KeyChar))
                {
                    // Names that match no case leave intVal at 0, so no rule applies and the key
                    // passes.
                    switch (currentControlName)
                    {
                        case "txtLast":
                            intVal = 14;
                            break;
                        case "txtFirst":
                            intVal = 15; 
                            break;
                        case "txtMiddle":
                            intVal = 16;
                            break;
                        case "txtStreet":
                            intVal = 17; 
                            break;
                        case "txtCity":
                            intVal = 18;
                            break;
                        case "txtState":
                            intVal = 19;
                            break;
                        case "txtCountry":
                            intVal = 21;
                            break;
                        case "txtZip":
                            intVal = 20;
                            break;
                        case "txtPhone":
                            intVal = 22;
                            break;
                        case "txtFax":
                            intVal = 23;
                            break;
                        case "txtEncryptionKey":
                            // Lets the key box hold at most 24 typed characters. With 24 already
                            // present, any further printable key is dropped, even when text is
                            // selected for replacement, because TextLength counts the selection.
                            if (this.txtEncryptionKey.TextLength > 23)
                            {
                                e.Handled = true;
                            }
                            break;
                    }

                    //Validate Keypresses
                    if (intVal > 0)
                    {
                        status = ValidateObjectKeyChar(intVal, e.KeyChar);
                        if (!status)
                        {
                            e.Handled = true;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Returns the pattern restriction's verdict for one character. A null object, no
        /// restriction, or a non-pattern restriction accepts every character.
        /// </summary>
        protected bool ValidateObjectKeyChar(PanelDefinition2.CObjectInstance obj, char keyChar)
        {
            RESTRICTION_TYPE Type;
            if (obj != null)
            {
                if (obj.Restriction != null)
                {
                    Type = obj.Restriction.Type;
                    if (Type == RESTRICTION_TYPE.RESTRICTION_TYPE_PATTERN)
                    {
                        return ((obj.Restriction as CRestrictionPattern).ValidateChar(keyChar));
                    }
                }
            }

            //Default       
            return true;

        }

        /// <summary>
        /// Each rule is a regex applied to the single typed character, so a quantifier such as
        /// {0,49} only requires one character other than a newline; the character classes do the
        /// actual filtering. For example, rule 22 accepts '7' or '#' but rejects 'a', and rule 16
        /// accepts letters only. Unknown numbers return true, and an exception returns false.
        /// </summary>
        protected bool ValidateObjectKeyChar(int intVal, char keyChar)
        {
            bool ret = true;
            try
            {
                switch (intVal)
                {
                    case 12:
                        ret = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                        break;
                    case 14:
                        ret = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                        break;
                    case 16:
                        ret = Regex.IsMatch(Convert.ToString(keyChar), "^[A-Za-z]{0,1}$");
                        break;
                    case 15:
                        ret = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                        break;
                    case 17: 
                        ret = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,59}$"); 
                        break;
                    case 18:
                        ret = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,29}$");
                        break;
                    case 19:
                        ret = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,14}$");
                        break;
                    case 21:
                        ret = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,29}$");
                        break;
                    case 20:
                        ret = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,9}$");
                        break;
                    case 22:
                        ret = Regex.IsMatch(Convert.ToString(keyChar), "^[0-9\\-\\#\\,\\*]{0,23}$");
                        break;
                    case 23:
                        ret = Regex.IsMatch(Convert.ToString(keyChar), "^[0-9\\-\\#\\,\\*]{0,23}$");
                        break;
                }

                return ret;
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        // Check if Account is already exists.
        bool AccountExists(IPanelAccount currentPanelAccount, string sNewAccountNumber, IAccountExtension newAcctExtension, bool showErrorMsg)
        {
            // Searches on two criteria, account number and panel type, capped at 500 results. It
            // then scans the hits for another account that matches on number, panel type,
            // extension and serial number. The first such hit counts as a duplicate and is
            // optionally reported in an error box.
            IPanelAccounts accounts = null;
            ISearchCriteria criteria = null;
            string sAcctExtension = null;

            // setup the search criteria
            criteria = new CSearchCriteria();
            // The search IDs, look-for values and filter names each hold two comma-terminated
            // entries in the same order.
            criteria.SearchIDs = "3,43,";
            sAcctExtension = newAcctExtension.ID.ToString();
            criteria.LookFor = sNewAccountNumber + "," + currentPanelAccount.Panel.Type.ID + ",";
            criteria.Filter = "Account Number,Panel Type ID,";
            criteria.MaxRecords = 500;

            if ((Workflow.SearchAccounts(out accounts, criteria)) > 0)
            {
                for (int i = 0; i < accounts.Count; i++)
                {
                    bool acctExtCheck = false;
                    if (sAcctExtension == null) sAcctExtension = "";
                    // Extensions are compared as ID strings. A found account whose extension ID is
                    // -1 or 0 also counts when the new extension's ID string is empty.
                    if (accounts[i].Panel.AccountExtension.ID.ToString() == sAcctExtension) acctExtCheck = true;
                    if (accounts[i].Panel.AccountExtension.ID == -1 && String.IsNullOrEmpty(sAcctExtension)) acctExtCheck = true;
                    if (accounts[i].Panel.AccountExtension.ID == 0 && String.IsNullOrEmpty(sAcctExtension)) acctExtCheck = true;

                    bool bSkipAccountCheck = false;
                    // A hit counts only when its serial number equals the current account's, as
                    // judged by StringHelper.NullSafeTrimEquals. Accounts with different serials
                    // are never reported.
                    if(StringHelper.NullSafeTrimEquals(accounts[i].SerialNumber ,currentPanelAccount.SerialNumber))
                    {
                        bSkipAccountCheck = true;
                    }

                    // make sure its not the same account, when the user is editing an existing one....AND the panel type also matches.
                    if ((accounts[i].ID != currentPanelAccount.ID) && (accounts[i].AccountNumber == sNewAccountNumber)
                                    && (accounts[i].Panel.Type.ID == currentPanelAccount.Panel.Type.ID)
                                    && (bSkipAccountCheck) && (acctExtCheck))
                    {
                        // if the AccountID is not the same, then we have found an account that already has the new account number we
                        // are tryign to update.  So lets Notify the user of this error.
                        if (showErrorMsg)
                        {
                            System.Windows.Forms.MessageBox.Show(this.FindForm(), string.Format(EDUIRes.ResourceStrings.LoadString("ACCOUNT_ALREADYEXITS"), currentPanelAccount.Panel.Type.Name, sNewAccountNumber, accounts[i].Panel.AccountExtension.Extension),
                                Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                        
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reports true when another account of the same panel type already carries
        /// sNewSerialNumber, optionally showing an error box for the first such account found.
        /// </summary>
        public bool SerialNumberExists(IPanelAccount currentPanelAccount, string sNewSerialNumber, bool showError)
        {
            IPanelAccounts accounts = null;
            ISearchCriteria criteria = null;

            // setup the search criteria
            criteria = new CSearchCriteria();
            criteria.SearchIDs = "39,43,";
            criteria.LookFor = string.Format("{0},{1},", sNewSerialNumber, currentPanelAccount.Panel.Type.ID);
            criteria.Filter = "SerialNumber, Panel Type ID,";
            criteria.MaxRecords = 500;

            if ((Workflow.SearchAccounts(out accounts, criteria)) > 0)
            {
                // search for a result, where the panel type, and the Serial Number are the same.
                // if we find one, make sure we have a different AccountID
                for (int i = 0; i < accounts.Count; i++)
                {
                    // make sure its not the same account, when the user is editing an existing one....AND the panel type also matches.
                    if ((accounts[i].ID != currentPanelAccount.ID) &&
                                    (accounts[i].Panel.Type.ID == currentPanelAccount.Panel.Type.ID)
                                    && StringHelper.NullSafeTrimEquals(accounts[i].SerialNumber, sNewSerialNumber))
                    {
                        // if the AccountID is not the same, then we have found an account that already has the new Serial Number
                        // are tryign to update.  So lets Notify the user of this error.
                        if (showError)
                        {
                            System.Windows.Forms.MessageBox.Show(this.FindForm(), string.Format(EDUIRes.ResourceStrings.LoadString("SERIALNUMBER_ALREADYEXISTS"), currentPanelAccount.Panel.Type.Name, sNewSerialNumber),
                                Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                        return true;
                    }
                }
            }

            // A blank new serial falls back to AccountExists. The account's serial is set to the
            // blank value first, because AccountExists only counts hits whose serial matches the
            // current account's. It is restored only if a duplicate is found; otherwise the blank
            // serial stays on the account.
            if (string.IsNullOrWhiteSpace(sNewSerialNumber))
            {
                string sOrigSerialNumber = currentPanelAccount.SerialNumber; 
                currentPanelAccount.SerialNumber = sNewSerialNumber;
                bool accountExists = AccountExists(currentPanelAccount, currentPanelAccount.AccountNumber, currentPanelAccount.AccountExtension, showError);
                if (accountExists)
                {
                    currentPanelAccount.SerialNumber = sOrigSerialNumber;
                }
                return accountExists;
            }

            return false;
        }

        private void PromptUser(int PanelAccountID, string PanelAccountNumber)
        {
            // Shows the message only for ID 501; any other ID does nothing.
            if (PanelAccountID == 501)
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("ACCOUNTCHIP"), EDUIRes.ResourceStrings.LoadString("MSGCAPTION"));
            }
        }
        #endregion

        #region "Event Handlers"
        /// <summary>
        /// Runs as focus leaves any hooked control. The switch on the control name pushes the new
        /// value into CurrentAccount and, for number and extension, into the panel details, and
        /// puts the old value back when a duplicate or invalid value is found. A shared step then
        /// compares the text against the value saved on Enter, stamps the last-modified user and
        /// time when dirty, detaches the key filter, and raises ValueChanged.
        /// </summary>
        void Delegate_CellValidating(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
            #region "Variable & Object Declarations/Initializations"
            IPropertyAlias objPropertyAliasAcctNo = null;
            CObjectInstance objAccountNbr = null;
            CDeviceInstance objDevice = null;
            
            CAccountExtension prevAcctExtn = new CAccountExtension();   // Need to keep track of this so if the user enters an account number that
            // already exists, we need to restore the previous Account Extension that user selected before.
            Control currentControl = null;
            string currentControlName = "";
            #endregion

            // Mono validates every child as the form closes, also after Cancel has emptied the details.
            if (CurrentAccount.Panel.Details2 == null || CurrentAccount.Panel.Details2.Descendents.Count == 0)
                return;

            currentControl = (Control)sender;
            currentControlName = currentControl.Name;

            switch (currentControlName)
            {
                #region "Account Extension"
                case "cboAcctExtension":
                    IAccountExtension newAcctExtension;

                    newAcctExtension = null;

                    // SelectedIndex is -1 when nothing is selected, which leaves the extension
                    // null and skips the rest of the case.
                    if (cboAcctExtension.SelectedIndex > -1)
                    {
                        newAcctExtension = (IAccountExtension)(cboAcctExtension.Items[cboAcctExtension.SelectedIndex]);
                    }

                    if (newAcctExtension != null)
                    {
                        // The alias looked up here is ACCTEXTENSION, so objAccountNbr in this case
                        // holds the extension's detail object.
                        objPropertyAliasAcctNo = Workflow.PropertyAliases[PROPERTY_ALIAS.ACCTEXTENSION, CurrentAccount.Panel.Type];

                        if (objPropertyAliasAcctNo != null)
                        {
                            objAccountNbr = CurrentAccount.Panel.PanelDetails2[objPropertyAliasAcctNo.PropID];
                            prevAcctExtn = (CAccountExtension)(CurrentAccount.Panel.AccountExtension);                           
                            // An empty detail takes the new extension's panel value, and a detail
                            // whose value does not already end with that value is overwritten with
                            // it.
                            if ((objAccountNbr != null) && (objAccountNbr.Value == null))
                            {
                                objAccountNbr.Value = newAcctExtension.PanelExtensionValue;
                            }

                            // handle situation where Account Number already has Extension, but we are changing the extension
                            else if ((objAccountNbr != null) && (!objAccountNbr.Value.ToString().EndsWith(newAcctExtension.PanelExtensionValue)))
                            {
                                objAccountNbr.Value = newAcctExtension.PanelExtensionValue;
                            }

                            objDevice = CurrentAccount.Panel.PanelDetails2;

                            // The extension is accepted only if the detail passes panel validation
                            // and no other account has the same number with the new extension.
                            // Otherwise the else branch puts the previous extension back in both
                            // the combo and the detail.
                            if (Validation2.PanelValidation.Validate(objAccountNbr, objDevice, true)
                                && !AccountExists(CurrentAccount, CurrentAccount.AccountNumber, newAcctExtension, true))
                            {
                                // Choosing the same extension again marks nothing dirty and raises
                                // no event.
                                if (CurrentAccount.AccountExtension.ID != newAcctExtension.ID)
                                {
                                    CurrentAccount.AccountExtension = newAcctExtension;

                                    if ((newAcctExtension.PanelExtensionValue.Trim().Length > 0) && (!objAccountNbr.Value.ToString().EndsWith(newAcctExtension.PanelExtensionValue)))
                                    {
                                        objAccountNbr.Value = newAcctExtension.PanelExtensionValue;
                                    }

                                    if (LinkedValueChanged != null) LinkedValueChanged(objAccountNbr);

                                    AccountInfoIsDirty = true;
                                }
                            }
                            else
                            {
                                // Finds the previous extension among the items, then restores its
                                // description as the combo text.
                                foreach (IAccountExtension iter in cboAcctExtension.Items)
                                {
                                    newAcctExtension = iter;
                                    if (newAcctExtension.ID == prevAcctExtn.ID)
                                    {
                                        cboAcctExtension.Text = prevAcctExtn.Description;    
                                    }
                                } 
                                objAccountNbr.Value = prevAcctExtn.PanelExtensionValue;
                            }
                        }
                    }
                    break;
                #endregion

                #region "Account Number"
                case "txtAcctNumber":
                    // The Tag was set to the account-number detail by Delegate_CellEnter; without
                    // it the case does nothing.
                    CObjectInstance obj = currentControl.Tag as CObjectInstance;
                    if (obj == null) break;

                    object vl = txtAcctNumber.Text;
                    IPropertyAlias objPropertyAliasAcctNo1 = null;

                    // The typed text is first cast to the detail's data type and checked against
                    // its rules. A failed check or a duplicate puts the account's stored number
                    // back into the box.
                    if (obj.Validate(CSimpleDataType.CastValue(vl, obj.DataType)))
                    {
                        if (AccountExists(CurrentAccount, txtAcctNumber.Text, CurrentAccount.AccountExtension, showErrorMsg:true))
                        {
                            txtAcctNumber.Text = CurrentAccount.AccountNumber;
                        }
                        else
                        {
                            // An unchanged number skips the updates. A changed number is written
                            // to the panel detail, the account and the Tag object. The box is then
                            // refreshed from the account before linked views are notified.
                            if (CurrentAccount.AccountNumber != currentControl.Text)
                            {
                                // find the aliased property
                                objPropertyAliasAcctNo1 = Workflow.PropertyAliases[PROPERTY_ALIAS.ACCTNUMBER, CurrentAccount.Panel.Type];

                                // update the device info
                                CurrentAccount.Panel.Details2[objPropertyAliasAcctNo1.PropID].Value = txtAcctNumber.Text;   
                                // update the account info
                                CurrentAccount.AccountNumber = txtAcctNumber.Text;

                                // update the account number, refresh from the returned CurrentAccount.AccountNumber
                                obj.Value = CurrentAccount.AccountNumber;
                                txtAcctNumber.Text = CurrentAccount.AccountNumber;

                                if (LinkedValueChanged != null) LinkedValueChanged(obj);
                                AccountInfoIsDirty = true;
                            }
                        }
                    }
                    else
                    {
                        txtAcctNumber.Text = CurrentAccount.AccountNumber;
                    }
                    break;
                #endregion

                #region "Folder"
                case "cboFolder":
                    IAccountFolder folder = null;
                    folder = (IAccountFolder)(cboFolder.Items[cboFolder.SelectedIndex]);
                    if (folder == null) break;

                    // An empty-named folder resets the combo to the first entry and clears the
                    // account's folder, without setting AccountInfoIsDirty.
                    if (String.IsNullOrEmpty(folder.Name))
                    {
                        cboFolder.SelectedIndex = 0;
                        CurrentAccount.Folder = null;
                    }
                    else
                    {
                        CurrentAccount.Folder = folder;
                        AccountInfoIsDirty = true;
                    }
                    break;
                #endregion

                #region "Install Date"
                case "dtInstallDate":
                    // Marks the account dirty each time the picker loses focus, whether or not the
                    // date changed.
                    CurrentAccount.InstallationDate = dtInstallDate.Value;
                    AccountInfoIsDirty = true;
                    break;
                #endregion

                #region "Comment"
                case "txtComment":
                    // The comment is stored trimmed and never null.
                    CurrentAccount.Comment = CheckNull(txtComment.Text);
                    AccountInfoIsDirty = true;
                    break;
                #endregion

                #region "Serial Number"
                case "txtSerialNumber":
                    // Empty text skips the duplicate search and stores an empty serial. A
                    // duplicate restores the stored serial in the box. In every case
                    // AccountInfoIsDirty is set.
                    if (!string.IsNullOrEmpty(txtSerialNumber.Text) && SerialNumberExists(CurrentAccount, CheckNull(txtSerialNumber.Text), showError: true))
                    {
                        txtSerialNumber.Text = CurrentAccount.SerialNumber;
                    }
                    else
                    {
                        CurrentAccount.SerialNumber = CheckNull(txtSerialNumber.Text);
                    }
                    AccountInfoIsDirty = true;
                    break;
                #endregion

                #region "Encryption Key"
                case "txtEncryptionKey":
                    // The trimmed text is stored on the account before the length test. Only 0 or
                    // 24 characters pass; a passing value is written to the fixed panel detail and
                    // to the account. With 10 characters, Cancel keeps focus in the box,
                    // AccountInfoIsDirty is cleared and a message is shown. The shared steps after
                    // the switch still run.
                    CurrentAccount.EncryptionKey = CheckNull(txtEncryptionKey.Text);
                    if (txtEncryptionKey.TextLength != 24 && txtEncryptionKey.TextLength != 0)
                    {
                        e.Cancel = true;
                        AccountInfoIsDirty = false;
                        MessageBox.Show("Encryption Key must be 24 digits in length.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        AccountInfoIsDirty = true;
                        CurrentAccount.Panel.Details2["310.30100"].Value = txtEncryptionKey.Text;
                        CurrentAccount.EncryptionKey = txtEncryptionKey.Text;
                    }
                    break;
                #endregion

                #region "Panel Phone"
                case "txtPanelPhone":
                    // PanelPhoneChanged records that the phone text differs from its text on
                    // Enter. Nothing in this control sets it back to false.
                    CurrentAccount.PanelPhone = CheckNull(txtPanelPhone.Text);
                    AccountInfoIsDirty = true;

                    if (currentControl.Text == null)
                    {
                        if (m_oOriginalValue != null)
                        {
                            PanelPhoneChanged = true;
                        }
                    }
                    else if (m_oOriginalValue == null)
                    {
                        if (currentControl.Text != null)
                        {
                            PanelPhoneChanged = true;
                        }
                    }
                    else if (currentControl.Text != m_oOriginalValue.ToString())
                    {
                        PanelPhoneChanged = true;
                    }

                    break;
                #endregion
            }


            // test if this Control's VALUE has been changed - have to be careful in case of null
            if (currentControl.Text == null)
            {
                if (m_oOriginalValue != null)
                {
                    IsDirty = true;
                }
            }
            else if (m_oOriginalValue == null)
            {
                if (currentControl.Text != null)
                {
                    IsDirty = true;
                }
            }
            else if (currentControl.Text != m_oOriginalValue.ToString())
            {
                // This is a plain text comparison with nothing trimmed, so entering with '555' and
                // leaving with '555 ' counts as a change.
                IsDirty = true;
            }

            // IsDirty stays true from any earlier edit until ClearDirtyState. Once it is set,
            // every later validation restamps the last-modified user and time, even for a field
            // left unchanged.
            if(IsDirty)
            {              
                CurrentAccount.LastModifiedBy = Workflow.GetLoginOperator().UserName;
                CurrentAccount.LastModifiedDate = DateTime.Now;

                txtLastModBy.Text = CurrentAccount.LastModifiedBy;
                txtLastModDate.Text = CurrentAccount.LastModifiedDate.ToString("G");
            }


            // Clearing the Tag limits the account-number pattern filter to the span between Enter
            // and Validating. Removing a newly built delegate works because delegates are equal
            // when they wrap the same method on the same instance.
            currentControl.Tag = null;
            System.Windows.Forms.KeyPressEventHandler handler = new System.Windows.Forms.KeyPressEventHandler(this.fpEdit_KeyPress);
            currentControl.KeyPress -= handler;

            // delegate to the parent/container unit control to save
            if (IsDirty && ValueChanged != null)
                ValueChanged();
        }

        /// <summary>
        /// Must run before Validating for the same control, because it supplies the baseline text
        /// and the key filter that Validating later compares and removes.
        /// </summary>
        void Delegate_CellEnter(object sender, EventArgs e)
        {
            Control currentControl = null;
            string currentControlName = "";
            System.Windows.Forms.KeyPressEventHandler handler = new System.Windows.Forms.KeyPressEventHandler(this.fpEdit_KeyPress);

            currentControl = (Control)sender;
            currentControlName = currentControl.Name;
            currentControl.KeyPress += handler;
            m_oOriginalValue = currentControl.Text;
            if (currentControlName == "txtAcctNumber")
            {
                IPropertyAlias objPropertyAliasAcctNo = null;
                CObjectInstance objAccountNbr = null;
                // Only the account-number box gets a Tag, so only it is filtered by a detail's
                // pattern in fpEdit_KeyPress.
                objPropertyAliasAcctNo = Workflow.PropertyAliases[PROPERTY_ALIAS.ACCTNUMBER, CurrentAccount.Panel.Type];
                objAccountNbr = CurrentAccount.Panel.PanelDetails2[objPropertyAliasAcctNo.PropID];
                txtAcctNumber.Tag = objAccountNbr;
            }
        }


        /// <summary>
        /// Set by validation, SetPanelRevision and PanelValueChanged, and cleared only by
        /// ClearDirtyState.
        /// </summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// Set when an account field is written back. Only the encryption-key length error clears
        /// it.
        /// </summary>
        public bool AccountInfoIsDirty { get; private set; }

        /// <summary>
        /// Resets IsDirty only; AccountInfoIsDirty and PanelPhoneChanged keep their values.
        /// </summary>
        public void ClearDirtyState()
        {
            IsDirty = false;
        }

        #region "Properties"

        public bool PanelPhoneChanged
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Turns any value into trimmed text; for example '  12 ' becomes '12'.
        /// </summary>
        private string CheckNull(object o)
        {
            if (o == null) return String.Empty; //don't return null, as oracle will treat it as NULL, not empty string
            return o.ToString().Trim();
        }  

        #endregion

        #region "Methods to be called from outside this UserControl"
        /// <summary>
        /// Called when a panel detail changes elsewhere. Only the account-number detail, matched by
        /// its full object ID against the alias, is mirrored into the account and the box. A detail
        /// whose security allows no editing also locks the box.
        /// </summary>
        public void PanelValueChanged(CObjectInstance obj)
        {
            // find the property alias for the account number
            IPropertyAlias objPropertyAliasAcctNo = __UIWorkFlow.__UIWorkFlow.Instance.PropertyAliases[PROPERTY_ALIAS.ACCTNUMBER, CurrentAccount.Panel.Type];
            if (obj.FullObjectID == objPropertyAliasAcctNo.PropID)
            {
                // update account number and change value to force repaint.
                CurrentAccount.AccountNumber = Convert.ToString(obj.Value) ;
                txtAcctNumber.Text = CurrentAccount.AccountNumber;
                if (obj.Security.Editable == PanelDefinition2.COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
                {
                    SetReadOnly(txtAcctNumber, true);   
                }
                
                IsDirty = true;//since user didn't change it, ValueChanged won't be raised. Have to do it manually
            }
        }

        /// <summary>
        /// Moves to the UI thread in the same way as SetPanelRevision. A serial already used by
        /// another account of this panel type is not stored: the box shows a duplicate marker
        /// instead and the account keeps its old serial. No error box is shown and no dirty flag is
        /// set.
        /// </summary>
        public void UpdateSerialNumber(string serialNumber)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => UpdateSerialNumber(serialNumber)));
            }

            else
            {
                if (!SerialNumberExists(CurrentAccount, serialNumber, showError: false))
                {
                    txtSerialNumber.Text = serialNumber;
                    CurrentAccount.SerialNumber = serialNumber;
                }
                else
                {
                    txtSerialNumber.Text = "~ Duplicate ~";
                }
               
            }
        }

        /// <summary>
        /// Stores the key in the box and the account without the 0-or-24 length check or the panel
        /// detail write that validation performs.
        /// </summary>
        public void UpdateEncryptionKey(string encryptionKey)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => UpdateEncryptionKey(encryptionKey)));
            }

            else
            {
                txtEncryptionKey.Text = encryptionKey;
                CurrentAccount.EncryptionKey = encryptionKey;
            }
        }
        #endregion

        #region "Event Processing"
        /// <summary>
        /// Removes the same Enter and Validating pairs the constructor attached; each removal
        /// matches by method and instance. The KeyPress filter is not touched here, since
        /// Validating removes it.
        /// </summary>
        private void ParentFormClosing(object sender, FormClosingEventArgs e)
        {
            cboAcctExtension.Enter -= new EventHandler(Delegate_CellEnter);
            cboAcctExtension.Validating -= new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtAcctNumber.Enter -= new EventHandler(Delegate_CellEnter);
            txtAcctNumber.Validating -= new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtPanelVersion.Enter -= new EventHandler(Delegate_CellEnter);
            txtPanelVersion.Validating -= new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            cboFolder.Enter -= new EventHandler(Delegate_CellEnter);
            cboFolder.Validating -= new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            dtInstallDate.Enter -= new EventHandler(Delegate_CellEnter);
            dtInstallDate.Validating -= new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtLastModBy.Enter -= new EventHandler(Delegate_CellEnter);
            txtLastModBy.Validating -= new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtCreatedBy.Enter -= new EventHandler(Delegate_CellEnter);
            txtCreatedBy.Validating -= new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtPanelPhone.Enter -= new EventHandler(Delegate_CellEnter);
            txtPanelPhone.Validating -= new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtComment.Enter -= new EventHandler(Delegate_CellEnter);
            txtComment.Validating -= new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtSerialNumber.Enter -= new EventHandler(Delegate_CellEnter);
            txtSerialNumber.Validating -= new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);

            txtEncryptionKey.Enter -= new EventHandler(Delegate_CellEnter);
            txtEncryptionKey.Validating -= new System.ComponentModel.CancelEventHandler(Delegate_CellValidating);
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// Replaces the designer's placeholder captions with resource strings looked up by key. The
        /// serial number, key and group box captions keep their designer text.
        /// </summary>
        private void SetCaptionText()
        {
            this.lblAcctExtension.Text = EDUIRes.ResourceStrings.LoadString("1304");
            this.lblAcct.Text = EDUIRes.ResourceStrings.LoadString("1305");
            this.lblPanelVersion.Text = EDUIRes.ResourceStrings.LoadString("1301");
            this.lblFolder.Text = EDUIRes.ResourceStrings.LoadString("2119");
            this.lblInstallDate.Text = EDUIRes.ResourceStrings.LoadString("ACCNTINFO_INSTDATE");
            this.lblLastModBy.Text = EDUIRes.ResourceStrings.LoadString("ACCNTINFO_LASTMODBY");
            this.lblLastModDate.Text = EDUIRes.ResourceStrings.LoadString("ACCNTINFO_LASTMODDATE");
            this.lblCreatedBy.Text = EDUIRes.ResourceStrings.LoadString("ACCNTINFO_CREATEDBY");
            this.lblCreatedDate.Text = EDUIRes.ResourceStrings.LoadString("606");
            this.lblComment.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_COMMENT");
            this.lblPanelPhone.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_PANPHN");
           
        }
        #endregion

        
        /// <summary>
        /// Subscribes at Load rather than in the constructor, because FindForm only returns the
        /// hosting form once the control has been placed on it.
        /// </summary>
        private void AccountInfoControl2_Load(object sender, EventArgs e)
        {
            //we need to know when the form is opening/closing, in order to attach/detach events (to avoid 'delegate has been garbage collected' exception
            this.FindForm().FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ParentFormClosing);
        }


    }
}
