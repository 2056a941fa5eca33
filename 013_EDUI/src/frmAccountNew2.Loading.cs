/*
 * Fills the new-account form's lists, labels and field limits from the workflow object, and
 * updates the form when the user picks a panel type, template or customer. Choosing a panel type
 * drives most of the flow. It records the selection, replaces m_PanelDetails, uses property
 * aliases to limit the dealer code, version and account number fields, reloads templates, and then
 * enables the Panel and Customer groups that CreateNewAccountSheet disabled. Choosing a template
 * loads its default security codes. Typing an account number turns the Apply and OK buttons on or
 * off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;             // System.Configuration.dll


using CommonTools.Collections;

using PanelDefinition;
using PanelDefinition2;
using DeviceLib;

using EDUIWorkflowInterfaces;

namespace EDUI
{
    public partial class frmAccountNew2 : Form
    {

        #region Private Methods

        /// <summary>
        /// Rebuilds the folder combo from Workflow.Folders. The combo is enabled only when at least
        /// one folder was added, so an empty folder list leaves it cleared and disabled.
        /// </summary>
        private void LoadFolders()
        {
            cboFolder.Items.Clear();
            if (this.Workflow.Folders.Count != 0)
            {
                foreach (IAccountFolder folder in this.Workflow.Folders)
                    cboFolder.Items.Add(folder);
            }
            if (cboFolder.Items.Count > 0)
                cboFolder.Enabled = true;
            else
                cboFolder.Enabled = false;
        }

        /// <summary>
        /// Both definition kinds go into one combo: CDeviceDefinition items first, then
        /// IPanelDefinition items. cboPanelTypes_SelectedIndexChanged tells them apart by trying an
        /// as-cast to each type.
        /// </summary>
        private void LoadPanelTypes()
        {
            cboPanelTypes.Items.Clear();
            foreach (CDeviceDefinition t in this.Workflow.PanelDefinitions2)
            {
                cboPanelTypes.Items.Add(t);
            }
            foreach (IPanelDefinition t in this.Workflow.PanelDefinitions)
            {
                cboPanelTypes.Items.Add(t);
            }
            // Both item kinds are shown through their Name property.
            cboPanelTypes.DisplayMember = "Name";
        }

        /// <summary>
        /// Rebuilds the extension combo and selects the first entry whenever the workflow has any
        /// extensions, so the combo only starts blank when the list is empty.
        /// </summary>
        private void LoadAccountExtensions()
        {
            cboAccountExtension.Items.Clear();
            foreach (IAccountExtension extension in this.Workflow.AccountExtensions)
            {
                cboAccountExtension.Items.Add(extension);
            }
            if (this.Workflow.AccountExtensions.Count != 0)
                cboAccountExtension.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists only the templates whose PanelTypeID equals BaseObjectID and selects the one
        /// flagged IsDefault. If several match and are default, the last one wins, because each
        /// later match overwrites the selection. It returns that template's ID, or 1 when no
        /// matching template is default. Example: for type 12 with templates ID 4 (default) and ID
        /// 9, both are listed, ID 4 is selected and 4 is returned.
        /// </summary>
        private int LoadPanelTemplates(int BaseObjectID)
        {
            int count = 0;
            int defaultID = 0;
            defaultID = 1;
            cboPanelTemplate.Items.Clear();
            cboPanelTemplate.DisplayMember = "Name";
            // Redrawing is suspended while items are added and resumed by EndUpdate below.
            cboPanelTemplate.BeginUpdate();
            foreach (IPanelTemplate tmpTemp in this.Workflow.PanelTemplates)
            {
                if (tmpTemp.PanelTypeID == BaseObjectID)
                {
                    cboPanelTemplate.Items.Add(tmpTemp);
                    if (tmpTemp.IsDefault)
                    {
                        // Setting SelectedItem after the list was cleared changes the selected
                        // index, so cboPanelTemplate_SelectedIndexChanged runs and loads that
                        // template's security defaults.
                        cboPanelTemplate.SelectedItem = tmpTemp;
                        defaultID = tmpTemp.ID;
                    }
                    count++;
                }
            }
            cboPanelTemplate.EndUpdate();
            return defaultID;
        }

        /// <summary>
        /// Fetches the default security codes for a panel and panel type and stores them in the
        /// dealer and downloader code boxes.
        /// </summary>
        protected void LoadDefaultSecurityValues(int PanelID, int PanelTypeID)
        {
            __UIWorkFlow.CPanelSecurity theSecurity = this.Workflow.GetDefaultSecurityValues(PanelID, PanelTypeID);

            // When the login operator's rights contain "71", each code is kept only in its box's
            // Tag while the box is emptied and made read-only. Otherwise both Text and Tag receive
            // the code.
            if (this.Workflow.GetLoginOperator().UserRights.Contains("71"))
            {
                txtDealerCode.ReadOnly = true;
                txtDealerCode.ReadOnly = true;
                txtDealerCode.Tag = theSecurity.DealerCode;
                txtDealerCode.Text = "";
                txtDownloaderCode.ReadOnly = true;
                txtDownloaderCode.Tag = theSecurity.DownloaderCode;
                txtDownloaderCode.Text = "";
            }
            else
            {
                this.txtDownloaderCode.Text = theSecurity.DownloaderCode;
                this.txtDownloaderCode.Tag = theSecurity.DownloaderCode;
                this.txtDealerCode.Text = theSecurity.DealerCode;
                this.txtDealerCode.Tag = theSecurity.DealerCode;
            }
        }

        /// <summary>
        /// Sets the localized captions and maximum input lengths for every field and both tabs, and
        /// tags both groups. It then disables the groups, so nothing can be entered until a panel
        /// type is chosen.
        /// </summary>
        private void CreateNewAccountSheet()
        {
            grpPanel.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_SHTPANEL");
            lblAccountNumber.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_ACCNUM");
            // This limit is replaced with 20, or with the property's pattern length, once a panel
            // type is selected.
            txtAccountNumber.MaxLength = 50;
            lblAccountExtension.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_EXTN");
            lblDownloaderCode.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_DWNCOD");
            txtDownloaderCode.MaxLength = 10;
            lblDealerCode.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_DEALCOD");
            txtDealerCode.MaxLength = 6;
            lblPanelPhone.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_PANPHN");
            txtPanelPhone.MaxLength = 24;
            lblPanelTemplate.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_PANTEMP");
            lblFolder.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_FOLDER");
            lblComment.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_COMMENT");
            lblVersion.Text = EDUIRes.ResourceStrings.LoadString("NEWACNT_VERSION");
            TabControl1.TabPages[0].Text = EDUIRes.ResourceStrings.LoadString("NEWACNT_PANEL");
            TabControl1.TabPages[1].Text = EDUIRes.ResourceStrings.LoadString("NEWACNT_CUSTOMER");

            grpCustomer.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_CUST");
            lblID.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_ID");
            txtID.MaxLength = 30;
            // The single name label is built from three resource strings as "Last, First Middle".
            lblName.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_LASTN");
            txtLastname.MaxLength = 30;
            lblName.Text = lblName.Text + ", " + EDUIRes.ResourceStrings.LoadString("NEWACCNT_FRSTN");
            txtFirstname.MaxLength = 30;
            lblName.Text = lblName.Text + " " + EDUIRes.ResourceStrings.LoadString("NEWACCNT_MIDN");
            txtMiddleInitial.MaxLength = 1;
            lblStreetAddress.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_STREET");
            txtStreetAddress.MaxLength = 50;
            lblCity.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_CITY");
            txtCity.MaxLength = 30;
            lblState.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_STATE");
            txtState.MaxLength = 15;
            lblCountry.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_COUNTRY");
            txtCountry.MaxLength = 30;
            lblZipcode.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_ZIP");
            txtZipcode.MaxLength = 10;
            lblPhone.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_PHONE");
            txtPhone.MaxLength = 24;
            lblFax.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_FAX");
            txtFax.MaxLength = 24;

            grpPanel.Tag = "New_Concord_3_Account";
            grpCustomer.Tag = "New_Concord_3_Account";
            EnableSheet(false);
        }

        /// <summary>
        /// Enables or disables controls on the Panel and Customer group boxes
        /// </summary>
        private void EnableSheet(bool blnFlag)
        {
            this.grpPanel.Enabled = blnFlag;
            this.grpCustomer.Enabled = blnFlag;
        }
        #endregion

        #region Private Event Methods

        private void btnSelectCustomer_Click(System.Object sender, System.EventArgs e)
        {
            // Refuses to open the picker when the workflow has no customers, showing a resource
            // message with a Hand icon instead.
            if (this.Workflow.Customers.Count <= 0)
            {
                MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("1349"), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // The picker is built from modMain.gbl_Workflow, not from this.Workflow.
            frmLinkCust frmCustomerList = new frmLinkCust(modMain.gbl_Workflow);

            if (frmCustomerList.ShowDialog() == DialogResult.OK)
            {
                // Only on OK is the chosen customer stored on NewAccount and copied field by field
                // into the customer text boxes. Cancelling leaves both unchanged.
                this.NewAccount.Customer = frmCustomerList.SelectedCustomer;
                this.txtCity.Text = NewAccount.Customer.City;
                this.txtCountry.Text = NewAccount.Customer.Country;
                this.txtID.Text = NewAccount.Customer.CustomerAccount;
                this.txtFax.Text = NewAccount.Customer.Fax;
                this.txtFirstname.Text = NewAccount.Customer.FirstName;
                this.txtLastname.Text = NewAccount.Customer.LastName;
                this.txtMiddleInitial.Text = NewAccount.Customer.MiddleInitial;
                this.txtPhone.Text = NewAccount.Customer.Phone;
                this.txtState.Text = NewAccount.Customer.State;
                this.txtStreetAddress.Text = NewAccount.Customer.Street;
                this.txtZipcode.Text = NewAccount.Customer.ZipCode;
            }
            // Forms shown with ShowDialog are not disposed when they close, so the picker is
            // disposed here on both paths.
            frmCustomerList.Dispose();
        }

        /// <summary>
        /// Looks for the template whose panel type matches the current selection and whose ID
        /// matches the selected template, then loads that template's security defaults. With no
        /// selected template or no match, the codes are left as they are.
        /// </summary>
        private void cboPanelTemplate_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            int id = SelectedPanelDefinition_BaseObjectID;
            if (SelectedTemplate != null)
            {
                foreach (IPanelTemplate template in this.Workflow.PanelTemplates)
                {
                    if (template.PanelTypeID == id && template.ID == SelectedTemplate.ID)
                    {
                        LoadDefaultSecurityValues(template.PanelID, template.PanelTypeID);
                        break;
                    }
                }
            }
        }

        private void txtAccountNumber_TextChanged(System.Object sender, System.EventArgs e)
        {
            // Apply and OK are enabled only when the account number is not blank and
            // ValidateObjectString accepts it for the panel account row. Empty or whitespace-only
            // text disables both.
            if (!String.IsNullOrWhiteSpace(txtAccountNumber.Text))
            {
                if (ValidateObjectString(ROWIDS.ROWID_PANEL_ACCOUNT, this.txtAccountNumber.Text))
                {
                    btnApply.Enabled = true;
                    btnOK.Enabled = true;
                }
                else
                {
                    btnApply.Enabled = false;
                    btnOK.Enabled = false;
                }
            }
            else
            {
                btnApply.Enabled = false;
                btnOK.Enabled = false;
            }

        }

        private void txtAccountNumber_LostFocus(object sender, EventArgs e)
        {
            // Reruns the same check on focus loss. Null arguments are fine because the handler
            // never reads sender or e.
            txtAccountNumber_TextChanged(null, null);
        }
        #endregion

        #region Panel Methods

        private void cboPanelTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Lets pending window messages run before the wait cursor is shown for the slower work
            // below.
            Application.DoEvents();
            Cursor.Current = Cursors.WaitCursor;

            // Each list item matches exactly one of these casts, so one field holds the selection
            // and the other becomes null. Later code relies on this to choose between the two
            // definition kinds.
            m_SelectedPanelDefinition = cboPanelTypes.SelectedItem as IPanelDefinition;
            m_SelectedPanelDefinition2 = cboPanelTypes.SelectedItem as CDeviceDefinition;
  
            this.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_CREATE") + " " + SelectedPanelDefinition_Name + " " + EDUIRes.ResourceStrings.LoadString("NEWACCNT_ACCNT");

            var id = SelectedPanelDefinition_BaseObjectID;
            NewAccount.Panel.Type.ID = id;
            NewAccount.Panel.Type.Name = SelectedPanelDefinition_Name;

            // The previous details object is released only when it is an IPanelInstance. Other
            // kinds are just dropped when the field is reset.
            if (m_PanelDetails != null && m_PanelDetails is PanelDefinition.IPanelInstance)
            {
                Workflow.ReleasePanelDetails(m_PanelDetails);
            }

            m_PanelDetails = null;
            // IsPDO2 selects the second-generation factory. Both factories take the type ID as a
            // string.
            if (IsPDO2)
            {
                m_PanelDetails = Workflow.CreatePanelDetails2(id.ToString());
            }
            else
            {
                m_PanelDetails = Workflow.CreatePanelDetails(id.ToString());
            }

            // The phone-number alias is looked up here, but its property decides the dealer code
            // box. With no property, the box is cleared and read-only; otherwise it is editable
            // and limited by the property's pattern.
            IPropertyAlias oPropertyAlias = Workflow.PropertyAliases[PROPERTY_ALIAS.PANEL_PHONE_NUMBER, NewAccount.Panel.Type];
            dynamic oPalObject = null;
            // This lookup also requires a non-empty PropID. The later alias lookups check only
            // that the alias exists.
            if (oPropertyAlias != null && oPropertyAlias.PropID.Length > 0)
                oPalObject = PanelDetails(oPropertyAlias.PropID);

            // oPalObject is dynamic, so the SetMaxLength overload is chosen at run time from the
            // object's actual PanelDefinition or PanelDefinition2 type.
            if(oPalObject == null) {
                this.txtDealerCode.ReadOnly = true;
                this.txtDealerCode.Text = "";
            } else {
                this.txtDealerCode.ReadOnly = false;
                SetMaxLength(oPalObject, this.txtDealerCode);
            }

            oPropertyAlias = Workflow.PropertyAliases[PROPERTY_ALIAS.PANEL_VERSION_NUMBER, NewAccount.Panel.Type];
            oPalObject = null;
            if (oPropertyAlias != null)
                oPalObject = PanelDetails(oPropertyAlias.PropID);

            // The version combo is emptied before an enumeration may refill it, so values from the
            // previous panel type never remain.
            cboVersion.Items.Clear();
            cboVersion.Text = "";
            if (oPalObject != null)
                SetVersionEnum(oPalObject);
            this.txtVersion.Visible = false;
            this.txtVersion.Enabled = false;

            // When no enumeration default set the text, the version falls back to the panel type's
            // Revision. It is added as a list item only if it is not empty.
            if (string.IsNullOrEmpty(cboVersion.Text) && Workflow.PanelTypes.Contains(id.ToString()))
            {
                cboVersion.Text = Workflow.PanelTypes[id.ToString()].Revision;
                if (cboVersion.Text.Length > 0)
                    cboVersion.Items.Add(cboVersion.Text);
            }
            // The account number limit goes back to 20 before any pattern override. Clearing the
            // text raises TextChanged if it had text, which disables Apply and OK.
            this.txtAccountNumber.MaxLength = 20;
            this.txtAccountNumber.Text = "";

            oPropertyAlias = Workflow.PropertyAliases[PROPERTY_ALIAS.ACCOUNT_ACCOUNT_NUMBER, NewAccount.Panel.Type];
            oPalObject = null;
            if (oPropertyAlias != null)
                oPalObject = PanelDetails(oPropertyAlias.PropID);

            if (oPalObject != null)
                SetMaxLength(oPalObject, this.txtAccountNumber);
            // Input is forced to upper case only when key char 'E' is valid for the panel account
            // row and 'V' is not. Every other combination leaves normal casing.
            if (ValidateObjectKeyChar(ROWIDS.ROWID_PANEL_ACCOUNT, 'E') && !ValidateObjectKeyChar(ROWIDS.ROWID_PANEL_ACCOUNT, 'V'))
            {
                txtAccountNumber.CharacterCasing = CharacterCasing.Upper;
            }
            else
            {
                txtAccountNumber.CharacterCasing = CharacterCasing.Normal;
            }

            // Reloading templates may auto-select a default and so refresh the security codes.
            LoadPanelTemplates(id);

            // Reset the list of modules for each panel selection. 
            m_ModuleList.Clear();

            // Module controls appear only for an IPanelDefinition that lists at least one
            // sub-device. A CDeviceDefinition selection always hides them, because
            // m_SelectedPanelDefinition is then null.
            if(m_SelectedPanelDefinition != null && m_SelectedPanelDefinition.SupportedSubDevices != null && m_SelectedPanelDefinition.SupportedSubDevices.Count > 0)
            {
                btnAddModules.Visible = true;
                lblModules.Visible = true;
            }
            else
            {
                btnAddModules.Visible = false;
                lblModules.Visible = false;
            }

            // The serial number and discover controls are hidden first, so only type ID 310 shows
            // them and they never stay visible from an earlier selection.
            lblSerialNumber.Visible = false;
            txtSerialNumber.Visible = false;
            btnDiscover.Visible = false;

            switch(NewAccount.Panel.Type.ID)
            {
                case 310:
                    lblSerialNumber.Visible = true;
                    txtSerialNumber.Visible = true;
                    btnDiscover.Visible = true;
                    break;
            }

            // The groups become enabled only once a panel type has been processed.
            EnableSheet(true);
            Cursor.Current = Cursors.Default;
        }

        #endregion

        #region Private Util Methods

        /// <summary>
        /// Applies the pattern's maxLength only when the first restriction is RT_PATTERN. A null
        /// object, a missing restriction or any other restriction type leaves the box's current
        /// limit unchanged.
        /// </summary>
        private void SetMaxLength(PanelDefinition.IObjectInstance obj, TextBox txtBox)
        {
            if(obj != null && obj.Restrictions != null)
            {
                PanelDefinition.IRestriction restriction = obj.Restrictions.Restriction;

                if(restriction != null && restriction.Type == PanelDefinition.RESTRICTION_TYPE.RT_PATTERN)
                {
                    // This cast doesn't seem redundant, because it's doing type casting
                    // to an interface type constructed at runtime, which the compiler
                    // can't predict.  The cast triggers a query interface and returns
                    // the interface pointer associated with the interface type name
                    // passed as a parameter.
                    txtBox.MaxLength = ((PanelDefinition.IStringPattern)restriction).maxLength;
                }
            }
        }

        /// <summary>
        /// Fills the version combo with the enumeration's names, shows and enables it, and sets its
        /// text to the enumeration's default. Other restriction types leave the combo as the caller
        /// cleared it.
        /// </summary>
        private void SetVersionEnum(PanelDefinition.IObjectInstance obj)
        {
            if(obj != null && obj.Restrictions != null && obj.Restrictions.Restriction != null && obj.Restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.RT_ENUMERATION)
            {
                PanelDefinition.IEnumeratedType enumeration = obj.Restrictions.Restriction as PanelDefinition.IEnumeratedType;

                this.cboVersion.Items.AddRange(enumeration.GetNames());
                this.cboVersion.Enabled = true;
                this.cboVersion.Visible = true;
                this.cboVersion.Text = enumeration.DefaultValue.ToString();
            }
        }

        /// <summary>
        /// PanelDefinition2 counterpart of the overload above, where the restriction hangs directly
        /// off the object. A non-pattern or missing restriction leaves the limit unchanged.
        /// </summary>
        private void SetMaxLength(PanelDefinition2.CObjectInstance obj, TextBox txtBox)
        {
            if (obj != null && obj.Restriction != null && obj.Restriction.Type == PanelDefinition2.RESTRICTION_TYPE.RT_PATTERN)
            {
                var pattern = obj.Restriction as PanelDefinition2.CRestrictionPattern;
                txtBox.MaxLength = pattern.maxLength;
            }
        }

        #endregion
    }
}
