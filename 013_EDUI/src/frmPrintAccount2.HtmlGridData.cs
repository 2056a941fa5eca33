/*
 * Renders the account's print data as HTML table markup through the form's shared `writer`, and
 * advances the `m_frmStatus` progress once for each value cell written. `HTMLDataGrid` walks a
 * group's subgroups and, for each one it keeps, writes a header text and then calls
 * `HTMLWriteGridData`. That method builds one header row from the subgroup's item names plus the
 * distinct names found in its child groups (`GetDistinctPrintItemName`). It then writes data rows
 * whose cells are aligned to those names (`GetPrintItemValue`). `PrintFormatedTableData` lays a
 * flat item list out in alternating name and value rows, and `EventBufferDataSorting` writes event
 * rows ordered newest first through a `DataView`. Every `AddAttribute` or `AddStyleAttribute` call
 * queues attributes for the next `RenderBeginTag`, so the order of calls decides which tag
 * receives them.
 */
namespace EDUI
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Web.UI;
    using System.Windows.Forms;
    using MelraRio;
    using EDUIRes;
    using EDUIWorkflowInterfaces;
    using Microsoft.VisualBasic;

    public partial class frmPrintAccount2 : System.Windows.Forms.Form
    {

        /// <summary>
        /// print data in table format
        /// </summary>
        /// <param name="Items"></param>
        /// <param name="intStartPosition"></param>
        /// <param name="intColumnCountStart"></param>
        /// <param name="intColumnCountEnd"></param>
        /// <param name="intCoulmnsInRow"></param>
        /// <param name="blnWidthSetting"></param>
        /// <remarks></remarks>
        private void PrintFormatedTableData(PrintItems Items, int intStartPosition, int intColumnCountStart, int intColumnCountEnd, int intCoulmnsInRow, bool blnWidthSetting)
        {
            int intcolwidth = 0;
            int intpgwidth = 0;
            intpgwidth = 80;
            // The table width is fixed at 80 percent and split evenly by integer division, so 4
            // columns per row give 80 / 4 = 20 percent each and 3 columns give 26.
            intcolwidth = intpgwidth / intCoulmnsInRow;
            // This sets the number of passes the outer loop makes. With 10 items and 4 per row,
            // rowcount is 10 / 4 = 2, and the loop runs for t = 0, 1 and 2.
            int rowcount = Items.Count / intCoulmnsInRow;
            int t = 0, r = 0;
            // Returning here, before any tag is opened, leaves the writer's tag nesting untouched
            // when the start index lies past the end index.
            if (intColumnCountStart > intColumnCountEnd)
                return;

            // This padding is queued before the div is opened, so it indents the div by
            // `intStartPosition` points. The font, border and cellspacing attributes that follow
            // are queued after the div opens, so they land on the table instead.
            writer.AddStyleAttribute("padding-left", intStartPosition.ToString() + "pt");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");

            writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            if (blnWidthSetting == true)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Width, intpgwidth.ToString() + "%");
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            if (blnWidthSetting == true)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Width, intcolwidth.ToString() + "%");
            }
            writer.RenderEndTag();

            // Both cursors start at the same item but advance separately: `tpos` moves through the
            // name cells and `pos` moves through the value cells. Neither is reset between passes,
            // so each pass continues from where the previous one stopped.
            int pos = intColumnCountStart;
            int tpos = intColumnCountStart;

            ////'Start Header
            for (t = 0; t <= rowcount; t++)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                if (blnWidthSetting == true)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Width, intcolwidth.ToString() + "%");
                }
                // Each row begins with a blank cell before the item cells.
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.Write("&nbsp;");
                writer.RenderEndTag();
                // A row gets at most `intCoulmnsInRow - intColumnCountStart + 1` cells, which is 4
                // when the start is 1 and there are 4 columns. The row ends early once the cursor
                // passes `intColumnCountEnd`.
                for (r = intColumnCountStart; r <= intCoulmnsInRow; r++)
                {
                    if (tpos > intColumnCountEnd)
                    {
                        break;
                    }
                    writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                    writer.AddAttribute("align", "center");

                    if (blnWidthSetting == true)
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Width, intcolwidth.ToString() + "%");
                    }
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);

                    // The column positions count from 1, while `Items` is indexed from 0.
                    writer.Write(Items[tpos - 1].Name);

                    writer.RenderEndTag();
                    tpos = (tpos + 1);
                }
                writer.RenderEndTag();
                ////'End Header

                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                if (blnWidthSetting == true)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Width, intcolwidth.ToString() + "%");
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.Write("&nbsp;");
                writer.RenderEndTag();
                for (r = intColumnCountStart; r <= intCoulmnsInRow; r++)
                {
                    if (pos > intColumnCountEnd)
                    {
                        break;
                    }
                    // Progress is stepped once per value cell; name cells do not advance it.
                    m_frmStatus.PerformStep();
                    writer.AddAttribute("align", "center");
                    if (blnWidthSetting == true)
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Width, intcolwidth.ToString() + "%");
                    }
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);

                    // An empty value is written as a non-breaking space so the cell still has
                    // content. Angle brackets are replaced so that a value is shown as text rather
                    // than read as a tag.
                    writer.Write(string.IsNullOrEmpty(Items[pos - 1].Value.ToString()) ? "&nbsp;" : Items[pos - 1].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;"));

                    writer.RenderEndTag();
                    pos = (pos + 1);
                }
                writer.RenderEndTag();


            }
            // This closes the table; the next `RenderEndTag` closes the div. Closing them in
            // reverse order of opening keeps the markup nested correctly.
            writer.RenderEndTag();

            writer.RenderEndTag();
        }

        /// <summary>
        /// To format grid printing in HTML using ASP.Net writer
        /// </summary>
        /// <param name="grp">PrintItemGroup object</param>
        private void HTMLDataGrid(PrintItemGroup grp)
        {
            int i = 0;

            // Each subgroup becomes its own header text and grid at header level 1.
            for (i = 0; i <= grp.SubGroups.Count - 1; i++)
            {
                // Subgroups with neither print items nor children produce no output.
                if (grp.SubGroups[i].PrintItems.Count > 0 || grp.SubGroups[i].SubGroups.Count > 0)
                {
                    // This check applies only to subgroups that sit under a top-level "User Codes"
                    // group and whose parent header starts with "Regular Codes".
                    if (grp.SubGroups[i].TopLevelParent.Header == "User Codes" && grp.SubGroups[i].Parent.Header.StartsWith("Regular Codes"))
                    {
                        for (int j = 0; j <= grp.SubGroups[i].PrintItems.Count - 1; j++)
                        {
                            if (grp.SubGroups[i].PrintItems[j].Name == "Code" && grp.SubGroups[i].PrintItems[j].Value == null)
                            {
                                m_frmStatus.PerformStep();
                                // The `return` ends the whole method, not just this subgroup, so
                                // any later subgroups in `grp` are not written. It happens after a
                                // single progress step.
                                return;
                            }
                        }
                    }
                    // Under the "Sensors" top-level group, a subgroup whose first item has an
                    // empty value is skipped. This check reads `PrintItems[0]`, so it assumes the
                    // subgroup has at least one item.
                    if ((grp.SubGroups[i].TopLevelParent.Header == "Sensors" && grp.SubGroups[i].PrintItems[0].Value == ""))
                    {
                        //nothing to do here 
                    }
                    else
                    {
                        // Level 1 is passed to both calls; in `HTMLWriteGridData` this gives a 20
                        // point indent.
                        HTMLAppendHeaderText(grp.SubGroups[i].Header, 1);
                        HTMLWriteGridData(grp.SubGroups[i], 1);
                    }
                }
            }
        }
        /// <summary>
        /// Subroutine is used to write the data and format it into the writer
        /// </summary>
        /// <param name="subGrp">PrintItemGroup</param>
        /// <param name="iHeaderLevel">Header Level</param>
        private void HTMLWriteGridData(PrintItemGroup subGrp, int iHeaderLevel)
        {
            int i = 0;
            // `i` first holds the indent (level × 20 points, so 20 at level 1 and 40 at level 2)
            // and is then reused as a loop counter below.
            i = iHeaderLevel * 20;

            int j = 0;
            string[] arrPrintItemName = null;
            string[] arrPrintItemValue = null;
            PrintItemGroups objChildSubGrps = null;
            PrintItemGroups objChild1SubGrps = null;
            PrintItemGroups objChild2SubGrps = null;

            ////Write the Header of the data
            writer.AddStyleAttribute("padding-left", i.ToString() + "pt");

            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            // These attributes are queued after the div has opened, so they apply to the table
            // tag, not the div.
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            // This blank corner cell sits above the first column, which holds the row labels
            // written in the data rows.
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.Write("&nbsp;");
            writer.RenderEndTag();

            string strHeader = subGrp.Header;
            // The group's own item names come first in the header row. Each data row below repeats
            // this group's values under them.
            for (i = 0; i <= subGrp.PrintItems.Count - 1; i++)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                writer.AddAttribute("align", "center");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.Write(subGrp.PrintItems[i].Name.ToString());
                writer.RenderEndTag();
            }

            if (subGrp.SubGroups.Count > 0)
            {
                objChildSubGrps = subGrp.SubGroups;

                // Child column headers are taken from the structure of the first child only: its
                // items, and then its first one or two children. The data rows must produce the
                // same number of cells for the columns to line up.
                if (subGrp.SubGroups[0].PrintItems.Count > 0)
                {
                    // This gives one header per distinct item name across all children of
                    // `subGrp`, in the order each name is first seen.
                    arrPrintItemName = this.GetDistinctPrintItemName(subGrp);
                    for (i = 0; i <= arrPrintItemName.Length - 1; i++)
                    {
                        writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                        writer.AddAttribute("align", "center");
                        writer.RenderBeginTag(HtmlTextWriterTag.Td);
                        writer.Write(arrPrintItemName[i].ToString());
                        writer.RenderEndTag();
                    }
                }
                // The next level down is also read only through the first child, using that
                // child's own children as the source of names.
                if (objChildSubGrps[0].SubGroups.Count > 0)
                {
                    objChild1SubGrps = objChildSubGrps[0].SubGroups;
                    if (objChild1SubGrps[0].PrintItems.Count > 0)
                    {
                        arrPrintItemName = this.GetDistinctPrintItemName(objChildSubGrps[0]);
                        for (i = 0; i <= arrPrintItemName.Length - 1; i++)
                        {
                            writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                            writer.AddAttribute("align", "center");
                            writer.RenderBeginTag(HtmlTextWriterTag.Td);
                            writer.Write(arrPrintItemName[i].ToString());
                            writer.RenderEndTag();
                        }
                    }

                    ////scan 2nd sub group print items if any for print item header.
                    if (objChildSubGrps[0].SubGroups.Count > 1)
                    {
                        if (objChild1SubGrps[1].PrintItems.Count > 0)
                        {
                            arrPrintItemName = this.GetDistinctPrintItemName(objChildSubGrps[0]);
                            for (i = 0; i <= arrPrintItemName.Length - 1; i++)
                            {
                                writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                                writer.AddAttribute("align", "center");
                                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                writer.Write(arrPrintItemName[i].ToString());
                                writer.RenderEndTag();
                            }
                        }
                    }

                    // The third level is handled the same way, starting from the first child's
                    // first child.
                    if (objChild1SubGrps[0].SubGroups.Count > 0)
                    {
                        objChild2SubGrps = objChild1SubGrps[0].SubGroups;
                        if (objChild2SubGrps[0].PrintItems.Count > 0)
                        {
                            arrPrintItemName = this.GetDistinctPrintItemName(objChild1SubGrps[0]);
                            for (i = 0; i <= arrPrintItemName.Length - 1; i++)
                            {
                                writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                                writer.AddAttribute("align", "center");
                                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                writer.Write(arrPrintItemName[i].ToString());
                                writer.RenderEndTag();
                            }
                        }

                        ////scan 2nd sub group print items if any for print item header.
                        if (objChild1SubGrps[0].SubGroups.Count > 1)
                        {
                            // This reads the second child at this level, matching the data row
                            // written for it below.
                            if (objChild2SubGrps[1].PrintItems.Count > 0)
                            {
                                arrPrintItemName = this.GetDistinctPrintItemName((objChild1SubGrps[0]));
                                for (i = 0; i <= arrPrintItemName.Length - 1; i++)
                                {
                                    writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                                    writer.AddAttribute("align", "center");
                                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                    writer.Write(arrPrintItemName[i].ToString());
                                    writer.RenderEndTag();
                                }
                            }
                        }
                    }
                }
            }

            // This closes the header row. Everything from here on is data.
            writer.RenderEndTag();

            ////Write the data of the group and sub groups stored in the data structure.
            if (subGrp.SubGroups.Count > 0)
            {
                // Each child group becomes one data row, labelled with the child's header.
                for (j = 0; j <= subGrp.SubGroups.Count - 1; j++)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                    writer.AddAttribute("align", "center");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.Write(subGrp.SubGroups[j].Header);
                    writer.RenderEndTag();

                    // The parent's own values repeat on every child row so they stay under the
                    // parent's name columns written in the header.
                    for (i = 0; i <= subGrp.PrintItems.Count - 1; i++)
                    {
                        m_frmStatus.PerformStep();
                        writer.AddAttribute("align", "center");
                        writer.RenderBeginTag(HtmlTextWriterTag.Td);
                        writer.Write(string.IsNullOrEmpty(subGrp.PrintItems[i].Value.ToString().Trim()) ? "&nbsp;" : subGrp.PrintItems[i].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                        writer.RenderEndTag();
                    }

                    objChildSubGrps = subGrp.SubGroups;

                    if (objChildSubGrps[j].PrintItems.Count > 0)
                    {
                        // `GetPrintItemValue` returns one cell per distinct name of `subGrp`'s
                        // children, using a placeholder where a name is missing. This keeps the
                        // cells in step with the header written from
                        // `GetDistinctPrintItemName(subGrp)`.
                        arrPrintItemValue = this.GetPrintItemValue(subGrp, (objChildSubGrps[j]));
                        for (i = 0; i <= arrPrintItemValue.Length - 1; i++)
                        {
                            m_frmStatus.PerformStep();
                            writer.AddAttribute("align", "center");
                            writer.RenderBeginTag(HtmlTextWriterTag.Td);
                            writer.Write(arrPrintItemValue[i]);
                            writer.RenderEndTag();
                        }
                    }

                    if (objChildSubGrps[j].SubGroups.Count > 0)
                    {
                        // Unlike the header, the deeper levels here follow the current child `j`.
                        // Each child therefore fills its grandchild columns from its own first one
                        // or two children.
                        objChild1SubGrps = objChildSubGrps[j].SubGroups;
                        if (objChild1SubGrps[0].PrintItems.Count > 0)
                        {
                            arrPrintItemValue = this.GetPrintItemValue((objChildSubGrps[j]), objChild1SubGrps[0]);
                            for (i = 0; i <= arrPrintItemValue.Length - 1; i++)
                            {
                                m_frmStatus.PerformStep();
                                writer.AddAttribute("align", "center");
                                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                writer.Write(arrPrintItemValue[i]);
                                writer.RenderEndTag();
                            }
                        }

                        ////scan 2nd sub group print items if any.
                        if (objChildSubGrps[j].SubGroups.Count > 1)
                        {
                            if (objChild1SubGrps[1].PrintItems.Count > 0)
                            {
                                arrPrintItemValue = this.GetPrintItemValue((objChildSubGrps[j]), objChild1SubGrps[1]);
                                for (i = 0; i <= arrPrintItemValue.Length - 1; i++)
                                {
                                    m_frmStatus.PerformStep();
                                    writer.AddAttribute("align", "center");
                                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                    writer.Write(arrPrintItemValue[i]);
                                    writer.RenderEndTag();
                                }
                            }
                        }

                        if (objChild1SubGrps[0].SubGroups.Count > 0)
                        {
                            objChild2SubGrps = objChild1SubGrps[0].SubGroups;
                            if (objChild2SubGrps[0].PrintItems.Count > 0)
                            {
                                arrPrintItemValue = this.GetPrintItemValue((objChild1SubGrps[0]), objChild2SubGrps[0]);
                                for (i = 0; i <= arrPrintItemValue.Length - 1; i++)
                                {
                                    m_frmStatus.PerformStep();
                                    writer.AddAttribute("align", "center");
                                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                    writer.Write(arrPrintItemValue[i]);
                                    writer.RenderEndTag();
                                }
                            }

                            ////scan 2nd sub group print items if any.
                            if (objChild1SubGrps[0].SubGroups.Count > 1)
                            {
                                if (objChild2SubGrps[1].PrintItems.Count > 0)
                                {
                                    arrPrintItemValue = this.GetPrintItemValue((objChild1SubGrps[0]), objChild2SubGrps[1]);
                                    for (i = 0; i <= arrPrintItemValue.Length - 1; i++)
                                    {
                                        m_frmStatus.PerformStep();
                                        writer.AddAttribute("align", "center");
                                        writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                        writer.Write(arrPrintItemValue[i]);
                                        writer.RenderEndTag();
                                    }
                                }
                            }
                        }
                    }
                    // This closes the data row for child `j`.
                    writer.RenderEndTag();
                }
            }
            else
            {
                // A group without children becomes a single row: its header as the label, then its
                // own values.
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");

                writer.AddAttribute("align", "center");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.Write(subGrp.Header);
                writer.RenderEndTag();

                for (i = 0; i <= subGrp.PrintItems.Count - 1; i++)
                {
                    m_frmStatus.PerformStep();
                    writer.AddAttribute("align", "center");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.Write(string.IsNullOrEmpty(subGrp.PrintItems[i].Value.ToString().Trim()) ? "&nbsp;" : subGrp.PrintItems[i].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }
            // This closes the table; the next `RenderEndTag` closes the indented div.
            writer.RenderEndTag();

            writer.RenderEndTag();
        }

        /// <summary>
        /// To get the distinct print items to keep the log of the unique properties of the class (For e.g. channels etc)
        /// </summary>
        /// <param name="subGrp">Print Item Group</param>
        /// <returns>Array of String of the unique items</returns>
        private string[] GetDistinctPrintItemName(PrintItemGroup subGrp)
        {
            //variables
            string[] distinctPrintItemName = new string[1];
            // The result array starts with one slot, which the first loop fills with a seed name.
            // This seed is then also matched in the second loop, so it is not added twice.
            bool distinctPrintItemNameExists = false;

            //loop for the subgroup of the sub group and get the first record from the atleast one child to load the header
            for (int i = 0; i <= subGrp.SubGroups.Count - 1; i++)
            {
                // The seed is the first item name of the first child that has any items. If no
                // child has items, the slot stays null and the method returns that one-element
                // array.
                if (subGrp.SubGroups[i].PrintItems.Count > 0)
                {
                    distinctPrintItemName[0] = subGrp.SubGroups[i].PrintItems[0].Name;
                    break;
                }
            }
            ////Go thru complete structure and find the unique print items 
            for (int i = 0; i <= subGrp.SubGroups.Count - 1; i++)
            {
                // Every item of every child is checked against the names collected so far.
                for (int j = 0; j <= subGrp.SubGroups[i].PrintItems.Count - 1; j++)
                {
                    distinctPrintItemNameExists = false;
                    //loop for the unique record from the array if it does not exist only add to it
                    for (int k = 0; k <= distinctPrintItemName.Length - 1; k++)
                    {
                        // The comparison trims both sides, so names that differ only in
                        // surrounding spaces count as the same. The stored name keeps its original
                        // spacing.
                        if (subGrp.SubGroups[i].PrintItems[j].Name.Trim() == distinctPrintItemName[k].Trim())
                        {
                            distinctPrintItemNameExists = true;
                            break;
                        }
                    }
                    if (!distinctPrintItemNameExists)
                    {
                        // The array grows by one for each new name. For example, children with
                        // names {A, B} and {B, C} produce [A, B, C].
                        System.Array.Resize(ref distinctPrintItemName, distinctPrintItemName.Length + 1);
                        distinctPrintItemName[distinctPrintItemName.Length - 1] = subGrp.SubGroups[i].PrintItems[j].Name.ToString();
                    }
                }
            }
            // The names come back in first-seen order, which is the column order that
            // `HTMLWriteGridData` writes in its header row.
            return (distinctPrintItemName);
        }

        /// <summary>
        /// To get the print item value to write to the writer
        /// </summary>
        /// <param name="subGrp">Print Item Group</param>
        /// <param name="subPrintItem">Print Items that contains the same unique print items</param>
        /// <returns>Array of string contains the values of the same print items </returns>
        private string[] GetPrintItemValue(PrintItemGroup subGrp, PrintItemGroup subPrintItem)
        {
            //variables
            string[] arrPrintItemName = new string[0];
            string[] arrPrintItemValue = new string[1];
            int intpos = 0;
            bool isFound = false;

            //Loop for the Sub groups of the sub group and get the unique print item names to make a match with the values; take out only atleast one Parent as all parents have the same print item names.
            for (int i = 0; i <= subGrp.SubGroups.Count - 1; i++)
            {
                // The loop only checks that at least one child has items; the name list is
                // computed once from the whole of `subGrp`. If no child has items, the name list
                // stays empty and the one-slot array allocated at the start is returned unchanged.
                if (subGrp.SubGroups[i].PrintItems.Count > 0)
                {
                    arrPrintItemName = this.GetDistinctPrintItemName(subGrp);
                    break;
                }
            }

            //loop for the unique print item names and get all the values; if no value found then just continue blank
            intpos = 0;
            for (int i = 0; i <= arrPrintItemName.Length - 1; i++)
            {
                // The array is grown to `intpos + 1` on each pass, so it ends up with exactly one
                // slot per distinct name.
                System.Array.Resize(ref arrPrintItemValue, intpos + 1);
                isFound = false;
                for (int j = 0; j <= subPrintItem.PrintItems.Count - 1; j++)
                {
                    // This is a trimmed comparison, as in `GetDistinctPrintItemName`. If several
                    // items share a name, the first one wins.
                    if (arrPrintItemName[i].Trim() == subPrintItem.PrintItems[j].Name.Trim())
                    {
                        // Values are escaped the same way as elsewhere: blank values become a
                        // non-breaking space, and angle brackets are replaced.
                        arrPrintItemValue[intpos] = string.IsNullOrEmpty(subPrintItem.PrintItems[j].Value.ToString().Trim()) ? "&nbsp;" : subPrintItem.PrintItems[j].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;");
                        isFound = true;
                        break;
                    }
                }
                if (!isFound)
                {
                    // A name that `subPrintItem` does not have still gets a blank cell, so the
                    // following columns stay aligned. For example, names [A, B, C] against items
                    // {B = "5", C = ""} give [&nbsp;, 5, &nbsp;].
                    arrPrintItemValue[intpos] = "&nbsp;";
                }
                intpos++;
            }
            return (arrPrintItemValue);
        }

        /// <summary>
        /// To load the data and keep the event buffer sorted on the descending order
        /// </summary>
        /// <param name="subGroups">Print Items</param>
        private void EventBufferDataSorting(PrintItemGroups subGroups)
        {
            //variables
            DataSet dataSet = new DataSet();
            DataTable dataTable = new DataTable();
            DataColumn dataColumn = new DataColumn();
            DataRow dataRow = null;
            DataView dataView = null;
            int panelType = 0;
            string dateColName = "";
            string notUsedText = "";

            try
            {
                //getting panel type of the account
                panelType = this.m_Account.Panel.Type.ID;

                // The panel type ID selects which item name holds the event time. IDs not listed
                // here leave `dateColName` empty.
                switch (panelType)
                {
                    case 2:
                    case 6:
                    case 70:
                    case 80:
                        dateColName = "Event DateTime";
                        break;
                    case 50:
                    case 51:
                    case 90:
                    case 91:
                    case 103:
                    case 110:
                    case 115:
                    case 120:
                    case 125:
                        dateColName = "DateTime";
                        break;
                    case 1:
                        dateColName = "Day Of Week";
                        break;
                    case 5:
                        dateColName = "Date";
                        break;
                }

                // `notUsedText` is what the time column shows when a row has no valid date. IDs
                // not listed here leave it empty.
                switch (panelType)
                {
                    case 2:
                    case 5:
                    case 6:
                    case 50:
                    case 51:
                    case 70:
                    case 80:
                    case 90:
                    case 91:
                    case 103:
                        notUsedText = "Off";
                        break;
                    case 110:
                    case 115:
                    case 120:
                    case 125:
                        notUsedText = "&nbsp;";
                        break;
                }

                ////Creat Table
                dataColumn.ColumnName = "Events";
                // The first column holds each event's subgroup header and is written in bold as
                // the row label.
                dataColumn.DataType = System.Type.GetType("System.String");
                dataTable.Columns.Add(dataColumn);

                // All column names come from the first subgroup's items, in order.
                for (short j = 1; j <= subGroups[0].PrintItems.Count; j++)
                {
                    dataColumn = new DataColumn();
                    dataColumn.ColumnName = subGroups[0].PrintItems[j - 1].Name;
                    // The time column is typed as `DateTime` so that sorting the view orders rows
                    // by time instead of by text.
                    if (dataColumn.ColumnName == dateColName)
                    {
                        dataColumn.DataType = System.Type.GetType("System.DateTime");
                    }
                    else
                    {
                        dataColumn.DataType = System.Type.GetType("System.String");
                    }
                    dataTable.Columns.Add(dataColumn);
                }

                ////Load Table From Event B Objects
                for (int i = 0; i <= subGroups.Count - 1; i++)
                {
                    dataRow = dataTable.NewRow();
                    dataRow["Events"] = subGroups[i].Header;

                    for (short j = 0; j <= subGroups[i].PrintItems.Count - 1; j++)
                    {
                        // Columns are matched by position against the first subgroup. Each
                        // subgroup must therefore list its items in the same order and have no
                        // more items than the first.
                        if (subGroups[0].PrintItems[j].Name == dateColName)
                        {
                            var dateTimeValue = default(DateTime);
                            // The parsed time is formatted back into text before being stored in
                            // the `DateTime` column.
                            if (DateTime.TryParse(subGroups[i].PrintItems[j].Value, out dateTimeValue))
                            {
                                dataRow[subGroups[0].PrintItems[j].Name] = dateTimeValue.ToString("dddd, MMMM dd, yyyy h:mm:ss tt");
                            }
                            else
                            {
                                // An unparsable time is stored as `DBNull`, which is later shown
                                // as `notUsedText`.
                                dataRow[subGroups[0].PrintItems[j].Name] = System.DBNull.Value;
                            }
                        }
                        else
                        {
                            // Other values are escaped when stored, so they are written out later
                            // without further changes.
                            dataRow[subGroups[0].PrintItems[j].Name] = string.IsNullOrEmpty(subGroups[i].PrintItems[j].Value.ToString()) ? "&nbsp;" : subGroups[i].PrintItems[j].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;");
                        }
                    }
                    dataTable.Rows.Add(dataRow);
                }

                ////Load Table To Dataset
                dataSet.Tables.Add(dataTable);

                ////Sort Tables
                dataView = new DataView(dataSet.Tables[0]);
                // Newest events come first. If the panel type set no time column, the view is left
                // unsorted.
                if (dateColName != "")
                    dataView.Sort = dateColName + " Desc";

                ////Write data to HTML page
                for (int i = 0; i <= dataView.Table.Rows.Count - 1; i++)
                {
                    // Only `tr` rows are written here, so this relies on the caller having already
                    // opened the enclosing table.
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    for (int j = 0; j <= dataView.Table.Columns.Count - 1; j++)
                    {
                        m_frmStatus.PerformStep();
                        writer.AddAttribute("align", "center");
                        // Only the first cell of each row, the event label, is bold.
                        if (j == 0)
                        {
                            writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                        }
                        writer.RenderBeginTag(HtmlTextWriterTag.Td);
                        if (dataView.Table.Columns[j].ColumnName == dateColName)
                        {
                            // `DBNull` is not a date, so a time that failed to parse is written as
                            // `notUsedText`.
                            if (Information.IsDate(dataView[i][j]))
                            {
                                writer.Write(Strings.Format(dataView[i][j], "dddd, MMMM dd, yyyy h:mm:ss tt").ToString());
                            }
                            else
                            {
                                writer.Write(notUsedText);
                            }
                        }
                        else
                        {
                            writer.Write(System.Convert.ToString(dataView[i][j]));
                        }
                        writer.RenderEndTag();
                    }
                    writer.RenderEndTag();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Archive Properties
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnArchiveEvents_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.SaveFileDialog sdlgArchive = new System.Windows.Forms.SaveFileDialog();

            try
            {
                // At least one item must be checked in the tree; otherwise the user is told so and
                // nothing is saved.
                if (!this.tvwPrintItems.NodeIsChecked())
                {
                    MessageBox.Show(ResourceStrings.LoadString("FRMPRNT_SELECTONEPROP"), ResourceStrings.LoadString("FRMPRNT_ARCHIVE"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The dialog offers only .htm files and requires the chosen folder to exist.
                sdlgArchive.Filter = "HTML files(*.htm)|*.htm";
                sdlgArchive.FilterIndex = 1;
                sdlgArchive.CheckPathExists = true;

                if (sdlgArchive.ShowDialog() == DialogResult.OK)
                {
                    // The archive flag and target path are set on the form before the print
                    // handler is called on the same thread, so they are in place throughout that
                    // call.
                    this.m_bArchivePropsOnly = true;
                    this.m_strArchivePath = sdlgArchive.FileName;
                    this.btnPrint_Click(sender, e);
                }
                // The flag is cleared whether or not the dialog was confirmed, so later print
                // clicks run with `m_bArchivePropsOnly` false.
                this.m_bArchivePropsOnly = false;

                sdlgArchive.Dispose();
                sdlgArchive = null;
            }

            catch (Exception exg)
            {
                // The error box shows the message followed by the full exception text, including
                // its stack trace.
                MessageBox.Show(this, ResourceStrings.LoadString("FRMPRNT_UNEXPERR") + exg.Message + Environment.NewLine + exg.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
