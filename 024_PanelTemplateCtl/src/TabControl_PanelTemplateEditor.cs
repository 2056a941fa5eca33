/*
 * Builds a tab control that puts a grid of template information on its own tab ahead of the tabs
 * from the base editor. The tab page is created lazily on first access, and assigning the grid
 * moves it onto that page. LoadTabs registers the page in UnSortedTabPages before the base class
 * loads tabs. SortTabPages then rebuilds TabPages in three passes: the template tab, then the
 * names in TabSequence, then the pages with no desired position, with ShouldAddTab filtering out a
 * fixed set of names.
 */
namespace PanelTemplateCtl
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Windows.Forms;
	using Microsoft.VisualBasic;
	using Microsoft.VisualBasic.CompilerServices;
	using PDOUI.Controls;
	using EDUIRes;

	public class TabControl_PanelTemplateEditor : TabControl_PDODeviceEditor
	{
		// Fields
		private DataGridView m_TemplateInfoSpread;
		/// <summary>
		/// Created on first read of TemplateInfoTab, so it is null until then.
		/// </summary>
		private TabPage m_TemplateInfoTab;
		/// <summary>
		/// Shared by the page's Name and the first pass of SortTabPages; ShouldAddTab repeats the
		/// same literal, which keeps the template page out of the later passes.
		/// </summary>
		private const string TABNAME_TEMPLATEINFO = "tabTemplateInfo";
		private IContainer components;

        public TabControl_PanelTemplateEditor()
        {
            // Assigned to the field directly, so the setter's placement on the tab does not run
            // here; the grid joins the tab only when TemplateInfoSpread is assigned.
            m_TemplateInfoSpread = new DataGridView();
            this.InitializeComponent();
        }

		// Methods
		protected override void Dispose(bool disposing)
		{
			// Owned components are released only on an explicit dispose, not from a finalizer.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new Container();
		}

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
		

		// Properties
		public DataGridView TemplateInfoSpread
		{
			get
            {
                return this.m_TemplateInfoSpread;
            }
			set
			{
				// The old grid is taken off the page first, so the page never holds two grids.
				// Reading TemplateInfoTab here can create the page.
				if (this.TemplateInfoSpread != null)
				{
					this.TemplateInfoTab.Controls.Remove(this.TemplateInfoSpread);
				}
				this.m_TemplateInfoSpread = value;
				// A null value leaves the page empty; LoadTemplateInfoTab then returns false, and
				// the setter ignores that result.
				this.LoadTemplateInfoTab();
			}
		}

		protected TabPage TemplateInfoTab
		{
			get
			{
                if (Information.IsNothing(m_TemplateInfoTab))
                {
                    m_TemplateInfoTab = new TabPage();
                    m_TemplateInfoTab.Anchor = (AnchorStyles.Right | (AnchorStyles.Left | (AnchorStyles.Bottom | AnchorStyles.Top)));
                    // The size comes from the control at first access, so a 400 by 300 control
                    // gives a 380 by 280 page; the anchors then keep it following later resizes.
                    m_TemplateInfoTab.Width = (Width - 20);
                    m_TemplateInfoTab.Height = (Height - 20);
                    m_TemplateInfoTab.Name = TABNAME_TEMPLATEINFO;
                    m_TemplateInfoTab.Text = ResourceStrings.LoadString("FRMTEMPLATES_TEMPLATE");
                    CTabPageInfo info = new CTabPageInfo();
                    info.Initialized = true;
                    // The Tag carries a CTabPageInfo already marked as initialized.
                    m_TemplateInfoTab.Tag = info;
                }
                return this.m_TemplateInfoTab;
			}
		}

		// Methods
		private bool LoadTemplateInfoTab()
		{
            if (!Information.IsNothing(this.TemplateInfoSpread))
            {
                this.TemplateInfoSpread.Dock = DockStyle.Fill;
                this.TemplateInfoTab.Controls.Add(this.TemplateInfoSpread);
                return true;
            }
            return false;
        
		}

		protected override void LoadTabs()
		{
            // The Contains check keeps repeated loads from registering the same page twice, and
            // adding before base.LoadTabs lets the base see it.
            if (!this.UnSortedTabPages.Contains(this.TemplateInfoTab))
            {
                this.UnSortedTabPages.Add(this.TemplateInfoTab);
            }
            base.LoadTabs();
		}

	    public override void Clear()
		{
			base.Clear();
		}

        public override void SortTabPages()
        {
            int tabIndex = 0;
            this.ClearSortedTabs();
            try
            {
                foreach (TabPage current in this.UnSortedTabPages)
                {
                    // The match is an exact, case-sensitive compare, and the break stops after the
                    // first page with that name.
                    if (Operators.CompareString(current.Name, TABNAME_TEMPLATEINFO, false) == 0)
                    {
                        this.TabPages.Add(current);
                        tabIndex++;
                        break;
                    }
                }
                if (!Information.IsNothing(this.TabSequence))
                {
                    foreach (string tabName in this.TabSequence)
                    {
                        // tabIndex is reused as an index into UnSortedTabPages here; the count from the
                        // first loop is overwritten and a negative result skips the name.
                        tabIndex = this.GetTabPositionFromTabName(tabName);
                        // Pages listed in TabSequence are added in that order, but only if
                        // ShouldAddTab allows them.
                        if ((tabIndex >= 0) && this.ShouldAddTab(this.UnSortedTabPages[tabIndex]))
                        {
                            this.TabPages.Add(this.UnSortedTabPages[tabIndex]);
                        }
                    }
                }
                foreach (TabPage tab in this.UnSortedTabPages)
                {
                    // Only pages with no desired position (-1) are added here, so pages placed by
                    // TabSequence are not added a second time.
                    if (this.ShouldAddTab(tab) && (this.GetDesiredTabPosition(tab) == -1))
                    {
                        this.TabPages.Add(tab);
                    }
                }
                // Setting -1 first makes selecting index 0 a real change even when index 0 was
                // already selected.
                this.SelectedIndex = -1;
                this.SelectedIndex = 0;
            }
            catch (IndexOutOfRangeException exception)
            {
                // Only an IndexOutOfRangeException is caught; pages added before it stay in
                // TabPages, the cursor is reset and the message is shown.
                ProjectData.SetProjectError(exception);
                Cursor.Current = Cursors.Default;
                MessageBox.Show(exception.Message);
                ProjectData.ClearProjectError();
            }
        }

		/// <summary>
		/// Returns false for the template tab and for a fixed list of page names, and true for any
		/// other name, including a null or empty name. A null tab throws when its Name is read.
		/// </summary>
		protected bool ShouldAddTab(TabPage tab)
		{
            switch (tab.Name)
            {
                case "tabTemplateInfo":
                case "Simon2x.grpSensors":
                case "Simon2x.grpEvents":
                case "Simon3x.grpSensors":
                case "Simon3x.grpEvents":
                case "Simon3V5.grpSensors":
                case "Simon3V5.grpEvents":
                case "Allegro.grpSensors":
                case "Allegro.grpEvents":
                case "ConcordExpress.grpSensors":
                case "ConcordExpress.grpEvents":
                case "Concord4Express.grpAccessoryModules":
                case "Concord4Express.grpSensors":
                case "Concord4Express.grpAttachLightsToSensors":
                case "Concord4Express.grpSystemVersion":
                case "Concord4Express.grpEvents":
                case "Concord3.grpAccessoryModules":
                case "Concord3.grpSensors":
                case "Concord3.grpEvents":
                case "EuroConcord.grpAccessoryModules":
                case "EuroConcord.grpSensors":
                case "EuroConcord.grpEvents":
                case "Concord4.grpAccessoryModules":
                case "Concord4.grpSensors":
                case "Concord4.grpEvents":
                case "NX-8E.grpC_Modules":
                case "NX-8E.grpC_Events":
                case "NX-8E.grpC_Diagnostics":
                case "NX-10.grpC_Events":
                case "NX-10.grpC_Diagnostics":
                case "NX-8V2.grpC_Events":
                case "NX-8V2.grpC_Diagnostics":
                case "NX-6V2.grpC_Events":
                case "NX-6V2.grpC_Diagnostics":
                case "NX-4V2.grpC_Events":
                case "NX-4V2.grpC_Diagnostics":
                case "NX-8.grpC_Modules":
                case "NX-8.grpC_Events":
                case "NX-8.grpC_Diagnostics":
                case "NX-6.grpC_Modules":
                case "NX-6.grpC_Events":
                case "NX-6.grpC_Diagnostics":
                case "NX-4.grpC_Modules":
                case "NX-4.grpC_Events":
                case "NX-4.grpC_Diagnostics":
                case "SimonXTEMEA.grpEvents":
                case "SimonXTEMEA.grpC_Diagnostics":
                case "SimonXT.grpEvents":
                case "SimonXT.grpSensors":
                    return false;
            }
            return true;
		}
	}
}
