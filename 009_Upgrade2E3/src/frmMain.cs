using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GotDotNet.ApplicationBlocks.Data;

namespace Upgrade2E3
{
	/// <summary>
	/// The conversion window: picks a source (BRIVIREN 2.2 SQL databases, a Toolbox DBF folder or an
	/// Excel workbook) and the destination E3 server, runs the conversion and shows its progress.
	/// In command mode Main only shows it and calls the Convert methods.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// The BRIVIREN 2.2 panel databases on the source server: database name, E3 panel type and
		/// E3 panel template of its panels. Customers, folders, extensions and operators are in the
		/// ITIED database given as source database.
		/// </summary>
		private static readonly object[][] BRIVIREN_DATABASES = {
			new object[] { "BRIVIRENSimon", Common.GetE3PanelTypeID(TOOLBOX_PANELID.TB_Simon2), PANEL_TEMPLATE_ID.E3_Simon2_TemplateID },
			new object[] { "BRIVIRENSimonIII", Common.GetE3PanelTypeID(TOOLBOX_PANELID.TB_Simon3V3), PANEL_TEMPLATE_ID.E3_Simon3V3_TemplateID },
			new object[] { "BRIVIRENAllegro", Common.GetE3PanelTypeID(TOOLBOX_PANELID.TB_Allegro), PANEL_TEMPLATE_ID.E3_Allegro_TemplateID },
			new object[] { "BRIVIRENConcordExp", Common.GetE3PanelTypeID(TOOLBOX_PANELID.TB_ConcordExpress), PANEL_TEMPLATE_ID.E3_ConcordExpress_TemplateID }
		};

		private System.Windows.Forms.GroupBox grpSource;
		private System.Windows.Forms.RadioButton rbBRIVIREN;
		private System.Windows.Forms.RadioButton rbToolBox;
		private System.Windows.Forms.RadioButton rbExcel;
		private System.Windows.Forms.Label lblSourceServer;
		private System.Windows.Forms.TextBox txtSourceServer;
		private System.Windows.Forms.Label lblSourceDB;
		private System.Windows.Forms.TextBox txtSourceDB;
		private System.Windows.Forms.Label lblSourcePath;
		private System.Windows.Forms.TextBox txtSourcePath;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.GroupBox grpDestination;
		private System.Windows.Forms.Label lblDestServer;
		private System.Windows.Forms.TextBox txtDestServer;
		private System.Windows.Forms.Label lblDestDB;
		private System.Windows.Forms.TextBox txtDestDB;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button btnConvert;
		private System.Windows.Forms.Button btnClose;

		public frmMain()
		{
			InitializeComponent();
			SourceTypeChanged(this, EventArgs.Empty);
		}

