/*
 * Exports the account's panel objects to a new Word document through late-bound COM automation. It
 * starts Word, adds a document, pauses as-you-type spelling and grammar checking, sets margins,
 * and writes a bold title and four account summary lines. It then copies each object group into a
 * print tree, prunes empty groups, and hands the tree to WordPrintObject while a status form
 * tracks progress. A page-numbering footer goes into the last section. The finally block shows
 * Word, restores the saved checking options, disposes the status form and releases the COM
 * references, leaving the shared wordApp and wordDoc fields null after every call.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Text;
using System.Windows.Forms;

using Microsoft.VisualBasic;

using System.Security;

using Microsoft.Win32;



namespace EDUI
{
    public partial class frmPrintAccount2 : Form
    {
        /// <summary>
        /// Prints to MS Word file
        /// </summary>
        /// <param name="objGroups"></param>
        private void ExportToWord(ref PanelDefinition.IObjectGroup[] objGroups)
        {
            // These hold Word's own as-you-type settings so the finally block can put them back.
            bool spCheckFlag = false;
            bool gramCheckFlag = false;

            try
            {
                try
                {
                    // CreateObject binds to Word by its ProgID and throws when Word cannot be
                    // started, which the catch below reports.
                    wordApp = Interaction.CreateObject("Word.Application");

                }
                catch (Exception exx)
                {
                    MessageBox.Show(this,
                         EDUIRes.ResourceStrings.LoadString("FRMPRNT_UNEXPERR") + EDUIRes.ResourceStrings.LoadString("FRMPRNT_WORDNOTFOUND"),
                         "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returning here still runs the outer finally, where Visible has its own try
                    // because wordApp may be null.
                    return;
                }

                wordDoc = wordApp.Documents.Add();

                //' Turn off spelling and grammar checking to speed things up.
                spCheckFlag = wordApp.Options.CheckSpellingAsYouType;
                gramCheckFlag = wordApp.Options.CheckGrammarAsYouType;
                wordApp.Options.CheckSpellingAsYouType = false;
                wordApp.Options.CheckGrammarAsYouType = false;
                wordDoc.ShowSpellingErrors = false;

                //' Set page margins.
                wordDoc.PageSetup.LeftMargin = wordApp.InchesToPoints(System.Convert.ToDouble(0.5));
                wordDoc.PageSetup.RightMargin = wordApp.InchesToPoints(System.Convert.ToDouble(0.5));
                wordDoc.PageSetup.TopMargin = wordApp.InchesToPoints(System.Convert.ToDouble(0.5));
                wordDoc.PageSetup.BottomMargin = wordApp.InchesToPoints(System.Convert.ToDouble(0.5));

                //' Insert page title text.
                var newParaRange = wordDoc.Paragraphs.Add();
                newParaRange.Range.Font.Bold = 1;
                newParaRange.Range.Font.Name = "Tahoma";
                newParaRange.Range.Font.Size = 18;
                // The resource label is followed directly by the account number, so any separator
                // must come from the resource string.
                newParaRange.Range.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_EDACC") + m_Account.AccountNumber;


                // Ends the title paragraph so the summary lines start in a paragraph of their own.
                newParaRange.Range.InsertParagraphAfter();

                var tempStr = new StringBuilder();
                // Each line ends with Environment.NewLine, so the four lines are appended as one
                // block.
                tempStr.Append(EDUIRes.ResourceStrings.LoadString("FRMPRNT_PANTYPE") + m_Account.Panel.Type.Name + Environment.NewLine);
                tempStr.Append(EDUIRes.ResourceStrings.LoadString("FRMPRNT_ACCEXTN") + m_Account.AccountExtension.Extension + Environment.NewLine);
                tempStr.Append(EDUIRes.ResourceStrings.LoadString("FRMPRNT_PANACC") + m_Account.AccountNumber + Environment.NewLine);
                tempStr.Append(EDUIRes.ResourceStrings.LoadString("FRMPRNT_PANVER") + m_Account.Panel.Type.Revision + Environment.NewLine);

                WordAppendNormalText(tempStr.ToString(), 1);

                //' Show status dialog
                m_frmStatus = new frmPrintingStatus();

                m_frmStatus.Show();

                var i = 0;

                m_frmStatus.ProgressMaximum = iNumGroups;

                // iNumGroups first holds the raw group count; it is replaced below by the item
                // total once empty groups are pruned.
                iNumGroups = objGroups.Length;

                var rootObjGrp = new PrintObject();


                // Fill the variable objects - group by messageform
                for (i = 0; i <= objGroups.Length - 1; i++)
                {
                    // Each IObjectGroup becomes one PrintItemGroup headed by the group's name,
                    // with its members added in their existing order.
                    var peg = new PrintItemGroup();
                    peg.Header = objGroups[i].Name;

                    for (var j = 0; j <= objGroups[i].Members.Count - 1; j++)
                    {
                        peg.Add(objGroups[i].Members[j]);
                    }

                    rootObjGrp.SubGroups.Add(peg);

                }

                // Remove empty groups
                for (i = 0; i <= rootObjGrp.SubGroups.Count - 1; i++)
                {
                    // BuildArrays runs on each subgroup only after its empty groups are removed.
                    RemoveEmptyGroups(rootObjGrp.SubGroups[i]);
                    rootObjGrp.SubGroups[i].BuildArrays();

                }

                // change status max
                iNumGroups = rootObjGrp.TotalPrintItemsCount();

                // The progress range is reset to the item count from TotalPrintItemsCount before
                // printing starts.
                m_frmStatus.ProgressMaximum = iNumGroups;
                WordPrintObject(rootObjGrp);

                // page numbers in the footer of the last section
                int totalSections = wordDoc.Sections.Count();
                // Footers(1) is the primary footer of the last section.
                var footerRange = wordDoc.Sections(totalSections).Footers(1).Range;
                footerRange.Collapse(0);
                // Field 33 inserts the current page number and field 26 the total page count, with
                // " of " between them, so page three of five reads "3 of 5".
                footerRange.Fields.Add(footerRange, 33);
                footerRange.EndOf(6, 0);
                footerRange.InsertAfter(" of ");
                footerRange.Collapse(0);
                footerRange.Fields.Add(footerRange, 26);
                // The range is fetched again so font and alignment cover the whole footer, not
                // just the collapsed point; alignment 1 centers it.
                footerRange = wordDoc.Sections(totalSections).Footers(1).Range;
                footerRange.Font.Bold = 0;
                footerRange.Font.Name = "Tahoma";
                footerRange.Font.Size = 8;
                footerRange.ParagraphFormat.Alignment = 1;

            }
            catch (Exception aaaaex)
            {
                // Both the message and the full ToString text, including the stack trace, are
                // shown.
                MessageBox.Show(this,
                     EDUIRes.ResourceStrings.LoadString("FRMPRNT_UNEXPERR") + aaaaex.Message + Environment.NewLine + aaaaex.ToString(),
                     "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }
            finally
            {
                try
                {
                    // Word is shown even after an error so the user can see what was written.
                    wordApp.Visible = true;
                }
                catch (Exception exxx)
                {
                }

                if (wordApp != null)
                {
                    wordApp.Options.CheckSpellingAsYouType = spCheckFlag;
                    wordApp.Options.CheckGrammarAsYouType = gramCheckFlag;
                }


                if (m_frmStatus != null)
                    m_frmStatus.Dispose();

                m_frmStatus = null;


                // Releasing the document before the application drops this form's COM references;
                // Quit is never called, so Word stays open for the user.
                if (wordDoc != null)
                    Marshal.ReleaseComObject(wordDoc);

                if (wordApp != null)
                    Marshal.ReleaseComObject(wordApp);

                wordDoc = null;
                wordApp = null;



            }
        }


    }
}
