using System;
using System.Windows.Forms;

using MelraRio;

using PanelDefinition2;

namespace PDOUI2
{
	public class PDOCellManager
	{
		#region cell management
		/// <summary>
		/// Create a datagridviewcell for an object in the grid.
		/// This needs to resolve the correct location for the object in each service grid.
		/// </summary>
		internal static void Cell_CreateFromObject(DataGridView grid, CGridLocation location, CObjectInstance iObj)
		{
			if (iObj.Security.Viewable == COMPONENT_SCOPE.SCOPE_NONE) return;
			if (!String.IsNullOrEmpty(iObj.CustomEditorID))
				if (iObj.CustomEditorID == "--SKIP--") return;
			
			// The existing cell is read first because Cell_InitializeWithObject replaces it, and
			// the new cell must be written back to the same position.
			DataGridViewCell cell = grid[location.ColID, location.RowID];
			location.Grid = grid; // set the grid here, because other methods don't have access to it.
			Cell_InitializeWithObject(ref cell, location, iObj);
			grid[location.ColID, location.RowID] = cell;
			// NOTE: This only initializes the value of the object,
			// it does NOT provide data to the panel. 
			SetValue(cell, iObj.Value);

			// Advancing ColID lets the caller place the next object of the row with the same
			// location instance.
			location.ColID++; // move to the next column

            // The reformat checks run after every cell is placed, so they only fire once the last
            // row's cell in that column is no longer a text box cell.
            if (grid.Rows[0].HeaderCell.Value.ToString().Equals("IP Device 1") && grid.RowCount == 32)
            {
                if (grid.Rows[grid.RowCount - 1].Cells[16].GetType() != typeof(DataGridViewTextBoxCell))
                {
                    TreeView_DeviceEditor.RequestReformat = true;
                }
            }
            else if (grid.Rows[0].HeaderCell.Value.ToString().Equals("Interface 1") && grid.Rows[grid.RowCount - 1].Cells[6].GetType() != typeof(DataGridViewTextBoxCell))
            {
                TreeView_DeviceEditor.ReformatInterfaces = true;
            }
		}


		/// <summary>
		/// Initialize the cell's value and tags with values. 
		/// This only initializes the tags that are the same for each row.
		/// </summary>
		private static void Cell_InitializeWithObject(ref DataGridViewCell cell, CGridLocation location, CObjectInstance iObj)
		{
			String type = iObj.DataType;
			DataGridViewCell inner = null;
			CGridLocation sEditLocation = null;

			if(iObj.IsSimple) inner = GetSimpleObjectCellType(iObj);
			else if (type == "array"
				| type == "complex") 
				inner = new DataGridViewButtonCellWithDisable() { Value = iObj.Name + "..." };

			// If the object is neither simple nor "array" or "complex", inner stays null and
			// setting Tag throws.
			cell = inner;
			cell.Tag = new CGridObject(location, sEditLocation, iObj);
            PDOSpreadManager.Instance.AddValueChangedListener(cell);

            inner = null;

            if (cell is DataGridViewComboBoxCell) cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            else cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

			// Saved value is set here; SetValue later overwrites it with the current value for
			// viewable simple objects.
			if(iObj.IsSimple) cell.Value = (iObj.Restriction ?? new CRestrictionDataType(iObj.DataType)).CellValue(iObj.SavedValue);

			if (iObj.Security.Viewable == COMPONENT_SCOPE.SCOPE_NONE 
				&& !(cell is DataGridViewCheckBoxCell)) cell.Value = null;
		}
		/// <summary>
		/// This action is unique to each type of object instance 
		/// and table type.
		/// </summary>
		private static void Cell_BindWithGridObject(ref DataGridViewCell cell, CGridLocation location, CGridLocation editLocation, CObjectInstance iObj)
		{
		}


		private static DataGridViewCell GetSimpleObjectCellType(CObjectInstance iObj)
		{
			return CPDOCell.GetSimpleObjectCellType(iObj);
		}
		#region impl CDigitalDataGridViewCell utilities

		public static void SetValue(DataGridViewCell cell, Object val)
		{
			if (cell.Tag == null) return;
			if (!(cell.Tag is CGridObject)) return;
			CObjectInstance instance = (cell.Tag as CGridObject).ObjectInstance;
			if (instance == null) return;
			if (instance.IsSimple)
			{
				if (instance.Security.Viewable == COMPONENT_SCOPE.SCOPE_NONE)
				{
					cell.ReadOnly = true;
					return;
				}
				if (cell is DataGridViewButtonCellWithDisable)
				{
                    cell.Value = instance.Name + "...";
					return;
				}
				try
				{
					// A value the restriction rejects leaves the previous cell value and is
					// reported instead of thrown.
					cell.Value = (instance.Restriction ?? new CRestrictionDataType(instance.DataType)).CellValue(val);
				}
				catch (Exception)
				{
					PDOSpreadManager.Instance.OnInvalidPDOValueEvent(cell.Tag as CGridObject, val);
				}
				RESTRICTION_TYPE rType = (instance.Restriction ?? new CRestrictionDataType(instance.DataType)).Type;
                if (rType == RESTRICTION_TYPE.PAST_DATE || rType == RESTRICTION_TYPE.PAST_DATETIME)
				{
                    bool none = (instance.Security.Editable == COMPONENT_SCOPE.SCOPE_NONE);
                    // An empty date that may be empty unchecks the calendar so it shows as unset,
                    // and is greyed like non-editable values.
                    bool nillableNull = ((CRestrictionDateTime)instance.Restriction).Nillable && DateTools.IsNullDateTime(val);
					if (nillableNull && cell is DataGridViewCalendarCell)
					{
						DataGridViewCalendarCell c = (cell as DataGridViewCalendarCell);
						c.Checked = false;
						c.ShowCheckBox = true;
					}
					cell.Style.ForeColor = none || nillableNull ? System.Drawing.Color.Gray : System.Drawing.Color.Black;
				}
			}
			// Non-simple objects reach only this check, so they are made read-only without a value
			// change.
			if (instance.Security.Viewable == COMPONENT_SCOPE.SCOPE_NONE 
				|| instance.Security.Editable == COMPONENT_SCOPE.SCOPE_NONE)
				cell.ReadOnly = true;
		}

		
		#endregion impl CDigitalDataGridViewCell utilities
		#endregion cell management
	}
}
