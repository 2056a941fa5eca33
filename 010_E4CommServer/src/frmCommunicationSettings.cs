/*
 * Edits one communicator's settings in a modal dialog: its connection type (modem, direct serial
 * or TCP/IP), serial port and port parameters, modem model and ring/hang/ring timing, job server
 * address, call-in/call-out flags and user list. The constructor loads the modem catalogue and
 * copies the given setting into the controls through LoadControls. Selection handlers then keep
 * the enabled controls and a working copy of the serial parameters consistent. btnOK_Click
 * validates the input and writes it back into the same CommunicatorSetting object, which the
 * caller reads through the property. Before the serial port is probed, or while modems are edited
 * in frmNewModem, the dialog asks its owner to close the port through the CloseCommPort event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using E4CommServer;

using CommonObjects;
using System.IO.Ports;

namespace E4CommServer
{
	/// <summary>
	/// Modal dialog that creates a new communicator setting or edits an existing one in place; the
	/// result is only written when OK passes validation.
	/// </summary>
	public class frmCommunicationSettings : System.Windows.Forms.Form
	{

		#region Delcaration

		/// <summary>
		/// The setting being edited. When one is passed in, this is the caller's own object, so OK
		/// changes it directly.
		/// </summary>
		private CommunicatorSetting m_CommunicatorSetting;
		/// <summary>
		/// All configured communicators. btnOK_Click uses it to reject a serial port already taken
		/// by another communicator; it may be null.
		/// </summary>
		private CommServerSettings m_CommServerSettings;
		/// <summary>
		/// Built-in modems followed by user-defined ones. LoadModems shows both lists in that
		/// order, and they are re-read after frmNewModem closes.
		/// </summary>
		private Modem[] m_Modems;
		private Modem[] m_UserDefinedModems;
		/// <summary>
		/// Live communicator, if any. ClosePort uses it to release the serial port before
		/// detection; it may be null.
		/// </summary>
		private Communicator m_Communicator = null;
		/// <summary>
		/// When true, LoadControls removes the Job Setting and Users tabs.
		/// </summary>
		private bool m_bAllowModemOnly = false;
		/// <summary>
		/// Working copy of the serial parameters. It is changed by connection-type, modem and
		/// Change-dialog choices, and only copied into the setting on OK.
		/// </summary>
		SerialPortSettings m_SerialPortSettings = new SerialPortSettings();

		/// <summary>
		/// Baud rate forced when Direct Connect is chosen by the user rather than during load.
		/// </summary>
		private int CONN_DIRECTCON_BAUDRATE = 9600;
		/// <summary>
		/// Designer default for the job server port spinner; LoadControls replaces it with any
		/// saved port above 0.
		/// </summary>
		private int CONN_JOBSERVERPORT = 8855;
		/// <summary>
		/// Set to true while LoadControls selects items in code, so the SelectedIndexChanged
		/// handlers do not overwrite the baud rate cloned from the saved settings.
		/// </summary>
		private bool m_bDontChangeBaud = false;
		private System.ComponentModel.IContainer components;

/// <summary>
/// Designer default for the R/H/R spinner, which has a range of 8 to 30.
/// </summary>
private int CONST_DEFAULT_RHR = 10;
private int CONST_DEFAULT_DELAY = 6;
		private System.Windows.Forms.Label lblSelectComm;
		private System.Windows.Forms.GroupBox grpRingHangRing;
		private System.Windows.Forms.Label lblPreamble;
		private System.Windows.Forms.NumericUpDown numPreamble;
		private System.Windows.Forms.NumericUpDown nupdnRHRDuration;
		private System.Windows.Forms.NumericUpDown nupdnPause;
		private System.Windows.Forms.Label lblRHR;
		private System.Windows.Forms.Label lblPauseBetweenCall;
		private System.Windows.Forms.ComboBox cboModem;
		private System.Windows.Forms.Button btnDetectModem;
		private System.Windows.Forms.TabPage tbModemSetting;
		private System.Windows.Forms.ComboBox cboConTypes;
		private System.Windows.Forms.GroupBox grpModem;
		private System.Windows.Forms.Label lblSelectModem;
		private System.Windows.Forms.GroupBox grpCommunication;
		private System.Windows.Forms.Button btnChange;
		private System.Windows.Forms.TextBox txtPortSettings;
		private System.Windows.Forms.ComboBox cboPort;
		private System.Windows.Forms.Label lblCommPort;
		private System.Windows.Forms.Label lblPortSettings;
		private System.Windows.Forms.TabPage tbJobSetting;
		private System.Windows.Forms.GroupBox grpCallInCallout;
		private System.Windows.Forms.CheckBox chkAllowCallin;
		private System.Windows.Forms.CheckBox chkAllowCallOut;
		private System.Windows.Forms.GroupBox grpJobServer;
		private System.Windows.Forms.TextBox txtJobServer;
		private System.Windows.Forms.Label lblJobServerName;
		private System.Windows.Forms.Button btnTest;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox grpUsers;
		private System.Windows.Forms.ListBox lstUsers;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.TabPage tbCommunication;
		private System.Windows.Forms.TabPage tbUsers;
		private System.Windows.Forms.TabControl tbSelectCommunication;
		private System.Windows.Forms.ToolTip ttipCommServ;
private System.Windows.Forms.Label lblPortNumber;

private System.Windows.Forms.NumericUpDown numPortNumber;
private System.Windows.Forms.CheckBox chkSpeakerON;
private System.Windows.Forms.Button btnUserDefModems;
private System.Windows.Forms.TextBox txtInitString;
private System.Windows.Forms.Label lblInitString;


        #endregion
        #region Properties

        /// <summary>
        /// Read by the caller after the dialog returns OK. In add mode it is the new object built
        /// in the constructor.
        /// </summary>
        public CommunicatorSetting CommunicatorSetting
		{
			get{ return m_CommunicatorSetting ; }
		}

		#endregion

		#region Events
		/// <summary>
		/// Raised with the edited communicator's Guid before modem detection, and passed on from
		/// frmNewModem. A new communicator has no Guid until OK assigns one.
		/// </summary>
		public event OnCloseCommPort CloseCommPort;
		#endregion

		#region Form Initilaize
		/// <summary>
		/// commSetting null means add mode: an empty setting with session and port settings is
		/// created so LoadControls can read it without null checks.
		/// </summary>
		public frmCommunicationSettings( CommunicatorSetting commSetting,CommonObjects.CommServerSettings commServerSettings,Communicator communicator,bool allowModemOnly )
		{
			InitializeComponent();
			// Replaces the designer's Segoe UI font with the system message-box font; this has to
			// happen after InitializeComponent.
			this.Font = SystemFonts.MessageBoxFont;

			m_CommunicatorSetting = commSetting;
			m_CommServerSettings = commServerSettings;
			AllModems.ReadSettings();
			m_Modems = AllModems.Modems;
			m_UserDefinedModems = AllModems.UserDefinedModems;

			m_Communicator = communicator;
			m_bAllowModemOnly = allowModemOnly;
			
			if( m_CommunicatorSetting == null ) 
			{
				this.Text = E4CSRes.ResourceStrings.LoadString("mnu_AddComm"); // "Add Communication";
				m_CommunicatorSetting = new CommonObjects.CommunicatorSetting();
				m_CommunicatorSetting.SessionSettings = new CommonObjects.DevSessionSettings();
				m_CommunicatorSetting.SessionSettings.PortSettings = new CommonObjects.SerialPortSettings();
			}
			else
			{
				// The title combines the session type and port, for example
				// "DeviceLib.DevModemSession COM1" followed by the header resource, which is
				// trimmed below.
				this.Text = m_CommunicatorSetting.DevSessionType + " " + m_CommunicatorSetting.SessionSettings.Port + E4CSRes.ResourceStrings.LoadString("frm_PropsHeader");
			}

            // btnOK_Click stores session types with a "DeviceLib." prefix, so the title
            // "DeviceLib.DevTCPSession …" is shown as "DevTCPSession …".
            if (this.Text.StartsWith("DeviceLib."))
            {
                this.Text = this.Text.Substring("DeviceLib.".Length);
            }

			LoadControls();
			// This overrides the designer's CenterParent setting.
			this.StartPosition = FormStartPosition.CenterScreen;
		}
		
		/// <summary>
		/// Fills every control from m_CommunicatorSetting. The order matters: the connection type
		/// comes first, then the modem, then the saved timing values, because each selection raises
		/// handlers that change other controls. Any exception is shown in a message box rather than
		/// thrown.
		/// </summary>
		protected void LoadControls()
		{
			try
			{
				if (m_CommunicatorSetting == null)
				{
					m_CommunicatorSetting = new CommonObjects.CommunicatorSetting();
					m_CommunicatorSetting.SessionSettings = new CommonObjects.DevSessionSettings();
					m_CommunicatorSetting.SessionSettings.PortSettings = new CommonObjects.SerialPortSettings();
				}
				
				// Edits go to a clone, so Cancel leaves the stored port settings as they were.
				m_SerialPortSettings = m_CommunicatorSetting.SessionSettings.PortSettings.Clone();
                cboPort.Items.Clear();
				// Reading Handle forces the combo's window handle to be created before items and
				// text are set on a form that is not shown yet.
				IntPtr handle = cboPort.Handle;
				string[] portNames = System.IO.Ports.SerialPort.GetPortNames();
				foreach (string portName in portNames)
				{
					cboPort.Items.Add(portName);
				}
				cboPort.Sorted = true;
				btnDetectModem.Enabled = true;
				
				// A saved port is shown even if it is not among the detected ports, because
				// cboPort is editable. Otherwise the first port is selected, and on a machine with
				// no ports nothing is selected.
				if( !String.IsNullOrEmpty( m_CommunicatorSetting.SessionSettings.Port ) ) 
					cboPort.Text = m_CommunicatorSetting.SessionSettings.Port;
				else if( portNames.Length > 0) 
					cboPort.SelectedIndex = 0;

				//Communication Type
				cboConTypes.Items.Add( E4CSRes.ResourceStrings.LoadString("cbo_MODEM"));
				cboConTypes.Items.Add( E4CSRes.ResourceStrings.LoadString("cbo_DIRECTCONNECT"));
				cboConTypes.Items.Add( E4CSRes.ResourceStrings.LoadString("cbo_TCPIP"));

				// Selecting a type here raises cboConTypes_SelectedIndexChanged. The flag keeps it
				// from resetting the cloned baud rate to 9600 or to the class default.
				m_bDontChangeBaud = true;
				for( int I = 0 ; I < cboConTypes.Items.Count ; I++ )
				{
					string selItem = cboConTypes.Items[ I ].ToString();
					if( !String.IsNullOrEmpty( m_CommunicatorSetting.SessionSettings.DirectModem ) )
					{
						// The prefix test lets an item match when the stored DirectModem string is
						// only the start of its text. OK stores the cbo_DIRECT string, not the
						// item text, for direct connections. If nothing matches, no type stays
						// selected and OK asks for one.
						if( selItem ==  (m_CommunicatorSetting.SessionSettings.DirectModem)  || 
							selItem.StartsWith( (m_CommunicatorSetting.SessionSettings.DirectModem) ) )
						{
							cboConTypes.SelectedIndex = I;
							break;
						}
					}
				}
				m_bDontChangeBaud = false;

				chkAllowCallin.Checked = m_CommunicatorSetting.AllowCallin;
				chkAllowCallOut.Checked = m_CommunicatorSetting.AllowCallout;
				
				// JobServer goes through ToString, so a whitespace-only value leaves the text box
				// empty.
				if( m_CommunicatorSetting.JobServer != null && (!String.IsNullOrEmpty(m_CommunicatorSetting.JobServer.ToString().Trim())) )
					txtJobServer.Text = m_CommunicatorSetting.JobServer.ToString();

				// A port of 0 or below keeps the designer default of 8855.
				if( m_CommunicatorSetting.JobServerPort > 0 )
					numPortNumber.Value = (Decimal)m_CommunicatorSetting.JobServerPort;

				//Users
				lstUsers.Items.Clear();
				if( m_CommunicatorSetting.SessionSettings.Users != null )
				{
					String[] userNames = m_CommunicatorSetting.SessionSettings.Users; 
					for( int I = 0 ; I < userNames.Length ; I++ )
					{
						lstUsers.Items.Add( userNames[ I ].ToString() );
					}
				}

				//Modem
				m_bDontChangeBaud = true;
				LoadModems();
				for( int K = 0 ; K < cboModem.Items.Count ; K++ )
				{
					// Matching is by exact Name. For a direct or TCP/IP setting, ModemName holds a
					// resource string that normally matches no modem, so nothing is selected.
					if( m_CommunicatorSetting.SessionSettings.ModemName == ((Modem)cboModem.Items[ K ]).Name )
					{
						cboModem.SelectedIndex = K;
						break;
					}
				}
				m_bDontChangeBaud = false;

				// OK stores 0 for direct connections. Assigning 0 here would fall below the
				// spinners' minimums of 8 and 5 and throw, so the defaults 10 and 6 are kept
				// instead.
				if( m_CommunicatorSetting.SessionSettings.RHRDuration != 0 )
				{
					nupdnRHRDuration.Value = m_CommunicatorSetting.SessionSettings.RHRDuration;
					nupdnPause.Value = m_CommunicatorSetting.SessionSettings.PauseBetweenCall;
				}
				if( m_CommunicatorSetting.SessionSettings.Preamble >=0 ) 
					numPreamble.Value = (Decimal)m_CommunicatorSetting.SessionSettings.Preamble;

				chkSpeakerON.Checked = m_CommunicatorSetting.SessionSettings.SpeakerOn;

				// Removing the tabs hides their controls, but OK still writes back whatever values
				// they were loaded with.
				if( m_bAllowModemOnly ) 
				{
					tbSelectCommunication.TabPages.Remove( tbJobSetting );
					tbSelectCommunication.TabPages.Remove( tbUsers );
				}
			}
			catch( Exception ex ) 
			{
				MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_UNEXPECTEDERROR") + ": " + ex.Message, E4CSRes.ResourceStrings.LoadString("MSG_COMSERV"), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}		

		/// <summary>
		/// cboModem holds Modem objects and shows their Name. Built-in models come first, then
		/// user-defined ones, so a name present in both lists is selected at its built-in entry.
		/// </summary>
		private void LoadModems()
		{
			cboModem.Items.Clear();
			cboModem.DisplayMember = "Name";

			for( int I = 0 ; I < m_Modems.Length ; I++ )
			{
				cboModem.Items.Add( m_Modems[ I ] );
			}
			for( int I = 0 ; I < m_UserDefinedModems.Length ; I++ )
			{
				cboModem.Items.Add( m_UserDefinedModems[ I ] );
			}
		}
		#endregion

		#region Form Event Handlers
		/// <summary>
		/// Captions and tooltips are set at Load from resources, replacing the designer's literal
		/// text.
		/// </summary>
		private void frmCommunicationSettings_Load(object sender, System.EventArgs e)
		{
			SetCaptionText();
			SetToolTip();
		}	

		private void SetCaptionText()
		{
			tbCommunication.Text = E4CSRes.ResourceStrings.LoadString("tab_SelectCommunication");
			grpCommunication.Text = E4CSRes.ResourceStrings.LoadString("grp_Communication");
			lblSelectComm.Text = E4CSRes.ResourceStrings.LoadString("lbl_SelectComm");
			lblCommPort.Text = E4CSRes.ResourceStrings.LoadString("lbl_CommPort");
			lblPortSettings.Text = E4CSRes.ResourceStrings.LoadString("lbl_PortSettings");
			lblSelectModem.Text = E4CSRes.ResourceStrings.LoadString("lbl_SelectModem");
			btnChange.Text = E4CSRes.ResourceStrings.LoadString("btnChange");
			btnDetectModem.Text = E4CSRes.ResourceStrings.LoadString("btn_DetectModem");
			grpModem.Text = E4CSRes.ResourceStrings.LoadString("cbo_MODEM");
			btnOK.Text = E4CSRes.ResourceStrings.LoadString("btn_OK");
			btnCancel.Text = E4CSRes.ResourceStrings.LoadString("btn_Cancel");

			//Modem Settings
			tbModemSetting.Text = E4CSRes.ResourceStrings.LoadString("tab_ModemSetting");
			grpRingHangRing.Text = E4CSRes.ResourceStrings.LoadString("grp_RingHangRing");
			lblRHR.Text = E4CSRes.ResourceStrings.LoadString("lbl_RHR");
			lblPauseBetweenCall.Text = E4CSRes.ResourceStrings.LoadString("lbl_PauseBetweenCall");
			chkSpeakerON.Text = E4CSRes.ResourceStrings.LoadString("chk_SpeakerON");
			lblPreamble.Text = E4CSRes.ResourceStrings.LoadString("lbl_Preamble");

			//JobSetting
			tbJobSetting.Text = E4CSRes.ResourceStrings.LoadString("tab_JobSetting");
			grpJobServer.Text = E4CSRes.ResourceStrings.LoadString("grp_JobServer");
			lblJobServerName.Text = E4CSRes.ResourceStrings.LoadString("lbl_EnterJobServerName");
			lblPortNumber.Text = E4CSRes.ResourceStrings.LoadString("lbl_PortNumber");
			btnTest.Text = E4CSRes.ResourceStrings.LoadString("btn_Test");
			grpCallInCallout.Text = E4CSRes.ResourceStrings.LoadString("grp_CallInCallout");
			chkAllowCallin.Text = E4CSRes.ResourceStrings.LoadString("chk_AllowCallin");
			chkAllowCallOut.Text = E4CSRes.ResourceStrings.LoadString("chk_AllowCallOut");

			//Users
			tbUsers.Text = E4CSRes.ResourceStrings.LoadString("tb_Users");
			grpUsers.Text = E4CSRes.ResourceStrings.LoadString("tb_Users");
			btnAdd.Text = E4CSRes.ResourceStrings.LoadString("btn_ADD");
			btnRemove.Text = E4CSRes.ResourceStrings.LoadString("btn_REMOVE");
			lblUserName.Text = E4CSRes.ResourceStrings.LoadString("lbl_EnterUserName");
		}

		/// <summary>
		/// Tags hold each control's label text, and ttipCommServ_Popup uses them as the tooltip
		/// title.
		/// </summary>
		private void SetToolTip()
		{
			ttipCommServ.SetToolTip( cboPort, E4CSRes.ResourceStrings.LoadString("toolT_CommPort"));
			ttipCommServ.SetToolTip( cboModem, E4CSRes.ResourceStrings.LoadString("toolT_SelectModem"));
			ttipCommServ.SetToolTip( chkAllowCallOut, E4CSRes.ResourceStrings.LoadString("toolT_AllowCallOut"));
			ttipCommServ.SetToolTip( chkAllowCallin, E4CSRes.ResourceStrings.LoadString("toolT_AllowCallIn"));
			ttipCommServ.SetToolTip( txtJobServer, E4CSRes.ResourceStrings.LoadString("toolT_EnterJobServerName"));
			ttipCommServ.SetToolTip( txtPortSettings, E4CSRes.ResourceStrings.LoadString("toolT_PortSettings"));
			ttipCommServ.SetToolTip( cboConTypes, E4CSRes.ResourceStrings.LoadString("toolT_CommType"));
			ttipCommServ.SetToolTip( chkSpeakerON, E4CSRes.ResourceStrings.LoadString("toolT_SpeakerSettings"));
			ttipCommServ.SetToolTip( txtUser, E4CSRes.ResourceStrings.LoadString("toolT_EnterUserName"));
			
			// A NumericUpDown's tooltip is shown over its inner child controls, so the tip and tag
			// are set on each child rather than on the spinner.
			foreach( Control ctrl in nupdnRHRDuration.Controls )
			{
				ttipCommServ.SetToolTip( ctrl, E4CSRes.ResourceStrings.LoadString("toolT_RHRDuration"));
				ctrl.Tag = E4CSRes.ResourceStrings.LoadString("lbl_RHR");
			}

			foreach( Control ctrl in nupdnPause.Controls )
			{
				ttipCommServ.SetToolTip( ctrl, E4CSRes.ResourceStrings.LoadString("toolT_PauseBetweenCalls"));
				ctrl.Tag = E4CSRes.ResourceStrings.LoadString("lbl_PauseBetweenCall");
			}

			cboConTypes.Tag = E4CSRes.ResourceStrings.LoadString("lbl_SelectComm");
			cboPort.Tag = E4CSRes.ResourceStrings.LoadString("lbl_CommPort");
			txtPortSettings.Tag = E4CSRes.ResourceStrings.LoadString("lbl_PortSettings");
			cboModem.Tag = E4CSRes.ResourceStrings.LoadString("lbl_SelectModem");
			chkSpeakerON.Tag = E4CSRes.ResourceStrings.LoadString("chk_SpeakerON");
			txtJobServer.Tag = E4CSRes.ResourceStrings.LoadString("lbl_EnterJobServerName");
			chkAllowCallin.Tag = E4CSRes.ResourceStrings.LoadString("chk_AllowCallin");
			chkAllowCallOut.Tag = E4CSRes.ResourceStrings.LoadString("chk_AllowCallOut");
			txtUser.Tag = E4CSRes.ResourceStrings.LoadString("lbl_EnterUserName");
		}

		/// <summary>
		/// The tooltip title is taken from the Tag of whichever control raised the popup.
		/// </summary>
		private void ttipCommServ_Popup(object sender, System.Windows.Forms.PopupEventArgs e)
		{
			Control control = e.AssociatedControl;
			if( control.Tag != null )
			{
				ttipCommServ.ToolTipTitle = control.Tag.ToString();
			}
		}

		/// <summary>
		/// Enables the controls that fit the chosen type. Direct Connect clears the modem selection
		/// and disables timing. Modem enables everything. TCP/IP disables the serial controls. The
		/// baud rate is only reset when the user makes the change, not during load.
		/// </summary>
		private void cboConTypes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				if( cboConTypes.SelectedItem != null )
				{
					string commType = cboConTypes.SelectedItem.ToString();
					if( commType == E4CSRes.ResourceStrings.LoadString("cbo_DIRECTCONNECT") )
					{
						if( !m_bDontChangeBaud ) 
						{
							// For example, switching from Modem to Direct Connect changes the
							// working baud rate to 9600 before ShowPortSettings shows it.
							m_SerialPortSettings.BaudRate = CONN_DIRECTCON_BAUDRATE;
						}
						cboPort.Enabled = true;

						btnDetectModem.Enabled = false;
						btnChange.Enabled = true;
						cboModem.Enabled = false;
						cboModem.Text = "";
						cboModem.SelectedIndex = -1;

						grpRingHangRing.Enabled = false;
					}
					else if( commType == E4CSRes.ResourceStrings.LoadString("cbo_MODEM") )
					{
						if( !m_bDontChangeBaud ) 
						{
							// A new SerialPortSettings instance supplies the class default baud
							// rate.
							m_SerialPortSettings.BaudRate = new CommonObjects.SerialPortSettings().BaudRate;
						}

						cboPort.Enabled = true;
						btnDetectModem.Enabled = true;
						btnChange.Enabled = true;
						cboModem.Enabled = true;
				
						grpRingHangRing.Enabled = true;
					}
					else if( commType ==  E4CSRes.ResourceStrings.LoadString("cbo_TCPIP") )
					{
						cboPort.Enabled = false;
						btnDetectModem.Enabled = false;
						btnChange.Enabled = false;
						cboModem.Enabled = false;
					
						grpRingHangRing.Enabled = false;
					}

					ShowPortSettings();
				}
			}
			catch(Exception){
				MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_UNEXPECTEDERROR"), E4CSRes.ResourceStrings.LoadString("MSG_COMSERV"), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// Closes the port first so ModemDiagnostics can open it. The current combo items are then
		/// offered as candidates on the typed port with the working parameters. A match is
		/// selected, which also loads its defaults through cboModem_SelectedIndexChanged.
		/// </summary>
		private void AutoDetectModem()
		{
			this.Cursor = Cursors.WaitCursor;
			ClosePort();
			string strCommunicationInLog = "";
			string strError = "";
			Modem[] list = new Modem[cboModem.Items.Count];
			cboModem.Items.CopyTo( list, 0 );
			Modem detectedModem = ModemDiagnostics.AutoDetect( cboPort.Text, m_SerialPortSettings, list, out strCommunicationInLog, out strError );

			if ( detectedModem == null )
			{
				cboModem.SelectedIndex = -1;
				// Message priority on failure: the diagnostic error if there is one, otherwise "no
				// reply" when the log is empty, otherwise the select-modem prompt followed by the
				// exchange log.
				string additional = string.Format( "{0}\r\r{1}", E4CSRes.ResourceStrings.LoadString("MSG_SELECTMODEM"), strCommunicationInLog ); 
				if (String.IsNullOrEmpty(strCommunicationInLog))
				{
					additional = E4CSRes.ResourceStrings.LoadString("MSG_MODEMNOREPLY");//"The modem is not replying.";
				}
				
				if( !String.IsNullOrEmpty(strError))
				{
					additional = strError;
				}
				MessageBox.Show( this, additional, E4CSRes.ResourceStrings.LoadString("MSG_COMMSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else 
			{
				cboModem.SelectedItem = detectedModem;
				string additional = string.Format( "{0}\r\r{1}", detectedModem.Name, strCommunicationInLog ); 
				MessageBox.Show( this, additional, E4CSRes.ResourceStrings.LoadString("MSG_COMMSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// First asks the owner to close the port for this communicator's Guid, then closes the
		/// live communicator's port directly. Exceptions from the direct close are ignored, so
		/// detection is still attempted.
		/// </summary>
		private void ClosePort()
		{
			if( CloseCommPort != null )
			{
				CloseCommPort(  m_CommunicatorSetting.Guid );
			}

            if (m_Communicator != null)
            {
                try
                {
                    m_Communicator.PortOpen = false;
                }
                catch (Exception) { }
            }
		}

		/// <summary>
		/// Checks the job server in two steps: an ICMP ping, then a TCP connect to the chosen port
		/// when the ping succeeds. A DNS failure or ping exception shows the could-not-connect
		/// message.
		/// </summary>
		private void btnTest_Click(object sender, System.EventArgs e)
		{		
			try
			{
				if( txtJobServer.Text == null || txtJobServer.Text.Trim().Length == 0 )
				{
					MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_ENTERJOBSERVERNAME"), E4CSRes.ResourceStrings.LoadString("MSG_TESTJOBSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				this.Cursor = Cursors.WaitCursor;

				Ping ping = new Ping();
				IPHostEntry hostname = Dns.GetHostEntry( txtJobServer.Text );
				
				IPAddress ip = null;
				// An IPv4 address is pinged only when the name resolves to exactly one. With zero
				// or several, for example two IPv4 addresses, the name itself is pinged.
				if( hostname.AddressList.Where( item => item.AddressFamily == AddressFamily.InterNetwork ).Count() == 1 )
					ip = hostname.AddressList.First( item=> item.AddressFamily == AddressFamily.InterNetwork );

				PingReply reply = null;
				if( ip != null )
					reply = ping.Send( ip );
				else
					reply = ping.Send( txtJobServer.Text );

				if (reply == null)
				{
					MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_COULDNOTCONNECTTOJOBSER"), E4CSRes.ResourceStrings.LoadString("MSG_TESTJOBSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

				}
				else
				{
					ProcessPingResponse( reply );
				}


				this.Cursor = Cursors.Default;
			}
			catch( Exception )
			{
				this.Cursor = Cursors.Default;
				MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_COULDNOTCONNECTTOJOBSER"), E4CSRes.ResourceStrings.LoadString("MSG_TESTJOBSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Error);

			}
		}

		/// <summary>
		/// Success leads to the TCP service check. TimedOut gets its own message, and every other
		/// status is reported with its IPStatus name.
		/// </summary>
		private void ProcessPingResponse( PingReply reply )
		{
			try
			{

				switch ( reply.Status )
				{
					case IPStatus.Success :
						if( CheckConnToJobServerService( reply ) )
						{
							MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_PNGJOBSER_TESTSUCCEED") + Convert.ToChar(13) +  Convert.ToChar(13) + E4CSRes.ResourceStrings.LoadString("MSG_PNGJOBSER_REPLIED") + txtJobServer.Text, E4CSRes.ResourceStrings.LoadString("MSG_TESTJOBSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
						else
						{
							MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_PNGJOBSER_CHECK_SERVICE_RUNNING") + " : " + txtJobServer.Text, E4CSRes.ResourceStrings.LoadString("MSG_TESTJOBSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Information);

						}
						break;
					case IPStatus.TimedOut :
						MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_PNGJOBSER_TIMEOUT"), E4CSRes.ResourceStrings.LoadString("MSG_TESTJOBSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Information);
						break;
					default :
						MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_PNGJOBSER_CONNECTIONER") + ": " + reply.Status.ToString(), E4CSRes.ResourceStrings.LoadString("MSG_TESTJOBSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
				}
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Returns true only when a TCP connection to numPortNumber succeeds. Connect throws on
		/// refusal or failure, and the catch turns that into false. A non-IPv4 reply address falls
		/// back to connecting by the typed host name.
		/// </summary>
		private bool CheckConnToJobServerService( PingReply reply )
		{
			Socket s = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
			
			try
			{
				using( Socket skt = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp ) )
				{
                    int port = (int)this.numPortNumber.Value;
					if( reply.Address.AddressFamily == AddressFamily.InterNetwork ) 
					{
						skt.Connect( reply.Address, port );
					}
					else
					{
						skt.Connect( txtJobServer.Text, port );
					}

					if( skt.Connected ) 
					{
						skt.Close();
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			catch( Exception  )
			{
				return false;
			}
		}

		private void btnDetectModem_Click(object sender, System.EventArgs e)
		{
			AutoDetectModem();

		}

		/// <summary>
		/// frmPortSettings edits the working copy. Only an OK result replaces it and refreshes the
		/// read-only summary text box.
		/// </summary>
		private void btnChange_Click(object sender, System.EventArgs e)
		{
			try
			{
				frmPortSettings  frmPortSettings = new frmPortSettings( m_SerialPortSettings );
				if( frmPortSettings.ShowDialog( this ) == DialogResult.OK )
				{
					m_SerialPortSettings =   frmPortSettings.PortSettings;
					ShowPortSettings();
				}
				frmPortSettings.Dispose();
				frmPortSettings = null;
			}
			catch( Exception )
			{
                MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_UNEXPECTEDERROR"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}

		}

		/// <summary>
		/// Adds the trimmed name unless an identical entry exists; the comparison is
		/// case-sensitive. After a duplicate warning the text box is still cleared, but after an
		/// empty entry it is left as typed.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			bool bUserExists = false;
			try
			{
				if( txtUser.Text.Trim().Length > 0 ) 
				{
					//To check user already there are in list box
					for(int I = 0; I < lstUsers.Items.Count; I++ )
					{
						if( lstUsers.Items[ I ].ToString() == txtUser.Text.Trim() ) 
						{
							bUserExists = true;
							MessageBox.Show( E4CSRes.ResourceStrings.LoadString("Msg_4"));
							break;
						}
					}

					if( !bUserExists ) 
					{
						lstUsers.Items.Add( txtUser.Text.Trim() );
					}
				}
				else
				{
					MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_ENTERUSERNAME"), E4CSRes.ResourceStrings.LoadString("MSG_COMMSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Information );
					return;
				}
				txtUser.Text = "";
			}
			catch( Exception )
			{
				MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_UNEXPECTEDERROR"), E4CSRes.ResourceStrings.LoadString("MSG_COMMSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
		}

		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			lstUsers.Items.Remove( lstUsers.SelectedItem );
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Validates in order: a type is chosen, a port is given for serial types, no other
		/// communicator uses the port, and a modem is chosen for Modem. Only then are the controls
		/// copied into m_CommunicatorSetting, and setting DialogResult to OK closes the modal form.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				if( String.IsNullOrEmpty( cboConTypes.Text) )
				{
					MessageBox.Show( E4CSRes.ResourceStrings.LoadString("Msg_MustSelect"), "", MessageBoxButtons.OK, MessageBoxIcon.Information );
					return;
				}

				string selectedCommType = cboConTypes.SelectedItem.ToString();
				if( (String.IsNullOrEmpty( cboPort.Text.Trim() )) &&
					selectedCommType != E4CSRes.ResourceStrings.LoadString("cbo_TCPIP") )
				{
					MessageBox.Show( E4CSRes.ResourceStrings.LoadString("Msg_1"), E4CSRes.ResourceStrings.LoadString("MsgText_1"), MessageBoxButtons.OK, MessageBoxIcon.Information );
					return;
				}

				// Null is turned into "" so the ToUpper comparison below cannot throw for a new
				// communicator.
				if( m_CommunicatorSetting.Guid == null ) m_CommunicatorSetting.Guid = "";
				if( m_CommServerSettings != null && m_CommServerSettings.Communicators != null && cboConTypes.SelectedItem.ToString() != E4CSRes.ResourceStrings.LoadString("cbo_TCPIP") )
				{
					for( int I = 0 ; I < m_CommServerSettings.Communicators.Count ; I++)
					{
						if( cboPort.Text == m_CommServerSettings.Communicators[ I ].SessionSettings.Port )
						{
							// A match on the communicator's own Guid is ignored, so an existing
							// COM1 setting can be saved on COM1 again. A new one with Guid ""
							// conflicts with any communicator on the same port.
							if( m_CommunicatorSetting.Guid.ToUpper() !=  m_CommServerSettings.Communicators[ I ].Guid.ToUpper() )
							{
								MessageBox.Show( E4CSRes.ResourceStrings.LoadString("Msg_2") + m_CommServerSettings.Communicators[ I ].SessionSettings.Port + ".", "", MessageBoxButtons.OK, MessageBoxIcon.Warning );
								return;
							}
						}
					}
				}

				if( selectedCommType == E4CSRes.ResourceStrings.LoadString("cbo_MODEM") && cboModem.SelectedIndex < 0 )
				{
					MessageBox.Show( E4CSRes.ResourceStrings.LoadString("Msg_3"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning );
					return;
				}

				if( String.IsNullOrEmpty ( m_CommunicatorSetting.Guid ) )
				{
					// A Guid is assigned only after every check has passed, so a rejected add
					// leaves the setting without one.
					m_CommunicatorSetting.Guid = System.Guid.NewGuid().ToString().ToUpper() ;
				}

				if( ( selectedCommType == E4CSRes.ResourceStrings.LoadString("cbo_MODEM") || selectedCommType == E4CSRes.ResourceStrings.LoadString("cbo_DIRECTCONNECT" ) ))
				{
					m_CommunicatorSetting.DevSessionType = "DeviceLib.DevModemSession";
				}
				else if( selectedCommType == E4CSRes.ResourceStrings.LoadString("cbo_TCPIP") )
				{
					m_CommunicatorSetting.DevSessionType = "DeviceLib.DevTCPSession";
				}

				m_CommunicatorSetting.SessionSettings.DeviceType = m_CommunicatorSetting.DevSessionType;
				//Job Server
				m_CommunicatorSetting.JobServer = txtJobServer.Text.Trim();
				m_CommunicatorSetting.JobServerPort = (int)numPortNumber.Value;

				//Advanced Settings
				m_CommunicatorSetting.SessionSettings.Port = cboPort.Text;

				if( selectedCommType == E4CSRes.ResourceStrings.LoadString("cbo_DIRECTCONNECT" ) )
				{
					// Direct connections store 0 timing values, which LoadControls reads as "keep
					// the spinner defaults".
					m_CommunicatorSetting.SessionSettings.DirectModem = E4CSRes.ResourceStrings.LoadString("cbo_DIRECT");
					m_CommunicatorSetting.SessionSettings.ModemName = m_CommunicatorSetting.SessionSettings.DirectModem;
					m_CommunicatorSetting.SessionSettings.RHRDuration = 0;
					m_CommunicatorSetting.SessionSettings.PauseBetweenCall = 0;
				}
				else if( selectedCommType == E4CSRes.ResourceStrings.LoadString("cbo_MODEM")  )
				{
					m_CommunicatorSetting.SessionSettings.DirectModem = E4CSRes.ResourceStrings.LoadString("cbo_MODEM");
					m_CommunicatorSetting.SessionSettings.ModemName = cboModem.Text;
					m_CommunicatorSetting.SessionSettings.RHRDuration = Convert.ToInt32(nupdnRHRDuration.Value);
					m_CommunicatorSetting.SessionSettings.PauseBetweenCall = Convert.ToInt32(nupdnPause.Value);
					m_CommunicatorSetting.SessionSettings.SpeakerOn = chkSpeakerON.Checked;
					m_CommunicatorSetting.SessionSettings.Preamble = Convert.ToInt32(numPreamble.Value);
				}
				else if( selectedCommType ==  E4CSRes.ResourceStrings.LoadString("cbo_TCPIP") )
				{
					m_CommunicatorSetting.SessionSettings.DirectModem = E4CSRes.ResourceStrings.LoadString("cbo_TCPIP");
					// The port was set above from cboPort and is cleared again for TCP/IP.
					m_CommunicatorSetting.SessionSettings.Port = "";		//So that TCP.IP connection will not try to find any serial port
					m_CommunicatorSetting.SessionSettings.ModemName = E4CSRes.ResourceStrings.LoadString("cbo_TCPIP");
				}
				
				// A clone is stored, so later edits to the working copy do not reach the saved
				// setting.
				m_CommunicatorSetting.SessionSettings.PortSettings = m_SerialPortSettings.Clone();

				// The list box order becomes the stored user order. An empty list stores an empty
				// array, not null.
				string[] userNames = new String[ lstUsers.Items.Count ];
				for(int x=0; x< lstUsers.Items.Count; x++)
					userNames.SetValue( lstUsers.Items[ x ].ToString(), x);

				
				m_CommunicatorSetting.SessionSettings.Users = userNames;
				
				m_CommunicatorSetting.SessionSettings.InitCommServer = true;
				
				m_CommunicatorSetting.AllowCallin = chkAllowCallin.Checked;
				m_CommunicatorSetting.AllowCallout = chkAllowCallOut.Checked;

				this.DialogResult = DialogResult.OK;
			}

			catch( Exception ex )
			{
				CommonObjects.LogManager.Write(LogLevel.Error, ex.ToString());
				MessageBox.Show( E4CSRes.ResourceStrings.LoadString("MSG_UNEXPECTEDERROR") + ": " + ex.Message, E4CSRes.ResourceStrings.LoadString("MSG_COMSERV"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
		}
		#endregion

		/// <summary>
		/// Detection is offered only when a port is selected and the modem combo is enabled, which
		/// means the Modem type is chosen.
		/// </summary>
		private void cboPort_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( cboPort.SelectedIndex != -1 && cboModem.Enabled )
			{
				btnDetectModem.Enabled = true;
			}
			else
			{
				btnDetectModem.Enabled = false;
			}
		}

		/// <summary>
		/// Same rule as the selection handler, but for typed port names.
		/// </summary>
		private void cboPort_TextChanged(object sender, System.EventArgs e)
		{
			if( cboPort.Text.Trim() != "" && cboModem.Enabled )
			{
				btnDetectModem.Enabled = true;
			}
			else
			{
				btnDetectModem.Enabled = false;
			}
		}

		/// <summary>
		/// Copies the chosen model's defaults into the timing fields and its init string into the
		/// read-only text box. A DefaultBaudRate above 0 is applied as it is, 0 means the class
		/// default, and a negative value leaves the baud rate unchanged. All baud changes are
		/// skipped during load.
		/// </summary>
		private void cboModem_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( cboModem.SelectedIndex != -1 )
			{
				Modem FeaturedModem = (Modem)cboModem.Items[ cboModem.SelectedIndex ];
				nupdnRHRDuration.Value = FeaturedModem.RHRDuration;
				nupdnPause.Value = FeaturedModem.PauseBetweenCall;
				numPreamble.Value = FeaturedModem.Preamble;
				txtInitString.Text = FeaturedModem.ModemInitString;

				if( FeaturedModem.DefaultBaudRate > 0 && !m_bDontChangeBaud )
				{
					m_SerialPortSettings.BaudRate = FeaturedModem.DefaultBaudRate;
				}
				else if( FeaturedModem.DefaultBaudRate == 0 && !m_bDontChangeBaud )
				{
					m_SerialPortSettings.BaudRate = new CommonObjects.SerialPortSettings().BaudRate;
				}
				ShowPortSettings();
			}
		}

		/// <summary>
		/// The summary text comes from SerialPortSettings.ToString.
		/// </summary>
		private void ShowPortSettings()
		{
			txtPortSettings.Text = m_SerialPortSettings.ToString();
		}

		/// <summary>
		/// Opens the modem editor with the working port settings and passes its port-close requests
		/// on to this form's subscribers. Afterwards it re-reads the catalogue, rebuilds the combo
		/// and reselects the saved ModemName. The finally block unhooks the handler and disposes
		/// the editor even if it throws.
		/// </summary>
		private void btnUserDefModems_Click(object sender, System.EventArgs e)
		{
			frmNewModem frm = null;
			try
			{
			 frm = new frmNewModem( m_CommServerSettings, m_CommunicatorSetting,m_Communicator, m_SerialPortSettings, m_CommunicatorSetting.SessionSettings );
                frm.CloseCommPort += new OnCloseCommPort(RaiseCloseCommPort);
				frm.ShowDialog( this );
				AllModems.ReadSettings();
				m_Modems = AllModems.Modems;
				m_UserDefinedModems = AllModems.UserDefinedModems;
				this.LoadModems();
				for( int K = 0 ; K < cboModem.Items.Count ; K++ )
				{
					if( m_CommunicatorSetting.SessionSettings.ModemName == ((Modem)cboModem.Items[ K ]).Name ) 
					{
                        cboModem.SelectedIndex = K;
                        break;
					}
				}
			}
			finally
			{
				if(frm != null)
				{
					// A new delegate instance unsubscribes the earlier one because delegates
					// compare equal by target and method.
					frm.CloseCommPort -= new OnCloseCommPort(RaiseCloseCommPort);
					frm.Dispose();
				}
				frm = null;
			}
		}

		/// <summary>
		/// With no subscriber it returns true, so frmNewModem carries on as if the port had been
		/// closed.
		/// </summary>
		private bool RaiseCloseCommPort( string guid )
		{
            if (this.CloseCommPort != null)
			return CloseCommPort( guid );

            return true;
		}

		/// <summary>
		/// Disposes the designer container, which owns ttipCommServ.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer layout. It also sets the ranges LoadControls depends on: R/H/R 8–30 (default
		/// 10), pause 5–60 (default 6), preamble 0–2000 in steps of 50 (default 300), and job
		/// server port default 8855.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCommunicationSettings));
			this.lblSelectComm = new System.Windows.Forms.Label();
			this.grpRingHangRing = new System.Windows.Forms.GroupBox();
			this.btnUserDefModems = new System.Windows.Forms.Button();
			this.txtInitString = new System.Windows.Forms.TextBox();
			this.lblInitString = new System.Windows.Forms.Label();
			this.chkSpeakerON = new System.Windows.Forms.CheckBox();
			this.lblPreamble = new System.Windows.Forms.Label();
			this.numPreamble = new System.Windows.Forms.NumericUpDown();
			this.nupdnRHRDuration = new System.Windows.Forms.NumericUpDown();
			this.nupdnPause = new System.Windows.Forms.NumericUpDown();
			this.lblRHR = new System.Windows.Forms.Label();
			this.lblPauseBetweenCall = new System.Windows.Forms.Label();
			this.cboModem = new System.Windows.Forms.ComboBox();
			this.btnDetectModem = new System.Windows.Forms.Button();
			this.tbModemSetting = new System.Windows.Forms.TabPage();
			this.cboConTypes = new System.Windows.Forms.ComboBox();
			this.grpModem = new System.Windows.Forms.GroupBox();
			this.lblSelectModem = new System.Windows.Forms.Label();
			this.grpCommunication = new System.Windows.Forms.GroupBox();
			this.btnChange = new System.Windows.Forms.Button();
			this.txtPortSettings = new System.Windows.Forms.TextBox();
			this.cboPort = new System.Windows.Forms.ComboBox();
			this.lblCommPort = new System.Windows.Forms.Label();
			this.lblPortSettings = new System.Windows.Forms.Label();
			this.tbJobSetting = new System.Windows.Forms.TabPage();
			this.grpCallInCallout = new System.Windows.Forms.GroupBox();
			this.chkAllowCallin = new System.Windows.Forms.CheckBox();
			this.chkAllowCallOut = new System.Windows.Forms.CheckBox();
			this.grpJobServer = new System.Windows.Forms.GroupBox();
			this.numPortNumber = new System.Windows.Forms.NumericUpDown();
			this.lblPortNumber = new System.Windows.Forms.Label();
			this.txtJobServer = new System.Windows.Forms.TextBox();
			this.lblJobServerName = new System.Windows.Forms.Label();
			this.btnTest = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.lblUserName = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpUsers = new System.Windows.Forms.GroupBox();
			this.lstUsers = new System.Windows.Forms.ListBox();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.tbCommunication = new System.Windows.Forms.TabPage();
			this.tbUsers = new System.Windows.Forms.TabPage();
			this.tbSelectCommunication = new System.Windows.Forms.TabControl();
			this.ttipCommServ = new System.Windows.Forms.ToolTip(this.components);
			this.grpRingHangRing.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPreamble)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnRHRDuration)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnPause)).BeginInit();
			this.tbModemSetting.SuspendLayout();
			this.grpModem.SuspendLayout();
			this.grpCommunication.SuspendLayout();
			this.tbJobSetting.SuspendLayout();
			this.grpCallInCallout.SuspendLayout();
			this.grpJobServer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPortNumber)).BeginInit();
			this.grpUsers.SuspendLayout();
			this.tbCommunication.SuspendLayout();
			this.tbUsers.SuspendLayout();
			this.tbSelectCommunication.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblSelectComm
			// 
			this.lblSelectComm.AutoSize = true;
			this.lblSelectComm.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSelectComm.Location = new System.Drawing.Point(16, 24);
			this.lblSelectComm.Name = "lblSelectComm";
			this.lblSelectComm.Size = new System.Drawing.Size(126, 15);
			this.lblSelectComm.TabIndex = 6;
			this.lblSelectComm.Text = "Communication Type:";
			// 
			// grpRingHangRing
			// 
			this.grpRingHangRing.Controls.Add(this.btnUserDefModems);
			this.grpRingHangRing.Controls.Add(this.txtInitString);
			this.grpRingHangRing.Controls.Add(this.lblInitString);
			this.grpRingHangRing.Controls.Add(this.chkSpeakerON);
			this.grpRingHangRing.Controls.Add(this.lblPreamble);
			this.grpRingHangRing.Controls.Add(this.numPreamble);
			this.grpRingHangRing.Controls.Add(this.nupdnRHRDuration);
			this.grpRingHangRing.Controls.Add(this.nupdnPause);
			this.grpRingHangRing.Controls.Add(this.lblRHR);
			this.grpRingHangRing.Controls.Add(this.lblPauseBetweenCall);
			this.grpRingHangRing.Location = new System.Drawing.Point(16, 16);
			this.grpRingHangRing.Name = "grpRingHangRing";
			this.grpRingHangRing.Size = new System.Drawing.Size(440, 240);
			this.grpRingHangRing.TabIndex = 13;
			this.grpRingHangRing.TabStop = false;
			this.grpRingHangRing.Text = "Advanced Settings";
			// 
			// btnUserDefModems
			// 
			this.btnUserDefModems.Location = new System.Drawing.Point(272, 200);
			this.btnUserDefModems.Name = "btnUserDefModems";
			this.btnUserDefModems.Size = new System.Drawing.Size(130, 26);
			this.btnUserDefModems.TabIndex = 13;
			this.btnUserDefModems.Text = "Add New Modem...";
			this.btnUserDefModems.UseVisualStyleBackColor = true;
			this.btnUserDefModems.Click += new System.EventHandler(this.btnUserDefModems_Click);
			// 
			// txtInitString
			// 
			this.txtInitString.Location = new System.Drawing.Point(16, 160);
			this.txtInitString.Name = "txtInitString";
			this.txtInitString.ReadOnly = true;
			this.txtInitString.Size = new System.Drawing.Size(408, 23);
			this.txtInitString.TabIndex = 12;
			// 
			// lblInitString
			// 
			this.lblInitString.AutoSize = true;
			this.lblInitString.Location = new System.Drawing.Point(13, 137);
			this.lblInitString.Name = "lblInitString";
			this.lblInitString.Size = new System.Drawing.Size(108, 15);
			this.lblInitString.TabIndex = 11;
			this.lblInitString.Text = "Initialization String:";
			// 
			// chkSpeakerON
			// 
			this.chkSpeakerON.AutoSize = true;
			this.chkSpeakerON.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.chkSpeakerON.Location = new System.Drawing.Point(16, 88);
			this.chkSpeakerON.Name = "chkSpeakerON";
			this.chkSpeakerON.Size = new System.Drawing.Size(88, 19);
			this.chkSpeakerON.TabIndex = 6;
			this.chkSpeakerON.Text = "Speaker ON";
			this.chkSpeakerON.UseVisualStyleBackColor = true;
			// 
			// lblPreamble
			// 
			this.lblPreamble.AutoSize = true;
			this.lblPreamble.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblPreamble.Location = new System.Drawing.Point(16, 56);
			this.lblPreamble.Name = "lblPreamble";
			this.lblPreamble.Size = new System.Drawing.Size(57, 15);
			this.lblPreamble.TabIndex = 5;
			this.lblPreamble.Text = "Preamble";
			// 
			// numPreamble
			// 
			this.numPreamble.Increment = new decimal(new int[] { 50, 0, 0, 0 });
			this.numPreamble.Location = new System.Drawing.Point(144, 56);
			this.numPreamble.Maximum = new decimal(new int[] { 2000, 0, 0, 0 });
			this.numPreamble.Name = "numPreamble";
			this.numPreamble.Size = new System.Drawing.Size(64, 23);
			this.numPreamble.TabIndex = 4;
			this.numPreamble.Value = new decimal(new int[] { 300, 0, 0, 0 });
			// 
			// nupdnRHRDuration
			// 
			this.nupdnRHRDuration.Cursor = System.Windows.Forms.Cursors.Default;
			this.nupdnRHRDuration.Location = new System.Drawing.Point(144, 24);
			this.nupdnRHRDuration.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
			this.nupdnRHRDuration.Minimum = new decimal(new int[] { 8, 0, 0, 0 });
			this.nupdnRHRDuration.Name = "nupdnRHRDuration";
			this.nupdnRHRDuration.Size = new System.Drawing.Size(64, 23);
			this.nupdnRHRDuration.TabIndex = 3;
			this.nupdnRHRDuration.Value = new decimal(new int[] { CONST_DEFAULT_RHR, 0, 0, 0 });
			// 
			// nupdnPause
			// 
			this.nupdnPause.Location = new System.Drawing.Point(360, 24);
			this.nupdnPause.Maximum = new decimal(new int[] { 60, 0, 0, 0 });
			this.nupdnPause.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
			this.nupdnPause.Name = "nupdnPause";
			this.nupdnPause.Size = new System.Drawing.Size(64, 23);
			this.nupdnPause.TabIndex = 2;
			this.nupdnPause.Value = new decimal(new int[] { 6, 0, 0, 0 });
			// 
			// lblRHR
			// 
			this.lblRHR.AutoSize = true;
			this.lblRHR.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblRHR.Location = new System.Drawing.Point(16, 24);
			this.lblRHR.Name = "lblRHR";
			this.lblRHR.Size = new System.Drawing.Size(128, 15);
			this.lblRHR.TabIndex = 1;
			this.lblRHR.Text = "R/H/R time to first ring";
			this.lblRHR.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPauseBetweenCall
			// 
			this.lblPauseBetweenCall.AutoSize = true;
			this.lblPauseBetweenCall.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblPauseBetweenCall.Location = new System.Drawing.Point(240, 24);
			this.lblPauseBetweenCall.Name = "lblPauseBetweenCall";
			this.lblPauseBetweenCall.Size = new System.Drawing.Size(114, 15);
			this.lblPauseBetweenCall.TabIndex = 0;
			this.lblPauseBetweenCall.Text = "Pause Between Calls";
			this.lblPauseBetweenCall.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cboModem
			// 
			this.cboModem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboModem.FormattingEnabled = true;
			this.cboModem.Location = new System.Drawing.Point(152, 72);
			this.cboModem.Name = "cboModem";
			this.cboModem.Size = new System.Drawing.Size(238, 23);
			this.cboModem.TabIndex = 35;
			this.cboModem.SelectedIndexChanged += new System.EventHandler(this.cboModem_SelectedIndexChanged);
			// 
			// btnDetectModem
			// 
			this.btnDetectModem.Enabled = false;
			this.btnDetectModem.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnDetectModem.Location = new System.Drawing.Point(256, 24);
			this.btnDetectModem.Name = "btnDetectModem";
			this.btnDetectModem.Size = new System.Drawing.Size(136, 23);
			this.btnDetectModem.TabIndex = 22;
			this.btnDetectModem.Text = "Detect Modem";
			this.btnDetectModem.UseVisualStyleBackColor = true;
			this.btnDetectModem.Click += new System.EventHandler(this.btnDetectModem_Click);
			// 
			// tbModemSetting
			// 
			this.tbModemSetting.Controls.Add(this.grpRingHangRing);
			this.tbModemSetting.Location = new System.Drawing.Point(4, 24);
			this.tbModemSetting.Name = "tbModemSetting";
			this.tbModemSetting.Padding = new System.Windows.Forms.Padding(3);
			this.tbModemSetting.Size = new System.Drawing.Size(472, 300);
			this.tbModemSetting.TabIndex = 1;
			this.tbModemSetting.Text = "Modem Settings";
			this.tbModemSetting.UseVisualStyleBackColor = true;
			// 
			// cboConTypes
			// 
			this.cboConTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboConTypes.FormattingEnabled = true;
			this.cboConTypes.Location = new System.Drawing.Point(152, 24);
			this.cboConTypes.Name = "cboConTypes";
			this.cboConTypes.Size = new System.Drawing.Size(239, 23);
			this.cboConTypes.TabIndex = 5;
			this.cboConTypes.SelectedIndexChanged += new System.EventHandler(this.cboConTypes_SelectedIndexChanged);
			// 
			// grpModem
			// 
			this.grpModem.Controls.Add(this.cboModem);
			this.grpModem.Controls.Add(this.btnDetectModem);
			this.grpModem.Controls.Add(this.lblSelectModem);
			this.grpModem.Location = new System.Drawing.Point(16, 168);
			this.grpModem.Name = "grpModem";
			this.grpModem.Size = new System.Drawing.Size(440, 120);
			this.grpModem.TabIndex = 25;
			this.grpModem.TabStop = false;
			this.grpModem.Text = "Modem";
			// 
			// lblSelectModem
			// 
			this.lblSelectModem.AutoSize = true;
			this.lblSelectModem.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSelectModem.Location = new System.Drawing.Point(16, 72);
			this.lblSelectModem.Name = "lblSelectModem";
			this.lblSelectModem.Size = new System.Drawing.Size(78, 15);
			this.lblSelectModem.TabIndex = 36;
			this.lblSelectModem.Text = "Modem Type";
			// 
			// grpCommunication
			// 
			this.grpCommunication.Controls.Add(this.cboConTypes);
			this.grpCommunication.Controls.Add(this.lblSelectComm);
			this.grpCommunication.Controls.Add(this.btnChange);
			this.grpCommunication.Controls.Add(this.txtPortSettings);
			this.grpCommunication.Controls.Add(this.cboPort);
			this.grpCommunication.Controls.Add(this.lblCommPort);
			this.grpCommunication.Controls.Add(this.lblPortSettings);
			this.grpCommunication.Location = new System.Drawing.Point(16, 16);
			this.grpCommunication.Name = "grpCommunication";
			this.grpCommunication.Size = new System.Drawing.Size(440, 144);
			this.grpCommunication.TabIndex = 24;
			this.grpCommunication.TabStop = false;
			this.grpCommunication.Text = "Select Communication";
			// 
			// btnChange
			// 
			this.btnChange.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnChange.Location = new System.Drawing.Point(299, 104);
			this.btnChange.Name = "btnChange";
			this.btnChange.Size = new System.Drawing.Size(92, 23);
			this.btnChange.TabIndex = 16;
			this.btnChange.Text = "Change";
			this.btnChange.UseVisualStyleBackColor = true;
			this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
			// 
			// txtPortSettings
			// 
			this.txtPortSettings.Location = new System.Drawing.Point(151, 104);
			this.txtPortSettings.Name = "txtPortSettings";
			this.txtPortSettings.ReadOnly = true;
			this.txtPortSettings.Size = new System.Drawing.Size(141, 23);
			this.txtPortSettings.TabIndex = 15;
			// 
			// cboPort
			// 
			this.cboPort.Location = new System.Drawing.Point(152, 56);
			this.cboPort.Name = "cboPort";
			this.cboPort.Size = new System.Drawing.Size(143, 23);
			this.cboPort.TabIndex = 13;
			this.cboPort.TextChanged += new System.EventHandler(this.cboPort_TextChanged);
			// 
			// lblCommPort
			// 
			this.lblCommPort.AutoSize = true;
			this.lblCommPort.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblCommPort.Location = new System.Drawing.Point(16, 56);
			this.lblCommPort.Name = "lblCommPort";
			this.lblCommPort.Size = new System.Drawing.Size(72, 15);
			this.lblCommPort.TabIndex = 12;
			this.lblCommPort.Text = "Comm Port:";
			// 
			// lblPortSettings
			// 
			this.lblPortSettings.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblPortSettings.Location = new System.Drawing.Point(17, 104);
			this.lblPortSettings.Name = "lblPortSettings";
			this.lblPortSettings.Size = new System.Drawing.Size(111, 23);
			this.lblPortSettings.TabIndex = 14;
			this.lblPortSettings.Text = "Port Settings:";
			// 
			// tbJobSetting
			// 
			this.tbJobSetting.Controls.Add(this.grpCallInCallout);
			this.tbJobSetting.Controls.Add(this.grpJobServer);
			this.tbJobSetting.Controls.Add(this.btnTest);
			this.tbJobSetting.Location = new System.Drawing.Point(4, 24);
			this.tbJobSetting.Name = "tbJobSetting";
			this.tbJobSetting.Size = new System.Drawing.Size(472, 300);
			this.tbJobSetting.TabIndex = 2;
			this.tbJobSetting.Text = "Job Setting";
			this.tbJobSetting.UseVisualStyleBackColor = true;
			// 
			// grpCallInCallout
			// 
			this.grpCallInCallout.Controls.Add(this.chkAllowCallin);
			this.grpCallInCallout.Controls.Add(this.chkAllowCallOut);
			this.grpCallInCallout.Location = new System.Drawing.Point(16, 160);
			this.grpCallInCallout.Name = "grpCallInCallout";
			this.grpCallInCallout.Size = new System.Drawing.Size(440, 92);
			this.grpCallInCallout.TabIndex = 27;
			this.grpCallInCallout.TabStop = false;
			this.grpCallInCallout.Text = "Call In / Call Out";
			// 
			// chkAllowCallin
			// 
			this.chkAllowCallin.AutoSize = true;
			this.chkAllowCallin.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.chkAllowCallin.Location = new System.Drawing.Point(41, 40);
			this.chkAllowCallin.Name = "chkAllowCallin";
			this.chkAllowCallin.Size = new System.Drawing.Size(138, 19);
			this.chkAllowCallin.TabIndex = 16;
			this.chkAllowCallin.Text = "Allow Call In to Panel";
			this.chkAllowCallin.UseVisualStyleBackColor = true;
			// 
			// chkAllowCallOut
			// 
			this.chkAllowCallOut.AutoSize = true;
			this.chkAllowCallOut.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.chkAllowCallOut.Location = new System.Drawing.Point(255, 40);
			this.chkAllowCallOut.Name = "chkAllowCallOut";
			this.chkAllowCallOut.Size = new System.Drawing.Size(146, 19);
			this.chkAllowCallOut.TabIndex = 17;
			this.chkAllowCallOut.Text = "Allow Call out to Panel";
			this.chkAllowCallOut.UseVisualStyleBackColor = true;
			// 
			// grpJobServer
			// 
			this.grpJobServer.Controls.Add(this.numPortNumber);
			this.grpJobServer.Controls.Add(this.lblPortNumber);
			this.grpJobServer.Controls.Add(this.txtJobServer);
			this.grpJobServer.Controls.Add(this.lblJobServerName);
			this.grpJobServer.Location = new System.Drawing.Point(16, 16);
			this.grpJobServer.Name = "grpJobServer";
			this.grpJobServer.Size = new System.Drawing.Size(440, 92);
			this.grpJobServer.TabIndex = 26;
			this.grpJobServer.TabStop = false;
			this.grpJobServer.Text = "Job Server";
			// 
			// numPortNumber
			// 
			this.numPortNumber.Location = new System.Drawing.Point(168, 56);
			this.numPortNumber.Maximum = new decimal(new int[] { 65360, 0, 0, 0 });
			this.numPortNumber.Name = "numPortNumber";
			this.numPortNumber.Size = new System.Drawing.Size(72, 23);
			this.numPortNumber.TabIndex = 27;
			this.numPortNumber.Value = new decimal(new int[] { CONN_JOBSERVERPORT, 0, 0, 0 });
			// 
			// lblPortNumber
			// 
			this.lblPortNumber.AutoSize = true;
			this.lblPortNumber.Location = new System.Drawing.Point(16, 56);
			this.lblPortNumber.Name = "lblPortNumber";
			this.lblPortNumber.Size = new System.Drawing.Size(79, 15);
			this.lblPortNumber.TabIndex = 25;
			this.lblPortNumber.Text = "Port Number:";
			// 
			// txtJobServer
			// 
			this.txtJobServer.Location = new System.Drawing.Point(168, 24);
			this.txtJobServer.Name = "txtJobServer";
			this.txtJobServer.Size = new System.Drawing.Size(176, 23);
			this.txtJobServer.TabIndex = 24;
			// 
			// lblJobServerName
			// 
			this.lblJobServerName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblJobServerName.Location = new System.Drawing.Point(16, 24);
			this.lblJobServerName.Name = "lblJobServerName";
			this.lblJobServerName.Size = new System.Drawing.Size(144, 23);
			this.lblJobServerName.TabIndex = 7;
			this.lblJobServerName.Text = "Enter Job Server Name";
			// 
			// btnTest
			// 
			this.btnTest.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnTest.Location = new System.Drawing.Point(320, 120);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(136, 24);
			this.btnTest.TabIndex = 25;
			this.btnTest.Text = "Test Connection";
			this.btnTest.UseVisualStyleBackColor = true;
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// btnOK
			// 
			this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnOK.Location = new System.Drawing.Point(288, 352);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 24);
			this.btnOK.TabIndex = 32;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(110, 31);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(204, 23);
			this.txtUser.TabIndex = 24;
			// 
			// lblUserName
			// 
			this.lblUserName.AutoSize = true;
			this.lblUserName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblUserName.Location = new System.Drawing.Point(16, 32);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(95, 15);
			this.lblUserName.TabIndex = 25;
			this.lblUserName.Text = "Enter User Name";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnCancel.Location = new System.Drawing.Point(392, 352);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 24);
			this.btnCancel.TabIndex = 31;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// grpUsers
			// 
			this.grpUsers.Controls.Add(this.lblUserName);
			this.grpUsers.Controls.Add(this.txtUser);
			this.grpUsers.Controls.Add(this.lstUsers);
			this.grpUsers.Controls.Add(this.btnRemove);
			this.grpUsers.Controls.Add(this.btnAdd);
			this.grpUsers.Location = new System.Drawing.Point(16, 16);
			this.grpUsers.Name = "grpUsers";
			this.grpUsers.Size = new System.Drawing.Size(440, 204);
			this.grpUsers.TabIndex = 24;
			this.grpUsers.TabStop = false;
			this.grpUsers.Text = "Users";
			// 
			// lstUsers
			// 
			this.lstUsers.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.lstUsers.ItemHeight = 15;
			this.lstUsers.Location = new System.Drawing.Point(110, 68);
			this.lstUsers.Name = "lstUsers";
			this.lstUsers.Size = new System.Drawing.Size(204, 94);
			this.lstUsers.TabIndex = 21;
			// 
			// btnRemove
			// 
			this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRemove.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnRemove.Location = new System.Drawing.Point(328, 68);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(90, 24);
			this.btnRemove.TabIndex = 23;
			this.btnRemove.Text = "Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAdd.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnAdd.Location = new System.Drawing.Point(328, 31);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(90, 24);
			this.btnAdd.TabIndex = 22;
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// tbCommunication
			// 
			this.tbCommunication.Controls.Add(this.grpModem);
			this.tbCommunication.Controls.Add(this.grpCommunication);
			this.tbCommunication.Location = new System.Drawing.Point(4, 24);
			this.tbCommunication.Name = "tbCommunication";
			this.tbCommunication.Padding = new System.Windows.Forms.Padding(3);
			this.tbCommunication.Size = new System.Drawing.Size(472, 300);
			this.tbCommunication.TabIndex = 0;
			this.tbCommunication.Text = "Communication";
			this.tbCommunication.UseVisualStyleBackColor = true;
			// 
			// tbUsers
			// 
			this.tbUsers.Controls.Add(this.grpUsers);
			this.tbUsers.Location = new System.Drawing.Point(4, 24);
			this.tbUsers.Name = "tbUsers";
			this.tbUsers.Size = new System.Drawing.Size(472, 300);
			this.tbUsers.TabIndex = 3;
			this.tbUsers.Text = "Users";
			this.tbUsers.UseVisualStyleBackColor = true;
			// 
			// tbSelectCommunication
			// 
			this.tbSelectCommunication.Controls.Add(this.tbCommunication);
			this.tbSelectCommunication.Controls.Add(this.tbModemSetting);
			this.tbSelectCommunication.Controls.Add(this.tbJobSetting);
			this.tbSelectCommunication.Controls.Add(this.tbUsers);
			this.tbSelectCommunication.Location = new System.Drawing.Point(8, 8);
			this.tbSelectCommunication.Name = "tbSelectCommunication";
			this.tbSelectCommunication.SelectedIndex = 0;
			this.tbSelectCommunication.Size = new System.Drawing.Size(480, 328);
			this.tbSelectCommunication.TabIndex = 30;
			// 
			// ttipCommServ
			// 
			this.ttipCommServ.AutomaticDelay = 2000;
			this.ttipCommServ.AutoPopDelay = 6000;
			this.ttipCommServ.InitialDelay = 2000;
			this.ttipCommServ.ReshowDelay = 500;
			this.ttipCommServ.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			this.ttipCommServ.Popup += new System.Windows.Forms.PopupEventHandler(this.ttipCommServ_Popup);
			// 
			// frmCommunicationSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(496, 392);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.tbSelectCommunication);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmCommunicationSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.frmCommunicationSettings_Load);
			this.grpRingHangRing.ResumeLayout(false);
			this.grpRingHangRing.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPreamble)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnRHRDuration)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnPause)).EndInit();
			this.tbModemSetting.ResumeLayout(false);
			this.grpModem.ResumeLayout(false);
			this.grpModem.PerformLayout();
			this.grpCommunication.ResumeLayout(false);
			this.grpCommunication.PerformLayout();
			this.tbJobSetting.ResumeLayout(false);
			this.grpCallInCallout.ResumeLayout(false);
			this.grpCallInCallout.PerformLayout();
			this.grpJobServer.ResumeLayout(false);
			this.grpJobServer.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPortNumber)).EndInit();
			this.grpUsers.ResumeLayout(false);
			this.grpUsers.PerformLayout();
			this.tbCommunication.ResumeLayout(false);
			this.tbUsers.ResumeLayout(false);
			this.tbSelectCommunication.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}

	#region OnCloseCommPort
	/// <summary>
	/// Closes Comm Port 
	/// </summary>
	/// <param name="guid"></param>
	public delegate bool OnCloseCommPort( string guid );
	
	#endregion
}
