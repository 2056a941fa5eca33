using System.Drawing;
using System.Windows.Forms;

namespace EnterpriseInstaller
{
    partial class NamedInstancePage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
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
            this.grpDBInstanceName = new System.Windows.Forms.GroupBox();
            this.cboSqlServers = new System.Windows.Forms.ComboBox();
            this.lblServerName = new System.Windows.Forms.Label();
            this.grpDBInstanceName.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpDBInstanceName
            // 
            this.grpDBInstanceName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpDBInstanceName.Controls.Add(this.cboSqlServers);
            this.grpDBInstanceName.Controls.Add(this.lblServerName);
            this.grpDBInstanceName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpDBInstanceName.Location = new System.Drawing.Point(0, 0);
            this.grpDBInstanceName.Name = "grpDBInstanceName";
            this.grpDBInstanceName.Size = new System.Drawing.Size(369, 304);
            this.grpDBInstanceName.TabIndex = 18;
            this.grpDBInstanceName.TabStop = false;
            // 
            // cboSqlServers
            // 
            this.cboSqlServers.FormattingEnabled = true;
            this.cboSqlServers.Location = new System.Drawing.Point(32, 88);
            this.cboSqlServers.Name = "cboSqlServers";
            this.cboSqlServers.Size = new System.Drawing.Size(240, 21);
            this.cboSqlServers.Sorted = true;
            this.cboSqlServers.TabIndex = 4;
            // 
            // lblServerName
            // 
            this.lblServerName.AutoSize = true;
            this.lblServerName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblServerName.Location = new System.Drawing.Point(32, 72);
            this.lblServerName.Name = "lblServerName";
            this.lblServerName.Size = new System.Drawing.Size(88, 13);
            this.lblServerName.TabIndex = 1;
            this.lblServerName.Text = "Database Server";
            //
            // NamedInstancePage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.grpDBInstanceName);
            this.Name = "NamedInstancePage";
            this.grpDBInstanceName.ResumeLayout(false);
            this.grpDBInstanceName.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpDBInstanceName;
        private System.Windows.Forms.Label lblServerName;
        private ComboBox cboSqlServers;
    }
}
