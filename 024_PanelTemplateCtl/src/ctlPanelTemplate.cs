/*
 * Hosts a panel template editor for one preselected panel definition: it lists that definition's
 * templates, loads the chosen one into a tab editor, and lets the operator add, apply changes to
 * or delete templates through the workflow object. On Load it localizes captions, sets up secured
 * buttons, fills and locks the panel type combo, then fills the template combo, and picking an
 * entry there calls LoadAccount. LoadAccount builds fresh panel details for the definition, loads
 * the template into them, and hands them to the tab editor and the one-row info grid. Those panel
 * details, held by CurrentAccount, are shared state. They are released with ReleasePanelDetails
 * followed by ClearDetails before each reload, after a save, on Close and on Dispose.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PanelDefinition;
using EDUIWorkflowInterfaces;
using EDUIHelp;
using PDOUI;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace PanelTemplateCtl
{
	public class ctlPanelTemplate : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private GroupBox _GroupBox2;
		
		internal virtual GroupBox GroupBox2
		{
			get { return _GroupBox2; }
			set { _GroupBox2 = value; }
		}
		
		private Button _btnDelete;
		
		internal virtual Button btnDelete
		{
			get { return _btnDelete; }
			set
			{
				// Each assignment unhooks btnDelete_Click from the old button and hooks it to the
				// new one, so only the current button raises it. Removing with a new delegate
				// works because delegates for the same method on the same target compare equal.
				// The same pattern is used by the other event-wired control properties.
				EventHandler value_Click = new EventHandler(this.btnDelete_Click);
				if (_btnDelete != null)
				{
					_btnDelete.Click -= value_Click;
				}
				_btnDelete = value;
				if (_btnDelete != null)
				{
					_btnDelete.Click += value_Click;
				}
			}
		}
		
		private Button _btnCancel;
		
		internal virtual Button btnCancel
		{
			get { return _btnCancel; }
			set
			{
				EventHandler value_Click = new EventHandler(this.btnCancel_Click);
				if (_btnCancel != null)
				{
					_btnCancel.Click -= value_Click;
				}
				_btnCancel = value;
				if (_btnCancel != null)
				{
					_btnCancel.Click += value_Click;
				}
			}
		}

		private GroupBox _GroupBox1;
		
		internal virtual GroupBox GroupBox1
		{
			get { return _GroupBox1; }
			set { _GroupBox1 = value; }
		}
		
		private ComboBox _cboPanelType;

		internal virtual ComboBox cboPanelType
		{
			get { return _cboPanelType; }
			set
			{
				// Selection changes on the panel type combo are routed to
				// cmbPanelType_SelectedIndexChanged; the combo is disabled once it has been
				// filled, so the operator cannot change it.
				EventHandler value_SelectedIndexChanged = new EventHandler(this.cmbPanelType_SelectedIndexChanged);
				if (_cboPanelType != null)
				{
					_cboPanelType.SelectedIndexChanged -= value_SelectedIndexChanged;
				}
				_cboPanelType = value;
				if (_cboPanelType != null)
				{
					_cboPanelType.SelectedIndexChanged += value_SelectedIndexChanged;
				}
			}
		}

		private Label _lblPanelType;
		
		internal virtual Label lblPanelType
		{
			get { return _lblPanelType; }
			set { _lblPanelType = value; }
		}
		
		private ComboBox _cboTemplates;

		internal virtual ComboBox cboTemplates
		{
			get { return _cboTemplates; }
			set
			{
				// Setting SelectedIndex anywhere in this class, including inside
				// PopulatePanelTemplates, reaches cboTemplates_SelectedIndexChanged and so reloads
				// the panel account.
				EventHandler value_SelectedIndexChanged = new EventHandler(this.cboTemplates_SelectedIndexChanged);
				if (_cboTemplates != null)
				{
					_cboTemplates.SelectedIndexChanged -= value_SelectedIndexChanged;
				}
				_cboTemplates = value;
				if (_cboTemplates != null)
				{
					_cboTemplates.SelectedIndexChanged += value_SelectedIndexChanged;
				}
			}
		}

		private Label _lblTemplates;
		
		internal virtual Label lblTemplates
		{
			get { return _lblTemplates; }
			set { _lblTemplates = value; }
		}
		
		private ProgressBar _pgbPDO;
		
		internal virtual ProgressBar pgbPDO
		{
			get { return _pgbPDO; }
			set { _pgbPDO = value; }
		}

		private Button _btnEdit;
		
		internal virtual Button btnEdit
		{
			get { return _btnEdit; }
			set
			{
				EventHandler value_Click = new EventHandler(this.btnEdit_Click);
				if (_btnEdit != null)
				{
					_btnEdit.Click -= value_Click;
				}
				_btnEdit = value;
				if (_btnEdit != null)
				{
					_btnEdit.Click += value_Click;
				}
			}
		}

		private Button _btnAdd;
		
		internal virtual Button btnAdd
		{
			get { return _btnAdd; }
			set
			{
				EventHandler value_Click = new EventHandler(this.btnAdd_Click);
				if (_btnAdd != null)
				{
					_btnAdd.Click -= value_Click;
				}
				_btnAdd = value;
				if (_btnAdd != null)
				{
					_btnAdd.Click += value_Click;
				}
			}
		}
		
		private WinAuth.SecurityExtender _SecurityExtender1;
		
		internal virtual WinAuth.SecurityExtender SecurityExtender1
		{
			get { return _SecurityExtender1; }
			set { _SecurityExtender1 = value; }
		}

		private Button _btnHelp;
		
		internal virtual Button btnHelp
		{
			get { return _btnHelp; }
			set
			{
				EventHandler value_Click = new EventHandler(this.btnHelp_Click);
				if (_btnHelp != null)
				{
					_btnHelp.Click -= value_Click;
				}
				_btnHelp = value;
				if (_btnHelp != null)
				{
					_btnHelp.Click += value_Click;
				}
			}
		}

		private TabControl_PanelTemplateEditor _m_PanelTabs;
		
		internal virtual TabControl_PanelTemplateEditor m_PanelTabs
		{
			get { return _m_PanelTabs; }
			set
			{
				// The tab editor reports edits through two events: ValueChangedEvent, which can
				// enable Apply, and InvalidValueEvent, which shows a message. Both handlers move
				// to whichever editor instance is assigned.
				PDOUI.InvalidPDOValueEventHandler value_InvalidValueEvent = new PDOUI.InvalidPDOValueEventHandler(this.PanelTabs_InvalidUIValueEvent);
				PDOUI.ValueChangedEventHandler value_ValueChangedEvent = new PDOUI.ValueChangedEventHandler(this.PanelTabs_ValueChangedEvent);
				if (_m_PanelTabs != null)
				{
					_m_PanelTabs.InvalidValueEvent -= value_InvalidValueEvent;
					_m_PanelTabs.ValueChangedEvent -= value_ValueChangedEvent;
				}
				_m_PanelTabs = value;
				if (_m_PanelTabs != null)
				{
					_m_PanelTabs.InvalidValueEvent += value_InvalidValueEvent;
					_m_PanelTabs.ValueChangedEvent += value_ValueChangedEvent;
				}
			}
		}

		/// <summary>
		/// Reading CurrentAccount here creates an empty account if none was ever loaded. The
		/// release below therefore runs only when panel details are actually attached.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// Release any panel objects still held
				if (!Information.IsNothing(CurrentAccount.Panel.PanelDetails))
				{
					((IWFSystem)m_Workflow).ReleasePanelDetails(CurrentAccount.Panel.PanelDetails);
					((IDevice)CurrentAccount.Panel).ClearDetails();
				}
			}
			base.Dispose(disposing);
		}

		[DebuggerStepThrough()]private void InitializeComponent()
		{
			this.GroupBox2 = new GroupBox();
			this.btnHelp = new Button();
			this.btnEdit = new Button();
			this.btnAdd = new Button();
			this.btnCancel = new Button();
			this.btnDelete = new Button();
			this.GroupBox1 = new GroupBox();
			this.lblTemplates = new Label();
			this.cboTemplates = new ComboBox();
			this.lblPanelType = new Label();
			this.cboPanelType = new ComboBox();
			this.pgbPDO = new ProgressBar();
			this.SecurityExtender1 = new WinAuth.SecurityExtender();
			this.m_PanelTabs = new TabControl_PanelTemplateEditor();
			this.GroupBox2.SuspendLayout();
			this.GroupBox1.SuspendLayout();
			this.SuspendLayout();
			//
			//GroupBox2
			//
			this.GroupBox2.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
			this.GroupBox2.Controls.Add(this.btnHelp);
			this.GroupBox2.Controls.Add(this.btnEdit);
			this.GroupBox2.Controls.Add(this.btnAdd);
			this.GroupBox2.Controls.Add(this.btnCancel);
			this.GroupBox2.Controls.Add(this.btnDelete);
			this.GroupBox2.Location = new System.Drawing.Point(8, 316);
            this.GroupBox2.Name = "GroupBox2";
            this.GroupBox2.Size = new System.Drawing.Size(736, 64);
			this.GroupBox2.TabIndex = 1;
            this.GroupBox2.TabStop = false;
			//
			//btnHelp
			//
			this.btnHelp.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            this.btnHelp.FlatStyle = FlatStyle.System;
            this.btnHelp.Location = new System.Drawing.Point(640, 24);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(80, 24);
            this.btnHelp.TabIndex = 7;
            this.btnHelp.Tag = "EDUI\\PanelTemplates.htm";
            this.btnHelp.Text = "Help";
			//
			//btnEdit
			//
			this.btnEdit.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            this.btnEdit.FlatStyle = FlatStyle.System;
            this.btnEdit.Location = new System.Drawing.Point(144, 24);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(104, 24);
            this.btnEdit.TabIndex = 3;
            this.btnEdit.Text = "Apply changes";
			//
			//btnAdd
			//
			this.btnAdd.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            this.btnAdd.FlatStyle = FlatStyle.System;
            this.btnAdd.Location = new System.Drawing.Point(24, 24);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(88, 24);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "New";
			//
			//btnCancel
			//
			this.btnCancel.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            this.btnCancel.FlatStyle = FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(512, 24);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 24);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Close";
			//
			//btnDelete
			//
			this.btnDelete.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            this.btnDelete.FlatStyle = FlatStyle.System;
            this.btnDelete.Location = new System.Drawing.Point(280, 24);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(88, 24);
            this.btnDelete.TabIndex = 4;
            this.btnDelete.Text = "Delete";
			//
			//GroupBox1
			//
			this.GroupBox1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
			this.GroupBox1.Controls.Add(this.lblTemplates);
			this.GroupBox1.Controls.Add(this.cboTemplates);
			this.GroupBox1.Controls.Add(this.lblPanelType);
			this.GroupBox1.Controls.Add(this.cboPanelType);
			this.GroupBox1.Location = new System.Drawing.Point(8, 0);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new System.Drawing.Size(736, 56);
			this.GroupBox1.TabIndex = 6;
            this.GroupBox1.TabStop = false;
			//
			//lblTemplates
			//
			this.lblTemplates.Location = new System.Drawing.Point(296, 24);
            this.lblTemplates.Name = "lblTemplates";
            this.lblTemplates.Size = new System.Drawing.Size(112, 21);
			this.lblTemplates.TabIndex = 3;
            this.lblTemplates.Text = "Templates";
			//
			//cboTemplates
			//
			this.cboTemplates.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboTemplates.Location = new System.Drawing.Point(408, 24);
            this.cboTemplates.Name = "cboTemplates";
            this.cboTemplates.Size = new System.Drawing.Size(184, 21);
			this.cboTemplates.TabIndex = 1;
			//
			//lblPanelType
			//
			this.lblPanelType.Location = new System.Drawing.Point(16, 24);
            this.lblPanelType.Name = "lblPanelType";
            this.lblPanelType.Size = new System.Drawing.Size(112, 21);
			this.lblPanelType.TabIndex = 1;
            this.lblPanelType.Text = "Panel Type";
			//
			//cboPanelType
			//
			this.cboPanelType.Location = new System.Drawing.Point(128, 24);
            this.cboPanelType.Name = "cboPanelType";
            this.cboPanelType.Size = new System.Drawing.Size(160, 21);
			this.cboPanelType.TabIndex = 0;
			//
			//pgbPDO
			//
			this.pgbPDO.Dock = DockStyle.Bottom;
			this.pgbPDO.Location = new System.Drawing.Point(0, 396);
            this.pgbPDO.Name = "pgbPDO";
            this.pgbPDO.Size = new System.Drawing.Size(760, 24);
            this.pgbPDO.TabIndex = 8;
			//
			//m_PanelTabs
			//
			this.m_PanelTabs.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.m_PanelTabs.DeviceDetails = (PanelDefinition.IDeviceInstance)null;
			this.m_PanelTabs.Location = new System.Drawing.Point(8, 64);
            this.m_PanelTabs.Multiline = true;
            this.m_PanelTabs.Name = "m_PanelTabs";
            this.m_PanelTabs.SelectedIndex = 0;
			this.m_PanelTabs.Size = new System.Drawing.Size(736, 244);
			this.m_PanelTabs.SizeMode = TabSizeMode.FillToRight;
			this.m_PanelTabs.TabIndex = 9;
			this.m_PanelTabs.TabSequence = (string[])null;
			//
			//ctlPanelTemplate
			//
			this.Controls.Add(this.m_PanelTabs);
			this.Controls.Add(this.pgbPDO);
			this.Controls.Add(this.GroupBox1);
			this.Controls.Add(this.GroupBox2);
			this.Name = "ctlPanelTemplate";
            this.Size = new System.Drawing.Size(760, 420);
			this.GroupBox2.ResumeLayout(false);
            this.GroupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
		}

		#region " Constructors"

		/// <summary>
		/// Constructor
		/// </summary>
		public ctlPanelTemplate(IPanelAccountWorkflow workflow, PanelDefinition.IPanelDefinition iSelectedPanelDef, EDUIWorkflowInterfaces.IOperator gblOperator)
		{
			// Load and Resize are hooked before InitializeComponent. Nothing panel-related happens
			// until Load fires, so the workflow, definition and operator stored below are in place
			// by then.
			this.Load += new System.EventHandler(ctlPanelTemplate_Load);
            this.Resize += new System.EventHandler(ctlPanelTemplate_Resize);

            m_HelpManager = new HelpManager();

			m_UIError = new __UIError.CError();

            //This call is required by the Windows.Forms Designer.
            InitializeComponent();

			//Set up the object variables
			m_Workflow = workflow;
			// This may be null. In that case the panel type list is left empty,
			// PopulatePanelTemplates adds no templates, and LoadAccount does nothing.
			m_SelectedPanelDef = iSelectedPanelDef;
			m_Operator = gblOperator;
		}

		#endregion

		#region " Protected Variables"

        /// <summary>
        /// Created on first use by the TemplateInfoSpread property rather than by the constructor.
        /// </summary>
        protected DataGridView m_TemplateInfoSpread;
		protected IPanelDefinition m_SelectedPanelDef;
		protected IPanelAccount m_CurrentAccount;
		/// <summary>
		/// Null until a template is selected in cboTemplates. The delete and apply handlers read
		/// this field directly, so they need a selection to exist.
		/// </summary>
		protected IPanelTemplate m_PanelTemplate;
		protected IPanelAccountWorkflow m_Workflow;
		protected IOperator m_Operator;

        private String m_strTabOrder;
        private String[] m_strTabOrderArray;

		private HelpManager m_HelpManager;

		private __UIError.CError m_UIError;

		#endregion

		#region " Protected Properties"

		protected IPanelAccountWorkflow Workflow
		{
			get { return m_Workflow; }
		}

		/// <summary>
		/// Lazily creates an empty account. LoadAccount nulls the field to force a fresh one.
		/// SaveAccount passes the field itself, so it depends on an account already having been
		/// created through this getter.
		/// </summary>
		protected IPanelAccount CurrentAccount
		{
			get
			{
				if (m_CurrentAccount == null)
				{
					m_CurrentAccount = new __UIWorkFlow.CPanelAccount();
				}
				return m_CurrentAccount;
			}
		}

		protected IPanelTemplate PanelTemplate
		{
			get
			{
				if (m_PanelTemplate == null)
				{
					m_PanelTemplate = new __UIWorkFlow.CPanelTemplate();
				}
				return m_PanelTemplate;
			}
		}

		/// <summary>
		/// The first read builds the grid, and CreateTemplateInfoControl also hands it to
		/// m_PanelTabs. From then on the same grid instance is reused.
		/// </summary>
		protected DataGridView TemplateInfoSpread
		{
			get
			{
				if (Information.IsNothing(m_TemplateInfoSpread))
				{
					CreateTemplateInfoControl();
				}
				return m_TemplateInfoSpread;
			}
		}

		protected IOperator Operator
		{
			get { return m_Operator; }
			set { m_Operator = value; }
		}

		#endregion

		#region " Protected Events"

        public delegate void CloseEventHandler();

		private CloseEventHandler CloseEvent;

        /// <summary>
        /// Occurs when a close is requested on the user control
        /// </summary>
        public event CloseEventHandler Close
        {
            // Lock-free subscribe: it combines the handler into a snapshot and swaps it in only if
            // CloseEvent still equals that snapshot. If another thread changed it in between,
            // CompareExchange returns the newer value and the loop retries with it.
            add
            {
                CloseEventHandler handler = CloseEvent;
                CloseEventHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    CloseEventHandler combinedEventHandler = (CloseEventHandler)System.Delegate.Combine(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref CloseEvent, combinedEventHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
            // Same retry loop as add, but it removes the handler; removing one that was never
            // added leaves the list unchanged.
            remove
            {
                CloseEventHandler handler = CloseEvent;
                CloseEventHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    CloseEventHandler removedEventHandler = (CloseEventHandler)System.Delegate.Remove(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref CloseEvent, removedEventHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
        }

		/// <summary>
		/// Security state is set before the lists are filled. Filling the templates selects the
		/// default entry, which loads the account right away. The wait cursor covers that load as
		/// well.
		/// </summary>
		protected void ctlPanelTemplate_Load(System.Object sender, System.EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			//Set the caption text with localized strings.
			SetCaptionText();

			SetSecurityEnabledState();

			//Set up the panel type combo box and then the master category list combo box
            if (!Information.IsNothing(m_SelectedPanelDef))
            {
                PopulatePanelTypeList(((IWFSystem)m_Workflow).PanelDefinitions);
            }
			PopulatePanelTemplates();

			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Releases any loaded panel details before raising Close. With no subscribers, the release
		/// is the only effect.
		/// </summary>
		private void btnCancel_Click(System.Object sender, System.EventArgs e)
		{
            if (!Information.IsNothing(CurrentAccount.Panel.PanelDetails))
            {
                ((IWFSystem)m_Workflow).ReleasePanelDetails(CurrentAccount.Panel.PanelDetails);
                ((IDevice)CurrentAccount.Panel).ClearDetails();
            }
			if (CloseEvent != null)
			{
				CloseEvent();
			}
		}
			
		/// <summary>
		/// Custom templates and the default template are refused with a message. Any other template
		/// is deleted by PanelID only after a Yes to the confirmation.
		/// </summary>
		private void btnDelete_Click(System.Object sender, System.EventArgs e)
		{
			if(m_PanelTemplate.IsCustom == true)
			{
                Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("1736"), MsgBoxStyle.Exclamation, EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_DELTEMPL"));
			}
			else if(m_PanelTemplate.IsDefault == true)
			{
                Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_DEFTEMP"), MsgBoxStyle.Exclamation, EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_DELTEMPL"));
			}
            else if (Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_DELPANTEMP") + " '" + m_PanelTemplate.Name + "'?",  MsgBoxStyle.Question | MsgBoxStyle.YesNo, EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_DEL")) == MsgBoxResult.Yes)
			{
                // On success the workflow's cached template list is refreshed before repopulating.
                // Repopulating with no argument reselects the default template, which then loads
                // in place of the deleted one.
                if (((IWFPanelTemplate)m_Workflow).DeletePanelTemplate(m_PanelTemplate.PanelID))
                {
                    ((IWFPanelTemplate)m_Workflow).RefreshPanelTemplates();
                    PopulatePanelTemplates();
                }
                else
                {
                    Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_FAILED"), MsgBoxStyle.Exclamation, EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_DELTEMPL"));
                }
			    
			}
		}

		protected void cmbPanelType_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			System.Windows.Forms.Cursor.Current = Cursors.Default;			
		}

		/// <summary>
		/// User clicks on one of the panel templates
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks></remarks>
		private void cboTemplates_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			// Index -1 means nothing is selected, for example in an empty list, so no load is
			// attempted.
			if (cboTemplates.SelectedIndex > -1) {
				// Let the user know we are doing something
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
					
				// Get the selected template
				m_PanelTemplate = (IPanelTemplate)cboTemplates.Items[cboTemplates.SelectedIndex];
					
				// Load all the tabs
				LoadAccount(m_PanelTemplate);

				// Reset the curosor
				System.Windows.Forms.Cursor.Current = Cursors.Default;						
			}
		}

		/// <summary>
		/// Edit a panel template
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks></remarks>
		private void btnEdit_Click(System.Object sender, System.EventArgs e)
		{
			// Only non-default templates are saved. After a successful save the held details are
			// released and the list is reloaded from the workflow.
			try {
				// Do not allow editing the default one
				if (m_PanelTemplate.IsDefault == false) {
					EDUIWorkflowInterfaces.IPanelTemplate oTempPanelTemplate = m_PanelTemplate;
					int nID = oTempPanelTemplate.ID;

					if (SaveAccount() == true) {
                        if (!Information.IsNothing(CurrentAccount.Panel.PanelDetails))
                        {
                            ((IWFSystem)m_Workflow).ReleasePanelDetails(CurrentAccount.Panel.PanelDetails);
                            ((IDevice)CurrentAccount.Panel).ClearDetails();
                        }
						((IWFPanelTemplate)m_Workflow).RefreshPanelTemplates();
						// Passing the saved template reselects the entry with the same type ID and
						// name. Through the selection handler, that rebuilds the panel details
						// from the stored template.
						PopulatePanelTemplates(m_PanelTemplate);
					}
				} else {
                    Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_DEF"), MsgBoxStyle.Critical, EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_EDITTEMP"));
				}
			} catch (System.Exception exc) {
                // Any exception from saving or reloading is shown and the control stays usable; it
                // is not rethrown.
                new __UIError.CError().DisplayMessageOnly(exc, ErrorStatus.CONTINUE_PROGRAM, ErrorSkip.NOROLLBACKERRORHANDLING | ErrorSkip.NOLOGERROR | ErrorSkip.NOMESSAGEBOX, DisplayButtons.btnHelp | DisplayButtons.btnContinue, MessageBoxType.MsgBoxExclamation, DefaultButton.btn1, EDUIWorkflowInterfaces.MessageAlignment.None);
			}
		}

		/// <summary>
		/// Add a new panel template
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks></remarks>
		private void btnAdd_Click(System.Object sender, System.EventArgs e)
		{
			// The type comes from the selected definition's BaseObjectID, which is also the key
			// PopulatePanelTemplates filters on, so the new template can show up in this list.
			IPanelTemplate panelTemplate = new __UIWorkFlow.CPanelTemplate();
			// The type comes from the selected panel definition, so it is right even when no
			// template has been loaded yet.
			panelTemplate.PanelTypeID = Information.IsNothing(m_SelectedPanelDef) ? CurrentAccount.Panel.Type.ID : m_SelectedPanelDef.BaseObjectID;
				
			// The template is passed by reference, so the dialog may replace it. The value read
			// afterwards is whatever the dialog left behind.
			frmTemplates oAddEditTemplatesForm = new frmTemplates(ref panelTemplate, m_Workflow);
			oAddEditTemplatesForm.ShowDialog();
				
			// If a template was added, the list is rebuilt and the one with the same type ID and
			// name is selected. Otherwise the first entry is selected.
			if (oAddEditTemplatesForm.TemplateAdded) {
				PopulatePanelTemplates(panelTemplate);
			}				

			// A form shown with ShowDialog is not disposed when it closes, so it is disposed
			// explicitly after its result is read.
			oAddEditTemplatesForm.Dispose();
		}

        private void ctlPanelTemplate_Resize(System.Object sender, EventArgs e)
        {
            // enforce a min size on the control
            // (if it gets too small, it will get clipped and become unusable)
            if (Width < 567)
            {
                // Setting Width here raises Resize again, but the second pass finds the width in
                // range. For example, a width of 500 becomes 567.
                Width = 567;
            }

            if (Height < 347)
            {
                Height = 347;
            }
        }

		/// <summary>
		/// The Tag holds the help topic path set in InitializeComponent.
		/// </summary>
		private void btnHelp_Click(System.Object sender, System.EventArgs e)
		{
			// Show the help page for this control
			ShowHTMLHelp(this, btnHelp.Tag.ToString());
		}

		/// <summary>
		/// Nothing is shown when the grid object has no instance. A null invalid value is shown as
		/// the text &lt;Nothing&gt; instead of calling ToString on it.
		/// </summary>
		private void PanelTabs_InvalidUIValueEvent(object sender, InvalidPDOValueEventArgs ive)
		{
			if (!Information.IsNothing(ive.GridObject.ObjectInstance)) {
                if (!Information.IsNothing(ive.InvalidValue))
                {
                    MessageBox.Show(
                        string.Format(EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_INVALID"), 
                                      ive.GridObject.ObjectInstance.FullName, 
                                      ive.InvalidValue.ToString()));
				}
                else
                {
                    MessageBox.Show(
                        string.Format(EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_INVALID"), 
                                      ive.GridObject.ObjectInstance.FullName, 
                                      "<Nothing>"));
                }
			}
		}

        /// <summary>
        /// The right is checked on the workflow's login operator, not on m_Operator, and needs the
        /// code "6" in its UserRights.
        /// </summary>
        private void PanelTabs_ValueChangedEvent(object sender, ValueChangedEventArgs e)
        {
            // If the user has permissions to edit the panel template, enable the apply button
            if (((IWFSystem)m_Workflow).GetLoginOperator().UserRights.Contains("6"))
            {
                btnEdit.Enabled = true;
            }
        }

		/// <summary>
		/// Builds a one-row grid with name, description and custom columns. Name and description
		/// are read-only; the custom check box stays editable. It always returns true.
		/// </summary>
		private bool CreateTemplateInfoControl()
		{
            m_TemplateInfoSpread = new DataGridView();

            m_TemplateInfoSpread.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_TemplateInfoSpread.Location = new System.Drawing.Point(0, 0);
            m_TemplateInfoSpread.Name = "Template Info Spread";
            m_TemplateInfoSpread.SelectionMode = DataGridViewSelectionMode.CellSelect;
            m_TemplateInfoSpread.Size = new System.Drawing.Size(800, 450);
            m_TemplateInfoSpread.TabIndex = 0;

            m_TemplateInfoSpread.AllowUserToAddRows = false;
            m_TemplateInfoSpread.AllowUserToDeleteRows = false;
            m_TemplateInfoSpread.AllowUserToOrderColumns = false;
            m_TemplateInfoSpread.AllowUserToResizeRows = false;
            m_TemplateInfoSpread.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_TemplateInfoSpread.RowHeadersVisible = false;
            m_TemplateInfoSpread.Columns.Add(new DataGridViewTextBoxColumn());
            m_TemplateInfoSpread.Columns.Add(new DataGridViewTextBoxColumn());
            m_TemplateInfoSpread.Columns.Add(new DataGridViewCheckBoxColumn());
            m_TemplateInfoSpread.Rows.Add(1);

            m_TemplateInfoSpread.Columns[0].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_NAME");
            m_TemplateInfoSpread.Columns[1].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_DESC");
            m_TemplateInfoSpread.Columns[2].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_CUSTOM");

            // Disable row header selection
			m_TemplateInfoSpread.RowHeadersVisible = false;

            m_TemplateInfoSpread[0, 0].ReadOnly = true;
            m_TemplateInfoSpread[0, 0].Style.ForeColor = System.Drawing.Color.Black;

            m_TemplateInfoSpread[1, 0].ReadOnly = true;
            m_TemplateInfoSpread[1, 0].Style.ForeColor = System.Drawing.Color.Black;

            // Set check box cell alignment to center 
            m_TemplateInfoSpread.Columns[2].CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Widths are fractions of the grid's 800-pixel width: 800/4 gives 200, 800/3 = 266.67
            // rounds to 267, and 800/6 = 133.33 rounds to 133.
            m_TemplateInfoSpread.Columns[0].Width = ((int)(Math.Round(m_TemplateInfoSpread.Width / 4d)));
            m_TemplateInfoSpread.Columns[1].Width = ((int)(Math.Round(m_TemplateInfoSpread.Width / 3d)));
            m_TemplateInfoSpread.Columns[2].Width = ((int)(Math.Round(m_TemplateInfoSpread.Width / 6d)));
			// The tab editor gets the same grid instance, so what it shows and what
			// GetTemplateInfo reads are the same cells.
			m_PanelTabs.TemplateInfoSpread = m_TemplateInfoSpread;

			return true;
		}

		protected void GetTemplateInfo()
		{
			// Reads back the three cells of row 0 that PopulateTemplateInfo wrote. The edited
			// name, description and custom flag are copied onto the selected template before it is
			// saved.
			m_PanelTemplate.Name = TemplateInfoSpread [0, 0].Value.ToString();
			m_PanelTemplate.Description = TemplateInfoSpread [1, 0].Value.ToString();
			m_PanelTemplate.IsCustom = Conversions.ToBoolean(TemplateInfoSpread [2, 0].Value);
		}

		protected void PopulateTemplateInfo()
		{
            // Writes the selected template into row 0. Column order must match
            // CreateTemplateInfoControl and GetTemplateInfo: 0 name, 1 description, 2 custom.
            TemplateInfoSpread[0, 0].Value = m_PanelTemplate.Name;
            TemplateInfoSpread[1, 0].Value = m_PanelTemplate.Description;
            TemplateInfoSpread[2, 0].Value = m_PanelTemplate.IsCustom;
		}

		/// <summary>
		/// Sets the localized caption text for groupboxes
		/// </summary>
		/// <remarks></remarks>
		private void SetCaptionText()
		{
            // The group box and the templates label share one resource string.
            GroupBox2.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_TEMPLATES");
            btnHelp.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_HELP");
            btnEdit.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_APPLY");
            btnAdd.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_NEW");
            btnCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_CLOSE");
            btnDelete.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_DEL");
            lblTemplates.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_TEMPLATES");
            lblPanelType.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_PANELTY");
		}

        /// <summary>
        /// Sets the enabled state of all of the securable controls on this form
        /// </summary>
        /// <remarks></remarks>
        protected void SetSecurityEnabledState()
        {
            // Always disable these until we determine final state
            btnAdd.Enabled = false;
            // All three buttons start disabled; only the security extender can re-enable them
            // here, based on the operator's rights.
            btnEdit.Enabled = false;
            btnDelete.Enabled = false;

            // Each button is registered with a security object that has the same flags and the
            // button's own name. DetermineSecurityEnabledState then sets all of them from
            // m_Operator.UserRights, so the operator passed to the constructor must not be null.
            var securityObject = new WinAuth.CSecurityObject(false, false, false, true, false, false, false, false, false, "btnAdd");
            SecurityExtender1.SetHasSecurityProperty(btnAdd, "True");
            SecurityExtender1.SetPropertyVal(btnAdd, securityObject);

            securityObject = new WinAuth.CSecurityObject(false, false, false, true, false, false, false, false, false, "btnEdit");
            SecurityExtender1.SetHasSecurityProperty(btnEdit, "True");
            SecurityExtender1.SetPropertyVal(btnEdit, securityObject);

            securityObject = new WinAuth.CSecurityObject(false, false, false, true, false, false, false, false, false, "btnDelete");
            SecurityExtender1.SetHasSecurityProperty(btnDelete, "True");
            SecurityExtender1.SetPropertyVal(btnDelete, securityObject);

            // Set the security settings on the controls based on the group rights
            SecurityExtender1.DetermineSecurityEnabledState(m_Operator.UserRights);
        }

		/// <summary>
		/// Loads a panel template panel access account based on the selected panel
		/// </summary>
		/// <param name="panelTemplate"></param>
		/// <remarks></remarks>
		protected void LoadAccount(IPanelTemplate panelTemplate)
		{
            // Get the current panel for this definition
            if (!Information.IsNothing(m_SelectedPanelDef))
            {
                // Clear the tabs
                m_PanelTabs.Clear();

				// Release any existing panel objects
                if (!Information.IsNothing(CurrentAccount.Panel.PanelDetails))
                {
                    ((IWFSystem)m_Workflow).ReleasePanelDetails(CurrentAccount.Panel.PanelDetails);
                    ((IDevice)CurrentAccount.Panel).ClearDetails();
                }
                // Dropping the old account makes the CurrentAccount getter build a new one. The
                // new panel details are then created from the definition's FullObjectID.
                m_CurrentAccount = null;
                CurrentAccount.Panel.PanelDetails = ((IWFSystem)Workflow).CreatePanelDetails(m_SelectedPanelDef.FullObjectID);
							
				// Make clock block headers non-viewable otherwise the template will not work on the panel
				string sType = CurrentAccount.Panel.FullObjectID;
				// Only when the panel's FullObjectID is exactly "51" are the two named components
				// set to no access, and this happens before the template is loaded into them.
				if (sType == "51") {
					((IDeviceInstance)CurrentAccount.Panel.PanelDetails)["51.36()"].Security.Viewable = PanelDefinition.COMPONENT_SCOPE.NO_ACCESS;
					((IDeviceInstance)CurrentAccount.Panel.PanelDetails)["51.37()"].Security.Viewable = PanelDefinition.COMPONENT_SCOPE.NO_ACCESS;
				}
							
                // Set the current panel type based on the list box
                CurrentAccount.Panel.Type.ID = panelTemplate.PanelTypeID;
                // Type ID and panel ID must be set before GetPanelTemplate, which receives the
                // panel carrying them.
                CurrentAccount.Panel.ID = panelTemplate.PanelID;
                ((IWFPanelTemplate)Workflow).GetPanelTemplate(CurrentAccount.Panel);

				// The info grid is filled before the tabs get the details, so both show the same
				// template once loading ends.
				PopulateTemplateInfo();
				LoadPanelTabs();

            }
		}

		/// <summary>
		/// Points the tab editor at the panel details currently held by CurrentAccount; after each
		/// LoadAccount these are the freshly created ones.
		/// </summary>
		protected void LoadPanelTabs()
		{
			m_PanelTabs.DeviceDetails = (IDeviceInstance)CurrentAccount.Panel.PanelDetails;
		}

		/// <summary>
		/// Refills the template combo with the workflow's templates whose PanelTypeID equals the
		/// selected definition's BaseObjectID. With no definition the list stays empty.
		/// </summary>
		protected void PopulatePanelTemplates(IPanelTemplate oTemplate = null)
		{
			int nIndex;
			IPanelTemplate oPanelTemplate;
				
			// Load the combo box with all the panel categories
            cboTemplates.Items.Clear();
            foreach (IPanelTemplate iTemplate in ((IWFPanelTemplate)m_Workflow).PanelTemplates)
            {
                oPanelTemplate = iTemplate;
                // Only insert them that have the same panel type ID        
                if (!Information.IsNothing(m_SelectedPanelDef) && oPanelTemplate.PanelTypeID == m_SelectedPanelDef.BaseObjectID)
                {
                    cboTemplates.Items.Add(oPanelTemplate);
                }
            }
			cboTemplates.DisplayMember = "Name";

			// If a template was passed in then select it or at least select something
            if (oTemplate != null)
            {
                // A passed template is matched on type ID and a case-sensitive name comparison.
                // For example, "Night" does not match "night".
                for (nIndex = 0; nIndex <= cboTemplates.Items.Count - 1; nIndex++)
                {
                    oPanelTemplate = (IPanelTemplate)cboTemplates.Items[nIndex];
                    if (oPanelTemplate.PanelTypeID == oTemplate.PanelTypeID & Operators.CompareString(oPanelTemplate.Name, oTemplate.Name, false) == 0)
                    {
                        cboTemplates.SelectedIndex = nIndex;
                        break;
                    }
                }
                // If nothing matched, the first entry is selected. Both tests are evaluated
                // because & does not short-circuit, which is harmless here.
                if (cboTemplates.SelectedIndex == -1 & cboTemplates.Items.Count > 0)
                {
                    cboTemplates.SelectedIndex = 0;
                }
            }
            else if (cboTemplates.Items.Count > 0)
            {
                // With no template passed, the entry flagged IsDefault is selected. If none is
                // flagged, nothing is selected and no account is loaded.
                for (nIndex = 0; nIndex <= cboTemplates.Items.Count - 1; nIndex++)
                {
                    oPanelTemplate = (IPanelTemplate)cboTemplates.Items[nIndex];
                    if (oPanelTemplate.IsDefault == true)
                    {
                        cboTemplates.SelectedIndex = nIndex;
                        break;
                    }
                }
            }
		}

		private void PopulatePanelTypeList(IPanelDefinitions iPanelDefs)
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			try {
                // Must refresh each time through as the Settings may have been changed
                if (iPanelDefs != null)
                {
                    // The binding is cleared first so that reassigning the list rebinds the combo
                    // even when it is the same object.
                    cboPanelType.DataSource = null;

                    cboPanelType.BeginUpdate();
                    cboPanelType.DataSource = iPanelDefs;
                    cboPanelType.DisplayMember = "Name";
                    cboPanelType.EndUpdate();

                    // Selects the definition chosen by the caller. The combo is then disabled, so
                    // it only displays the type.
                    cboPanelType.SelectedItem = m_SelectedPanelDef;
                }

                // Never allow user to change selected value
				cboPanelType.Enabled = false;
					
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			} catch (Exception ex) {
                // Errors while binding are shown through the shared error object, and loading
                // continues.
                m_UIError.DisplayMessageOnly(Information.Err().GetException(), ErrorStatus.FORCE_CONTINUE_PROGRAM, ErrorSkip.NOROLLBACKERRORHANDLING | ErrorSkip.NOMESSAGEBOX, DisplayButtons.btnHelp | DisplayButtons.btnContinue, MessageBoxType.MsgBoxCritical, DefaultButton.btn1, EDUIWorkflowInterfaces.MessageAlignment.None);
			}
		}

		private bool IsDirty()
		{
            return ((IDeviceInstance)CurrentAccount.Panel.PanelDetails).Properties.IsDirty;
		}

		private bool SaveAccount()
		{
			// The result is true unless the workflow rejects the change or an exception is thrown.
			bool bSaved = true;

			try {
				//Let the user know we are doing something
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

				GetTemplateInfo();
                // The template fields from the grid and the current account are both passed to the
                // workflow. Only on success are the panel properties marked clean.
                if (!((IWFPanelTemplate)Workflow).ChangePanelTemplate(m_CurrentAccount, m_PanelTemplate))
                {
                    Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_SVFLD"), MsgBoxStyle.Critical, EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_EDITTEMP"));
					bSaved = false;
                }
                else
                {
                    ((IDeviceInstance)CurrentAccount.Panel.PanelDetails).Properties.Clean();
                }

				//reset the cursor
				System.Windows.Forms.Cursor.Current = Cursors.Default;					
			} catch (System.Exception exc) {
				// Any exception is reported by message alone and counts as a failed save, so the
				// apply handler skips its reload.
				Interaction.MsgBox(exc.Message);
				bSaved = false;
			}

			return bSaved;
		}

        /// <summary>
        /// The actual implementation for the help, using the standard methodology
        /// </summary>
        public void ShowHTMLHelp(Control Control, string HelpID)
        {
            try
            {
                // Opens the help file named by the help manager at the given topic. Errors are
                // shown without being rethrown.
                Help.ShowHelp(Control, m_HelpManager.UIFileName, HelpID);
            }
            catch (Exception ex)
            {
                new __UIError.CError().DisplayMessageOnly(ex, ErrorStatus.CONTINUE_PROGRAM, ErrorSkip.NOROLLBACKERRORHANDLING | ErrorSkip.NOLOGERROR | ErrorSkip.NOMESSAGEBOX, DisplayButtons.btnHelp | DisplayButtons.btnContinue, MessageBoxType.MsgBoxExclamation, DefaultButton.btn1, EDUIWorkflowInterfaces.MessageAlignment.None);
            }
        }

		#endregion

	}

}
