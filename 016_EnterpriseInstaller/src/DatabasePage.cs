/*
 * Works out which local database server the installer should target and which of the ITIED and E3
 * databases exist, storing the results in Common. ShowPage takes the server from a saved registry
 * value when the product key exists, and otherwise probes three local instances in a fixed order.
 * It then looks for ITIED and E3 on Common.LocalServer and reads E3's version. ValidatePage turns
 * the named-instance checkbox and those existence flags into AllowNamedInstance, the engine flag
 * and a DatabaseAction, all of which ComponentsPage reads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;

namespace EnterpriseInstaller
{
	public class DatabasePage : WizardPageControl
	{
		private System.Windows.Forms.GroupBox grpDatabase;
		private System.Windows.Forms.Label lblInstanceInfo;
		private System.Windows.Forms.CheckBox chkFindNamedInstance;
		private System.Windows.Forms.Label lblCheckDB;

		private System.ComponentModel.IContainer components;

		public DatabasePage()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Localized texts replace the designer defaults and need the controls
			// InitializeComponent has just created.
			grpDatabase.Text = ResourceStrings.LoadString("EI_GB_DATABASE");
			lblCheckDB.Text = ResourceStrings.LoadString("EI_LBL_CHECKDB");
			chkFindNamedInstance.Text = ResourceStrings.LoadString("EI_CHK_FIND_NAMED_INSTANCE");
			lblInstanceInfo.Text = ResourceStrings.LoadString("EI_LBL_NAMED_INSTANCE_INFO");
		}

		public override void ShowPage()
		{
			// When the key exists, its DBServerName value becomes the destination server; an
			// absent value gives an empty name.
			RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BRIVIREN Enterprise");
			if (regKey != null)
			{
				string dbServerName = Convert.ToString(regKey.GetValue("DBServerName",""));
				Common.DestinationServer.SetServerInfo(dbServerName);
				
				// Only a non-empty local destination is copied to LocalServer, so a saved remote
				// server leaves LocalServer as it was.
				if (Common.DestinationServer.FullName.Length > 0 && Common.DestinationServer.IsLocal)
				{
					Common.LocalServer.SetServerInfo(Common.DestinationServer.FullName);
				}

				// Upgrades are allowed only when the saved destination is local.
				Common.DestinationServer.AllowUpgrade = Common.DestinationServer.IsLocal;
				
				if (Common.LocalServer.IsLocal)
				{
					lblCheckDB.Text = ResourceStrings.LoadString("EI_LBL_CHECKDB_INSTANCEFOUND");
				}
				else
				{
					lblCheckDB.Text = ResourceStrings.LoadString("EI_LBL_CHECKDB_INSTANCENOTFOUND");
				}			
			}
			else
			{
				// The first instance found wins and both LocalServer and DestinationServer point
				// to it; if none is found neither server is changed here.
				if (CommonUtils.DBServerExists("MSSQL$EDMSDE2000", @"(local)\EDMSDE2000"))
				{
					Common.LocalServer.SetServerInfo("(local)", "EDMSDE2000");
					Common.DestinationServer.SetServerInfo("(local)", "EDMSDE2000");

					lblCheckDB.Text = ResourceStrings.LoadString("EI_LBL_CHECKDB_MSDE_INSTANCEFOUND");
				}
				else if (CommonUtils.DBServerExists("MSSQL$EDSYSDB", @"(local)\EDSYSDB"))
				{
					Common.LocalServer.SetServerInfo("(local)", "EDSYSDB");
					Common.DestinationServer.SetServerInfo("(local)", "EDSYSDB");

					lblCheckDB.Text = ResourceStrings.LoadString("EI_LBL_CHECKDB_SQLEXP_INSTANCEFOUND");
				}
				else if (CommonUtils.DBServerExists("MSSQLSERVER", @"(local)"))
				{
					Common.LocalServer.SetServerInfo("(local)", "");
					Common.DestinationServer.SetServerInfo("(local)", "");

					lblCheckDB.Text = ResourceStrings.LoadString("EI_LBL_CHECKDB_INSTANCEFOUND");
				}
			}

			// Flags and version are reset first so a repeated ShowPage does not keep results from
			// an earlier check.
			Common.DatabaseITIEDExists = false;
			Common.DatabaseE3Exists = false;
			Common.E3VersionInfo = new Version();
			// Databases are only looked for on a local server; otherwise the box is forced checked
			// and locked, so ValidatePage takes the named-instance path.
			if (Common.LocalServer.IsLocal)
			{
				if(CommonUtils.DatabaseExists(Common.LocalServer.FullName, "ITIED", false))
				{
					Common.DatabaseITIEDExists = true;
				}
				if(CommonUtils.DatabaseExists(Common.LocalServer.FullName, "E3", false))
				{
					Common.DatabaseE3Exists = true;
					Common.E3VersionInfo = new Version(CommonUtils.GetE3Version(Common.LocalServer.FullName));
				}
			}
			else
			{
				lblCheckDB.Text = ResourceStrings.LoadString("EI_LBL_CHECKDBNOTFOUND");
				chkFindNamedInstance.Checked = true;
				chkFindNamedInstance.Enabled = false;
			}
		}

		public override bool ValidatePage()
		{
			// Both paths clear the engine flag. The named-instance path plans no database work;
			// otherwise an existing ITIED or E3 leads to an upgrade and none to an install, with
			// AllowUpgrade set to match.
			Common.AllowNamedInstance = false;
			if (chkFindNamedInstance.Checked)
			{
				Common.AllowNamedInstance = true;
				Common.InstallComponentDatabaseEngine = false;
				Common.InstallComponentDatabase = DatabaseAction.DoNothing;
			}
			else
			{
				Common.InstallComponentDatabaseEngine = false;
				Common.InstallComponentDatabase = DatabaseAction.DoNothing;
				if (Common.DatabaseE3Exists || Common.DatabaseITIEDExists)
				{
					Common.InstallComponentDatabase = DatabaseAction.UpgradeDatabase;
					Common.DestinationServer.AllowUpgrade = true;
				}
				else
				{
					Common.InstallComponentDatabase = DatabaseAction.InstallDatabase;
					Common.DestinationServer.AllowUpgrade = false;
				}
			}

			return true;
		}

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

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.grpDatabase = new System.Windows.Forms.GroupBox();
			this.lblInstanceInfo = new System.Windows.Forms.Label();
			this.chkFindNamedInstance = new System.Windows.Forms.CheckBox();
			this.lblCheckDB = new System.Windows.Forms.Label();
			this.grpDatabase.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpDatabase
			// 
			this.grpDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpDatabase.BackColor = System.Drawing.SystemColors.Control;
			this.grpDatabase.Controls.Add(this.lblInstanceInfo);
			this.grpDatabase.Controls.Add(this.chkFindNamedInstance);
			this.grpDatabase.Controls.Add(this.lblCheckDB);
			this.grpDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpDatabase.Location = new System.Drawing.Point(0, 0);
			this.grpDatabase.Name = "grpDatabase";
			this.grpDatabase.Size = new System.Drawing.Size(369, 304);
			this.grpDatabase.TabIndex = 15;
			this.grpDatabase.TabStop = false;
			// 
			// lblInstanceInfo
			// 
			this.lblInstanceInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblInstanceInfo.AutoEllipsis = true;
			this.lblInstanceInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblInstanceInfo.Location = new System.Drawing.Point(32, 248);
			this.lblInstanceInfo.Name = "lblInstanceInfo";
			this.lblInstanceInfo.Size = new System.Drawing.Size(312, 48);
			this.lblInstanceInfo.TabIndex = 8;
			this.lblInstanceInfo.Text = "Note: This option is for Advanced users who installed a non-default (named) insta" +
				"nce of the full SQL version";
			// 
			// chkFindNamedInstance
			// 
			this.chkFindNamedInstance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.chkFindNamedInstance.AutoSize = true;
			this.chkFindNamedInstance.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.chkFindNamedInstance.Location = new System.Drawing.Point(35, 181);
			this.chkFindNamedInstance.Name = "chkFindNamedInstance";
			this.chkFindNamedInstance.Size = new System.Drawing.Size(139, 17);
			this.chkFindNamedInstance.TabIndex = 7;
			this.chkFindNamedInstance.Text = "Find Named Instance...";
			this.chkFindNamedInstance.UseVisualStyleBackColor = true;
			// 
			// lblCheckDB
			// 
			this.lblCheckDB.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblCheckDB.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblCheckDB.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblCheckDB.Location = new System.Drawing.Point(32, 29);
			this.lblCheckDB.Name = "lblCheckDB";
			this.lblCheckDB.Size = new System.Drawing.Size(312, 96);
			this.lblCheckDB.TabIndex = 5;
			// 
			// DatabasePage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.grpDatabase);
			this.Name = "DatabasePage";
			this.grpDatabase.ResumeLayout(false);
			this.grpDatabase.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
