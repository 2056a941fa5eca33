using System;
using System.Drawing;
using System.Windows.Forms;
using CommonObjects;

namespace E4CommServer
{
	/// <summary>
	/// Dialog that edits the TCP listener settings: the port panels call in on, whether the listener
	/// starts with the comm server, and the job server its call-in communicators log on to. With
	/// allowPortOnly only the port is shown (a client listening for its own call-ins).
	/// TCPIPListenerPort holds the edited settings after OK.
	/// </summary>
	public class frmTcpServerSettings : System.Windows.Forms.Form
	{
		private TcpListenerSettings m_Settings;

		private System.Windows.Forms.Label lblPortNumber;
		private System.Windows.Forms.NumericUpDown numPortNumber;
		private System.Windows.Forms.CheckBox chkAutoStart;
		private System.Windows.Forms.GroupBox grpJobServer;
		private System.Windows.Forms.Label lblJobServerName;
		private System.Windows.Forms.TextBox txtJobServer;
		private System.Windows.Forms.Label lblJobServerPort;
		private System.Windows.Forms.NumericUpDown numJobServerPort;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public frmTcpServerSettings(TcpListenerSettings settings, bool allowPortOnly)
		{
			InitializeComponent();
			this.Font = SystemFonts.MessageBoxFont;
			m_Settings = (settings != null) ? settings : new TcpListenerSettings();

			int port;
			if (int.TryParse(m_Settings.PortNumber, out port) && port >= numPortNumber.Minimum && port <= numPortNumber.Maximum)
				numPortNumber.Value = port;
			chkAutoStart.Checked = m_Settings.AutoStart;
			txtJobServer.Text = m_Settings.JobServerName;
			if (m_Settings.JobServerPort >= numJobServerPort.Minimum && m_Settings.JobServerPort <= numJobServerPort.Maximum)
				numJobServerPort.Value = m_Settings.JobServerPort;

			if (allowPortOnly)
			{
				chkAutoStart.Visible = false;
				grpJobServer.Visible = false;
				this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, 80);
				btnOK.Top = btnCancel.Top = 45;
			}
			this.StartPosition = FormStartPosition.CenterParent;
		}

		public TcpListenerSettings TCPIPListenerPort
		{
			get { return m_Settings; }
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			m_Settings.PortNumber = ((int)numPortNumber.Value).ToString();
			m_Settings.AutoStart = chkAutoStart.Checked;
			m_Settings.JobServerName = txtJobServer.Text.Trim();
			m_Settings.JobServerPort = (int)numJobServerPort.Value;
			this.DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			this.lblPortNumber = new System.Windows.Forms.Label();
			this.numPortNumber = new System.Windows.Forms.NumericUpDown();
			this.chkAutoStart = new System.Windows.Forms.CheckBox();
			this.grpJobServer = new System.Windows.Forms.GroupBox();
			this.lblJobServerName = new System.Windows.Forms.Label();
			this.txtJobServer = new System.Windows.Forms.TextBox();
			this.lblJobServerPort = new System.Windows.Forms.Label();
			this.numJobServerPort = new System.Windows.Forms.NumericUpDown();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numPortNumber)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numJobServerPort)).BeginInit();
			this.grpJobServer.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblPortNumber / numPortNumber
			// 
			this.lblPortNumber.Location = new System.Drawing.Point(12, 15);
			this.lblPortNumber.Size = new System.Drawing.Size(120, 20);
			this.lblPortNumber.Text = E4CSRes.ResourceStrings.LoadString("lbl_PortNumber");
			this.numPortNumber.Location = new System.Drawing.Point(140, 12);
			this.numPortNumber.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.numPortNumber.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numPortNumber.Size = new System.Drawing.Size(100, 20);
			this.numPortNumber.Value = new decimal(new int[] { 5001, 0, 0, 0 });
			// 
			// chkAutoStart
			// 
			this.chkAutoStart.Location = new System.Drawing.Point(12, 42);
			this.chkAutoStart.Size = new System.Drawing.Size(240, 20);
			this.chkAutoStart.Text = "Start with the comm server";
			// 
			// grpJobServer
			// 
			this.grpJobServer.Controls.Add(this.lblJobServerName);
			this.grpJobServer.Controls.Add(this.txtJobServer);
			this.grpJobServer.Controls.Add(this.lblJobServerPort);
			this.grpJobServer.Controls.Add(this.numJobServerPort);
			this.grpJobServer.Location = new System.Drawing.Point(12, 70);
			this.grpJobServer.Size = new System.Drawing.Size(300, 80);
			this.grpJobServer.Text = E4CSRes.ResourceStrings.LoadString("grp_JobServer");
			this.lblJobServerName.Location = new System.Drawing.Point(8, 22);
			this.lblJobServerName.Size = new System.Drawing.Size(120, 20);
			this.lblJobServerName.Text = E4CSRes.ResourceStrings.LoadString("lbl_EnterJobServerName");
			this.txtJobServer.Location = new System.Drawing.Point(128, 19);
			this.txtJobServer.Size = new System.Drawing.Size(160, 20);
			this.lblJobServerPort.Location = new System.Drawing.Point(8, 50);
			this.lblJobServerPort.Size = new System.Drawing.Size(120, 20);
			this.lblJobServerPort.Text = E4CSRes.ResourceStrings.LoadString("lbl_PortNumber");
			this.numJobServerPort.Location = new System.Drawing.Point(128, 47);
			this.numJobServerPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.numJobServerPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numJobServerPort.Size = new System.Drawing.Size(100, 20);
			this.numJobServerPort.Value = new decimal(new int[] { 8855, 0, 0, 0 });
			// 
			// btnOK / btnCancel
			// 
			this.btnOK.Location = new System.Drawing.Point(156, 162);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = E4CSRes.ResourceStrings.LoadString("btn_OK");
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(237, 162);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = E4CSRes.ResourceStrings.LoadString("btn_Cancel");
			// 
			// frmTcpServerSettings
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(324, 196);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.lblPortNumber, this.numPortNumber, this.chkAutoStart, this.grpJobServer,
				this.btnOK, this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.Text = E4CSRes.ResourceStrings.LoadString("cbo_TCPIP");
			((System.ComponentModel.ISupportInitialize)(this.numPortNumber)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numJobServerPort)).EndInit();
			this.grpJobServer.ResumeLayout(false);
			this.grpJobServer.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