		private void InitializeComponent()
		{
			this.grpSource = new System.Windows.Forms.GroupBox();
			this.rbBRIVIREN = new System.Windows.Forms.RadioButton();
			this.rbToolBox = new System.Windows.Forms.RadioButton();
			this.rbExcel = new System.Windows.Forms.RadioButton();
			this.lblSourceServer = new System.Windows.Forms.Label();
			this.txtSourceServer = new System.Windows.Forms.TextBox();
			this.lblSourceDB = new System.Windows.Forms.Label();
			this.txtSourceDB = new System.Windows.Forms.TextBox();
			this.lblSourcePath = new System.Windows.Forms.Label();
			this.txtSourcePath = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.grpDestination = new System.Windows.Forms.GroupBox();
			this.lblDestServer = new System.Windows.Forms.Label();
			this.txtDestServer = new System.Windows.Forms.TextBox();
			this.lblDestDB = new System.Windows.Forms.Label();
			this.txtDestDB = new System.Windows.Forms.TextBox();
			this.lblStatus = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.btnConvert = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.grpSource.SuspendLayout();
			this.grpDestination.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpSource
			// 
			this.grpSource.Controls.Add(this.rbBRIVIREN);
			this.grpSource.Controls.Add(this.rbToolBox);
			this.grpSource.Controls.Add(this.rbExcel);
			this.grpSource.Controls.Add(this.lblSourceServer);
			this.grpSource.Controls.Add(this.txtSourceServer);
			this.grpSource.Controls.Add(this.lblSourceDB);
			this.grpSource.Controls.Add(this.txtSourceDB);
			this.grpSource.Controls.Add(this.lblSourcePath);
			this.grpSource.Controls.Add(this.txtSourcePath);
			this.grpSource.Controls.Add(this.btnBrowse);
			this.grpSource.Location = new System.Drawing.Point(12, 12);
			this.grpSource.Name = "grpSource";
			this.grpSource.Size = new System.Drawing.Size(460, 170);
			this.grpSource.TabStop = false;
			this.grpSource.Text = "Source";
			// 
			// rbBRIVIREN
			// 
			this.rbBRIVIREN.Checked = true;
			this.rbBRIVIREN.Location = new System.Drawing.Point(12, 20);
			this.rbBRIVIREN.Name = "rbBRIVIREN";
			this.rbBRIVIREN.Size = new System.Drawing.Size(150, 20);
			this.rbBRIVIREN.Text = "BRIVIREN 2.2 (SQL)";
			this.rbBRIVIREN.CheckedChanged += new System.EventHandler(this.SourceTypeChanged);
			// 
			// rbToolBox
			// 
			this.rbToolBox.Location = new System.Drawing.Point(170, 20);
			this.rbToolBox.Name = "rbToolBox";
			this.rbToolBox.Size = new System.Drawing.Size(130, 20);
			this.rbToolBox.Text = "Toolbox (DBF)";
			this.rbToolBox.CheckedChanged += new System.EventHandler(this.SourceTypeChanged);
			// 
			// rbExcel
			// 
			this.rbExcel.Location = new System.Drawing.Point(310, 20);
			this.rbExcel.Name = "rbExcel";
			this.rbExcel.Size = new System.Drawing.Size(130, 20);
			this.rbExcel.Text = "Excel workbook";
			this.rbExcel.CheckedChanged += new System.EventHandler(this.SourceTypeChanged);
			// 
			// lblSourceServer
			// 
			this.lblSourceServer.Location = new System.Drawing.Point(12, 55);
			this.lblSourceServer.Name = "lblSourceServer";
			this.lblSourceServer.Size = new System.Drawing.Size(120, 20);
			this.lblSourceServer.Text = "Server:";
			// 
			// txtSourceServer
			// 
			this.txtSourceServer.Location = new System.Drawing.Point(140, 52);
			this.txtSourceServer.Name = "txtSourceServer";
			this.txtSourceServer.Size = new System.Drawing.Size(300, 20);
			// 
			// lblSourceDB
			// 
			this.lblSourceDB.Location = new System.Drawing.Point(12, 85);
			this.lblSourceDB.Name = "lblSourceDB";
			this.lblSourceDB.Size = new System.Drawing.Size(120, 20);
			this.lblSourceDB.Text = "ITIED database:";
			// 
			// txtSourceDB
			// 
			this.txtSourceDB.Location = new System.Drawing.Point(140, 82);
			this.txtSourceDB.Name = "txtSourceDB";
			this.txtSourceDB.Size = new System.Drawing.Size(300, 20);
			// 
			// lblSourcePath
			// 
			this.lblSourcePath.Location = new System.Drawing.Point(12, 125);
			this.lblSourcePath.Name = "lblSourcePath";
			this.lblSourcePath.Size = new System.Drawing.Size(120, 20);
			this.lblSourcePath.Text = "Folder or file:";
			// 
			// txtSourcePath
			// 
			this.txtSourcePath.Location = new System.Drawing.Point(140, 122);
			this.txtSourcePath.Name = "txtSourcePath";
			this.txtSourcePath.Size = new System.Drawing.Size(215, 20);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(365, 120);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(75, 24);
			this.btnBrowse.Text = "Browse...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// grpDestination
			// 
			this.grpDestination.Controls.Add(this.lblDestServer);
			this.grpDestination.Controls.Add(this.txtDestServer);
			this.grpDestination.Controls.Add(this.lblDestDB);
			this.grpDestination.Controls.Add(this.txtDestDB);
			this.grpDestination.Location = new System.Drawing.Point(12, 190);
			this.grpDestination.Name = "grpDestination";
			this.grpDestination.Size = new System.Drawing.Size(460, 85);
			this.grpDestination.TabStop = false;
			this.grpDestination.Text = "Destination (E3)";
			// 
			// lblDestServer
			// 
			this.lblDestServer.Location = new System.Drawing.Point(12, 25);
			this.lblDestServer.Name = "lblDestServer";
			this.lblDestServer.Size = new System.Drawing.Size(120, 20);
			this.lblDestServer.Text = "Server:";
			// 
			// txtDestServer
			// 
			this.txtDestServer.Location = new System.Drawing.Point(140, 22);
			this.txtDestServer.Name = "txtDestServer";
			this.txtDestServer.Size = new System.Drawing.Size(300, 20);
			// 
			// lblDestDB
			// 
			this.lblDestDB.Location = new System.Drawing.Point(12, 55);
			this.lblDestDB.Name = "lblDestDB";
			this.lblDestDB.Size = new System.Drawing.Size(120, 20);
			this.lblDestDB.Text = "ITIED database:";
			// 
			// txtDestDB
			// 
			this.txtDestDB.Location = new System.Drawing.Point(140, 52);
			this.txtDestDB.Name = "txtDestDB";
			this.txtDestDB.Size = new System.Drawing.Size(300, 20);
			this.txtDestDB.Text = "ITIED";
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(12, 285);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(460, 20);
			this.lblStatus.Text = "";
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 308);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(460, 20);
			// 
			// btnConvert
			// 
			this.btnConvert.Location = new System.Drawing.Point(316, 340);
			this.btnConvert.Name = "btnConvert";
			this.btnConvert.Size = new System.Drawing.Size(75, 25);
			this.btnConvert.Text = "Convert";
			this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(397, 340);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 25);
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// frmMain
			// 
			this.AcceptButton = this.btnConvert;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(484, 377);
			this.Controls.Add(this.grpSource);
			this.Controls.Add(this.grpDestination);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.btnConvert);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "E3 Database Conversion";
			this.grpSource.ResumeLayout(false);
			this.grpSource.PerformLayout();
			this.grpDestination.ResumeLayout(false);
			this.grpDestination.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The SQL source needs a server and its ITIED database, the others a folder or a file.
		/// </summary>
		private void SourceTypeChanged(object sender, EventArgs e)
		{
			txtSourceServer.Enabled = rbBRIVIREN.Checked;
			txtSourceDB.Enabled = rbBRIVIREN.Checked;
			txtDestDB.Enabled = rbBRIVIREN.Checked;
			txtSourcePath.Enabled = !rbBRIVIREN.Checked;
			btnBrowse.Enabled = !rbBRIVIREN.Checked;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			if (rbToolBox.Checked)
			{
				FolderBrowserDialog dlg = new FolderBrowserDialog();
				dlg.Description = "Folder of the Toolbox database (DBF files)";
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					txtSourcePath.Text = dlg.SelectedPath;
				}
			}
			else
			{
				OpenFileDialog dlg = new OpenFileDialog();
				dlg.Filter = "Excel workbooks (*.xls)|*.xls|All files (*.*)|*.*";
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					txtSourcePath.Text = dlg.FileName;
				}
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Runs the chosen conversion; errors go to DBConversion.log, as in command mode.
		/// </summary>
		private void btnConvert_Click(object sender, EventArgs e)
		{
			ErrorHandler objErrHandle = new ErrorHandler();
			objErrHandle.Reset();
			objErrHandle.ValidAccount = false;
			objErrHandle.InValidPanel = false;
			objErrHandle.CommandMode = false;

			this.Cursor = Cursors.WaitCursor;
			btnConvert.Enabled = false;
			try
			{
				if (rbBRIVIREN.Checked)
				{
					ConvertBRIVIRENData(txtSourceServer.Text, txtSourceDB.Text, txtDestServer.Text, txtDestDB.Text, objErrHandle);
				}
				else if (rbToolBox.Checked)
				{
					ConvertToolBox(txtSourcePath.Text, txtDestServer.Text, objErrHandle);
				}
				else
				{
					ConvertExcel(txtSourcePath.Text, txtDestServer.Text, objErrHandle);
				}
			}
			finally
			{
				btnConvert.Enabled = true;
				this.Cursor = Cursors.Default;
			}

			if (objErrHandle.LogCounter >= 1)
			{
				MessageBox.Show(this, "Errors occured during conversion.   See '" + Path.GetFullPath("DBConversion.log") + "'  file for details.",
					"E3Conversion", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				MessageBox.Show(this, "Database conversion completed.", "E3Conversion", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		#region Progress

		public void ResetProgress(int maximum, string caption)
		{
			progressBar.Minimum = 0;
			progressBar.Maximum = Math.Max(maximum, 0);
			progressBar.Value = 0;
			lblStatus.Text = caption;
			Application.DoEvents();
		}

		public void IncrementProgressBar()
		{
			if (progressBar.Value < progressBar.Maximum)
			{
				progressBar.Value++;
			}
			Application.DoEvents();
		}

		#endregion

		#region Conversions

		/// <summary>
		/// Converts a BRIVIREN 2.2 installation: the folders, account extensions, customers and
		/// operators of its ITIED database (sourceDB), then the panels of each BRIVIREN panel database
		/// found on the source server. Panels find their folder, extension and customer again by the
		/// rows just converted.
		/// </summary>
		public void ConvertBRIVIRENData(string sourceServer, string sourceDB, string destServer, string destDB, ErrorHandler objErrHandle)
		{
			try
			{
				ITISQLConverter converter = new ITISQLConverter(sourceServer, sourceDB, destServer, destDB);
				converter.SetMainForm(this);
				converter.SetProgressBar(progressBar);
				converter.ITIEDTmpsourceDatabase = sourceDB;
				__UIWorkFlow.__UIWorkFlow.Instance.DBConnect = destServer;

				ResetProgress(0, "Converting folders");
				converter.ConvertAllAccountFolders(objErrHandle);
				ResetProgress(0, "Converting account extensions");
				converter.ConvertAllAccountExt(objErrHandle);
				ResetProgress(0, "Converting customers");
				converter.ConvertAllCustomers(objErrHandle);
				ResetProgress(0, "Converting operators");
				converter.ConvertAllOperators();

				foreach (object[] database in BRIVIREN_DATABASES)
				{
					string sDatabase = (string)database[0];
					if (!DatabaseExists(sourceServer, sDatabase))
					{
						continue;
					}
					converter.SourceDatabase = sDatabase;
					converter.BRIVIRENDatabase = sDatabase;
					converter.PanelTypeID = (int)database[1];
					converter.PanelTemplateID = (int)database[2];

					ResetProgress(converter.NumAccounts(), "Converting accounts of " + sDatabase);
					converter.ConvertAccounts(objErrHandle);
				}
				ResetProgress(0, "Done");
			}
			catch (Exception ex)
			{
				objErrHandle.ValidAccount = true;
				objErrHandle.WriteErrorLog("ITIED", "N/A", ex.Message);
			}
		}

		/// <summary>
		/// Converts a Toolbox database: the DBF files in the folder sourcePath.
		/// </summary>
		public void ConvertToolBox(string sourcePath, string destServer, ErrorHandler objErrHandle)
		{
			string sourceConnStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourcePath + ";Extended Properties=dBASE IV;User ID=Admin;Password=;";
			ConvertToolBoxTables("DBFConverter", sourceConnStr, destServer, objErrHandle);
		}

		/// <summary>
		/// Converts an Excel workbook that holds the Toolbox tables (PANEL, CUSTOMER, PHONES,
		/// ACCNTPRE, SIMON, ACCCODE) as named ranges, with their column names in the first row.
		/// </summary>
		public void ConvertExcel(string sourcePath, string destServer, ErrorHandler objErrHandle)
		{
			string sourceConnStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourcePath + ";Extended Properties=\"Excel 8.0;HDR=Yes;IMEX=1\";";
			ConvertToolBoxTables("ExcelConverter", sourceConnStr, destServer, objErrHandle);
		}

		/// <summary>
		/// Accounts come first: the ring-hang-ring values, access codes and phones are set on the
		/// panels they made.
		/// </summary>
		private void ConvertToolBoxTables(string sSource, string sourceConnStr, string destServer, ErrorHandler objErrHandle)
		{
			try
			{
				ITIDBFConverter converter = new ITIDBFConverter(new OleDb(), sourceConnStr, destServer);
				__UIWorkFlow.__UIWorkFlow.Instance.DBConnect = destServer;
				converter.SetMainForm(this);

				ResetProgress(converter.NumAccounts(), "Converting accounts");
				converter.ConvertAccounts(objErrHandle);
				ResetProgress(converter.NumSimon(), "Converting ring-hang-ring values");
				converter.ConvertSimon(objErrHandle);
				ResetProgress(converter.NumAccCodes(), "Converting access codes");
				converter.ConvertAccCode(objErrHandle);
				ResetProgress(converter.NumPhones(), "Converting phone numbers");
				converter.ConvertPhones(objErrHandle);
				ResetProgress(0, "Done");
			}
			catch (Exception ex)
			{
				objErrHandle.ValidAccount = true;
				objErrHandle.WriteErrorLog(sSource, "N/A", ex.Message);
			}
		}

		/// <summary>
		/// A BRIVIREN installation has only the panel databases of the panel types it served.
		/// </summary>
		private bool DatabaseExists(string server, string database)
		{
			AdoHelper db = new OleDb();
			IDbConnection conn = db.GetConnection(Common.GetConnectionString(server, false, database));
			try
			{
				conn.Open();
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				conn.Close();
			}
		}

		#endregion
	}
}
