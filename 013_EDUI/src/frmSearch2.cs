/*
 * Runs a modal search dialog: the user picks a search type in cboSearchIn, chooses up to three
 * fields for it, enters a value for each, and on OK the choices are packed into an ISearchCriteria
 * that the caller reads along with SearchAcct. The constructor fills cboSearchIn from the
 * workflow's search types, filtered by the login operator's rights, and then SelectSearchField
 * picks a default type, which fires cboSearchIn_SelectedIndexChanged and so FillSearchCombos.
 * FillSearchCombos builds one SearchField per allowed field, each owning an input control, and
 * shares those same objects across the three field combos. Choosing a field in a row moves its
 * control into that row's panel and, for dates, shows a second "to" picker. Keystroke and
 * leave-field checks read the field ID stored in each control's Tag to pick a character class and
 * a length limit. btnOK_Click turns the ticked rows into three comma-terminated strings plus a
 * record cap, while Cancel sets SearchAcct to 0.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using __UIError;
using EDUIWorkflowInterfaces;

namespace EDUI;

public partial class frmSearch2 : Form
{
    /// <summary>
    /// Supplies the search types, the search fields, the type-to-field mapping and the login
    /// operator's rights, read through the Workflow property. The option lists for the value
    /// controls come from modMain.gbl_Workflow instead.
    /// </summary>
    private EDUIWorkflowInterfaces.IPanelAccountWorkflow m_Workflow;

    /// <summary>
    /// Backing store for SearchCriteria. It is created on first access and filled only by
    /// btnOK_Click.
    /// </summary>
    private __UIWorkFlow.CSearchCriteria local_SearchCriteria;

    /// <summary>
    /// Holds the search type ID recorded by btnOK_Click. It stays 0 until then, and btnCancel_Click
    /// resets it to 0.
    /// </summary>
    private int m_SearchAcct;
    /// <summary>
    /// When true, search type 2 is offered even if the operator has neither right 1 nor right 11.
    /// Only the constructor reads it.
    /// </summary>
    public bool bOverrideRights = false;
    /// <summary>
    /// "Account" or "Customer" preselects search type 1 or 2. Any other value, including the empty
    /// string passed by the one-argument constructor, lets the main window's selected tab decide.
    /// </summary>
    public string SearchFor;
    /// <summary>
    /// Width of pnlSearchValue1 as laid out by the designer. setDateRangeSettings gives a row's
    /// value panel back this width when a non-date field replaces a date field that had shrunk it
    /// to 115.
    /// </summary>
    private int nDefaultControlWidth;
    /// <summary>
    /// Reports exceptions caught in this form as a warning box with only an OK button, so they do
    /// not escape the event handler.
    /// </summary>
    private CError m_UIError = new CError();

    /// <summary>
    /// Opens the dialog with no preset target and no rights override, so the default search type
    /// follows the main window's selected tab.
    /// </summary>
    public frmSearch2(EDUIWorkflowInterfaces.IPanelAccountWorkflow wf) : this(wf, "", false)
    {
    }

    /// <summary>
    /// The order of steps matters. Controls must exist before captions are loaded and cboSearchIn
    /// is filled. cboSearchIn must be filled before SelectSearchField picks from it.
    /// nDefaultControlWidth must be read before a date field can narrow the panel.
    /// </summary>
    public frmSearch2(EDUIWorkflowInterfaces.IPanelAccountWorkflow wf, string strSearchFor, bool bOverride)
    {
        InitializeComponent();
        // Replaces the designer's Segoe UI 9pt with the system message box font.
        Font = SystemFonts.MessageBoxFont;
        m_Workflow = wf;
        bOverrideRights = bOverride;
        SearchFor = strSearchFor;

        // Overwrites the designer's captions with localized resource strings, including the
        // record-count label that shows MaxDisplayAccounts.
        LoadCaptionText();

        // A search type is offered only if the operator's UserRights contain one of the codes
        // checked for its ID. IDs outside 1 to 6 are never added, so cboSearchIn can end up empty.
        foreach (EDUIWorkflowInterfaces.ILookupString item in (IEnumerable<EDUIWorkflowInterfaces.ILookupString>)Workflow.SearchTypes)
        {
            switch (item.ID)
            {
                case 1:
                    // "|" on bools evaluates both Contains calls. Search type 1 needs right 4 or
                    // right 41.
                    if (m_Workflow.GetLoginOperator().UserRights.Contains("4") |
                        m_Workflow.GetLoginOperator().UserRights.Contains("41"))
                    {
                        cboSearchIn.Items.Add(item);
                    }

                    break;
                case 2:
                    // Type 2 is allowed by right 1 or right 11, or unconditionally when the caller
                    // passed bOverride = true.
                    if (m_Workflow.GetLoginOperator().UserRights.Contains("1") |
                        m_Workflow.GetLoginOperator().UserRights.Contains("11") |
                        bOverrideRights)
                    {
                        cboSearchIn.Items.Add(item);
                    }

                    break;
                case 3:
                    // "|" binds tighter than "&&", so this reads as not-lite AND (right 5 OR right
                    // 51). In the lite version type 3 is hidden whatever the rights. The workflow
                    // is cast to IWFSystem to call GetLoginOperator.
                    if (!__UIWorkFlow.__UIWorkFlow.Instance.IsLiteVersion && ((EDUIWorkflowInterfaces.IWFSystem)m_Workflow).GetLoginOperator().UserRights.Contains("5") | ((EDUIWorkflowInterfaces.IWFSystem)m_Workflow).GetLoginOperator().UserRights.Contains("51"))
                    {
                        cboSearchIn.Items.Add(item);
                    }

                    break;
                case 4:
                    // Same rule as type 3: hidden in the lite version, otherwise needs right 5 or
                    // right 51.
                    if (!__UIWorkFlow.__UIWorkFlow.Instance.IsLiteVersion && ((EDUIWorkflowInterfaces.IWFSystem)m_Workflow).GetLoginOperator().UserRights.Contains("5") | ((EDUIWorkflowInterfaces.IWFSystem)m_Workflow).GetLoginOperator().UserRights.Contains("51"))
                    {
                        cboSearchIn.Items.Add(item);
                    }

                    break;
                case 5:
                    // Type 5 is hidden in the lite version and otherwise needs right 4 or right
                    // 41, the same rights as type 1.
                    if (!__UIWorkFlow.__UIWorkFlow.Instance.IsLiteVersion && ((EDUIWorkflowInterfaces.IWFSystem)m_Workflow).GetLoginOperator().UserRights.Contains("4") | ((EDUIWorkflowInterfaces.IWFSystem)m_Workflow).GetLoginOperator().UserRights.Contains("41"))
                    {
                        cboSearchIn.Items.Add(item);
                    }

                    break;
                case 6:
                    // Type 6 combines a right from type 1 with one from type 2: it needs right 4
                    // or right 11, with no lite-version check.
                    if (m_Workflow.GetLoginOperator().UserRights.Contains("4") | m_Workflow.GetLoginOperator().UserRights.Contains("11"))
                    {
                        cboSearchIn.Items.Add(item);
                    }

                    break;
            }
        }

        // The combo shows each ILookupString's Name. Setting DisplayMember after the items are
        // added still applies to them.
        cboSearchIn.DisplayMember = "Name";

        nDefaultControlWidth = pnlSearchValue1.Width;


        // Setting the default search field
        SelectSearchField();

        // The record box starts at the configured maximum. Assigning Text fires
        // txtRecords_TextChanged, which runs the same clamp that the user's edits go through.
        var recordsDisplay = EDUIConfig.EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
        txtRecords.Text = Convert.ToString(recordsDisplay);
    }

    /// <summary>
    /// Read-only access to the workflow passed to the constructor. The constructor and
    /// FillSearchCombos read search types and fields through it.
    /// </summary>
    public EDUIWorkflowInterfaces.IPanelAccountWorkflow Workflow
    {
        get { return m_Workflow; }
    }

    /// <summary>
    /// Created on first read, so a caller reading it after Cancel gets an empty CSearchCriteria
    /// rather than null. btnOK_Click fills SearchIDs, LookFor, Filter and MaxRecords through this
    /// property.
    /// </summary>
    public EDUIWorkflowInterfaces.ISearchCriteria SearchCriteria
    {
        get
        {
            if (local_SearchCriteria is null)
            {
                local_SearchCriteria = new __UIWorkFlow.CSearchCriteria();
            }

            return local_SearchCriteria;
        }
    }

    // Available after OK clicked
    public int SearchAcct
    {
        get { return m_SearchAcct; }
    }

    /// <summary>
    /// Every caption comes from EDUIRes, and the three "To" labels share one string. lblSearch gets
    /// the FRMSEARCH_NUM template formatted with MaxDisplayAccounts.
    /// </summary>
    private void LoadCaptionText()
    {
        int recordsDisplay = 0;
        btnCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMSEARCH_CANCEL");
        btnOK.Text = EDUIRes.ResourceStrings.LoadString("FRMSEARCH_OK");
        grpSearch.Text = EDUIRes.ResourceStrings.LoadString("FRMSEARCH_SELECT");

        recordsDisplay = EDUIConfig.EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
        lblSearch.Text = string.Format(EDUIRes.ResourceStrings.LoadString("FRMSEARCH_NUM"), recordsDisplay.ToString());
        lblSearchIn.Text = EDUIRes.ResourceStrings.LoadString("FRMSEARCH_SRCHIN");
        Text = EDUIRes.ResourceStrings.LoadString("FRMSEARCH_SRCHFR");
        lblSearchField.Text = EDUIRes.ResourceStrings.LoadString("FRMSEARCH_FIELD");
        lblSearchValue.Text = EDUIRes.ResourceStrings.LoadString("BATCHJOBGRD_VALUE");

        lblDateLabel1.Text = EDUIRes.ResourceStrings.LoadString("DATE_TO");
        lblDateLabel2.Text = EDUIRes.ResourceStrings.LoadString("DATE_TO");
        lblDateLabel3.Text = EDUIRes.ResourceStrings.LoadString("DATE_TO");
    }

    /// <summary>
    /// Rebuilds the three field combos for one search type. For each SearchTypeFields entry whose
    /// TypeID matches, it finds the SearchFields lookup with the same ID and wraps it in a
    /// SearchField whose input control depends on that field ID. Field order in the combos follows
    /// the SearchTypeFields order, and the fixed SelectedIndex defaults in SelectSearchField rely
    /// on that order.
    /// </summary>
    private void FillSearchCombos(int SearchTypeID)
    {
        // Earlier SearchField objects and their controls are dropped here. New ones are built on
        // every call, so values entered before switching search type are lost.
        cboSearchField1.Items.Clear();
        cboSearchField2.Items.Clear();
        cboSearchField3.Items.Clear();
        // "Text" is the SearchField property that returns the field's Name, so each combo lists
        // field names.
        cboSearchField1.DisplayMember = "Text";
        cboSearchField2.DisplayMember = "Text";
        cboSearchField3.DisplayMember = "Text";

        foreach (EDUIWorkflowInterfaces.ISearchTypeField stf in (IEnumerable<EDUIWorkflowInterfaces.ISearchTypeField>)Workflow.SearchTypeFields)
        {
            // For each matching type-field pair, the whole SearchFields list is scanned for the
            // lookup with the same ID. A pair whose FieldID has no lookup adds nothing.
            if (stf.TypeID == SearchTypeID)
            {
                foreach (EDUIWorkflowInterfaces.ILookupString sf in (IEnumerable<EDUIWorkflowInterfaces.ILookupString>)Workflow.SearchFields)
                {
                    if (stf.FieldID == sf.ID)
                    {
                        SearchField sfield = null;
                        // The field ID chooses the kind of control: a read-only or free text box,
                        // a pick list, an editable operator list, or a date-range picker. Only the
                        // cases that pass selectOnly = false attach KeyPress filtering. The pick
                        // lists get only Validating, and the date and read-only cases get neither
                        // handler.
                        switch (stf.FieldID)
                        {
                            case 1:
                                {
                                    // Field 1 gets a read-only text box, so its Value is whatever
                                    // text the box holds and it is never validated.
                                    sfield = new SearchField(sf, new TextBox());
                                    sfield.TextBox.ReadOnly = true;
                                    break;
                                }

                            case 3:
                            case 4:
                            case 8:
                            case 9:
                            case 10:
                            case 16:
                            case 17:
                            case 18:
                            case 19:
                            case 20:
                            case 21:
                            case 22:
                            case 23:
                            case 24:
                            case 25:
                            case 26:
                            case 35:
                            case 36:
                            case 37:
                            case 38:
                            case 39:
                                {
                                    // These are free-text fields. selectOnly is false, KeyPress
                                    // filters characters and caps the length while typing, and
                                    // Validating checks the finished text against the rule for the
                                    // field ID.
                                    sfield = new SearchField(sf, new TextBox(), false);
                                    sfield.TextBox.Validating += txtSearchField_Validating;
                                    sfield.TextBox.KeyPress += txtSearchField_KeyPress;
                                    break;
                                }

                            case 2:
                                {
                                    // Field 2 lists the account extension objects themselves. With
                                    // no ValueMember or DataSource, SearchField.Value falls back
                                    // to the combo's Text, which is the displayed Extension.
                                    sfield = new SearchField(sf, new ComboBox());
                                    sfield.ComboBox.Validating += txtSearchField_Validating;
                                    foreach (EDUIWorkflowInterfaces.IAccountExtension ext in (IEnumerable<EDUIWorkflowInterfaces.IAccountExtension>)modMain.gbl_Workflow.AccountExtensions)
                                    {
                                        sfield.ComboBox.Items.Add(ext);
                                        // Assigned once per item with the same value each time, so
                                        // it ends up as "Extension" whenever at least one
                                        // extension exists.
                                        sfield.ComboBox.DisplayMember = "Extension";
                                    }

                                    // Sorting is switched on after filling, so the extensions
                                    // appear ordered by their displayed text.
                                    sfield.ComboBox.Sorted = true;
                                    sfield.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                                    break;
                                }

                            case 5:
                                {
                                    // Field 5 is bound to PanelStatuses with ValueMember "ID".
                                    // SelectedValue is therefore set, and SearchField.Value
                                    // returns the status ID as text rather than its name.
                                    sfield = new SearchField(sf, new ComboBox());
                                    sfield.ComboBox.Validating += txtSearchField_Validating;
                                    sfield.ComboBox.DisplayMember = "Name";
                                    sfield.ComboBox.ValueMember = "ID";
                                    sfield.ComboBox.DataSource = modMain.gbl_Workflow.PanelStatuses;
                                    sfield.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                                    break;
                                }

                            case 6:
                                {
                                    // Field 6 lists IPanelType objects shown by Name. No
                                    // ValueMember is set, so Value returns that displayed Name.
                                    sfield = new SearchField(sf, new ComboBox());
                                    sfield.ComboBox.Validating += txtSearchField_Validating;
                                    sfield.ComboBox.DisplayMember = "Name";
                                    foreach (EDUIWorkflowInterfaces.IPanelType pt in (IEnumerable<EDUIWorkflowInterfaces.IPanelType>)modMain.gbl_Workflow.PanelTypes)
                                    {
                                        sfield.ComboBox.Items.Add(pt);
                                    }

                                    sfield.ComboBox.Sorted = true;
                                    sfield.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                                    break;
                                }

                            case 7:
                                {
                                    // Field 7 lists folder names as plain strings, so Value is the
                                    // chosen name.
                                    sfield = new SearchField(sf, new ComboBox());
                                    sfield.ComboBox.Validating += txtSearchField_Validating;
                                    foreach (EDUIWorkflowInterfaces.IAccountFolder f in (IEnumerable<EDUIWorkflowInterfaces.IAccountFolder>)modMain.gbl_Workflow.Folders)
                                    {
                                        sfield.ComboBox.Items.Add(f.Name);
                                    }

                                    sfield.ComboBox.Sorted = true;
                                    sfield.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                                    break;
                                }

                            case 11:
                            case 13:
                            case 31:
                            case 33:
                                {
                                    // The operator fields are editable. selectOnly = false stops
                                    // the constructor from forcing DropDownList, and DropDown lets
                                    // the user type a user name that is not in the list. KeyPress
                                    // and Validating then check that name against the length rule
                                    // for the field ID.
                                    sfield = new SearchField(sf, new ComboBox(), false);
                                    sfield.ComboBox.Validating += txtSearchField_Validating;
                                    sfield.ComboBox.KeyPress += txtSearchField_KeyPress;
                                    foreach (EDUIWorkflowInterfaces.IOperator op in (IEnumerable<EDUIWorkflowInterfaces.IOperator>)modMain.gbl_Workflow.Operators)
                                    {
                                        sfield.ComboBox.Items.Add(op.UserName);
                                    }

                                    sfield.ComboBox.Sorted = true;
                                    sfield.ComboBox.DropDownStyle = ComboBoxStyle.DropDown;
                                    break;
                                }

                            case 15:
                                {
                                    sfield = new SearchField(sf, new ComboBox());
                                    sfield.ComboBox.Validating += txtSearchField_Validating;
                                    foreach (EDUIWorkflowInterfaces.ILookupString js in (IEnumerable<EDUIWorkflowInterfaces.ILookupString>)modMain.gbl_Workflow.JobStatuses)
                                    {
                                        // For search type 4, only the job statuses with ID 2 or 3
                                        // are offered. Every other type gets all statuses. Names
                                        // are added as strings, so Value is the status name.
                                        if (SearchTypeID == 4)
                                        {
                                            if ((js.ID == 3) | (js.ID == 2))
                                            {
                                                sfield.ComboBox.Items.Add(js.Name);
                                            }
                                        }
                                        else
                                        {
                                            sfield.ComboBox.Items.Add(js.Name);
                                        }
                                    }

                                    sfield.ComboBox.Sorted = true;
                                    sfield.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                                    break;
                                }

                            case 27:
                                {
                                    // Field 27 lists job to-do type names as strings. Its
                                    // full-text and after-update rules accept any text.
                                    sfield = new SearchField(sf, new ComboBox());
                                    sfield.ComboBox.Validating += txtSearchField_Validating;
                                    foreach (EDUIWorkflowInterfaces.ILookupString td in (IEnumerable<EDUIWorkflowInterfaces.ILookupString>)modMain.gbl_Workflow.JobToDoTypes)
                                    {
                                        sfield.ComboBox.Items.Add(td.Name);
                                    }

                                    sfield.ComboBox.Sorted = true;
                                    sfield.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                                    break;
                                }

                            case 12:
                            case 14:
                            case 30:
                            case 34:
                                {
                                    // Date fields start with both ends of the range set to today,
                                    // so an untouched row searches a one-day range. Reading
                                    // DateTimePickerToDate here creates the second picker, which
                                    // setDateRangeSettings later docks into the row's "to" panel.
                                    sfield = new SearchField(sf, new DateTimePicker());
                                    sfield.DateTimePicker.Value = DateAndTime.Today;
                                    sfield.DateTimePicker.Format = DateTimePickerFormat.Short;
                                    sfield.DateTimePickerToDate.Value = DateAndTime.Today;
                                    sfield.DateTimePickerToDate.Format = DateTimePickerFormat.Short;
                                    break;
                                }


                            case 28:
                            case 29:
                                {
                                    // Set up the same way as the date cases above, so Value yields
                                    // the same "from*to" form.
                                    sfield = new SearchField(sf, new DateTimePicker());
                                    sfield.DateTimePicker.Value = DateAndTime.Today;
                                    sfield.DateTimePicker.Format = DateTimePickerFormat.Short;
                                    sfield.DateTimePickerToDate.Value = DateAndTime.Today;
                                    sfield.DateTimePickerToDate.Format = DateTimePickerFormat.Short;
                                    break;
                                }
                            case 32:
                                {
                                    // Field 32 gets a hidden, read-only, new text box. Choosing it
                                    // shows nothing in the value panel, and its Value is the box's
                                    // empty text.
                                    sfield = new SearchField(sf, new TextBox());
                                    sfield.TextBox.ReadOnly = true;
                                    sfield.TextBox.Visible = false;
                                    break;
                                }
                        }

                        // One SearchField instance goes into all three combos. A WinForms control
                        // has only one parent, so showing it in one row takes it out of any other
                        // row. This is why each field-combo handler clears any other combo that
                        // holds the same item.
                        cboSearchField1.Items.Add(sfield);
                        cboSearchField2.Items.Add(sfield);
                        cboSearchField3.Items.Add(sfield);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks the initial search type, and for some types the first field, from SearchFor or from
    /// the main window's selected tab. Setting cboSearchIn.SelectedItem runs
    /// cboSearchIn_SelectedIndexChanged at once, so cboSearchField1 is filled before its
    /// SelectedIndex is set. A type the operator lacks is not found and nothing is selected. An
    /// index past the end of a combo, such as 8 when fewer than nine fields exist, throws and is
    /// reported through m_UIError.
    /// </summary>
    private void SelectSearchField()
    {
        System.Windows.Forms.TabPage currentTab = null;
        try
        {
            // '?? ""' turns a null SearchFor into an empty string, which falls through to the tab
            // check.
            if ((SearchFor ?? "") == "Account")
            {
                foreach (EDUIWorkflowInterfaces.ILookupString item in cboSearchIn.Items)
                {
                    if (item.ID == 1)
                    {
                        cboSearchIn.SelectedItem = item;
                        cboSearchField1.SelectedIndex = 8;               // Default = Account Number
                        break;
                    }
                }
            }
            else if ((SearchFor ?? "") == "Customer")
            {
                // A customer search selects type 2 but leaves every field row empty for the user
                // to fill.
                foreach (EDUIWorkflowInterfaces.ILookupString item in cboSearchIn.Items)
                {
                    if (item.ID == 2)
                    {
                        cboSearchIn.SelectedItem = item;
                        break;
                    }
                }
            }
            else
            {
                // With no main tab control, or no selected tab, the defaults are the first offered
                // search type and its ninth field, whatever type that first entry is.
                if (modMain.gbl_MainTabControl != null)
                {
                    currentTab = modMain.gbl_MainTabControl.SelectedTab;

                    if (currentTab != null)
                    {
                        // The tab's Name maps to a search type: account summary to 1, customer to
                        // 2, job summary to 3, comm monitor to 4, archived accounts to 5 and
                        // extensions to 6. Any other tab behaves like account summary.
                        switch ((currentTab.Name ?? ""))
                        {
                            case "AccountSummary":
                                {
                                    foreach (EDUIWorkflowInterfaces.ILookupString item in cboSearchIn.Items)
                                    {
                                        if (item.ID == 1)
                                        {
                                            cboSearchIn.SelectedItem = item;
                                            cboSearchField1.SelectedIndex = 8;                    // Default = Account Number
                                            break;
                                        }
                                    }

                                    break;
                                }

                            case "ctlCustomer":
                                {
                                    foreach (EDUIWorkflowInterfaces.ILookupString item in cboSearchIn.Items)
                                    {
                                        if (item.ID == 2)
                                        {
                                            cboSearchIn.SelectedItem = item;
                                            break;
                                        }
                                    }

                                    break;
                                }

                            case "JobSummary":
                                {
                                    foreach (EDUIWorkflowInterfaces.ILookupString item in cboSearchIn.Items)
                                    {
                                        if (item.ID == 3)
                                        {
                                            cboSearchIn.SelectedItem = item;
                                            break;
                                        }
                                    }

                                    break;
                                }

                            case "CommMonitor":
                                {
                                    foreach (EDUIWorkflowInterfaces.ILookupString item in cboSearchIn.Items)
                                    {
                                        if (item.ID == 4)
                                        {
                                            cboSearchIn.SelectedItem = item;
                                            break;
                                        }
                                    }

                                    break;
                                }

                            case "ArchivedAccountSummary":
                                {
                                    foreach (EDUIWorkflowInterfaces.ILookupString item in cboSearchIn.Items)
                                    {
                                        if (item.ID == 5)
                                        {
                                            cboSearchIn.SelectedItem = item;
                                            cboSearchField1.SelectedIndex = 2;                    // Default = Account Number
                                            break;
                                        }
                                    }

                                    break;
                                }

                            case "AccountExtnCtl":
                                {
                                    foreach (EDUIWorkflowInterfaces.ILookupString item in cboSearchIn.Items)
                                    {
                                        if (item.ID == 6)
                                        {
                                            cboSearchIn.SelectedItem = item;
                                            // For type 6, the first listed field is preselected.
                                            cboSearchField1.SelectedIndex = 0;
                                            break;
                                        }
                                    }

                                    break;
                                }

                            default:
                                {
                                    foreach (EDUIWorkflowInterfaces.ILookupString item in cboSearchIn.Items)
                                    {
                                        if (item.ID == 1)
                                        {
                                            cboSearchIn.SelectedItem = item;
                                            cboSearchField1.SelectedIndex = 8;                    // Default = Account Number
                                            break;
                                        }
                                    }

                                    break;
                                }
                        }
                    }
                    else
                    {
                        // Setting SelectedIndex = 0 throws when the operator has no search types
                        // at all, and the catch below reports it.
                        cboSearchIn.SelectedIndex = 0;
                        cboSearchField1.SelectedIndex = 8;
                    }
                }
                else
                {
                    cboSearchIn.SelectedIndex = 0;
                    cboSearchField1.SelectedIndex = 8;
                }
            }
        }
        catch (Exception ex)
        {
            // A failure while choosing defaults is shown as a warning. The dialog still opens,
            // only without those defaults.
            m_UIError.DisplayMessageOnly(ex, ErrorStatus.Warning, ErrorSkip.NoSkip, DisplayButtons.Ok, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.MBDefault);
        }
    }

    // **** SEARCH IN ****
    private void cboSearchIn_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Changing the search type resets every row: the value panels are emptied, the "to"
        // pickers and labels are hidden, and the check boxes are cleared. Only then are the field
        // combos rebuilt for the new type.
        pnlSearchValue1.Controls.Clear();
        pnlSearchValue2.Controls.Clear();
        pnlSearchValue3.Controls.Clear();

        pnlSearchValue_ToDate1.Controls.Clear();
        pnlSearchValue_ToDate1.Visible = false;
        pnlSearchValue_ToDate2.Controls.Clear();
        pnlSearchValue_ToDate2.Visible = false;
        pnlSearchValue_ToDate3.Controls.Clear();
        pnlSearchValue_ToDate3.Visible = false;

        lblDateLabel1.Visible = false;
        lblDateLabel2.Visible = false;
        lblDateLabel3.Visible = false;

        chkSearchField1.Checked = false;
        chkSearchField2.Checked = false;
        chkSearchField3.Checked = false;

        // The cast is to ILookupString because only ILookupString items are added to cboSearchIn.
        // A null selection would fail here.
        FillSearchCombos(((EDUIWorkflowInterfaces.ILookupString)cboSearchIn.SelectedItem).ID);
    }

    // **** ALPHA COMBO 1 ****
    private void cboSearchField1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The panel work runs only for a real SearchField. After a combo is set to -1,
        // SelectedItem is null and only the duplicate checks below run.
        if (cboSearchField1.SelectedItem is SearchField)
        {
            var fld = (SearchField)cboSearchField1.SelectedItem;
            pnlSearchValue1.Controls.Clear();
            // Docked to the top, so the control takes the panel's width: 272 normally, or 115 for
            // a date row.
            fld.SearchControl.Dock = DockStyle.Top;
            pnlSearchValue1.Controls.Add(fld.SearchControl);
            // Focus moves to the value control, and the row's check box is ticked so btnOK_Click
            // includes the row.
            fld.SearchControl.Focus();
            chkSearchField1.Checked = true;

            setDateRangeSettings(fld, pnlSearchValue1, pnlSearchValue_ToDate1, lblDateLabel1);
        }

        // A field may appear in only one row. If another row holds the same SearchField, that row
        // is set to -1. Its check box stays ticked, but btnOK_Click skips rows with no selection.
        // Setting -1 fires that combo's own handler, which sees null and does no panel work.
        if (cboSearchField1.SelectedItem == cboSearchField2.SelectedItem)
        {
            cboSearchField2.SelectedIndex = -1;
        }

        if (cboSearchField1.SelectedItem == cboSearchField3.SelectedItem)
        {
            cboSearchField3.SelectedIndex = -1;
        }
    }

    /// <summary>
    /// Shows or hides the second half of a date range for one row. For a DateTimePicker field, the
    /// "to" panel and "To" label become visible, the field's DateTimePickerToDate is docked into
    /// the "to" panel, and both panels shrink to 115 pixels so they sit side by side. Any other
    /// control empties and hides the "to" parts and gives the value panel back
    /// nDefaultControlWidth.
    /// </summary>
    private void setDateRangeSettings(SearchField search, Panel pnlSearchDateFrom, Panel pnlSearchDateTo, Label lblDateLabel)
    {
        if (search.SearchControl is DateTimePicker)
        {
            pnlSearchDateTo.Visible = true;
            lblDateLabel.Visible = true;
            search.DateTimePickerToDate.Dock = DockStyle.Top;
            // Cleared first so that a picker left by an earlier date field in this row is removed
            // before the new one is added.
            pnlSearchDateTo.Controls.Clear();
            pnlSearchDateTo.Controls.Add(search.DateTimePickerToDate);
            pnlSearchDateFrom.Width = 115;
            pnlSearchDateTo.Width = 115;
        }
        else
        {
            pnlSearchDateTo.Controls.Clear();
            pnlSearchDateTo.Visible = false;
            lblDateLabel.Visible = false;
            pnlSearchDateFrom.Width = nDefaultControlWidth;
        }
    }

    // **** ALPHA COMBO 2 ****
    private void cboSearchField2_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Same steps as the row 1 handler, applied to row 2's value panel, "to" panel and label.
        if (cboSearchField2.SelectedItem is SearchField)
        {
            var fld = (SearchField)cboSearchField2.SelectedItem;
            pnlSearchValue2.Controls.Clear();
            fld.SearchControl.Dock = DockStyle.Top;
            pnlSearchValue2.Controls.Add(fld.SearchControl);
            fld.SearchControl.Focus();
            chkSearchField2.Checked = true;

            setDateRangeSettings(fld, pnlSearchValue2, pnlSearchValue_ToDate2, lblDateLabel2);
        }

        // Keeps row 2's field unique against rows 1 and 3, as the row 1 handler does.
        if (cboSearchField2.SelectedItem == cboSearchField1.SelectedItem)
        {
            cboSearchField1.SelectedIndex = -1;
        }

        if (cboSearchField2.SelectedItem == cboSearchField3.SelectedItem)
        {
            cboSearchField3.SelectedIndex = -1;
        }
    }

    // **** ALPHA COMBO 3 ****
    private void cboSearchField3_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Same steps as the row 1 handler, applied to row 3's value panel, "to" panel and label.
        if (cboSearchField3.SelectedItem is SearchField)
        {
            var fld = (SearchField)cboSearchField3.SelectedItem;
            pnlSearchValue3.Controls.Clear();
            fld.SearchControl.Dock = DockStyle.Top;
            pnlSearchValue3.Controls.Add(fld.SearchControl);
            fld.SearchControl.Focus();
            chkSearchField3.Checked = true;

            setDateRangeSettings(fld, pnlSearchValue3, pnlSearchValue_ToDate3, lblDateLabel3);
        }

        // Keeps row 3's field unique against rows 1 and 2.
        if (cboSearchField3.SelectedItem == cboSearchField1.SelectedItem)
        {
            cboSearchField1.SelectedIndex = -1;
        }

        if (cboSearchField3.SelectedItem == cboSearchField2.SelectedItem)
        {
            cboSearchField2.SelectedIndex = -1;
        }
    }

    /// <summary>
    /// Turns the dialog into search criteria. In row order, each row that is ticked and has a field
    /// selected appends three things, each followed by a comma: its field ID to SearchIDs, its
    /// Value (or nothing) to LookFor, and its localized field name to Filter. This keeps the three
    /// strings aligned position by position. Example: row 1 with field 8 and value ABC, row 2
    /// unticked, and row 3 with field 3 left empty gives SearchIDs "8,3," and LookFor "ABC,,". Any
    /// exception is reported and the form stays open.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e)
    {
        try
        {
            var sSearchIDs = string.Empty;
            var sLookFor = string.Empty;
            var sFilter = string.Empty;

            // Recorded first, so SearchAcct holds the chosen type even if building the criteria
            // later throws.
            m_SearchAcct = ((EDUIWorkflowInterfaces.ILookupString)cboSearchIn.SelectedItem).ID;

            // Gather the data that the user has selected
            // Start with the first 
            SearchField field;

            // Rows 1 to 3 are walked by switching which check box and combo the loop variables
            // point at.
            for (int i = 1; i <= 3; i++)
            {
                var chk = chkSearchField1;
                var cbo = cboSearchField1;
                if (i == 2)
                {
                    chk = chkSearchField2;
                    cbo = cboSearchField2;
                }
                else if (i == 3)
                {
                    chk = chkSearchField3;
                    cbo = cboSearchField3;
                }

                if (chk.Checked)
                {
                    // A ticked row can have no field after a duplicate was cleared from it, so
                    // rows at -1 are skipped rather than cast.
                    if (cbo.SelectedIndex >= 0)
                    {
                        field = (SearchField)cbo.SelectedItem;
                        sSearchIDs = sSearchIDs + field.Field.ID + ",";

                        // An empty value still adds a comma, which keeps the positions in LookFor
                        // in step with SearchIDs. A date row's value is two short dates joined by
                        // "*".
                        if (!string.IsNullOrEmpty(field.Value))
                        {
                            sLookFor = sLookFor + field.Value + ",";
                        }
                        else
                        {
                            sLookFor += ",";
                        }

                        // Filter takes the display name from BuildSelectedFieldNames, which
                        // returns an empty string for IDs it has no case for, such as 32.
                        sFilter = sFilter + BuildSelectedFieldNames(field.Field.ID) + ",";
                    }
                }
            }

            // Build the search criteria
            SearchCriteria.SearchIDs = sSearchIDs;
            // If no row qualifies, all three strings stay empty. MaxRecords is parsed from
            // txtRecords, which txtRecords_Validating rewrites to an integer no greater than
            // MaxDisplayAccounts.
            SearchCriteria.LookFor = sLookFor;
            SearchCriteria.Filter = sFilter;
            SearchCriteria.MaxRecords = int.Parse(txtRecords.Text);

            // Close is reached only after every criteria field is set. Any exception above skips
            // it.
            Close();
        }
        catch (Exception ex)
        {
            m_UIError.DisplayMessageOnly(ex, ErrorStatus.Warning, ErrorSkip.NoSkip, DisplayButtons.Ok, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.MBDefault);
        }
    }

    /// <summary>
    /// Maps a search field ID to its localized column label. Most IDs read EDUIRes.LoadString with
    /// a numeric or named key, and IDs 36 to 39 read LoadEDUIDBString. An ID with no case, such as
    /// 32, returns an empty string, and a lookup failure is reported and also returns the empty
    /// string.
    /// </summary>
    private string BuildSelectedFieldNames(int iFieldId)
    {
        string sFilterFieldValue = string.Empty;

        try
        {
            switch (iFieldId)
            {
                case 1:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2233");
                        break;
                    }

                case 2:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2234");
                        break;
                    }

                case 3:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2235");
                        break;
                    }

                case 4:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2236");
                        break;
                    }

                case 5:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2237");
                        break;
                    }

                case 6:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2238");
                        break;
                    }

                case 7:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2239");
                        break;
                    }

                case 8:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2240");
                        break;
                    }

                case 9:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2241");
                        break;
                    }

                case 10:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2242");
                        break;
                    }

                case 11:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2243");
                        break;
                    }

                case 12:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2244");
                        break;
                    }

                case 13:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2245");
                        break;
                    }

                case 14:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2246");
                        break;
                    }

                case 15:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2247");
                        break;
                    }

                case 16:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2248");
                        break;
                    }

                case 17:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2269");
                        break;
                    }

                case 18:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2249");
                        break;
                    }

                case 19:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2270");
                        break;
                    }

                case 20:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2271");
                        break;
                    }

                case 21:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2272");
                        break;
                    }

                case 22:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2273");
                        break;
                    }

                case 23:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2274");
                        break;
                    }

                case 24:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2275");
                        break;
                    }

                case 25:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2276");
                        break;
                    }

                case 26:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2277");
                        break;
                    }

                case 27:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2278");
                        break;
                    }

                case 28:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2279");
                        break;
                    }

                case 29:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2280");
                        break;
                    }

                case 30:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2281");
                        break;
                    }

                case 31:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("2294");
                        break;
                    }

                case 33:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("ARCHIVE_ARCHIVEDBY");
                        break;
                    }

                case 34:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("ARCHIVE_ARCHIVEDDATE");
                        break;
                    }

                case 35:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_REVISION");
                        break;
                    }

                case 36:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadEDUIDBString("SRCHFLD_36");
                        break;
                    }

                case 37:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadEDUIDBString("SRCHFLD_37");
                        break;
                    }

                case 38:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadEDUIDBString("SRCHFLD_38");
                        break;
                    }

                case 39:
                    {
                        sFilterFieldValue = EDUIRes.ResourceStrings.LoadEDUIDBString("SRCHFLD_39");
                        break;
                    }
            }

            return sFilterFieldValue;
        }
        catch (Exception ex)
        {
            m_UIError.DisplayMessageOnly(ex, ErrorStatus.Warning, ErrorSkip.NoSkip, DisplayButtons.Ok, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.MBDefault);
            return sFilterFieldValue;
        }

    }

    /// <summary>
    /// Clears SearchAcct so the caller sees no search type, and closes without touching
    /// SearchCriteria. The designer also makes this the form's CancelButton, so Esc lands here too.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
        m_SearchAcct = 0;
        Close();
    }

    #region "Validation Functions"

    // Add Validation.
    private void txtRecords_TextChanged(object sender, EventArgs e)
    {
        // Runs the validation on every edit, not only when focus leaves. The new CancelEventArgs
        // is discarded, so this path can only rewrite the text and never holds focus.
        txtRecords_Validating(sender, new CancelEventArgs());
    }

    /// <summary>
    /// Forces the record count into range by rewriting the text. Empty or non-integer text becomes
    /// 0, a value above MaxDisplayAccounts becomes the maximum, and a negative value also becomes
    /// the maximum. Each rewrite fires TextChanged again, which reruns this check on the new, valid
    /// text, so the recursion stops after one level. Example with a maximum of 500: "750" becomes
    /// "500", "x" becomes "0", and "-3" becomes "500".
    /// </summary>
    private void txtRecords_Validating(object sender, CancelEventArgs e)
    {
        if (string.IsNullOrEmpty(txtRecords.Text.Trim()))
        {
            txtRecords.Text = Convert.ToString(0);
        }

        double dInput = 0d;
        // NumberStyles.Integer accepts only digits with optional surrounding spaces and a leading
        // sign, so "12.5" or "1,000" are rejected and replaced with 0.
        if (!double.TryParse(txtRecords.Text, NumberStyles.Integer, null, out dInput))
        {
            txtRecords.Text = "0";
        }

        // By this point the text has passed the parse check. A value above the configured maximum
        // is cut down to that maximum.
        if (Convert.ToInt32(txtRecords.Text.Trim()) > EDUIConfig.EDUIConfigManager.EDUIConfig.MaxDisplayAccounts)
        {
            txtRecords.Text = Convert.ToString(EDUIConfig.EDUIConfigManager.EDUIConfig.MaxDisplayAccounts);
            return;
        }

        if (Convert.ToInt32(txtRecords.Text.Trim()) < 0)
        {
            txtRecords.Text = Convert.ToString(EDUIConfig.EDUIConfigManager.EDUIConfig.MaxDisplayAccounts);
        }
    }

    /// <summary>
    /// Per-keystroke character rule, keyed by the field ID taken from the control's Tag. The key is
    /// tested as a one-character string, so the length bounds in these patterns never take effect
    /// and only the character class matters. Field 3 allows only letters and digits, 24 and 25
    /// allow digits and "-", "#", ",", "*", the "." patterns accept anything but a newline, and the
    /// IDs that return true accept anything. IDs with no case, such as 32, return false.
    /// </summary>
    protected bool ValidateObjectKeyChar(string strVal, char keyChar)
    {
        bool bResult = false;
        switch (strVal)
        {
            case "1":
                {
                    bResult = true;
                    break;
                }

            case "2":
                {
                    bResult = true;
                    break;
                }

            case "3":
                {
                    // Alpha, Numeric  String;LenB Text:10
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^[0-9A-Za-z]{1,9}$");
                    break;
                }

            case "4":
                {
                    bResult = true;
                    break;
                }

            case "5":
                {
                    bResult = true;
                    break;
                }

            case "6":
                {
                    bResult = true;
                    break;
                }

            case "7":
                {
                    bResult = true;
                    break;
                }

            case "8":
                {
                    // For a single key this matches any character except a newline, so fields 8
                    // and 9 accept every printable key. Their length is enforced by
                    // ValidateFullString instead.
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                    break;
                }

            case "9":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                    break;
                }

            case "10":
                {
                    bResult = true;
                    break;
                }

            case "11":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                    break;
                }

            case "12":
                {
                    bResult = true;
                    break;
                }

            case "13":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                    break;
                }

            case "14":
                {
                    bResult = true;
                    break;
                }

            case "15":
                {
                    bResult = true;
                    break;
                }

            case "16":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                    break;
                }

            case "17":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                    break;
                }

            case "18":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,9}$");
                    break;
                }

            case "19":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,59}$");
                    break;
                }

            case "20":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,29}$");
                    break;
                }

            case "21":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,14}$");
                    break;
                }

            case "22":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,14}$");
                    break;
                }

            case "23":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,29}$");
                    break;
                }

            case "24":
                {
                    // Lets through a digit, "-", "#", "," or "*", so typing "A" into field 24 or
                    // 25 is blocked.
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^[0-9\\-\\#\\,\\*]{0,23}$");
                    break;
                }

            case "25":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^[0-9\\-\\#\\,\\*]{0,23}$");
                    break;
                }

            case "26":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                    break;
                }

            case "27":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^[0-9]{0,2}$");
                    break;
                }

            case "28":
                {
                    bResult = true;
                    break;
                }

            case "29":
                {
                    bResult = true;
                    break;
                }

            case "30":
                {
                    bResult = true;
                    break;
                }


            case "31":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,24}$");
                    break;
                }

            case "33":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,50}$");
                    break;
                }

            case "34":
                {
                    bResult = true;
                    break;
                }

            case "35":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                    break;
                }

            case "36":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,11}$");
                    break;
                }

            case "37":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,26}$");
                    break;
                }

            case "38":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,50}$");
                    break;
                }

            case "39":
                {
                    bResult = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,255}$");
                    break;
                }
        }

        return bResult;
    }

    /// <summary>
    /// Checks the length of the text as it stands before the key is added, because KeyPress runs
    /// before the box changes. Each length-bounded limit is one below the matching
    /// ValidateAfterUpdate limit, so a box already at the maximum rejects further keys. For field
    /// 18, 9 characters pass and allow a tenth, while 10 characters fail and block an eleventh.
    /// Null text is treated as empty, and IDs with no case return false.
    /// </summary>
    protected bool ValidateFullString(string strVal, string FullText)
    {
        bool bResult = false;
        var bRuleResult = default(bool);
        try
        {
            if (FullText is null)
            {
                FullText = "";
            }

            switch (strVal)
            {
                case "1":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "2":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "3":
                    {
                        // Alpha, Numeric  String;LenB Text:10
                        bRuleResult = Regex.IsMatch(FullText, "^[0-9A-Za-z]{0,9}$");
                        break;
                    }

                case "4":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "5":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "6":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "7":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "8":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,49}$");
                        break;
                    }

                case "9":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,49}$");
                        break;
                    }

                case "10":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "11":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,49}$");
                        break;
                    }

                case "12":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "13":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,49}$");
                        break;
                    }

                case "14":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "15":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "16":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,49}$");
                        break;
                    }

                case "17":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,49}$");
                        break;
                    }

                case "18":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,9}$");
                        break;
                    }

                case "19":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,59}$");
                        break;
                    }

                case "20":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,29}$");
                        break;
                    }

                case "21":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,14}$");
                        break;
                    }

                case "22":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,14}$");
                        break;
                    }

                case "23":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,29}$");
                        break;
                    }

                case "24":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^[0-9\\-\\#\\,\\*]{0,23}$");
                        break;
                    }

                case "25":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^[0-9\\-\\#\\,\\*]{0,23}$");
                        break;
                    }

                case "26":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,49}$");
                        break;
                    }

                case "27":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "28":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "29":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "30":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "31":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,24}$");
                        break;
                    }

                case "33":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,49}$");
                        break;
                    }

                case "34":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "35":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,49}$");
                        break;
                    }

                case "36":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,10}$");
                        break;
                    }

                case "37":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,25}$");
                        break;
                    }

                case "38":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,49}$");
                        break;
                    }

                case "39":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,254}$");
                        break;
                    }
            }

            bResult = bRuleResult;
        }
        catch (ArgumentNullException ex)
        {
            // Only ArgumentNullException is caught. Since FullText was made non-null first, other
            // exceptions pass up to the KeyPress handler's own catch.
            m_UIError.DisplayMessageOnly(ex, ErrorStatus.Warning, ErrorSkip.NoSkip, DisplayButtons.Ok, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.MBDefault);
        }

        return bResult;
    }

    /// <summary>
    /// Final rule checked when the value control loses focus, keyed by field ID like the other
    /// rules. These limits are the maximum lengths themselves, e.g. 10 characters for field 18 and
    /// 255 for field 39. Field 3 must be 0 to 10 letters or digits, and fields 24 and 25 allow up
    /// to 24 digits, "-", "#", "," or "*". Text pasted with Ctrl+V arrives as a control key, passes
    /// the keystroke filter, and is caught here. Null text counts as empty, and unlisted IDs fail.
    /// </summary>
    protected bool ValidateAfterUpdate(string strVal, string FullText)
    {
        bool bResult = false;
        var bRuleResult = default(bool);
        try
        {
            if (FullText is null)
            {
                FullText = "";
            }

            switch (strVal)
            {
                case "1":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "2":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "3":
                    {
                        // Alpha, Numeric  String;LenB Text:10
                        bRuleResult = Regex.IsMatch(FullText, "^[0-9A-Za-z]{0,10}$");
                        break;
                    }

                case "4":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "5":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "6":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "7":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "8":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,50}$");
                        break;
                    }

                case "9":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,50}$");
                        break;
                    }

                case "10":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "11":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,50}$");
                        break;
                    }

                case "12":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "13":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,50}$");
                        break;
                    }

                case "14":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "15":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "16":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,50}$");
                        break;
                    }

                case "17":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,50}$");
                        break;
                    }

                case "18":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,10}$");
                        break;
                    }

                case "19":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,60}$");
                        break;
                    }

                case "20":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,30}$");
                        break;
                    }

                case "21":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,15}$");
                        break;
                    }

                case "22":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,15}$");
                        break;
                    }

                case "23":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,30}$");
                        break;
                    }

                case "24":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^[0-9\\-\\#\\,\\*]{0,24}$");
                        break;
                    }

                case "25":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^[0-9\\-\\#\\,\\*]{0,24}$");
                        break;
                    }

                case "26":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,50}$");
                        break;
                    }

                case "27":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "28":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "29":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "30":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "31":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,25}$");
                        break;
                    }

                case "33":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,50}$");
                        break;
                    }

                case "34":
                    {
                        bRuleResult = true;
                        break;
                    }

                case "35":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,50}$");
                        break;
                    }

                case "36":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,11}$");
                        break;
                    }

                case "37":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,26}$");
                        break;
                    }

                case "38":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,50}$");
                        break;
                    }

                case "39":
                    {
                        bRuleResult = Regex.IsMatch(FullText, "^.{0,255}$");
                        break;
                    }
            }

            bResult = bRuleResult;
        }
        catch (ArgumentNullException ex)
        {
            m_UIError.DisplayMessageOnly(ex, ErrorStatus.Warning, ErrorSkip.NoSkip, DisplayButtons.Ok, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.MBDefault);
        }

        return bResult;
    }

    /// <summary>
    /// Shared Validating handler for the value text boxes and combos. Blank or whitespace-only text
    /// always passes. Otherwise the control's Tag selects the ValidateAfterUpdate rule. On failure
    /// it shows the resource 1674 message, cancels the focus change so the user stays in the
    /// control, and selects a text box's contents for retyping.
    /// </summary>
    private void txtSearchField_Validating(object sender, CancelEventArgs e)
    {
        try
        {
            var ctl = (Control)sender;
            // ctl.Tag must be set, as SearchField's constructor does. Calling Tag.ToString() on an
            // untagged control throws and lands in the catch below.
            if (ctl.Text.Trim().Length > 0 && !ValidateAfterUpdate(ctl.Tag.ToString(), ctl.Text))
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("1674"), "EDUI", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
                if (ctl is TextBox)
                {
                    ((TextBox)ctl).SelectAll();
                }
            }
        }
        catch (Exception ex)
        {
            m_UIError.DisplayMessageOnly(ex, ErrorStatus.Warning, ErrorSkip.NoSkip, DisplayButtons.Ok, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.MBDefault);
        }
    }

    /// <summary>
    /// Filters keys for the free-text fields and the editable operator combos. "|" binds tighter
    /// than "&amp;&amp;", and a key always yields a one-character string, so the condition reduces
    /// to "not a control key"; Backspace and similar keys always get through. A printable key is
    /// dropped if its character fails ValidateObjectKeyChar. In a text box with nothing selected,
    /// it is also dropped if the current text is already at the length ValidateFullString allows.
    /// With a selection, the key replaces the selected text, so length is not checked.
    /// </summary>
    private void txtSearchField_KeyPress(object sender, KeyPressEventArgs e)
    {
        Control ctl = null;
        try
        {
            ctl = (Control)sender;
            if (ctl.Text.Trim().Length > 0 | e.KeyChar.ToString().Length > 0 && !char.IsControl(e.KeyChar))
            {
                if (!ValidateObjectKeyChar(ctl.Tag.ToString(), e.KeyChar))
                {
                    e.Handled = true;
                }

                if (ctl is TextBox && ((TextBox)ctl).SelectedText.Length < 1 && !ValidateFullString(ctl.Tag.ToString(), ctl.Text))
                {
                    e.Handled = true;
                }
            }
        }
        catch (Exception ex)
        {
            m_UIError.DisplayMessageOnly(ex, ErrorStatus.Warning, ErrorSkip.NoSkip, DisplayButtons.Ok, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.MBDefault);
        }
    }

    #endregion
    #region "SearchField"

    /// <summary>
    /// Pairs a search-field lookup with the input control that edits its value, plus a second
    /// picker for date ranges. The control's Tag is set to the field ID, which is how the shared
    /// validation handlers find the rule for whichever control raised the event. The typed
    /// accessors ComboBox, TextBox and DateTimePicker return null unless the control is of that
    /// kind.
    /// </summary>
    private class SearchField
    {
        private Control ctrl;
        private EDUIWorkflowInterfaces.ILookupString fld;
        private DateTimePicker m_DateTimePickerToDate;

        /// <summary>
        /// Leaves the lookup and the control null. Text, Value and the Tag-based handlers need the
        /// other constructor.
        /// </summary>
        public SearchField()
        {
        }

        /// <summary>
        /// selectOnly defaults to true, which locks a ComboBox to DropDownList. Callers pass false
        /// for fields the user may type into.
        /// </summary>
        public SearchField(EDUIWorkflowInterfaces.ILookupString srchField, Control searchControl, bool selectOnly = true)
        {
            fld = srchField;
            ctrl = searchControl;
            // Stores the ID as a boxed int. The validators switch on its ToString(), so 18 becomes
            // "18".
            ctrl.Tag = fld.ID;
            if (selectOnly)
            {
                if (ctrl is ComboBox)
                {
                    ((ComboBox)ctrl).DropDownStyle = ComboBoxStyle.DropDownList;
                }
            }
        }

        /// <summary>
        /// Named Text so that DisplayMember = "Text" in the field combos shows the field's name.
        /// </summary>
        public string Text
        {
            get
            {
                return fld.Name;
            }
        }

        public EDUIWorkflowInterfaces.ILookupString Field
        {
            get
            {
                return fld;
            }
        }

        public Control SearchControl
        {
            get
            {
                return ctrl;
            }

            set
            {
                ctrl = value;
            }
        }

        /// <summary>
        /// Returns the search value as a string. A date field gives "earlier*later" in the current
        /// culture's short date pattern, swapping the pickers when "from" is after "to". A text box
        /// gives its text. A combo with a SelectedValue gives that value. Otherwise a combo gives
        /// its Text when no ValueMember is set, or the ValueMember property read from SelectedItem
        /// by reflection when one is. Any other control gives null, which btnOK_Click treats as
        /// empty.
        /// </summary>
        public string Value
        {
            get
            {
                if (ctrl is DateTimePicker)
                {
                    // "<=" keeps equal dates in order, so a range where from and to are both today
                    // shows the same date on both sides of "*".
                    if (((DateTimePicker)ctrl).Value <= DateTimePickerToDate.Value)
                    {
                        return ((DateTimePicker)ctrl).Value.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern) + "*" + DateTimePickerToDate.Value.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
                    }

                    return DateTimePickerToDate.Value.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern) + "*" + ((DateTimePicker)ctrl).Value.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
                }

                if (ctrl is TextBox)
                {
                    return ctrl.Text;
                }

                if (ctrl is ComboBox)
                {
                    if (((ComboBox)ctrl).SelectedValue is null)
                    {
                        if (string.IsNullOrEmpty(((ComboBox)ctrl).ValueMember))
                            return ((ComboBox)ctrl).Text;

                        string colName = ((ComboBox)ctrl).ValueMember;
                        object col = ((ComboBox)ctrl).SelectedItem;
                        // InvokeMember reads the property named by ValueMember from the selected
                        // item. A null result becomes an empty string.
                        object val = col.GetType().InvokeMember(colName, System.Reflection.BindingFlags.GetProperty, null, col, null);
                        if (val != null)
                            return val.ToString();

                        return String.Empty;
                    }

                    return ((ComboBox)ctrl).SelectedValue.ToString();
                }

                return null;
            }
        }

        /// <summary>
        /// Typed view that FillSearchCombos uses to add items and hook handlers. It is null for
        /// controls that are not combos.
        /// </summary>
        public ComboBox ComboBox
        {
            get
            {
                if (ctrl is ComboBox)
                {
                    return (ComboBox)ctrl;
                }

                return null;
            }
        }

        public TextBox TextBox
        {
            get
            {
                if (ctrl is TextBox)
                {
                    return (TextBox)ctrl;
                }

                return null;
            }
        }

        public DateTimePicker DateTimePicker
        {
            get
            {
                if (ctrl is DateTimePicker)
                {
                    return (DateTimePicker)ctrl;
                }

                return null;
            }
        }

        /// <summary>
        /// Created on first read and reused after that, but only for a DateTimePicker field; other
        /// controls get null. FillSearchCombos and setDateRangeSettings both read it, so they work
        /// on the same picker.
        /// </summary>
        public DateTimePicker DateTimePickerToDate
        {
            get
            {
                if (ctrl is DateTimePicker)
                {
                    if (m_DateTimePickerToDate is null)
                    {
                        m_DateTimePickerToDate = new DateTimePicker();
                    }

                    return m_DateTimePickerToDate;
                }

                return null;
            }
        }
    }

    #endregion
}

#pragma warning restore 1591
