/*
 * Lays out and drives a two-column check-box DataGridView, where column 0 marks a job node for
 * upload and column 1 marks it for download. Row 0 is a master "All" row, and every later row
 * holds an IJobTreeNode in its Tag and shows that node's Action as check values and back colours.
 * JobSheet_Initialize must run first to create the columns and master row; rows are added next,
 * and JobSheet_Complete then sets which master cells are editable. Clicks reach
 * CurrentCellDirtyStateChangedEventHandler, which rewrites node actions through Row_UpdateAction,
 * redraws every row from those actions and raises JobNodeChanged for the host.
 */
using System;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MelraRio;

namespace JDOUI2
{
    public class JDOSheetManager
    {
        #region - Member data -
        //--------------------------------------------------
        //              Member Variables
        //--------------------------------------------------
        protected Graphics m_SheetGraphics = null;
        /// <summary>
        /// Font used only to measure row labels when sizing the row header.
        /// </summary>
        protected Font m_LabelFont = new Font("Tahoma", 10);

        //--Colors
        protected Color m_HeaderColor;
        protected Color m_LockedForeColor;
        protected Color m_NormalActionBackColor;
        /// <summary>
        /// Back colour that marks a partial (indeterminate) action; the cell value itself is just
        /// true.
        /// </summary>
        protected Color m_PartialActionBackColor;

        //--Columns & rows
        public const int UPLOAD_COLUMN_ID = 0;
        /// <summary>
        /// Column and row indices shared by every method; item rows start at
        /// FIRST_JOBDETAIL_ROW_ID, directly after the master row.
        /// </summary>
        public const int DOWNLOAD_COLUMN_ID = 1;

        public const int MASTER_ROW_ID = 0;
        public const int FIRST_JOBDETAIL_ROW_ID = 1;
        /// <summary>
        /// Extra pixels added to each column's preferred width.
        /// </summary>
        protected const int COLUMNPADDING = 20;
        
        //--False / true flags
        protected const bool FP_CHECKED = true;
        /// <summary>
        /// Cell values written for checked and unchecked; the grid stores plain booleans, so
        /// Indeterminate has no value of its own.
        /// </summary>
        protected const bool FP_UNCHECKED = false;
        #endregion

        //--------------------------------------------------
        //                      Methods
        //--------------------------------------------------
        #region - Constructors -
        //==================================================
        //              Constructors
        //==================================================
        public JDOSheetManager()
        {
            m_HeaderColor = Color.AntiqueWhite;
            m_LockedForeColor = Color.LightGray;
            m_NormalActionBackColor = SystemColors.Window ;
            m_PartialActionBackColor = Color.LightGray;

        }
        #endregion

        #region - Destructor -
        //==================================================
        //                  Destructor
        //==================================================
        protected void Dispose(bool disposing)
        {
            // Releases the cached measuring Graphics through the SheetGraphics setter, which
            // disposes it.
            if (disposing)
            {
                SheetGraphics = null;
            }
        }
        #endregion

        #region - Properties -
        //==================================================
        //                  Properties
        //==================================================
        //==================================================
        //              SheetGraphics
        //==================================================
        Graphics SheetGraphics
        {
            get
            {
                // Lazily builds a Graphics from a throwaway Button, used only for MeasureString;
                // it stays cached until null is assigned.
                if ((m_SheetGraphics == null))
                {
                    Button b = null;
                    b = new Button();
                    m_SheetGraphics = b.CreateGraphics();
                }
                return this.m_SheetGraphics;
            }
            set
            {
                // Assigning null disposes the current Graphics, so callers release it with
                // SheetGraphics = null and the next read creates a fresh one. Assigning a non-null
                // value replaces the old one without disposing it.
                if ((value == null) && (m_SheetGraphics != null))
                {
                    m_SheetGraphics.Dispose();
                }
                m_SheetGraphics = value;
            }

        }
        #endregion

        #region - Methods -
        //==================================================
        //                  Methods
        //==================================================

