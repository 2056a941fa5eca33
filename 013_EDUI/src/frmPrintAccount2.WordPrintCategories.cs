/*
 * Writes one print group into the open Word document. It adds a bold 14-point Tahoma header
 * paragraph with a top border, then the group's own items, then each subgroup, both at level 1. It
 * finishes with an empty normal-text paragraph.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MelraRio;

namespace EDUI
{
    public partial class frmPrintAccount2 : Form
    {

        private void WordPrintCategories(PrintItemGroup grp)
        {
            dynamic wordRng = wordDoc.Bookmarks.Item(endOfDoc).Range;

            dynamic para = wordDoc.Paragraphs.Add();
            para = wordDoc.Paragraphs.Last;

            para.Range.Font.Bold = 1;
            para.Range.Font.Name = "Tahoma";
            para.Range.Font.Size = 14;

            para.Range.Text = grp.Header;
            para.Format.SpaceBefore = 14;
            para.Format.SpaceAfter = 0;

            // The following is for MICROSOFT WORD: single line on the top border
            para.Borders(-1).LineStyle = 1;
            para.LeftIndent = wordApp.InchesToPoints(Convert.ToDouble(0));

            WordPrintItems(grp.PrintItems, 1);

            // Subgroups are written in list order after the group's items, so all of the group's
            // content falls under its header.
            for (int i = 0; i <= grp.SubGroups.Count - 1; i++)
            {
                WordPrintSubGroup(grp.SubGroups[i], 1);
            }

            WordAppendNormalText("", 1);
        }
    }
}
