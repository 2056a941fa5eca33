/*
 * Handles the new-account dialog's input, button and panel-discovery events. Each field's KeyPress
 * and Validating wrapper passes its ROWIDS value and text box to two shared routines, which filter
 * keystrokes and check the finished value. OK and Apply save the account, Cancel hands back a
 * retrofit panel instance, and the module button edits a copy of the module list. Discovery runs
 * on a thread-pool worker and reaches the panel either directly by address or through the
 * configured ping server, optionally tunnelled through the system proxy. It stores m_discovery and
 * m_deviceId, which ShowDiscoveryResults then moves onto the form from the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Threading;
using System.Data.Odbc;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using EDUIWorkflowInterfaces;
using BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor;

namespace EDUI
{
	public partial class frmAccountNew2 : Form
	{

		#region "Textbox Events"

		/// <summary>
		/// Filters one keystroke for a field. Read-only boxes and control characters such as
		/// backspace pass through untouched. Any other character is rejected if it fails the
		/// per-character check, or if the text it would produce fails the whole-string check.
		/// </summary>
		private void Textbox_Keypress(ROWIDS intVal, TextBox txtBox, ref KeyPressEventArgs e)
		{
			if (txtBox.ReadOnly)
				return;
			if (!char.IsControl(e.KeyChar))
			{
				if (!ValidateObjectKeyChar(intVal, e.KeyChar))
					e.Handled = true;
				// The whole-string check runs only when the box already has text and nothing is
				// selected, because a typed key replaces a selection and appending would test the
				// wrong string. For example, text "12" plus key '3' tests "123". The first
				// character gets only the per-character check.
				if (txtBox.Text.Length > 0 && txtBox.SelectionLength < 1)
				{
					if (!ValidateObjectString(intVal, txtBox.Text + e.KeyChar))
						e.Handled = true;
				}
			}

		}

		/// <summary>
		/// Runs when a field is about to lose focus. The customer-field block only updates the
		/// error icon. The row-specific ValidateAfterUpdate result then decides whether focus may
		/// leave the box.
		/// </summary>
		private void Textbox_Validating(ROWIDS intVal, TextBox txtBox, System.ComponentModel.CancelEventArgs e)
		{
            

            switch (txtBox.Name)
            {
                case "txtFirstname":
                case "txtID":
                case "txtLastname":
                case "txtMiddleInitial":
                case "txtStreetAddress":
                case "txtCity":
                case "txtState":
                case "txtCountry":
                case "txtZipcode":
                case "txtPhone":
                case "txtFax":
                    // Whichever customer field is leaving, the test is on the last-name box. The
                    // error sits on the select-customer button until some last name is entered,
                    // and then Clear removes every error the provider holds.
                    if (string.IsNullOrEmpty(txtLastname.Text.Trim()))
                    {
                        ErrorProvider1.SetError(btnSelectCustomer, EDUIRes.ResourceStrings.LoadString("STR_CANTSAVE_CUSTOMER"));
                        // The error icon stays steady instead of flashing.
                        ErrorProvider1.BlinkStyle = ErrorBlinkStyle.NeverBlink;
                        ErrorProvider1.SetIconAlignment(btnSelectCustomer, ErrorIconAlignment.TopRight);
                    }
                    else
                        ErrorProvider1.Clear();
                    break;
            }

			// On a failed value, the account number, downloader code and version fields are
			// corrected in place and focus is allowed to move. Every other field keeps focus.
			if (!ValidateAfterUpdate(intVal, txtBox.Text))
			{
				if (txtBox.Name == "txtAccountNumber")
				{
                    // Returning without setting Cancel lets focus move on, with the field left
                    // empty.
                    txtBox.Text = "";
					return ;
				}
				else if (txtBox.Name == "txtDownloaderCode")
				{
					if (!txtBox.ReadOnly)
					{
						// Only an editable box is reverted, to the value converted from its Tag.
						txtBox.Text = Convert.ToString(txtBox.Tag);
					}
					// Just allow it.
					e.Cancel = false;
					return ;
				}
                else if (txtBox.Name == "txtVersion")
                {
                    // Restores the revision of the workflow panel type whose key is the new
                    // account's panel type ID as a string.
                    txtVersion.Text = modMain.gbl_Workflow.PanelTypes[NewAccount.Panel.Type.ID.ToString()].Revision;
                    e.Cancel = false;
                    return;
                }
				// Cancelling keeps the caret in the box until the value passes.
				e.Cancel = true;
			}
		}


        /// <summary>
        /// Each KeyPress wrapper below pairs its text box with the same ROWIDS value that its
        /// Validating wrapper uses, so keystroke and leave-focus checks apply the same row rules.
        /// </summary>
        private void txtVersion_KeyPress(object sender, KeyPressEventArgs e)
        {
            Textbox_Keypress(ROWIDS.ROWID_PANEL_REVISION, txtVersion, ref e);
        }

		private void txtAccountNumber_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_PANEL_ACCOUNT, txtAccountNumber, ref e);
		}

		private void txtDownloaderCode_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_PANEL_DOWNLOADER_CODE, txtDownloaderCode, ref e);
		}

		private void txtDealerCode_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_PANEL_DEALER_CODE, txtDealerCode, ref e);
		}

		private void txtPanelPhone_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_PANEL_PHONE, txtPanelPhone, ref e);
		}

		private void txtComment_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_COMMENT, txtComment, ref e);
		}

		private void txtID_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_CUSTOMER_ACCOUNT, txtID, ref e);
		}

		private void txtLastname_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_CUSTOMER_LASTNAME, txtLastname, ref e);
		}

		private void txtFirstname_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_CUSTOMER_FIRSTNAME, txtFirstname, ref e);
		}

		private void txtMiddleInitial_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_CUSTOMER_MIDDLE_INITIAL, txtMiddleInitial, ref e);
		}

		private void txtStreetAddress_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_CUSTOMER_ADDRESS_STREET, txtStreetAddress, ref e);
		}

		private void txtCity_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_CUSTOMER_ADDRESS_CITY, txtCity, ref e);
		}

		private void txtState_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_CUSTOMER_ADDRESS_STATE, txtState, ref e);
		}

		private void txtZipcode_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_CUSTOMER_ADDRESS_ZIP, txtZipcode, ref e);
		}

		private void txtCountry_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_CUSTOMER_ADDRESS_COUNTRY, txtCountry, ref e);
		}

		private void txtPhone_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_CUSTOMER_PHONE, txtPhone, ref e);
		}

		private void txtFax_KeyPress(object sender, KeyPressEventArgs e)
		{
			Textbox_Keypress(ROWIDS.ROWID_CUSTOMER_FAX, txtFax, ref e);
		}

		/// <summary>
		/// The Validating wrappers repeat the KeyPress pairings. A field moved to another row must
		/// be changed in both places.
		/// </summary>
		private void txtAccountNumber_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_PANEL_ACCOUNT, txtAccountNumber, e);
		}

        private void txtVersion_Validating(object sender, CancelEventArgs e)
        {
            Textbox_Validating(ROWIDS.ROWID_PANEL_REVISION, txtVersion, e);
        }

		private void txtDownloaderCode_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_PANEL_DOWNLOADER_CODE, txtDownloaderCode, e);
		}

		private void txtDealerCode_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_PANEL_DEALER_CODE, txtDealerCode, e);
		}

		private void txtPanelPhone_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_PANEL_PHONE, txtPanelPhone, e);
		}

		private void txtComment_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_COMMENT, txtComment, e);
		}

		private void txtID_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_CUSTOMER_ACCOUNT, txtID, e);
		}

		private void txtLastname_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_CUSTOMER_LASTNAME, txtLastname, e);
		}

		private void txtFirstname_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_CUSTOMER_FIRSTNAME, txtFirstname, e);
		}

		private void txtMiddleInitial_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_CUSTOMER_MIDDLE_INITIAL, txtMiddleInitial, e);
		}

		private void txtStreetAddress_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_CUSTOMER_ADDRESS_STREET, txtStreetAddress, e);
		}

		private void txtCity_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_CUSTOMER_ADDRESS_CITY, txtCity, e);
		}

		private void txtState_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_CUSTOMER_ADDRESS_STATE, txtState, e);
		}

		private void txtZipcode_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_CUSTOMER_ADDRESS_ZIP, txtZipcode, e);
		}

		private void txtCountry_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_CUSTOMER_ADDRESS_COUNTRY, txtCountry, e);
		}

		private void txtPhone_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_CUSTOMER_PHONE, txtPhone, e);
		}

		private void txtFax_Validating(object sender, CancelEventArgs e)
		{
			Textbox_Validating(ROWIDS.ROWID_CUSTOMER_FAX, txtFax, e);
		}

		#endregion

		#region "Button Events"

		/// <summary>
		/// Both missing-selection cases show the same warning. The dialog closes only when
		/// SaveNewAccount returns true, so a failed save keeps the user's entries on screen.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
            if (cboPanelTypes.SelectedIndex != -1)
            {
                if (SelectedTemplate != null)
                {
                    if (SaveNewAccount())
                    {
                        Close();
                    }
                }
                else
                    MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("NEWACCNT_SELPANTEM"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("NEWACCNT_SELPANTEM"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }


		}

		/// <summary>
		/// Apply requires an account number before anything else is checked, then needs a panel
		/// type and template like OK does.
		/// </summary>
		private void btnApply_Click(object sender, EventArgs e)
		{
            if (String.IsNullOrEmpty(txtAccountNumber.Text))
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("1339"), EDUIRes.ResourceStrings.LoadString("1900"));
                return;
            }
                
			if (cboPanelTypes.SelectedIndex != -1)
			{
					if ((SelectedTemplate != null))
					{	
						SaveNewAccount();
						btnApply.Enabled = false;
						btnOK.Enabled = false;
                        // The panel-type handler is called with null sender and args here, so it
                        // must not depend on either.
                        cboPanelTypes_SelectedIndexChanged(null, null); // Refresh
					}
					else
						MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("NEWACCNT_SELPANTEM"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("NEWACCNT_SELPANTEM"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

        /// <summary>
        /// Only a details object that is a panel instance is released through the workflow. Any
        /// other details object is left as it is.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
		{
            dynamic panelDetails = m_PanelDetails;
            dynamic isRetrofit = false;

            // See if Details are present
            if (panelDetails != null)
            {
                // Retrofit accounts pass in their panel instance
                if (m_PanelDetails is PanelDefinition.IPanelInstance)
                {
                    isRetrofit = true;
                }
            }

            if (isRetrofit)
            {
                Workflow.ReleasePanelDetails(panelDetails);
                // Clearing the field after release stops the same instance from being handed back
                // twice.
                m_PanelDetails = null;
            }

            Close();
		}

		#endregion

		#region "Other events"

		private void txtComment_TextChanged(object sender, EventArgs e)
		{
		}

		private void txtVersion_TextChanged(object sender, EventArgs e)
		{
		}

		private void cboAccountExtension_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void txtDownloaderCode_TextChanged(object sender, EventArgs e)
		{
		}

		private void txtDealerCode_TextChanged(object sender, EventArgs e)
		{
		}

		private void txtPanelPhone_TextChanged(object sender, EventArgs e)
		{
		}
        #endregion

        /// <summary>
        /// The modules dialog edits a copy, so pressing Cancel there leaves m_ModuleList unchanged.
        /// On OK, the dialog's list replaces the form's list. Keys come from an existing sorted
        /// list, so Add meets no duplicates.
        /// </summary>
        private void btnAddModules_Click(object sender, EventArgs e)
        {
            var newList = new SortedList<int, frmAcctNewModules.SubModule>(); // NOTE: cloning list for modefication
            foreach (var kvp in m_ModuleList)
                newList.Add(kvp.Key, kvp.Value);

            using (var frmModules = new frmAcctNewModules(m_SelectedPanelDefinition, newList))
                if (frmModules.ShowDialog(this) == DialogResult.OK)
                    m_ModuleList = frmModules.ModuleList;
        }

        private void txtSerialNumber_Validating(object sender, CancelEventArgs e)
        {

        }

        private void txtSerialNumber_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        private void txtSerialNumber_TextChanged(object sender, EventArgs e)
        {

        }

        private void btnDiscover_Click(object sender, EventArgs e)
        {
            if (CommonTools.NumeralHelper.IsIPAddress(txtPanelPhone.Text))
            {
                var args = txtPanelPhone.Text.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                var host = args[0];
                int port = 32000;
                if (args.Length == 2)
                    int.TryParse(args[1], out port);

                // The button stays disabled until ShowDiscoveryResults re-enables it, so only one
                // discovery runs from this button at a time.
                btnDiscover.Enabled = false;
                // The worker blocks on network calls, so it runs off the UI thread. The form's
                // cursor stays responsive.
                ThreadPool.QueueUserWorkItem((o) => { DiscoverAsync(host, port); });
                Cursor.Current = Cursors.Default;
            }
            else if (string.IsNullOrEmpty(txtPanelPhone.Text) && !string.IsNullOrEmpty(txtSerialNumber.Text))
            {
                btnDiscover.Enabled = false;
                ThreadPool.QueueUserWorkItem((o) => { DiscoverViaCloud(txtSerialNumber.Text); });
            }
            else
            {
                // Neither an address nor a serial number was given, so a hint is shown at the
                // button's right edge for 5000 ms.
                ToolTip tt = new ToolTip();
                Point p = btnDiscover.Location;
                p.Offset(btnDiscover.Width, 0);
                tt.Show(EDUIRes.ResourceStrings.LoadString("FRM_NEWACCOUNT_DISCOVER_ENTER_IP"), this, p, 5000);
            }
        }

        /// <summary>
        /// Runs on a pool thread. The Begin/End discovery pairs are called back to back, so each
        /// blocks this worker for up to its 10000 ms timeout. The ID request is made only after
        /// discovery returns a result, with a 50 ms pause between the two.
        /// </summary>
        private void DiscoverAsync(string host, int port)
        {
            try
            {
                using (var socket = new System.Net.Sockets.TcpClient())
                {
                    socket.Connect(host, port);

                    using (var channel = new Ace.Communication.TcpCommunicationChannel(socket.Client))
                    {
                        m_discovery = Ace.CA.CAPanel.EndDiscover(Ace.CA.CAPanel.BeginDiscover(channel, 10000, 0, null, null));

                        if (m_discovery != null)
                        {
                            System.Threading.Thread.Sleep(50);
                            m_deviceId = Ace.CA.CAPanel.EndDiscoverId(Ace.CA.CAPanel.BeginDiscoverId(channel, 10000, 0, null, null));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                ShowException(ex);
            }
            finally
            {
                // Placed in finally so results are shown and the button is re-enabled after
                // success or failure alike.
                ShowDiscoveryResults();
            }
        }

        /// <summary>
        /// Reaches a panel by serial number through the ping server, connecting either directly or
        /// through an HTTP CONNECT tunnel. Once ConnectViaCloud reports the panel connected, the
        /// same socket carries discovery, with 60000 ms timeouts.
        /// </summary>
        private void DiscoverViaCloud(string serialNumber)
        {
            try
            {
                TcpClient socket = new TcpClient();
                var ks = EDUIConfig.EDUIConfigManager.EDUIConfig;
                string pingServer = ks.PingServer;
                // PingServer must be "host:port". For example, "h:5000" splits into host "h" and
                // port 5000. With no colon, IndexOf returns -1 and Substring throws, which lands
                // in the catch.
                string pingServerIPAddress = pingServer.Substring(0, pingServer.IndexOf(":"));
                int pingServerPort = Convert.ToInt32(pingServer.Substring(pingServer.IndexOf(":") + 1));

                IWebProxy systemProxy = WebRequest.GetSystemWebProxy();

                // An http URI is built from the ping server so the system proxy settings can be
                // queried for it.
                Uri uri = new Uri(string.Format("{0}://{1}", Uri.UriSchemeHttp, pingServer));

                if (systemProxy == null || systemProxy.IsBypassed(uri))
                {
                    // With no proxy, or a bypassed one, the socket goes straight to the ping
                    // server.
                    socket.Connect(pingServerIPAddress, pingServerPort);
                }
                else
                {
                    SendWebRequestToBypassProxy(uri.AbsoluteUri);

                    Uri proxyAddress = systemProxy.GetProxy(uri);

                    // With a proxy, the socket connects to the proxy's host and port, and a
                    // CONNECT request asks the proxy to open the tunnel.
                    socket.Connect(proxyAddress.Host, proxyAddress.Port);

                    string connectRequest = string.Format("CONNECT {0}:{1} HTTP/1.1\r\n", pingServerIPAddress, pingServerPort);
                    // The blank line after the request line ends the HTTP header section, so the
                    // proxy can act on the request.
                    connectRequest += "\r\n";
                    System.Diagnostics.Trace.WriteLine(string.Format("Sending proxy connection request [{0}]: ", DateTime.Now.ToString("u")) + connectRequest);
                    socket.Client.Send(System.Text.Encoding.ASCII.GetBytes(connectRequest));

                    byte[] connectResponse = new byte[8192];
                    // Reads the proxy's reply into an 8192-byte buffer, passing 31000 to Read. The
                    // reply is only written to the trace.
                    var size = Read(socket.Client, 31000, connectResponse, 0, connectResponse.Length);
                    System.Diagnostics.Trace.WriteLine(string.Format("Proxy response: [{0}]", DateTime.Now.ToString("u")));
                    System.Diagnostics.Trace.WriteLine(System.Text.Encoding.ASCII.GetString(connectResponse, 0, size));
                }

                PING_RESPONSE res = ConnectViaCloud(serialNumber, socket.Client);
                // Any reply other than PANEL_CONNECTED is reported by name next to the button. The
                // results are refreshed, which also re-enables the button.
                if (res != PING_RESPONSE.PANEL_CONNECTED)
                {
                    ShowToolTip(btnDiscover, "Invalid or no panel response: " + res.ToString());
                    ShowDiscoveryResults();
                    return;
                }

                // After the ping server hands the connection over, the panel protocol runs on the
                // same socket.
                using (var channel = new Ace.Communication.TcpCommunicationChannel(socket.Client))
                {
                    m_discovery = Ace.CA.CAPanel.EndDiscover(Ace.CA.CAPanel.BeginDiscover(channel, 60000, 0, null, null));
                    System.Threading.Thread.Sleep(50);
                    if (m_discovery != null)
                        m_deviceId = Ace.CA.CAPanel.EndDiscoverId(Ace.CA.CAPanel.BeginDiscoverId(channel, 60000, 0, null, null));
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                ShowException(ex);
            }
            // Reached after success or a caught exception, so the button is re-enabled either way.
            ShowDiscoveryResults();
        }

        /// <summary>
        /// Callable from any thread. Off the UI thread it queues itself through BeginInvoke and
        /// returns at once. On the UI thread it shows the message at the control's right edge for
        /// 5000 ms.
        /// </summary>
        private void ShowToolTip(Control ctrl, string message)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => {
                    ShowToolTip(ctrl, message);
                }));
            }
            else
            {
                ToolTip tt = new ToolTip();
                Point p = ctrl.Location;
                p.Offset(ctrl.Width, 0);
                tt.Show(message, this, p, 5000);
            }
        }
        /// <summary>
        /// Queues itself to the UI thread like ShowToolTip, so worker threads never show a
        /// MessageBox directly. It uses the exception's Source as the caption.
        /// </summary>
        private void ShowException(Exception ex)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => {
                    ShowException(ex);
                }));
            }
            else
            {
                MessageBox.Show(this, ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Marshals to the UI thread, then copies whatever the last discovery stored into the
        /// form's serial number, version and account number fields.
        /// </summary>
        private void ShowDiscoveryResults()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => {
                    ShowDiscoveryResults();
                }));
            }
            else
            {
                if (m_discovery != null)
                {
                    var sn = m_discovery.SerialNumber;
                    // For firmware at or above version 1.43, the displayed serial number is
                    // decoded from the discovery result instead of being taken raw. The trace
                    // shows both values.
                    if (NAceExtensions.GetVersion(m_discovery).CompareTo(new Version("1.43")) >= 0)
                        sn = NAceExtensions.DecodeSerialNumber(m_discovery);

                    System.Diagnostics.Trace.WriteLine("----------------------------");
                    System.Diagnostics.Trace.WriteLine(string.Format("Name:    {0}", m_discovery.DeviceName));
                    System.Diagnostics.Trace.WriteLine(string.Format("Type:    {0}", m_discovery.DeviceType));
                    System.Diagnostics.Trace.WriteLine(string.Format("EncMode: {0}", m_discovery.EncryptionMode));
                    System.Diagnostics.Trace.WriteLine(string.Format("MAC:     {0}", m_discovery.Mac));
                    System.Diagnostics.Trace.WriteLine(string.Format("Model:   {0}", m_discovery.Model));
                    System.Diagnostics.Trace.WriteLine(string.Format("SerNum:  {0}", m_discovery.SerialNumber));
                    System.Diagnostics.Trace.WriteLine(string.Format("SerNum:  {0}", sn));
                    System.Diagnostics.Trace.WriteLine(string.Format("Version: {0}", m_discovery.Version));
                    System.Diagnostics.Trace.WriteLine(string.Format("PanelId: {0}", m_deviceId));
                    System.Diagnostics.Trace.WriteLine("----------------------------");

                    txtSerialNumber.Text = sn;

                    // Picks the first version item that the discovered version starts with. For
                    // example, "2.10.3" matches an item "2.10", but an earlier item "2.1" would
                    // match first. With no match, the full version string is added as a new item
                    // and selected.
                    var txt = cboVersion.Items.Cast<string>().FirstOrDefault(item => m_discovery.Version.StartsWith(item.ToString()));
                    if (string.IsNullOrEmpty(txt))
                    {
                        txt = m_discovery.Version;
                        cboVersion.Items.Add(txt);
                    }
                    cboVersion.Text = txt;
                }
                if (m_deviceId != null)
                {
                    // The discovered device ID becomes the account number.
                    txtAccountNumber.Text = m_deviceId;
                }

                btnDiscover.Enabled = true;
            }
        }
	}
}
