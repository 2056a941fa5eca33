/*
 * Appends a list of name/value pairs to the end of the Word document as a two-column table,
 * indented by header level, and advances the status form's progress for each row. It uses the
 * form's shared wordApp, wordDoc, endOfDoc bookmark and m_frmStatus, which must be ready before
 * the call.
 */
using System;
using System.Web.UI;
using System.Drawing;
using System.Windows.Forms;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader;
using BridaFen.Enterprise.Downloader.Communications;
using EDUI;

namespace EDUI
{
	public partial class frmPrintAccount : System.Windows.Forms.Form
	{
        #region Word/Excel Methods
        private void WordPrintItems(PrintItems items, int iHeaderLevel)
        {
            // An empty collection adds nothing, not even the paragraph.
            if (items.Count > 0)
            {
                dynamic table1 = null;
                dynamic para = null;
                int cols = 0;
                int rows = 0;
                rows = 2;
				cols = items.Count;
                object range1 = null;
                int iStart = wordDoc.Bookmarks.Item(endOfDoc).Start;
                /* insert paragraph after Item  */
                para = wordDoc.Paragraphs.Add();
                para = wordDoc.Paragraphs.Last;
                para.Borders(-1).LineStyle = 0;
                // Each header level indents a quarter inch, so level 2 gives 0.5 inch.
                para.LeftIndent = wordApp.InchesToPoints(Convert.ToDouble(iHeaderLevel * .25));
				// Setting document Styles
                para.SpaceBefore = 0;
                para.SpaceAfter = 0;

                range1 = para.Range;
                // Word's Tables.Add takes the row count before the column count, so cols
                // (items.Count) sets the rows and rows (2) sets the columns.
                table1 = para.Range.Tables.Add(range1, cols, rows, 1, 1);

                table1.Range.Font.Bold = 0;
                table1.Range.Font.Name = "Tahoma";
                table1.Range.Font.Size = 8;
                // Word cells are 1-based while items is 0-based, hence r - 1.
                for (int r = 1; r <= items.Count; r++)
                {m_frmStatus.PerformStep();
                    table1.Cell(r, 1).Range.Text = items[r - 1].Name;
                    table1.Cell(r, 2).Range.Text = items[r - 1].Value;
                }
                table1.Range.Paragraphs.SpaceBefore = 2;
                table1.Range.Paragraphs.SpaceAfter = 2;
                table1.Borders.Item(-1).LineStyle = 0;
                table1.Borders.Item(-2).LineStyle = 0;
                table1.Borders.Item(-3).LineStyle = 0;
                table1.Borders.Item(-4).LineStyle = 0;
                table1.Borders.Item(-5).LineStyle = 0;
                table1.Borders.Item(-6).LineStyle = 0;
            }
        }
        #endregion
    }
}
