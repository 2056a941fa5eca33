/*
 * Appends a heading line at the end of the Word document in wordDoc, set through late-bound
 * dynamic calls as bold 12-point Tahoma with no spacing and a left indent in quarter-inch steps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EDUIHelp;
using DeviceLib;
using DeviceMap;
using BridaFen.Enterprise.Downloader.Panels;
using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor;

namespace EDUI
{
    /// <summary>
    /// Form to print accounts
    /// </summary>
    public partial class frmPrintAccount2 : System.Windows.Forms.Form
    {
        private void WordAppendHeaderText(string sText, int iLeftIndent)
        {
            dynamic headerParagraph = null;
            int iStart = (int)wordDoc.Bookmarks.Item(endOfDoc).Start;
            headerParagraph = wordDoc.Paragraphs.Add();
            // Text and formatting go to the document's final paragraph, where the new heading
            // sits.
            headerParagraph = wordDoc.Paragraphs.Last;
            headerParagraph.Range.Text = sText;
            headerParagraph.Borders(-1).LineStyle = 0;
            int iEnd = (int)wordDoc.Bookmarks.Item(endOfDoc).End;
            dynamic headerLineRange = headerParagraph.Range;
            headerLineRange.Font.Bold = 1;
            headerLineRange.Font.Name = "Tahoma";
            headerLineRange.Font.Size = 12;
            headerLineRange.Paragraphs.SpaceBefore = 0;
            headerLineRange.Paragraphs.SpaceAfter = 0;
            headerLineRange.Paragraphs.Borders(-1).LineStyle = 0;
            // Each indent level adds a quarter inch: level 2 gives 0.5 inch, which InchesToPoints
            // turns into 36 points, and level 0 gives no indent.
            headerLineRange.Paragraphs.LeftIndent = wordApp.InchesToPoints(Convert.ToDouble((iLeftIndent) * .25));
        }                
    }
}
