/*
 * Renders an account's print data as HTML through the form's shared writer, with m_frmStatus
 * stepped once for each value cell. HTMLWriteGridData turns a group into a bordered table. Its
 * header row holds the group's own item names and then columns for up to three nested levels of
 * subgroups. Each body row fills those columns in the same order, using GetDistinctPrintItemName
 * for the column names and GetPrintItemValue for the aligned cells. EventBufferDataSorting writes
 * only rows into a table the caller already has open, sorted newest first by a timestamp column
 * chosen from the panel type. btnArchiveEvents_Click asks for an .htm path and then runs the print
 * handler with the archive flag and path set.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Management;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.VisualBasic;
using EDUIWorkflowInterfaces;
using EDUIRes;

namespace EDUI
{
    public partial class frmPrintAccount : System.Windows.Forms.Form
    {
        // This function write HTML data 
        private void HTMLWriteGridData(PrintItemGroup subGrp, int iHeaderLevel)
        {

            // Writes one group as a bordered table inside a div indented 20pt per header level, so
            // level 2 gives padding-left:40pt. Only the first subgroup at each nested level
            // decides which column blocks the header gets (plus a second block when a second
            // sibling has items), so the layout expects sibling subgroups to share that shape.
            int iStrLeftPadding = 0;

            iStrLeftPadding = iHeaderLevel * 20;

            string[] strDistPrintItemName = null;
            string[] strPrintValue = null;
            PrintItemGroups subLevel1Grp = null;
            PrintItemGroups subLevel2Grp = null;
            PrintItemGroups subLevel3Grp = null;

            // HtmlTextWriter queues AddAttribute and AddStyleAttribute values for the next
            // RenderBeginTag, so each must come right before the tag it belongs to; moving one
            // would put the style on the wrong element.
            writer.AddStyleAttribute("padding-left", iStrLeftPadding + "pt");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            // The font styles are queued together with the border and cellspacing attributes, so
            // all of them land on the table tag, not on the div.
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");

            writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            // The empty corner cell sits above the column of row labels (the subgroup headers)
            // written in the body rows.
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.Write("&nbsp;");
            writer.RenderEndTag();

            // One bold column for each item of the group itself; the body rows repeat these same
            // values on every subgroup row.
            for (int i = 0; i < subGrp.PrintItems.Count; i++)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                writer.AddAttribute("align", "center");

                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.Write(subGrp.PrintItems[i].Name.ToString());
                writer.RenderEndTag();
            }

            if (subGrp.SubGroups.Count > 0)
            {

                // Level-one columns are the distinct names across all of subGrp's subgroups, but
                // whether they appear at all depends only on the first subgroup having items.
                subLevel1Grp = subGrp.SubGroups;

                if (subGrp.SubGroups[0].PrintItems.Count > 0)
                {
                    strDistPrintItemName = GetDistinctPrintItemName(subGrp);

                    for (int i = 0; i < strDistPrintItemName.Length; i++)
                    {
                        writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                        writer.AddAttribute("align", "center");

                        writer.RenderBeginTag(HtmlTextWriterTag.Td);
                        writer.Write(strDistPrintItemName[i].ToString());
                        writer.RenderEndTag();
                    }
                }


                // Deeper levels follow only the first subgroup's chain: level-two column names
                // come from subLevel1Grp[0]'s subgroups.
                if (subLevel1Grp[0].SubGroups.Count > 0)
                {
                    subLevel2Grp = subLevel1Grp[0].SubGroups;

                    if (subLevel2Grp[0].PrintItems.Count > 0)
                    {
                        strDistPrintItemName = GetDistinctPrintItemName(subLevel1Grp[0]);

                        for (int i = 0; i < strDistPrintItemName.Length; i++)
                        {
                            writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                            writer.AddAttribute("align", "center");

                            writer.RenderBeginTag(HtmlTextWriterTag.Td);
                            writer.Write(strDistPrintItemName[i].ToString());
                            writer.RenderEndTag();
                        }
                    }

                    // The && short-circuit keeps subLevel2Grp[1] from being read when there is
                    // only one level-two subgroup. When a second one has items, the same name set
                    // is written again as a second block of columns, which the body fills from the
                    // second level-two subgroup.
                    if (subLevel1Grp[0].SubGroups.Count > 1 && subLevel2Grp[1].PrintItems.Count > 0)
                    {
                        strDistPrintItemName = GetDistinctPrintItemName(subLevel1Grp[0]);

                        for (int i = 0; i < strDistPrintItemName.Length; i++)
                        {
                            writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                            writer.AddAttribute("align", "center");

                            writer.RenderBeginTag(HtmlTextWriterTag.Td);
                            writer.Write(strDistPrintItemName[i].ToString());
                            writer.RenderEndTag();
                        }
                    }

                    // Level three repeats the same pattern under the first level-two subgroup,
                    // again with up to two blocks of columns.
                    if (subLevel2Grp[0].SubGroups.Count > 0)
                    {
                        subLevel3Grp = subLevel2Grp[0].SubGroups;

                        if (subLevel3Grp[0].PrintItems.Count > 0)
                        {
                            strDistPrintItemName = GetDistinctPrintItemName(subLevel2Grp[0]);

                            for (int i = 0; i < strDistPrintItemName.Length; i++)
                            {
                                writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                                writer.AddAttribute("align", "center");

                                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                writer.Write(strDistPrintItemName[i].ToString());
                                writer.RenderEndTag();
                            }
                        }

                        if (subLevel2Grp[0].SubGroups.Count > 1 && subLevel3Grp[1].PrintItems.Count > 0)
                        {
                            strDistPrintItemName = GetDistinctPrintItemName(subLevel2Grp[0]);

                            for (int i = 0; i < strDistPrintItemName.Length; i++)
                            {
                                writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                                writer.AddAttribute("align", "center");

                                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                writer.Write(strDistPrintItemName[i].ToString());
                                writer.RenderEndTag();
                            }
                        }
                    }
                }
            }

            // RenderEndTag closes the most recently opened tag, so every cell above must already
            // be closed for this to end the header row.
            writer.RenderEndTag(); // For Events row

            if (subGrp.SubGroups.Count > 0)
            {
                // One body row for each level-one subgroup, labelled with its Header; the cells
                // then follow the header's order: parent values, level-one block, then the
                // level-two and level-three blocks.
                for (int i = 0; i < subGrp.SubGroups.Count; i++)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                    writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                    writer.AddAttribute("align", "center");

                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.Write(subGrp.SubGroups[i].Header);
                    writer.RenderEndTag();

                    // The parent's own values are repeated on each subgroup row so they line up
                    // under the parent's column names.
                    for (int j = 0; j < subGrp.PrintItems.Count; j++)
                    {
                        m_frmStatus.PerformStep();

                        writer.AddAttribute("align", "center");

                        writer.RenderBeginTag(HtmlTextWriterTag.Td);
                        // A blank value becomes "&nbsp;" so that bordered cells still render. Only
                        // < and > are escaped.
                        writer.Write(string.IsNullOrEmpty(subGrp.PrintItems[j].Value.ToString().Trim()) ? "&nbsp;" : subGrp.PrintItems[j].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                        writer.RenderEndTag();
                    }
                    subLevel1Grp = subGrp.SubGroups;

                    // GetPrintItemValue returns one cell for each distinct level-one name and
                    // fills gaps with "&nbsp;", so a subgroup lacking some items still matches the
                    // header's width. Its values come back already escaped and are written as they
                    // are.
                    if (subLevel1Grp[i].PrintItems.Count > 0)
                    {
                        strPrintValue = GetPrintItemValue(subGrp, subLevel1Grp[i]);

                        for (int j = 0; j < strPrintValue.Length; j++)
                        {
                            m_frmStatus.PerformStep();

                            writer.AddAttribute("align", "center");

                            writer.RenderBeginTag(HtmlTextWriterTag.Td);
                            writer.Write(strPrintValue[j]);
                            writer.RenderEndTag();
                        }
                    }


                    // The names for these cells are computed from subLevel1Grp[i]'s subgroups,
                    // while the header's came from subLevel1Grp[0]'s, so both must yield the same
                    // names for the cells to line up under their headings.
                    if (subLevel1Grp[i].SubGroups.Count > 0)
                    {
                        subLevel2Grp = subLevel1Grp[i].SubGroups;

                        if (subLevel2Grp[0].PrintItems.Count > 0)
                        {
                            strPrintValue = GetPrintItemValue(subLevel1Grp[i], subLevel2Grp[0]);

                            for (int j = 0; j < strPrintValue.Length; j++)
                            {
                                m_frmStatus.PerformStep();

                                writer.AddAttribute("align", "center");

                                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                writer.Write(strPrintValue[j]);
                                writer.RenderEndTag();
                            }
                        }


                        // The same short-circuit guards subLevel2Grp[1]; the second level-two
                        // subgroup fills the second block of level-two columns.
                        if (subLevel1Grp[i].SubGroups.Count > 1 && subLevel2Grp[1].PrintItems.Count > 0)
                        {
                            strPrintValue = GetPrintItemValue(subLevel1Grp[i], subLevel2Grp[1]);

                            for (int j = 0; j < strPrintValue.Length; j++)
                            {
                                m_frmStatus.PerformStep();

                                writer.AddAttribute("align", "center");

                                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                writer.Write(strPrintValue[j]);
                                writer.RenderEndTag();
                            }
                        }

                        // Level three reads only from this row's first level-two subgroup,
                        // matching the header, which also followed the first level-two subgroup.
                        if (subLevel2Grp[0].SubGroups.Count > 0)
                        {
                            subLevel3Grp = subLevel2Grp[0].SubGroups;

                            if (subLevel3Grp[0].PrintItems.Count > 0)
                            {
                                strPrintValue = GetPrintItemValue(subLevel2Grp[0], subLevel3Grp[0]);

                                for (int j = 0; j < strPrintValue.Length; j++)
                                {
                                    m_frmStatus.PerformStep();

                                    writer.AddAttribute("align", "center");

                                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                    writer.Write(strPrintValue[j]);
                                    writer.RenderEndTag();
                                }
                            }


                            if (subLevel2Grp[0].SubGroups.Count > 1 && subLevel3Grp[1].PrintItems.Count > 0)
                            {
                                strPrintValue = GetPrintItemValue(subLevel2Grp[0], subLevel3Grp[1]);

                                for (int j = 0; j < strPrintValue.Length; j++)
                                {
                                    m_frmStatus.PerformStep();

                                    writer.AddAttribute("align", "center");

                                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                                    writer.Write(strPrintValue[j]);
                                    writer.RenderEndTag();
                                }
                            }
                        }
                    }

                    writer.RenderEndTag();
                }

            }
            else
            {
                // With no subgroups, the table gets a single body row: the group's own Header as
                // the label, then its own values.
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
                writer.AddAttribute("align", "center");

                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.Write(subGrp.Header);
                writer.RenderEndTag();

                for (int i = 0; i < subGrp.PrintItems.Count; i++)
                {
                    m_frmStatus.PerformStep();

                    writer.AddAttribute("align", "center");

                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.Write(string.IsNullOrEmpty(subGrp.PrintItems[i].Value.ToString().Trim()) ? "&nbsp;" : subGrp.PrintItems[i].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }

            // Tags close in reverse order of opening: first the table, then the padded div.
            writer.RenderEndTag();
            writer.RenderEndTag();
        }

        // This function collects the distinct print item names of the given group's sub groups
        private string[] GetDistinctPrintItemName(PrintItemGroup subGrp)
        {
            // Names come back in first-seen order across the subgroups and are compared after
            // trimming, so "A" and "A " count as one and the first spelling is kept. For example,
            // subgroups holding {A, B} and {B, C} give {A, B, C}. If no subgroup has items, the
            // single starting slot stays null.
            string[] strDistinctPrintItem = new string[1];
            bool blnIsMatchFound = false;

            for (int i = 0; i < subGrp.SubGroups.Count; i++)
            {
                // The seed gives the comparison loop something to match against; when the main
                // loop meets that same name again it finds it and doesn't add a duplicate.
                if (subGrp.SubGroups[i].PrintItems.Count > 0)
                {
                    strDistinctPrintItem[0] = subGrp.SubGroups[i].PrintItems[0].Name;
                    break;
                }
            }

            for (int i = 0; i < subGrp.SubGroups.Count; i++)
            {
                for (int j = 0; j < subGrp.SubGroups[i].PrintItems.Count; j++)
                {
                    blnIsMatchFound = false;

                    for (int k = 0; k < strDistinctPrintItem.Length; k++)
                    {
                        if (subGrp.SubGroups[i].PrintItems[j].Name.Trim() == strDistinctPrintItem[k].Trim())
                        {
                            blnIsMatchFound = true;
                            break;
                        }
                    }

                    if (!blnIsMatchFound)
                    {
                        // The array grows by one for each new name, so each lookup scans every
                        // name found so far.
                        Array.Resize(ref strDistinctPrintItem, strDistinctPrintItem.Length + 1);
                        strDistinctPrintItem[strDistinctPrintItem.Length - 1] = subGrp.SubGroups[i].PrintItems[j].Name.ToString();
                    }
                }
            }
            return strDistinctPrintItem;
        }

        // GetPrintItemValue
        // This function use to get PrintItem Value
        private string[] GetPrintItemValue(PrintItemGroup subGrp, PrintItemGroup subPrintItem)
        {
            // strPrintItem stays empty unless some subgroup of subGrp has items. In that case the
            // loop below doesn't run, and the one-element array from the next line is returned
            // with its slot unset.
            string[] strPrintItem = new string[0];
            string[] strPrintValue = new string[1];
            int j = 0;
            bool blnIsMatchFound = false;

            // This loop only tests whether any subgroup has items; the break means
            // GetDistinctPrintItemName runs at most once.
            for (int i = 0; i < subGrp.SubGroups.Count; i++)
            {
                if (subGrp.SubGroups[i].PrintItems.Count > 0)
                {
                    strPrintItem = GetDistinctPrintItemName(subGrp);
                    break;
                }
            }

            j = 0;
            // There is one output cell for each distinct column name, in the same order as the
            // header. A column the item group doesn't have gets "&nbsp;", so the row is never
            // shorter than the header. For example, with columns {A, B, C} and an item group
            // holding only C=5, the result is {"&nbsp;", "&nbsp;", "5"}.
            for (int i = 0; i < strPrintItem.Length; i++)
            {
                // j advances once per name, so it always equals i, and the array ends up exactly
                // strPrintItem.Length long.
                Array.Resize(ref strPrintValue, j + 1);

                blnIsMatchFound = false;
                for (int k = 0; k < subPrintItem.PrintItems.Count; k++)
                {
                    // Names are compared after trimming; if subPrintItem holds the same name
                    // twice, the break makes the first match win.
                    if (strPrintItem[i].Trim() == subPrintItem.PrintItems[k].Name.Trim())
                    {
                        strPrintValue[j] = string.IsNullOrEmpty(subPrintItem.PrintItems[k].Value.ToString().Trim()) ? "&nbsp;" : subPrintItem.PrintItems[k].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;");
                        blnIsMatchFound = true;
                        break;
                    }
                }

                if (!blnIsMatchFound)
                {
                    strPrintValue[j] = "&nbsp;";
                }
                j++;
            }
            return strPrintValue;
        }

        // This method will allow events to be printed by date and time, newest first
        private void EventBufferDataSorting(PrintItemGroups subGroups)
        {
            // Copies the event groups into a DataTable so that a DataView can sort them by the
            // timestamp column, then writes one HTML row per group in the view's order. No table
            // tag is written here. The columns are "Events" for the group header, followed by the
            // first group's item names.
            DataSet myDataSet = new DataSet();
            DataTable myTable = new DataTable();
            DataColumn myDataColumn = new DataColumn();
            DataRow myDataRow = null;
            DataView myDataView = null;
            int intType = 0;
            string strColToSort = "";
            string noDate = "";

            try
            {
                // The panel type's ID picks which column holds the timestamp. For an ID not
                // listed, strColToSort stays "", no column gets the DateTime type, and the view is
                // left unsorted.
                intType = m_Account.Panel.Type.ID;

                // Column to sort by, depending on the panel type
                switch (intType)
                {
                    case 2:
                    case 6:
                    case 70:
                    case 80:
                        strColToSort = "Event DateTime";
                        break;
                    case 50:
                    case 51:
                    case 90:
                        strColToSort = "DateTime";
                        break;
                    case 1:
                        strColToSort = "Day Of Week";
                        break;
                    case 5:
                        strColToSort = "Date";
                        break;
                    case 103:
                        strColToSort = "DateTime";
                        break;
                    case 91:
                        strColToSort = "DateTime";
                        break;
                    case 110:
                    case 115:
                    case 120:
                    case 125:
                        strColToSort = "DateTime";
                        break;
                }

                // noDate is written in the sort column when a cell holds no date: "Off" for the
                // first list of types and "&nbsp;" for the second. A type in neither list, such as
                // 1, leaves it as "", so those cells print empty.
                switch (intType)
                {
                    case 2:
                    case 5:
                    case 6:
                    case 50:
                    case 51:
                    case 80:
                    case 90:
                    case 70:
                    case 91:
                    case 103:
                        noDate = "Off";
                        break;
                    case 110:
                    case 115:
                    case 120:
                    case 125:
                        noDate = "&nbsp;";
                        break;
                } //switch

                // "Events" goes first so that column 0 is the label column, which is rendered bold
                // below.
                myDataColumn.ColumnName = "Events";
                myDataColumn.DataType = Type.GetType("System.String");
                myTable.Columns.Add(myDataColumn);

                for (int i = 1; i <= subGroups[0].PrintItems.Count; i++)
                {
                    myDataColumn = new DataColumn();
                    myDataColumn.ColumnName = subGroups[0].PrintItems[(i - 1)].Name;

                    // Only the column whose name exactly equals strColToSort (case-sensitive,
                    // untrimmed) gets the DateTime type, which makes the view sort that column as
                    // dates rather than as text.
                    if (myDataColumn.ColumnName == strColToSort)
                        myDataColumn.DataType = Type.GetType("System.DateTime");
                    else
                        myDataColumn.DataType = Type.GetType("System.String");

                    myTable.Columns.Add(myDataColumn);
                }

                for (int i = 0; i <= subGroups.Count - 1; i++)
                {
                    myDataRow = myTable.NewRow();
                    myDataRow["Events"] = subGroups[i].Header;

                    for (int j = 0; j <= subGroups[i].PrintItems.Count - 1; j++)
                    {
                        // Values are placed by position: item j of every group goes into the
                        // column named after item j of the first group. Each group therefore needs
                        // the same item order as the first and no more items than it.
                        if (subGroups[0].PrintItems[j].Name == strColToSort)
                        {
                            DateTime dateVal;
                            // Text that doesn't parse as a date is stored as DBNull; it then fails
                            // the IsDate check below and prints as noDate.
                            if (DateTime.TryParse(subGroups[i].PrintItems[j].Value, out dateVal))
                                myDataRow[subGroups[0].PrintItems[j].Name] = dateVal.ToString("dddd, MMMM dd, yyyy h:mm:ss tt");
                            else
                                myDataRow[subGroups[0].PrintItems[j].Name] = DBNull.Value;
                        }
                        else
                        {
                            // Unlike the grid cells, this blank check doesn't trim, so a value
                            // made only of spaces is kept as spaces rather than turned into
                            // "&nbsp;".
                            myDataRow[subGroups[0].PrintItems[j].Name] = string.IsNullOrEmpty(subGroups[i].PrintItems[j].Value.ToString()) ? "&nbsp;" : subGroups[i].PrintItems[j].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;");
                        }
                    }

                    myTable.Rows.Add(myDataRow);
                }

                myDataSet.Tables.Add(myTable);

                myDataView = new DataView(myDataSet.Tables[0]);
                if (strColToSort != "")
                    myDataView.Sort = (strColToSort + " Desc");

                // The row count is read from the table, but rows are indexed through the view, so
                // cells come out in sorted order. The view has no filter, so both counts match.
                for (int rowCtr = 0; rowCtr <= myDataView.Table.Rows.Count - 1; rowCtr++)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                    for (int colCtr = 0; colCtr <= myDataView.Table.Columns.Count - 1; colCtr++)
                    {
                        m_frmStatus.PerformStep();

                        writer.AddAttribute("align", "center");
                        // Bold applies only to column 0, the Events label.
                        if (colCtr == 0)
                            writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");

                        writer.RenderBeginTag(HtmlTextWriterTag.Td);

                        if (myDataView.Table.Columns[colCtr].ColumnName == strColToSort)
                        {
                            // Don't put time in columns that don't have a time or date
                            if (Information.IsDate(myDataView[rowCtr][colCtr]))
                                writer.Write(Strings.Format((myDataView[rowCtr][colCtr]), "dddd, MMMM dd, yyyy h:mm:ss tt").ToString());
                            else
                                writer.Write(noDate);
                        }
                        else
                        {
                            // Values in the other columns were already blank-replaced and escaped
                            // when loaded, so they are written unchanged.
                            writer.Write(Convert.ToString(myDataView[rowCtr][colCtr]));
                        }
                        writer.RenderEndTag();
                    }

                    writer.RenderEndTag();
                }

            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        // button   "Archive Events"
        private void btnArchiveEvents_Click(object sender, System.EventArgs e)
        {
            // Needs at least one checked node in tvwPrintItems; otherwise it shows a message and
            // returns without opening the dialog.
            SaveFileDialog dlgSaveFile = new SaveFileDialog();
            try
            {
                if (tvwPrintItems.NodeIsChecked() == false)
                {
                    MessageBox.Show(ResourceStrings.LoadString("FRMPRNT_SELECTONEPROP"), ResourceStrings.LoadString("FRMPRNT_ARCHIVE"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Only ".htm" files are offered, and CheckPathExists makes the dialog reject a
                // path whose folder doesn't exist.
                dlgSaveFile.Filter = "HTML files(*.htm)|*.htm";
                dlgSaveFile.FilterIndex = 1;
                dlgSaveFile.CheckPathExists = true;

                if (dlgSaveFile.ShowDialog() == DialogResult.OK)
                {
                    // The flag and path are set before btnPrint_Click runs with the same sender
                    // and arguments, and the flag is cleared after that call returns. Both are in
                    // effect only for the length of that call.
                    m_bArchivePropsOnly = true;
                    m_strArchivePath = dlgSaveFile.FileName;
                    this.btnPrint_Click(sender, e);
                }

                // Also runs when the dialog is cancelled, so the flag is false after either
                // outcome.
                m_bArchivePropsOnly = false;

                dlgSaveFile.Dispose();
                dlgSaveFile = null;
            }
            catch (Exception ex)
            {
                // The text joins a localized prefix, the exception message and the exception's
                // full ToString output, which includes its stack trace.
                MessageBox.Show(this, ResourceStrings.LoadString("FRMPRNT_UNEXPERR") + ex.Message + Environment.NewLine + ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
    // end of class frmPrintAccount
}
// end of namespace EDUI
