/*
 * Writes an array of print-item groups into the Word document as one table. The header row holds
 * item names from the first group, and each group adds a row with its bold header and its item
 * values, stepping the status form once per value. Each group's nested subgroups then print
 * through WordPrintSubGroup one level deeper.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BridaFen.Enterprise.Downloader.Panels;
using EDUI;
using DeviceLib;
using CommonObjects;

namespace EDUI
{
	public partial class frmPrintAccount2 : System.Windows.Forms.Form
	{
		private void WordPrintSubGroupArray(PrintItemGroups subGroups, int iHeaderLevel)
		{
			if (subGroups.Count > 0) {
				dynamic tbl = null;
				dynamic para = null;
				object rng = null;
				int iTableRows = 0;
				int iTableColumns = 0;
		
				// Column count comes from the first group only, plus one label column; 3 items and
				// 2 groups give a 3-row, 4-column table.
				iTableColumns = subGroups[0].PrintItems.Count + 1;
				iTableRows = subGroups.Count + 1;
		
				int iStart = wordDoc.Bookmarks.Item(endOfDoc).Range.Start;
				// When the last paragraph holds a table, an extra paragraph is added first so the
				// new table is not placed in that table.
				if (wordDoc.Paragraphs.Last.Range.Tables.Count > 0) {
					para = wordDoc.Paragraphs.Add();
				}
				para = wordDoc.Paragraphs.Add();
				para = wordDoc.Paragraphs.Last;
				// Indent grows a quarter inch per level, so level 2 gives 0.5 inch.
				para.LeftIndent = wordApp.InchesToPoints(Convert.ToDouble(iHeaderLevel * 0.25));
				para.SpaceBefore = 0;
				para.SpaceAfter = 0;
				rng = para.Range;
				tbl = para.Range.Tables.Add(rng, iTableRows, iTableColumns, 1, 1);
				tbl.Range.Font.Bold = 0;
				tbl.Range.Font.Name = "Tahoma";
				tbl.Range.Font.Size = 8;
		
				// Print sub group names to table
				for (int c = 1; c <= subGroups[0].PrintItems.Count; c++) {
					tbl.Cell(1, c + 1).Range.Text = subGroups[0].PrintItems[c - 1].Name;
				}
		
				// Print data to table
				for (int d = 0; d <= subGroups.Count - 1; d++) {
					// Data rows start at row 2 because Word cells are 1-based and row 1 holds the
					// names.
					tbl.Cell(d + 2, 1).Range.Text = subGroups[d].Header;
					tbl.Cell(d + 2, 1).Range.Font.Bold = 1;
					for (int i = 0; i <= subGroups[d].PrintItems.Count - 1; i++) 
					{
						m_frmStatus.PerformStep();
						tbl.Cell(d + 2, i + 2).Range.Text = subGroups[d].PrintItems[i].Value;
					}
				}
		
				tbl.Rows.Item(1).Range.Font.Bold = 1;
				tbl.Range.Paragraphs.SpaceBefore = 2;
				tbl.Range.Paragraphs.SpaceAfter = 2;
		
				for(int iSubGroupCntr=0; iSubGroupCntr <= subGroups.Count - 1; iSubGroupCntr++) 
				{
					for(int i=0; i <= subGroups[iSubGroupCntr].SubGroups.Count - 1; i++)
					{
						WordPrintSubGroup(subGroups[iSubGroupCntr].SubGroups[i], iHeaderLevel + 1);
					}
				}
			}
		}
	}
}
