/*
 * Builds a dialog for choosing which parts of a panel account to print. The constructor lists the
 * installed printers, makes sure the account's panel has detail data, and fills a checkbox tree:
 * one top-level node per viewable category group, with member instances as child nodes.
 * Definitions and detail creation come from the shared `__UIWorkFlow` singleton, while the account
 * load goes through the workflow passed to the constructor. Only the HTML destination and the
 * select, deselect, print and cancel buttons start visible; the printer, copies and other
 * destination controls start hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Web;
using System.Web.UI;

using EDUIWorkflowInterfaces;
using __UIWorkFlow;
using Microsoft.Win32;
using PanelDefinition2;
using EDUIRes;
using System.IO;
using System.Collections.Generic;

namespace EDUI
{
	public partial class frmPrintAccount2 : System.Windows.Forms.Form
	{
        private HtmlTextWriter writer;
        private StringWriter strStringWriter;	
		#region Internals
        protected IPanelAccount m_Account;
        protected IPanelAccountWorkflow m_Workflow;
		#endregion
		
		#region Members
		#region Word members
        /// <summary>
        /// Late-bound `dynamic` references, so any Word calls through them are resolved at run time
        /// rather than compiled against an interop type.
        /// </summary>
        private dynamic wordApp = null;
        private dynamic wordDoc = null;
        private int iNumGroups = 0;
		#endregion
		private frmPrintingStatus m_frmStatus;
        /// <summary>
        /// Set to true only when this form created the panel's detail data itself.
        /// </summary>
        private bool      m_bOwnsPanelDetails = false;
        private bool m_bArchivePropsOnly = false;
        private List<Object> m_NodesObject = null;
		#endregion
        internal System.Windows.Forms.Button btnDeselectAll;
        internal MelraRio.HierarchicalTreeView tvwPrintItems;
        private string m_strArchivePath;
		private System.ComponentModel.Container components = null;
        internal System.Windows.Forms.ComboBox cboPrinters;
        internal System.Windows.Forms.Button btnPrint;
        internal System.Windows.Forms.GroupBox gbPrinter;
        internal System.Windows.Forms.Label lblPrinterName;
        internal System.Windows.Forms.Button btnCancel;
        internal System.Windows.Forms.Button btnPageSetup;
        internal System.Windows.Forms.NumericUpDown numCopies;
        internal System.Windows.Forms.Label lblNumCopies;
        internal System.Windows.Forms.Button btnSelectAll;
        internal System.Windows.Forms.RadioButton rbWord;
        internal System.Windows.Forms.RadioButton rbPrintPreview;
        internal System.Windows.Forms.RadioButton rbPrint;
        internal System.Windows.Forms.GroupBox gbCopies;
        internal System.Windows.Forms.GroupBox gbDestination;
        internal System.Windows.Forms.RadioButton rbHtml;
        internal System.Windows.Forms.Button btnArchiveEvents;

        private object endOfDoc = "\\endofdoc";
		public frmPrintAccount2(IPanelAccountWorkflow workflow, IPanelAccount account)
		{
			// Load and Closing handlers are attached before `InitializeComponent`, so they are in
			// place before any designer setup runs.
			this.Closing +=new CancelEventHandler(frmPrintAccount_Closing);
			this.Load +=new EventHandler(frmPrintAccount_Load);
			// Must run before `cboPrinters` and `tvwPrintItems` are used below, since it creates
			// them.
			InitializeComponent();
			m_Workflow = workflow;
			m_Account  = account; 

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            TreeNode[] tNodes=null;
            int iNodeCount, iNumNodes=0;
            iNodeCount = 0;

            // Adds each installed printer name in the order `PrinterSettings` reports them.
            for (int i =0; i <= PrinterSettings.InstalledPrinters.Count-1;++i) {
                cboPrinters.Items.Add(PrinterSettings.InstalledPrinters[i]);
            }

            // The definition is looked up by the panel type ID as a string, and a null result is
            // guarded against below.
            PanelDefinition2.CDeviceDefinition deviceDef = Workflow.PanelDefinitions2[m_Account.Panel.Type.ID.ToString()];
            // Detail data is created only when the panel has none and a device definition exists.
            // The account is then passed to `m_Workflow.GetAccount`, so later reads see the new
            // details.
            if (m_Account.Panel.PanelDetails2 == null && deviceDef!=null)
            {
                m_bOwnsPanelDetails = true;
                m_Account.Panel.PanelDetails2 = Workflow.CreatePanelDetails2(m_Account.Panel.Type.ID.ToString());
                this.m_Workflow.GetAccount(m_Account);
            }
            // Turned on so that items are chosen by their check state.
            tvwPrintItems.CheckBoxes = true;
            if (m_Account.Panel.PanelDetails2 != null)
            foreach (CObjectGroup objGroup in m_Account.Panel.PanelDetails2.ObjectGroups)
            {
                // The group type is lowercased and trimmed before comparing, so "Category " also
                // matches. Groups whose members' `Viewable` is `NONE` get no node.
                if (objGroup.GroupType.ToLower().Trim() == "category" && objGroup.Members.Viewable != COMPONENT_SCOPE.NONE) // return only visible categories
                {
                    TreeNode tVwNode = null;
                    tVwNode = new TreeNode();
                    tVwNode.Text = objGroup.Name;
                    // Category nodes carry the group's `ObjectID`, while child nodes carry each
                    // instance's `FullObjectID`.
                    tVwNode.Tag = objGroup.ObjectID;
                    tvwPrintItems.Nodes.Add(tVwNode); 
  
                    // Only categories with more than one member get child nodes; a one-member
                    // category appears as a leaf.
                    if (objGroup.Members.Count>1)
                    {						
                        iNumNodes = 0;
                        foreach (CObjectInstance objInstance in objGroup.Members)
                        {
                            tNodes = new TreeNode[objGroup.Members.Count];
                            tNodes[iNumNodes] = new TreeNode();
                            tNodes[iNumNodes].Text = objInstance.Name;
                            tNodes[iNumNodes].Tag = objInstance.FullObjectID;							
                            // Children are attached through `Nodes[iNodeCount]`. `iNodeCount`
                            // grows only when a category node is added, so it matches that node's
                            // top-level index. For example, if the first and third groups qualify,
                            // the third group's node is at index 1.
                            tvwPrintItems.Nodes[iNodeCount].Nodes.Add(tNodes[iNumNodes]);							
                            iNumNodes = iNumNodes + iNumNodes;
                        }						
                    }				
                    // Incremented only inside the category branch, keeping it in step with the
                    // tree's top-level node count.
                    iNodeCount++;
                }
            }
			
						
		}

        #region Properties

        /// <summary>
        /// Always returns the shared singleton instance, which may differ from the `m_Workflow`
        /// passed to the constructor.
        /// </summary>
        protected __UIWorkFlow.__UIWorkFlow Workflow
        {
            get { return __UIWorkFlow.__UIWorkFlow.Instance; }
        }

        #endregion

		protected override void Dispose( bool disposing )
		{
			// Managed components are disposed only on an explicit `Dispose` call, not during
			// finalization.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPrintAccount2));
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.gbPrinter = new System.Windows.Forms.GroupBox();
            this.cboPrinters = new System.Windows.Forms.ComboBox();
            this.lblPrinterName = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnPageSetup = new System.Windows.Forms.Button();
            this.gbCopies = new System.Windows.Forms.GroupBox();
            this.lblNumCopies = new System.Windows.Forms.Label();
            this.numCopies = new System.Windows.Forms.NumericUpDown();
            this.gbDestination = new System.Windows.Forms.GroupBox();
            this.rbPrint = new System.Windows.Forms.RadioButton();
            this.rbPrintPreview = new System.Windows.Forms.RadioButton();
            this.rbWord = new System.Windows.Forms.RadioButton();
            this.rbHtml = new System.Windows.Forms.RadioButton();
            this.btnArchiveEvents = new System.Windows.Forms.Button();
            this.btnDeselectAll = new System.Windows.Forms.Button();
            this.tvwPrintItems = new MelraRio.HierarchicalTreeView(this.components);
            this.gbPrinter.SuspendLayout();
            this.gbCopies.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCopies)).BeginInit();
            this.gbDestination.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSelectAll.Location = new System.Drawing.Point(6, 246);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(80, 24);
            this.btnSelectAll.TabIndex = 2;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnPrint.Location = new System.Drawing.Point(183, 64);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(88, 24);
            this.btnPrint.TabIndex = 3;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // gbPrinter
            // 
            this.gbPrinter.Controls.Add(this.cboPrinters);
            this.gbPrinter.Controls.Add(this.lblPrinterName);
            this.gbPrinter.Location = new System.Drawing.Point(195, 164);
            this.gbPrinter.Name = "gbPrinter";
            this.gbPrinter.Size = new System.Drawing.Size(336, 80);
            this.gbPrinter.TabIndex = 5;
            this.gbPrinter.TabStop = false;
            this.gbPrinter.Visible = false;
            // 
            // cboPrinters
            // 
            this.cboPrinters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPrinters.Location = new System.Drawing.Point(64, 24);
            this.cboPrinters.Name = "cboPrinters";
            this.cboPrinters.Size = new System.Drawing.Size(256, 21);
            this.cboPrinters.TabIndex = 5;
            // 
            // lblPrinterName
            // 
            this.lblPrinterName.Location = new System.Drawing.Point(8, 24);
            this.lblPrinterName.Name = "lblPrinterName";
            this.lblPrinterName.Size = new System.Drawing.Size(56, 16);
            this.lblPrinterName.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(286, 64);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 24);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnPageSetup
            // 
            this.btnPageSetup.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnPageSetup.Location = new System.Drawing.Point(222, 134);
            this.btnPageSetup.Name = "btnPageSetup";
            this.btnPageSetup.Size = new System.Drawing.Size(88, 24);
            this.btnPageSetup.TabIndex = 10;
            this.btnPageSetup.Visible = false;
            // 
            // gbCopies
            // 
            this.gbCopies.Controls.Add(this.lblNumCopies);
            this.gbCopies.Controls.Add(this.numCopies);
            this.gbCopies.Location = new System.Drawing.Point(369, 82);
            this.gbCopies.Name = "gbCopies";
            this.gbCopies.Size = new System.Drawing.Size(136, 64);
            this.gbCopies.TabIndex = 11;
            this.gbCopies.TabStop = false;
            this.gbCopies.Visible = false;
            // 
            // lblNumCopies
            // 
            this.lblNumCopies.Location = new System.Drawing.Point(8, 24);
            this.lblNumCopies.Name = "lblNumCopies";
            this.lblNumCopies.Size = new System.Drawing.Size(56, 32);
            this.lblNumCopies.TabIndex = 1;
            // 
            // numCopies
            // 
            this.numCopies.Location = new System.Drawing.Point(80, 32);
            this.numCopies.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numCopies.Name = "numCopies";
            this.numCopies.Size = new System.Drawing.Size(48, 21);
            this.numCopies.TabIndex = 0;
            this.numCopies.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // gbDestination
            // 
            this.gbDestination.Controls.Add(this.rbPrint);
            this.gbDestination.Controls.Add(this.rbPrintPreview);
            this.gbDestination.Controls.Add(this.rbWord);
            this.gbDestination.Controls.Add(this.rbHtml);
            this.gbDestination.Location = new System.Drawing.Point(182, 3);
            this.gbDestination.Name = "gbDestination";
            this.gbDestination.Size = new System.Drawing.Size(192, 53);
            this.gbDestination.TabIndex = 12;
            this.gbDestination.TabStop = false;
            // 
            // rbPrint
            // 
            this.rbPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.rbPrint.Image = ((System.Drawing.Image)(resources.GetObject("rbPrint.Image")));
            this.rbPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbPrint.Location = new System.Drawing.Point(24, 144);
            this.rbPrint.Name = "rbPrint";
            this.rbPrint.Size = new System.Drawing.Size(104, 34);
            this.rbPrint.TabIndex = 3;
            this.rbPrint.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rbPrint.Visible = false;
            // 
            // rbPrintPreview
            // 
            this.rbPrintPreview.Cursor = System.Windows.Forms.Cursors.Hand;
            this.rbPrintPreview.Image = ((System.Drawing.Image)(resources.GetObject("rbPrintPreview.Image")));
            this.rbPrintPreview.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbPrintPreview.Location = new System.Drawing.Point(24, 104);
            this.rbPrintPreview.Name = "rbPrintPreview";
            this.rbPrintPreview.Size = new System.Drawing.Size(144, 34);
            this.rbPrintPreview.TabIndex = 2;
            this.rbPrintPreview.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rbPrintPreview.Visible = false;
            // 
            // rbWord
            // 
            this.rbWord.Cursor = System.Windows.Forms.Cursors.Hand;
            this.rbWord.Image = ((System.Drawing.Image)(resources.GetObject("rbWord.Image")));
            this.rbWord.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbWord.Location = new System.Drawing.Point(16, 56);
            this.rbWord.Name = "rbWord";
            this.rbWord.Size = new System.Drawing.Size(153, 34);
            this.rbWord.TabIndex = 1;
            this.rbWord.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rbWord.Visible = false;
            // 
            // rbHtml
            // 
            this.rbHtml.Checked = true;
            this.rbHtml.Cursor = System.Windows.Forms.Cursors.Hand;
            this.rbHtml.Image = ((System.Drawing.Image)(resources.GetObject("rbHtml.Image")));
            this.rbHtml.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbHtml.Location = new System.Drawing.Point(16, 16);
            this.rbHtml.Name = "rbHtml";
            this.rbHtml.Size = new System.Drawing.Size(160, 34);
            this.rbHtml.TabIndex = 0;
            this.rbHtml.TabStop = true;
            this.rbHtml.Text = "Html";
            this.rbHtml.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnArchiveEvents
            // 
            this.btnArchiveEvents.Location = new System.Drawing.Point(195, 104);
            this.btnArchiveEvents.Name = "btnArchiveEvents";
            this.btnArchiveEvents.Size = new System.Drawing.Size(160, 24);
            this.btnArchiveEvents.TabIndex = 15;
            this.btnArchiveEvents.Visible = false;
            this.btnArchiveEvents.Click += new System.EventHandler(this.btnArchiveEvents_Click);
            // 
            // btnDeselectAll
            // 
            this.btnDeselectAll.Location = new System.Drawing.Point(98, 246);
            this.btnDeselectAll.Name = "btnDeselectAll";
            this.btnDeselectAll.Size = new System.Drawing.Size(80, 24);
            this.btnDeselectAll.TabIndex = 16;
            this.btnDeselectAll.UseVisualStyleBackColor = true;
            this.btnDeselectAll.Click += new System.EventHandler(this.btnDeselectAll_Click);
            // 
            // tvwPrintItems
            // 
            this.tvwPrintItems.Location = new System.Drawing.Point(6, 3);
            this.tvwPrintItems.Name = "tvwPrintItems";
            this.tvwPrintItems.Size = new System.Drawing.Size(172, 237);
            this.tvwPrintItems.TabIndex = 17;
            // 
            // frmPrintAccount2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(384, 286);
            this.Controls.Add(this.tvwPrintItems);
            this.Controls.Add(this.btnDeselectAll);
            this.Controls.Add(this.btnArchiveEvents);
            this.Controls.Add(this.gbDestination);
            this.Controls.Add(this.gbCopies);
            this.Controls.Add(this.btnPageSetup);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.gbPrinter);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPrintAccount2";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.gbPrinter.ResumeLayout(false);
            this.gbCopies.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numCopies)).EndInit();
            this.gbDestination.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		

		

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Closing raises the `Closing` event subscribed in the constructor.
			this.Close();
		}

      

        private void btnSelectAll_Click(object sender, System.EventArgs e)
        {           
            this.tvwPrintItems.SelectAll(null);
        }

        private void btnDeselectAll_Click(object sender, EventArgs e)
        {
            this.tvwPrintItems.DeselectAll(null);
        }

	}
}
