/*
 * Binds a DataGridView to a JDOSheetManager, which builds the two check-box columns and one row
 * per job node. JobSpread_Initialize clears the grid and lets the sheet manager lay it out. It
 * then subscribes the grid's events to the sheet manager and to this class's resize and help
 * handlers. JobSpread_AddObject adds rows and re-spreads column widths, and JobSpread_Complete
 * settles the master row once loading ends. Help requests, and node changes from a sheet manager
 * created by the SheetManager getter, are re-raised from this object, so a host subscribes only
 * here.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JDOUI2
{
    public class JDOSpreadManager
    {
        #region - Member Data -
        //==================================================
        //              Member Variables
        //==================================================
        protected Font m_LabelFont = new Font("Tahoma", 10);
        /// <summary>
        /// Shared by every spread this object initialises; null until it is set by the constructor
        /// or first read through SheetManager.
        /// </summary>
        protected JDOSheetManager m_SheetManager = null;
        #endregion

        //==================================================
        //                  Methods
        //==================================================
        #region - constructor -
        //==================================================
        //                  Constructors
        //==================================================
        public JDOSpreadManager()
        {
        }
        /// <summary>
        /// Uses the given manager as is; the JobNodeChanged relay is attached only when the
        /// SheetManager getter creates the manager, not to one passed here.
        /// </summary>
        public JDOSpreadManager(JDOSheetManager jobSheet)
        {
            m_SheetManager = jobSheet;
        }
        #endregion

        #region - Properties -
        //==================================================
        //                  Properties
        //==================================================
        //==================================================
        //              SheetManager
        //==================================================
        protected JDOSheetManager SheetManager
        {
            get
            {
                // Lazy creation: the relay to JobNodeChanged is subscribed once, at the moment
                // this getter builds the manager.
                if ((m_SheetManager == null))
                {
                    m_SheetManager = new JDOSheetManager();
                    m_SheetManager.JobNodeChanged += JobNodeChangedEventHandler ;
                }
                return this.m_SheetManager;
            }
        }
        #endregion

        #region - Events -
        //==================================================
        //                  Events 
        //==================================================
        internal event JobNodeChanged_EventHandler JobNodeChanged;
        /// <summary>
        /// Raised by OnHelpRequestedEvent with this object as sender.
        /// </summary>
        public event JDOHelpRequestedOnSpread HelpRequestedEvent;

        public delegate void JDOHelpRequestedOnSpread(Object sender, HelpDataSend HelpDataSend);
        //'---------------------------------------
        public class HelpDataSend : System.EventArgs
        {
            /// <summary>
            /// The sheet manager and help id handed to help subscribers; both are set once in the
            /// constructor and only read afterwards.
            /// </summary>
            protected JDOSheetManager m_JobSheet;
            protected object m_HelpID;

            public HelpDataSend(JDOSheetManager jobSheet, object HelpID)
            {
                m_JobSheet = jobSheet;
                m_HelpID = HelpID;
            }
            public JDOSheetManager JobSheet
            {
                get { return m_JobSheet; }
            }
            public object HelpID
            {
                get { return m_HelpID; }
            }
        }
        /// <summary>
        /// Lets a child's HelpRequestedEvent be chained to this one: the payload is unpacked and
        /// re-raised, so subscribers here see this object as sender.
        /// </summary>
        public void Child_HelpRequestedEventHander(object sender,  HelpDataSend ive)
        {
            OnHelpRequestedEvent( ive.JobSheet, ive.HelpID);
        }
        public void OnHelpRequestedEvent(JDOSheetManager gridObject, object HelpID)
        {

            HelpDataSend hive = new HelpDataSend(gridObject , HelpID);

            // With no subscribers the event is null, so the args are built and dropped without
            // error.
            if ((HelpRequestedEvent != null))
            {
                HelpRequestedEvent(this, hive);
            }
        }
        #endregion

        #region - Methods -
        //==================================================
        //              Spread Methods
        //==================================================
        protected void JobSpread_Initialize(DataGridView spread)
        {
            spread.Rows.Clear();

            // Create the columns and row state definitions
            SheetManager.JobSheet_Initialize(spread);

            // Unhook first so a repeated initialise does not attach the handlers twice.
            RemoveAllHandles(spread);

            // hook the column resizing -- it's done this way to hook to the code
            spread.Resize += fpDelegate_Resize;

            spread.CellClick += SheetManager.CellClickedEventHandler;

            spread.CurrentCellDirtyStateChanged += SheetManager.CurrentCellDirtyStateChangedEventHandler;
            spread.CellValueChanged += SheetManager.CellValueChangedEventHandler;
            // CellContentClick goes to the same dirty-state handler as
            // CurrentCellDirtyStateChanged, so a check-box click is processed even on a runtime
            // that raises only one of the two events.
            spread.CellContentClick += SheetManager.CurrentCellDirtyStateChangedEventHandler;


            spread.HelpRequested += fpDelegate_HelpRequested;
            // Single-cell selection keeps CurrentCell on the one box the user touched, which the
            // dirty-state and help handlers read.
            spread.SelectionMode = DataGridViewSelectionMode.CellSelect;
            spread.MultiSelect = false ;

        }

        /// <summary>
        /// Adds the node as a single row without expanding its children.
        /// </summary>
        public void JobSpread_AddObject(DataGridView spread, IJobTreeNode node)
        {
            JobSpread_AddObject(spread, node, false);
        }
        /// <summary>
        /// Column widths are re-spread after every add by calling the resize handler directly with
        /// the grid as sender, because that handler casts sender to DataGridView.
        /// </summary>
        public void JobSpread_AddObject(DataGridView spread, IJobTreeNode node, Boolean bExpand)
        {
            // Add the row
            SheetManager.JobSheet_AddObject(spread, node, bExpand);

            // RESIZE the columns 
            fpDelegate_Resize(spread, new System.EventArgs());
        }
        /// <summary>
        /// Clearing is a full re-initialise: the columns are checked, the master row is recreated,
        /// and handlers are unhooked and rehooked.
        /// </summary>
        public void JobSpread_Clear(DataGridView  spread)
        {
            JobSpread_Initialize(spread);
        }
        /// <summary>
        /// Call after all rows are added: the master row's read-only state comes from scanning
        /// every item row.
        /// </summary>
        public void JobSpread_Complete(DataGridView  spread)
        {
            SheetManager.JobSheet_Complete(spread);

        }
        /// <summary>
        /// Re-raises the sheet manager's notification unchanged, keeping the original sender.
        /// </summary>
        public void JobNodeChangedEventHandler(Object sender, CJobNodeChangedEventArgs e)
        {
            if (JobNodeChanged != null)
            {
                JobNodeChanged(sender, e);
            }

        }
        /// <summary>
        /// Removing a delegate that was never added has no effect, so this can run before any
        /// handler was attached.
        /// </summary>
        public void RemoveAllHandles(DataGridView spread)
        {
            spread.Resize -=  fpDelegate_Resize;
            spread.CellClick -=  SheetManager.CellClickedEventHandler;
            spread.CurrentCellDirtyStateChanged -= SheetManager.CurrentCellDirtyStateChangedEventHandler;
            spread.CellValueChanged -= SheetManager.CellValueChangedEventHandler;
            spread.CellContentClick -= SheetManager.CurrentCellDirtyStateChangedEventHandler;
            spread.HelpRequested -= fpDelegate_HelpRequested;

        }
        #endregion

        //--------------------------------------------------
        //                  Event Handlers
        //--------------------------------------------------
        #region - Event Handlers -
        protected void fpDelegate_TextTipFetch(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            DataGridView dgv = null;
            IJobTreeNode jobNode = null;

            // A cell whose Tag is null gets an empty tip, and a tagged cell shows its node's
            // Description. A NullReferenceException while reading the cell or node is swallowed
            // and the tip is left empty.
            dgv = (DataGridView)sender;
            string strTip = "";
            try
            {
                e.ToolTipText = "";

                //this would work if the grid held a ToolTip all
                // but it holds special JDO types
                if (dgv[e.ColumnIndex, e.RowIndex].Tag != null)
                {
                    jobNode = (IJobTreeNode)dgv[e.ColumnIndex, e.RowIndex].Tag;
                    e.ToolTipText = jobNode.Description;
                }

            }
            catch (System.NullReferenceException)
            {
                // ignore the error, but make sure that theere is no tip
                e.ToolTipText = strTip;
            }
        }

        /// <summary>
        /// Splits the client width evenly across all columns. For example, a 500 px grid with 2 px
        /// 3D borders, a 100 px row header and a 17 px scroll bar leaves 500-4-100-17 = 379. Each
        /// of 2 columns then gets 379/2 = 189 by integer division, minus 1 = 188, and no column
        /// goes below 20 px.
        /// </summary>
        protected void fpDelegate_Resize(object sender, System.EventArgs e)
        {
            DataGridView dgv = null;
            dgv = (DataGridView)sender;
            int nIndex = 0;
            int nColumns = 0;
            int lColumns = 0;
            int lColumnWidth = 0;
            int nZMinWidth = 20; //   'Hardcoded accordingly to what was used in FarPoint

            lColumns = dgv.Width;
            nColumns = dgv.Columns.Count;

            // subtract off the borders
            lColumns -= (System.Windows.Forms.SystemInformation.Border3DSize.Width * 2);

            // subtract off the row header width
            if (dgv.RowHeadersVisible & dgv.RowHeadersWidth > 250) dgv.RowHeadersWidth = 250;

            // The row header has just been capped at 250 px, so a long label can't squeeze the
            // columns beyond that; the capped width is what gets subtracted.
            if (dgv.RowHeadersVisible)
            {
                lColumns -= dgv.RowHeadersWidth;
            }
            // subtract off any potential scroll bars
            lColumns -= System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;

            // Checked before dividing, so a grid with no columns returns instead of dividing by
            // zero; the scroll bar width was subtracted whether or not one is shown.
            if (nColumns == 0) return;
            lColumnWidth = Convert.ToInt32(lColumns / nColumns);
            lColumnWidth = lColumnWidth - 1;        //The very small adjustment!

            for (nIndex = 0; nIndex <= (nColumns - 1); nIndex++)
            {
                dgv.Columns[nIndex].Width = Math.Max(lColumnWidth, nZMinWidth);
            }

        }

        /// <summary>
        /// Hooks the tool-tip lookup on the grid that raised the event.
        /// </summary>
        protected void fpDelegate_VisibleChanged(object sender, System.EventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            
            dgv.CellToolTipTextNeeded += fpDelegate_TextTipFetch;

        }

        protected void fpDelegate_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            JDOSheetManager sheetManager = null;

            var dgv = (DataGridView)sender;
            object oDeleteMe = null;
            CJobTreeNode node;

            // Nothing to look up if there is no current cell.
            if (dgv.CurrentCell != null) oDeleteMe = dgv.CurrentCell.OwningRow.Tag;
            // Raises a help request only when the current cell's row carries a CJobTreeNode tag;
            // with no current cell, or any other tag, nothing is raised.
            if ((oDeleteMe!=null) && (oDeleteMe is CJobTreeNode))
            {
                node = (CJobTreeNode)oDeleteMe;
                // Construct an object with the spread and requested ItemID
                OnHelpRequestedEvent(sheetManager, sender);
            }


        }
        #endregion

    }

}