        //==================================================
        //                  Events 
        //==================================================
        internal event JobNodeChanged_EventHandler JobNodeChanged;

        //==================================================
        //              Sheet functions
        //==================================================
        public void JobSheet_Initialize(DataGridView sheet)
        {
            // Prepares the grid for one load: users can't add, delete or reorder, and rows
            // auto-size to their content.
            sheet.BackgroundColor = Color.AntiqueWhite;
            sheet.Rows.Clear();
            sheet.AllowUserToAddRows = false;
            sheet.AllowUserToDeleteRows = false;
            sheet.AllowUserToOrderColumns = false;
            sheet.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;

            sheet.RowHeadersVisible = true;




            // Two Columns 
            if (sheet.Columns.Count != 2)
            {
                // Columns are rebuilt only when the count isn't already two, so repeated
                // initialises keep the existing column objects.
                sheet.Columns.Clear();
                sheet.Columns.Add(new DataGridViewCaptionCheckBoxColumn(false, "Upload"));
                sheet.Columns.Add(new DataGridViewCaptionCheckBoxColumn(false, "Download"));
            }
            
            sheet.RowHeadersDefaultCellStyle.ForeColor = Color.Black;
            sheet.RowHeadersDefaultCellStyle.BackColor = this.m_HeaderColor;
            sheet.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            sheet.RowHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;

            sheet.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;  

            //--Upload & Download Columns
            sheet.Columns[UPLOAD_COLUMN_ID].HeaderText = "Upload";
            sheet.Columns[UPLOAD_COLUMN_ID].CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // Width is the column's AllCells preferred width plus COLUMNPADDING, taken before any
            // item rows exist.
            sheet.Columns[UPLOAD_COLUMN_ID].Width = sheet.Columns[UPLOAD_COLUMN_ID].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false) + COLUMNPADDING;

            sheet.Columns[DOWNLOAD_COLUMN_ID].HeaderText = "Download";
            sheet.Columns[DOWNLOAD_COLUMN_ID].CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            sheet.Columns[DOWNLOAD_COLUMN_ID].Width = sheet.Columns[DOWNLOAD_COLUMN_ID].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false) + COLUMNPADDING;

            // Add the Master Control Row
            sheet.RowCount = 1;

            // Setting RowCount to 1 after the clear creates exactly one row, the master row at
            // MASTER_ROW_ID; item rows are appended after it.
            String strHeaderCaption = "All";
            sheet.Rows[MASTER_ROW_ID].HeaderCell.Value = strHeaderCaption;
            // Baseline header width; JobSheet_AddRow only widens it from here.
            sheet.RowHeadersWidth = 100;


            // Runs after the master row exists, so its cells count toward the preferred widths.
            JobSheet_ReSizeColumns(sheet);

