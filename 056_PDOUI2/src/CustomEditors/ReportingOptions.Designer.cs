namespace PDOUI2.CustomEditors
{
    partial class ReportingOptions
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportingOptions));
            this.cbTransmitPath = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cb_ReportingProtocol = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cb_ReportingFormat = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cb_DestinationAddress = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.Tab_Destination = new System.Windows.Forms.TabPage();
            this.tab_AudioVoice = new System.Windows.Forms.TabPage();
            this.tab_OH = new System.Windows.Forms.TabPage();
            this.tab_DC09 = new System.Windows.Forms.TabPage();
            this.tab_SIA = new System.Windows.Forms.TabPage();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbTransmitPath
            // 
            this.cbTransmitPath.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTransmitPath.FormattingEnabled = true;
            this.cbTransmitPath.Items.AddRange(new object[] {
            resources.GetString("cbTransmitPath.Items"),
            resources.GetString("cbTransmitPath.Items1")});
            resources.ApplyResources(this.cbTransmitPath, "cbTransmitPath");
            this.cbTransmitPath.Name = "cbTransmitPath";
            this.cbTransmitPath.SelectedIndexChanged += new System.EventHandler(this.cbTransmitPath_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cb_ReportingProtocol
            // 
            this.cb_ReportingProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_ReportingProtocol.FormattingEnabled = true;
            this.cb_ReportingProtocol.Items.AddRange(new object[] {
            resources.GetString("cb_ReportingProtocol.Items"),
            resources.GetString("cb_ReportingProtocol.Items1")});
            resources.ApplyResources(this.cb_ReportingProtocol, "cb_ReportingProtocol");
            this.cb_ReportingProtocol.Name = "cb_ReportingProtocol";
            this.cb_ReportingProtocol.SelectedIndexChanged += new System.EventHandler(this.cb_ReportingProtocol_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cb_ReportingFormat
            // 
            this.cb_ReportingFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_ReportingFormat.FormattingEnabled = true;
            this.cb_ReportingFormat.Items.AddRange(new object[] {
            resources.GetString("cb_ReportingFormat.Items"),
            resources.GetString("cb_ReportingFormat.Items1")});
            resources.ApplyResources(this.cb_ReportingFormat, "cb_ReportingFormat");
            this.cb_ReportingFormat.Name = "cb_ReportingFormat";
            this.cb_ReportingFormat.SelectedIndexChanged += new System.EventHandler(this.cb_ReportingFormat_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cb_DestinationAddress
            // 
            this.cb_DestinationAddress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_DestinationAddress.FormattingEnabled = true;
            this.cb_DestinationAddress.Items.AddRange(new object[] {
            resources.GetString("cb_DestinationAddress.Items"),
            resources.GetString("cb_DestinationAddress.Items1")});
            resources.ApplyResources(this.cb_DestinationAddress, "cb_DestinationAddress");
            this.cb_DestinationAddress.Name = "cb_DestinationAddress";
            this.cb_DestinationAddress.SelectedIndexChanged += new System.EventHandler(this.cb_DestinationAddress_SelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.Tab_Destination);
            this.tabControl1.Controls.Add(this.tab_AudioVoice);
            this.tabControl1.Controls.Add(this.tab_OH);
            this.tabControl1.Controls.Add(this.tab_DC09);
            this.tabControl1.Controls.Add(this.tab_SIA);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // Tab_Destination
            // 
            resources.ApplyResources(this.Tab_Destination, "Tab_Destination");
            this.Tab_Destination.Name = "Tab_Destination";
            this.Tab_Destination.UseVisualStyleBackColor = true;
            // 
            // tab_AudioVoice
            // 
            resources.ApplyResources(this.tab_AudioVoice, "tab_AudioVoice");
            this.tab_AudioVoice.Name = "tab_AudioVoice";
            this.tab_AudioVoice.UseVisualStyleBackColor = true;
            // 
            // tab_OH
            // 
            resources.ApplyResources(this.tab_OH, "tab_OH");
            this.tab_OH.Name = "tab_OH";
            this.tab_OH.UseVisualStyleBackColor = true;
            // 
            // tab_DC09
            // 
            resources.ApplyResources(this.tab_DC09, "tab_DC09");
            this.tab_DC09.Name = "tab_DC09";
            this.tab_DC09.UseVisualStyleBackColor = true;
            // 
            // tab_SIA
            // 
            resources.ApplyResources(this.tab_SIA, "tab_SIA");
            this.tab_SIA.Name = "tab_SIA";
            this.tab_SIA.UseVisualStyleBackColor = true;
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // ReportingOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.cb_DestinationAddress);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cb_ReportingFormat);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cb_ReportingProtocol);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbTransmitPath);
            this.Controls.Add(this.label1);
            this.Name = "ReportingOptions";
            this.Load += new System.EventHandler(this.ReportingOptions_Shown);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cbTransmitPath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cb_ReportingProtocol;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cb_ReportingFormat;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cb_DestinationAddress;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage Tab_Destination;
        private System.Windows.Forms.TabPage tab_AudioVoice;
        private System.Windows.Forms.TabPage tab_OH;
        private System.Windows.Forms.TabPage tab_DC09;
        private System.Windows.Forms.TabPage tab_SIA;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
