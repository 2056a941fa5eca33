using System.ComponentModel;
using System.Windows.Forms;

namespace EnterpriseInstaller
{
    /// <summary>
    /// This class defines the SummaryPage
    /// </summary>
    public class SummaryPage : WizardPageControl
    {
        private IContainer components;
        private GroupBox grpSummary;
        private ProgressBar progressBar1;
        private TextBox txtSummary;
        private Label lblStatus;
        private Label lblSummaryTop;

        /// <summary>
        /// The constructor
        /// </summary>
        public SummaryPage()
        {
            InitializeComponent();
            lblSummaryTop.Text = ResourceStrings.LoadString("EI_LBL_SUMMARY_TOP");
        }

        /// <summary>
        /// This method starts the Installation
        /// </summary>
        public void StartInstallation()
        {
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.MarqueeAnimationSpeed = 50;
            lblSummaryTop.Text = ResourceStrings.LoadString("EI_LBL_SUMMARY_TOP2");
        }

        /// <summary>
        /// This method Finishes the installation
        /// </summary>
        public void FinishInstallation()
        {
            lblSummaryTop.Text = ResourceStrings.LoadString("EI_LBL_SUMMARY_TOP3");
            progressBar1.MarqueeAnimationSpeed = 0;
            progressBar1.Style = ProgressBarStyle.Blocks;
            progressBar1.Maximum = 100;
            progressBar1.Value = 100;
        }
        /// <summary>
        /// This method displays the Summary
        /// </summary>
        /// <param name="message">The message that needs to be displayed</param>
        public void DisplaySummary(string message)
        {
            // Moving the caret to the end makes the multiline box scroll to the newest line.
            txtSummary.Text += message + System.Environment.NewLine;
            txtSummary.Select(txtSummary.Text.Length, 0);
        }

        /// <summary>
        /// This method Clears the Summary Text
        /// </summary>
        public void ClearSummary()
        {
            txtSummary.Text = "";
        }
        /// <summary>
        /// This method Displays the status
        /// </summary>
        /// <param name="message">The status message</param>
        public void DisplayStatus(string message)
        {
            lblStatus.Text = message;
        }

        /// <summary>
        /// This method displays the Page.
        /// </summary>
        public override void ShowPage()
        {
            //text box for Summary
            ClearSummary();

            if (Common.InstallComponentDatabaseEngine == true)
                DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_DBENGINE_" + Common.DatabaseEngineType));

            if (Common.InstallComponentUI == true)
                DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_ENTDOWNUI"));

            if (Common.InstallComponentJobServer == true)
                DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_JOBSER"));

            if (Common.InstallComponentCommServer == true)
                DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_COMSER"));

            // Only these three actions add a database line; any other action adds nothing.
            if (Common.InstallComponentDatabase == DatabaseAction.InstallDatabase
                || Common.InstallComponentDatabase == DatabaseAction.OverwriteDatabase
                || Common.InstallComponentDatabase == DatabaseAction.UpgradeDatabase)
                DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_ENTDB"));
        }

        /// <summary>
        /// Perform next installation step
        /// </summary>
        public void ProgressPerformStep()
        {
            progressBar1.PerformStep();
            // Forces a repaint now rather than waiting for the message loop.
            progressBar1.Refresh();
        }

        /// <summary>
        /// Set up counted progress bar
        /// </summary>
        /// <param name="numberOfSteps">the number of steps that you want to perform</param>
        /// when you use this routine preceding a loop of ProgressPerformStep, use numberOfSteps = size of
        /// loop <p>
        /// do not use this routine before any other ProgressX routine <p>
        /// call ProgressChangeToMarquee after the counted loop finishes
        public void ProgressChangeToBlocks(int numberOfSteps)
        {
            progressBar1.Style = ProgressBarStyle.Blocks;
            progressBar1.MarqueeAnimationSpeed = 0;
            // leave a step at the end for the uncounted portion of the install
            progressBar1.Maximum = (numberOfSteps + 1) * progressBar1.Step;
            progressBar1.Value = 0;
            progressBar1.PerformStep();
            progressBar1.Refresh();
        }

        /// <summary>
        /// Set up marquee progress bar
        /// </summary>
        public void ProgressChangeToMarquee()
        {
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.MarqueeAnimationSpeed = 50;
            // Restores the 100 maximum used by FinishInstallation and the marquee style.
            progressBar1.Maximum = 100;
            progressBar1.Refresh();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpSummary = new System.Windows.Forms.GroupBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.txtSummary = new System.Windows.Forms.TextBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblSummaryTop = new System.Windows.Forms.Label();
            this.grpSummary.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpSummary
            // 
            this.grpSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpSummary.Controls.Add(this.progressBar1);
            this.grpSummary.Controls.Add(this.txtSummary);
            this.grpSummary.Controls.Add(this.lblStatus);
            this.grpSummary.Controls.Add(this.lblSummaryTop);
            this.grpSummary.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpSummary.Location = new System.Drawing.Point(0, 0);
            this.grpSummary.Name = "grpSummary";
            this.grpSummary.Size = new System.Drawing.Size(369, 304);
            this.grpSummary.TabIndex = 19;
            this.grpSummary.TabStop = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.progressBar1.Location = new System.Drawing.Point(16, 256);
            this.progressBar1.MarqueeAnimationSpeed = 0;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(328, 16);
            this.progressBar1.TabIndex = 4;
            // 
            // txtSummary
            // 
            this.txtSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSummary.Location = new System.Drawing.Point(16, 64);
            this.txtSummary.Multiline = true;
            this.txtSummary.Name = "txtSummary";
            this.txtSummary.ReadOnly = true;
            this.txtSummary.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtSummary.Size = new System.Drawing.Size(336, 160);
            this.txtSummary.TabIndex = 3;
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblStatus.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblStatus.Location = new System.Drawing.Point(8, 232);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(336, 16);
            this.lblStatus.TabIndex = 2;
            // 
            // lblSummaryTop
            // 
            this.lblSummaryTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSummaryTop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblSummaryTop.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblSummaryTop.Location = new System.Drawing.Point(16, 32);
            this.lblSummaryTop.Name = "lblSummaryTop";
            this.lblSummaryTop.Size = new System.Drawing.Size(320, 16);
            this.lblSummaryTop.TabIndex = 0;
            // 
            // SummaryPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.grpSummary);
            this.Name = "SummaryPage";
            this.grpSummary.ResumeLayout(false);
            this.grpSummary.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
