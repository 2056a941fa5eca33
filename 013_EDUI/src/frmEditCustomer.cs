/*
 * Edits one customer record in a dialog, writing changes straight into the caller's customer
 * object. The constructor builds the controls, keeps the workflow and customer, then calls
 * setUISettings. That method loads captions through the workflow's LoadString, sets a length or
 * character pattern on each TextBoxEx, and copies the customer's properties into the boxes. OK
 * needs a non-blank last name, copies the trimmed text back into the same object and sets
 * DialogResult to OK. Cancel only sets DialogResult, so the customer is left as it was.
 */
#pragma warning disable 1591
using System;

using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using MelraRio;

namespace EDUI
{
	/// <summary>
	/// Edit Customer Account Screen.
	/// </summary>
    public class frmEditCustomer : System.Windows.Forms.Form
    {

        #region "Enums"

		/// <summary>
		/// Row ids
		/// </summary>
        protected enum ROWIDS:int
        {
			/// <summary>
			/// Ordinals run from 0 upward, and the numbers in the Tag strings set in
			/// InitializeComponent equal them; for example, txtCustomerID has Tag "2", which is
			/// ROWID_CUSTOMER_ACCOUNT, and txtBranchOffice has "20", which is
			/// ROWID_CUSTOMER_BRANCHOFFICE.
			/// </summary>
			ROWID_CUSTOMER_HEADER,
			ROWID_CUSTOMER_ID_HEADER,
			ROWID_CUSTOMER_ACCOUNT,
			ROWID_CUSTOMER_LASTNAME,
			ROWID_CUSTOMER_MIDDLE_INITIAL,
			ROWID_CUSTOMER_FIRSTNAME,
			ROWID_CUSTOMER_ADDRESS_HEADER,
			ROWID_CUSTOMER_ADDRESS_STREET,
			ROWID_CUSTOMER_ADDRESS_CITY,
			ROWID_CUSTOMER_ADDRESS_STATE,
			ROWID_CUSTOMER_ADDRESS_ZIP,
			ROWID_CUSTOMER_ADDRESS_COUNTRY,
			ROWID_CUSTOMER_CONTACT_HEADER,
			ROWID_CUSTOMER_PHONE,
			ROWID_CUSTOMER_FAX,
			ROWID_CUSTOMER_CONTACTPHONE2,
			ROWID_CUSTOMER_CONTACTPHONE3,
			ROWID_CUSTOMER_CONTACTPHONE4,
			ROWID_CUSTOMER_CONTACTPHONE5,
			ROWID_CUSTOMER_PASSWORD,
			ROWID_CUSTOMER_BRANCHOFFICE,
			/// <summary>
			/// Equals 21, the number of members declared before it.
			/// </summary>
			ROWCOUNT
        }

        #endregion

        /// <summary>
        /// Supplies every localized caption and message through LoadString; it stays null until the
        /// constructor assigns it.
        /// </summary>
        private EDUIWorkflowInterfaces.IPanelAccountWorkflow	m_Workflow=null;
		internal MelraRio.TextBoxEx			txtBranchOffice;
		internal System.Windows.Forms.Label			lblBranchOffice;
		internal MelraRio.TextBoxEx			txtPassword;
		internal MelraRio.TextBoxEx			txtContactPhone5;
		internal System.Windows.Forms.Label			lblPassword;
		internal System.Windows.Forms.Label			lblContactPh5;
		internal MelraRio.TextBoxEx			txtContactPhone4;
		internal System.Windows.Forms.Label			lblContactPh4;
		internal MelraRio.TextBoxEx			txtContactPhone3;
		internal MelraRio.TextBoxEx			txtContactPhone2;
		internal MelraRio.TextBoxEx			txtFax;
		internal MelraRio.TextBoxEx			txtPhone;
		internal System.Windows.Forms.Label			lblContactPh3;
		internal System.Windows.Forms.Label			lblContactPh2;
		internal System.Windows.Forms.Label			lblFax;
		internal System.Windows.Forms.Label			lblPhone;
		internal System.Windows.Forms.Button			btnOK;
		internal System.Windows.Forms.Button			btnCancel;

