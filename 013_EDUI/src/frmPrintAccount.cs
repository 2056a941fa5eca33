/*
 * Builds a dialog for choosing which parts of a panel account to output. The constructor lists the
 * installed printers, makes sure the account's panel has details (creating and loading them when
 * none exist), and then fills a checkable tree. The tree has one top-level node per viewable
 * category group, and under the group named "Modules" one child per sub-device. The buttons check
 * or clear the whole tree, or close the form. At startup only the Html destination is visible and
 * checked, while the printer, copies and page setup controls and the other destinations start
 * hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using E4Server = BridaFen.Enterprise.Downloader.Server;
using EDUIHelp;
using EDUIWorkflowInterfaces;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Web;
using System.Web.UI;
using PanelDefinition;

namespace EDUI
{
	/// <summary>
	/// Summary description for frmPrintAccount.
	/// </summary>
	public partial class frmPrintAccount : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.Button btnSelectAll;
		internal System.Windows.Forms.Button btnPrint;
		internal System.Windows.Forms.GroupBox gbPrinter;
		internal System.Windows.Forms.ComboBox cboPrinters;
		internal System.Windows.Forms.Label lblPrinterName;
		internal System.Windows.Forms.Button btnCancel;
		internal System.Windows.Forms.Button btnPageSetup;
		internal System.Windows.Forms.NumericUpDown numCopies;
		internal System.Windows.Forms.Label lblNumCopies;
		internal System.Windows.Forms.GroupBox gbCopies;
		internal System.Windows.Forms.GroupBox gbDestination;
		internal System.Windows.Forms.RadioButton rbWord;
		internal System.Windows.Forms.RadioButton rbPrintPreview;
		internal System.Windows.Forms.RadioButton rbPrint;
		protected EDUIWorkflowInterfaces.IPanelAccount m_Account;
		protected EDUIWorkflowInterfaces.IPanelAccountWorkflow m_Workflow;
		private Object endOfDoc = "\\endofdoc"; //  word constant
		private System.Web.UI.HtmlTextWriter writer;
		private System.IO.StringWriter strStringWriter;
		internal System.Windows.Forms.RadioButton rbHtml;
		private dynamic wordApp = null;
		private dynamic wordDoc = null;
		private int iNumGroups;
		private frmPrintingStatus m_frmStatus;
		/// <summary>
		/// Set true only when the constructor itself created the panel details, as opposed to
		/// details the caller already supplied.
		/// </summary>
		private bool m_bOwnsPanelDetails;
		private bool m_bArchivePropsOnly;
		private System.Collections.Generic.List<Object> m_NodesObject = new System.Collections.Generic.List<Object>();
		internal System.Windows.Forms.Button btnArchiveEvents;
		internal System.Windows.Forms.Button btnDeselectAll;
		internal MelraRio.HierarchicalTreeView tvwPrintItems;
		private string m_strArchivePath;
		private System.ComponentModel.IContainer components;
		
		public frmPrintAccount(EDUIWorkflowInterfaces.IPanelAccountWorkflow workflow, IPanelAccount account)
		{
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmPrintAccount_Closing);
			this.Load += new System.EventHandler(this.frmPrintAccount_Load);
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.m_Workflow = workflow;
			this.m_Account = account;

			Cursor.Current = Cursors.WaitCursor;
			TreeNode[] nodes = null;
			int i;
			int iCat = 0;
			int iModule = 0;
			// add the printers
			for (i=0;i<= PrinterSettings.InstalledPrinters.Count-1;i++) 
			{
				cboPrinters.Items.Add(PrinterSettings.InstalledPrinters[i]);
			}

			EDUIWorkflowInterfaces.IWFSystem wfSys;
			// IPanelAccountWorkflow is an IWFSystem (through IWorkflow), so no cast is needed.
			wfSys = workflow;
			IPanelDefinition panelDef;
			// Definitions are keyed by the panel type ID as a string, and a null result is handled
			// by the check that follows.
			panelDef = (IPanelDefinition) wfSys.PanelDefinitions[account.Panel.Type.ID.ToString()];

			// If panel has no details and its type is defined, then get them
			if(this.m_Account.Panel.PanelDetails == null && panelDef != null)
			{
				m_bOwnsPanelDetails = true;
				// The details object is attached before GetAccount is called with the account.
				this.m_Account.Panel.PanelDetails = wfSys.CreatePanelDetails(panelDef.FullObjectID);
				m_Workflow.GetAccount(m_Account);
			}

			//Build a tree navigator 
			//and a node collection...
			this.tvwPrintItems.CheckBoxes = true;
			// If no details were supplied and no definition was found, the tree stays empty and
			// the constructor ends here.
			if (m_Account.Panel.PanelDetails == null)
				return;

			foreach (PanelDefinition.IObjectGroup group in m_Account.Panel.PanelDetails.ObjectGroups)
			{
				// Group type matching is case-insensitive and ignores surrounding spaces, so "
				// Category " matches. Groups whose members are DENIED for viewing get no node.
				if (group.GroupType.ToLower().Trim() == "category" && group.Members.Security.Viewable !=COMPONENT_SCOPE.DENIED)
				{
					TreeNode obj = null;
					obj = new TreeNode();
					obj.Text = group.Name;
					obj.Tag = group.Key;
					this.tvwPrintItems.Nodes.Add(obj);

					// This name check is exact and case-sensitive.
					if (group.Name == "Modules")
					{
						// The array is sized to the sub-device count and filled in order by
						// iModule.
						nodes = new TreeNode[m_Account.Panel.PanelDetails.SubDevices.ObjectCount];
						foreach (PanelDefinition.IDeviceInstance subDevice in m_Account.Panel.PanelDetails.SubDevices)
						{
							nodes[iModule] = new TreeNode();
							nodes[iModule].Text = subDevice.Name;
							nodes[iModule].Tag = subDevice.FullObjectID;
							// Nodes[iCat] is the category node just added, because iCat counts
							// only added categories. For example, if "General" is added at index
							// 0, "Modules" becomes index 1 and iCat is 1.
							tvwPrintItems.Nodes[iCat].Nodes.Add(nodes[iModule]);
							iModule += 1;
						}
					}
					iCat += 1;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPrintAccount));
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
			this.numCopies.Minimum = new System.Decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numCopies.Name = "numCopies";
			this.numCopies.Size = new System.Drawing.Size(48, 21);
			this.numCopies.TabIndex = 0;
			this.numCopies.Value = new System.Decimal(new int[] {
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
			// frmPrintAccount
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
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmPrintAccount";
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
			// Close raises the Closing event wired up in the constructor.
			this.Close();
		}

		private void btnSelectAll_Click(object sender, System.EventArgs e)
		{
			tvwPrintItems.SelectAll(null);
		}

		private void btnDeselectAll_Click(object sender, System.EventArgs e)
		{
			tvwPrintItems.DeselectAll(null);
		}
	}
}
