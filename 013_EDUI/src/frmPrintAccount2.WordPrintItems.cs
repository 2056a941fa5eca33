/*
 * Writes a list of name/value items into the open Word document as a two-column table, one row per
 * item, indented by header level, with its borders' line style set to zero. The status form
 * advances once per row, and nothing is written when the list is empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Management;
using CommonTools;
using Microsoft.VisualBasic;
namespace EDUI
{
public	partial class frmPrintAccount2	:	System.Windows.Forms.Form
{
	private void WordPrintItems(PrintItems items, Int32 iHeaderLevel)
	{
		if (items.Count > 0) {
			dynamic aTable = null;
			dynamic entireRange = null;
			Int32 numRows = 0;
			Int32 numCols = 0;
			numCols = 2;
			numRows = items.Count;
			dynamic tableRange = null;
			Int32 docEnd = wordDoc.Bookmarks.Item(endOfDoc).Start;
			entireRange = wordDoc.Paragraphs.Add();
			// The new paragraph is taken again as the document's last paragraph, and the table is
			// placed in its range.
			entireRange = wordDoc.Paragraphs.Last;

			entireRange.Borders(-1).LineStyle = 0;
			// The indent is a quarter inch per header level, so level 2 gives 0.5 inch.
			entireRange.LeftIndent = wordApp.InchesToPoints(Convert.ToDouble(iHeaderLevel * 0.25));
			entireRange.SpaceBefore = 0;
			entireRange.SpaceAfter = 0;
			tableRange = entireRange.Range;
			aTable = entireRange.Range.Tables.Add(tableRange, numRows, numCols, 1, 1);
			aTable.Range.Font.Bold = 0;
			aTable.Range.Font.Name = "Tahoma";
			aTable.Range.Font.Size = 8;
			for (Int32 i = 1; i <= items.Count; i++) {
				m_frmStatus.PerformStep();
				// Word cells are 1-based while items is 0-based, hence i - 1.
				aTable.Cell(i, 1).Range.Text = items[i - 1].Name;
				aTable.Cell(i, 2).Range.Text = items[i - 1].Value;
			}
			aTable.Range.Paragraphs.SpaceBefore = 2;
			aTable.Range.Paragraphs.SpaceAfter = 2;
			aTable.Borders.Item(-1).LineStyle = 0;
			aTable.Borders.Item(-2).LineStyle = 0;
			aTable.Borders.Item(-3).LineStyle = 0;
			aTable.Borders.Item(-4).LineStyle = 0;
			aTable.Borders.Item(-5).LineStyle = 0;
			aTable.Borders.Item(-6).LineStyle = 0;
		}
	}
}
}