        /// <summary>
        /// The caller's own customer object; OK writes the edits into it, so the caller sees them
        /// without any copy being returned.
        /// </summary>
        private EDUIWorkflowInterfaces.ICustomer m_Customer=null;
		internal MelraRio.TextBoxEx txtCustomerID;
		internal MelraRio.TextBoxEx txtLastName;
		internal MelraRio.TextBoxEx txtMiddleInitial;
		internal MelraRio.TextBoxEx txtFirstName;
		internal MelraRio.TextBoxEx txtZipCode;
		internal MelraRio.TextBoxEx txtState;
		internal MelraRio.TextBoxEx txtCity;
		internal MelraRio.TextBoxEx txtStreet;
		internal MelraRio.TextBoxEx txtCountry;
		internal System.Windows.Forms.GroupBox grpBxID;
		internal System.Windows.Forms.Label lblFirstName;
		internal System.Windows.Forms.Label lblMI;
		internal System.Windows.Forms.Label lblLastName;
		internal System.Windows.Forms.Label lblID;
		internal System.Windows.Forms.GroupBox grpBxAddress;
		internal System.Windows.Forms.Label lblCountry;
		internal System.Windows.Forms.Label lblZipCode;
		internal System.Windows.Forms.Label lblState;
		internal System.Windows.Forms.Label lblCity;
		internal System.Windows.Forms.Label lblStreet;
		internal System.Windows.Forms.GroupBox grpBxContact;
		private System.ComponentModel.IContainer components = null;

		#region " Constructor "
        /// <summary>
        /// The parameters are taken by ref but never reassigned here. InitializeComponent must run
        /// first because setUISettings writes to the controls it creates, and both fields must be
        /// set before that call, since setUISettings dereferences them.
        /// </summary>
        public frmEditCustomer(ref EDUIWorkflowInterfaces.ICustomer customerItem, ref EDUIWorkflowInterfaces.IPanelAccountWorkflow workflow) : base()
        {
            InitializeComponent();
            m_Workflow=workflow;
            m_Customer=customerItem;
			setUISettings();
        }
		#endregion

