/*
 * Asks what to do with an existing database when one is detected, and stores the choice in the
 * shared Common state. The ShouldShowPage getter reads Common flags to decide whether the page
 * appears, and in two cases it also rewrites labels and hides a radio button. ShowPage sets the
 * first case's labels again before the base display. ValidatePage turns the checked radio button
 * into a DatabaseAction in Common.InstallComponentDatabase. The third case's texts are set only in
 * the getter, so it must run before the page is displayed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EnterpriseInstaller
{
	public class UpgradePage : EnterpriseInstaller.WizardPageControl
	{
		private System.Windows.Forms.GroupBox grpExistingDatabase;
		private System.Windows.Forms.RadioButton rdoDoNotInstall;
		private System.Windows.Forms.Label lblDatabaseFoundTitle2;
		private System.Windows.Forms.Label lblDatabaseFoundQuestion;
		private System.Windows.Forms.RadioButton rdoOverwrite;
		private System.Windows.Forms.RadioButton rdoUpgrade;
		private System.Windows.Forms.Label lblDatabaseFoundTitle;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public UpgradePage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Default localized texts; ShouldShowPage and ShowPage may replace them depending on
			// which databases exist.
			lblDatabaseFoundTitle.Text =  ResourceStrings.LoadString("EI_LBL_DBFOUND1");
			lblDatabaseFoundTitle2.Text =  ResourceStrings.LoadString("EI_LBL_CANNOTRUN22");
			lblDatabaseFoundQuestion.Text =  ResourceStrings.LoadString("EI_LBL_DBFOUNDQUESTION");
			rdoUpgrade.Text =  ResourceStrings.LoadString("EI_RDO_UPGRADE");
			rdoOverwrite.Text =  ResourceStrings.LoadString("EI_RDO_OVERWRITE");
			rdoDoNotInstall.Text =  ResourceStrings.LoadString("EI_RDO_NOTINSTALL");
			grpExistingDatabase.Text =  ResourceStrings.LoadString("EI_CHK_UPGRADE_ENTDB");
		}

		/// <summary>
		/// The getter has side effects on the page's controls, and it ignores any value stored
		/// through the setter.
		/// </summary>
		public override bool ShouldShowPage
		{
			get
			{
				// The page is skipped whenever the database engine itself is being installed.
				if(Common.InstallComponentDatabaseEngine)
				{
					System.Diagnostics.Debug.WriteLine("InstallComponentDBEngine");
					return false;
				}
				// A remote destination is only handled when named instances are allowed; otherwise
				// the page is skipped.
				if(!Common.DestinationServer.IsLocal && !Common.AllowNamedInstance)
				{
					System.Diagnostics.Debug.WriteLine("DestinationServer is Local && AllowNamedInstance is false");
					return false;
				}
				// Only the first database exists: the page is shown, and ShowPage supplies its
				// labels.
				if(Common.DatabaseITIEDExists && !Common.DatabaseE3Exists)
				{
					return true;
				}
				else if(Common.DatabaseITIEDExists && Common.DatabaseE3Exists && Common.E3VersionInfo != null && Common.E3VersionInfo.CompareTo(new Version(System.Windows.Forms.Application.ProductVersion)) < 0)
				{
					// Both exist and the E3 version is older than the running product, e.g. 1.0
					// against 2.0 makes CompareTo negative. Overwrite is hidden, so only upgrade
					// or skip remain.
					lblDatabaseFoundTitle.Text = ResourceStrings.LoadString("EI_LBL_DBFOUND_TITLE3");
					lblDatabaseFoundTitle2.Text = "";
					lblDatabaseFoundQuestion.Text = ResourceStrings.LoadString("EI_LBL_DBFOUND_QUESTION2");
					rdoOverwrite.Visible = false;
					return true;
				}
				else if(!Common.DatabaseITIEDExists && Common.DatabaseE3Exists)
				{
					// Only E3 exists: upgrade is hidden and unchecked so it cannot be submitted,
					// and overwrite gets its own text.
					lblDatabaseFoundTitle.Text = ResourceStrings.LoadString("EI_LBL_DBFOUND_TITLE4");
					lblDatabaseFoundTitle2.Text = "";
					lblDatabaseFoundQuestion.Text = ResourceStrings.LoadString("EI_LBL_DBFOUND_OVERWRITE");
					rdoUpgrade.Visible = false;
					rdoUpgrade.Checked = false;
					rdoOverwrite.Text = ResourceStrings.LoadString("EI_OVERWRITE");
					return true;
				}
				else
				{
					// Neither database exists, or E3 is current or newer, or its version is
					// unknown.
					return false;
				}

			}
			set
			{
				// Passes straight to the base.
				base.ShouldShowPage = value;
			}
		}

		public override void ShowPage()
		{
			if(Common.DatabaseITIEDExists && !Common.DatabaseE3Exists)
			{
				// Replaces the second title, which the constructor loads from a different key.
				lblDatabaseFoundTitle.Text = ResourceStrings.LoadString("EI_LBL_DBFOUND_TITLE1");
				lblDatabaseFoundTitle2.Text = ResourceStrings.LoadString("EI_LBL_DBFOUND_TITLE2");
				lblDatabaseFoundQuestion.Text = ResourceStrings.LoadString("EI_LBL_DBFOUND_QUESTION");
			}
			else if(Common.DatabaseITIEDExists && Common.DatabaseE3Exists && Common.E3VersionInfo != null && Common.E3VersionInfo.CompareTo(new Version(System.Windows.Forms.Application.ProductVersion)) < 0)
			{
				lblDatabaseFoundTitle.Text = ResourceStrings.LoadString("EI_LBL_DBFOUND_TITLE3");
				lblDatabaseFoundTitle2.Text = "";
				lblDatabaseFoundQuestion.Text = ResourceStrings.LoadString("EI_LBL_DBFOUND_QUESTION2");
				rdoOverwrite.Visible = false;
			}
			// Labels are set first so the base display shows the final texts.
			base.ShowPage ();
		}

		public override bool ValidatePage()
		{
			// Returning false keeps the user on this page.
			if(rdoOverwrite.Checked)
			{
				// No is the default button, so an accidental Enter does not confirm data loss.
				if( MessageBox.Show(this, ResourceStrings.LoadString("EI_MSG_OVERWRITEDATA"),
					System.Windows.Forms.Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
					== DialogResult.No)
				{
					return false;
				}

				// Overwriting is only permitted on a local server; a remote one gets an error and
				// stays here.
				if(Common.DestinationServer.IsLocal)
				{
					Common.InstallComponentDatabase = DatabaseAction.OverwriteDatabase;
				}
				else
				{
					MessageBox.Show(this, ResourceStrings.LoadString("EI_MSG_CANNOT_INSTALL_REMOTE"),
						System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			else if(rdoUpgrade.Checked)
			{
				// Starts as DoNothing and becomes an upgrade under the same server condition that
				// the getter requires to show the page.
				Common.InstallComponentDatabase = DatabaseAction.DoNothing;
				if(Common.DestinationServer.IsLocal || Common.AllowNamedInstance)
				{
					Common.InstallComponentDatabase = DatabaseAction.UpgradeDatabase;
				}

			}
			else if(rdoDoNotInstall.Checked)
			{
				Common.InstallComponentDatabase = DatabaseAction.DoNothing;
			}
			else
			{
				// No option is checked, so the user must choose one.
				MessageBox.Show(this, ResourceStrings.LoadString("EI_MSG_SELECTOPTIONTOCONTINUE"),
					System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.grpExistingDatabase = new System.Windows.Forms.GroupBox();
			this.rdoDoNotInstall = new System.Windows.Forms.RadioButton();
			this.lblDatabaseFoundTitle2 = new System.Windows.Forms.Label();
			this.lblDatabaseFoundQuestion = new System.Windows.Forms.Label();
			this.rdoOverwrite = new System.Windows.Forms.RadioButton();
			this.rdoUpgrade = new System.Windows.Forms.RadioButton();
			this.lblDatabaseFoundTitle = new System.Windows.Forms.Label();
			this.grpExistingDatabase.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpExistingDatabase
			// 
			this.grpExistingDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpExistingDatabase.Controls.Add(this.rdoDoNotInstall);
			this.grpExistingDatabase.Controls.Add(this.lblDatabaseFoundTitle2);
			this.grpExistingDatabase.Controls.Add(this.lblDatabaseFoundQuestion);
			this.grpExistingDatabase.Controls.Add(this.rdoOverwrite);
			this.grpExistingDatabase.Controls.Add(this.rdoUpgrade);
			this.grpExistingDatabase.Controls.Add(this.lblDatabaseFoundTitle);
			this.grpExistingDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpExistingDatabase.Location = new System.Drawing.Point(0, 0);
			this.grpExistingDatabase.Name = "grpExistingDatabase";
			this.grpExistingDatabase.Size = new System.Drawing.Size(368, 304);
			this.grpExistingDatabase.TabIndex = 10;
			this.grpExistingDatabase.TabStop = false;
			// 
			// rdoDoNotInstall
			// 
			this.rdoDoNotInstall.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rdoDoNotInstall.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rdoDoNotInstall.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.rdoDoNotInstall.Location = new System.Drawing.Point(32, 200);
			this.rdoDoNotInstall.Name = "rdoDoNotInstall";
			this.rdoDoNotInstall.Size = new System.Drawing.Size(304, 16);
			this.rdoDoNotInstall.TabIndex = 5;
			this.rdoDoNotInstall.Text = "Do not install the database.";
			// 
			// lblDatabaseFoundTitle2
			// 
			this.lblDatabaseFoundTitle2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblDatabaseFoundTitle2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblDatabaseFoundTitle2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblDatabaseFoundTitle2.Location = new System.Drawing.Point(16, 56);
			this.lblDatabaseFoundTitle2.Name = "lblDatabaseFoundTitle2";
			this.lblDatabaseFoundTitle2.Size = new System.Drawing.Size(328, 24);
			this.lblDatabaseFoundTitle2.TabIndex = 4;
			// 
			// lblDatabaseFoundQuestion
			// 
			this.lblDatabaseFoundQuestion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblDatabaseFoundQuestion.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblDatabaseFoundQuestion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblDatabaseFoundQuestion.Location = new System.Drawing.Point(32, 96);
			this.lblDatabaseFoundQuestion.Name = "lblDatabaseFoundQuestion";
			this.lblDatabaseFoundQuestion.Size = new System.Drawing.Size(304, 16);
			this.lblDatabaseFoundQuestion.TabIndex = 3;
			// 
			// rdoOverwrite
			// 
			this.rdoOverwrite.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rdoOverwrite.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rdoOverwrite.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.rdoOverwrite.Location = new System.Drawing.Point(32, 168);
			this.rdoOverwrite.Name = "rdoOverwrite";
			this.rdoOverwrite.Size = new System.Drawing.Size(304, 16);
			this.rdoOverwrite.TabIndex = 2;
			this.rdoOverwrite.Text = "Overwrite ITIED database";
			// 
			// rdoUpgrade
			// 
			this.rdoUpgrade.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rdoUpgrade.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rdoUpgrade.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.rdoUpgrade.Location = new System.Drawing.Point(32, 136);
			this.rdoUpgrade.Name = "rdoUpgrade";
			this.rdoUpgrade.Size = new System.Drawing.Size(304, 16);
			this.rdoUpgrade.TabIndex = 1;
			this.rdoUpgrade.Text = "Upgrade ITIED database";
			// 
			// lblDatabaseFoundTitle
			// 
			this.lblDatabaseFoundTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblDatabaseFoundTitle.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblDatabaseFoundTitle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblDatabaseFoundTitle.Location = new System.Drawing.Point(16, 24);
			this.lblDatabaseFoundTitle.Name = "lblDatabaseFoundTitle";
			this.lblDatabaseFoundTitle.Size = new System.Drawing.Size(328, 32);
			this.lblDatabaseFoundTitle.TabIndex = 0;
			// 
			// UpgradePage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.grpExistingDatabase);
			this.Name = "UpgradePage";
			this.grpExistingDatabase.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}

	/// <summary>
	/// Values stored in Common.InstallComponentDatabase; this page sets every value except
	/// InstallDatabase.
	/// </summary>
	internal enum DatabaseAction
	{
		DoNothing = 0,
		UpgradeDatabase = 1,
		InstallDatabase = 2,
		OverwriteDatabase = 3
	}
}
