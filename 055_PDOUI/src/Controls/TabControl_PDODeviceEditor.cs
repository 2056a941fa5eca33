/*
 * A tab control that edits one device instance. Setting DeviceDetails clears the old state, builds
 * one tab per viewable category group, and then orders those tabs by TabSequence followed by the
 * remaining tabs. Spreads are built lazily: the first time a tab is selected, the spread manager
 * adds a spread, which is registered in the shared grid objects, initialized with the group's
 * members, filled with device values and placed on the tab. Events from the spread manager are
 * re-raised with this control as the sender. TabSequence should be set before DeviceDetails,
 * because sorting runs during loading.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Windows.Forms;
using MelraRio;
using PanelDefinition;
using PDOUI;

namespace PDOUI.Controls;

public class TabControl_PDODeviceEditor : TabControl
{
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// This is true only while TabPages.Clear runs, so the selection handler ignores the selection
    /// changes caused by removing tabs.
    /// </summary>
    protected bool m_bIsClearing;
    /// <summary>
    /// When true, ClearDeviceDetails leaves the spread manager null instead of creating a new one.
    /// </summary>
    protected bool m_bIsDisposing;
    /// <summary>
    /// Holds every category tab built for the current device, in group order; TabPages holds the
    /// sorted pages that are shown.
    /// </summary>
    protected TabPageList m_UnSortedTabPages;
    /// <summary>
    /// Tab names in display order, matched against TabPage.Name, which holds the group's HelpID.
    /// </summary>
    protected string[] m_TabSequence;

    private PDOSpreadManager _deviceSpreads;

    /// <summary>
    /// The setter moves all six event subscriptions from the old manager to the new one, so a
    /// replaced or nulled manager no longer forwards events here.
    /// </summary>
    protected PDOSpreadManager m_DeviceSpreads
    {
        get { return _deviceSpreads; }
        set
        {
            if (_deviceSpreads != null)
            {
                _deviceSpreads.InvalidValueEvent -= InvalidPDOValueEventHandler;
                _deviceSpreads.ValueChangedEvent -= ValueChangedEventHandler;
                _deviceSpreads.HelpRequestedEvent -= HelpEventHandler;
                _deviceSpreads.ReadWritePropertiesEvent -= m_DeviceSpreads_ReadWritePropertiesEvent;
                _deviceSpreads.PopupSpreadOpenedEvent -= m_DeviceSpreads_PopupSpreadOpenedEvent;
                _deviceSpreads.PopupSpreadClosedEvent -= m_DeviceSpreads_PopupSpreadClosedEvent;
            }
            _deviceSpreads = value;
            if (_deviceSpreads != null)
            {
                _deviceSpreads.InvalidValueEvent += InvalidPDOValueEventHandler;
                _deviceSpreads.ValueChangedEvent += ValueChangedEventHandler;
                _deviceSpreads.HelpRequestedEvent += HelpEventHandler;
                _deviceSpreads.ReadWritePropertiesEvent += m_DeviceSpreads_ReadWritePropertiesEvent;
                _deviceSpreads.PopupSpreadOpenedEvent += m_DeviceSpreads_PopupSpreadOpenedEvent;
                _deviceSpreads.PopupSpreadClosedEvent += m_DeviceSpreads_PopupSpreadClosedEvent;
            }
        }
    }

    public event InvalidPDOValueEventHandler InvalidValueEvent;

    public event ValueChangedEventHandler ValueChangedEvent;

    public event PDOHelpRequestedOnSpread HelpRequestedEvent;

    public event ReadWritePropertiesEventHandler ReadWritePropertiesEvent;

    public event PopupSpreadOpenedEventHandler PopupSpreadOpenedEvent;

    public event PopupSpreadClosedEventHandler PopupSpreadClosedEvent;

    /// <summary>
    /// Stored in each TabPage.Tag. Initialized becomes true once the tab's spread is built, so each
    /// tab builds its spread only once.
    /// </summary>
    protected class CTabPageInfo
    {
        public bool Initialized;
        public IObjectGroup ObjectGroup;

        public CTabPageInfo()
        {
            Init();
        }

        public CTabPageInfo(IObjectGroup objGroup)
        {
            Init();
            ObjectGroup = objGroup;
        }

        protected void Init()
        {
            ObjectGroup = null;
            Initialized = false;
        }
    }

    /// <summary>
    /// Shared with the spread manager, which is constructed around this instance; a new instance is
    /// made on every clear.
    /// </summary>
    protected CGridObjects m_GridObjects;
    protected IDeviceInstance m_DeviceDetails;
    /// <summary>
    /// IDs of the spreads created while a tab is being built, so that PopulateSpreads fills only
    /// those spreads.
    /// </summary>
    protected StringCollection m_CreatedSpreadIDs;

    public TabControl_PDODeviceEditor()
    {
        InitializeComponent();
        m_bIsDisposing = false;
        Multiline = true;
        SizeMode = TabSizeMode.FillToRight;
    }

    /// <summary>
    /// Clear runs on disposal to clear the spread manager, unhook its events and remove all tabs.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
            Clear();
        }
        base.Dispose(disposing);
    }

    [DebuggerStepThrough]
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }

    /// <summary>
    /// Returns the first control on the selected tab when that control is a DataGridViewSpread. A
    /// tab that has never been selected holds no controls, so it yields null.
    /// </summary>
    public DataGridViewSpread CurrentSpread
    {
        get
        {
            if (SelectedTab == null)
            {
                return null;
            }
            if (SelectedTab.Controls == null)
            {
                return null;
            }
            if (SelectedTab.Controls.Count == 0 || SelectedTab.Controls[0] == null)
            {
                return null;
            }
            if (SelectedTab.Controls[0] is DataGridViewSpread)
            {
                return (DataGridViewSpread)SelectedTab.Controls[0];
            }
            return null;
        }
    }

    public bool IsClearing
    {
        get { return m_bIsClearing; }
    }

    public PDOSpreadManager SpreadManager
    {
        get { return m_DeviceSpreads; }
    }

    public string[] TabSequence
    {
        get { return m_TabSequence; }
        set { m_TabSequence = value; }
    }
    /// <summary>
    /// Get or set the current PDO into the editor
    /// </summary>
    public IDeviceInstance DeviceDetails
    {
        get { return m_DeviceDetails; }
        set
        {
            // Clearing first drops the spreads and tabs of any previous device; assigning null
            // leaves the editor empty.
            ClearDeviceDetails();
            m_DeviceDetails = value;
            if (m_DeviceDetails != null)
            {
                LoadTabs();
            }
        }
    }

    protected StringCollection CreatedSpreadIDs
    {
        get
        {
            if (m_CreatedSpreadIDs == null)
            {
                m_CreatedSpreadIDs = new StringCollection();
            }
            return m_CreatedSpreadIDs;
        }
    }

    protected TabPageList UnSortedTabPages
    {
        get
        {
            if (m_UnSortedTabPages == null)
            {
                m_UnSortedTabPages = new TabPageList();
            }
            return m_UnSortedTabPages;
        }
    }

    /// <summary>
    /// The order matters: new grid objects must exist before the new spread manager is built from
    /// them, and the tabs are removed last.
    /// </summary>
    protected void ClearDeviceDetails()
    {
        if (m_GridObjects != null)
        {
            m_GridObjects.Clear();
        }
        m_GridObjects = new CGridObjects();
        if (m_DeviceSpreads != null)
        {
            m_DeviceSpreads.Clear();
            // Assigning null through the property also unsubscribes this control from the old
            // manager's events.
            m_DeviceSpreads = null;
        }
        // reinitialize
        if (!m_bIsDisposing)
        {
            m_DeviceSpreads = new PDOSpreadManager(m_GridObjects);
        }
        
        CreatedSpreadIDs.Clear();
        // clear tab pages
        UnSortedTabPages.Clear();
        ClearSortedTabs();
    }
    /// <summary>
    /// Remove all data from the editor
    /// </summary>
    public virtual void Clear()
    {
        ClearDeviceDetails();
        m_TabSequence = null;
    }

    protected void ClearSortedTabs()
    {
        m_bIsClearing = true;
        // remove all existing tabs
        TabPages.Clear();
        m_bIsClearing = false;
    }
    /// <summary>
    /// Commit the latest values to the editor
    /// </summary>
    public void RefreshWithData()
    {
        // Refills every spread of the manager from the current device values.
        m_DeviceSpreads.PopulateSpreads(DeviceDetails);
    }

    /// <summary>
    /// Used only around spread initialization, so any spread added meanwhile is collected into
    /// CreatedSpreadIDs.
    /// </summary>
    public void SubscribeSpreadCreation()
    {
        m_DeviceSpreads.Spreads.SpreadAddedEvent += SpreadAddedEventHandler;
    }

    public void UnSubscribeSpreadCreation()
    {
        m_DeviceSpreads.Spreads.SpreadAddedEvent -= SpreadAddedEventHandler;
    }

    protected virtual void LoadTabs()
    {
        if (m_DeviceDetails != null)
        {
            LoadDeviceUITabs(DeviceDetails.ObjectGroups);
        }
        // Sorting runs even without a device, so the tab pages are still cleared.
        SortTabPages();
    }

    /// <summary>
    /// Only groups of type "category" whose members are viewable at device or component scope
    /// become tabs. Each page is sized 20 pixels smaller than the control, is named by the group
    /// HelpID and shows the group name.
    /// </summary>
    private void LoadDeviceUITabs(IObjectGroups iObjGroups)
    {
        int Counter = 0;
        try
        {
            foreach (IObjectGroup curGrp in iObjGroups)
            {
                if ((curGrp.GroupType == "category") && ((curGrp.Members.Security.Viewable == COMPONENT_SCOPE.eDevice) 
                    | (curGrp.Members.Security.Viewable == COMPONENT_SCOPE.eComponent)))
                {
                    UnSortedTabPages.Add(new TabPage());
                    Counter = UnSortedTabPages.Count - 1;
                    UnSortedTabPages[Counter].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    UnSortedTabPages[Counter].Width = (Width) - 20;
                    UnSortedTabPages[Counter].Height = (Height) - 20;
                    UnSortedTabPages[Counter].Name = curGrp.HelpID;
                    UnSortedTabPages[Counter].Text = curGrp.Name;

                    UnSortedTabPages[Counter].Tag = new CTabPageInfo(curGrp);
                    Counter += 1;
                }
            }
        }
        catch (System.IndexOutOfRangeException TabLoadingExp)
        {
            // Index errors while building tabs are reported with their stack trace, and any pages
            // built before the error are kept.
            MessageBox.Show(TabLoadingExp.StackTrace);
        }
    }
    /// <summary>
    /// Populate the tabs with customized tab definitions and categories
    /// </summary>
    public virtual void SortTabPages()
    {
        // sort according to the sequence wanted
        int intTabPosition = 0;
        ClearSortedTabs();
        try
        {
            // tab sequence followed in PDO
            if (TabSequence != null)
            {
                foreach (string strTabName in TabSequence)
                {
                    intTabPosition = GetTabPositionFromTabName(strTabName);
                    if (intTabPosition >= 0)
                    {
                        TabPages.Add(UnSortedTabPages[intTabPosition]);
                    }
                }
            }

            foreach (TabPage curTabPage in UnSortedTabPages)
            {
                if (GetDesiredTabPosition(curTabPage) == -1 )
                {
                    TabPages.Add(curTabPage);
                }
            }
            
            // Setting -1 and then 0 forces a selection change, so the first tab's spread is built
            // even if index 0 was already selected.
            SelectedIndex = -1;
            SelectedIndex = 0;
        }
        catch (Exception TabSortingExp)
        {
            // The cursor is reset because an error may occur while a wait cursor is showing.
            Cursor.Current = Cursors.Default;
            MessageBox.Show(TabSortingExp.Message);
        }
    }
    /// <summary>
    /// Get the tab's desired tab position from the tab sequence
    /// </summary>
    /// <param name="tab">tab</param>
    /// <returns>
    /// Desired position of the tab, -1 otherwise
    /// </returns>
    protected int GetDesiredTabPosition(TabPage tab)
    {
        if (TabSequence != null)
        {
            int intIndex = 0;
            foreach (string strTabName in TabSequence)
            {
                if (tab.Name == strTabName)
                {
                    return intIndex;
                }
                intIndex += 1;
            }

        }
        return -1;
    }

    /// <summary>
    /// Returns the position of the first page with that name, counting only non-null entries, or -1
    /// when no page matches.
    /// </summary>
    protected int GetTabPositionFromTabName(string strTabName)
    {
        int intIndex = 0;
        foreach (TabPage curTab in UnSortedTabPages)
        {
            if ((curTab != null)  &&(curTab.Name == strTabName))
            {
                return intIndex;
            }
            if (curTab != null)
            {
                intIndex += 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Builds the selected tab's spread on its first selection and does nothing on later
    /// selections.
    /// </summary>
    protected void fpDelegate_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (IsClearing)
        {
            return;
        }

        if (m_DeviceDetails == null)
        {
            return;
        }

        // A selection outside the tab range, such as -1 during re-sorting, is ignored.
        if (SelectedIndex < 0 | SelectedIndex >= TabPages.Count)
        {
            return;
        }
        int TabPos = 0;
        string SpreadID = null;
        IObjectGroup objGroup = null;
        CTabPageInfo tabPageInfo = null;

        TabPos = SelectedIndex;
        // Every tab built by LoadDeviceUITabs carries a CTabPageInfo in its Tag.
        tabPageInfo = (CTabPageInfo)TabPages[TabPos].Tag;
        objGroup = tabPageInfo.ObjectGroup;

        if (objGroup != null && !tabPageInfo.Initialized)
        {
            Cursor.Current = Cursors.WaitCursor;

            SpreadID = m_DeviceSpreads.AddNewSpread();

            CGridObject newPanelPDOGridObj = new CGridObject(new CGridLocation(SpreadID), objGroup);
            m_GridObjects.Add(newPanelPDOGridObj);
            CGridLocation curSpreadReference = new CGridLocation(SpreadID);

            // The list is reset to this spread alone; spreads added during initialization are
            // appended by SpreadAddedEventHandler, and PopulateSpreads then fills exactly that
            // set.
            CreatedSpreadIDs.Clear();
            CreatedSpreadIDs.Add(SpreadID);
            SubscribeSpreadCreation();
            DataGridViewSpread newSpread = m_DeviceSpreads.Spreads[SpreadID];
            m_DeviceSpreads.Spread_InitializeWithObjects(ref newSpread, curSpreadReference, objGroup.Members);
            UnSubscribeSpreadCreation();

            m_DeviceSpreads.PopulateSpreads(DeviceDetails, CreatedSpreadIDs);

            // The spread is sized 10 pixels smaller than its tab and anchored so it resizes with
            // the tab.
            m_DeviceSpreads.Spreads[SpreadID].Width = TabPages[TabPos].Width - 10;
            m_DeviceSpreads.Spreads[SpreadID].Height = TabPages[TabPos].Height - 10;
            m_DeviceSpreads.Spreads[SpreadID].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            TabPages[TabPos].Controls.Add(m_DeviceSpreads.Spreads[SpreadID]);
            m_DeviceSpreads.Spreads[SpreadID].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_DeviceSpreads.Spreads[SpreadID].Refresh();
            TabPages[TabPos].Refresh();

            tabPageInfo.Initialized = true;

            // Column widths are set after the spread is filled and placed on its tab.
            m_DeviceSpreads.SetColumnWidths(m_DeviceSpreads.Spreads[SpreadID]);
            Cursor.Current = Cursors.Default;

            // Panel Configuration UI manager
            if (objGroup.Key == m_DeviceDetails.Root.FullObjectID + ".10020")
            {
                CDGVSpreads _spread_User_Codes = m_DeviceSpreads.Spreads;
                PanelUIManager forceWriteResetUI = new PanelUIManager(ref _spread_User_Codes, m_GridObjects);
                forceWriteResetUI.UpdateUI(m_DeviceDetails.FullObjectID);
            }
        }
    }

    /// <summary>
    /// The base call raises SelectedIndexChanged first, so outside subscribers run before the lazy
    /// spread build.
    /// </summary>
    protected override void OnSelectedIndexChanged(EventArgs e)
    {
        base.OnSelectedIndexChanged(e);

        fpDelegate_SelectedIndexChanged(this, e);
    }

    /// <summary>
    /// Re-raises the event with this control as the sender and does nothing when there are no
    /// subscribers; the forwarders below work the same way.
    /// </summary>
    public void InvalidPDOValueEventHandler(object sender, InvalidPDOValueEventArgs e)
    {
        if (InvalidValueEvent != null)
        {
            InvalidValueEvent(this, e);
        }
    }

    public void ValueChangedEventHandler(object sender, ValueChangedEventArgs e)
    {
        if (ValueChangedEvent != null)
        {
            ValueChangedEvent(this, e);
        }
    }

    public void HelpEventHandler(object sender, HelpDataSend hlpData)
    {
        if (HelpRequestedEvent != null)
        {
            HelpRequestedEvent(this, hlpData);
        }
    }

    private void m_DeviceSpreads_ReadWritePropertiesEvent(object sender, ReadWritePropertiesEventArgs e)
    {
        if (ReadWritePropertiesEvent != null)
        {
            ReadWritePropertiesEvent(this, e);
        }
    }

    private void m_DeviceSpreads_PopupSpreadOpenedEvent(object sender, PopupSpreadEventArgs e)
    {
        if (PopupSpreadOpenedEvent != null)
        {
            PopupSpreadOpenedEvent(this, e);
        }
    }

    private void m_DeviceSpreads_PopupSpreadClosedEvent(object sender, PopupSpreadEventArgs e)
    {
        if (PopupSpreadClosedEvent != null)
        {
            PopupSpreadClosedEvent(this, e);
        }
    }

    /// <summary>
    /// Skips IDs already listed, so each created spread is populated once.
    /// </summary>
    protected void SpreadAddedEventHandler(object sender, SpreadCollectionEventArgs e)
    {
        if (!CreatedSpreadIDs.Contains(e.SpreadID))
        {
            CreatedSpreadIDs.Add(e.SpreadID);
        }
    }

    protected void SpreadRemovedEventHandler(object sender, SpreadCollectionEventArgs e)
    {
    }
}
