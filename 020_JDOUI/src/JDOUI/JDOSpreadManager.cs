/*
 * Connects a DataGridView to a JDOSheetManager that is created on first use, and relays events
 * between the two. JobSpread_Initialize clears the rows, lets the sheet manager set up the grid,
 * and then attaches resize, cell and help handlers. JobSpread_Clear detaches the same handlers
 * before calling it again, so they never end up attached twice. Node changes raised by the sheet
 * manager are passed on through JobNodeChanged, and help requests through HelpRequestedEvent. The
 * resize handler spreads the grid's free width evenly over its columns.
 */
using Microsoft.VisualBasic;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace JDOUI.JDOUI
{
	public class JDOSpreadManager
	{
		
		/// <summary>
		/// Help event payload that pairs the sheet manager a request came from with an identifier
		/// of any type.
		/// </summary>
		public class HelpDataSend : EventArgs
		{
			
			protected JDOSheetManager m_JobSheet;
			
			protected object m_HelpID;
			
			public HelpDataSend(JDOSheetManager jobSheet, object HelpID)
			{
				this.m_JobSheet = jobSheet;
				this.m_HelpID = RuntimeHelpers.GetObjectValue(HelpID);
			}
			
			public JDOSheetManager JobSheet
			{
				get
				{
					return this.m_JobSheet;
				}
			}
			
			public object HelpID
			{
				get
				{
					return this.m_HelpID;
				}
			}
		}
		
		public delegate void JDOHelpRequestedOnSpread(object sender, JDOSpreadManager.HelpDataSend HelpDataSend);
		
		protected Font m_LabelFont;
		
		[AccessedThroughProperty("m_SheetManager")]
		private JDOSheetManager _m_SheetManager;
		
		public JDOSpreadManager()
		{
			this.m_LabelFont = new Font("Tahoma", 10f);
		}
		
		/// <summary>
		/// Backing accessor for the sheet manager. The setter is synchronized on this instance, so
		/// two assignments on different threads cannot interleave.
		/// </summary>
		protected virtual JDOSheetManager m_SheetManager
		{
			get
			{
				return this._m_SheetManager;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._m_SheetManager = value;
			}
		}
		
		/// <summary>
		/// Creates the sheet manager on first use and subscribes to its JobNodeChanged only at that
		/// point. Every caller therefore shares one manager and one forwarding subscription.
		/// </summary>
		protected JDOSheetManager SheetManager
		{
			get
			{
				if (Information.IsNothing(this.m_SheetManager))
				{
					this.m_SheetManager = new JDOSheetManager();
					this.m_SheetManager.JobNodeChanged += new JobNodeChanged_EventHandler(this.JobNodeChangedEventHandler);
				}
				return this.m_SheetManager;
			}
		}
		private JobNodeChanged_EventHandler JobNodeChangedEvent;
		
		/// <summary>
		/// Lock-free add and remove. The loop builds a new combined delegate and swaps it in with
		/// CompareExchange, and it retries if another thread changed the field between the read and
		/// the swap.
		/// </summary>
		internal event JobNodeChanged_EventHandler JobNodeChanged
		{
			add
			{
				JobNodeChanged_EventHandler handler = this.JobNodeChangedEvent;
				JobNodeChanged_EventHandler prevHandler;
				do
				{
					prevHandler = handler;
					JobNodeChanged_EventHandler newHandler = (JobNodeChanged_EventHandler)Delegate.Combine(prevHandler, value);
					handler = Interlocked.CompareExchange<JobNodeChanged_EventHandler>(ref this.JobNodeChangedEvent, newHandler, prevHandler);
				}
				while (handler != prevHandler);
			}
			remove
			{
				JobNodeChanged_EventHandler handler = this.JobNodeChangedEvent;
				JobNodeChanged_EventHandler prevHandler;
				do
				{
					prevHandler = handler;
					JobNodeChanged_EventHandler newHandler = (JobNodeChanged_EventHandler)Delegate.Remove(prevHandler, value);
					handler = Interlocked.CompareExchange<JobNodeChanged_EventHandler>(ref this.JobNodeChangedEvent, newHandler, prevHandler);
				}
				while (handler != prevHandler);
			}
		}
		
		private JDOSpreadManager.JDOHelpRequestedOnSpread HelpRequestedEventEvent;
		
		/// <summary>
		/// Uses the same compare-and-swap loop as JobNodeChanged, so handlers added concurrently
		/// are not lost.
		/// </summary>
		public event JDOSpreadManager.JDOHelpRequestedOnSpread HelpRequestedEvent
		{
			add
			{
				JDOSpreadManager.JDOHelpRequestedOnSpread handler = this.HelpRequestedEventEvent;
				JDOSpreadManager.JDOHelpRequestedOnSpread prevHandler;
				do
				{
					prevHandler = handler;
					JDOSpreadManager.JDOHelpRequestedOnSpread newHandler = (JDOSpreadManager.JDOHelpRequestedOnSpread)Delegate.Combine(prevHandler, value);
					handler = Interlocked.CompareExchange<JDOSpreadManager.JDOHelpRequestedOnSpread>(ref this.HelpRequestedEventEvent, newHandler, prevHandler);
				}
				while (handler != prevHandler);
			}
			remove
			{
				JDOSpreadManager.JDOHelpRequestedOnSpread handler = this.HelpRequestedEventEvent;
				JDOSpreadManager.JDOHelpRequestedOnSpread prevHandler;
				do
				{
					prevHandler = handler;
					JDOSpreadManager.JDOHelpRequestedOnSpread newHandler = (JDOSpreadManager.JDOHelpRequestedOnSpread)Delegate.Remove(prevHandler, value);
					handler = Interlocked.CompareExchange<JDOSpreadManager.JDOHelpRequestedOnSpread>(ref this.HelpRequestedEventEvent, newHandler, prevHandler);
				}
				while (handler != prevHandler);
			}
		}
		
		/// <summary>
		/// Re-raises a help request it receives, with this instance as sender, and keeps the
		/// original sheet manager and identifier.
		/// </summary>
		public void Child_HelpRequestedEventHander(object sender, JDOSpreadManager.HelpDataSend ive)
		{
			this.OnHelpRequestedEvent(ive.JobSheet, RuntimeHelpers.GetObjectValue(ive.HelpID));
		}
		
		/// <summary>
		/// The delegate field is copied to a local before the null check. An unsubscribe on another
		/// thread between the check and the call then cannot cause a null invocation.
		/// </summary>
		public void OnHelpRequestedEvent(JDOSheetManager gridObject, object HelpID)
		{
			JDOSpreadManager.HelpDataSend helpDataSend = new JDOSpreadManager.HelpDataSend(gridObject, RuntimeHelpers.GetObjectValue(HelpID));
			JDOSpreadManager.JDOHelpRequestedOnSpread helpRequestedEventEvent = this.HelpRequestedEventEvent;
			if (helpRequestedEventEvent != null)
			{
				helpRequestedEventEvent(this, helpDataSend);
			}
		}
		
		/// <summary>
		/// Both the dirty-state change and content clicks go to the same sheet-manager handler.
		/// Selection is limited to one cell at a time. The method always returns 0.
		/// </summary>
		protected int JobSpread_Initialize(DataGridView spread)
		{
			spread.Rows.Clear();
			this.SheetManager.JobSheet_Initialize(spread);
			spread.Resize += new EventHandler(fpDelegate_Resize);
			spread.CellClick += new DataGridViewCellEventHandler(this.SheetManager.CellClickedEventHandler);
			spread.CurrentCellDirtyStateChanged += new EventHandler(this.SheetManager.CurrentCellDirtyStateChangedEventHandler);
			spread.CellValueChanged += new DataGridViewCellEventHandler(this.SheetManager.CellValueChangedEventHandler);
			spread.CellContentClick += new DataGridViewCellEventHandler(this.SheetManager.CurrentCellDirtyStateChangedEventHandler);
			spread.HelpRequested += new HelpEventHandler(fpDelegate_HelpRequested);
			spread.SelectionMode = DataGridViewSelectionMode.CellSelect;
			spread.MultiSelect = false;
			int result = default(int);
			return result;
		}
		
		/// <summary>
		/// Calls the resize handler directly, so column widths are recomputed for what was just
		/// added without waiting for the grid to change size.
		/// </summary>
		public void JobSpread_AddObject(DataGridView spread, IJobTreeNode node, bool bExpand)
		{
			this.SheetManager.JobSheet_AddObject(spread, node, bExpand);
			this.fpDelegate_Resize(spread, new EventArgs());
		}
		
		/// <summary>
		/// Removal uses new delegates that compare equal to the attached ones, because they have
		/// the same target and method. Each handler is detached before JobSpread_Initialize
		/// attaches it again; without this step every clear would stack another copy of each
		/// handler. Returns 0.
		/// </summary>
		public int JobSpread_Clear(DataGridView spread)
		{
			spread.Resize -= new EventHandler(fpDelegate_Resize);
			spread.CellClick -= new DataGridViewCellEventHandler(this.SheetManager.CellClickedEventHandler);
			spread.CurrentCellDirtyStateChanged -= new EventHandler(this.SheetManager.CurrentCellDirtyStateChangedEventHandler);
			spread.CellValueChanged -= new DataGridViewCellEventHandler(this.SheetManager.CellValueChangedEventHandler);
			spread.CellContentClick -= new DataGridViewCellEventHandler(this.SheetManager.CurrentCellDirtyStateChangedEventHandler);
			spread.HelpRequested -= new HelpEventHandler(fpDelegate_HelpRequested);
			this.JobSpread_Initialize(spread);
			int result = default(int);
			return result;
		}
		
		/// <summary>
		/// Passes completion on to the sheet manager and always returns 0.
		/// </summary>
		public int JobSpread_Complete(DataGridView spread)
		{
			this.SheetManager.JobSheet_Complete(spread);
			int result = default(int);
			return result;
		}
		
		/// <summary>
		/// Forwards the sheet manager's node-change notification to this object's subscribers,
		/// keeping the original sender.
		/// </summary>
		public void JobNodeChangedEventHandler(object sender, CJobNodeChangedEventArgs e)
		{
			JobNodeChanged_EventHandler jobNodeChangedEvent = this.JobNodeChangedEvent;
			if (jobNodeChangedEvent != null)
			{
				jobNodeChangedEvent(RuntimeHelpers.GetObjectValue(sender), e);
			}
		}
		
		/// <summary>
		/// The tooltip is the Description of the IJobTreeNode stored in the cell's Tag. A cell with
		/// no Tag gets an empty tooltip, and a NullReferenceException during the lookup also leaves
		/// it empty.
		/// </summary>
		protected void fpDelegate_TextTipFetch(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			DataGridView spread = (DataGridView)sender;
			string emptyText = "";
			try
			{
				e.ToolTipText = "";
				if (!Information.IsNothing(RuntimeHelpers.GetObjectValue(spread[e.ColumnIndex, e.RowIndex].Tag)))
				{
					IJobTreeNode jobTreeNode = (IJobTreeNode)spread[e.ColumnIndex, e.RowIndex].Tag;
					e.ToolTipText = jobTreeNode.Description;
				}
			}
			catch (NullReferenceException)
			{
				e.ToolTipText = emptyText;
			}
		}
		
		/// <summary>
		/// Worked example: a width of 600 with 2-pixel 3D borders gives 596. Visible row headers of
		/// 40 leave 556, and a 17-pixel scroll bar leaves 539. Three columns give round(179.67) =
		/// 180, minus 1 is 179 each. No column is set below 20 pixels.
		/// </summary>
		protected void fpDelegate_Resize(object sender, EventArgs e)
		{
			DataGridView spread = (DataGridView)sender;
			int startColNo = 20;
			int width = spread.Width;
			// With no columns there is nothing to size, so the handler returns before dividing.
			int columnCount = spread.Columns.Count;
			width = checked(width - 2 * SystemInformation.Border3DSize.Width);
			// Row headers are capped at 250 pixels before their width is subtracted, which limits
			// how much column space they can take.
			if (spread.RowHeadersVisible & spread.RowHeadersWidth > 250)
			{
				spread.RowHeadersWidth = 250;
			}
			if (spread.RowHeadersVisible)
			{
				width = checked(width - spread.RowHeadersWidth);
			}
			width = checked(width - SystemInformation.VerticalScrollBarWidth);
			if (columnCount == 0)
			{
				return;
			}
			// One pixel is taken from each column so that rounding up cannot push the total past
			// the free width. In the example, 3 × 180 = 540 would exceed 539, while 3 × 179 fits.
			int columnWidth = checked((int)Math.Round((double)width / (double)columnCount));
			columnWidth = checked(columnWidth - 1);
			int lastColumn = checked(columnCount - 1);
			int i = 0;
			while (i <= lastColumn)
			{
				spread.Columns[i].Width = Math.Max(columnWidth, startColNo);
				i = checked(i + 1);
			}
		}
		
		/// <summary>
		/// Connects tooltip lookup to the grid that raised the event.
		/// </summary>
		protected void fpDelegate_VisibleChanged(object sender, EventArgs e)
		{
			((DataGridView)sender).CellToolTipTextNeeded += new DataGridViewCellToolTipTextNeededEventHandler(this.fpDelegate_TextTipFetch);
		}
		
		/// <summary>
		/// Raises a help request only when the current cell's row is tagged with a CJobTreeNode. If
		/// there is no current cell, or the row has no such tag, nothing is raised. The request
		/// carries a null sheet manager and passes the grid itself as the identifier.
		/// </summary>
		protected void fpDelegate_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			JDOSheetManager gridObject = null;
			object objectValue = ((DataGridView)sender).CurrentCell == null ? null : RuntimeHelpers.GetObjectValue(((DataGridView)sender).CurrentCell.OwningRow.Tag);
			if (!Information.IsNothing(RuntimeHelpers.GetObjectValue(objectValue)) && objectValue is CJobTreeNode)
			{
				this.OnHelpRequestedEvent(gridObject, RuntimeHelpers.GetObjectValue(sender));
			}
		}
	}
}
