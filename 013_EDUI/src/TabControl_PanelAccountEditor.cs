/*
 * A tab control that adds an account-information page, hosting an AccountInfoControl, to the
 * device editor's tabs and links that control to the editor's spreadsheet cells. Setting
 * AccountInfoCtl rewires the control's events and docks it into the lazily built account tab.
 * LoadTabs registers that tab, and SortTabPages puts it first, then the tabs named in TabSequence,
 * then the tabs with no desired position. Linked value changes and unlock requests from the
 * control are mapped through m_GridObjects to spreadsheet cells. Clear resets all account state,
 * so the tab page is rebuilt on the next load.
 */
using System;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using PDOUI;
using PDOUI.Controls;

namespace EDUI
{
	public partial class TabControl_PanelAccountEditor : TabControl_PDODeviceEditor
	{

		public TabControl_PanelAccountEditor() : base()
		{
			InitializeComponent();
		}

		public delegate void AccountInfoValueChangedEventHandler();

		public event AccountInfoValueChangedEventHandler AccountInfoValueChanged;
		public event LinkCustomerEventHandler LinkCustomer;

		string m_AccountExtPropID;
		public string AccountExtPropID {
			set { m_AccountExtPropID = value; }
			get { return m_AccountExtPropID; }
		}

		/// <summary>
		/// Only assigned through m_AccountInfoCtl, whose setter moves the ValueChanged and
		/// LinkCustomer subscriptions from the old control to the new one.
		/// </summary>
		AccountInfoControl withEventsField_m_AccountInfoCtl;
		private AccountInfoControl m_AccountInfoCtl {
			get { return withEventsField_m_AccountInfoCtl; }
			set {
				if (withEventsField_m_AccountInfoCtl != null) {
					withEventsField_m_AccountInfoCtl.ValueChanged -= AccountInfoChangedHandler;
					withEventsField_m_AccountInfoCtl.LinkCustomer -= LinkCustomerHandler;
				}
				withEventsField_m_AccountInfoCtl = value;
				if (withEventsField_m_AccountInfoCtl != null) {
					withEventsField_m_AccountInfoCtl.ValueChanged += AccountInfoChangedHandler;
					withEventsField_m_AccountInfoCtl.LinkCustomer += LinkCustomerHandler;
				}
			}
		}

		public AccountInfoControl AccountInfoCtl {
			get { return m_AccountInfoCtl; }
			set {
				// The old control's grid handlers are removed and it is taken off the tab before
				// the swap; LoadAccountInfoTab then attaches the same handlers to the new value,
				// so each control is subscribed once.
				if (m_AccountInfoCtl != null) {
					m_AccountInfoCtl.LinkedValueChanged -= AccountInfo_LinkedValueChanged;
					m_AccountInfoCtl.UnlockCell -= AccountInfo_UnlockCell;
					AccountInfoTab.Controls.Remove(m_AccountInfoCtl);
				}
				m_AccountInfoCtl = value;
				LoadAccountInfoTab();
			}
		}
		protected TabPage AccountInfoTab {
			get {
				// Built on first access and cached; after Clear nulls the field, the next access
				// creates a fresh page sized 20 pixels smaller than this control in width and
				// height.
				if (m_AccountInfoTab == null) {
					m_AccountInfoTab = new TabPage();
					m_AccountInfoTab.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
					m_AccountInfoTab.Width = this.Width - 20;
					m_AccountInfoTab.Height = this.Height - 20;
					m_AccountInfoTab.Name = "tabAccountInfo";
					m_AccountInfoTab.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_ACCNINF");
					CTabPageInfo tabInfo = new CTabPageInfo();
					tabInfo.Initialized = true;
					m_AccountInfoTab.Tag = tabInfo;
				}
				return m_AccountInfoTab;
			}
		}

		private TabPage m_AccountInfoTab;
		private bool m_bAccountExtInitialized;