		#region "Dispose"
		/// <summary>
		/// Components in the container are released only on an explicit dispose, not when called
		/// from a finalizer.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEditCustomer));
            this.grpBxID = new System.Windows.Forms.GroupBox();
            this.txtFirstName = new MelraRio.TextBoxEx();
            this.txtMiddleInitial = new MelraRio.TextBoxEx();
            this.txtLastName = new MelraRio.TextBoxEx();
            this.txtCustomerID = new MelraRio.TextBoxEx();
            this.lblFirstName = new System.Windows.Forms.Label();
            this.lblMI = new System.Windows.Forms.Label();
            this.lblLastName = new System.Windows.Forms.Label();
            this.lblID = new System.Windows.Forms.Label();
            this.grpBxAddress = new System.Windows.Forms.GroupBox();
            this.txtCountry = new MelraRio.TextBoxEx();
            this.lblCountry = new System.Windows.Forms.Label();
            this.txtZipCode = new MelraRio.TextBoxEx();
            this.txtState = new MelraRio.TextBoxEx();
            this.txtCity = new MelraRio.TextBoxEx();
            this.txtStreet = new MelraRio.TextBoxEx();
            this.lblZipCode = new System.Windows.Forms.Label();
            this.lblState = new System.Windows.Forms.Label();
            this.lblCity = new System.Windows.Forms.Label();
            this.lblStreet = new System.Windows.Forms.Label();
            this.grpBxContact = new System.Windows.Forms.GroupBox();
            this.txtBranchOffice = new MelraRio.TextBoxEx();
            this.lblBranchOffice = new System.Windows.Forms.Label();
            this.txtPassword = new MelraRio.TextBoxEx();
            this.txtContactPhone5 = new MelraRio.TextBoxEx();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblContactPh5 = new System.Windows.Forms.Label();
            this.txtContactPhone4 = new MelraRio.TextBoxEx();
            this.lblContactPh4 = new System.Windows.Forms.Label();
            this.txtContactPhone3 = new MelraRio.TextBoxEx();
            this.txtContactPhone2 = new MelraRio.TextBoxEx();
            this.txtFax = new MelraRio.TextBoxEx();
            this.txtPhone = new MelraRio.TextBoxEx();
            this.lblContactPh3 = new System.Windows.Forms.Label();
            this.lblContactPh2 = new System.Windows.Forms.Label();
            this.lblFax = new System.Windows.Forms.Label();
            this.lblPhone = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpBxID.SuspendLayout();
            this.grpBxAddress.SuspendLayout();
            this.grpBxContact.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpBxID
            // 
            this.grpBxID.Controls.Add(this.txtFirstName);
            this.grpBxID.Controls.Add(this.txtMiddleInitial);
            this.grpBxID.Controls.Add(this.txtLastName);
            this.grpBxID.Controls.Add(this.txtCustomerID);
            this.grpBxID.Controls.Add(this.lblFirstName);
            this.grpBxID.Controls.Add(this.lblMI);
            this.grpBxID.Controls.Add(this.lblLastName);
            this.grpBxID.Controls.Add(this.lblID);
            resources.ApplyResources(this.grpBxID, "grpBxID");
            this.grpBxID.Name = "grpBxID";
            this.grpBxID.TabStop = false;
            // 
            // txtFirstName
            // 
            this.txtFirstName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFirstName.CallBackRequired = false;
            resources.ApplyResources(this.txtFirstName, "txtFirstName");
            this.txtFirstName.Name = "txtFirstName";
            this.txtFirstName.RegularExpression = "";
            this.txtFirstName.Tag = "5";
            // 
            // txtMiddleInitial
            // 
            this.txtMiddleInitial.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMiddleInitial.CallBackRequired = false;
            resources.ApplyResources(this.txtMiddleInitial, "txtMiddleInitial");
            this.txtMiddleInitial.Name = "txtMiddleInitial";
            this.txtMiddleInitial.RegularExpression = "^[A-Za-z]{0,1}$";
            this.txtMiddleInitial.Tag = "4";
            // 
            // txtLastName
            // 
            this.txtLastName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtLastName.CallBackRequired = false;
            resources.ApplyResources(this.txtLastName, "txtLastName");
            this.txtLastName.Name = "txtLastName";
            this.txtLastName.RegularExpression = "";
            this.txtLastName.Tag = "3";
            // 
            // txtCustomerID
            // 
            this.txtCustomerID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCustomerID.CallBackRequired = false;
            resources.ApplyResources(this.txtCustomerID, "txtCustomerID");
            this.txtCustomerID.Name = "txtCustomerID";
            this.txtCustomerID.RegularExpression = "";
            this.txtCustomerID.Tag = "2";
            // 
            // lblFirstName
            // 
            resources.ApplyResources(this.lblFirstName, "lblFirstName");
            this.lblFirstName.Name = "lblFirstName";
            // 
            // lblMI
            // 
            resources.ApplyResources(this.lblMI, "lblMI");
            this.lblMI.Name = "lblMI";
            // 
            // lblLastName
            // 
            resources.ApplyResources(this.lblLastName, "lblLastName");
            this.lblLastName.Name = "lblLastName";
            // 
            // lblID
            // 
            resources.ApplyResources(this.lblID, "lblID");
            this.lblID.Name = "lblID";
            // 
            // grpBxAddress
            // 
            resources.ApplyResources(this.grpBxAddress, "grpBxAddress");
            this.grpBxAddress.Controls.Add(this.txtCountry);
            this.grpBxAddress.Controls.Add(this.lblCountry);
            this.grpBxAddress.Controls.Add(this.txtZipCode);
            this.grpBxAddress.Controls.Add(this.txtState);
            this.grpBxAddress.Controls.Add(this.txtCity);
            this.grpBxAddress.Controls.Add(this.txtStreet);
            this.grpBxAddress.Controls.Add(this.lblZipCode);
            this.grpBxAddress.Controls.Add(this.lblState);
            this.grpBxAddress.Controls.Add(this.lblCity);
            this.grpBxAddress.Controls.Add(this.lblStreet);
            this.grpBxAddress.Name = "grpBxAddress";
            this.grpBxAddress.TabStop = false;
            // 
            // txtCountry
            // 
            this.txtCountry.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCountry.CallBackRequired = false;
            resources.ApplyResources(this.txtCountry, "txtCountry");
            this.txtCountry.Name = "txtCountry";
            this.txtCountry.RegularExpression = "";
            this.txtCountry.Tag = "11";
            // 
            // lblCountry
            // 
            resources.ApplyResources(this.lblCountry, "lblCountry");
            this.lblCountry.Name = "lblCountry";
            // 
            // txtZipCode
            // 
            this.txtZipCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtZipCode.CallBackRequired = false;
            resources.ApplyResources(this.txtZipCode, "txtZipCode");
            this.txtZipCode.Name = "txtZipCode";
            this.txtZipCode.RegularExpression = "";
            this.txtZipCode.Tag = "10";
            // 
            // txtState
            // 
            this.txtState.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtState.CallBackRequired = false;
            resources.ApplyResources(this.txtState, "txtState");
            this.txtState.Name = "txtState";
            this.txtState.RegularExpression = "";
            this.txtState.Tag = "9";
            // 
            // txtCity
            // 
            this.txtCity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCity.CallBackRequired = false;
            resources.ApplyResources(this.txtCity, "txtCity");
            this.txtCity.Name = "txtCity";
            this.txtCity.RegularExpression = "";
            this.txtCity.Tag = "8";
            // 
            // txtStreet
            // 
            this.txtStreet.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtStreet.CallBackRequired = false;
            resources.ApplyResources(this.txtStreet, "txtStreet");
            this.txtStreet.Name = "txtStreet";
            this.txtStreet.RegularExpression = "";
            this.txtStreet.Tag = "7";
            // 
            // lblZipCode
            // 
            resources.ApplyResources(this.lblZipCode, "lblZipCode");
            this.lblZipCode.Name = "lblZipCode";
            // 
            // lblState
            // 
            resources.ApplyResources(this.lblState, "lblState");
            this.lblState.Name = "lblState";
            // 
            // lblCity
            // 
            resources.ApplyResources(this.lblCity, "lblCity");
            this.lblCity.Name = "lblCity";
            // 
            // lblStreet
            // 
            resources.ApplyResources(this.lblStreet, "lblStreet");
            this.lblStreet.Name = "lblStreet";
            // 
            // grpBxContact
            // 
            resources.ApplyResources(this.grpBxContact, "grpBxContact");
            this.grpBxContact.Controls.Add(this.txtBranchOffice);
            this.grpBxContact.Controls.Add(this.lblBranchOffice);
            this.grpBxContact.Controls.Add(this.txtPassword);
            this.grpBxContact.Controls.Add(this.txtContactPhone5);
            this.grpBxContact.Controls.Add(this.lblPassword);
            this.grpBxContact.Controls.Add(this.lblContactPh5);
            this.grpBxContact.Controls.Add(this.txtContactPhone4);
            this.grpBxContact.Controls.Add(this.lblContactPh4);
            this.grpBxContact.Controls.Add(this.txtContactPhone3);
            this.grpBxContact.Controls.Add(this.txtContactPhone2);
            this.grpBxContact.Controls.Add(this.txtFax);
            this.grpBxContact.Controls.Add(this.txtPhone);
            this.grpBxContact.Controls.Add(this.lblContactPh3);
            this.grpBxContact.Controls.Add(this.lblContactPh2);
            this.grpBxContact.Controls.Add(this.lblFax);
            this.grpBxContact.Controls.Add(this.lblPhone);
            this.grpBxContact.Name = "grpBxContact";
            this.grpBxContact.TabStop = false;
            // 
            // txtBranchOffice
            // 
            this.txtBranchOffice.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtBranchOffice.CallBackRequired = false;
            resources.ApplyResources(this.txtBranchOffice, "txtBranchOffice");
            this.txtBranchOffice.Name = "txtBranchOffice";
            this.txtBranchOffice.RegularExpression = "";
            this.txtBranchOffice.Tag = "20";
            // 
            // lblBranchOffice
            // 
            resources.ApplyResources(this.lblBranchOffice, "lblBranchOffice");
            this.lblBranchOffice.Name = "lblBranchOffice";
            // 
            // txtPassword
            // 
            this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPassword.CallBackRequired = false;
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.RegularExpression = "";
            this.txtPassword.Tag = "19";
            // 
            // txtContactPhone5
            // 
            this.txtContactPhone5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtContactPhone5.CallBackRequired = false;
            resources.ApplyResources(this.txtContactPhone5, "txtContactPhone5");
            this.txtContactPhone5.Name = "txtContactPhone5";
            this.txtContactPhone5.RegularExpression = "";
            this.txtContactPhone5.Tag = "18";
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // lblContactPh5
            // 
            resources.ApplyResources(this.lblContactPh5, "lblContactPh5");
            this.lblContactPh5.Name = "lblContactPh5";
            // 
            // txtContactPhone4
            // 
            this.txtContactPhone4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtContactPhone4.CallBackRequired = false;
            resources.ApplyResources(this.txtContactPhone4, "txtContactPhone4");
            this.txtContactPhone4.Name = "txtContactPhone4";
            this.txtContactPhone4.RegularExpression = "";
            this.txtContactPhone4.Tag = "17";
            // 
            // lblContactPh4
            // 
            resources.ApplyResources(this.lblContactPh4, "lblContactPh4");
            this.lblContactPh4.Name = "lblContactPh4";
            // 
            // txtContactPhone3
            // 
            this.txtContactPhone3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtContactPhone3.CallBackRequired = false;
            resources.ApplyResources(this.txtContactPhone3, "txtContactPhone3");
            this.txtContactPhone3.Name = "txtContactPhone3";
            this.txtContactPhone3.RegularExpression = "";
            this.txtContactPhone3.Tag = "16";
            // 
            // txtContactPhone2
            // 
            this.txtContactPhone2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtContactPhone2.CallBackRequired = false;
            resources.ApplyResources(this.txtContactPhone2, "txtContactPhone2");
            this.txtContactPhone2.Name = "txtContactPhone2";
            this.txtContactPhone2.RegularExpression = "";
            this.txtContactPhone2.Tag = "15";
            // 
            // txtFax
            // 
            this.txtFax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFax.CallBackRequired = false;
            resources.ApplyResources(this.txtFax, "txtFax");
            this.txtFax.Name = "txtFax";
            this.txtFax.RegularExpression = "";
            this.txtFax.Tag = "14";
            // 
            // txtPhone
            // 
            this.txtPhone.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPhone.CallBackRequired = false;
            resources.ApplyResources(this.txtPhone, "txtPhone");
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.RegularExpression = "";
            this.txtPhone.Tag = "13";
            // 
            // lblContactPh3
            // 
            resources.ApplyResources(this.lblContactPh3, "lblContactPh3");
            this.lblContactPh3.Name = "lblContactPh3";
            // 
            // lblContactPh2
            // 
            resources.ApplyResources(this.lblContactPh2, "lblContactPh2");
            this.lblContactPh2.Name = "lblContactPh2";
            // 
            // lblFax
            // 
            resources.ApplyResources(this.lblFax, "lblFax");
            this.lblFax.Name = "lblFax";
            // 
            // lblPhone
            // 
            resources.ApplyResources(this.lblPhone, "lblPhone");
            this.lblPhone.Name = "lblPhone";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmEditCustomer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpBxAddress);
            this.Controls.Add(this.grpBxID);
            this.Controls.Add(this.grpBxContact);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmEditCustomer";
            this.grpBxID.ResumeLayout(false);
            this.grpBxID.PerformLayout();
            this.grpBxAddress.ResumeLayout(false);
            this.grpBxAddress.PerformLayout();
            this.grpBxContact.ResumeLayout(false);
            this.grpBxContact.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

