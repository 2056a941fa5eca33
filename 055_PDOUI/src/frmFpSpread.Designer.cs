namespace PDOUI
{
	partial class frmFpSpread
	{
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.Panel m_Panel;
		internal System.Windows.Forms.Button btnOK;
		internal System.Windows.Forms.Panel Panel1;
		internal System.Windows.Forms.ToolStrip ToolStrip1;
		internal System.Windows.Forms.ToolStripSplitButton tssbReadProp;
		internal System.Windows.Forms.ToolStripMenuItem tsmReadProp;
		internal System.Windows.Forms.ToolStripMenuItem tsmReadPage;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator2;
		internal System.Windows.Forms.ToolStripSplitButton tssbWriteProp;
		internal System.Windows.Forms.ToolStripMenuItem tsmWriteProp;
		internal System.Windows.Forms.ToolStripMenuItem tsmWritePage;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator3;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator4;
		internal System.Windows.Forms.ToolStripProgressBar tspProgressBar;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator5;
		internal MelraRio.ToolStripSpringLabel tslStatus;
		public System.Windows.Forms.ToolStripButton tsbAbort;

		[System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
					components.Dispose();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFpSpread));
			this.m_Panel = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.Panel1 = new System.Windows.Forms.Panel();
			this.ToolStrip1 = new System.Windows.Forms.ToolStrip();
			this.tssbReadProp = new System.Windows.Forms.ToolStripSplitButton();
			this.tsmReadProp = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmReadPage = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tssbWriteProp = new System.Windows.Forms.ToolStripSplitButton();
			this.tsmWriteProp = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmWritePage = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbAbort = new System.Windows.Forms.ToolStripButton();
			this.ToolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.tspProgressBar = new System.Windows.Forms.ToolStripProgressBar();
			this.ToolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.tslStatus = new MelraRio.ToolStripSpringLabel();
			this.Panel1.SuspendLayout();
			this.ToolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_Panel
			// 
			this.m_Panel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.m_Panel.Location = new System.Drawing.Point(7, 6);
			this.m_Panel.Name = "m_Panel";
			this.m_Panel.Size = new System.Drawing.Size(720, 314);
			this.m_Panel.TabIndex = 4;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(624, 336);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 24);
			this.btnOK.TabIndex = 3;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// Panel1
			// 
			this.Panel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.Panel1.Controls.Add(this.ToolStrip1);
			this.Panel1.Location = new System.Drawing.Point(8, 336);
			this.Panel1.Margin = new System.Windows.Forms.Padding(0);
			this.Panel1.Name = "Panel1";
			this.Panel1.Size = new System.Drawing.Size(552, 28);
			this.Panel1.TabIndex = 5;
			// 
			// ToolStrip1
			// 
			this.ToolStrip1.CanOverflow = false;
			this.ToolStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tssbReadProp,
				this.ToolStripSeparator2,
				this.tssbWriteProp,
				this.ToolStripSeparator3,
				this.tsbAbort,
				this.ToolStripSeparator4,
				this.tspProgressBar,
				this.ToolStripSeparator5,
				this.tslStatus});
			this.ToolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.ToolStrip1.Location = new System.Drawing.Point(0, 3);
			this.ToolStrip1.Name = "ToolStrip1";
			this.ToolStrip1.Size = new System.Drawing.Size(552, 25);
			this.ToolStrip1.TabIndex = 58;
			this.ToolStrip1.Text = "ToolStrip1";
			// 
			// tssbReadProp
			// 
			this.tssbReadProp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsmReadProp,
				this.tsmReadPage});
			this.tssbReadProp.Image = (System.Drawing.Image)resources.GetObject("tssbReadProp.Image");
			this.tssbReadProp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tssbReadProp.Name = "tssbReadProp";
			this.tssbReadProp.Size = new System.Drawing.Size(113, 22);
			this.tssbReadProp.Text = "Read Property";
			this.tssbReadProp.ButtonClick += new System.EventHandler(this.tssbReadProp_ButtonClick);
			// 
			// tsmReadProp
			// 
			this.tsmReadProp.Name = "tsmReadProp";
			this.tsmReadProp.Size = new System.Drawing.Size(148, 22);
			this.tsmReadProp.Text = "Read Property";
			this.tsmReadProp.Click += new System.EventHandler(this.tsmReadProp_Click);
			// 
			// tsmReadPage
			// 
			this.tsmReadPage.Name = "tsmReadPage";
			this.tsmReadPage.Size = new System.Drawing.Size(148, 22);
			this.tsmReadPage.Text = "Read Page";
			this.tsmReadPage.Click += new System.EventHandler(this.tsmReadPage_Click);
			// 
			// ToolStripSeparator2
			// 
			this.ToolStripSeparator2.Name = "ToolStripSeparator2";
			this.ToolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// tssbWriteProp
			// 
			this.tssbWriteProp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsmWriteProp,
				this.tsmWritePage});
			this.tssbWriteProp.Image = (System.Drawing.Image)resources.GetObject("tssbWriteProp.Image");
			this.tssbWriteProp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tssbWriteProp.Name = "tssbWriteProp";
			this.tssbWriteProp.Size = new System.Drawing.Size(115, 22);
			this.tssbWriteProp.Text = "Write Property";
			this.tssbWriteProp.ButtonClick += new System.EventHandler(this.tssbWriteProp_ButtonClick);
			// 
			// tsmWriteProp
			// 
			this.tsmWriteProp.Name = "tsmWriteProp";
			this.tsmWriteProp.Size = new System.Drawing.Size(150, 22);
			this.tsmWriteProp.Text = "Write Property";
			this.tsmWriteProp.Click += new System.EventHandler(this.tsmWriteProp_Click);
			// 
			// tsmWritePage
			// 
			this.tsmWritePage.Name = "tsmWritePage";
			this.tsmWritePage.Size = new System.Drawing.Size(150, 22);
			this.tsmWritePage.Text = "Write Page";
			this.tsmWritePage.Click += new System.EventHandler(this.tsmWritePage_Click);
			// 
			// ToolStripSeparator3
			// 
			this.ToolStripSeparator3.Name = "ToolStripSeparator3";
			this.ToolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// tsbAbort
			// 
			this.tsbAbort.Image = (System.Drawing.Image)resources.GetObject("tsbAbort.Image");
			this.tsbAbort.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAbort.Name = "tsbAbort";
			this.tsbAbort.Size = new System.Drawing.Size(57, 22);
			this.tsbAbort.Text = "Abort";
			// 
			// ToolStripSeparator4
			// 
			this.ToolStripSeparator4.Name = "ToolStripSeparator4";
			this.ToolStripSeparator4.Size = new System.Drawing.Size(6, 25);
			// 
			// tspProgressBar
			// 
			this.tspProgressBar.Name = "tspProgressBar";
			this.tspProgressBar.Size = new System.Drawing.Size(100, 22);
			// 
			// ToolStripSeparator5
			// 
			this.ToolStripSeparator5.Name = "ToolStripSeparator5";
			this.ToolStripSeparator5.Size = new System.Drawing.Size(6, 25);
			// 
			// tslStatus
			// 
			this.tslStatus.Name = "tslStatus";
			this.tslStatus.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.tslStatus.Size = new System.Drawing.Size(131, 22);
			this.tslStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// frmFpSpread
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(734, 372);
			this.ControlBox = false;
			this.Controls.Add(this.Panel1);
			this.Controls.Add(this.m_Panel);
			this.Controls.Add(this.btnOK);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
			this.MinimumSize = new System.Drawing.Size(690, 380);
			this.Name = "frmFpSpread";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = ".";
			this.Load += new System.EventHandler(this.frmFpSpread_Load);
			this.Panel1.ResumeLayout(false);
			this.Panel1.PerformLayout();
			this.ToolStrip1.ResumeLayout(false);
			this.ToolStrip1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
