using System;
using System.Drawing;
using System.Windows.Forms;
using CommonObjects;

namespace E4CommServer
{
	/// <summary>
	/// Dialog that edits serial port settings (baud rate, data bits, parity, stop bits). It works on
	/// a copy; PortSettings returns the edited copy after OK.
	/// </summary>
	public class frmPortSettings : System.Windows.Forms.Form
	{
		private SerialPortSettings m_PortSettings;

		private System.Windows.Forms.Label lblBaudRate;
		private System.Windows.Forms.ComboBox cboBaudRate;
		private System.Windows.Forms.Label lblDataBits;
		private System.Windows.Forms.ComboBox cboDataBits;
		private System.Windows.Forms.Label lblParity;
		private System.Windows.Forms.ComboBox cboParity;
		private System.Windows.Forms.Label lblStopBits;
		private System.Windows.Forms.ComboBox cboStopBits;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public frmPortSettings(SerialPortSettings portSettings)
		{
			InitializeComponent();
			this.Font = SystemFonts.MessageBoxFont;
			m_PortSettings = (portSettings != null) ? portSettings.Clone() : new SerialPortSettings();

			foreach (int baud in new int[] { 300, 1200, 2400, 4800, 9600, 14400, 19200, 38400, 57600, 115200 })
				cboBaudRate.Items.Add(baud.ToString());
			foreach (int bits in new int[] { 5, 6, 7, 8 })
				cboDataBits.Items.Add(bits.ToString());
			cboParity.Items.AddRange(Enum.GetNames(typeof(System.IO.Ports.Parity)));
			cboStopBits.Items.AddRange(Enum.GetNames(typeof(System.IO.Ports.StopBits)));

			cboBaudRate.Text = m_PortSettings.BaudRate.ToString();
			cboDataBits.Text = m_PortSettings.ByteSize.ToString();
			cboParity.Text = m_PortSettings.Parity;
			cboStopBits.Text = m_PortSettings.StopBits;
			this.StartPosition = FormStartPosition.CenterParent;
		}

		public SerialPortSettings PortSettings
		{
			get { return m_PortSettings; }
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			int baudRate;
			if (!int.TryParse(cboBaudRate.Text.Trim(), out baudRate) || baudRate <= 0)
			{
				MessageBox.Show(this, lblBaudRate.Text, E4CSRes.ResourceStrings.LoadString("MSG_COMMSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			m_PortSettings.BaudRate = baudRate;
			m_PortSettings.ByteSize = Convert.ToInt32(cboDataBits.Text);
			m_PortSettings.Parity = cboParity.Text;
			m_PortSettings.StopBits = cboStopBits.Text;
			this.DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			this.lblBaudRate = new System.Windows.Forms.Label();
			this.cboBaudRate = new System.Windows.Forms.ComboBox();
			this.lblDataBits = new System.Windows.Forms.Label();
			this.cboDataBits = new System.Windows.Forms.ComboBox();
			this.lblParity = new System.Windows.Forms.Label();
			this.cboParity = new System.Windows.Forms.ComboBox();
			this.lblStopBits = new System.Windows.Forms.Label();
			this.cboStopBits = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labels and boxes
			// 
			this.lblBaudRate.Location = new System.Drawing.Point(12, 15);
			this.lblBaudRate.Size = new System.Drawing.Size(100, 20);
			this.lblBaudRate.Text = "Baud rate";
			this.cboBaudRate.Location = new System.Drawing.Point(120, 12);
			this.cboBaudRate.Size = new System.Drawing.Size(140, 21);
			this.lblDataBits.Location = new System.Drawing.Point(12, 45);
			this.lblDataBits.Size = new System.Drawing.Size(100, 20);
			this.lblDataBits.Text = "Data bits";
			this.cboDataBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDataBits.Location = new System.Drawing.Point(120, 42);
			this.cboDataBits.Size = new System.Drawing.Size(140, 21);
			this.lblParity.Location = new System.Drawing.Point(12, 75);
			this.lblParity.Size = new System.Drawing.Size(100, 20);
			this.lblParity.Text = "Parity";
			this.cboParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboParity.Location = new System.Drawing.Point(120, 72);
			this.cboParity.Size = new System.Drawing.Size(140, 21);
			this.lblStopBits.Location = new System.Drawing.Point(12, 105);
			this.lblStopBits.Size = new System.Drawing.Size(100, 20);
			this.lblStopBits.Text = "Stop bits";
			this.cboStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboStopBits.Location = new System.Drawing.Point(120, 102);
			this.cboStopBits.Size = new System.Drawing.Size(140, 21);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(104, 140);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = E4CSRes.ResourceStrings.LoadString("btn_OK");
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(185, 140);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = E4CSRes.ResourceStrings.LoadString("btn_Cancel");
			// 
			// frmPortSettings
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(274, 176);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.lblBaudRate, this.cboBaudRate, this.lblDataBits, this.cboDataBits,
				this.lblParity, this.cboParity, this.lblStopBits, this.cboStopBits,
				this.btnOK, this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.Text = E4CSRes.ResourceStrings.LoadString("lbl_PortSettings");
			this.ResumeLayout(false);
		}
	}
}
