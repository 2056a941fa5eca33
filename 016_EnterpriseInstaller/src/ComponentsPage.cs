/*
 * Lets the user pick which installer parts to set up and where their database lives, then turns
 * those choices into flags on the shared Common object. ShowPage sets the database checkbox, its
 * caption and whether the server box can be edited. It bases these on the engine flag, the
 * database action and the existence flags already held in Common, and fills the server box from
 * Common.DestinationServer. ValidatePage writes the component flags back and checks the server can
 * be reached when the UI or JobServer needs it. It then settles the final DatabaseAction and
 * points DestinationServer at the typed name, and returning false keeps the user on the page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EnterpriseInstaller
{
	public class ComponentsPage : WizardPageControl
	{
		private System.Windows.Forms.GroupBox grpComponents;
		private System.Windows.Forms.GroupBox grpDBServer;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtDBServerName;
		private System.Windows.Forms.CheckBox chkInstallUI;
		private System.Windows.Forms.CheckBox chkInstallJobServer;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chkInstallCommServer;
		/// <summary>
		/// Its caption switches between install, upgrade and overwrite texts in ShowPage, and its
		/// checked state decides the DatabaseAction chosen in ValidatePage.
		/// </summary>
		private System.Windows.Forms.CheckBox chkInstallEnterpriseDatabase;

		private System.ComponentModel.IContainer components;

		public ComponentsPage()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// The localized texts replace the designer defaults, so they must come after
			// InitializeComponent, which creates these controls.
			grpComponents.Text = ResourceStrings.LoadString("EI_GB_SELECT_COMPOENENTS");
			grpDBServer.Text = ResourceStrings.LoadString("EI_GB_DBSERVER");
			label1.Text = ResourceStrings.LoadString("EI_LBL1_SELECT_COMP_TOINSTALL");
			chkInstallUI.Text = ResourceStrings.LoadString("EI_CHK_INSTALLUI");
			chkInstallJobServer.Text = ResourceStrings.LoadString("EI_CHK_INSTALLJOBSERVER");
			label2.Text = ResourceStrings.LoadString("EI_LBL2_DBSERVER");
			chkInstallCommServer.Text = ResourceStrings.LoadString("EI_CHK_INSTALLCOMMSERVER");
			chkInstallEnterpriseDatabase.Text = ResourceStrings.LoadString("EI_CHK_INSTALL_ENTDB");
		}

		public override void ShowPage()
		{
			// A pending engine install outranks any database action, so with the engine flag set
			// the box is checked and editable and the server name is locked, whatever
			// InstallComponentDatabase holds.
			if (Common.InstallComponentDatabaseEngine)
			{
				chkInstallEnterpriseDatabase.Enabled = true;
				chkInstallEnterpriseDatabase.Checked = true;
				txtDBServerName.Enabled = false;
			}
			else if (Common.InstallComponentDatabase == DatabaseAction.UpgradeDatabase)
			{
				// An upgrade cannot be declined here: the box is checked and disabled and the
				// caption switches to the upgrade text.
				chkInstallEnterpriseDatabase.Enabled = false;
				chkInstallEnterpriseDatabase.Checked = true;
				chkInstallEnterpriseDatabase.Text = ResourceStrings.LoadString("EI_CHK_UPGRADE_ENTDB");
				txtDBServerName.Enabled = false;
			}
			else if (Common.InstallComponentDatabase == DatabaseAction.OverwriteDatabase)
			{
				// An overwrite starts checked but the user may clear it, which sends ValidatePage
				// to its DoNothing branch.
				chkInstallEnterpriseDatabase.Enabled = true;
				chkInstallEnterpriseDatabase.Checked = true;
				chkInstallEnterpriseDatabase.Text = ResourceStrings.LoadString("EI_CHK_OVERWRITE_ENTDB");
				txtDBServerName.Enabled = false;
			}
			else
			{
				// For other actions the box mirrors the action: DoNothing is unchecked,
				// InstallDatabase is checked, and any other value is reset to DoNothing so later
				// steps see a known action.
				if (Common.InstallComponentDatabase == DatabaseAction.DoNothing)
				{
					chkInstallEnterpriseDatabase.Checked = false;
				}
				else if (Common.InstallComponentDatabase == DatabaseAction.InstallDatabase)
				{
					chkInstallEnterpriseDatabase.Checked = true;
				}
				else
				{
					chkInstallEnterpriseDatabase.Checked = false;
					Common.InstallComponentDatabase = DatabaseAction.DoNothing;
				}

				// The user may only toggle database creation when neither ITIED nor E3 exists;
				// otherwise the box stays as set above.
				if (!Common.DatabaseE3Exists && !Common.DatabaseITIEDExists)
				{
					chkInstallEnterpriseDatabase.Enabled = true;
				}
				else
				{
					chkInstallEnterpriseDatabase.Enabled = false;
				}
                // Restores the install caption, which the upgrade or overwrite branch of an
                // earlier ShowPage call may have replaced.
                chkInstallEnterpriseDatabase.Text = ResourceStrings.LoadString("EI_CHK_INSTALL_ENTDB");
				txtDBServerName.Enabled = true;
			}
			// Every branch ends by showing the current destination server, so the box reflects
			// Common rather than the designer default.
			txtDBServerName.Text = Common.DestinationServer.FullName;

			base.ShowPage();
		}

		public override bool ValidatePage()
		{
			Cursor.Current = Cursors.WaitCursor;

			Common.InstallComponentCommServer = chkInstallCommServer.Checked;
			Common.InstallComponentUI = chkInstallUI.Checked;
			Common.InstallComponentJobServer = chkInstallJobServer.Checked;

			// Reachability is checked only when the UI or JobServer is selected and no engine is
			// being installed. Each check tries CanOpenDBConnection with the last argument true,
			// then false. Only when both fail is the user asked: No keeps the page, Yes goes on
			// anyway.
			if (Common.InstallComponentUI || Common.InstallComponentJobServer)
			{
				if (!Common.InstallComponentDatabaseEngine)
				{
					// With both databases present the check targets ITIED itself; otherwise it
					// targets the server's master database.
					if (Common.DatabaseITIEDExists && Common.DatabaseE3Exists)
					{
						if (!CommonUtils.CanOpenDBConnection(txtDBServerName.Text, "ITIED", true)
							&& !CommonUtils.CanOpenDBConnection(txtDBServerName.Text, "ITIED", false))
						{
							if (MessageBox.Show(this, string.Format(ResourceStrings.LoadString("EI_UNABLETOCONNECT"), txtDBServerName.Text),
								Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
							{
								return false;
							}
						}
					}
					else
					{						
						if (!CommonUtils.CanOpenDBConnection(txtDBServerName.Text, "master", true)
							&& !CommonUtils.CanOpenDBConnection(txtDBServerName.Text, "master", false))
						{
							if (MessageBox.Show(this, string.Format(ResourceStrings.LoadString("EI_UNABLETOCONNECT"), txtDBServerName.Text),
								Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
							{
								return false;
							}
						}
					}
				}
			}

			// Chooses the final DatabaseAction. Engine set and box checked gives InstallDatabase;
			// engine clear and box clear gives DoNothing; engine set and box clear drops the
			// engine and gives DoNothing.
			if (chkInstallEnterpriseDatabase.Checked && Common.InstallComponentDatabaseEngine)
			{
				Common.InstallComponentDatabase = DatabaseAction.InstallDatabase;
			}
			else if (chkInstallEnterpriseDatabase.Checked && !Common.InstallComponentDatabaseEngine)
			{
				// Using an existing server needs a connection to master with the last argument
				// false; on failure the page stops with an error that ends with the typed server
				// name.
				if(!CommonUtils.CanOpenDBConnection(txtDBServerName.Text, "master", false))
				{
					MessageBox.Show(this, ResourceStrings.LoadString("EI_MSG_DBSERVER_NOTFOUND") + txtDBServerName.Text, ResourceStrings.LoadString("EI_MSG_DBCONNECTION"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return false;
				}

				// The server is updated before the IsLocal checks below, so they test the typed
				// name rather than the old one.
				if (Common.DestinationServer.FullName.ToUpper() != txtDBServerName.Text.ToUpper())
				{
					Common.DestinationServer.SetServerInfo(txtDBServerName.Text);
				}

				// Overwrite is refused on a non-local server; upgrade is refused there too unless
				// the named-instance option was chosen on DatabasePage.
				if (!Common.DestinationServer.IsLocal && Common.InstallComponentDatabase == DatabaseAction.OverwriteDatabase)
				{
					MessageBox.Show(this, ResourceStrings.LoadString("EI_MSG_CANNOT_INSTALL_REMOTE"),
						ResourceStrings.LoadString("EI_MSG_CANNOT_INSTALL_REMOTE_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return false;
				}

				if (Common.InstallComponentDatabase == DatabaseAction.UpgradeDatabase && !Common.DestinationServer.IsLocal && !Common.AllowNamedInstance)
				{
					MessageBox.Show(this, ResourceStrings.LoadString("EI_MSG_CANNOT_INSTALL_REMOTE"),
						ResourceStrings.LoadString("EI_MSG_CANNOT_INSTALL_REMOTE_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return false;
				}

				// With neither database present, whatever action was pending becomes a fresh
				// install.
				if (!Common.DatabaseE3Exists && !Common.DatabaseITIEDExists)
				{
					Common.InstallComponentDatabase = DatabaseAction.InstallDatabase;
				}
			}
			else if(!Common.InstallComponentDatabaseEngine)
			{
				Common.InstallComponentDatabase = DatabaseAction.DoNothing;
			}
			else
			{
				// In this branch the engine flag is set and the box is clear, so the engine
				// install is cancelled along with the database.
				if (Common.InstallComponentDatabaseEngine && !chkInstallEnterpriseDatabase.Checked)
				{
					Common.InstallComponentDatabaseEngine = false;
				}
				Common.InstallComponentDatabase = DatabaseAction.DoNothing;
			}

			// Repeats the name sync for the paths that skipped the one above, so on success
			// DestinationServer matches the box.
			if (Common.DestinationServer.FullName.ToUpper() != txtDBServerName.Text.ToUpper())
			{
				Common.DestinationServer.SetServerInfo(txtDBServerName.Text);
			}

			Cursor.Current = Cursors.Default;

			return true;
		}

		/// <summary>
		/// Releases the designer's component container before the base control disposes itself.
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

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.grpComponents = new System.Windows.Forms.GroupBox();
			this.grpDBServer = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtDBServerName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.chkInstallUI = new System.Windows.Forms.CheckBox();
			this.chkInstallCommServer = new System.Windows.Forms.CheckBox();
			this.chkInstallJobServer = new System.Windows.Forms.CheckBox();
			this.chkInstallEnterpriseDatabase = new System.Windows.Forms.CheckBox();
			this.grpComponents.SuspendLayout();
			this.grpDBServer.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpComponents
			// 
			this.grpComponents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpComponents.Controls.Add(this.grpDBServer);
			this.grpComponents.Controls.Add(this.label1);
			this.grpComponents.Controls.Add(this.chkInstallUI);
			this.grpComponents.Controls.Add(this.chkInstallCommServer);
			this.grpComponents.Controls.Add(this.chkInstallJobServer);
			this.grpComponents.Controls.Add(this.chkInstallEnterpriseDatabase);
			this.grpComponents.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpComponents.Location = new System.Drawing.Point(0, 0);
			this.grpComponents.Name = "grpComponents";
			this.grpComponents.Size = new System.Drawing.Size(369, 304);
			this.grpComponents.TabIndex = 6;
			this.grpComponents.TabStop = false;
			// 
			// grpDBServer
			// 
			this.grpDBServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpDBServer.Controls.Add(this.label2);
			this.grpDBServer.Controls.Add(this.txtDBServerName);
			this.grpDBServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpDBServer.Location = new System.Drawing.Point(8, 184);
            this.grpDBServer.Name = "grpDBServer";
            this.grpDBServer.Size = new System.Drawing.Size(352, 64);
			this.grpDBServer.TabIndex = 10;
			this.grpDBServer.TabStop = false;
			this.grpDBServer.Text = "Database for UI and JobServer:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label2.Location = new System.Drawing.Point(24, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(59, 13);
			this.label2.TabIndex = 13;
			this.label2.Text = "DB Server:";
			// 
			// txtDBServerName
			// 
			this.txtDBServerName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtDBServerName.Location = new System.Drawing.Point(104, 24);
			this.txtDBServerName.Name = "txtDBServerName";
            this.txtDBServerName.Size = new System.Drawing.Size(192, 21);
			this.txtDBServerName.TabIndex = 12;
			this.txtDBServerName.Text = "(local)";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(207, 13);
			this.label1.TabIndex = 4;
			this.label1.Text = "Select the components you want to install";
			// 
			// chkInstallUI
			// 
			this.chkInstallUI.AutoSize = true;
			this.chkInstallUI.Checked = true;
			this.chkInstallUI.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkInstallUI.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkInstallUI.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.chkInstallUI.Location = new System.Drawing.Point(16, 64);
			this.chkInstallUI.Name = "chkInstallUI";
            this.chkInstallUI.Size = new System.Drawing.Size(155, 18);
			this.chkInstallUI.TabIndex = 11;
			this.chkInstallUI.Text = "Enterprise Downloader UI";
			// 
			// chkInstallCommServer
			// 
			this.chkInstallCommServer.AutoSize = true;
			this.chkInstallCommServer.Checked = true;
			this.chkInstallCommServer.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkInstallCommServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkInstallCommServer.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.chkInstallCommServer.Location = new System.Drawing.Point(16, 112);
			this.chkInstallCommServer.Name = "chkInstallCommServer";
            this.chkInstallCommServer.Size = new System.Drawing.Size(93, 18);
			this.chkInstallCommServer.TabIndex = 0;
			this.chkInstallCommServer.Text = "CommServer";
			// 
			// chkInstallJobServer
			// 
			this.chkInstallJobServer.AutoSize = true;
			this.chkInstallJobServer.Checked = true;
			this.chkInstallJobServer.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkInstallJobServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkInstallJobServer.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.chkInstallJobServer.Location = new System.Drawing.Point(16, 88);
			this.chkInstallJobServer.Name = "chkInstallJobServer";
            this.chkInstallJobServer.Size = new System.Drawing.Size(81, 18);
			this.chkInstallJobServer.TabIndex = 10;
			this.chkInstallJobServer.Text = "JobServer";
			// 
			// chkInstallEnterpriseDatabase
			// 
			this.chkInstallEnterpriseDatabase.AutoSize = true;
			this.chkInstallEnterpriseDatabase.Checked = true;
			this.chkInstallEnterpriseDatabase.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkInstallEnterpriseDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkInstallEnterpriseDatabase.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.chkInstallEnterpriseDatabase.Location = new System.Drawing.Point(16, 136);
			this.chkInstallEnterpriseDatabase.Name = "chkInstallEnterpriseDatabase";
            this.chkInstallEnterpriseDatabase.Size = new System.Drawing.Size(165, 18);
			this.chkInstallEnterpriseDatabase.TabIndex = 7;
			this.chkInstallEnterpriseDatabase.Text = "Create Enterprise database";
			// 
			// ComponentsPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.grpComponents);
			this.Name = "ComponentsPage";
			this.grpComponents.ResumeLayout(false);
			this.grpComponents.PerformLayout();
			this.grpDBServer.ResumeLayout(false);
			this.grpDBServer.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
