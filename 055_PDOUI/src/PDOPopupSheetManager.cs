/*
 * Lays out the name/value sheet of a popup spread, with one row for each object and recursion
 * through arrays and complex objects. A shared CGridLocation is passed down the recursion, and its
 * RowID is advanced as rows are added. Each row's Tag is set to the grid object registered under
 * that instance's FullObjectID, so NVSheet_AddRowFromObject has to register the object before the
 * lookup. Instances that are not arrays are indented by one level while their rows are built, and
 * an ExpandChildren value of "force" or "false" overrides the default expansion rules.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MelraRio;
using PanelDefinition;

namespace PDOUI
{
    public class PDOPopupSheetManager : PDOSheetManager
    {
        public PDOPopupSheetManager(PDOCellManager cellManager, System.Drawing.Font labelFont, CGridObjects gridObjects)
            : base(cellManager, gridObjects)
        {

        }

        /// <summary>
        /// An expanded array gives one row per element, an array that is not expanded gives a
        /// single row, and a complex object gives rows for its children.
        /// </summary>
        protected override void NVSheet_AddRowsFromObject(ref DataGridViewSheet sheet, CGridLocation location, IObjectInstance iObj)
        {
            if (iObj.IsArray)
            {
                if (ShouldExpandRowArray(iObj as IObjectInstanceArray))
                {
                    foreach (IObjectInstance inst in (IObjectInstanceArray)iObj)
                    {
                        NVSheet_AddRowFromObject(ref sheet, location, inst);
                        // Looks up the grid object registered while the row was being added and
                        // attaches it to the row, so a row can be traced back to its object.
                        sheet.Rows[location.RowID].Tag = m_GridObjects[inst.FullObjectID];
                        location.RowID = location.RowID + 1;
                    }
                }
                else
                {
                    NVSheet_AddRowFromObject(ref sheet, location, iObj);
                    sheet.Rows[location.RowID].Tag = m_GridObjects[iObj.FullObjectID];
                    location.RowID = location.RowID + 1;
                }
            }
            else if (iObj.IsComplex)
            {
                NVSheet_AddRowsFromObjects(sheet, location, iObj.Children);
            }
            else if (iObj.IsSimple)
            {
                NVSheet_AddRowFromObject(ref sheet, location, iObj);
                sheet.Rows[location.RowID].Tag = m_GridObjects[iObj.FullObjectID];
            }
        }
        protected override void NVSheet_AddRowsFromObjects(DataGridViewSheet sheet, CGridLocation location, IObjectInstances objs)
        {
            foreach (IObjectInstance inst in objs)
            {
                if (inst.IsArray)
                {
                    NVSheet_AddRowsFromObject(ref sheet, location, inst);
                }
                else
                {
                    // Indent and Unindent surround each instance that is not an array, so the
                    // children of an expanded complex object sit one level deeper than their
                    // parent; arrays keep the current level.
                    Indent();

                    if (ShouldExpandRowComplex(inst))
                    {
                        NVSheet_AddRowsFromObject(ref sheet, location, inst);
                    }
                    else
                    {
                        NVSheet_AddRowFromObject(ref sheet, location, inst);
                        sheet.Rows[location.RowID].Tag = m_GridObjects[inst.FullObjectID];
                        location.RowID = location.RowID + 1;
                    }

                    Unindent();
                }
            }
        }
        protected override string CurrentIndentString
        {
            get
            {
                StringBuilder indentString = new StringBuilder("");
                // Five spaces per level, so IndentLevel 2 gives a 10-space prefix.
                for (int ii = 0; ii < IndentLevel; ii++)
                {
                    indentString.Append("     ");
                }

                return indentString.ToString();
            }
        }
        /// <summary>
        /// "force" and "false" override the default. Otherwise an array is expanded only when it
        /// has at least one and at most 16 elements and its first element is simple; an empty
        /// array is shown as one row.
        /// </summary>
        protected override bool ShouldExpandRowArray(IObjectInstanceArray obj)
        {
            if (obj.ExpandChildren == "force")    // Should empty array entries be expanded?
            {
                return true;
            }
            else if (obj.ExpandChildren == "false")
            {
                return false;
            }
            else
            {
                if (obj.Count > 0 && obj.Count <= MAX_ARRAY_ELEMENT_COLUMNCOUNT && obj[0].IsSimple)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Without an override, only objects that are not simple are expanded; with "force", a
        /// simple object goes through NVSheet_AddRowsFromObject and still ends up as a single row
        /// there.
        /// </summary>
        protected bool ShouldExpandRowComplex(IObjectInstance obj)
        {
            if (obj.ExpandChildren == "force")
            {
                return true;
            }
            else if (obj.ExpandChildren == "false")
            {
                return false;
            }
            else
            {
                if (obj.IsSimple)
                {
                    return false;
                }

                return true;
            }
        }
    }
}
