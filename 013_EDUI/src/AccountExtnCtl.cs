/*
 * Runs a user control that lists account extensions in a read-only grid, with search, add, edit,
 * delete, refresh, help and close actions. Searches go through the workflow object passed to the
 * constructor, which fills the cached extensions collection. That cache is then turned into grid
 * rows keyed by extension ID, and later selections are looked up in it. The Find box copies its
 * text into a search criteria object that is also stored in the shared
 * modMain.gbl_AcctExtensionCriteria. Every refresh reads that shared object, both for the search
 * and for the filter summary label. Key presses in the Find box are filtered so that only digits,
 * '#', ',' and '*' get in, and Enter runs the search.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using EDUIWorkflowInterfaces;
using MelraRio;
using __UIWorkFlow;

namespace EDUI
{
	public partial class AccountExtnCtl : System.Windows.Forms.UserControl
	{
		#region Members

		/// <summary>
		/// Raised by the Close button with an empty string as the argument; the host decides what
		/// closing means.
		/// </summary>
		public delegate void CloseControlEventHandler(object sender, string e);
		public event CloseControlEventHandler CloseControl;

		/// <summary>
		/// Set once in the constructor; used for searching, deleting and for the edit dialog.
		/// </summary>
		protected IPanelAccountWorkflow m_Workflow = null;
		protected IOperator m_Operator = null;
		private EDUIHelp.HelpManager objUIHelp = new EDUIHelp.HelpManager();
		/// <summary>
		/// Created lazily by the SearchCriteria getter, so it is always a CSearchCriteria when
		/// tsbFind_Click casts it.
		/// </summary>
		private __UIWorkFlow.CSearchCriteria m_SearchCriteria = null;
		/// <summary>
		/// Holds the result of the last search; refreshing sets it to null and
		/// PopulateAccountExtensions refills it straight away through the out parameter.
		/// </summary>
		private EDUIWorkflowInterfaces.IAccountExtensions m_AcctExtensions = null;

		#endregion

		#region Properties

		protected IPanelAccountWorkflow Workflow
		{
			get { return m_Workflow; }
		}

		protected IOperator Operator
		{
			get { return m_Operator; }
			set { m_Operator = value; }
		}

		/// <summary>
		/// The getter creates and clears a criteria object on first use; the setter copies four
		/// fields into that object rather than replacing it, so value must not be null.
		/// </summary>
		public EDUIWorkflowInterfaces.ISearchCriteria SearchCriteria
		{
			get
			{
				if (m_SearchCriteria == null)
				{
					m_SearchCriteria = new __UIWorkFlow.CSearchCriteria();
					m_SearchCriteria.Clear();
				}
				return m_SearchCriteria;
			}
			set
			{
				// Going through the getter here ensures m_SearchCriteria exists before the next
				// three lines write to the field directly.
				SearchCriteria.SearchIDs = value.SearchIDs;
				m_SearchCriteria.MaxRecords = value.MaxRecords;
				m_SearchCriteria.LookFor = value.LookFor;
				m_SearchCriteria.Filter = value.Filter;
			}
		}

		/// <summary>
		/// Returns an empty collection if no search has filled the cache yet, so the grid loop and
		/// the indexer lookups never see null.
		/// </summary>
		public EDUIWorkflowInterfaces.IAccountExtensions AccountExtensions
		{
			get
			{
				if (m_AcctExtensions == null)
				{
					m_AcctExtensions = new __UIWorkFlow.CAccountExtensions();
				}
				return m_AcctExtensions;
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// The Load, HelpRequested and Disposed handlers are attached here, so they are in place
		/// before the control is shown.
		/// </summary>
		public AccountExtnCtl(IPanelAccountWorkflow workFlow, IOperator gblOperator)
		{
			this.HelpRequested += new HelpEventHandler(AccountExtnCtl_HelpRequested);
			this.Load += new EventHandler(AccountExtnCtl_Load);
			this.Disposed += new EventHandler(AccountExtnCtl_Disposed);

			//This call is required by the Windows Form Designer.
			InitializeComponent();

			//Centering tool strip and Refresh mode buttons
			ToolStrip1.Location = new System.Drawing.Point(16, 0);
			// Right-aligns the second tool strip with a 16 pixel margin; with the designer sizes
			// this gives 928 - 169 - 16 = 743, and its Top|Right anchor keeps it there when the
			// control is resized.
			ToolStrip2.Location = new System.Drawing.Point(  this.Panel1.Width - ToolStrip2.Width - 16 , 0);
			//Add any initialization after the InitializeComponent() call

			tstxFind.Validating += new System.ComponentModel.CancelEventHandler(tstxFind_Validating);
			// The designer already attached tstxFind_KeyPress, so both handlers run on each key;
			// Enter is a control character, so this filter lets it through to the search handler.
			tstxFind.KeyPress +=new KeyPressEventHandler(txtSearchField_KeyPress);

			m_Workflow = workFlow;
			m_Operator = gblOperator;
			
			// Must come after InitializeComponent, because it indexes the three grid columns
			// created there.
			PrepareGrid();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			
			base.Dispose(disposing);
		}

		private void PrepareGrid()
		{
			int i = 0, ResID = 0;

			for (i = 0; i <= 2; i++)
			{
				// Column i gets resource string 2438 + i, so columns 0, 1 and 2 read IDs 2438,
				// 2439 and 2440.
				ResID = 2438 + i;
				this.dgvAccountExtension.Columns[i].HeaderText = EDUIRes.ResourceStrings.LoadString(ResID.ToString());
			}
		}

		/// <summary>
		/// Shows a wait cursor while the cached collection is dropped and the grid is rebuilt from
		/// a new search.
		/// </summary>
		public void RefreshAccountExtension()
		{
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            RefreshAccountExtensions();
            PopulateAccountExtensions();
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		private void RefreshAccountExtensions()
		{
			m_AcctExtensions = null;
		}

		/// <summary>
		/// Rebuilds the grid from a new workflow search using the shared criteria, then restores
		/// sort, selection and scroll position and writes the result summary into lblFilterInfo.
		/// </summary>
		private void PopulateAccountExtensions()
		{
			EDUIWorkflowInterfaces.IAccountExtension oAcctExtn = null;

            int ciSelectedIndex = 0;
            int ciFirstDisplayedIndex = 0;
            ListSortDirection SortDirection = ListSortDirection.Ascending;

			string strFilter = null;
			string strLookFor = "";
			string lblSearchCriteria = "";

            //Remembre the first displayed row and selected rows
            ciSelectedIndex = DataGridViewUtilities.GetSelectedRowIndex(this.dgvAccountExtension);
            // Position is saved before the rows are cleared; it is restored by index, so after a
            // refresh it may point at a different extension if the data changed.
            ciFirstDisplayedIndex = DataGridViewUtilities.GetFirstDisplayedRowIndex(this.dgvAccountExtension);
            dgvAccountExtension.Rows.Clear();

			// Overwrites the cached collection through the out parameter, so the AccountExtensions
			// property below returns this search's result.
			this.Workflow.SearchExtensions(out m_AcctExtensions, modMain.gbl_AcctExtensionCriteria);
			foreach (EDUIWorkflowInterfaces.IAccountExtension iAcctExtn in this.AccountExtensions)
			{
				oAcctExtn = iAcctExtn;
				// Entries with an ID of zero or less get no row.
				if (oAcctExtn.ID > 0)
				{
					int rowIndx = dgvAccountExtension.Rows.Add();
					dgvAccountExtension.Rows[rowIndx].Cells[Column1.Name].Value = oAcctExtn.Extension;
					dgvAccountExtension.Rows[rowIndx].Cells[Column2.Name].Value = oAcctExtn.PanelExtensionValue;
					dgvAccountExtension.Rows[rowIndx].Cells[Column3.Name].Value = oAcctExtn.Description;
					// The row Tag holds the ID; edit and delete convert it to a string and use it
					// as the key into AccountExtensions.
					dgvAccountExtension.Rows[rowIndx].Tag = oAcctExtn.ID;
				}
			}

			//Build search info
			if (String.IsNullOrEmpty(modMain.gbl_AcctExtensionCriteria.Filter))
			{
				lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("1150");    //None
			}
			else if (modMain.gbl_AcctExtensionCriteria.Filter == EDUIRes.ResourceStrings.LoadString("1150"))
			{
				//if filter is None
				lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("1150");    //None
			}
			else
			{
				//for filters that do have search text
				if (modMain.gbl_AcctExtensionCriteria.Filter.Trim().EndsWith(","))
				{
					// Drops one trailing comma, e.g. a Filter of "Contain," is shown as "Contain".
					strFilter = modMain.gbl_AcctExtensionCriteria.Filter.Trim().Substring(0, modMain.gbl_AcctExtensionCriteria.Filter.Trim().Length - 1);
				}
				else
				{
					strFilter = modMain.gbl_AcctExtensionCriteria.Filter.Trim();
				}

				// Strings.Len returns 0 for null, so a null LookFor is skipped. Find always
				// appends a comma, so "5" is stored as "5," (length 2) and is shown as "5".
				if (Strings.Len(modMain.gbl_AcctExtensionCriteria.LookFor) > 1)
				{
					if (modMain.gbl_AcctExtensionCriteria.LookFor.Trim().EndsWith(","))
					{
						strLookFor = modMain.gbl_AcctExtensionCriteria.LookFor.Trim().Substring(0, modMain.gbl_AcctExtensionCriteria.LookFor.Trim().Length - 1);
					}
					else
					{
						strLookFor = modMain.gbl_AcctExtensionCriteria.LookFor;
					}
				}
				lblFilterInfo.Text = strFilter + EDUIRes.ResourceStrings.LoadString("1151")    //containing
					+ strLookFor;
			}

			lblSearchCriteria = lblFilterInfo.Text;
			// The count is the size of the whole collection, which also includes any entries
			// skipped for a non-positive ID.
			lblFilterInfo.Text = string.Format("{0} {1} ({2}: {3})",
				this.AccountExtensions.Count,
				EDUIRes.ResourceStrings.LoadString("1913"),     //accounts found
				EDUIRes.ResourceStrings.LoadString("FRMACCSUM_SEARCHCRITERIA"), //Search Criteria
				lblSearchCriteria);

			SortDirection = ListSortDirection.Ascending;
			if (this.dgvAccountExtension.SortOrder == SortOrder.Descending)
			{
				SortDirection = ListSortDirection.Descending;
			}
			
			// Rows added after a sort are not placed in order on their own, so the previous column
			// and direction are applied again here.
			if (dgvAccountExtension.SortedColumn != null)
			{
				this.dgvAccountExtension.Sort(this.dgvAccountExtension.SortedColumn, SortDirection);
			}

            //clear selected
            dgvAccountExtension.ClearSelection();

            //reselect the selected account and first displayed after refresh
            DataGridViewUtilities.SetSelected(this.dgvAccountExtension, ciSelectedIndex, ciFirstDisplayedIndex);
		}

		private void AccountExtnCtl_Disposed(object sender, System.EventArgs e)
		{
			RemoveAllEventhandlers();
		}

		private void RemoveAllEventhandlers()
		{
			// Detaches this handler from CloseControl when the control is disposed, so the event
			// no longer holds a reference to it.
			this.CloseControl -= new CloseControlEventHandler(AccountExtensionmod.ctlAccountExtension_CloseControl);
		}

		private void AccountExtnCtl_Load(object sender, System.EventArgs e)
		{
			SetCaptionText();
			SetGridColor();
			RefreshAccountExtension();
			// The three edit buttons start disabled; SetSecurityEnabledState then decides their
			// state from the operator's rights, so it must run last.
			tsbAdd.Enabled = false; 
			tsbEdit.Enabled = false;
			tsbDelete.Enabled = false;
			SetSecurityEnabledState();
		}

		private void SetGridColor()
		{
			DataGridViewCellStyle dgvAlternatingRows = new DataGridViewCellStyle();

			// The alternating row colour comes from configuration and replaces the one set in the
			// designer.
			dgvAlternatingRows.BackColor = System.Drawing.Color.FromArgb(EDUIConfig.EDUIConfigManager.EDUIConfig.GridColor);
			dgvAccountExtension.AlternatingRowsDefaultCellStyle = dgvAlternatingRows;
		}

		private void SetCaptionText()
		{
			this.tsbDelete.Text = EDUIRes.ResourceStrings.LoadString("FRMACCEXTN_DELET");
			this.tsbEdit.Text = EDUIRes.ResourceStrings.LoadString("FRMACCEXTN_EDIT");
			this.tsbAdd.Text = EDUIRes.ResourceStrings.LoadString("FRMACCEXTN_ADD");
			this.tsbClose.Text = EDUIRes.ResourceStrings.LoadString("FRMACCEXTN_CLOSE");
			this.tsbRefresh.Text = EDUIRes.ResourceStrings.LoadString("FRMACCEXTN_REFRS");
			this.tsbHelp.Text = EDUIRes.ResourceStrings.LoadString("FRMACCEXTN_HLP");
			this.tsbFind.Text = EDUIRes.ResourceStrings.LoadString("FRMACCTEXT_FIND");
			this.tsbFind.ToolTipText = EDUIRes.ResourceStrings.LoadString("TOOLTIP_SEARCH_BYMAPPINGVAL");
		}

		/// <summary>
		/// Each edit button gets a security object named after it; Delete's differs from Add and
		/// Edit in the fifth flag. The extender then enables or disables them from
		/// m_Operator.UserRights, so m_Operator must not be null.
		/// </summary>
		protected void SetSecurityEnabledState()
		{
			WinAuth.CSecurityObject sp = null;
			sp = new WinAuth.CSecurityObject(true, false, 
				false, false, 
				true, false, 
				false, false, false, 
				"tsbAdd");
			SecurityExtender1.SetHasSecurityProperty(tsbAdd, "True");
			SecurityExtender1.SetPropertyVal(tsbAdd, sp);

			sp = new WinAuth.CSecurityObject(true, false,
				false, false,
				true, false,
				false, false, false,
				"tsbEdit");
			SecurityExtender1.SetHasSecurityProperty(tsbEdit, "True");
			SecurityExtender1.SetPropertyVal(tsbEdit, sp);

			sp = new WinAuth.CSecurityObject(true, false,
				false, false,
				false, false,
				false, false, false,
				"tsbDelete");
			SecurityExtender1.SetHasSecurityProperty(tsbDelete, "True");
			SecurityExtender1.SetPropertyVal(tsbDelete, sp);

			//turn security objects on and off
			SecurityExtender1.DetermineSecurityEnabledState(m_Operator.UserRights);
		}

		/// <summary>
		/// Builds a new collection of the selected extensions by looking up each row's Tag ID in
		/// the cache, and appends each Extension plus CRLF to strExtenNames for the confirmation
		/// text.
		/// </summary>
		private IAccountExtensions GetSelectedAccountExtension(ref string strExtenNames)
		{
			IAccountExtension oAcctExtn = null;
			IAccountExtensions oAcctExtns = null;

			oAcctExtn = new CAccountExtension();
			oAcctExtns = new CAccountExtensions();
			Int32 i = 0;

			for (i = 0; i <= dgvAccountExtension.SelectedRows.Count - 1; i++)
			{
				oAcctExtn = this.AccountExtensions[System.Convert.ToString(dgvAccountExtension.SelectedRows[i].Tag)];
				oAcctExtns.Add(oAcctExtn);
				strExtenNames = strExtenNames + oAcctExtn.Extension + "\r\n";
			}
			return oAcctExtns;
		}

		public void ShowHTMLHelp(Control Control, string HelpID)
		{
			try
			{
				// Opens the topic from the help file named by objUIHelp; any failure is shown as a
				// message instead of being thrown.
				System.Windows.Forms.Help.ShowHelp(Control, objUIHelp.UIFileName, HelpID);
			}
			catch (Exception ex)
			{
				new __UIError.CError().DisplayMessageOnly(
					ex,
					EDUIWorkflowInterfaces.ErrorStatus.MessageOnly,
					EDUIWorkflowInterfaces.ErrorSkip.UI,
					EDUIWorkflowInterfaces.DisplayButtons.OK,
					EDUIWorkflowInterfaces.MessageBoxType.Hand,
					EDUIWorkflowInterfaces.DefaultButton.first,
					EDUIWorkflowInterfaces.MessageAlignment.Server);

			}
		}
		#endregion

		#region EventHandler

		private void dgvAccountExtension_DoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// A row index of -1 is the header row, which is ignored.
			if (e.RowIndex < 0) return;
			tsbEdit_Click(null, null);
		}

		private void dgvAccountExtension_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete and F5 reuse the toolbar handlers, so the keyboard gets the same checks and
			// confirmations.
			if (e.KeyCode == Keys.Delete)
			{
				tsbDelete_Click(sender, e);
				return;
			}
			if (e.KeyCode == Keys.F5)
			{
			    tsbRefresh_Click(sender, e);
			    return;
			}
		}

		private void AccountExtnCtl_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			// The help topic is the path stored in tsbHelp.Tag by the designer; F1 and the Help
			// button open the same page.
			ShowHTMLHelp(this, tsbHelp.Tag.ToString());
		}

		private void tsbRefresh_Click(object sender, System.EventArgs e)
		{
			RefreshAccountExtension();
		}

		private void tsbClose_Click(object sender, System.EventArgs e)
		{
			// Does nothing when no handler is attached.
			if (CloseControl != null) CloseControl(sender, "");
		}

		private void tsbHelp_Click(object sender, System.EventArgs e)
		{
			ShowHTMLHelp(this, tsbHelp.Tag.ToString());
		}

		private void tsbAdd_Click(object sender, System.EventArgs e)
		{
			//Create a new account extension and give it to the edit form
			IAccountExtension oNew = null;
			EditAccountExtn frm = null;

			oNew = new CAccountExtension();
			oNew = null;

			frm = new EditAccountExtn(ref oNew, this.Workflow);

			// The grid reloads only when the dialog returns OK; cancelling leaves it as it is.
			if (frm.ShowDialog(this) == DialogResult.OK)
			{
				RefreshAccountExtension();
			}
			frm.Dispose();
			frm.Close();
		}

		private void tsbEdit_Click(object sender, System.EventArgs e)
		{
			if (dgvAccountExtension.SelectedRows.Count < 1) return;

			IAccountExtension oExtn = null;
			EditAccountExtn frm = null;

			// Edits only the first entry of SelectedRows, even when several rows are selected.
			oExtn = this.AccountExtensions[System.Convert.ToString(dgvAccountExtension.SelectedRows[0].Tag)];

			frm = new EditAccountExtn(ref oExtn, this.Workflow);

			if (frm.ShowDialog(this) == DialogResult.OK)
			{
				RefreshAccountExtension();
			}
			// The dialog was shown modally, so it is disposed here; nothing else owns it.
			frm.Dispose();
			frm.Close();
		}

		private void tsbDelete_Click(object sender, System.EventArgs e)
		{
			if (dgvAccountExtension.SelectedRows.Count < 1) return;

			IAccountExtension oExtn = null;
			IAccountExtensions oExtns = null;
			string strMessage = null;
			string strExtnNames = "";

			//form the delete confirmation message
			oExtns = GetSelectedAccountExtension(ref strExtnNames);

			// If the selection produced no entries, an error box is shown and nothing is deleted.
			if (oExtns.Count == 0)
			{
				MessageBox.Show(EDUIRes.ResourceStrings.LoadString("2509"), EDUIRes.ResourceStrings.LoadString("2509"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				return;
			}

			strMessage = EDUIRes.ResourceStrings.LoadString("2421") + System.Environment.NewLine;  //Deleting button clicked
			strMessage = strMessage + EDUIRes.ResourceStrings.LoadString("2422") + System.Environment.NewLine;  //Are you sure that you want to delete
			strMessage = strMessage + EDUIRes.ResourceStrings.LoadString("2423") + "\r\n" + strExtnNames + "?";  //the following account extension(s)

			// Deletion needs two Yes answers in a row, and both prompts default to No (Button2).
			if (MessageBox.Show(strMessage, EDUIRes.ResourceStrings.LoadString("2424"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				//double check mesage
				strMessage = EDUIRes.ResourceStrings.LoadString("2425") + "\r\n" + strExtnNames + System.Environment.NewLine + EDUIRes.ResourceStrings.LoadString("2426");
				if (MessageBox.Show(strMessage, EDUIRes.ResourceStrings.LoadString("2424"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					foreach (IAccountExtension iAcctExtn in oExtns)
					{
						oExtn = iAcctExtn;

						string strID = System.Convert.ToString(oExtn.ID);
						// Each extension is deleted on its own; a failure shows a message naming
						// it and the loop moves on to the rest.
						if (!this.Workflow.DeleteAccountExtension(Convert.ToInt32(strID)))
						{
							MessageBox.Show(EDUIRes.ResourceStrings.LoadString("2427") + oExtn.Extension + ".", EDUIRes.ResourceStrings.LoadString("2424"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
						}
					}
					// Runs once after all deletions, so the grid shows whatever succeeded.
					RefreshAccountExtension();
				}
			}
		}

		private void tsbFind_Click(System.Object sender, System.EventArgs e)
		{
			// The same object is then stored in the shared modMain criteria, so later changes to
			// this field also change what every refresh searches with.
			m_SearchCriteria = (__UIWorkFlow.CSearchCriteria)SearchCriteria;
			if (!String.IsNullOrEmpty(this.tstxFind.Text.Trim()))
			{
				m_SearchCriteria.Filter = EDUIRes.ResourceStrings.LoadString("2234");  //Contain
				// The trailing comma is added here and removed again when the filter label is
				// built, e.g. " 123 " becomes "123,".
				m_SearchCriteria.LookFor = this.tstxFind.Text.Trim() + ",";
				m_SearchCriteria.MaxRecords = EDUIConfig.EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
				m_SearchCriteria.SearchIDs = "37,";   //Account extension mapping value
			}
			else
			{
				m_SearchCriteria.Filter = EDUIRes.ResourceStrings.LoadString("1150"); //None
				m_SearchCriteria.LookFor = this.tstxFind.Text.Trim() + ",";
				m_SearchCriteria.MaxRecords = EDUIConfig.EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
				m_SearchCriteria.SearchIDs = "1,";   //Account extension id
			}

			// PopulateAccountExtensions searches with this shared criteria, not with
			// m_SearchCriteria.
			modMain.gbl_AcctExtensionCriteria = m_SearchCriteria;
			RefreshAccountExtension();
		}

		#endregion

		#region Search text validation methods

		private void tstxFind_Validating(System.Object sender, System.ComponentModel.CancelEventArgs e)
		{
			System.Windows.Forms.ToolStripTextBox oForm = null;

			try
			{
				oForm = (System.Windows.Forms.ToolStripTextBox)sender;
				// Empty or all-space text is always accepted; longer text must pass the length
				// check or focus stays in the box.
				if (oForm.Text.Trim().Length > 0)
				{
					if (!(ValidateAfterUpdate(oForm.Text)))
					{
						e.Cancel = true;                //don't want to loose focus
						oForm.SelectAll();    //Select all the text
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "tstxFind_Validating", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}
		}

		protected bool ValidateAfterUpdate(string FullText)
		{
			//allow all clear

			bool ValidateAfterUpdateRet = false;
			try
			{
				// Accepts 0 to 26 characters of any kind except a newline; the allowed-character
				// rules are applied only while typing.
				ValidateAfterUpdateRet = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^.{0,26}$");
			}
			catch (ArgumentNullException ex)
			{
				MessageBox.Show(ex.Message, "ValidateAfterUpdate", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}
			return ValidateAfterUpdateRet;
		}

		/// <summary>
		/// Checks one typed character against the set of digits, '#', ',' and '*'.
		/// </summary>
		protected bool ValidateObjectKeyChar(char keyChar)
		{
			//Ensure that only valid numeric, comma * or # is entered
			return System.Text.RegularExpressions.Regex.IsMatch(System.Convert.ToString(keyChar), "^[0-9\\#\\,\\*]{1}$");
		}

		protected bool ValidateFullString(string FullText)
		{
			//26 is the max account extension value length in the database
			const string NumericWithSeparatorsAnd26Chars = "^[0-9\\#\\,\\*]{0,25}$";

			bool ValidateRet = false;
			try
			{
				// Receives the text before the new key is added, so 25 accepted characters allow a
				// 26th key, and once 26 are present any further key is refused.
				ValidateRet = System.Text.RegularExpressions.Regex.IsMatch(FullText, NumericWithSeparatorsAnd26Chars);
			}
			catch (ArgumentNullException ex)
			{
				MessageBox.Show(ex.Message, "ValidateFullString", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}

			return ValidateRet;
		}

		private void txtSearchField_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			System.Windows.Forms.ToolStripTextBox oForm = null;

			try
			{
				oForm = (System.Windows.Forms.ToolStripTextBox)sender;

				// Control characters such as Backspace and Enter are never blocked.
				if (!Char.IsControl(e.KeyChar))
				{
					if (!(ValidateObjectKeyChar(e.KeyChar)))
					{
						// A refused character is suppressed, but the length check below still
						// runs.
						e.Handled = true;
					}
					//If the selectedtext is >0, it means the user is either type in or pasting
					//something over the selectedtext
					//So no need to run ValidateFullString
					if (oForm.SelectedText.Length < 1)
					{
						//oForm.Text will not contain the last typed in key
						if (!(ValidateFullString(oForm.Text)))
						{
							e.Handled = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "txtSearchField_KeyPress", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}
		}

		private void tstxFind_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter (character 13) runs the same search as the Find button; Handled stops the key
			// from reaching the text box.
			if (e.KeyChar == Strings.Chr(13))
			{
				tsbFind_Click(sender, new System.EventArgs());
				e.Handled = true;
			}
		}

		#endregion
	}
}
