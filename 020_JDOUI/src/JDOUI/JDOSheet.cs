/*
 * Fills a two-column DataGridView of upload and download check boxes with one row per job tree
 * node, below a master "All" row at index 0. Each node row keeps its IJobTreeNode in Row.Tag, and
 * the node's Action decides how its two cells are shown. When the user clicks a check box,
 * CurrentCellDirtyStateChangedEventHandler commits the edit and Row_UpdateAction turns it into a
 * new Action. JobSheet_SetRowStates then redraws every row and the master row. The expected order
 * is JobSheet_Initialize, then JobSheet_AddObjects or JobSheet_AddObject, then JobSheet_Complete,
 * which sets which master cells can be edited from the rows that were added.
 */
using EDUIRes;
using Microsoft.VisualBasic;
using System;
using System.Drawing;
using System.Windows.Forms;
using MelraRio;

namespace JDOUI.JDOUI
{
	public class JDOSheetManager
	{
		protected System.Drawing.Font m_LabelFont;
		/// <summary>
		/// Created lazily by SheetGraphics and used only to measure row header text; it is released
		/// after each initialise or add pass.
		/// </summary>
		protected System.Drawing.Graphics m_SheetGraphics;
		protected System.Drawing.Color m_HeaderColor;
		protected System.Drawing.Color m_LockedForeColor;
		protected System.Drawing.Color m_NormalActionBackColor;
		/// <summary>
		/// An Indeterminate (partial) state is shown as a checked box on this background, because
		/// the cell value itself holds only true or false.
		/// </summary>
		protected System.Drawing.Color m_PartialActionBackColor;


		public const int UPLOAD_COLUMN_ID = 0;
		public const int DOWNLOAD_COLUMN_ID = 1;
		public const int MASTER_ROW_ID = 0;
		public const int FIRST_JOBDETAIL_ROW_ID = 1;
		protected const int COLUMNPADDING = 20;
		protected const bool FP_CHECKED = true;
		protected const bool FP_UNCHECKED = false;

		/// <summary>
		/// Backing delegate for JobNodeChanged; Row_UpdateAction copies it to a local before
		/// invoking it.
		/// </summary>
		private JobNodeChanged_EventHandler JobNodeChangedEvent;

