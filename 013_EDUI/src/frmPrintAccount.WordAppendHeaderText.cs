/*
 * Appends sText as a new last paragraph of the Word document in bold 12-point Tahoma, with no
 * spacing above or below and a left indent that grows by a quarter inch per indent level.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Management;
using System.Net.Sockets;
using System.Linq.Expressions;

namespace EDUI
{
    public partial class frmPrintAccount : Form
    {
        private void WordAppendHeaderText(string sText, int iLeftIndent)
        {
            dynamic paragraphRange = null;
            dynamic footerRanges;

            int iDocStart = wordDoc.Bookmarks.Item(endOfDoc).Start;

            paragraphRange = wordDoc.Paragraphs.Add();
            // The rest of the method formats whatever paragraph is last in the document, which is
            // the one just added.
            paragraphRange = wordDoc.Paragraphs.Last;
            paragraphRange.Range.Text = sText;
            paragraphRange.Borders(-1).LineStyle = 0;
            int iDocEnd = wordDoc.Bookmarks.Item(endOfDoc).End;
            footerRanges = paragraphRange.Range;
            footerRanges.Font.Bold = 1;
            footerRanges.Font.Name = "Tahoma";
            footerRanges.Font.Size = 12;

            footerRanges.Paragraphs.SpaceBefore = 0;
            footerRanges.Paragraphs.SpaceAfter = 0;

            footerRanges.Paragraphs.Borders(-1).LineStyle = 0;
            // Each indent level adds 0.25 inch, so iLeftIndent 2 gives 0.5 inch, converted by Word
            // to 36 points.
            footerRanges.Paragraphs.LeftIndent = wordApp.InchesToPoints(Convert.ToDouble(iLeftIndent * .25));
        }
    }
}
