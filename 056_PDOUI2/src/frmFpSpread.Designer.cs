namespace PDOUI2
{
    partial class frmFpSpread
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Panel m_Panel;
        internal System.Windows.Forms.ToolStripSplitButton tssbReadProp;
        internal System.Windows.Forms.ToolStripMenuItem tsmReadProp;
        internal System.Windows.Forms.ToolStripMenuItem tsmReadPage;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator2;
        internal System.Windows.Forms.ToolStripSplitButton tssbWriteProp;
        internal System.Windows.Forms.ToolStripMenuItem tsmWriteProp;
        internal System.Windows.Forms.ToolStripMenuItem tsmWritePage;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator3;
        public System.Windows.Forms.ToolStripButton tsbAbort;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator4;
        internal System.Windows.Forms.ToolStripProgressBar tspProgressBar;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator5;
        internal MelraRio.ToolStripSpringLabel tslStatus;
        internal System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ToolStrip ToolStrip1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem updateCellsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator tsSeparator1;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator tsSeparator2;
        private System.Windows.Forms.ToolStripMenuItem copySheetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteSheetToolStripMenuItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFpSpread));
            this.m_Panel = new System.Windows.Forms.Panel();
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
            this.btnOK = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.updateCellsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.copySheetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteSheetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Panel
            // 
            this.m_Panel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Panel.Location = new System.Drawing.Point(8, 8);
            this.m_Panel.Name = "m_Panel";
            this.m_Panel.Size = new System.Drawing.Size(718, 312);
            this.m_Panel.TabIndex = 5;
            // 
            // ToolStrip1
            // 
            this.ToolStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ToolStrip1.CanOverflow = false;
            this.ToolStrip1.Dock = System.Windows.Forms.DockStyle.None;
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
            this.ToolStrip1.Location = new System.Drawing.Point(8, 336);
            this.ToolStrip1.Name = "ToolStrip1";
            this.ToolStrip1.ShowItemToolTips = false;
            this.ToolStrip1.Size = new System.Drawing.Size(876, 25);
            this.ToolStrip1.TabIndex = 59;
            this.ToolStrip1.Text = "ToolStrip1";
            // 
            // tssbReadProp
            // 
            this.tssbReadProp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmReadProp,
            this.tsmReadPage});
            this.tssbReadProp.Image = ((System.Drawing.Image)(resources.GetObject("tssbReadProp.Image")));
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
            this.tssbWriteProp.Image = ((System.Drawing.Image)(resources.GetObject("tssbWriteProp.Image")));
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
            this.tsbAbort.Image = ((System.Drawing.Image)(resources.GetObject("tsbAbort.Image")));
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
            this.tslStatus.Size = new System.Drawing.Size(455, 22);
            this.tslStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.Location = new System.Drawing.Point(632, 336);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 24);
            this.btnOK.TabIndex = 60;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateCellsToolStripMenuItem,
            this.tsSeparator1,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.clearToolStripMenuItem,
            this.tsSeparator2,
            this.copySheetToolStripMenuItem,
            this.pasteSheetToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(141, 148);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // updateCellsToolStripMenuItem
            // 
            this.updateCellsToolStripMenuItem.Image = global::PDOUI2.Properties.Resources.UpdateHS;
            this.updateCellsToolStripMenuItem.Name = "updateCellsToolStripMenuItem";
            this.updateCellsToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.updateCellsToolStripMenuItem.Text = "Update Cells";
            this.updateCellsToolStripMenuItem.Click += new System.EventHandler(this.updateCellsToolStripMenuItem_Click);
            // 
            // tsSeparator1
            // 
            this.tsSeparator1.Name = "tsSeparator1";
            this.tsSeparator1.Size = new System.Drawing.Size(137, 6);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = global::PDOUI2.Properties.Resources.CopyHS;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = global::PDOUI2.Properties.Resources.PasteHS;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.pasteToolStripMenuItem.Text = "Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Image = global::PDOUI2.Properties.Resources.DeleteHS;
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
            // 
            // tsSeparator2
            // 
            this.tsSeparator2.Name = "tsSeparator2";
            this.tsSeparator2.Size = new System.Drawing.Size(137, 6);
            // 
            // copySheetToolStripMenuItem
            // 
            this.copySheetToolStripMenuItem.Image = global::PDOUI2.Properties.Resources.CopySheetHS;
            this.copySheetToolStripMenuItem.Name = "copySheetToolStripMenuItem";
            this.copySheetToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.copySheetToolStripMenuItem.Text = "Copy Sheet";
            this.copySheetToolStripMenuItem.Click += new System.EventHandler(this.copySheetToolStripMenuItem_Click);
            // 
            // pasteSheetToolStripMenuItem
            // 
            this.pasteSheetToolStripMenuItem.Image = global::PDOUI2.Properties.Resources.PasteSheetHS;
            this.pasteSheetToolStripMenuItem.Name = "pasteSheetToolStripMenuItem";
            this.pasteSheetToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.pasteSheetToolStripMenuItem.Text = "Paste Sheet";
            this.pasteSheetToolStripMenuItem.Click += new System.EventHandler(this.pasteSheetToolStripMenuItem_Click);
            // 
            // frmFpSpread
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(734, 372);
            this.ControlBox = false;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.ToolStrip1);
            this.Controls.Add(this.m_Panel);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(690, 380);
            this.Name = "frmFpSpread";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = ".";
            this.ToolStrip1.ResumeLayout(false);
            this.ToolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
