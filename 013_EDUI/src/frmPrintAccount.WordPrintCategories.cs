/*
 * Writes one print group into the Word document as a bold bordered heading, followed by its items,
 * its subgroups and a blank paragraph.
 */
#pragma warning disable 1591

namespace EDUI
{
    public partial class frmPrintAccount 
    {
        private void WordPrintCategories(PrintItemGroup grp) {
            System.Text.StringBuilder S = new System.Text.StringBuilder();
            dynamic doc = wordDoc;
            dynamic a;
            a = doc.Bookmarks.Item(endOfDoc).Range;
            a = doc.Paragraphs.Add();
            // The font, spacing, border and indent set below apply to the paragraph just added at
            // the end of the document.
            a = doc.Paragraphs.Last;
            a.Range.Font.Bold = 1;
            a.Range.Font.Name = "Tahoma";
            a.Range.Font.Size = 14;
            a.Range.Text = grp.Header;
            a.Format.SpaceBefore = 14;
            a.Format.SpaceAfter = 0;
            a.Borders(-1).LineStyle = 1;
            a.LeftIndent = wordApp.InchesToPoints(System.Convert.ToDouble(0));
            // The group's own items print before any subgroup, and both print at level 1.
            WordPrintItems(grp.PrintItems,1);
            for(int i = 0; i <= grp.SubGroups.Count - 1 ; i++) {
                WordPrintSubGroup(grp.SubGroups[i],1);
            }
            WordAppendNormalText("", 1);
        }
    }
}