		private bool LoadAccountInfoTab()
		{
			if (m_AccountInfoCtl != null) {
				m_AccountInfoCtl.LinkedValueChanged += AccountInfo_LinkedValueChanged;
				m_AccountInfoCtl.UnlockCell += AccountInfo_UnlockCell;
				m_AccountInfoCtl.Dock = DockStyle.Fill;
				AccountInfoTab.Controls.Add(m_AccountInfoCtl);
				return true;
			}
			// With no control set, the tab stays empty and false is returned.
			return false;
		}

		protected void AccountInfo_LinkedValueChanged(PanelDefinition.IObjectInstance obj)
		{
			CGridObject gridObj = null;
			// The object's full ID selects the grid object whose editor location (grid, sheet,
			// column, row) names the cell that receives obj.Value.
			gridObj = m_GridObjects[obj.FullObjectID];
			if (gridObj != null)
				m_DeviceSpreads.PDOCell.SetValue(m_DeviceSpreads.Spreads[gridObj.EditorLocation.GridID].Sheets[gridObj.EditorLocation.SheetID][gridObj.EditorLocation.ColID, gridObj.EditorLocation.RowID], obj.Value);
		}

		protected void AccountInfo_UnlockCell(PanelDefinition.IObjectInstance obj)
		{
			CGridObject gridObj = null;
			gridObj = m_GridObjects[obj.FullObjectID];
			if (gridObj != null) {
				CGridLocation GridLoc = gridObj.EditorLocation;
				m_DeviceSpreads.Spreads[GridLoc.GridID].Sheets[GridLoc.SheetID][GridLoc.ColID, GridLoc.RowID].ReadOnly = false;
			}
		}

		protected void AccountInfoChangedHandler()
		{
			if (AccountInfoValueChanged != null) {
				AccountInfoValueChanged();
			}
		}

		public override void Clear()
		{
			base.Clear();
			// Uses the private property, so ValueChanged and LinkCustomer are unhooked from the
			// old control.
			m_AccountInfoCtl = null;
			m_AccountInfoTab = null;
			m_AccountExtPropID = null;
			m_bAccountExtInitialized = false;
		}

		protected override void LoadTabs()
		{
			// The guard keeps repeated loads from adding the account tab twice.
			if (!UnSortedTabPages.Contains(AccountInfoTab)) {
				UnSortedTabPages.Add(AccountInfoTab);
			}
			base.LoadTabs();
		}

		public override void SortTabPages()
		{
			int arry_loc = 0;
			ClearSortedTabs();

			try {
				//first, add the accountInfo tab in it's spot
				foreach (TabPage curTab in UnSortedTabPages) {
					// Matched by the name set in AccountInfoTab, so both names must stay equal for
					// the tab to come first.
					if (curTab.Name == "tabAccountInfo") {
						//we want it to be built-in sequence number one
						this.TabPages.Add(curTab);
						arry_loc += 1;
						break;
					}
				}
				//now we add the rest of theTab Pages according to Our Tab Sequence Array
				if (this.TabSequence != null) {
					foreach (string TabName in this.TabSequence) {
						// A negative position means the name has no unsorted tab and is skipped.
						arry_loc = GetTabPositionFromTabName(TabName);
						if (arry_loc >= 0) {
							TabPages.Add(UnSortedTabPages[arry_loc]);
						}
					}

				}
				//now we go through the 'leftover' tabs
				foreach (TabPage curTab in UnSortedTabPages) {
					// The account tab is excluded because it was already added first.
					if (curTab.Name != "tabAccountInfo" && GetDesiredTabPosition(curTab) == -1) {
						TabPages.Add(curTab);
					}
				}

				this.SelectedIndex = 0;
			} catch (Exception) {
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);

			// On the first selection change after AccountExtPropID is set, that grid object's
			// value is pushed into its cell; the flag then blocks repeats until Clear.
			if (!m_bAccountExtInitialized && AccountExtPropID != null) {
				CGridObject gridObj = null;
				gridObj = m_GridObjects[AccountExtPropID];
				if (gridObj != null) {
					AccountInfo_LinkedValueChanged(gridObj.ObjectInstance);
					m_bAccountExtInitialized = true;
				}
			}
		}

		protected void LinkCustomerHandler()
		{
			if (LinkCustomer != null) {
				LinkCustomer();
			}
		}
	}
}
