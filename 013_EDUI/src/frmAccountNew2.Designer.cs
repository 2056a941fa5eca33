#pragma warning disable 1591

namespace EDUI
{
    partial class frmAccountNew2
    {
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cboPanelTypes = new System.Windows.Forms.ComboBox();
            this.lblPanelTypes = new System.Windows.Forms.Label();
            this.lblAccountNumber = new System.Windows.Forms.Label();
            this.txtAccountNumber = new System.Windows.Forms.TextBox();
            this.lblAccountExtension = new System.Windows.Forms.Label();
            this.cboAccountExtension = new System.Windows.Forms.ComboBox();
            this.txtDownloaderCode = new System.Windows.Forms.TextBox();
            this.lblDownloaderCode = new System.Windows.Forms.Label();
            this.txtDealerCode = new System.Windows.Forms.TextBox();
            this.lblDealerCode = new System.Windows.Forms.Label();
            this.txtPanelPhone = new System.Windows.Forms.TextBox();
            this.lblPanelPhone = new System.Windows.Forms.Label();
            this.lblPanelTemplate = new System.Windows.Forms.Label();
            this.cboPanelTemplate = new System.Windows.Forms.ComboBox();
            this.lblFolder = new System.Windows.Forms.Label();
            this.cboFolder = new System.Windows.Forms.ComboBox();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.lblComment = new System.Windows.Forms.Label();
            this.lblID = new System.Windows.Forms.Label();
            this.txtID = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.txtPhone = new System.Windows.Forms.TextBox();
            this.lblPhone = new System.Windows.Forms.Label();
            this.txtFax = new System.Windows.Forms.TextBox();
            this.lblFax = new System.Windows.Forms.Label();
            this.btnSelectCustomer = new System.Windows.Forms.Button();
            this.lblStreetAddress = new System.Windows.Forms.Label();
            this.txtStreetAddress = new System.Windows.Forms.TextBox();
            this.txtLastname = new System.Windows.Forms.TextBox();
            this.txtFirstname = new System.Windows.Forms.TextBox();
            this.txtMiddleInitial = new System.Windows.Forms.TextBox();
            this.lblCity = new System.Windows.Forms.Label();
            this.txtCity = new System.Windows.Forms.TextBox();
            this.lblState = new System.Windows.Forms.Label();
            this.txtState = new System.Windows.Forms.TextBox();
            this.lblCountry = new System.Windows.Forms.Label();
            this.txtCountry = new System.Windows.Forms.TextBox();
            this.lblZipcode = new System.Windows.Forms.Label();
            this.txtZipcode = new System.Windows.Forms.TextBox();
            this.grpPanel = new System.Windows.Forms.GroupBox();
            this.TabControl1 = new System.Windows.Forms.TabControl();
            this.TabPage1 = new System.Windows.Forms.TabPage();
            this.TabPage2 = new System.Windows.Forms.TabPage();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblVersion = new System.Windows.Forms.Label();
            this.txtVersion = new System.Windows.Forms.TextBox();
            this.cboVersion = new System.Windows.Forms.ComboBox();
            this.btnAddModules = new System.Windows.Forms.Button();
            this.lblModules = new System.Windows.Forms.Label();
            this.txtSerialNumber = new System.Windows.Forms.TextBox();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.btnDiscover = new System.Windows.Forms.Button();
            this.grpCustomer = new System.Windows.Forms.GroupBox();
            this.ErrorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.TabControl1.SuspendLayout();
            this.TabPage1.SuspendLayout();
            this.TabPage2.SuspendLayout();
            this.grpPanel.SuspendLayout();
            this.grpCustomer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider1)).BeginInit();
            this.SuspendLayout();
            //
            // lblPanelTypes
            //
            this.lblPanelTypes.Location = new System.Drawing.Point(12, 15);
            this.lblPanelTypes.Name = "lblPanelTypes";
            this.lblPanelTypes.Size = new System.Drawing.Size(100, 20);
            //
            // cboPanelTypes
            //
            this.cboPanelTypes.Location = new System.Drawing.Point(118, 12);
            this.cboPanelTypes.Name = "cboPanelTypes";
            this.cboPanelTypes.Size = new System.Drawing.Size(260, 21);
            this.cboPanelTypes.TabIndex = 0;
            this.cboPanelTypes.SelectedIndexChanged += new System.EventHandler(this.cboPanelTypes_SelectedIndexChanged);
            this.cboPanelTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            //
            // TabControl1
            //
            this.TabControl1.Location = new System.Drawing.Point(12, 44);
            this.TabControl1.Name = "TabControl1";
            this.TabControl1.Size = new System.Drawing.Size(460, 380);
            this.TabControl1.TabIndex = 1;
            this.TabControl1.Controls.Add(this.TabPage1);
            this.TabControl1.Controls.Add(this.TabPage2);
            //
            // TabPage1
            //
            this.TabPage1.Location = new System.Drawing.Point(4, 22);
            this.TabPage1.Name = "TabPage1";
            this.TabPage1.Size = new System.Drawing.Size(452, 354);
            //
            // TabPage2
            //
            this.TabPage2.Location = new System.Drawing.Point(4, 22);
            this.TabPage2.Name = "TabPage2";
            this.TabPage2.Size = new System.Drawing.Size(452, 354);
            //
            // grpPanel
            //
            this.grpPanel.Location = new System.Drawing.Point(6, 6);
            this.grpPanel.Name = "grpPanel";
            this.grpPanel.Size = new System.Drawing.Size(440, 340);
            this.TabPage1.Controls.Add(this.grpPanel);
            //
            // grpCustomer
            //
            this.grpCustomer.Location = new System.Drawing.Point(6, 6);
            this.grpCustomer.Name = "grpCustomer";
            this.grpCustomer.Size = new System.Drawing.Size(440, 340);
            this.TabPage2.Controls.Add(this.grpCustomer);
            //
            // lblAccountNumber
            //
            this.lblAccountNumber.Location = new System.Drawing.Point(10, 25);
            this.lblAccountNumber.Name = "lblAccountNumber";
            this.lblAccountNumber.Size = new System.Drawing.Size(140, 20);
            this.grpPanel.Controls.Add(this.lblAccountNumber);
            //
            // txtAccountNumber
            //
            this.txtAccountNumber.Location = new System.Drawing.Point(156, 22);
            this.txtAccountNumber.Name = "txtAccountNumber";
            this.txtAccountNumber.Size = new System.Drawing.Size(200, 21);
            this.txtAccountNumber.TabIndex = 0;
            this.txtAccountNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAccountNumber_KeyPress);
            this.txtAccountNumber.Validating += new System.ComponentModel.CancelEventHandler(this.txtAccountNumber_Validating);
            this.txtAccountNumber.TextChanged += new System.EventHandler(this.txtAccountNumber_TextChanged);
            this.txtAccountNumber.LostFocus += new System.EventHandler(this.txtAccountNumber_LostFocus);
            this.grpPanel.Controls.Add(this.txtAccountNumber);
            //
            // lblAccountExtension
            //
            this.lblAccountExtension.Location = new System.Drawing.Point(10, 53);
            this.lblAccountExtension.Name = "lblAccountExtension";
            this.lblAccountExtension.Size = new System.Drawing.Size(140, 20);
            this.grpPanel.Controls.Add(this.lblAccountExtension);
            //
            // cboAccountExtension
            //
            this.cboAccountExtension.Location = new System.Drawing.Point(156, 50);
            this.cboAccountExtension.Name = "cboAccountExtension";
            this.cboAccountExtension.Size = new System.Drawing.Size(200, 21);
            this.cboAccountExtension.TabIndex = 1;
            this.cboAccountExtension.SelectedIndexChanged += new System.EventHandler(this.cboAccountExtension_SelectedIndexChanged);
            this.grpPanel.Controls.Add(this.cboAccountExtension);
            //
            // lblDownloaderCode
            //
            this.lblDownloaderCode.Location = new System.Drawing.Point(10, 81);
            this.lblDownloaderCode.Name = "lblDownloaderCode";
            this.lblDownloaderCode.Size = new System.Drawing.Size(140, 20);
            this.grpPanel.Controls.Add(this.lblDownloaderCode);
            //
            // txtDownloaderCode
            //
            this.txtDownloaderCode.Location = new System.Drawing.Point(156, 78);
            this.txtDownloaderCode.Name = "txtDownloaderCode";
            this.txtDownloaderCode.Size = new System.Drawing.Size(200, 21);
            this.txtDownloaderCode.TabIndex = 2;
            this.txtDownloaderCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDownloaderCode_KeyPress);
            this.txtDownloaderCode.Validating += new System.ComponentModel.CancelEventHandler(this.txtDownloaderCode_Validating);
            this.txtDownloaderCode.TextChanged += new System.EventHandler(this.txtDownloaderCode_TextChanged);
            this.grpPanel.Controls.Add(this.txtDownloaderCode);
            //
            // lblDealerCode
            //
            this.lblDealerCode.Location = new System.Drawing.Point(10, 109);
            this.lblDealerCode.Name = "lblDealerCode";
            this.lblDealerCode.Size = new System.Drawing.Size(140, 20);
            this.grpPanel.Controls.Add(this.lblDealerCode);
            //
            // txtDealerCode
            //
            this.txtDealerCode.Location = new System.Drawing.Point(156, 106);
            this.txtDealerCode.Name = "txtDealerCode";
            this.txtDealerCode.Size = new System.Drawing.Size(200, 21);
            this.txtDealerCode.TabIndex = 3;
            this.txtDealerCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDealerCode_KeyPress);
            this.txtDealerCode.Validating += new System.ComponentModel.CancelEventHandler(this.txtDealerCode_Validating);
            this.txtDealerCode.TextChanged += new System.EventHandler(this.txtDealerCode_TextChanged);
            this.grpPanel.Controls.Add(this.txtDealerCode);
            //
            // lblPanelPhone
            //
            this.lblPanelPhone.Location = new System.Drawing.Point(10, 137);
            this.lblPanelPhone.Name = "lblPanelPhone";
            this.lblPanelPhone.Size = new System.Drawing.Size(140, 20);
            this.grpPanel.Controls.Add(this.lblPanelPhone);
            //
            // txtPanelPhone
            //
            this.txtPanelPhone.Location = new System.Drawing.Point(156, 134);
            this.txtPanelPhone.Name = "txtPanelPhone";
            this.txtPanelPhone.Size = new System.Drawing.Size(200, 21);
            this.txtPanelPhone.TabIndex = 4;
            this.txtPanelPhone.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPanelPhone_KeyPress);
            this.txtPanelPhone.Validating += new System.ComponentModel.CancelEventHandler(this.txtPanelPhone_Validating);
            this.txtPanelPhone.TextChanged += new System.EventHandler(this.txtPanelPhone_TextChanged);
            this.grpPanel.Controls.Add(this.txtPanelPhone);
            //
            // lblPanelTemplate
            //
            this.lblPanelTemplate.Location = new System.Drawing.Point(10, 165);
            this.lblPanelTemplate.Name = "lblPanelTemplate";
            this.lblPanelTemplate.Size = new System.Drawing.Size(140, 20);
            this.grpPanel.Controls.Add(this.lblPanelTemplate);
            //
            // cboPanelTemplate
            //
            this.cboPanelTemplate.Location = new System.Drawing.Point(156, 162);
            this.cboPanelTemplate.Name = "cboPanelTemplate";
            this.cboPanelTemplate.Size = new System.Drawing.Size(200, 21);
            this.cboPanelTemplate.TabIndex = 5;
            this.cboPanelTemplate.SelectedIndexChanged += new System.EventHandler(this.cboPanelTemplate_SelectedIndexChanged);
            this.grpPanel.Controls.Add(this.cboPanelTemplate);
            //
            // lblFolder
            //
            this.lblFolder.Location = new System.Drawing.Point(10, 193);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new System.Drawing.Size(140, 20);
            this.grpPanel.Controls.Add(this.lblFolder);
            //
            // cboFolder
            //
            this.cboFolder.Location = new System.Drawing.Point(156, 190);
            this.cboFolder.Name = "cboFolder";
            this.cboFolder.Size = new System.Drawing.Size(200, 21);
            this.cboFolder.TabIndex = 6;
            this.grpPanel.Controls.Add(this.cboFolder);
            //
            // lblVersion
            //
            this.lblVersion.Location = new System.Drawing.Point(10, 221);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(140, 20);
            this.grpPanel.Controls.Add(this.lblVersion);
            //
            // txtVersion
            //
            this.txtVersion.Location = new System.Drawing.Point(156, 218);
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.Size = new System.Drawing.Size(200, 21);
            this.txtVersion.TabIndex = 7;
            this.txtVersion.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtVersion_KeyPress);
            this.txtVersion.Validating += new System.ComponentModel.CancelEventHandler(this.txtVersion_Validating);
            this.txtVersion.TextChanged += new System.EventHandler(this.txtVersion_TextChanged);
            this.grpPanel.Controls.Add(this.txtVersion);
            //
            // lblSerialNumber
            //
            this.lblSerialNumber.Location = new System.Drawing.Point(10, 249);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Size = new System.Drawing.Size(140, 20);
            this.lblSerialNumber.Text = "Serial Number:";
            this.grpPanel.Controls.Add(this.lblSerialNumber);
            //
            // txtSerialNumber
            //
            this.txtSerialNumber.Location = new System.Drawing.Point(156, 246);
            this.txtSerialNumber.Name = "txtSerialNumber";
            this.txtSerialNumber.Size = new System.Drawing.Size(200, 21);
            this.txtSerialNumber.TabIndex = 8;
            this.txtSerialNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSerialNumber_KeyPress);
            this.txtSerialNumber.Validating += new System.ComponentModel.CancelEventHandler(this.txtSerialNumber_Validating);
            this.txtSerialNumber.TextChanged += new System.EventHandler(this.txtSerialNumber_TextChanged);
            this.grpPanel.Controls.Add(this.txtSerialNumber);
            //
            // lblComment
            //
            this.lblComment.Location = new System.Drawing.Point(10, 277);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(140, 20);
            this.grpPanel.Controls.Add(this.lblComment);
            //
            // txtComment
            //
            this.txtComment.Location = new System.Drawing.Point(156, 274);
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new System.Drawing.Size(200, 21);
            this.txtComment.TabIndex = 9;
            this.txtComment.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtComment_KeyPress);
            this.txtComment.Validating += new System.ComponentModel.CancelEventHandler(this.txtComment_Validating);
            this.txtComment.TextChanged += new System.EventHandler(this.txtComment_TextChanged);
            this.grpPanel.Controls.Add(this.txtComment);
            //
            // cboVersion
            //
            this.cboVersion.Location = new System.Drawing.Point(156, 218);
            this.cboVersion.Name = "cboVersion";
            this.cboVersion.Size = new System.Drawing.Size(200, 21);
            this.cboVersion.TabIndex = 7;
            this.grpPanel.Controls.Add(this.cboVersion);
            this.cboAccountExtension.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPanelTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            //
            // btnDiscover
            //
            this.btnDiscover.Location = new System.Drawing.Point(362, 245);
            this.btnDiscover.Name = "btnDiscover";
            this.btnDiscover.Size = new System.Drawing.Size(70, 23);
            this.btnDiscover.TabIndex = 10;
            this.btnDiscover.Click += new System.EventHandler(this.btnDiscover_Click);
            this.grpPanel.Controls.Add(this.btnDiscover);
            this.btnDiscover.Text = "Discover";
            this.btnDiscover.Visible = false;
            //
            // lblModules
            //
            this.lblModules.Location = new System.Drawing.Point(10, 305);
            this.lblModules.Name = "lblModules";
            this.lblModules.Size = new System.Drawing.Size(140, 20);
            this.grpPanel.Controls.Add(this.lblModules);
            this.lblModules.Text = "Modules:";
            this.lblModules.Visible = false;
            //
            // btnAddModules
            //
            this.btnAddModules.Location = new System.Drawing.Point(156, 302);
            this.btnAddModules.Name = "btnAddModules";
            this.btnAddModules.Size = new System.Drawing.Size(100, 23);
            this.btnAddModules.TabIndex = 11;
            this.btnAddModules.Click += new System.EventHandler(this.btnAddModules_Click);
            this.grpPanel.Controls.Add(this.btnAddModules);
            this.btnAddModules.Text = "Add...";
            this.btnAddModules.Visible = false;
            //
            // lblID
            //
            this.lblID.Location = new System.Drawing.Point(10, 25);
            this.lblID.Name = "lblID";
            this.lblID.Size = new System.Drawing.Size(150, 20);
            this.grpCustomer.Controls.Add(this.lblID);
            //
            // txtID
            //
            this.txtID.Location = new System.Drawing.Point(166, 22);
            this.txtID.Name = "txtID";
            this.txtID.Size = new System.Drawing.Size(200, 21);
            this.txtID.TabIndex = 0;
            this.txtID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtID_KeyPress);
            this.txtID.Validating += new System.ComponentModel.CancelEventHandler(this.txtID_Validating);
            this.grpCustomer.Controls.Add(this.txtID);
            //
            // lblName
            //
            this.lblName.Location = new System.Drawing.Point(10, 53);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(150, 20);
            this.grpCustomer.Controls.Add(this.lblName);
            //
            // txtLastname
            //
            this.txtLastname.Location = new System.Drawing.Point(166, 50);
            this.txtLastname.Name = "txtLastname";
            this.txtLastname.Size = new System.Drawing.Size(120, 21);
            this.txtLastname.TabIndex = 1;
            this.txtLastname.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLastname_KeyPress);
            this.txtLastname.Validating += new System.ComponentModel.CancelEventHandler(this.txtLastname_Validating);
            this.grpCustomer.Controls.Add(this.txtLastname);
            //
            // lblStreetAddress
            //
            this.lblStreetAddress.Location = new System.Drawing.Point(10, 81);
            this.lblStreetAddress.Name = "lblStreetAddress";
            this.lblStreetAddress.Size = new System.Drawing.Size(150, 20);
            this.grpCustomer.Controls.Add(this.lblStreetAddress);
            //
            // txtStreetAddress
            //
            this.txtStreetAddress.Location = new System.Drawing.Point(166, 78);
            this.txtStreetAddress.Name = "txtStreetAddress";
            this.txtStreetAddress.Size = new System.Drawing.Size(270, 21);
            this.txtStreetAddress.TabIndex = 2;
            this.txtStreetAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtStreetAddress_KeyPress);
            this.txtStreetAddress.Validating += new System.ComponentModel.CancelEventHandler(this.txtStreetAddress_Validating);
            this.grpCustomer.Controls.Add(this.txtStreetAddress);
            //
            // lblCity
            //
            this.lblCity.Location = new System.Drawing.Point(10, 109);
            this.lblCity.Name = "lblCity";
            this.lblCity.Size = new System.Drawing.Size(150, 20);
            this.grpCustomer.Controls.Add(this.lblCity);
            //
            // txtCity
            //
            this.txtCity.Location = new System.Drawing.Point(166, 106);
            this.txtCity.Name = "txtCity";
            this.txtCity.Size = new System.Drawing.Size(200, 21);
            this.txtCity.TabIndex = 3;
            this.txtCity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCity_KeyPress);
            this.txtCity.Validating += new System.ComponentModel.CancelEventHandler(this.txtCity_Validating);
            this.grpCustomer.Controls.Add(this.txtCity);
            //
            // lblState
            //
            this.lblState.Location = new System.Drawing.Point(10, 137);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(150, 20);
            this.grpCustomer.Controls.Add(this.lblState);
            //
            // txtState
            //
            this.txtState.Location = new System.Drawing.Point(166, 134);
            this.txtState.Name = "txtState";
            this.txtState.Size = new System.Drawing.Size(200, 21);
            this.txtState.TabIndex = 4;
            this.txtState.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtState_KeyPress);
            this.txtState.Validating += new System.ComponentModel.CancelEventHandler(this.txtState_Validating);
            this.grpCustomer.Controls.Add(this.txtState);
            //
            // lblCountry
            //
            this.lblCountry.Location = new System.Drawing.Point(10, 165);
            this.lblCountry.Name = "lblCountry";
            this.lblCountry.Size = new System.Drawing.Size(150, 20);
            this.grpCustomer.Controls.Add(this.lblCountry);
            //
            // txtCountry
            //
            this.txtCountry.Location = new System.Drawing.Point(166, 162);
            this.txtCountry.Name = "txtCountry";
            this.txtCountry.Size = new System.Drawing.Size(200, 21);
            this.txtCountry.TabIndex = 5;
            this.txtCountry.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCountry_KeyPress);
            this.txtCountry.Validating += new System.ComponentModel.CancelEventHandler(this.txtCountry_Validating);
            this.grpCustomer.Controls.Add(this.txtCountry);
            //
            // lblZipcode
            //
            this.lblZipcode.Location = new System.Drawing.Point(10, 193);
            this.lblZipcode.Name = "lblZipcode";
            this.lblZipcode.Size = new System.Drawing.Size(150, 20);
            this.grpCustomer.Controls.Add(this.lblZipcode);
            //
            // txtZipcode
            //
            this.txtZipcode.Location = new System.Drawing.Point(166, 190);
            this.txtZipcode.Name = "txtZipcode";
            this.txtZipcode.Size = new System.Drawing.Size(200, 21);
            this.txtZipcode.TabIndex = 6;
            this.txtZipcode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtZipcode_KeyPress);
            this.txtZipcode.Validating += new System.ComponentModel.CancelEventHandler(this.txtZipcode_Validating);
            this.grpCustomer.Controls.Add(this.txtZipcode);
            //
            // lblPhone
            //
            this.lblPhone.Location = new System.Drawing.Point(10, 221);
            this.lblPhone.Name = "lblPhone";
            this.lblPhone.Size = new System.Drawing.Size(150, 20);
            this.grpCustomer.Controls.Add(this.lblPhone);
            //
            // txtPhone
            //
            this.txtPhone.Location = new System.Drawing.Point(166, 218);
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.Size = new System.Drawing.Size(200, 21);
            this.txtPhone.TabIndex = 7;
            this.txtPhone.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPhone_KeyPress);
            this.txtPhone.Validating += new System.ComponentModel.CancelEventHandler(this.txtPhone_Validating);
            this.grpCustomer.Controls.Add(this.txtPhone);
            //
            // lblFax
            //
            this.lblFax.Location = new System.Drawing.Point(10, 249);
            this.lblFax.Name = "lblFax";
            this.lblFax.Size = new System.Drawing.Size(150, 20);
            this.grpCustomer.Controls.Add(this.lblFax);
            //
            // txtFax
            //
            this.txtFax.Location = new System.Drawing.Point(166, 246);
            this.txtFax.Name = "txtFax";
            this.txtFax.Size = new System.Drawing.Size(200, 21);
            this.txtFax.TabIndex = 8;
            this.txtFax.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFax_KeyPress);
            this.txtFax.Validating += new System.ComponentModel.CancelEventHandler(this.txtFax_Validating);
            this.grpCustomer.Controls.Add(this.txtFax);
            //
            // txtFirstname
            //
            this.txtFirstname.Location = new System.Drawing.Point(290, 50);
            this.txtFirstname.Name = "txtFirstname";
            this.txtFirstname.Size = new System.Drawing.Size(100, 21);
            this.txtFirstname.TabIndex = 20;
            this.txtFirstname.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFirstname_KeyPress);
            this.txtFirstname.Validating += new System.ComponentModel.CancelEventHandler(this.txtFirstname_Validating);
            this.grpCustomer.Controls.Add(this.txtFirstname);
            //
            // txtMiddleInitial
            //
            this.txtMiddleInitial.Location = new System.Drawing.Point(394, 50);
            this.txtMiddleInitial.Name = "txtMiddleInitial";
            this.txtMiddleInitial.Size = new System.Drawing.Size(30, 21);
            this.txtMiddleInitial.TabIndex = 21;
            this.txtMiddleInitial.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMiddleInitial_KeyPress);
            this.txtMiddleInitial.Validating += new System.ComponentModel.CancelEventHandler(this.txtMiddleInitial_Validating);
            this.grpCustomer.Controls.Add(this.txtMiddleInitial);
            //
            // btnSelectCustomer
            //
            this.btnSelectCustomer.Location = new System.Drawing.Point(166, 280);
            this.btnSelectCustomer.Name = "btnSelectCustomer";
            this.btnSelectCustomer.Size = new System.Drawing.Size(160, 23);
            this.btnSelectCustomer.TabIndex = 22;
            this.btnSelectCustomer.Click += new System.EventHandler(this.btnSelectCustomer_Click);
            this.grpCustomer.Controls.Add(this.btnSelectCustomer);
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(235, 432);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnApply
            //
            this.btnApply.Location = new System.Drawing.Point(316, 432);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 3;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            //
            // btnCancel
            //
            this.btnCancel.Location = new System.Drawing.Point(397, 432);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            //
            // ErrorProvider1
            //
            this.ErrorProvider1.ContainerControl = this;
            //
            // frmAccountNew2
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(484, 467);
            this.Controls.Add(this.lblPanelTypes);
            this.Controls.Add(this.cboPanelTypes);
            this.Controls.Add(this.TabControl1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAccountNew2";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TabControl1.ResumeLayout(false);
            this.TabPage1.ResumeLayout(false);
            this.TabPage2.ResumeLayout(false);
            this.grpPanel.ResumeLayout(false);
            this.grpPanel.PerformLayout();
            this.grpCustomer.ResumeLayout(false);
            this.grpCustomer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
#pragma warning restore 1591
