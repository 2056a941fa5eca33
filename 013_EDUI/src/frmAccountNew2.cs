/*
 * A dialog for creating a new panel account. Its fields hold the designer-built controls plus
 * state for the chosen panel definition, the account, device discovery, panel details and selected
 * sub-modules. The constructor hooks the Closing handler and builds the controls with
 * InitializeComponent. It then applies localized captions, creates the account sheet and fills the
 * panel type, folder and extension lists, leaving OK and Apply disabled. Dispose releases the
 * designer component container along with the form.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Management;
using PanelDefinition;
using PanelDefinition2;
using PanelTemplateCtl;
using Validation2;

namespace EDUI
{
    public partial class frmAccountNew2 : Form
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.ComboBox cboPanelTypes;
        internal System.Windows.Forms.Label lblPanelTypes;
        internal System.Windows.Forms.Label lblAccountNumber;
        internal System.Windows.Forms.TextBox txtAccountNumber;
        internal System.Windows.Forms.Label lblAccountExtension;
        internal System.Windows.Forms.ComboBox cboAccountExtension;
        internal System.Windows.Forms.TextBox txtDownloaderCode;
        internal System.Windows.Forms.Label lblDownloaderCode;
        internal System.Windows.Forms.TextBox txtDealerCode;
        internal System.Windows.Forms.Label lblDealerCode;
        internal System.Windows.Forms.TextBox txtPanelPhone;
        internal System.Windows.Forms.Label lblPanelPhone;
        internal System.Windows.Forms.Label lblPanelTemplate;
        internal System.Windows.Forms.ComboBox cboPanelTemplate;
        internal System.Windows.Forms.Label lblFolder;
        internal System.Windows.Forms.ComboBox cboFolder;
        internal System.Windows.Forms.TextBox txtComment;
        internal System.Windows.Forms.Label lblComment;
        internal System.Windows.Forms.Label lblID;
        internal System.Windows.Forms.TextBox txtID;
        internal System.Windows.Forms.Label lblName;
        internal System.Windows.Forms.TextBox txtPhone;
        internal System.Windows.Forms.Label lblPhone;
        internal System.Windows.Forms.TextBox txtFax;
        internal System.Windows.Forms.Label lblFax;
        internal System.Windows.Forms.Button btnSelectCustomer;
        internal System.Windows.Forms.Label lblStreetAddress;
        internal System.Windows.Forms.TextBox txtStreetAddress;
        internal System.Windows.Forms.TextBox txtLastname;
        internal System.Windows.Forms.TextBox txtFirstname;
        internal System.Windows.Forms.TextBox txtMiddleInitial;
        internal System.Windows.Forms.Label lblCity;
        internal System.Windows.Forms.TextBox txtCity;
        internal System.Windows.Forms.Label lblState;
        internal System.Windows.Forms.TextBox txtState;
        internal System.Windows.Forms.Label lblCountry;
        internal System.Windows.Forms.TextBox txtCountry;
        internal System.Windows.Forms.Label lblZipcode;
        internal System.Windows.Forms.TextBox txtZipcode;
        internal System.Windows.Forms.GroupBox grpPanel;
        internal System.Windows.Forms.TabControl TabControl1;
        internal System.Windows.Forms.TabPage TabPage1;
        internal System.Windows.Forms.TabPage TabPage2;
        internal System.Windows.Forms.Button btnOK;
        internal System.Windows.Forms.Button btnApply;
        internal System.Windows.Forms.Button btnCancel;
        internal System.Windows.Forms.Label lblVersion;
        internal System.Windows.Forms.TextBox txtVersion;
        internal System.Windows.Forms.ComboBox cboVersion;
        internal System.Windows.Forms.Button btnAddModules;
        internal System.Windows.Forms.Label lblModules;
        internal System.Windows.Forms.ErrorProvider ErrorProvider1;
        internal System.Windows.Forms.ToolTip ToolTip1;
        private System.Windows.Forms.TextBox txtSerialNumber;
        private System.Windows.Forms.Label lblSerialNumber;
        private System.Windows.Forms.Button btnDiscover;
        internal System.Windows.Forms.GroupBox grpCustomer;
        /// <summary>
        /// Both selected-definition fields, one typed from each panel definition library, start as
        /// null, so any code reading them must cope with that until one is assigned.
        /// </summary>
        IPanelDefinition m_SelectedPanelDefinition = null;
        PanelDefinition2.CDeviceDefinition m_SelectedPanelDefinition2 = null;
        protected EDUIWorkflowInterfaces.IPanelAccount m_Account = null;
        /// <summary>
        /// Unlike the other state fields, the error object is created eagerly, so it is never null
        /// when the form's code first reaches it.
        /// </summary>
        protected __UIError.CError m_UIError = new __UIError.CError();
        protected Ace.CA.ICADeviceDiscovery m_discovery = null;
        protected string m_deviceId = null;
        protected dynamic m_PanelDetails = null;

        /// <summary>
        /// Keyed by int, so enumeration returns modules in ascending key order. Adding a key that
        /// already exists throws ArgumentException rather than replacing the entry.
        /// </summary>
        private SortedList<int, frmAcctNewModules.SubModule> m_ModuleList = new SortedList<int, frmAcctNewModules.SubModule>();


        #region " Constructors / destructors "

        /// <summary>
        /// The order matters here: InitializeComponent must run before any control is touched,
        /// because the captions and list loaders below all dereference designer-created controls.
        /// </summary>
        public frmAccountNew2(EDUIWorkflowInterfaces.IPanelAccountWorkflow workflow)
        {
            this.Closing += this.frmAccountNew2_Closing;

            //This call is required by the Windows Form Designer.
            this.InitializeComponent();

            // Set after InitializeComponent so it overrides the designer font. Child controls that
            // do not set their own font inherit it through the ambient Font property.
            this.Font = System.Drawing.SystemFonts.MessageBoxFont;
            // The leading "&" makes the first character of the localized caption the Alt-key
            // mnemonic. Only OK gets one; the other buttons use the loaded text as is.
            btnOK.Text = "&" + EDUIRes.ResourceStrings.LoadString("NEWACCNT_BTNOK");
            btnCancel.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_BTNCLS");
            btnSelectCustomer.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_BTNEXSTCUST");
            lblPanelTypes.Text = EDUIRes.ResourceStrings.LoadString("1650");
            btnApply.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_BTNAPPLY");
            ToolTip1.SetToolTip(cboVersion, EDUIRes.ResourceStrings.LoadString("NEWACCNT_VERSION_TOOLTIP"));
            this.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_CREATENEWACC");

            // Sheet creation and panel-type loading run before the buttons are disabled and the
            // folder and extension lists are filled.
            this.CreateNewAccountSheet();
            LoadPanelTypes();
            // OK and Apply start disabled; nothing in the constructor turns them back on.
            btnApply.Enabled = false;
            btnOK.Enabled = false;
            LoadFolders();
            LoadAccountExtensions();

        }

        /// <summary>
        /// Designer components are released only when disposing is true, meaning an explicit
        /// Dispose rather than finalization. base.Dispose runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }







        #endregion
    }




}