		public JDOSheetManager()
		{
			m_LabelFont = new Font("Tahoma", 10f);
			m_SheetGraphics = null;
			m_HeaderColor = Color.AntiqueWhite;
			m_LockedForeColor = Color.LightGray;
			m_NormalActionBackColor = System.Drawing.SystemColors.Window;
			m_PartialActionBackColor = Color.LightGray;
		}

		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Going through the setter disposes the held Graphics.
				SheetGraphics = null;
			}

		}

		System.Drawing.Graphics SheetGraphics
		{
			get
			{
				if (m_SheetGraphics == null)
				{
					// The button is never shown; it only supplies a window to create a Graphics
					// object for MeasureString.
					Button newButton = new Button();
					m_SheetGraphics = newButton.CreateGraphics();
				}
				return m_SheetGraphics;
			}
			set
			{
				// Only assigning null disposes the old object, so the next read builds a fresh
				// one.
				if ((value == null & m_SheetGraphics != null))
				{
					m_SheetGraphics.Dispose();
				}
				m_SheetGraphics = value;
			}

		}

		internal event JobNodeChanged_EventHandler JobNodeChanged
		{
			// Lock-free subscribe: if another thread changes the field between the read and
			// CompareExchange, the swap fails and the loop retries with the newer value.
			add
			{
				JobNodeChanged_EventHandler handler = JobNodeChangedEvent;
				JobNodeChanged_EventHandler prevHandler;

				do
				{
					prevHandler = handler;
					JobNodeChanged_EventHandler newHandler = (JobNodeChanged_EventHandler)System.Delegate.Combine(prevHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref JobNodeChangedEvent, newHandler, prevHandler);
				} while (handler != prevHandler);
			}
			remove
			{
				JobNodeChanged_EventHandler handler = JobNodeChangedEvent;
				JobNodeChanged_EventHandler prevHandler;

				do
				{
					prevHandler = handler;
					JobNodeChanged_EventHandler newHandler = (JobNodeChanged_EventHandler)System.Delegate.Remove(prevHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref JobNodeChangedEvent, newHandler, prevHandler);
				} while (handler != prevHandler);
			}
		}

		public void JobSheet_Initialize(DataGridView sheet)
		{
			sheet.BackgroundColor = Color.AntiqueWhite;
			// Clearing rows first means a second call rebuilds the sheet rather than appending to
			// it.
			sheet.Rows.Clear();
			sheet.AllowUserToAddRows = false;
			sheet.AllowUserToDeleteRows = false;
			sheet.AllowUserToOrderColumns = false;
			sheet.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			sheet.RowHeadersVisible = true;

			// Columns are rebuilt only when the count is not two; two existing columns are kept
			// and just restyled below.
			if (sheet.Columns.Count != 2)
			{
				sheet.Columns.Clear();
				sheet.Columns.Add(new DataGridViewCaptionCheckBoxColumn(false, "Upload"));
				sheet.Columns.Add(new DataGridViewCaptionCheckBoxColumn(false, "Download"));
			}

			sheet.RowHeadersDefaultCellStyle.ForeColor = Color.Black;
			sheet.RowHeadersDefaultCellStyle.BackColor = m_HeaderColor;
			sheet.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			sheet.RowHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
			sheet.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

			sheet.Columns[UPLOAD_COLUMN_ID].HeaderText = "Upload";
			sheet.Columns[UPLOAD_COLUMN_ID].CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			// The width is the preferred width plus 20 pixels of padding.
			sheet.Columns[UPLOAD_COLUMN_ID].Width = sheet.Columns[UPLOAD_COLUMN_ID].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false) + COLUMNPADDING;
			sheet.Columns[DOWNLOAD_COLUMN_ID].HeaderText = "Download";
			sheet.Columns[DOWNLOAD_COLUMN_ID].CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			sheet.Columns[DOWNLOAD_COLUMN_ID].Width = sheet.Columns[DOWNLOAD_COLUMN_ID].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false) + COLUMNPADDING;

			// Setting RowCount to 1 creates the master row at MASTER_ROW_ID; node rows are
			// appended after it.
			sheet.RowCount = 1;
			string labelText = "All";
			sheet.Rows[MASTER_ROW_ID].HeaderCell.Value = labelText;
			// Starting width; JobSheet_AddRow only widens it to fit longer labels.
			sheet.RowHeadersWidth = 100;
			JobSheet_ReSizeColumns(sheet);
			SheetGraphics = null;
		}

		/// <summary>
		/// Columns only grow, never shrink: a column 80 wide with a preferred width of 70 becomes
		/// max(80, 70 + 20) = 90.
		/// </summary>
		protected void JobSheet_ReSizeColumns(DataGridView sheet)
		{
			int i;
			int columnWidth;
			int iLastColumn = sheet.Columns.Count - 1;
			for (i = 0; i <= iLastColumn; i++)
			{
				columnWidth = sheet.Columns[i].Width;
				columnWidth = Math.Max(columnWidth, (sheet.Columns[i].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false) + COLUMNPADDING));
				sheet.Columns[i].Width = columnWidth;
			}

		}

		/// <summary>
		/// Each node is added as JobSheet_AddObject adds it, so bExpand lists a parent's children.
		/// </summary>
		public void JobSheet_AddObjects(DataGridView sheet, IJobTreeNodes nodes, bool bExpand)
		{
			foreach (IJobTreeNode node in nodes)
			{
				JobSheet_AddObject(sheet, node, bExpand);
			}
			SheetGraphics = null;
		}


		public void JobSheet_AddObject(DataGridView sheet, IJobTreeNode node, bool bExpand)
		{

			// With bExpand set and children present, only the direct children get rows and the
			// parent gets none. The expansion is one level deep, because JobSheet_AddRows adds
			// each child as a plain row.
			if ((node.Nodes.Count > 0 & bExpand))
			{
				JobSheet_AddRows(sheet, node.Nodes);
			}
			else
			{
				JobSheet_AddRow(sheet, node);
			}
			SheetGraphics = null;
		}

		protected void JobSheet_AddRow(DataGridView sheet, IJobTreeNode node)
		{
			// The new row's index is the row count before the increment, for example 3 when the
			// master row and two node rows exist.
			int nRowID = sheet.RowCount;
			DataGridView localsheet = sheet;
			localsheet.RowCount += 1;
			string labelText = node.Name;
			int width = sheet.RowHeadersWidth;
			// The header widens to the label width plus 20 and is rounded. With a current width of
			// 100 and a label measuring 112.4, it becomes 132.
			width = (int)System.Math.Round(Math.Max(width, SheetGraphics.MeasureString(labelText, m_LabelFont).Width + 20));
			sheet.RowHeadersWidth = width;
			sheet.Rows[nRowID].HeaderCell.Value = labelText;
			sheet.Rows[nRowID].Tag = node;
			// A node that cannot be uploaded or downloaded gets a read-only cell in that column,
			// which MasterRow_UpdateAction also skips.
			sheet[UPLOAD_COLUMN_ID, nRowID].ReadOnly = !node.IsUploadable;
			sheet[DOWNLOAD_COLUMN_ID, nRowID].ReadOnly = !node.IsDownloadable;
			// A hidden row stays in the grid. MasterRow_UpdateAction skips it, but
			// MasterRow_SetRowState and MasterRow_SetLockState still count its node.
			sheet.Rows[nRowID].Visible = node.IsViewable;
			// This draws the row from the node's current Action and refreshes the master row after
			// each addition.
			JobSheet_SetRowState(sheet, nRowID);
		}

		protected void JobSheet_AddRows(DataGridView sheet, IJobTreeNodes nodes)
		{
			foreach (IJobTreeNode node in nodes)
			{
				JobSheet_AddRow(sheet, node);
			}
		}

		/// <summary>
		/// Must run after all rows are added, because the master cells' read-only state comes from
		/// the node rows.
		/// </summary>
		public void JobSheet_Complete(DataGridView sheet)
		{
			MasterRow_SetLockState(sheet);
		}

		/// <summary>
		/// Redraws every node row from its node's Action, then recomputes the master row. This is
		/// needed after a master-row change, because that change alters many nodes at once.
		/// </summary>
		protected void JobSheet_SetRowStates(DataGridView sheet)
		{

			IJobTreeNode localnode;
			DataGridViewRow localrow;
			CheckState uploadState = CheckState.Unchecked;
			CheckState downloadState = CheckState.Unchecked;

			foreach (DataGridViewRow localrow_loopVariable in sheet.Rows)
			{
				localrow = localrow_loopVariable;
				if (localrow.Index != MASTER_ROW_ID)
				{
					localnode = (IJobTreeNode)localrow.Tag;
					// Rows without a node in Tag keep whatever they show.
					if (localnode != null)
					{
						switch (localnode.Action)
						{
							// GET actions drive the upload column and SET actions drive the
							// download column; ALL maps to Checked and PARTIAL to Indeterminate.
							case JOBACTION.JOBACTION_GET_ALL:
								uploadState = CheckState.Checked;
								downloadState = CheckState.Unchecked;
								break;
							case JOBACTION.JOBACTION_GET_PARTIAL:
								uploadState = CheckState.Indeterminate;
								downloadState = CheckState.Unchecked;
								break;
							case JOBACTION.JOBACTION_GETANDSET_PARTIAL:
								uploadState = CheckState.Indeterminate;
								downloadState = CheckState.Indeterminate;
								break;
							case JOBACTION.JOBACTION_NONE:
								uploadState = CheckState.Unchecked;
								downloadState = CheckState.Unchecked;
								break;
							case JOBACTION.JOBACTION_SET_ALL:
								uploadState = CheckState.Unchecked;
								downloadState = CheckState.Checked;
								break;
							case JOBACTION.JOBACTION_SET_PARTIAL:
								uploadState = CheckState.Unchecked;
								downloadState = CheckState.Indeterminate;
								downloadState = CheckState.Indeterminate;
								break;
						}
						JobSheet_SetCellCheckState(sheet, localrow.Index, UPLOAD_COLUMN_ID, uploadState);
						JobSheet_SetCellCheckState(sheet, localrow.Index, DOWNLOAD_COLUMN_ID, downloadState);
					}
				}
			}
			MasterRow_SetRowState(sheet);
		}


		/// <summary>
		/// Same Action-to-check-state mapping as JobSheet_SetRowStates, applied to one row. It does
		/// nothing for the master row.
		/// </summary>
		protected void JobSheet_SetRowState(DataGridView sheet, int nRowID)
		{
			CheckState nUploadState = CheckState.Unchecked;
			CheckState nDownloadState = CheckState.Unchecked;

			if (nRowID != MASTER_ROW_ID)
			{
				switch (((IJobTreeNode)sheet.Rows[nRowID].Tag).Action)
				{
					case JOBACTION.JOBACTION_GET_ALL:
						nUploadState = CheckState.Checked;
						nDownloadState = CheckState.Unchecked;
						break;
					case JOBACTION.JOBACTION_GET_PARTIAL:
						nUploadState = CheckState.Indeterminate;
						nDownloadState = CheckState.Unchecked;
						break;
					case JOBACTION.JOBACTION_GETANDSET_PARTIAL:
						nUploadState = CheckState.Indeterminate;
						nDownloadState = CheckState.Indeterminate;
						break;
					case JOBACTION.JOBACTION_NONE:
						nUploadState = CheckState.Unchecked;
						nDownloadState = CheckState.Unchecked;
						break;
					case JOBACTION.JOBACTION_SET_ALL:
						nUploadState = CheckState.Unchecked;
						nDownloadState = CheckState.Checked;
						break;
					case JOBACTION.JOBACTION_SET_PARTIAL:
						nUploadState = CheckState.Unchecked;
						nDownloadState = CheckState.Indeterminate;
						break;
				}

				JobSheet_SetCellCheckState(sheet, nRowID, UPLOAD_COLUMN_ID, nUploadState);
				JobSheet_SetCellCheckState(sheet, nRowID, DOWNLOAD_COLUMN_ID, nDownloadState);
				MasterRow_SetRowState(sheet);
			}
		}

		/// <summary>
		/// Both Checked and Indeterminate store true; only the background colour tells a partial
		/// action from a full one.
		/// </summary>
		protected void JobSheet_SetCellCheckState(DataGridView sheet, int nRowID, int nColumnID, System.Windows.Forms.CheckState state)
		{
			switch (state)
			{
				case CheckState.Checked:
					sheet[nColumnID, nRowID].Value = true;
					sheet[nColumnID, nRowID].Style.BackColor = m_NormalActionBackColor;
					break;
				case CheckState.Indeterminate:
					sheet[nColumnID, nRowID].Value = true;
					sheet[nColumnID, nRowID].Style.BackColor = m_PartialActionBackColor;
					break;
				case CheckState.Unchecked:
					sheet[nColumnID, nRowID].Value = false;
					sheet[nColumnID, nRowID].Style.BackColor = m_NormalActionBackColor;
					break;
			}
		}

		/// <summary>
		/// A master cell is editable when at least one node row allows that direction. The loop
		/// stops once both directions are found. For example, if every node is uploadable but none
		/// is downloadable, the master download cell becomes read-only.
		/// </summary>
		protected void MasterRow_SetLockState(DataGridView sheet)
		{

			bool bEnableUploadCheck = false;
			bool bEnableDownloadCheck = false;

			for (int i = MASTER_ROW_ID + 1, loopTo = sheet.RowCount - 1; i <= loopTo; i++)
			{
				if (bEnableUploadCheck & bEnableDownloadCheck)
				{
					break;
				}
				IJobTreeNode node = (IJobTreeNode)sheet.Rows[i].Tag;
				if (node.IsDownloadable)
				{
					bEnableDownloadCheck = true;
				}
				if (node.IsUploadable)
				{
					bEnableUploadCheck = true;
				}
			}
			sheet[UPLOAD_COLUMN_ID, MASTER_ROW_ID].ReadOnly = !bEnableUploadCheck;
			sheet[DOWNLOAD_COLUMN_ID, MASTER_ROW_ID].ReadOnly = !bEnableDownloadCheck;
		}


		/// <summary>
		/// Each visible item whose cell is editable is updated in turn. Only the last such item
		/// passes true for bRaiseEvent, so a master-row change fires JobNodeChanged once, not once
		/// per item. For example, with items
		/// in rows 1 to 3, only row 3 raises the event.
		/// </summary>
		protected void MasterRow_UpdateAction(DataGridView sheet, int nColumnID, System.Windows.Forms.CheckState ckState)
		{

			int i;
			int nLastRowIndex = sheet.RowCount - 1;
			// Walking back from the bottom finds the last editable visible row. If there is none,
			// the index stops at the master row and the loop below never runs.
			while (nLastRowIndex > MASTER_ROW_ID && (sheet[nColumnID, nLastRowIndex].ReadOnly || !sheet.Rows[nLastRowIndex].Visible))
			{
				nLastRowIndex--;
			}

			for (i = MASTER_ROW_ID + 1; i <= nLastRowIndex; i++)
			{
				if (sheet[nColumnID, i].ReadOnly || !sheet.Rows[i].Visible)
				{
					continue;
				}
				// Each index here is above the master row, so Row_UpdateAction updates nodes and
				// does not call back into this method.
				Row_UpdateAction(sheet, i, nColumnID, ckState, i == nLastRowIndex);
			}
		}

		/// <summary>
		/// The master upload box is checked only when every row with a node is GET_ALL, and the
		/// download box only when every such row is SET_ALL. Any other action, or a mix of the two,
		/// leaves both unchecked and ends the scan. With GET_ALL and GET_ALL, upload is checked;
		/// with GET_ALL and SET_ALL, both are unchecked. The master row never shows Indeterminate.
		/// </summary>
		protected void MasterRow_SetRowState(DataGridView sheet)
		{


			int j = sheet.RowCount;
			IJobTreeNode rownode;
			int i;
			JOBACTION action = JOBACTION.JOBACTION_NONE;
			bool bGetFound = false;
			bool bSetFound = false;
			bool bOtherFound = false;
			CheckState GetState = CheckState.Unchecked;
			CheckState SetState = CheckState.Unchecked;

			for (i = MASTER_ROW_ID + 1; i <= j - 1; i++)
			{
				rownode = (IJobTreeNode)sheet.Rows[i].Tag;
				if (rownode != null)
				{
					action = rownode.Action;
					switch (action)
					{
						case JOBACTION.JOBACTION_GET_ALL:
							bGetFound = true;
							GetState = CheckState.Checked;
							SetState = CheckState.Unchecked;
							if (bSetFound)
							{
								bOtherFound = true;
							}
							break;
						case JOBACTION.JOBACTION_SET_ALL:
							bSetFound = true;
							GetState = CheckState.Unchecked;
							SetState = CheckState.Checked;
							if (bGetFound)
							{
								bOtherFound = true;
							}
							break;
						default:
							bOtherFound = true;
							break;
					}
					if (bOtherFound)
					{
						GetState = CheckState.Unchecked;
						SetState = CheckState.Unchecked;
						break;
					}
				}
			}
			JobSheet_SetCellCheckState(sheet, MASTER_ROW_ID, UPLOAD_COLUMN_ID, GetState);
			JobSheet_SetCellCheckState(sheet, MASTER_ROW_ID, DOWNLOAD_COLUMN_ID, SetState);
		}

		protected void OnRowActionChanged(DataGridView sheet, int nRowID, int nColumnID, System.Windows.Forms.CheckState ckState, bool bRaiseEvent)
		{
			// The node is updated first so that the full redraw reads the new Action.
			Row_UpdateAction(sheet, nRowID, nColumnID, ckState, bRaiseEvent);
			JobSheet_SetRowStates(sheet);
		}


		protected void Row_UpdateAction(DataGridView sheet, int nRowID, int nColumnID, System.Windows.Forms.CheckState ckState, bool bRaiseEvent)
		{

			// A click on the master row is applied to each eligible node row instead.
			if (nRowID == MASTER_ROW_ID)
			{
				MasterRow_UpdateAction(sheet, nColumnID, ckState);
				return;
			}
			IJobTreeNode rownode = (IJobTreeNode)sheet.Rows[nRowID].Tag;
			if (rownode != null)
			{
				// Checking a box replaces the whole action, so checking upload on a SET_ALL row
				// gives GET_ALL and clears download.
				if (ckState == CheckState.Checked)
				{
					if (nColumnID == UPLOAD_COLUMN_ID)
					{
						rownode.Action = JOBACTION.JOBACTION_GET_ALL;
					}
					else if (nColumnID == DOWNLOAD_COLUMN_ID)
					{
						rownode.Action = JOBACTION.JOBACTION_SET_ALL;
					}
				}
				else if (nColumnID == UPLOAD_COLUMN_ID)
				{
					// Unchecking upload keeps the download part of GETANDSET_PARTIAL as
					// SET_PARTIAL and leaves SET_PARTIAL alone. Any other action, SET_ALL
					// included, becomes NONE.
					if (rownode.Action == JOBACTION.JOBACTION_GETANDSET_PARTIAL)
					{
						rownode.Action = JOBACTION.JOBACTION_SET_PARTIAL;
					}
					else if (rownode.Action != JOBACTION.JOBACTION_SET_PARTIAL)
					{
						rownode.Action = JOBACTION.JOBACTION_NONE;
					}
				}
				else if (nColumnID == DOWNLOAD_COLUMN_ID)
				{
					// This mirrors the upload branch: GETANDSET_PARTIAL keeps its upload part as
					// GET_PARTIAL, GET_PARTIAL is kept, and anything else becomes NONE.
					if (rownode.Action == JOBACTION.JOBACTION_GETANDSET_PARTIAL)
					{
						rownode.Action = JOBACTION.JOBACTION_GET_PARTIAL;
					}
					else if (rownode.Action != JOBACTION.JOBACTION_GET_PARTIAL)
					{
						rownode.Action = JOBACTION.JOBACTION_NONE;
					}
				}
				if (bRaiseEvent)
				{
					// Reading the field once means a concurrent unsubscribe cannot clear it
					// between the null check and the call.
					JobNodeChanged_EventHandler evHandler = JobNodeChangedEvent;
					if (evHandler != null)
						evHandler(this, new CJobNodeChangedEventArgs(rownode));
				}
			}
		}

		public void CellClickedEventHandler(System.Object sender, DataGridViewCellEventArgs e)
		{
		}

		public void CurrentCellDirtyStateChangedEventHandler(System.Object sender, EventArgs e)
		{

			if (sender is DataGridView)
			{
				DataGridView sheet = (DataGridView)sender;
				// Under Mono a check box click raises no CurrentCellDirtyStateChanged: CellContentClick
				// comes here with the box's edit pending (on .NET it is committed by then).
				if (sheet.IsCurrentCellDirty || (sheet.CurrentCell as DataGridViewCheckBoxCell)?.EditingCellValueChanged == true)
				{
					// Committing first makes cell.Value hold the new box state before it is read.
					sheet.CommitEdit(DataGridViewDataErrorContexts.Commit);
					DataGridViewCell cell = sheet.CurrentCell;
					CheckState ckState = CheckState.Checked;
				    // Any cell that is not a check box is treated as Checked.
				    if ((cell is DataGridViewCheckBoxCell && !Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(cell.Value)))
					{
						ckState = CheckState.Unchecked;
					}

					// bRaiseEvent is true, so a node-row click raises JobNodeChanged once. A
					// master-row click raises it only for the last eligible row, through
					// MasterRow_UpdateAction.
					OnRowActionChanged(sheet, cell.RowIndex, cell.ColumnIndex, ckState, true);



				}
			}
		}

		public void CellValueChangedEventHandler(object sender, DataGridViewCellEventArgs e)
		{
		}
	}

	/// <summary>
	/// Carries the node whose Action was changed; Row_UpdateAction creates it when raising
	/// JobNodeChanged.
	/// </summary>
	public class CJobNodeChangedEventArgs : System.EventArgs
	{
		protected IJobTreeNode m_JobNode;

		public CJobNodeChangedEventArgs(IJobTreeNode node)
		{
			m_JobNode = node;
		}

		public IJobTreeNode JobNode
		{
			get { return m_JobNode; }
		}

	}

	/// <summary>
	/// Wraps an IJobTree for event handlers; the tree is fixed at construction and exposed
	/// read-only.
	/// </summary>
	public class CJobChangedEventArgs : System.EventArgs
	{
		protected IJobTree m_JobTree;
		public CJobChangedEventArgs(IJobTree tree)
		{
			m_JobTree = tree;
		}

		public IJobTree JobTree
		{
			get { return m_JobTree; }
		}

	}

}
