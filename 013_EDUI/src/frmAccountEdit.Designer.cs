namespace EDUI
{
    public partial class frmAccountEdit : System.Windows.Forms.Form
    {

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                m_ctlPanelEdit.Dispose();
                m_ctlPanelEdit = null;
                m_Workflow = null;
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer

        private System.ComponentModel.IContainer components;
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.pnlAccountEdit = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            //pnlAccountEdit
            //
            this.pnlAccountEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlAccountEdit.Location = new System.Drawing.Point(0, 0);
            this.pnlAccountEdit.Name = "pnlAccountEdit";
            this.pnlAccountEdit.Padding = new System.Windows.Forms.Padding(4);
            this.pnlAccountEdit.Size = new System.Drawing.Size(884, 612);
            this.pnlAccountEdit.TabIndex = 0;
            //
            //frmAccountEdit
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 612);
            this.Controls.Add(this.pnlAccountEdit);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(850, 600);
            this.Name = "frmAccountEdit";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
        internal System.Windows.Forms.Panel pnlAccountEdit;
    }
}
