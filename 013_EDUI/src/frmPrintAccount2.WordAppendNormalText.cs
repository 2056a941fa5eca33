/*
 * Appends one paragraph of plain, small text to the end of the Word document in wordDoc and
 * formats only that new text.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;


using MelraRio;


namespace EDUI
{
    public partial class frmPrintAccount2 : Form
    {

        private void WordAppendNormalText(string sText, int iLeftIndent)
        {

            dynamic oPara = null;



            oPara = wordDoc.Paragraphs.Add();

            // The bookmark end, read before and after setting the text, bounds the range formatted
            // below, so earlier paragraphs keep their styling.
            int iStart = (int)wordDoc.Bookmarks.Item(endOfDoc).End;

            oPara = wordDoc.Paragraphs.Last;
            oPara.Range.Text = sText;

            int iEnd = (int)wordDoc.Bookmarks.Item(endOfDoc).End;

            dynamic oRange = wordDoc.Range(iStart, iEnd);
            oRange.Font.Bold = 0;
            oRange.Font.Name = "Tahoma";
            oRange.Font.Size = 8;

            oRange.Paragraphs.SpaceBefore = 0;
            oRange.Paragraphs.SpaceAfter = 0;


            oRange.Paragraphs.Borders(-1).LineStyle = 0;

            // Each indent step is a quarter inch, so an iLeftIndent of 2 gives 0.5 inch, which
            // Word converts to points.
            oRange.Paragraphs.LeftIndent = wordApp.InchesToPoints(System.Convert.ToDouble(iLeftIndent * 0.25));

        }

    }
}
