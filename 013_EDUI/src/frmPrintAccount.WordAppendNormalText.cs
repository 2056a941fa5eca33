/*
 * Appends a paragraph of text to wordDoc and formats only that new text as plain 8-point Tahoma,
 * with no spacing and an indent set by iLeftIndent.
 */
namespace EDUI
{
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;

	#region Using Directives

	using System;
	using System.Windows.Forms;
	using MelraRio;
	using CommonTools;
	using DeviceMap;
	
	#endregion
	
	public partial class frmPrintAccount : System.Windows.Forms.Form
	{
        private void WordAppendNormalText(string sText, int iLeftIndent)
        {
            dynamic oRng = null;
            oRng = wordDoc.Paragraphs.Add();
            // Read after the paragraph is added but before its text is set, so it marks where the
            // new text starts.
            int AktuelleStelleAnfang = wordDoc.Bookmarks.Item(endOfDoc).End;
            oRng = wordDoc.Paragraphs.Last;
            oRng.Range.Text = sText;
            // Read again after writing, so the range covers only the inserted text.
            int AktuelleStelleEnde = wordDoc.Bookmarks.Item(endOfDoc).End;
            dynamic oRange = wordDoc.Range(AktuelleStelleAnfang, AktuelleStelleEnde);
            oRange.Font.Bold = 0;
            oRange.Font.Name = "Tahoma";
            oRange.Font.Size = 8;
            oRange.Paragraphs.SpaceBefore = 0;
            oRange.Paragraphs.SpaceAfter = 0;
            oRange.Paragraphs.Borders(-1).LineStyle = 0;
            // Each indent level is a quarter inch: iLeftIndent 2 gives 0.5 inch, or 36 points.
            oRange.Paragraphs.LeftIndent = wordApp.InchesToPoints(Convert.ToDouble((iLeftIndent * 0.25)));
        }
	}
}