		#region "Private methods - UI Settings"

		/// <summary>
		/// Most labels get the loaded string plus a colon; the state and country labels and the
		/// group boxes use their strings as loaded. The patterns set here replace those given in
		/// InitializeComponent, and the field values are filled last from m_Customer.
		/// </summary>
		private void setUISettings()
		{
			// set labels text
			this.lblID.Text			=m_Workflow.LoadString("700")+":";
			this.lblLastName.Text	=m_Workflow.LoadString("702")+":";
			this.lblMI.Text			=m_Workflow.LoadString("704")+":";
			this.lblFirstName.Text	=m_Workflow.LoadString("703")+":";
			this.lblStreet.Text		=m_Workflow.LoadString("705")+":";
			this.lblCity.Text		=m_Workflow.LoadString("706")+":";
			this.lblZipCode.Text	=m_Workflow.LoadString("708")+":";
			this.lblPhone.Text		=m_Workflow.LoadString("710")+":";
			this.lblFax.Text		=m_Workflow.LoadString("711")+":";
			this.lblContactPh2.Text	=m_Workflow.LoadString("CUSTHDR13")+":";
			this.lblContactPh3.Text	=m_Workflow.LoadString("CUSTHDR14")+":";
			this.lblContactPh4.Text	=m_Workflow.LoadString("CUSTHDR15")+":";
			this.lblContactPh5.Text	=m_Workflow.LoadString("CUSTHDR16")+":";
			this.lblPassword.Text	=m_Workflow.LoadString("CUSTHDR17")+":";
			this.lblBranchOffice.Text=m_Workflow.LoadString("CUSTHDR18")+":";

			this.btnOK.Text					=m_Workflow.LoadString("1325");
			this.btnCancel.Text				=m_Workflow.LoadString("1327");
			this.grpBxID.Text				=m_Workflow.LoadString("CUSTEDIT_GRPIDENTIFY");
			this.grpBxContact.Text			=m_Workflow.LoadString("CUSTEDIT_CONTACT");
			this.grpBxAddress.Text			=m_Workflow.LoadString("CUSTEDIT_ADDRESS");
			this.lblState.Text				=m_Workflow.LoadString("CUSTEDIT_STATE");
			this.lblCountry.Text			=m_Workflow.LoadString("CUSTEDIT_COUNTRY");

			// An ID of -1 or 0 marks a customer not yet saved, which gets caption "748"; any other
			// ID, such as 42, gets "750".
			if (m_Customer.ID==-1 || m_Customer.ID==0)
			{
				this.Text=m_Workflow.LoadString("748");
			}
			else
			{
				this.Text=m_Workflow.LoadString("750");
			}
	
			// setting the regular expressions
			this.txtCustomerID.RegularExpression="^.{0,30}$";
			this.txtLastName.RegularExpression="^.{0,50}$";
			this.txtMiddleInitial.RegularExpression=@"^[A-Za-z]{0,1}$";
			this.txtFirstName.RegularExpression="^.{0,50}$";
			this.txtStreet.RegularExpression="^.{0,60}$";
			this.txtCity.RegularExpression=@"^.{0,30}$";
			this.txtState.RegularExpression=@"^.{0,15}$";
			this.txtZipCode.RegularExpression=@"^.{0,15}$";
			this.txtCountry.RegularExpression=@"^.{0,30}$";
			// Phone and fax allow only digits and the characters '-', '#', ',' and '*', at most 24
			// of them. "555-1234#2" matches, "(555)" does not, and an empty box matches because
			// the count may be zero.
			this.txtPhone.RegularExpression=@"^[0-9\-\#\,\*]{0,24}$";
			this.txtFax.RegularExpression=@"^[0-9\-\#\,\*]{0,24}$";
			this.txtContactPhone2.RegularExpression=@"^.{0,30}$";
			this.txtContactPhone3.RegularExpression=@"^.{0,30}$";
			this.txtContactPhone4.RegularExpression=@"^.{0,30}$";
			this.txtContactPhone5.RegularExpression=@"^.{0,30}$";
			this.txtPassword.RegularExpression=@"^.{0,30}$";
			this.txtBranchOffice.RegularExpression=@"^.{0,50}$";

			// setting the fields values
			this.txtCustomerID.Text		=m_Customer.CustomerAccount;
			this.txtLastName.Text		=m_Customer.LastName; 
			this.txtMiddleInitial.Text	=m_Customer.MiddleInitial;
			this.txtFirstName.Text		=m_Customer.FirstName; 
			this.txtStreet.Text			=m_Customer.Street; 
			this.txtCity.Text			=m_Customer.City; 
			this.txtState.Text			=m_Customer.State; 
			this.txtZipCode.Text		=m_Customer.ZipCode;
			this.txtCountry.Text		=m_Customer.Country;
			this.txtPhone.Text			=m_Customer.Phone;
			this.txtFax.Text			=m_Customer.Fax;
			this.txtContactPhone2.Text	=m_Customer.ContactPhone2;
			this.txtContactPhone3.Text	=m_Customer.ContactPhone3;
			this.txtContactPhone4.Text	=m_Customer.ContactPhone4;
			this.txtContactPhone5.Text	=m_Customer.ContactPhone5;
			this.txtPassword.Text		=m_Customer.Password;
			this.txtBranchOffice.Text	=m_Customer.BranchOffice;
		}

