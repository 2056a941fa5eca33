/*
 * Builds DataGridView cells for object instances, object groups and devices, and converts values
 * in both directions between those cells and the objects behind them. Each bound cell gets a
 * CGridObject in its Tag, taken from or added to the shared m_GridObjects collection under the
 * instance's FullObjectID or the group's Key; GetCellValue and SetCellValue find the object only
 * through that Tag. Array and complex objects, groups and devices become "..." button cells, and
 * the contents of arrays, complex objects and groups are laid out in a new spread on the popup
 * spread manager. Reading a value depends on the object's restriction type, while writing converts
 * through the restriction's CellValue and then locks the cell according to the object's security
 * scopes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MelraRio;
using EDUIRes;
using PanelDefinition;

namespace PDOUI
{
    /// <summary>
    /// Implements the IPDOCell interface to manage Cell functionality
    /// </summary>
    public class PDOCellManager : IPDOCell
    {
        protected System.Drawing.Font m_LabelFont;
        /// <summary>
        /// Shared with the popup spread manager so that cells built here and in popup spreads draw
        /// on one registry of grid objects.
        /// </summary>
        protected CGridObjects m_GridObjects;
        /// <summary>
        /// Holds one spread per array, complex object or group that this manager turns into a
        /// button cell.
        /// </summary>
        private PDOSpreadManager m_PopupSpreadManager;

        public PDOCellManager(PDOSpreadManager parentSpreadMgr, System.Drawing.Font labelFont, CGridObjects gridObjects)
        {

            m_LabelFont = labelFont;
            m_GridObjects = gridObjects;
            // The popup manager reuses the parent's Spreads collection and the same grid objects,
            // and gets this instance as its cell manager, so cells inside popup spreads are also
            // built here.
            m_PopupSpreadManager = new PDOSpreadManager(parentSpreadMgr.Spreads, this, gridObjects);
            parentSpreadMgr.AddChildManager(m_PopupSpreadManager);
        }

        public void Cell_CreateFromObject(ref DataGridViewCell cell, CGridLocation location, IObjectInstance iObj)
        {
            Cell_InitializeWithObject(ref cell, location, iObj);
        }
        /// <summary>
        /// Reuses the registered CGridObject when the FullObjectID is already in m_GridObjects, and
        /// otherwise creates one holding both locations and registers it; either way the cell's Tag
        /// points at it.
        /// </summary>
        private void Cell_BindWithGridObject(ref DataGridViewCell cell, CGridLocation location, CGridLocation editLocation, IObjectInstance iObj)
        {
            CGridObject gridObject = null;

            if (!m_GridObjects.Contains(iObj.FullObjectID))
            {
                gridObject = new CGridObject(location, editLocation, iObj);
                m_GridObjects.Add(gridObject);
            }
            else
            {
                gridObject = m_GridObjects[iObj.FullObjectID];
                if (!location.Equals(gridObject))
                {
                    string strMessage = ResourceStrings.LoadString("PDOUI_CELLMANAGER_CANNOTBIND");
                }
            }

            cell.Tag = gridObject;
        }
        /// <summary>
        /// Format the provided cell with the provided object
        /// </summary>
        /// <param name="cell">Cell to be formatted</param>
        /// <param name="location">Location of the cell</param>
        /// <param name="iObj">Object to be formatted within the cell</param>
       private void Cell_InitializeWithObject(ref DataGridViewCell cell, CGridLocation location, IObjectInstance iObj)
        {
            string dataType;
            DataGridViewCell dgvCell = null;

            CGridLocation editLocation = null;

            dataType = iObj.DataType;
            // Simple objects get a cell type chosen by CPDOCell; arrays and complex objects get a
            // button labelled with the name plus "..." (for example "Limits..."), and their
            // contents go into a new popup spread.
            if (iObj.IsSimple)
            {
                dgvCell = GetSimpleObjectCellType(iObj);
            }
            else
            {
                if (dataType == "array" || dataType == "complex")
               {
                    dgvCell = new DataGridViewButtonCell();
                    dgvCell.Value = iObj.Name + "...";

                    int iCount = -1;
                    string strSpreadID = null;

                    strSpreadID = m_PopupSpreadManager.AddNewSpread();
                    // The edit location names the new popup spread and is stored in the grid
                    // object next to the cell's own location.
                    editLocation = new CGridLocation(strSpreadID);
                    DataGridViewSpread spread = m_PopupSpreadManager.Spreads[strSpreadID];
                    m_PopupSpreadManager.Spread_AddObject(ref spread, ref iCount, editLocation, iObj);
                }
            }

            // Replaces the caller's cell through the ref parameter, so the caller receives the new
            // cell instance.
            cell = dgvCell;
            
            // Binding comes before the value is set, so the Tag is already present when the
            // object's saved value is written.
            Cell_BindWithGridObject(ref cell, location, editLocation, iObj);

            dgvCell = null;

            if (cell is DataGridViewComboBoxCell)
            {
                cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            else
            {
                cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            if (iObj.IsSimple)
            {
                // The saved value is turned into its display form by the object's restriction.
                cell.Value = iObj.Restrictions.Restriction.CellValue(iObj.SavedValue);
            }

            // An object that cannot be viewed shows no value; check box cells are the exception
            // and keep the value they already have.
            if (iObj.Security.Viewable == COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
            {
                if (!(cell is DataGridViewCheckBoxCell))
                {
                    cell.Value = null;
                }
            }
        }

        /// <summary>
        /// Protected so that derived managers can choose a different cell type for simple objects;
        /// by default the choice is left to CPDOCell.
        /// </summary>
        protected DataGridViewCell GetSimpleObjectCellType(IObjectInstance iObj)
        {
            return CPDOCell.GetSimpleObjectCellType(iObj);
        }


        public void Cell_CreateFromObjectGroup(DataGridViewSheet sheet, CGridLocation location, IObjectGroup objGroup)
        {
            Cell_InitializeWithObjectGroup(sheet, location, objGroup);
        }
        private void Cell_BindWithGridObjectGroup(ref DataGridViewCell cell, CGridLocation location, CGridLocation editLocation, IObjectGroup objGroup)
        {
            CGridObject gridObject = null;

            // Groups are registered under their Key instead of a FullObjectID.
            if (!m_GridObjects.Contains(objGroup.Key))
            {
                gridObject = new CGridObject(location, editLocation, objGroup);
                m_GridObjects.Add(gridObject);
            }
            else
            {
                gridObject = m_GridObjects[objGroup.Key];
                // When the group is already registered at a different location, an error box is
                // shown, but the cell is still bound to the existing grid object.
                if (!location.Equals(gridObject.Location))
                {
                    MessageBox.Show(ResourceStrings.LoadString("PDOUI_CELLMANAGER_CANNOTBIND"),
                                System.Windows.Forms.Application.ProductName,
                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
            cell.Tag = gridObject;
        }
        private void Cell_InitializeWithObjectGroup(DataGridViewSheet sheet, CGridLocation location, IObjectGroup objGroup)
        {
            CGridLocation editLocation = null;

            string strName = "";
            if (objGroup != null)
            {
                // A group with no members gets no cell at all, and nothing is written to the
                // sheet.
                if (objGroup.Members.Count <= 0)
                {
                    return;
                }

                System.Diagnostics.Trace.WriteLine(string.Format("Creating button for {0}", objGroup.Name));
                strName = objGroup.Name;
            }
            // A null group still gets a plain "..." button with no Tag and no popup spread; a
            // group named "Axis" gets "Axis...".
            strName = strName + "...";
            DataGridViewCell cell = new DataGridViewButtonCell();
            cell.Value = strName;
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // The cell goes into the sheet before binding; binding sets the Tag on this same cell
            // object.
            sheet[location.ColID, location.RowID] = cell;

            if (objGroup != null)
            {
                string strSpreadID = null;

                strSpreadID = m_PopupSpreadManager.AddNewSpread();
                editLocation = new CGridLocation(strSpreadID);
                DataGridViewSpread spread = m_PopupSpreadManager.Spreads[strSpreadID];
                // Fills the new popup spread with the group's members.
                m_PopupSpreadManager.Spread_InitializeWithObjects(ref spread, editLocation, objGroup.Members);

                Cell_BindWithGridObjectGroup(ref cell, location, editLocation, objGroup);
            }
        }


        public void Cell_CreateFromDevice(DataGridViewSheet sheet, CGridLocation location, IObjectInstance iObj)
        {
            // Any iObj that is not an IDeviceInstance makes this cast throw InvalidCastException.
            Cell_InitializeWithDevice(sheet, location, (IDeviceInstance)iObj);
        }
        private void Cell_InitializeWithDevice(DataGridViewSheet sheet, CGridLocation location, IDeviceInstance device)
        {
            string strName = "";
            if (device != null)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Creating button for {0}", device.Name));
                strName = strName + device.Name;
            }
            strName = strName + "...";
            DataGridViewCell cell = new DataGridViewButtonCell();
            cell.Value = strName;
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // A null device gives a read-only "..." button with no Tag.
            cell.ReadOnly = (device == null);
            sheet[location.ColID, location.RowID] = cell;

            if (device != null)
            {
                // A device has no popup spread of its own, so its cell location is also passed as
                // its edit location.
                Cell_BindWithGridObject(ref cell, location, location, device);
            }
        }


        /// <summary>
        /// Get the value out of the cell
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        protected object GetCellValue(DataGridViewCell cell)
        {
            // Returns null when the Tag is not a CGridObject, when the object is null or not
            // simple, when the restriction type is not listed below, or when a bounded float cell
            // is empty.
            if (cell.Tag is CGridObject)
            {
                IObjectInstance iObj = ((CGridObject)cell.Tag).ObjectInstance;

                if (iObj != null)
                {
                    if (iObj.IsSimple)
                    {
                        switch (iObj.Restrictions.Restriction.Type)
                        {
                            case RESTRICTION_TYPE.RESTRICTION_ENUMERATED:
                                // Uses EditedFormattedValue, so a pending edit counts; the shown
                                // name is mapped back to its enumerated value.
                                return ((IEnumeratedType)iObj.Restrictions.Restriction).GetValueFromName(cell.EditedFormattedValue.ToString());

                            case RESTRICTION_TYPE.RESTRICTION_BOUNDED_FLOAT:
                                if (cell.Value != null)
                                {
                                    // Parses with the current culture, so text that is not a
                                    // number throws FormatException.
                                    return double.Parse(Convert.ToString(cell.Value));
                                }
                                break;

                            case RESTRICTION_TYPE.RESTRICTION_FILENAME:
                                return cell.Value;

                            case RESTRICTION_TYPE.RESTRICTION_GREGORIAN_TIME:
                            case RESTRICTION_TYPE.RESTRICTION_GREGORIAN_DATE:
                                return cell.Value;

                            case RESTRICTION_TYPE.RESTRICTION_LIST_PREFIX:
                                return cell.Value;

                            case RESTRICTION_TYPE.RESTRICTION_OPTION:
                                return cell.Value;

                            case RESTRICTION_TYPE.RESTRICTION_STRING:
                                // EditedFormattedValue also reads text that is still being edited
                                // and not yet committed.
                                return Convert.ToString(cell.EditedFormattedValue);

                        }     // end switch
                    }     // end if (iObj.IsSimple)
                }     // end if (iObj != null)
            }     // end if (cell.Tag is CGridObject)

            return null;
        }
        /// <summary>
        /// Explicit interface implementation that forwards to the protected method, so derived
        /// classes can reuse the logic.
        /// </summary>
        object IPDOCell.GetValue(DataGridViewCell cell)
        {
            return this.GetCellValue(cell);
        }

        protected void SetCellValue(DataGridViewCell cell, object val)
        {
            if (cell.Tag != null && cell.Tag is CGridObject)
            {
                CGridObject gridObject = (CGridObject)cell.Tag;

                IObjectInstance iObj = gridObject.ObjectInstance;
                if (iObj != null)
                {
                    if (iObj.IsSimple)
                    {
                        // A simple object that cannot be viewed becomes read-only and returns
                        // before any value or style is applied.
                        if (iObj.Security.Viewable == COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
                        {
                            cell.ReadOnly = true;
                            return;
                        }
                        // When the restriction rejects the value, the popup manager raises its
                        // invalid-value event and the cell keeps its previous value.
                        try
                        {
                            cell.Value = iObj.Restrictions.Restriction.CellValue(val);
                        }
                        catch (Exception)
                        {
                            m_PopupSpreadManager.OnInvalidPDOValueEvent(gridObject, val);
                        }
                        RESTRICTION_TYPE resType = iObj.Restrictions.Restriction.Type;

                        if (resType == RESTRICTION_TYPE.RESTRICTION_GREGORIAN_TIME ||
                            resType == RESTRICTION_TYPE.RESTRICTION_GREGORIAN_DATE )
                        {
                            IDateTimeRestriction dtRes = (IDateTimeRestriction)iObj.Restrictions.Restriction;

                            bool bComponentIsReadOnly = (iObj.Security.Editable == COMPONENT_SCOPE.COMPONENT_SCOPE_NONE);
                            // A nillable date or time that holds a null DateTime is shown on a
                            // calendar cell with its check box visible and cleared.
                            bool bIsNillableNull = (dtRes.Nillable && DateTools.IsNullDateTime(val));

                            if (bIsNillableNull && cell is DataGridViewCalendarCell)
                            {
                                ((DataGridViewCalendarCell)cell).Checked   = false;
                                ((DataGridViewCalendarCell)cell).ShowCheckBox = true;
                            }
                            // Gray text marks a date that cannot be edited or that is null;
                            // otherwise the text is black.
                            cell.Style.ForeColor = ((bComponentIsReadOnly || bIsNillableNull) ? Color.Gray : Color.Black);
                        }     // end if (DateTime...)
                    }     // end if (iObj.IsSimple)

                    // Also applies to objects that are not simple: no view or no edit rights leave
                    // the cell read-only.
                    if (iObj.Security.Viewable == COMPONENT_SCOPE.COMPONENT_SCOPE_NONE ||
                        iObj.Security.Editable == COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
                    {
                        cell.ReadOnly = true;
                    }
                }     // end if (iObj != null)
            }     // end if (cell.Tag != null && cell.Tag is CGridObject)
        }

        void IPDOCell.SetValue(DataGridViewCell cell, object val)
        {
            this.SetCellValue(cell, val);
        }
    }
}
