/*
 * Loads, edits and saves preferences held in two places: the local EDUIConfig object and the
 * shared gbl_Workflow.Preferences, plus one database option for the Concord 4 upgrade. The
 * constructor builds the controls and localizes their text, frmPreferences_Load copies stored
 * values into them and disables parts the operator's rights don't allow, and btnApply_Click writes
 * everything back and closes the dialog with OK. The two color buttons are the exception: they
 * write the chosen color into the config object as soon as the color dialog returns OK, before
 * btnApply_Click runs.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using EDUIRes;
using System.Runtime.InteropServices;
using EDUIWorkflowInterfaces;

namespace EDUI
{

	public partial class frmPreferences : System.Windows.Forms.Form
	{
		/// <summary>
		/// BCM_SETSHIELD is the Win32 button message that adds or removes the elevation shield icon
		/// on a button.
		/// </summary>
		private const uint BCM_FIRST = 0x1600;
		//Normal button
		private const uint BCM_SETSHIELD = (BCM_FIRST + 0x000C);
		//Elevated button

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		static extern uint SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// InitializeComponent must run first because it creates every control that SetUISettings
		/// touches. The font set after it replaces the designer's font with the system message-box
		/// font.
		/// </summary>
		public frmPreferences()
		{            
            InitializeComponent();
            this.Font = System.Drawing.SystemFonts.MessageBoxFont;
            SetUISettings();
        }

        private void SetUISettings()
        {
            // The shield is only shown on Windows versions with major version 6 or higher, and
            // only for non-administrators. The button must use FlatStyle.System for the shield to
            // be drawn, and a nonzero lParam (-1 here) turns it on.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                if (CommonObjects.EnvironmentEx.IsAdministrator() == false)
                {
                    btnApply.FlatStyle = FlatStyle.System;
                    SendMessage(btnApply.Handle, BCM_SETSHIELD, IntPtr.Zero, new IntPtr(-1));
                }
            }

            lblJobOwnerOption.Text = ResourceStrings.LoadString("JOB_CREATEDBY");
            lblDeleteOldJobHistories.Text = ResourceStrings.LoadString("FRMPREFS_CLEANHISTORIES");
            btnPurge.Text = ResourceStrings.LoadString("FRMPREFS_BTN_CLEANHISTORIES");
            lblAccountCreator.Text = ResourceStrings.LoadString("EDUIPREF_SPRMAXACCNT");
            lblCommMonitor.Text = ResourceStrings.LoadString("FRMPREFS_COMMMONITORDURATION");
            lblDatabaseVersion.Text = ResourceStrings.LoadString("FRMPREFS_DBVERSION");
            lblJobHistories.Text = ResourceStrings.LoadString("FRMPREFS_JOBHIST");
            lblMaximumAccounts.Text = ResourceStrings.LoadString("EDUIPREF_ACCDISPLAY");
            // Item order is the stored value: JobCreatedByOption is saved and loaded as
            // SelectedIndex, so index 0 is the user entry and index 1 the computer entry.
            cboJobOwnerOption.Items.Add(ResourceStrings.LoadString("JOB_CREATEDBY_USER"));
            cboJobOwnerOption.Items.Add(ResourceStrings.LoadString("JOB_CREATEDBY_COMPUTER"));
            btnCancel.Text = ResourceStrings.LoadString("1015");
            btnApply.Text = ResourceStrings.LoadString("1325");
            Text = ResourceStrings.LoadString("EDUIPREF_CAPTION");

            //Tooltip
            PrefereceToolTip.SetToolTip(cboJobOwnerOption, ResourceStrings.LoadString("PREF_TOOLTIP2"));
            PrefereceToolTip.SetToolTip(btnPurge, ResourceStrings.LoadString("PREF_TOOLTIP3"));
            PrefereceToolTip.SetToolTip(numAccountCreator, ResourceStrings.LoadString("PREF_TOOLTIP4"));
            PrefereceToolTip.SetToolTip(txtDBVersion, ResourceStrings.LoadString("PREF_TOOLTIP5"));
            PrefereceToolTip.SetToolTip(numJobHistories, ResourceStrings.LoadString("PREF_TOOLTIP6"));
            PrefereceToolTip.SetToolTip(numAccountsDisplay, ResourceStrings.LoadString("PREF_TOOLTIP9"));

            //Captions for Display and Job Setting tabs
            TabPageDisplaySettings.Text = ResourceStrings.LoadString("FRMPREFE_DISPLAYSETTING");
            TabPageJobSettings.Text = ResourceStrings.LoadString("FRMPREFE_JOBSETTING");
            TabPageAccHighlight.Text = ResourceStrings.LoadString("FRMPREFE_ACCHIGHSETTING");
            

            lblColor.Text = ResourceStrings.LoadString("FRMPREFE_GRIDCOLOR");
            
            DividerLabel2.Text = ResourceStrings.LoadString("FRMPREFE_LOCALJOBSETTINGS");
            DividerLabel1.Text = ResourceStrings.LoadString("FRMPREFE_GLOBALJOBSETTINGS");            
            DividerLabelL2tSettings.Text = ResourceStrings.LoadString("FRMPREFE_GLOBALACCHIGHSETTINGS");
            DividerLabel3.Text = ResourceStrings.LoadString("FRMPREFE_LOCALACCHIGHSETTINGS");
            
            chkL2TStatus.Text = ResourceStrings.LoadString("FRMPREFE_CHECKL2T");
            lblDisplayColor.Text = ResourceStrings.LoadString("FRMPREFE_ACCSUMMARYDISPLAYCOLOR");
            chkFireSensor.Text = ResourceStrings.LoadString("FRMPREFE_FIRESENSOR");
            lblPhoneTestFrequency.Text = ResourceStrings.LoadString("FRMPREFE_PHONETESTFREQUENCY");
            lblJobExpiryDays.Text = ResourceStrings.LoadString("RES_JOBEXPIRYDAYS");
            //Tooltip
            PrefereceToolTip.SetToolTip(chkL2TStatus, ResourceStrings.LoadString("PREF_TOOLTIPCCHECKL2T"));
            PrefereceToolTip.SetToolTip(chkFireSensor, ResourceStrings.LoadString("PREF_TOOLTIPCHECKFIRESENSOR"));
            PrefereceToolTip.SetToolTip(NumericUpDownFrequency, ResourceStrings.LoadString("PREF_TOOLTIPPHONETESTFREQUENCY"));
            PrefereceToolTip.SetToolTip(btnRowStatusColor, ResourceStrings.LoadString("PREF_TOOLTIPL2TACCOUNTDISPLAY"));
           
        }

		/// <summary>
		/// Fills the controls from stored settings and applies rights checks. Assigning
		/// SelectedIndex or a NumericUpDown Value outside its range throws
		/// ArgumentOutOfRangeException, so a stored JobCreatedByOption of 2, or a
		/// MaxDisplayAccounts of 5 (minimum 10), stops the load.
		/// </summary>
		private void frmPreferences_Load(object sender, System.EventArgs e)
		{
			int value = 0;
			value = Convert.ToInt32(EDUIConfig.EDUIConfigManager.EDUIConfig.JobCreatedByOption);
			cboJobOwnerOption.SelectedIndex = value;

			// The fire-sensor box starts disabled and is enabled only once Late To Test is
			// checked, either through the Checked assignment below or the check at the end.
			chkFireSensor.Enabled = false;
			
			// Without right "1" the history span, the purge button and the whole highlighting
			// panel are read-only; right "4" gates the account creator limit and right "5" the job
			// owner option.
			if (!modMain.gbl_Workflow.GetLoginOperator().UserRights.Contains("1"))
			{
				numJobHistories.Enabled = false;
				btnPurge.Enabled = false;
				PanelLateToTest.Enabled = false;
			}

			if (!modMain.gbl_Workflow.GetLoginOperator().UserRights.Contains("4"))
			{
				numAccountCreator.Enabled = false;
			}

			if (!modMain.gbl_Workflow.GetLoginOperator().UserRights.Contains("5"))
			{
				cboJobOwnerOption.Enabled = false;
			}
			
			numCommMonitorDuration.Value = EDUIConfig.EDUIConfigManager.EDUIConfig.CommMonitorDuration;
            numAccountCreator.Value = EDUIConfig.EDUIConfigManager.EDUIConfig.MaxCreateAccounts;
			txtDBVersion.Text = modMain.gbl_Workflow.Preferences.DBVersion.ToString();
			numJobHistories.Value = modMain.gbl_Workflow.Preferences.HistorySpan;
            numAccountsDisplay.Value = EDUIConfig.EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
            // GridColor is a packed ARGB value, the same form btnGridColor_Click stores with
            // ToArgb.
            btnGridColor.BackColor = System.Drawing.Color.FromArgb(EDUIConfig.EDUIConfigManager.EDUIConfig.GridColor);
            numJobExpiryDays.Value = EDUIConfig.EDUIConfigManager.EDUIConfig.JobExpiryDays;

            // A missing option (null) or any value other than "true" in any letter case leaves the
            // box unchecked; "TRUE" checks it.
            if (__UIWorkFlow.__UIWorkFlow.Instance.GetDBOption("C4QuickSupervisionUpdate") != null)
            {
                if(__UIWorkFlow.__UIWorkFlow.Instance.GetDBOption("C4QuickSupervisionUpdate").ToLower() == "true")
                {
                    chkEnableC4QuickSupPatch.Checked = true;
                }else
                {
                    chkEnableC4QuickSupPatch.Checked = false;
                }
            }
            else
            {
                chkEnableC4QuickSupPatch.Checked = false;
            }   

            // Setting Checked to true raises chkL2TStatus_CheckedChanged, which enables the
            // fire-sensor box.
            chkL2TStatus.Checked = modMain.gbl_Workflow.Preferences.LateToTest;
			chkFireSensor.Checked = modMain.gbl_Workflow.Preferences.CheckFireSensor;
            // A stored frequency of 0 or less keeps the designer default of 30; values above 254
            // would throw on assignment.
            if (modMain.gbl_Workflow.Preferences.PhoneTestFrequency > 0)//If data is there 
            {                
                NumericUpDownFrequency.Value = modMain.gbl_Workflow.Preferences.PhoneTestFrequency;
            }
			if (chkL2TStatus.Checked)
			{
				chkFireSensor.Enabled = true;
			}
			btnRowStatusColor.BackColor = System.Drawing.Color.FromArgb(EDUIConfig.EDUIConfigManager.EDUIConfig.RowStatusColor);

            txtPingServer.Text = EDUIConfig.EDUIConfigManager.EDUIConfig.PingServer;
            txtRestServer.Text = EDUIConfig.EDUIConfigManager.EDUIConfig.PingRestServer;
            txtFirmwareServer.Text = EDUIConfig.EDUIConfigManager.EDUIConfig.FirmwareServer;
        }

        /// <summary>
        /// Config values are assigned and saved first, then the workflow preferences and the
        /// database option. DialogResult is set to OK last, so the form only closes when every step
        /// succeeded; on an exception the error is logged through CError, the form stays open, and
        /// anything saved before the failure stays saved.
        /// </summary>
        private void btnApply_Click(object sender, System.EventArgs e)
		{
			try
			{
				EDUIConfig.EDUIConfigManager.EDUIConfig.MaxCreateAccounts = (int)numAccountCreator.Value;
				EDUIConfig.EDUIConfigManager.EDUIConfig.JobCreatedByOption = cboJobOwnerOption.SelectedIndex;
                EDUIConfig.EDUIConfigManager.EDUIConfig.MaxDisplayAccounts = (int)numAccountsDisplay.Value;
				EDUIConfig.EDUIConfigManager.EDUIConfig.CommMonitorDuration = (int)numCommMonitorDuration.Value;
                EDUIConfig.EDUIConfigManager.EDUIConfig.JobExpiryDays = (int)numJobExpiryDays.Value;
                EDUIConfig.EDUIConfigManager.EDUIConfig.PingServer = txtPingServer.Text;
                EDUIConfig.EDUIConfigManager.EDUIConfig.PingRestServer = txtRestServer.Text;
                EDUIConfig.EDUIConfigManager.EDUIConfig.FirmwareServer = txtFirmwareServer.Text;

                EDUIConfig.EDUIConfigManager.EDUIConfig.SaveSettings();

                modMain.gbl_Workflow.Preferences.LateToTest = chkL2TStatus.Checked;
                modMain.gbl_Workflow.Preferences.CheckFireSensor = chkFireSensor.Checked;
                modMain.gbl_Workflow.Preferences.PhoneTestFrequency = (int)NumericUpDownFrequency.Value;

                if (chkEnableC4QuickSupPatch.Checked)
                {
                    __UIWorkFlow.__UIWorkFlow.Instance.SetDBOption("C4QuickSupervisionUpdate", "true");
                    
                }
                else
                {
                    __UIWorkFlow.__UIWorkFlow.Instance.SetDBOption("C4QuickSupervisionUpdate", "false");
                    
                }

                // ChangePreferences receives the whole Preferences object, so the Late To Test,
                // fire sensor and phone test values set above go with it.
                modMain.gbl_Workflow.Preferences.HistorySpan = (int)numJobHistories.Value;
                modMain.gbl_Workflow.ChangePreferences(modMain.gbl_Workflow.Preferences);
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
			}
			catch (Exception ex)
			{
				new __UIError.CError().AddErrorToEventLog(ex.Source, ex, ErrorStatus.WITH_EXIT_APP, ErrorSkip.EXCEPTION_DETAILS, DisplayButtons.OK, MessageBoxType.CRITICALTASK, DefaultButton.BUTTON1, MessageAlignment.DEFAULT_MESSAGE_BOX);
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		/// <summary>
		/// The confirmation uses the stored HistorySpan, not the number in numJobHistories, so an
		/// edited span only affects purging after OK has applied it.
		/// </summary>
		private void btnPurge_Click(object sender, System.EventArgs e)
		{
			if (Interaction.MsgBox(string.Format(EDUIRes.ResourceStrings.LoadString("PREF_PURGEMESSAGE"), modMain.gbl_Workflow.Preferences.HistorySpan.ToString()), MsgBoxStyle.Question | MsgBoxStyle.YesNo, this.Text) == MsgBoxResult.Yes)
			{
                // A positive count of cleaned histories gives the success message; zero or less
                // gives the no-data message.
                if (modMain.gbl_Workflow.CleanOldJobHistories() > 0)
                {
                    Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("PREF_PURGEMESSAGESUCCESS"), MsgBoxStyle.Information, this.Text);
                }
                else
                {
                    Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("PREF_PURGEMESSAGENODATA"), MsgBoxStyle.Information, this.Text);
                }
			}
		}
        /// <summary>
        /// Packs a color as 0x00BBGGRR, the order ColorDialog.CustomColors expects. LemonChiffon (R
        /// 255, G 250, B 205) gives 255 + 64000 + 13434880 = 13499135; Red gives 255.
        /// </summary>
        private int ColorToBgr(System.Drawing.Color c)
        {
            return Convert.ToInt32(c.R) + (Convert.ToInt32(c.G) << 8) + (Convert.ToInt32(c.B) << 16);
        }

        private void btnGridColor_Click(object sender, System.EventArgs e)
        {
            // The using block disposes the dialog once the choice is read.
            using (var cd = new ColorDialog())
            {
                cd.Color = System.Drawing.Color.FromArgb(EDUIConfig.EDUIConfigManager.EDUIConfig.GridColor);
                cd.FullOpen = true;
                cd.CustomColors = new[] { ColorToBgr(System.Drawing.Color.LemonChiffon) };    // <- BGR order

                if (cd.ShowDialog(this) == DialogResult.OK)
                {
                    // The color goes straight into the config object here; btnApply_Click's
                    // SaveSettings call persists it with the other values.
                    EDUIConfig.EDUIConfigManager.EDUIConfig.GridColor = cd.Color.ToArgb();

                    // Update the button’s background
                    btnGridColor.BackColor = cd.Color;
                }
            }
        }

        //Added to set new color for L2T
		private void btnRowStatusColor_Click(object sender, EventArgs e)
		{
			// The designer makes this button hidden, so this handler runs only if the button is
			// made visible. As with the grid color, the choice is stored in the config object
			// immediately.
			ColorDialog winColorDialog = new ColorDialog();
			winColorDialog.Color = System.Drawing.Color.FromArgb(EDUIConfig.EDUIConfigManager.EDUIConfig.RowStatusColor);
			winColorDialog.FullOpen = true;
			winColorDialog.CustomColors = new int[] { ColorToBgr(System.Drawing.Color.Red) };
			
			if (winColorDialog.ShowDialog() == DialogResult.OK)
			{
				EDUIConfig.EDUIConfigManager.EDUIConfig.RowStatusColor = winColorDialog.Color.ToArgb();
				this.btnRowStatusColor.BackColor = winColorDialog.Color;
			}
		}
      
		/// <summary>
		/// Unchecking also clears the fire-sensor box, so saving with Late To Test off stores
		/// CheckFireSensor as false.
		/// </summary>
		private void chkL2TStatus_CheckedChanged(object sender, EventArgs e)
		{
			if (chkL2TStatus.Checked)
			{
				chkFireSensor.Enabled = true;
			}
			else
			{
				chkFireSensor.Enabled = false;
				chkFireSensor.Checked=false;
			}
		}

        /// <summary>
        /// A newly constructed EDUIConfig supplies the default server addresses. Only the text
        /// boxes change; nothing is stored until OK is clicked.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            EDUIConfig.EDUIConfig config = new EDUIConfig.EDUIConfig();
            this.txtPingServer.Text = config.PingServer;
            this.txtRestServer.Text = config.PingRestServer;
            this.txtFirmwareServer.Text = config.FirmwareServer;
        }
    }
}
