using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EDUI
{
    partial class FirmwareUpgradeSummary: UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabFirmwareUpgradeSummary = new System.Windows.Forms.TabControl();
            this.tabpageJobSummary = new System.Windows.Forms.TabPage();
            this.ctlJobSummary = new EDUI.FirmwareUpgradeJobsSummary();
            this.btnLoadMoreInfoForMainCriteria = new System.Windows.Forms.ToolStripButton();
            this.tabFirmwareUpgradeSummary.SuspendLayout();
            this.tabpageJobSummary.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabFirmwareUpgradeSummary
            // 
            this.tabFirmwareUpgradeSummary.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabFirmwareUpgradeSummary.Controls.Add(this.tabpageJobSummary);
            this.tabFirmwareUpgradeSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabFirmwareUpgradeSummary.Location = new System.Drawing.Point(0, 0);
            this.tabFirmwareUpgradeSummary.Name = "tabFirmwareUpgradeSummary";
            this.tabFirmwareUpgradeSummary.SelectedIndex = 0;
            this.tabFirmwareUpgradeSummary.Size = new System.Drawing.Size(400, 400);
            this.tabFirmwareUpgradeSummary.TabIndex = 1;
            // 
            // tabpageJobSummary
            // 
            this.tabpageJobSummary.Controls.Add(this.ctlJobSummary);
            this.tabpageJobSummary.Location = new System.Drawing.Point(4, 4);
            this.tabpageJobSummary.Name = "tabpageJobSummary";
            this.tabpageJobSummary.Padding = new System.Windows.Forms.Padding(3);
            this.tabpageJobSummary.Size = new System.Drawing.Size(392, 374);
            this.tabpageJobSummary.TabIndex = 0;
            this.tabpageJobSummary.Text = "Job Summary";
            this.tabpageJobSummary.UseVisualStyleBackColor = true;
            // 
            // ctlJobSummary
            // 
            this.ctlJobSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlJobSummary.Location = new System.Drawing.Point(3, 3);
            this.ctlJobSummary.Name = "ctlJobSummary";
            this.ctlJobSummary.SearchCriteria = null;
            this.ctlJobSummary.Size = new System.Drawing.Size(386, 368);
            this.ctlJobSummary.TabIndex = 0;
            this.ctlJobSummary.Tag = "What";
            // 
            // btnLoadMoreInfoForMainCriteria
            // 
            this.btnLoadMoreInfoForMainCriteria.Image = global::EDUI.Properties.Resources.Open1;
            this.btnLoadMoreInfoForMainCriteria.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnLoadMoreInfoForMainCriteria.Name = "btnLoadMoreInfoForMainCriteria";
            this.btnLoadMoreInfoForMainCriteria.Size = new System.Drawing.Size(58, 22);
            this.btnLoadMoreInfoForMainCriteria.Text = "Load";
            this.btnLoadMoreInfoForMainCriteria.ToolTipText = "Load More for Main Account";
            this.btnLoadMoreInfoForMainCriteria.Click += new System.EventHandler(this.OnLoadMoreInfoForMainCriteria_Clicked);
            // 
            // FirmwareUpgradeSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabFirmwareUpgradeSummary);
            this.Name = "FirmwareUpgradeSummary";
            this.Size = new System.Drawing.Size(400, 400);
            this.tabFirmwareUpgradeSummary.ResumeLayout(false);
            this.tabpageJobSummary.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private TabControl tabFirmwareUpgradeSummary;
        private TabPage tabpageJobSummary;
        private FirmwareUpgradeJobsSummary ctlJobSummary;
        private ToolStripButton btnLoadMoreInfoForMainCriteria;
    }
}
