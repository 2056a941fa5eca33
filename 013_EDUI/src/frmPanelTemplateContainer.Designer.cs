namespace EDUI {
	#pragma warning disable 1591
	public partial class frmPanelTemplateContainer {
		
		private global::System.ComponentModel.IContainer components;
		#region Windows Form Designer generated code

		internal global::System.Windows.Forms.Panel pnlTemplateContainer;
		
		[global::System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent() {
			this.pnlTemplateContainer = new global::System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// pnlTemplateContainer
			// 
			this.pnlTemplateContainer.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this.pnlTemplateContainer.Location = new global::System.Drawing.Point(0, 0);
			this.pnlTemplateContainer.Name = "pnlTemplateContainer";
			this.pnlTemplateContainer.Size = new global::System.Drawing.Size(772, 466);
			this.pnlTemplateContainer.TabIndex = 0;
			// 
			// frmPanelTemplateContainer
			// 
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new global::System.Drawing.Size(772, 466);
			this.Controls.Add(this.pnlTemplateContainer);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new global::System.Drawing.Size(780, 500);
			this.Name = "frmPanelTemplateContainer";
			this.ShowInTaskbar = false;
			this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion
	}
	#pragma warning restore 1591
}
