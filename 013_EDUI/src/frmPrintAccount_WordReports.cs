/*
 * Writes a tree of print groups into the form's Word document. WordPrintObject hands each
 * top-level group to WordPrintCategories. WordPrintSubGroup writes a group's header and items,
 * then recurses into its children. Array groups are laid out as a single table by
 * WordPrintSubGroupArray. m_frmStatus is stepped once per table value and once per skipped user
 * code.
 */
using System;
using System.Windows.Forms;

namespace EDUI
{
    partial class frmPrintAccount
    {
        #region Word Print Procedures

        private void WordPrintSubGroupArray(PrintItemGroups subGroups, int iHeaderLevel)
        {
            if (subGroups.Count > 0)
            {
                dynamic header_table = null;
                dynamic paragraph = null;
                int Rows = 0;
                int Columns = 0;

                // Table size comes from the first subgroup: one label column plus one column per
                // item, and one header row plus one row per subgroup. For example, 3 subgroups of
                // 4 items give 4 rows by 5 columns.
                Columns = subGroups[0].PrintItems.Count + 1;
                Rows = subGroups.Count + 1;
                dynamic range = null;
                int beginCollapseStart = wordDoc.Bookmarks.Item(endOfDoc).Start;

                // Insert a paragraph and a table.
                if (wordDoc.Paragraphs.Last.Range.Tables.Count > 0)
                    paragraph = wordDoc.Paragraphs.Add();
                // When the last paragraph lies inside a table, an extra paragraph is added first
                // so the new table does not join the previous one. The table is then built in the
                // fresh last paragraph.
                paragraph = wordDoc.Paragraphs.Add();
                paragraph = wordDoc.Paragraphs.Last;
                // Indent is a quarter inch per header level, so level 2 gives 0.5 inch.
                paragraph.LeftIndent = wordApp.InchesToPoints(Convert.ToDouble(iHeaderLevel * 0.25));
                paragraph.SpaceBefore = 0;
                paragraph.SpaceAfter = 0;
                range = paragraph.Range;

                header_table = paragraph.Range.Tables.Add(range, Rows, Columns, 1, 1);

                // Set the header table attributes.
                header_table.Range.Font.Bold = 0;
                header_table.Range.Font.Name = "Tahoma";
                header_table.Range.Font.Size = 8;

                for (int iIndex = 1; iIndex <= subGroups[0].PrintItems.Count; iIndex++)
                {
                    // Word cells are 1-based. Row 1 holds the item names from column 2 on, and
                    // cell (1,1) stays empty above the label column.
                    header_table.Cell(1, iIndex + 1).Range.Text = subGroups[0].PrintItems[iIndex - 1].Name;
                }

                for (int iIndex = 0; iIndex <= subGroups.Count - 1; iIndex++)
                {
                    // Subgroup i fills row i+2, with its bold header in column 1 and its values
                    // from column 2 on.
                    header_table.Cell(iIndex + 2, 1).Range.Text = subGroups[iIndex].Header;
                    header_table.Cell(iIndex + 2, 1).Range.Font.Bold = 1;
                    for (int subIndex = 0; subIndex <= subGroups[iIndex].PrintItems.Count - 1; subIndex++)
                    {
                        // Each value written advances the status bar by one step.
                        m_frmStatus.PerformStep();
                        header_table.Cell(iIndex + 2, subIndex + 2).Range.Text = subGroups[iIndex].PrintItems[subIndex].Value;

                    }
                }

                header_table.Rows.Item(1).Range.Font.Bold = 1;
                header_table.Range.Paragraphs.SpaceBefore = 2;
                header_table.Range.Paragraphs.SpaceAfter = 2;

                // Nested groups of every row are printed after the whole table, one level deeper.
                for (int subHeaderIndex = 0; subHeaderIndex <= subGroups.Count - 1; subHeaderIndex++)
                {
                    for (int subSubHeadIndex = 0; subSubHeadIndex <= subGroups[subHeaderIndex].SubGroups.Count - 1; subSubHeadIndex++)
                    {
                        WordPrintSubGroup(subGroups[subHeaderIndex].SubGroups[subSubHeadIndex], iHeaderLevel + 1);
                    }
                }

            }
        }
        /// <summary>
        /// Prints each top-level group of the object as one category.
        /// </summary>
        private void WordPrintObject(PrintObject obj)
        {
            for (int i = 0; i <= obj.SubGroups.Count - 1; i++)
            {
                WordPrintCategories(obj.SubGroups[i]);
            }
        }

        /// <summary>
        /// Prints a group's header, its items one level deeper, then its nested groups (as one
        /// table when the group is an array). Groups with neither items nor children print
        /// nothing; unused regular user codes are skipped.
        /// </summary>
        private void WordPrintSubGroup(PrintItemGroup subGrp, int iHeaderLevel)
        {
            if (subGrp.PrintItems.Count > 0 | subGrp.SubGroups.Count > 0)
            {
                // Under "User Codes", a "Regular Codes" group is skipped whole if its Code item
                // has no value. The skip still counts one progress step.
                if (subGrp.TopLevelParent.Header == "User Codes" && subGrp.Parent.Header.StartsWith("Regular Codes"))
                {
                    for (int i = 0; i <= subGrp.PrintItems.Count - 1; i++)
                    {
                        if (subGrp.PrintItems[i].Name == "Code" && subGrp.PrintItems[i].Value == null)
                        {
                            m_frmStatus.PerformStep();
                            return;
                        }
                    }
                }
                WordAppendHeaderText(subGrp.Header, iHeaderLevel);
                WordPrintItems(subGrp.PrintItems, iHeaderLevel + 1);
                // An array group's children become one table one level deeper; other children are
                // printed recursively one by one.
                if (subGrp.IsArray)
                {
                    WordPrintSubGroupArray(subGrp.SubGroups, iHeaderLevel + 1);
                }
                else
                {
                    for (int i = 0; i <= subGrp.SubGroups.Count - 1; i++)
                    {
                        WordPrintSubGroup(subGrp.SubGroups[i], iHeaderLevel + 1);
                    }
                }
            }
        }

        #endregion

    }
}