		#endregion

		#region "Event Handlers - Buttons"

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Trim makes a last name of only spaces count as empty. Returning without setting
			// DialogResult keeps the form open, so the user can correct the field that now has
			// focus.
			if (this.txtLastName.Text.Trim()=="")
			{
				MessageBox.Show(m_Workflow.LoadString("745"), this.Text,MessageBoxButtons.OK,MessageBoxIcon.Information);
				this.txtLastName.Focus();
				return;
			}

			// Each value is trimmed before it is stored, so "  Smith " is saved as "Smith".
			// Nothing is written unless the last-name check above passes.
			m_Customer.CustomerAccount	=this.txtCustomerID.Text.Trim();
			m_Customer.LastName			=this.txtLastName.Text.Trim();
			m_Customer.MiddleInitial	=this.txtMiddleInitial.Text.Trim();
			m_Customer.FirstName		=this.txtFirstName.Text.Trim();
			m_Customer.Street			=this.txtStreet.Text.Trim();
			m_Customer.City				=this.txtCity.Text.Trim();
			m_Customer.State			=this.txtState.Text.Trim();
			m_Customer.ZipCode			=this.txtZipCode.Text.Trim();
			m_Customer.Country			=this.txtCountry.Text.Trim();
			m_Customer.Phone			=this.txtPhone.Text.Trim();
			m_Customer.Fax				=this.txtFax.Text.Trim();
			m_Customer.ContactPhone2	=this.txtContactPhone2.Text.Trim();
			m_Customer.ContactPhone3	=this.txtContactPhone3.Text.Trim();
			m_Customer.ContactPhone4	=this.txtContactPhone4.Text.Trim();
			m_Customer.ContactPhone5	=this.txtContactPhone5.Text.Trim();
			m_Customer.Password			=this.txtPassword.Text.Trim();
			m_Customer.BranchOffice		=this.txtBranchOffice.Text.Trim();
			// The dialog has no fields for these two, so they are cleared only for an unsaved
			// customer and an existing customer keeps what it held before.
			if (m_Customer.ID==-1 || m_Customer.ID==0)
			{
				m_Customer.CustomerClass	="";
				m_Customer.UserDefined		="";
			}

			// On a form shown with ShowDialog, setting DialogResult closes it and passes this
			// value back to the caller.
			this.DialogResult=DialogResult.OK;
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The customer object is not touched on this path, so nothing typed in the boxes
			// reaches it.
			this.DialogResult=DialogResult.Cancel;
		}

		#endregion
    }
}