            //--Cleanup
            SheetGraphics = null;
        }
        protected void JobSheet_ReSizeColumns(DataGridView sheet)
        {
            int nIndex = 0;
            int nWidth = 0;

            for (nIndex = 0; nIndex <= (sheet.Columns.Count  - 1); nIndex++)
            {
                // Only ever grows a column. For example, a column at 80 px whose content prefers
                // 50 px stays at 80 (50+20 = 70 is smaller), while one at 60 px with the same
                // content becomes 70.
                nWidth = sheet.Columns[nIndex].Width;

                // Restore to the earlier width.
                // Column headers are not being autosized!
                nWidth = Math.Max(nWidth, sheet.Columns[nIndex].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false) + COLUMNPADDING);
                sheet.Columns[nIndex].Width = nWidth;
            }
        }

        // ==================================================
        //  Add rows to a sheet
        // ==================================================
        public void JobSheet_AddObjects(System.Windows.Forms.DataGridView  sheet, CJobTreeNodes nodes, bool  bExpand)
        {
            // Each node goes through JobSheet_AddObject with the same bExpand, so expansion is
            // decided per node.
            foreach(IJobTreeNode jNode in nodes)
            {
                 JobSheet_AddObject(sheet, jNode, bExpand);
            }
            
            // Cleanup
            SheetGraphics = null;
        }
        public void JobSheet_AddObject(System.Windows.Forms.DataGridView sheet, IJobTreeNode node, bool bExpand )
        {

            // When expanding a node with children, only its direct children get rows and the node
            // itself gets none. JobSheet_AddRows doesn't recurse, so grandchildren are not added.
            if ((node.Nodes.Count > 0) & (bExpand == true))
            {
                JobSheet_AddRows(sheet, node.Nodes);
            }
            else
            {
                JobSheet_AddRow(sheet, node);
            }

            // Cleanup
            SheetGraphics = null;
        }

        //==================================================
        //              Add a row to the sheet
        //==================================================
        protected void JobSheet_AddRow(DataGridView sheet, IJobTreeNode  node )
        {
            // The new row's index equals the old count, so rows are appended after the master row
            // and earlier items.
            int  nRowID = sheet.RowCount;
            sheet.RowCount += 1;

            string strLabel = node.Name;
            
            int lItemWidth = sheet.RowHeadersWidth;
            // The header widens to the label's measured width plus 20 px and never gets narrower.
            // For example, a 100 px header and a label measuring 137.6 px give 157.6, which
            // Convert.ToInt32 rounds to 158.
            lItemWidth = Convert.ToInt32(Math.Max(lItemWidth, SheetGraphics.MeasureString(strLabel, m_LabelFont).Width + 20));
            sheet.RowHeadersWidth = lItemWidth;
            
            
            sheet.Rows[nRowID].HeaderCell.Value = strLabel;
            // The node is kept in the row Tag; every other method reads it back from here by
            // casting.
            sheet.Rows[nRowID].Tag = node;

            // Cells for an action the node can't take are read-only, and MasterRow_UpdateAction
            // uses that same flag to skip rows.
            sheet[UPLOAD_COLUMN_ID, nRowID].ReadOnly = !node.IsUploadable;
            sheet[DOWNLOAD_COLUMN_ID, nRowID].ReadOnly = !node.IsDownloadable;
            // Hidden rows still exist and still count in MasterRow_SetRowState and
            // MasterRow_SetLockState; only MasterRow_UpdateAction skips them.
            sheet.Rows[nRowID].Visible =  node.IsViewable;

            // set its window states 
            JobSheet_SetRowState(sheet, nRowID);
        }
        //--------------------------------------------------
        // group of rows
        //--------------------------------------------------
        protected void JobSheet_AddRows(DataGridView sheet, CJobTreeNodes nodes)
        {
            foreach (IJobTreeNode node in nodes)
            {
                JobSheet_AddRow(sheet, node );
            }


        }

        //==================================================
        //                  Completion of Load
        //==================================================
        public void JobSheet_Complete(DataGridView sheet)
        {
            // Completion only fixes the master row's editability; check states were already set as
            // each row was added.
            MasterRow_SetLockState(sheet);


        }

        //==================================================
        //                   Locking  
        //==================================================
        //--------------------------------------------------
        //  Set all the row states
        //--------------------------------------------------
        protected void JobSheet_SetRowStates(System.Windows.Forms.DataGridView sheet)
        {
            IJobTreeNode node = null;
            CheckState ckUpload = CheckState.Unchecked;
            CheckState ckDownload = System.Windows.Forms.CheckState.Unchecked;
            // Redraws every item row from its node's Action, with the upload column showing the
            // get side and the download column the set side. For example, GET_PARTIAL gives upload
            // indeterminate and download unchecked, and GETANDSET_PARTIAL makes both
            // indeterminate. Rows whose Tag is null are left untouched.
            foreach(DataGridViewRow aRow in sheet.Rows)
            {
                // Skip the Master row
                if (aRow.Index != MASTER_ROW_ID)
                {
                    node = (IJobTreeNode)aRow.Tag;
                    if (null != node)
                    {
                        switch (node.Action)
                        {
                            case JOBACTION.JOBACTION_GET_ALL:
                                // Document, 
                                ckUpload = CheckState .Checked;
                                ckDownload = System.Windows.Forms.CheckState.Unchecked;
                                break;
                            case  JOBACTION.JOBACTION_GET_PARTIAL:
                                // Only some pick-list items
                                // Only some data
                                ckUpload = CheckState.Indeterminate;
                                ckDownload = System.Windows.Forms.CheckState.Unchecked;
                                break;
                            case  JOBACTION.JOBACTION_GETANDSET_PARTIAL:
                                // Only some pick-list items
                                // Only some data
                                ckUpload = CheckState.Indeterminate;
                                ckDownload = System.Windows.Forms.CheckState.Indeterminate;
                                break;
                            case JOBACTION.JOBACTION_NONE:
                                ckUpload = CheckState.Unchecked;
                                ckDownload = System.Windows.Forms.CheckState.Unchecked;
                                break;
                            case JOBACTION.JOBACTION_SET_ALL:
                                // whole document
                                ckUpload = System.Windows.Forms.CheckState.Unchecked;
                                ckDownload = CheckState.Checked;
                                break;
                            case JOBACTION.JOBACTION_SET_PARTIAL:
                                ckUpload = System.Windows.Forms.CheckState.Unchecked;
                                ckDownload = CheckState.Indeterminate;
                                break;
                        }
                        JobSheet_SetCellCheckState(sheet, aRow.Index, UPLOAD_COLUMN_ID, ckUpload);
                        JobSheet_SetCellCheckState(sheet, aRow.Index, DOWNLOAD_COLUMN_ID, ckDownload);
                    }
                }
            
            }
            // Make sure the MasterRow is up-to-date
            MasterRow_SetRowState(sheet);
        }
        //--------------------------------------------------
        // Set a row state
        //--------------------------------------------------
        protected void JobSheet_SetRowState(DataGridView sheet, int nRowID)
        {
            CheckState ckUpload = CheckState.Unchecked;
            CheckState ckDownload = CheckState.Unchecked;

            // Skip the Master row
            if (nRowID != MASTER_ROW_ID)
            {
                // Same mapping as JobSheet_SetRowStates, for one row, but the Tag is cast without
                // a null check, so the row must already hold a node. A master-row index skips
                // everything, including the master refresh.
                switch (((IJobTreeNode)sheet.Rows[nRowID].Tag).Action)
                {
                    case  JOBACTION.JOBACTION_GET_ALL:
                        // Document, 
                        ckUpload = CheckState.Checked;
                        ckDownload = CheckState.Unchecked;
                        break;
                    case JOBACTION.JOBACTION_GET_PARTIAL:
                        // Only some pick-list items
                        // Only some data
                        ckUpload = CheckState.Indeterminate;
                        ckDownload = CheckState.Unchecked;
                        break;
                    case    JOBACTION.JOBACTION_GETANDSET_PARTIAL:
                        // Only some pick-list items
                        // Only some data
                        ckUpload = CheckState.Indeterminate;
                        ckDownload = CheckState.Indeterminate;
                        break;
                    case JOBACTION.JOBACTION_NONE:
                        ckUpload = CheckState.Unchecked;
                        ckDownload = CheckState.Unchecked;
                        break;
                    case JOBACTION.JOBACTION_SET_ALL:
                        // whole document
                        ckUpload = CheckState.Unchecked;
                        ckDownload = CheckState.Checked;
                        break;
                    case JOBACTION.JOBACTION_SET_PARTIAL:
                        // Only some pick-list items
                        // Only some data
                        ckUpload = CheckState.Unchecked;
                        ckDownload = CheckState.Indeterminate;
                        break;

                }
                JobSheet_SetCellCheckState(sheet, nRowID, UPLOAD_COLUMN_ID, ckUpload);
                JobSheet_SetCellCheckState(sheet, nRowID, DOWNLOAD_COLUMN_ID, ckDownload);


                // Make sure the MasterRow is up-to-date
                MasterRow_SetRowState(sheet);
            }


        }

        protected void  JobSheet_SetCellCheckState(DataGridView sheet, int nRowID, int nColumnID, CheckState state)
        {
            // Checked and Indeterminate both store true; only the back colour (window versus light
            // gray) marks a partial action, so reading the value back can't tell the two apart.
            switch (state)
            {
                case  CheckState.Checked:
                    sheet[nColumnID, nRowID].Value = FP_CHECKED;
                    sheet[nColumnID, nRowID].Style.BackColor = m_NormalActionBackColor;
                    break;
                case  CheckState.Indeterminate:
                    sheet[nColumnID, nRowID].Value = FP_CHECKED;
                    sheet[nColumnID, nRowID].Style.BackColor = m_PartialActionBackColor;                    
                    break;
                case  CheckState.Unchecked:
                    sheet[nColumnID, nRowID].Value = FP_UNCHECKED;
                    sheet[nColumnID, nRowID].Style.BackColor = m_NormalActionBackColor;
                    break;

            }


        }
        protected void MasterRow_SetLockState(System.Windows.Forms.DataGridView sheet)
        {
            // A master cell is editable if at least one item row allows that action, and the scan
            // stops once both actions are found. With no item rows, both master cells become
            // read-only. Each scanned row's Tag must hold a node.
            bool bUploadable = false;
            bool bDownloadable = false;

            // Determine the states for all the other rows
            for (int nIndex = 1; nIndex <= (sheet.RowCount - 1) ; nIndex++)
            {
                if (bUploadable & bDownloadable)
                {
                    break;
                }
                else
                {
                    IJobTreeNode jobNode = (IJobTreeNode)(sheet.Rows[nIndex].Tag);
                    if (jobNode.IsDownloadable)
                    {
                        bDownloadable = true;
                    }
                    if (jobNode.IsUploadable )
                    {
                        bUploadable = true;
                    }

                }
               
                
            }
            sheet[UPLOAD_COLUMN_ID, MASTER_ROW_ID].ReadOnly = !bUploadable ;
            sheet[DOWNLOAD_COLUMN_ID, MASTER_ROW_ID].ReadOnly  = ! bDownloadable;
        }
        /// <summary>
        /// Applies the master row's click to every visible item row whose cell is editable. Only
        /// the last such row raises JobNodeChanged, so the host gets one notification per master click.
        /// </summary>
        protected void MasterRow_UpdateAction(System.Windows.Forms.DataGridView sheet, int nColumnID, CheckState ckState)
        {
            int nRows = sheet.RowCount;
            int nIndex = 0;
            int nLastIndex = nRows  - 1;
            // Walks back from the last row to the last eligible one. For example, with rows 1–4
            // where row 4 is read-only, nLastIndex becomes 3, rows 1–3 change, and only row 3's
            // update raises the event. If no row qualifies, the walk stops at the master row and
            // the loop below never runs.
            while (nLastIndex > MASTER_ROW_ID && (sheet[nColumnID, nLastIndex].ReadOnly || !sheet.Rows[nLastIndex].Visible))
            {
                nLastIndex--;
            }
            for (nIndex = 1;nIndex <= nLastIndex;  nIndex++)
            {
                if (sheet[nColumnID, nIndex].ReadOnly || !sheet.Rows[nIndex].Visible)
                {
                    continue;
                }
                // Indexes start at 1, so Row_UpdateAction never recurses back into this method.
                Row_UpdateAction(sheet, nIndex, nColumnID, ckState, nIndex == nLastIndex);
            }
        }

        protected void MasterRow_SetRowState(DataGridView sheet)
        {
            // Look at the states of the other rows.
            // If they all agree, set the MasterRow states accordingly

            // if any of the other rows is indeterminate
            // or the rows don't agree,
            // set the state of the master row to indeterminate.
            IJobTreeNode node = null;

            int nRows = sheet.RowCount;
            int nIndex =  0;
            JOBACTION nAction = JOBACTION.JOBACTION_NONE;
            bool bFound_Get_All = false;
            bool bFound_Set_All = false;
            bool bSetUnk = false;
            CheckState ckUpload = CheckState.Unchecked;
            CheckState ckDownload = CheckState.Unchecked;
            // Master upload shows checked only when every tagged item row is GET_ALL, and download
            // only when every one is SET_ALL; any other action, or a mix of the two, sets both
            // unchecked and ends the scan. For example, GET_ALL, GET_ALL gives upload checked,
            // while GET_ALL then SET_ALL hits the mix at row 2 and leaves both unchecked. With no
            // tagged rows, both stay unchecked.
            for (nIndex = 1; nIndex <= (nRows - 1) ; nIndex++)
            {
                node = (IJobTreeNode)sheet.Rows[nIndex].Tag;
                if (node != null)
                {
                    nAction = node.Action;
                    switch (nAction)
                    {
                        case JOBACTION.JOBACTION_GET_ALL:
                            bFound_Get_All = true;
                            ckUpload = CheckState.Checked;
                            ckDownload = CheckState.Unchecked;
                            if (bFound_Set_All == true)
                            {
                                bSetUnk = true;
                            }
                            break;
                        case JOBACTION.JOBACTION_SET_ALL:
                            bFound_Set_All = true;
                            ckUpload = CheckState.Unchecked ;
                            ckDownload = CheckState.Checked;
                            if (bFound_Get_All == true)
                            {
                                bSetUnk = true;
                            }
                            break;
                        default:
                            bSetUnk = true;
                            break;
                    }
                    if (bSetUnk)
                    {
                        ckUpload = CheckState.Unchecked;
                        ckDownload= CheckState.Unchecked;
                        break;
                    }
                }

            }
            // Set the Master states
            JobSheet_SetCellCheckState(sheet, MASTER_ROW_ID, UPLOAD_COLUMN_ID, ckUpload);
            JobSheet_SetCellCheckState(sheet, MASTER_ROW_ID, DOWNLOAD_COLUMN_ID, ckDownload);
        }
        #endregion

        //--------------------------------------------------
        // eventhandlers 
        //--------------------------------------------------
        protected void OnRowActionChanged(System.Windows.Forms.DataGridView sheet, int nRowID, int nColumnID, CheckState ckState, bool bRaiseEvent)
        {
            Row_UpdateAction(sheet, nRowID, nColumnID, ckState, bRaiseEvent);
            // After the action changes, every row is redrawn, because a master click may have
            // changed many nodes; that redraw also refreshes the master row.
            JobSheet_SetRowStates(sheet);
        }

        protected void Row_UpdateAction(DataGridView sheet, int nRowID,  int nColumnID, CheckState ckState, bool bRaiseEvent)
        {
            // A master-row click is fanned out to the item rows; on that path bRaiseEvent is not
            // used, because MasterRow_UpdateAction decides which row raises the event.
            if (nRowID == MASTER_ROW_ID )
            {
                MasterRow_UpdateAction(sheet, nColumnID, ckState);
                return;
            }
            IJobTreeNode node = null;
            node = (IJobTreeNode)sheet.Rows[nRowID].Tag;
            if (node == null)
            {
                return;
            }
            // Checking a box sets the full action for that side and replaces whatever the other
            // side held; for example, checking upload on a SET_PARTIAL node makes it GET_ALL.
            if (ckState == CheckState.Checked)
            {
                if ((nColumnID == UPLOAD_COLUMN_ID))
                {
                    node.Action = JOBACTION.JOBACTION_GET_ALL;
                }
                else if ((nColumnID == DOWNLOAD_COLUMN_ID))
                {
                    node.Action = JOBACTION.JOBACTION_SET_ALL;
                }
            }
            else
            {
                // Unchecking upload drops only the get side: GETANDSET_PARTIAL becomes
                // SET_PARTIAL, SET_PARTIAL is kept, and any other action becomes NONE. Unchecking
                // download mirrors this on the set side.
                if ((nColumnID == UPLOAD_COLUMN_ID))
                {
                    if (node.Action == JOBACTION.JOBACTION_GETANDSET_PARTIAL)
                    {
                        node.Action = JOBACTION.JOBACTION_SET_PARTIAL;
                    }
                    else if (node.Action != JOBACTION.JOBACTION_SET_PARTIAL)
                    {
                        node.Action = JOBACTION.JOBACTION_NONE;
                    }
                }
                else if ((nColumnID == DOWNLOAD_COLUMN_ID))
                {
                    if (node.Action == JOBACTION.JOBACTION_GETANDSET_PARTIAL)
                    {
                        node.Action = JOBACTION.JOBACTION_GET_PARTIAL;
                    }
                    else if (node.Action != JOBACTION.JOBACTION_GET_PARTIAL)
                    {
                        node.Action = JOBACTION.JOBACTION_NONE;
                    }

                }
            }

            if ((bRaiseEvent))
            {
                if (JobNodeChanged != null)
                {
                    // The sender is this sheet manager; the spread manager's relay forwards it
                    // unchanged.
                    JobNodeChanged(this, new CJobNodeChangedEventArgs(node ));
                }
            }
            
            

        }

        //--------------------------------------------------
        //                      Events 
        //--------------------------------------------------
        public void CellClickedEventHandler(Object sender, DataGridViewCellEventArgs e)
        {

        }
        public void CurrentCellDirtyStateChangedEventHandler(System.Object sender, System.EventArgs e)
        {
            DataGridView dg = null;
            // Exact type comparison: a sender whose type derives from DataGridView also returns
            // here.
            if (sender.GetType() !=  typeof(DataGridView))
            {
                return;
            }
            dg = (DataGridView)sender;
            // Under Mono a check box click raises no CurrentCellDirtyStateChanged: CellContentClick
            // comes here with the box's edit pending (on .NET it is committed by then).
            if (dg.IsCurrentCellDirty == true || (dg.CurrentCell as DataGridViewCheckBoxCell)?.EditingCellValueChanged == true)
            {
    			// This fires the cell value changed handler below
			    dg.CommitEdit(DataGridViewDataErrorContexts.Commit);

                // Not sure why the Click handlers for this virtual grid aren't being called, so...
			    DataGridViewCell cell = null;
                // After the commit, the cell's Value is the new box state, and a non-check-box
                // cell always counts as Checked. A partial cell displays true, so clicking it
                // yields false; for example, a GET_PARTIAL row's upload box goes to Unchecked and
                // the node to NONE.
                cell = dg.CurrentCell;
			    CheckState ck = CheckState.Checked;
                if (cell is DataGridViewCheckBoxCell  && Convert.ToBoolean(cell.Value) == false)
			    {
				    ck = CheckState.Unchecked;
			    }
                // Always passes true for bRaiseEvent, so an item-row click raises JobNodeChanged
                // once for that row.
                OnRowActionChanged(dg, cell.RowIndex, cell.ColumnIndex, ck, true);
            }

        }
        public void CellValueChangedEventHandler(object sender, DataGridViewCellEventArgs e)
        {
            if (sender.GetType() !=  typeof(DataGridView))
            {
                return;
            }

            // Header cells report index -1 and return here.
            if (e.ColumnIndex < 0 | e.RowIndex < 0)
            {
                return;
            }

        }
    }

    // <Plumbing> 
    //  These methods provide access to some custom classes used with EventHandlers to raise events
    public class CJobNodeChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// The node whose Action was changed, as passed by Row_UpdateAction.
        /// </summary>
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
    public class CJobChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Job tree carried by these event args; set once in the constructor.
        /// </summary>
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


    // </Plumbing> 
}
