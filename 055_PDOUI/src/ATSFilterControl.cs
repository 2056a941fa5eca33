/*
 * Hosts a supplied DataGridViewSpread in a panel and runs it as a small filter grid of condition
 * rows. Column 0 picks a category, columns 1 and 2 then get that category's element and event
 * choices, and column 3 holds a link value ("None", "AND" or "OR") that unlocks or locks the rows
 * below. Each cell's Tag must hold a CGridObject, because the handlers cast it directly to reach
 * the object instance behind the cell. A row's locked state is kept in two places at once: the
 * instance's Security.Editable flag and the cell's back color (light gray or white). The
 * constructor starts with only the first row open, and the value-changed handler updates both
 * places together as the user edits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using MelraRio;
using PanelDefinition;

namespace PDOUI
{
	/// <summary>
	/// The control does not build its grid; it adopts the one passed in and attaches its own
	/// handlers to that grid's active sheet.
	/// </summary>
	public class ATSFilterControl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// The grid given to the constructor, returned unchanged by CurrentSpread.
        /// </summary>
        private DataGridViewSpread m_dgSpread;
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the grid; the grid is sized to this panel's 782-pixel width.
        /// </summary>
        private System.Windows.Forms.Panel panel1;

        public DataGridViewSpread CurrentSpread
        {
            get { return m_dgSpread; }
        }

        #region Constructors

		public ATSFilterControl(DataGridViewSpread dgSpread )
		{
			// Must run first, since panel1 is created there and used on the next lines.
			InitializeComponent();

            m_dgSpread = dgSpread;
		    panel1.Controls.Add(m_dgSpread);
			// CellValidating only traces, while CellValueChanged carries all the row logic below.
			m_dgSpread.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(m_dgSpread_CellValidating);
            m_dgSpread.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(m_dgSpread_CellValueChanged);
            ((DataGridView)m_dgSpread.ActiveSheet).DataError += new DataGridViewDataErrorEventHandler(ActiveSheet_DataError);

            // Fits each column to its widest content, with a floor of 50 pixels: a preferred width
            // of 32 gives 50, and 120 stays 120.
            foreach (DataGridViewColumn c in ((DataGridView)m_dgSpread.ActiveSheetView).Columns)
            {
                c.Width = Math.Max(c.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false), 50);
            }

		    m_dgSpread.Width = panel1.Width;

            // Row 0 stays open; every later row has Editable cleared on its cells' instances and
            // is painted gray, so at first only the first condition can be filled in.
            foreach (DataGridViewRow row in ((DataGridView)m_dgSpread.ActiveSheetView).Rows)
		    {
		        if (row.Index > 0)
		        {
		            foreach (DataGridViewCell cell in row.Cells)
		            {
                        ((CGridObject)cell.Tag).ObjectInstance.Security.Editable = COMPONENT_SCOPE.CLEARED;
		                cell.Style.BackColor = System.Drawing.Color.LightGray;
		            }
		        }
		    }
		}
        #endregion

        /// <summary>
        /// Because this handler is attached, bad cell values are reported here, through Trace with
        /// row, column and message, instead of through the grid's default error dialog.
        /// </summary>
        void ActiveSheet_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            Trace.WriteLine("error in " + e.RowIndex + ", " + e.ColumnIndex + " : " + e.Exception.Message);
        }


		/// <summary>
		/// Acts only on column 0 (category) and column 3 (link); changes in other columns fall
		/// through the switch untouched.
		/// </summary>
		void m_dgSpread_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			DataGridViewComboBoxCell cbc, cb;
			IEnumeratedType typ = null;
		    CGridObject objSelect;

		    // The category cell of the changed row, read for any column but used only by the
		    // column-0 case; it is assumed to be a combo box cell.
		    cb = (DataGridViewComboBoxCell) ((DataGridView)m_dgSpread.ActiveSheet)[0, e.RowIndex];

		    ISimpleType el = null, ev = null;

		    switch (e.ColumnIndex)
		    {
		        case 0:
		        {
		            // The element cell of the same row; its instance's Root.ObjectDefinition gives
		            // the device's table of object types by name.
		            cbc = (DataGridViewComboBoxCell) ((DataGridView)m_dgSpread.ActiveSheet)[1, e.RowIndex];
		            objSelect = (CGridObject) cbc.Tag;
		            var objDef = objSelect.ObjectInstance.Root.ObjectDefinition;

		            // Maps the category text to an element type and an event type; for example
		            // "Zone" selects tZoneElements and tZoneEvents. Panel, Filter, System and
		            // Calendar have no elements and use tBlankElement. Text matching no case
		            // leaves both null.
		            switch (cb.Value.ToString())
		            {
		                case "Zone":
		                {
		                    el = objDef.Device.ObjectTypes["tZoneElements"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tZoneEvents"] as ISimpleType;
		                    break;
		                }
		                case "Area":
		                {
		                    el = objDef.Device.ObjectTypes["tAreaElements"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tAreaEvents"] as ISimpleType;
		                    break;
		                }
		                case "Keypad":
		                {
		                    el = objDef.Device.ObjectTypes["tKeypadElements"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tKeypadEvents"] as ISimpleType;
		                    break;
		                }
		                case "Expander":
		                {
		                    el = objDef.Device.ObjectTypes["tExpanderElements"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tExpanderEvents"] as ISimpleType;
		                    break;
		                }
		                case "User":
		                {
		                    el = objDef.Device.ObjectTypes["tUserElements"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tUserEvents"] as ISimpleType;
		                    break;
		                }
		                case "Output":
		                {
		                    el = objDef.Device.ObjectTypes["tOutputElements"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tOutputEvents"] as ISimpleType;
		                    break;
		                }
		                case "User Group":
		                {
		                    el = objDef.Device.ObjectTypes["tUserGroupElements"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tUserGroupEvents"] as ISimpleType;
		                    break;
		                }
		                case "Central Station":
		                {
		                    el = objDef.Device.ObjectTypes["tCSElements"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tCSEvents"] as ISimpleType;
		                    break;
		                }
		                case "External Trigger":
		                {
		                    el = objDef.Device.ObjectTypes["tTriggerElements"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tExternalTriggerEvents"] as ISimpleType;
		                    break;
		                }
		                case "Exception":
		                {
		                    el = objDef.Device.ObjectTypes["tExceptionElements"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tExceptionEvents"] as ISimpleType;
		                    break;
		                }
		                case "Panel":
		                {
		                    el = objDef.Device.ObjectTypes["tBlankElement"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tPanelEvents"] as ISimpleType;
		                    break;
		                }
		                case "Filter":
		                {
		                    el = objDef.Device.ObjectTypes["tBlankElement"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tFilterEvents"] as ISimpleType;
		                    break;
		                }
		                case "System":
		                {
		                    el = objDef.Device.ObjectTypes["tBlankElement"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tSystemEvents"] as ISimpleType;
		                    break;
		                }
		                case "Calendar":
		                {
		                    el = objDef.Device.ObjectTypes["tBlankElement"] as ISimpleType;
		                    ev = objDef.Device.ObjectTypes["tCalendarEvents"] as ISimpleType;
		                    break;
		                }
		            }
		            // Falls back to the blank element type, so the element cell still gets a valid
		            // list when the category text matched nothing.
		            if (el == null) el = objDef.Device.ObjectTypes["tBlankElement"] as ISimpleType;
		            // The element type's restriction is expected to be an enumerated type, since
		            // its names fill the combo box.
		            typ = el.DefaultRestrictions.Restriction as IEnumeratedType;

		            // The instance's Restrictions is replaced by the object Clone returns before
		            // its Restriction is overwritten, so the change lands on that returned object
		            // rather than on the one the instance held before.
		            objSelect.ObjectInstance.Restrictions = (IValueRestrictions)objSelect.ObjectInstance.Restrictions.Clone();
		            objSelect.ObjectInstance.Restrictions.Restriction = el.DefaultRestrictions.Restriction;
		            // The combo items are swapped for the new type's names, and the value is reset
		            // to that type's default, so the cell does not keep a choice from the previous
		            // category's list.
		            cbc.Items.Clear();
		            cbc.Items.AddRange(typ.GetNames());
		            objSelect.ObjectInstance.Value = typ.GetValueFromID(typ.DefaultID);
		            // The tooltip is set only when the description is not the literal
		            // "Description"; otherwise the earlier tooltip stays.
		            if (objSelect.ObjectInstance.Description != "Description")
		                cbc.ToolTipText = objSelect.ObjectInstance.Description;

		            // Same steps for the event column, using the category's event type. A category
		            // with no case here has no event type, so the event column is left as it is.
		            if (ev != null)
		            {
		                cbc = (DataGridViewComboBoxCell)((DataGridView)m_dgSpread.ActiveSheet)[2, e.RowIndex];
		                objSelect = (CGridObject)cbc.Tag;
		                typ = ev.DefaultRestrictions.Restriction as IEnumeratedType;
		                objSelect.ObjectInstance.Restrictions = (IValueRestrictions)objSelect.ObjectInstance.Restrictions.Clone();
		                objSelect.ObjectInstance.Restrictions.Restriction = ev.DefaultRestrictions.Restriction;
		                cbc.Items.Clear();
		                cbc.Items.AddRange(typ.GetNames());
		                objSelect.ObjectInstance.Value = typ.GetValueFromID(typ.DefaultID);
		                if (objSelect.ObjectInstance.Description != "Description")
		                    cbc.ToolTipText = objSelect.ObjectInstance.Description;
		            }


		            // Columns are re-fitted with the same 50-pixel floor, because the new choice
		            // names may be wider or narrower.
		            foreach (DataGridViewColumn column in ((DataGridView)m_dgSpread.ActiveSheetView).Columns)
		            {
		                column.Width = Math.Max(column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false), 50);
		            }
		            break;
		        }
		        // Column 3 holds the link between this row's condition and the next one.
		        case 3:
		        {
		            cbc = (DataGridViewComboBoxCell)((DataGridView)m_dgSpread.ActiveSheet)[e.ColumnIndex, e.RowIndex];
		            string link = cbc.FormattedValue.ToString();

		            // "None" locks and grays every row after this one up to row 3; for example,
		            // setting row 1 to None locks rows 2 and 3. The bound of 4 ties this to a
		            // four-row grid.
		            if (link == "None")
		            {
		                for (int rowIndex = e.RowIndex + 1; rowIndex < 4; rowIndex++)
		                {
		                    foreach (DataGridViewCell cell in ((DataGridView)m_dgSpread.ActiveSheet).Rows[rowIndex].Cells)
		                    {
		                        objSelect = (CGridObject)cell.Tag;
		                        objSelect.ObjectInstance.Security.Editable = COMPONENT_SCOPE.CLEARED;
		                        cell.Style.BackColor = System.Drawing.Color.LightGray;
		                    }
		                }
		            }
		            else if (link == "AND" || link == "OR")
		            {
		                // An AND or OR on row 3, the last row, opens nothing; on an earlier row it
		                // opens the next row.
		                if (e.RowIndex < 3)
		                {
		                    foreach (DataGridViewCell cell in ((DataGridView)m_dgSpread.ActiveSheet).Rows[e.RowIndex + 1].Cells)
		                    {
		                        objSelect = (CGridObject)cell.Tag;
		                        objSelect.ObjectInstance.Security.Editable = COMPONENT_SCOPE.SET;
		                        cell.Style.BackColor = System.Drawing.Color.White;
		                    }

		                    // Each later row up to row 2 whose link already reads AND or OR also
		                    // opens the row after it, and each is checked on its own. For example,
		                    // setting row 0 to AND with row 1 at OR and row 2 at None opens rows 1
		                    // and 2 but leaves row 3 locked.
		                    for (int rowIndex = e.RowIndex + 1; rowIndex < 3; rowIndex++)
		                    {
		                        cbc = (DataGridViewComboBoxCell)((DataGridView)m_dgSpread.ActiveSheet)[3, rowIndex];
		                        if (cbc.FormattedValue.ToString() == "AND" || cbc.FormattedValue.ToString() == "OR")
		                        {
		                            foreach (DataGridViewCell cell in ((DataGridView)m_dgSpread.ActiveSheet).Rows[rowIndex + 1].Cells)
		                            {
		                                objSelect = (CGridObject)cell.Tag;
		                                objSelect.ObjectInstance.Security.Editable = COMPONENT_SCOPE.SET;
		                                cell.Style.BackColor = System.Drawing.Color.White;
		                            }
		                        }
		                    }
		                }
		            }
		            break;
		        }
		    }
		}

        private string SetValueText()
        {
            string retString = "";
            foreach (DataGridViewRow row in ((DataGridView)m_dgSpread.ActiveSheet).Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    var o = (CGridObject) cell.Tag;
                }
            }
            return retString;
        }

		/// <summary>
		/// Only traces; it never sets e.Cancel, so no edit is rejected here.
		/// </summary>
		private void m_dgSpread_CellValidating(object sender, System.Windows.Forms.DataGridViewCellValidatingEventArgs e)
		{
			Trace.WriteLine("m_dgSpread_CellValidating");
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		// close form
		private void Close()
		{
			// FindForm returns null when the control is not on a form, and then nothing is closed.
			Form form = FindForm();
			if (form != null)
				form.Close();
		}

		private void ATSFilterControl_Load(object sender, System.EventArgs e)
		{
		}

		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on the disposing path, while the base class is
			// called in both cases.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Places the 782×215 panel at (3,3) inside the 790×223 control and wires the empty Load
		/// handler.
		/// </summary>
		private void InitializeComponent()
		{
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(782, 215);
            this.panel1.TabIndex = 74;
            // 
            // ATSFilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "ATSFilterControl";
            this.Size = new System.Drawing.Size(790, 223);
            this.Load += new System.EventHandler(this.ATSFilterControl_Load);
            this.ResumeLayout(false);

		}
	}
}
