/*
 * Shows, in a three-column grid, the properties whose values differ between two panel accounts,
 * with each account's number and last-modified date in the column headers. Both public
 * constructors turn each side's saved values into display text with GetDisplayValues and then call
 * LoadXmlCompare. LoadXmlCompare picks the properties that are on one side only or differ on both,
 * fills any missing side from a default template through SetCompareRecord, and hands the rows to
 * PopulateCompareGrid. LoadPanelCompare is a separate path that walks the serialized properties
 * and sub-modules, formats values with GetFormattedData, and ends in the same grid fill. Panel
 * details must stay loaded until LoadXmlCompare returns, because GetDefaultDisplayValue reads them
 * through m_PanelAccount.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using CommonTools.DataTypes;
using System.Drawing;
using System.Collections;
using EDUIWorkflowInterfaces;
using System.Linq;
using PanelDefinition;
using System.Collections.ObjectModel;
using CommonTools.Serialization;
using BridaFen.Enterprise.Downloader.Panels;
using __UIWorkFlow;
using PDOUI2;
using PanelDefinition2;
using IRestriction = PanelDefinition.IRestriction;
using RESTRICTION_TYPE = PanelDefinition.RESTRICTION_TYPE;
using System.Xml;

namespace EDUI
{
	/// <summary>
	/// Dialog that opens centred on its parent and stays out of the taskbar; its grid rows are
	/// read-only and users cannot add or delete them.
	/// </summary>
	[DesignerGenerated()]
	public class frmCompare : Form
	{
		
		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			// The try/finally makes base.Dispose run even if disposing the component container
			// throws.
			try
			{
				// InitializeComponent never assigns components, so the null check is what stops a
				// NullReferenceException here.
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCompare));
            this.dgvDiffCompare = new System.Windows.Forms.DataGridView();
            this.PropertyName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Panel1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Panel2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cmdClose = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDiffCompare)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvDiffCompare
            // 
            this.dgvDiffCompare.AllowUserToAddRows = false;
            this.dgvDiffCompare.AllowUserToDeleteRows = false;
            this.dgvDiffCompare.AllowUserToOrderColumns = true;
            this.dgvDiffCompare.AllowUserToResizeRows = false;
            this.dgvDiffCompare.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvDiffCompare.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDiffCompare.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PropertyName,
            this.Panel1,
            this.Panel2});
            this.dgvDiffCompare.Location = new System.Drawing.Point(8, 8);
            this.dgvDiffCompare.Name = "dgvDiffCompare";
            this.dgvDiffCompare.Size = new System.Drawing.Size(644, 344);
            this.dgvDiffCompare.TabIndex = 0;
            // 
            // PropertyName
            // 
            this.PropertyName.HeaderText = "Property Name";
            this.PropertyName.Name = "PropertyName";
            this.PropertyName.ReadOnly = true;
            this.PropertyName.Width = 200;
            // 
            // Panel1
            // 
            this.Panel1.HeaderText = "Panel1 value";
            this.Panel1.Name = "Panel1";
            this.Panel1.ReadOnly = true;
            this.Panel1.Width = 200;
            // 
            // Panel2
            // 
            this.Panel2.HeaderText = "Panel2 value";
            this.Panel2.Name = "Panel2";
            this.Panel2.ReadOnly = true;
            this.Panel2.Width = 200;
            // 
            // cmdClose
            // 
            this.cmdClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdClose.Location = new System.Drawing.Point(560, 360);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(88, 24);
            this.cmdClose.TabIndex = 2;
            this.cmdClose.Text = "Close";
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(12, 360);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(0, 15);
            this.lblInfo.TabIndex = 3;
            // 
            // frmCompare
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(661, 394);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.dgvDiffCompare);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(650, 400);
            this.Name = "frmCompare";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Compare";
            ((System.ComponentModel.ISupportInitialize)(this.dgvDiffCompare)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		/// <summary>
		/// The grid's rows are rebuilt by hand in PopulateCompareGrid rather than through data
		/// binding.
		/// </summary>
		internal DataGridView dgvDiffCompare;
		internal DataGridViewTextBoxColumn PropertyName;
		/// <summary>
		/// The column Name values "Panel1" and "Panel2" are the keys PopulateCompareGrid uses to
		/// set header text, so renaming a column breaks that lookup.
		/// </summary>
		internal DataGridViewTextBoxColumn Panel1;
		internal DataGridViewTextBoxColumn Panel2;
		internal Button cmdClose;
		internal Label lblInfo;

        /// <summary>
        /// Holds the panel whose PanelDetails or PanelDetails2 GetDefaultDisplayValue resolves
        /// objects against. The XML constructor sets it to a newly built account; the account
        /// constructor sets it to the second account.
        /// </summary>
        private IPanelAccount m_PanelAccount = null;
        /// <summary>
        /// The constructors set only FullAccountNumber and LastModifiedDate on these objects, which
        /// feed the column headers. LoadPanelCompare also reads their Properties, SubModules and
        /// Panel.PanelTypeID.
        /// </summary>
        private CommonTools.Serialization.Account m_Panel1Properties = null;
        private CommonTools.Serialization.Account m_Panel2Properties = null;
        private __UIError.CError m_UIError = new __UIError.CError();
        /// <summary>
        /// Only LoadPanelCompare calls through this workflow; the constructors use the __UIWorkFlow
        /// singleton instead.
        /// </summary>
        private IPanelAccountWorkflow m_Workflow = null;

        /// <summary>
        /// One side's value for a single property. Value holds the raw or formatted value,
        /// DisplayValue is the text the grid shows, and ShowCellInRed makes PopulateCompareGrid
        /// draw that cell in maroon.
        /// </summary>
        private class CompareItem
        {
            public string PropertyName { get; set; }
            public string PropertyID { get; set; }
            public string DataType { get; set; }
            public string Value { get; set; }
            public string DisplayValue { get; set; }
            public bool ShowCellInRed { get; set; }
            /// <summary>
            /// Every field is a string or a bool, so this shallow copy shares no state that can be
            /// changed.
            /// </summary>
            public CompareItem Clone()
            {
                return (CompareItem)MemberwiseClone();
            }
        }

        /// <summary>
        /// Pairs the left (Item1) and right (Item2) values for one property ID. LoadPanelCompare
        /// sets IsCriticalObject on rows whose values it keeps raw, so its fix-up passes can
        /// reformat them later.
        /// </summary>
        private class CompareRecord
        {
            /// <summary>
            /// Both items are created with the record so callers can set their fields without null
            /// checks.
            /// </summary>
            public CompareItem Item1 = new CompareItem();
            public CompareItem Item2 = new CompareItem();
            public string PropertyName { get; set; }
            public string PropertyID { get; set; }
            public bool IsSubModule { get; set; }
            public bool IsCriticalObject { get; set; }
        }

        /// <summary>
        /// Keyed by PropertyID, so a property can appear only once. KeyedCollection.Add throws
        /// ArgumentException when a second record has the same ID.
        /// </summary>
        private class CompareList : KeyedCollection<string, CompareRecord>
        {
            protected override string GetKeyForItem(CompareRecord item)
            {
                return item.PropertyID;
            }

            /// <summary>
            /// Matches by PropertyID, not by reference, so a different record with the same ID
            /// counts as contained.
            /// </summary>
            public bool Contains(CompareRecord record)
            {
                return base.Contains(record.PropertyID);
            }
        }

        /// <summary>
        /// Chained by both public constructors. Setting the system message-box font after
        /// InitializeComponent replaces the Segoe UI font that InitializeComponent sets.
        /// </summary>
        private frmCompare()
            : base()
        {
            this.InitializeComponent();
            this.Font = System.Drawing.SystemFonts.MessageBoxFont;
        }

        /// <summary>
        /// Compares two XML value documents. Only panel1's type ID chooses the template and panel
        /// definitions, so panel2's values are resolved against the same definitions.
        /// </summary>
        public frmCompare(IPanelAccountWorkflow wf, XmlDocument panel1Doc, XmlDocument panel2Doc)
            : this()
        {
            m_Workflow = wf;

            SetCaptionText();
            SetGridColor();

            CXmlPanelValues imp1 = new CXmlPanelValues(panel1Doc);
            CXmlPanelValues imp2 = new CXmlPanelValues(panel2Doc);

            m_PanelAccount = new CPanelAccount();

            // The template's PanelID and PanelTypeID must be copied onto the new panel before
            // CreatePanelDetails so the right definitions are loaded.
            IPanelTemplate pt = __UIWorkFlow.__UIWorkFlow.Instance.GetDefaultPanelTemplate(imp1.Type.ID);
            m_PanelAccount.Panel.ID = pt.PanelID;
            m_PanelAccount.Panel.Type.ID = pt.PanelTypeID;
            // The details must exist before GetDisplayValues runs. Without PanelDetails or
            // PanelDetails2, each item keeps its raw FullObjectName and a null DisplayValue.
            __UIWorkFlow.__UIWorkFlow.Instance.CreatePanelDetails(m_PanelAccount.Panel);

            Dictionary<string, CompareItem> panel1DisplayVals = GetDisplayValues(m_PanelAccount, imp1);
            Dictionary<string, CompareItem> panel2DisplayVals = GetDisplayValues(m_PanelAccount, imp2);

            m_Panel1Properties = new CommonTools.Serialization.Account();
            m_Panel2Properties = new CommonTools.Serialization.Account();

            // Both documents need FullAccountNumber and LastModifiedDate child elements under the
            // root. SelectSingleNode returns null when one is missing, and reading InnerText then
            // throws.
            m_Panel1Properties.FullAccountNumber =
                panel1Doc.DocumentElement.SelectSingleNode("FullAccountNumber").InnerText;
            m_Panel1Properties.LastModifiedDate =
                panel1Doc.DocumentElement.SelectSingleNode("LastModifiedDate").InnerText;
            m_Panel2Properties.FullAccountNumber =
                panel2Doc.DocumentElement.SelectSingleNode("FullAccountNumber").InnerText;
            m_Panel2Properties.LastModifiedDate =
                panel2Doc.DocumentElement.SelectSingleNode("LastModifiedDate").InnerText;

            // SetCompareRecord uses this template's Properties to fill in a side that lacks a
            // property.
            CXmlPanelTemplate defaultTemplate = __UIWorkFlow.__UIWorkFlow.Instance.GetXmlDefaultPanelTemplate(m_PanelAccount.Panel.Type.ID);

            LoadXmlCompare(m_PanelAccount.Panel.Type.ID, panel1DisplayVals, panel2DisplayVals, defaultTemplate);

            // The release waits until after LoadXmlCompare, because SetCompareRecord calls
            // GetDefaultDisplayValue, which still reads m_PanelAccount.Panel.PanelDetails.
            __UIWorkFlow.__UIWorkFlow.Instance.ReleasePanelDetails(m_PanelAccount.Panel);

            // This constructor never switches to the wait cursor; it only makes sure the default
            // cursor is showing.
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Compares two stored accounts. Panel1's details are released as soon as its display text
        /// is built. Panel2's details stay loaded through LoadXmlCompare, so template defaults are
        /// resolved with panel2's definitions.
        /// </summary>
        public frmCompare(IPanelAccountWorkflow wf, IPanelAccount oAccount1, IPanelAccount oAccount2)
            : this()
        {
            m_Workflow = wf;

            SetCaptionText();
            SetGridColor();

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // The template comes from the first account's type ID and is also used for defaults on
            // the second side.
            CXmlPanelTemplate defaultTemplate = __UIWorkFlow.__UIWorkFlow.Instance.GetXmlDefaultPanelTemplate(oAccount1.Panel.Type.ID);

            //Must load the Panel's definitions from the Database.
            __UIWorkFlow.__UIWorkFlow.Instance.GetAccount(oAccount1);
            CXmlPanelValues panel1Vals = new __UIWorkFlow.CXmlPanelValues(oAccount1, null);

            Dictionary<string, CompareItem> panel1DisplayVals = GetDisplayValues(oAccount1, panel1Vals);
            // Panel1's display text is already captured as strings, so its details can be released
            // before panel2 is loaded.
            __UIWorkFlow.__UIWorkFlow.Instance.ReleasePanelDetails(oAccount1.Panel);

            __UIWorkFlow.__UIWorkFlow.Instance.GetAccount(oAccount2);
            CXmlPanelValues panel2Vals = new __UIWorkFlow.CXmlPanelValues(oAccount2, null);
            Dictionary<string, CompareItem> panel2DisplayVals = GetDisplayValues(oAccount2, panel2Vals);

            // Must be set before LoadXmlCompare so GetDefaultDisplayValue looks objects up in
            // oAccount2's loaded details.
            m_PanelAccount = oAccount2;

            m_Panel1Properties = new CommonTools.Serialization.Account();
            m_Panel2Properties = new CommonTools.Serialization.Account();

            m_Panel1Properties.FullAccountNumber = oAccount1.FullAccountNumber;
            m_Panel1Properties.LastModifiedDate = oAccount1.LastModifiedDate.ToString();
            m_Panel2Properties.FullAccountNumber = oAccount2.FullAccountNumber;
            m_Panel2Properties.LastModifiedDate = oAccount2.LastModifiedDate.ToString();

            LoadXmlCompare(oAccount1.Panel.Type.ID, panel1DisplayVals, panel2DisplayVals, defaultTemplate);
            __UIWorkFlow.__UIWorkFlow.Instance.ReleasePanelDetails(oAccount2.Panel);

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Runs the older comparison path. LoadPanelCompare reads Properties, SubModules and
        /// Panel.PanelTypeID from both Account fields, so those must be filled before it runs.
        /// </summary>
        private void Differences_Load(object sender, EventArgs e)
        {
            SetCaptionText();
            SetGridColor();

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            LoadPanelCompare();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        private void InitializeGrid()
        {
        }

        /// <summary>
        /// Replaces the designer captions with resource strings. lblInfo keeps its note below the
        /// grid for the whole life of the form.
        /// </summary>
        private void SetCaptionText()
        {
            this.Text = EDUIRes.ResourceStrings.LoadString("COMPARE_TITLE");
            this.cmdClose.Text = EDUIRes.ResourceStrings.LoadString("FRMDIFFERENCES_CLOSE");

            this.lblInfo.Text = EDUIRes.ResourceStrings.LoadString("COMPARE_UNKNOWNVALS");
        }

        /// <summary>
        /// Color.FromArgb(int) reads the setting as 0xAARRGGBB. For example, 0xFFE0E0E0 gives an
        /// opaque light grey, while a value whose top byte is 0 gives a fully transparent back
        /// colour. Only alternate rows get this colour.
        /// </summary>
        private void SetGridColor()
        {
            DataGridViewCellStyle alternatingStyle = new DataGridViewCellStyle();
            alternatingStyle.BackColor = Color.FromArgb(EDUIConfig.EDUIConfigManager.EDUIConfig.GridColor);

            this.dgvDiffCompare.AlternatingRowsDefaultCellStyle = alternatingStyle;
        }

        /// <summary>
        /// Makes four passes: properties of panel1, properties only in panel2, sub-modules of
        /// panel1, and sub-modules only in panel2. Two fix-up passes then reformat critical rows
        /// with each panel's own definitions before the grid is filled. Any exception is shown in a
        /// message box, and panel details are always released.
        /// </summary>
        protected void LoadPanelCompare()
        {
            //Need data from all the panels.
            Property panel1Prop;
            Property panel2Prop;
            SubModuleProperty panel1SubModule;
            SubModuleProperty panel2SubModule;
            IPanelInstance panelDetails = null;
            IObjectInstance objInst = null;
            IDeviceInstance devDetails = null;
            string objID = "";

            Hashtable htDevCollection = new Hashtable();
            Hashtable htModuleData = new Hashtable();
            Hashtable htModuleData2 = new Hashtable();
            CompareList records = new CompareList();
            CompareRecord record;
            string propertyKey = null;
            // This string is also the marker the fix-up passes compare against to decide which
            // side of a critical row to reformat.
            string strUnknownProperty = EDUIRes.ResourceStrings.LoadString("STR_UNKNOWNPROPERTY");

            CPanelAccount panelAccount = new CPanelAccount();

            try
            {
                // The definitions for panel1's type back the lookups in the first four passes.
                // Default account data is loaded only when a template gives a PanelID above 0.
                // With no template the ID is 0 and GetAccount is skipped.
                panelDetails = m_Workflow.CreatePanelDetails(this.m_Panel1Properties.Panel.PanelTypeID.ToString());
                panelAccount.Panel.PanelDetails = panelDetails;
                IPanelTemplate defaultTemplate = m_Workflow.GetDefaultPanelTemplate(this.m_Panel1Properties.Panel.PanelTypeID);
                panelAccount.Panel.ID = defaultTemplate != null ? defaultTemplate.PanelID : 0;
                if (panelAccount.Panel.ID > 0)
                {
                    m_Workflow.GetAccount(panelAccount);
                }

                //Check the Panel1 properties for results:
                //1) Does Panel2 contain the same item?:
                // a. Are the contents the same?
                // b. Not equal, empty/blank
                //2) Are these properties for a panel type ID, but the current classes/objects are different?  Currently we will have to
                //  just show the raw data with some type of warning that it's unable to determine what the class is currently
                //3) Similar to #2, but the item is an object/class within sub-module.  In this case we'll be showing the raw data back

                //Check the panel properties first:
                for (int i = 0; i <= this.m_Panel1Properties.Properties.Count - 1; i++)
                {
                    panel1Prop = this.m_Panel1Properties.Properties[i];
                    // Collects module-type entries into htModuleData, keyed by full ID, for
                    // example "12.5480(3).5490" when the type ID is 12. The sub-module pass reads
                    // them back. The non-short-circuit & evaluates both tests.
                    if (panel1Prop.PropStringID.StartsWith(this.m_Panel1Properties.Panel.PanelTypeID + ".5480(") &
                        panel1Prop.PropStringID.EndsWith(".5490"))
                    {
                        // Hashtable.Add throws on a duplicate key, so each ID is added only once.
                        if (!htModuleData.ContainsKey(panel1Prop.PropStringID))
                        {
                            htModuleData.Add(panel1Prop.PropStringID, panel1Prop);
                        }
                    }

                    if (!panel1Prop.PropStringID.StartsWith(this.m_Panel1Properties.Panel.PanelTypeID + ".20240("))   //exclude the Event Log
                    {
                        //Contains panel property in both
                        if (this.m_Panel2Properties.Properties.Contains(panel1Prop.PropStringID))
                        {
                            panel2Prop = this.m_Panel2Properties.Properties[panel1Prop.PropStringID];
                            //Not showing in red because the value type is unknown
                            if (panel1Prop.SavedValue != panel2Prop.SavedValue)
                            {
                                objInst = ((PanelDefinition.IDeviceInstance)panelDetails)[panel1Prop.PropStringID];
                                record = new CompareRecord();
                                record.PropertyID = panel1Prop.PropStringID;
                                record.PropertyName = panel1Prop.PropertyName;

                                // If the definitions know the object, both values are parsed with
                                // its data type and formatted. Otherwise the raw strings are kept
                                // and the row is flagged critical so a fix-up pass can try again.
                                if (!object.ReferenceEquals(objInst, null))     //i.e.  Nothing Is Not objInst
                                {
                                    record.Item1.Value = GetFormattedData(PanelDefinition.CSimpleDataType.Parse(panel1Prop.SavedValue, objInst.DataType), objInst);
                                    record.Item2.Value = GetFormattedData(PanelDefinition.CSimpleDataType.Parse(panel2Prop.SavedValue, objInst.DataType), objInst);
                                }
                                else
                                {
                                    //Assuming we have an old panel class when we should have a new one.  It's a critical object
                                    record.IsCriticalObject = true;
                                    record.Item1.Value = panel1Prop.SavedValue;
                                    record.Item2.Value = panel2Prop.SavedValue;
                                }

                                records.Add(record);
                            }
                        }
                        else
                        {
                            //does Panel2 Not contain the same property:
                            if (!object.ReferenceEquals(panelAccount.Panel, null))
                            {
                                if (!object.ReferenceEquals(panelAccount.Panel.PanelDetails, null))
                                {
                                    objInst = ((PanelDefinition.IDeviceInstance)panelAccount.Panel.PanelDetails)[panel1Prop.PropStringID];
                                }
                            }

                            record = new CompareRecord();
                            record.PropertyID = panel1Prop.PropStringID;
                            record.PropertyName = panel1Prop.PropertyName;

                            // The definitions do not know the property. Panel1's raw text is shown
                            // against the unknown marker, and the panel2 cell is red.
                            if (objInst == null)
                            {
                                record.Item1.Value = panel1Prop.SavedValue;
                                record.Item2.Value = strUnknownProperty;
                                //Assuming this is a critical object since it's not found in the class
                                record.IsCriticalObject = true;
                                record.Item2.ShowCellInRed = true;
                                records.Add(record);
                            }
                            else
                            {
                                record.Item1.Value = GetFormattedData(PanelDefinition.CSimpleDataType.Parse(panel1Prop.SavedValue, objInst.DataType), objInst);

                                // Panel2's side shows the definition's current value, or an empty
                                // string when it has none. The red cell marks the side that lacks
                                // the property.
                                if (objInst.Value == null)
                                {
                                    record.Item2.Value = "";
                                }
                                else
                                {
                                    record.Item2.Value = GetFormattedData(objInst.Value, objInst);
                                }
                                record.Item2.ShowCellInRed = true;
                                records.Add(record);
                            }
                        }
                    }
                }

                //Same as above, but from Panel 2's prospective
                for (int i = 0; i <= this.m_Panel2Properties.Properties.Count - 1; i++)
                {
                    panel2Prop = this.m_Panel2Properties.Properties[i];
                    // The key prefix uses panel1's type ID on purpose, so htModuleData and
                    // htModuleData2 share one key format.
                    if (panel2Prop.PropStringID.StartsWith(this.m_Panel1Properties.Panel.PanelTypeID + ".5480(") &
                        panel2Prop.PropStringID.EndsWith(".5490"))
                    {
                        if (!htModuleData2.ContainsKey(panel2Prop.PropStringID))
                        {
                            htModuleData2.Add(panel2Prop.PropStringID, panel2Prop);
                        }
                    }

                    if (!panel2Prop.PropStringID.StartsWith(this.m_Panel1Properties.Panel.PanelTypeID + ".20240("))  //exclude the Event Log
                    {
                        //Contains panel property in both
                        if (!this.m_Panel1Properties.Properties.Contains(panel2Prop.PropStringID))
                        {
                            record = new CompareRecord();
                            // The raw value is set first and replaced by the formatted one when
                            // the definitions know the object.
                            record.Item2.Value = panel2Prop.SavedValue;
                            record.PropertyID = panel2Prop.PropStringID;
                            record.PropertyName = panel2Prop.PropertyName;
                            if (!object.ReferenceEquals(panelAccount.Panel, null))
                            {
                                if (!object.ReferenceEquals(panelAccount.Panel.PanelDetails, null))
                                {
                                    objInst = ((PanelDefinition.IDeviceInstance)panelAccount.Panel.PanelDetails)[panel2Prop.PropStringID];
                                }
                            }

                            if (objInst == null)
                            {
                                // The mirror of the panel1-only case: the left side gets the
                                // unknown marker and a red cell.
                                record.Item1.Value = strUnknownProperty;
                                //Assuming this is a critical object since it's not found in the class
                                record.IsCriticalObject = true;
                                record.Item1.ShowCellInRed = true;
                                records.Add(record);
                            }
                            else
                            {
                                if (objInst.Value == null)
                                {
                                    record.Item1.Value = "";
                                }
                                else
                                {
                                    record.Item1.Value = GetFormattedData(objInst.Value, objInst);
                                }

                                record.Item2.Value = GetFormattedData(PanelDefinition.CSimpleDataType.Parse(panel2Prop.SavedValue, objInst.DataType), objInst);

                                record.Item1.ShowCellInRed = true;
                                records.Add(record);
                            }
                        }
                    }
                }

                //Check sub-modules
                for (int i = 0; i <= this.m_Panel1Properties.SubModules.Count - 1; i++)
                {
                    panel1SubModule = this.m_Panel1Properties.SubModules[i];
                    // The suffix of the sub-module ID is the object ID looked up inside the
                    // module's device definition.
                    objID = CommonTools.StringHelper.ReturnModPropertySuffix(panel1SubModule.PropStringID);

                    if (this.m_Panel2Properties.SubModules.Contains(panel1SubModule.PropStringID))
                    {
                        panel2SubModule = this.m_Panel2Properties.SubModules[panel1SubModule.PropStringID];
                        if (panel1SubModule.SavedValue != panel2SubModule.SavedValue)
                        {
                            // htDevCollection caches device definitions by BaseObjectID text. A
                            // cached entry is found only when that text equals the ModuleTypeID
                            // used for the lookup.
                            if (htDevCollection.Contains(panel1SubModule.ModuleTypeID))
                            {
                                devDetails = (IDeviceInstance)htDevCollection[panel1SubModule.ModuleTypeID];
                            }
                            else
                            {
                                devDetails = __UIWorkFlow.__UIWorkFlow.Instance.CreateDeviceDetails(panel1SubModule.ModuleTypeID);
                                devDetails = m_Workflow.GetDevice(panel1SubModule.ModuleTypeID);

                                htDevCollection.Add(devDetails.BaseObjectID.ToString(), devDetails);
                            }

                            record = new CompareRecord();
                            record.PropertyID = panel1SubModule.PropStringID;
                            record.IsSubModule = true;

                            record.PropertyName = panel1SubModule.PropertyName;
                            // When the device knows the object, the row shows its full name and
                            // formatted values. Otherwise it falls back to the raw ID and raw
                            // saved values.
                            if (devDetails.Contains(objID))
                            {
                                objInst = devDetails[objID];

                                record.PropertyName = objInst.FullName;

                                record.Item1.Value = GetFormattedData(PanelDefinition.CSimpleDataType.Parse(panel1SubModule.SavedValue, objInst.DataType), objInst);
                                record.Item2.Value = GetFormattedData(PanelDefinition.CSimpleDataType.Parse(panel2SubModule.SavedValue, objInst.DataType), objInst);
                            }
                            else
                            {
                                record.PropertyName = panel1SubModule.PropStringID;
                                record.Item1.Value = panel1SubModule.SavedValue;
                                record.Item2.Value = panel2SubModule.SavedValue;

                            }
                            records.Add(record);
                        }

                    }
                    else
                    {
                        //Check our device collection/previous ID's for the Sub-Module ID
                        if (htDevCollection.Contains(panel1SubModule.ModuleTypeID))
                        {
                            devDetails = (IDeviceInstance)htDevCollection[panel1SubModule.ModuleTypeID];
                        }
                        else
                        {
                            devDetails = __UIWorkFlow.__UIWorkFlow.Instance.CreateDeviceDetails(panel1SubModule.ModuleTypeID);
                            devDetails = m_Workflow.GetDevice(panel1SubModule.ModuleTypeID);

                            htDevCollection.Add(devDetails.BaseObjectID.ToString(), devDetails);
                        }

                        //panel1SubModule.PropStringID MID Module the Group object was modified
                        objInst = devDetails[objID];
                        record = new CompareRecord();
                        record.PropertyID = panel1SubModule.PropStringID;
                        record.IsSubModule = true;
                        record.Item2.ShowCellInRed = true;

                        record.PropertyName = objInst.FullName;
                        record.Item1.Value = GetFormattedData(PanelDefinition.CSimpleDataType.Parse(panel1SubModule.SavedValue, objInst.DataType), objInst);

                        // Builds the module-type key for this sub-module's index in the same
                        // format as htModuleData2. For example, type 12 and index 3 give
                        // "12.5480(3).5490".
                        propertyKey = (m_Panel1Properties.Panel.PanelTypeID) + ".5480(" + CommonTools.StringHelper.ReturnModPropertyIndex(panel1SubModule.PropStringID) + ").5490";

                        //Just for obj ID for Door 4-8:  They're empty by default, so we can't show anything because they didn't exist on the account,
                        // and the account doesn't have properties
                        if (!htModuleData2.ContainsKey(propertyKey))
                        {
                            // Panel2 has no module at this index, so it has no value to show.
                            record.Item2.Value = strUnknownProperty;
                        }
                        else
                        {
                            panel2Prop = ((Property)htModuleData2[propertyKey]);
                            record.Item2.Value = GetFormattedData(objInst.Value, objInst);

                            if (panel2Prop.SavedValue != panel1SubModule.ModuleTypeID)
                            {
                                record.Item2.Value = strUnknownProperty;
                            }
                        }

                        records.Add(record);
                    }
                }

                // Handles sub-modules that exist only in panel2, mirroring the panel1-only branch
                // with htModuleData on the left.
                for (int i = 0; i <= this.m_Panel2Properties.SubModules.Count - 1; i++)
                {
                    panel2SubModule = this.m_Panel2Properties.SubModules[i];
                    objID = CommonTools.StringHelper.ReturnModPropertySuffix(panel2SubModule.PropStringID);

                    if (!this.m_Panel1Properties.SubModules.Contains(panel2SubModule.PropStringID))
                    {
                        if (htDevCollection.Contains(panel2SubModule.ModuleTypeID))
                        {
                            devDetails = (IDeviceInstance)htDevCollection[panel2SubModule.ModuleTypeID];
                        }
                        else
                        {
                            devDetails = __UIWorkFlow.__UIWorkFlow.Instance.CreateDeviceDetails(panel2SubModule.ModuleTypeID);
                            devDetails = m_Workflow.GetDevice(panel2SubModule.ModuleTypeID);

                            htDevCollection.Add(devDetails.BaseObjectID.ToString(), devDetails);
                        }

                        record = new CompareRecord();

                        record.PropertyID = panel2SubModule.PropStringID;
                        record.IsSubModule = true;
                        record.Item1.ShowCellInRed = true;
                        record.PropertyName = panel2SubModule.PropertyName;
                        if (devDetails.Contains(objID))
                        {
                            objInst = devDetails[objID];

                            record.PropertyName = objInst.FullName;

                            // This key uses panel2's type ID while htModuleData was keyed with
                            // panel1's, so the two match only when both panels share a type ID.
                            propertyKey = (m_Panel2Properties.Panel.PanelTypeID) + ".5480(" + CommonTools.StringHelper.ReturnModPropertyIndex(panel2SubModule.PropStringID) + ").5490";
                            //We're missing critical data:
                            if (!htModuleData.ContainsKey(propertyKey))
                            {
                                record.Item1.Value = strUnknownProperty;
                            }
                            else
                            {
                                panel1Prop = (Property)htModuleData[propertyKey];
                                record.Item1.Value = GetFormattedData(objInst.Value, objInst);

                                if (panel1Prop.SavedValue != panel2SubModule.ModuleTypeID)
                                {
                                    record.Item1.Value = strUnknownProperty;
                                }
                            }

                            record.Item2.Value = GetFormattedData(PanelDefinition.CSimpleDataType.Parse(panel2SubModule.SavedValue, objInst.DataType), objInst);

                            records.Add(record);
                        }
                        else
                        {
                            // The device does not know the object, so the raw panel2 value is
                            // shown against the unknown marker.
                            record.Item1.Value = strUnknownProperty;
                            record.Item2.Value = panel2SubModule.SavedValue;

                            records.Add(record);
                        }
                    }
                }

                // Loads panel1's saved values into the definitions' critical objects, so a
                // reformat below uses panel1 data. Objects with no saved panel1 value are left
                // unchanged.
                foreach (IObjectInstance objProp in panelDetails.CriticalObjects)
                {
                    if (!object.ReferenceEquals(m_Panel1Properties.Properties[objProp.FullObjectID], null))
                    {
                        objProp.Value = CommonTools.DataTypes.CSimpleDataType.Parse(m_Panel1Properties.Properties[objProp.FullObjectID].SavedValue, objProp.DataType);
                    }
                }

                // First fix-up: critical rows whose right side is the unknown marker still hold
                // panel1's raw text. If panel1's definitions now know the object, that text is
                // parsed and formatted.
                foreach (CompareRecord rec in records)
                {
                    if (rec.IsCriticalObject)
                    {
                        objInst = ((PanelDefinition.IDeviceInstance)panelDetails)[rec.PropertyID];
                        if ((!object.ReferenceEquals(objInst, null)) & (rec.Item2.Value == strUnknownProperty))
                        {
                            rec.Item1.Value = GetFormattedData(PanelDefinition.CSimpleDataType.Parse(rec.Item1.Value, objInst.DataType), objInst);
                        }
                    }
                }
                // Panel1's details are released before panel2's are created; the finally block
                // releases whichever set is still held.
                m_Workflow.ReleasePanelDetails(panelDetails);

                // Repeats the template and account setup for panel2's type so the second fix-up
                // can use panel2's definitions.
                panelDetails = m_Workflow.CreatePanelDetails(this.m_Panel2Properties.Panel.PanelTypeID.ToString());
                panelAccount = new CPanelAccount();
                panelAccount.Panel.PanelDetails = panelDetails;
                defaultTemplate = m_Workflow.GetDefaultPanelTemplate(this.m_Panel2Properties.Panel.PanelTypeID);
                panelAccount.Panel.ID = defaultTemplate != null ? defaultTemplate.PanelID : 0;
                if (panelAccount.Panel.ID > 0)
                {
                    m_Workflow.GetAccount(panelAccount);
                }

                foreach (IObjectInstance objProp in panelDetails.CriticalObjects)
                {
                    if (!object.ReferenceEquals(m_Panel2Properties.Properties[objProp.FullObjectID], null))
                    {
                        objProp.Value = CommonTools.DataTypes.CSimpleDataType.Parse(m_Panel2Properties.Properties[objProp.FullObjectID].SavedValue, objProp.DataType);
                    }
                }

                // Second fix-up: critical rows whose left side is the unknown marker have their
                // raw right-side text formatted with panel2's definitions.
                foreach (CompareRecord rec in records)
                {
                    if (rec.IsCriticalObject)
                    {
                        objInst = ((PanelDefinition.IDeviceInstance)panelDetails)[rec.PropertyID];
                        if ((!object.ReferenceEquals(objInst, null)) & (rec.Item1.Value == strUnknownProperty))
                        {
                            rec.Item2.Value = GetFormattedData(PanelDefinition.CSimpleDataType.Parse(rec.Item2.Value, objInst.DataType), objInst);
                        }
                    }
                }

                PopulateCompareGrid(records);
            }
            catch (Exception exc)
            {
                // Rows are added only by PopulateCompareGrid at the end of the try block, so a
                // failure before it leaves the grid empty.
                MessageBox.Show(exc.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success too, which is where panel2's details are released.
                m_Workflow.ReleasePanelDetails(panelDetails);

                panelDetails = null;
                objInst = null;
                htDevCollection = null;
            }
        }

        /// <summary>
        /// Fills DisplayValue for one side of a record in one of three cases. If the side has the
        /// property, it shows its own text and turns red when that text equals the template
        /// default. If the side lacks it but the template has it, it shows the template default in
        /// red. Otherwise it shows the unknown-property string in red.
        /// </summary>
        private void SetCompareRecord(CompareItem item, Dictionary<string, CompareItem> displayVals, CXmlPanelTemplate defaultTemplate)
        {
            if (displayVals.ContainsKey(item.PropertyID))
            {
                item.DisplayValue = displayVals[item.PropertyID].DisplayValue;

                // The short-circuit && stops the template indexer from running on an ID the
                // template lacks.
                if (defaultTemplate.Properties.Contains(item.PropertyID) &&
                    item.DisplayValue == GetDefaultDisplayValue(item.PropertyID, defaultTemplate.Properties[item.PropertyID].SavedValue))
                {
                    item.ShowCellInRed = true;
                }
            }
            else
            {
                if (defaultTemplate.Properties.Contains(item.PropertyID))
                {
                    item.DisplayValue = GetDefaultDisplayValue(item.PropertyID, defaultTemplate.Properties[item.PropertyID].SavedValue);
                    item.ShowCellInRed = true;
                }
                else
                {
                    item.DisplayValue = EDUIRes.ResourceStrings.LoadString("STR_UNKNOWNPROPERTY");
                    item.ShowCellInRed = true;
                }
            }
        }

        /// <summary>
        /// Treats null and empty strings as equal, so (null, "") gives true while ("a", null) gives
        /// false. Any other pair is compared ordinally and is case-sensitive.
        /// </summary>
        private static bool EqualsOrNull(string a, string b)
        {
            if((String.IsNullOrEmpty(a)) && (String.IsNullOrEmpty(b)))
                return true;
            else
                return string.Equals(a, b);
        }

        /// <summary>
        /// Chooses candidate properties, fills both sides from values or template defaults, and
        /// keeps only the rows that still differ.
        /// </summary>
        private void LoadXmlCompare(int panelTypeID, Dictionary<string, CompareItem> panel1DisplayVals, Dictionary<string, CompareItem> panel2DisplayVals, CXmlPanelTemplate defaultTemplate)
        {
            string strUnknownProperty = EDUIRes.ResourceStrings.LoadString("STR_UNKNOWNPROPERTY");

            // Only the ID is assigned here. The Name read in the Event Log name filter comes from
            // CPanelTypeInfo itself.
            CPanelTypeInfo panelTypeInfo = new CPanelTypeInfo();
            panelTypeInfo.ID = panelTypeID.ToString();

            CompareList records = new CompareList();

            // Holds panel1's items whose ID is also in panel2 but whose display text differs. The
            // query is deferred and runs inside the foreach below.
            IEnumerable<CompareItem> DataInPanelOnlyInDevice =
                    from item in panel1DisplayVals.Values
                    where (panel2DisplayVals.ContainsKey(item.PropertyID))
                        && (!EqualsOrNull(item.DisplayValue, panel2DisplayVals[item.PropertyID].DisplayValue))
                    select item;

            // CompareItem does not override Equals, so Union removes duplicates by reference. The
            // three sets never share a property ID, which keeps CompareList.Add from throwing on a
            // duplicate key.
            foreach (CompareItem item in Enumerable.Union(
                        Enumerable.Union(
                            // Data In Panel1 Only
                            from item in panel1DisplayVals.Values
                            where !panel2DisplayVals.ContainsKey(item.PropertyID)
                            select item, 
                            // Data in Panel2 Only
                            from item in panel2DisplayVals.Values
                            where !panel1DisplayVals.ContainsKey(item.PropertyID)
                            select item), 
                        // Data in Both
                        DataInPanelOnlyInDevice))
            {
                // Excludes the log both by ID prefix and by a property name that starts with
                // "[<type name>][Event Log".
                if ((!item.PropertyID.StartsWith(panelTypeID + ".20240("))
                    && (!item.PropertyName.StartsWith(string.Format("[{0}][{1}", panelTypeInfo.Name, "Event Log"))))   //exclude the Event Log
                {
                    CompareRecord record = new CompareRecord();
                    record.PropertyID = item.PropertyID;
                    record.PropertyName = item.PropertyName;
                    record.Item1.PropertyID = item.PropertyID;
                    record.Item1.PropertyName = item.PropertyName;
                    record.Item2.PropertyID = item.PropertyID;
                    record.Item2.PropertyName = item.PropertyName;
                    // Both sides are recomputed, so an item found on one side only gets a template
                    // default or the unknown string on the other side.
                    SetCompareRecord(record.Item1, panel1DisplayVals, defaultTemplate);
                    SetCompareRecord(record.Item2, panel2DisplayVals, defaultTemplate);
                    // A second check after defaults are filled. For example, a panel1-only
                    // property showing "On", whose template default on panel2's side is also "On",
                    // is dropped.
                    if (!EqualsOrNull(record.Item1.DisplayValue, record.Item2.DisplayValue))
                    {
                        
                        records.Add(record);
                    }
                }
            }

            PopulateCompareGrid(records);
        }

        /// <summary>
        /// Converts a template's saved value into display text using m_PanelAccount's definitions,
        /// trying PanelDetails first and PanelDetails2 only when PanelDetails is null. Returns null
        /// when neither set has the object.
        /// </summary>
        private string GetDefaultDisplayValue(string propStringID, object value)
        {
            if(!object.ReferenceEquals(m_PanelAccount.Panel.PanelDetails,null))
            {
                IObjectInstance obj = ((PanelDefinition.IDeviceInstance)m_PanelAccount.Panel.PanelDetails)[propStringID];
                if (!object.ReferenceEquals(obj, null))
                {
                    return obj.Restrictions.Restriction.DisplayValue(PanelDefinition.CSimpleDataType.CastValue(value, obj));
                }
            }
            else
                if (!object.ReferenceEquals(m_PanelAccount.Panel.PanelDetails2, null))
                {
                    CObjectInstance obj = m_PanelAccount.Panel.PanelDetails2[propStringID];
                    if(!object.ReferenceEquals(obj, null))
                    {
                        return CPDODisplay.DisplayValue(obj, value);
                    }
                    
                }
            return null;
        }

        /// <summary>
        /// Builds one CompareItem per saved value, keyed by PropStringID, and skips objects whose
        /// definition marks them not viewable. Dictionary.Add throws if an ID repeats. Items the
        /// definitions do not know keep their raw name and a null DisplayValue.
        /// </summary>
        private Dictionary<string, CompareItem> GetDisplayValues(IPanelAccount acct, CXmlPanelValues panelValues)
        {
            Dictionary<string, CompareItem> displayValues = new Dictionary<string, CompareItem>();
            foreach (CXmlPanelValue value in panelValues)
            {
                CompareItem ci = new CompareItem();
                ci.PropertyName = value.FullObjectName;
                ci.PropertyID = value.PropStringID;
                ci.DataType = value.DataType;
                ci.Value = value.SavedValue;

                // Uses the same order as GetDefaultDisplayValue: PanelDetails first, then
                // PanelDetails2.
                if (!object.ReferenceEquals(acct.Panel.PanelDetails, null))
                {
                    IObjectInstance obj = ((PanelDefinition.IDeviceInstance)acct.Panel.PanelDetails)[value.PropStringID];
                    if (!object.ReferenceEquals(obj, null))
                    {
                        // Only display objects that are viewable
                        if ((obj.Security.Viewable == PanelDefinition.COMPONENT_SCOPE.NONE))
                            continue;

                        ci.PropertyName = obj.FullName;
                        ci.DisplayValue = obj.Restrictions.Restriction.DisplayValue(PanelDefinition.CSimpleDataType.Parse(value.SavedValue, obj));
                    }
                }
                else
                    if (!object.ReferenceEquals(acct.Panel.PanelDetails2, null))
                    {
                        CObjectInstance obj = acct.Panel.PanelDetails2[value.PropStringID];
                        if (!object.ReferenceEquals(obj, null))
                        {
                            // Only display objects that are viewable
                            if ((obj.Security.Viewable == PanelDefinition2.COMPONENT_SCOPE.NONE))
                                continue;

                            ci.PropertyName = obj.FullName;
                            ci.DisplayValue = CPDODisplay.DisplayValue(obj, value.SavedValue);
                        }
                    }

                displayValues.Add(ci.PropertyID, ci);
            }
            return displayValues;
        }

        /// <summary>
        /// Formats a typed value by the object's restriction type. It returns an empty string for
        /// non-simple objects, a missing restriction, or any restriction type not listed.
        /// </summary>
        private string GetFormattedData(object oObj, IObjectInstance iObj)
        {
            String functionReturnValue = "";
            if (iObj.IsSimple)
            {
                IRestriction r = null;
                r = iObj.Restrictions.Restriction;
                if (!object.ReferenceEquals(r, null))  //i.e. Nothing Is Not r
                {
                    RESTRICTION_TYPE rt = r.Type;
                    switch (rt)
                    {
                        case RESTRICTION_TYPE.rtBYTE:
                        case RESTRICTION_TYPE.rtCUSTOM:
                        case RESTRICTION_TYPE.rtIP_ADDRESS:
                        case RESTRICTION_TYPE.rtINT:
                        case RESTRICTION_TYPE.rtSTRING:
                            // Convert.ToString returns an empty string for a null object.
                            functionReturnValue = System.Convert.ToString(oObj);
                            break;
                        case RESTRICTION_TYPE.rtENUM:
                            functionReturnValue = ((PanelDefinition.IEnumeratedType)r).GetName(oObj);
                            break;
                        case RESTRICTION_TYPE.rtDATETIME:

                        PanelDefinition.IDateTimeRestriction dtr = (PanelDefinition.IDateTimeRestriction)r;
                            // A null date is shown as the literal "Off" rather than as a formatted
                            // date.
                            if (MelraRio.DateTools.IsNullDateTime(oObj))
                            {
                                functionReturnValue = "Off";
                            }
                            else
                            {
                                functionReturnValue = System.Convert.ToDateTime(oObj).ToString(dtr.FormatString);
                            }
                            break;
                        case RESTRICTION_TYPE.rtDATETIME_RANGE:

                            PanelDefinition.IDateTimeRange dtRange = (PanelDefinition.IDateTimeRange)r;
                            // A date range is formatted with the range's own FormatString.
                            functionReturnValue = System.Convert.ToDateTime(oObj).ToString(dtRange.FormatString);
                            break;
                    }
                }
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Sets both column headers from the account fields, then appends one row per record. Rows
        /// are never cleared, so calling it again adds every row a second time.
        /// </summary>
        private void PopulateCompareGrid(CompareList records)
        {
            this.dgvDiffCompare.Columns["Panel1"].HeaderText =
                "Account:  " + m_Panel1Properties.FullAccountNumber + 
                ";   Last Modified:  " + m_Panel1Properties.LastModifiedDate;
            this.dgvDiffCompare.Columns["Panel2"].HeaderText =
                "Account:  " + m_Panel2Properties.FullAccountNumber +
                ";   Last Modified:  " + m_Panel2Properties.LastModifiedDate;

            foreach (CompareRecord record in records)
            {
                DataGridViewRow gridRow = new DataGridViewRow();
                gridRow.Cells.Add(new DataGridViewTextBoxCell());
                gridRow.Cells.Add(new DataGridViewTextBoxCell());
                gridRow.Cells.Add(new DataGridViewTextBoxCell());

                // Only one cell per row is coloured: when Item1 is flagged, Item2's flag is
                // ignored.
                if (record.Item1.ShowCellInRed)
                {
                    gridRow.Cells[1].Style.ForeColor = Color.Maroon;
                }
                else
                {
                    if (record.Item2.ShowCellInRed)
                    {
                        gridRow.Cells[2].Style.ForeColor = Color.Maroon;
                    }
                }

                gridRow.Cells[0].Value = record.PropertyName;
                // The grid shows DisplayValue; a record's Value is never shown.
                gridRow.Cells[1].Value = record.Item1.DisplayValue;
                gridRow.Cells[2].Value = record.Item2.DisplayValue;

                this.dgvDiffCompare.Rows.Add(gridRow);
            }
        }

        /// <summary>
        /// Closing the form ends the dialog; nothing is saved.
        /// </summary>
        private void cmdClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
