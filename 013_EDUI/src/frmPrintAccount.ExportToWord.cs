/*
 * Builds a new Word document through late-bound COM automation that describes the current account
 * and its panel object groups, and leaves it open in Word for the user. It turns off Word's
 * as-you-type spelling and grammar checks while writing and puts them back in the finally block.
 * It writes a title and a four-line summary, then copies each group into a PrintObject, prunes and
 * sorts its members, and hands it to WordPrintObject. The status form and the COM references live
 * in fields that the finally block clears.
 */
using System;
using Microsoft.VisualBasic;
using System.Text;
using System.Windows.Forms;

namespace EDUI
{
    public partial class frmPrintAccount : System.Windows.Forms.Form
    {
        private void ExportToWord(ref PanelDefinition.IObjectGroup[] objGroups)
        {
            // These stay false if Word never starts, so the finally block writes false back in
            // that case.
            bool wordCheckSpelling = false;
            bool wordCheckGrammar = false;
            try
            {
                // Open Microsoft Word
                try
                {
                    // The Word.Application ProgID is created late-bound; if Word cannot be
                    // created, a message is shown and the method returns, but the finally block
                    // still runs.
                    wordApp = Interaction.CreateObject("Word.Application", "");
                }
                catch (Exception)
                {
                    MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRMPRNT_UNEXPERR") + EDUIRes.ResourceStrings.LoadString("FRMPRNT_WORDNOTFOUND"),
                        "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Create a new document.
                wordDoc = wordApp.Documents.Add();

                // Check for Spell Word Turned On
                wordCheckSpelling = (bool)wordApp.Options.CheckSpellingAsYouType;
                wordCheckGrammar = (bool)wordApp.Options.CheckGrammarAsYouType;
                // Checking stays off while the document is being filled and is restored in the
                // finally block.
                wordApp.Options.CheckSpellingAsYouType = false;
                wordApp.Options.CheckGrammarAsYouType = false;
                wordDoc.ShowSpellingErrors = false;

                // Each margin is half an inch, which InchesToPoints turns into 36 points.
                wordDoc.PageSetup.LeftMargin = wordApp.InchesToPoints(Convert.ToDouble(0.5));
                wordDoc.PageSetup.RightMargin = wordApp.InchesToPoints(Convert.ToDouble(0.5));
                wordDoc.PageSetup.TopMargin = wordApp.InchesToPoints(Convert.ToDouble(0.5));
                wordDoc.PageSetup.BottomMargin = wordApp.InchesToPoints(Convert.ToDouble(0.5));
                dynamic paragraph = wordDoc.Paragraphs.Add();

                // Font settings go on the paragraph range before its text is assigned, so the
                // title takes this formatting.
                paragraph.Range.Font.Bold = 1;
                paragraph.Range.Font.Name = "Tahoma";
                paragraph.Range.Font.Size = 18;

                //Write the text
                paragraph.Range.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_EDACC") + m_Account.AccountNumber;
                // A new paragraph is started so later text does not join the title paragraph.
                paragraph.Range.InsertParagraphAfter();

                // Four label and value lines are joined into one string and written in a single
                // call.
                var sbWord = new System.Text.StringBuilder();
                sbWord.Append(EDUIRes.ResourceStrings.LoadString("FRMPRNT_PANTYPE") + m_Account.Panel.Type.Name + Environment.NewLine);
                sbWord.Append(EDUIRes.ResourceStrings.LoadString("FRMPRNT_ACCEXTN") + m_Account.AccountExtension.Extension + Environment.NewLine);
                sbWord.Append(EDUIRes.ResourceStrings.LoadString("FRMPRNT_PANACC") + m_Account.AccountNumber + Environment.NewLine);
                sbWord.Append(EDUIRes.ResourceStrings.LoadString("FRMPRNT_PANVER") + m_Account.Panel.Type.Revision + Environment.NewLine);
                WordAppendNormalText(sbWord.ToString(), 1);

                //Setup and Show the status form
                m_frmStatus = new frmPrintingStatus();
                m_frmStatus.Show();
                int i = 0;
                m_frmStatus.ProgressMaximum = iNumGroups;
                iNumGroups = objGroups.Length;

                // Each group becomes a PrintItemGroup whose header is the group name and whose
                // members are copied in their original order.
                var p = new PrintObject();

                //Create a long list of Groups and Group Members for the Printing Functions
                for (i = 0; i <= objGroups.Length - 1; i++)
                {
                    // builds arrays so we can sort out panel members and obj members
                    // this way, potentially we can sort at some point by address or other items

                    var g = new PrintItemGroup();
                    // build Group ArrayLIst
                    g.Header = objGroups[i].Name;
                    for (int j = 0; j <= objGroups[i].Members.Count - 1; j++)
                    {
                        g.Add(objGroups[i].Members[j]);
                    }

                    p.SubGroups.Add(g);

                }

                // This pass runs only after every group has been added: empty groups are removed
                // before BuildArrays splits the members into their lists.
                for (i = 0; i <= p.SubGroups.Count - 1; i++)
                {
                    RemoveEmptyGroups(p.SubGroups[i]);
                    // build member arrayLists depending on type and everything else
                    p.SubGroups[i].BuildArrays();
                }

                //Re-figure the number of print objects we need to have the form show correct.
                //This may result in a shorter time if the number of items gets to zero.
                iNumGroups = p.TotalPrintItemsCount();
                // The progress maximum is reset to the item count left after pruning, so the bar
                // matches what WordPrintObject will write.
                m_frmStatus.ProgressMaximum = iNumGroups;

                //start printing Logic
                WordPrintObject(p);

                //Footers
                int count = wordDoc.Sections.Count();
                // The footer of the last section is used.
                dynamic footer = wordDoc.Sections(count).Footers(1).Range;
                // The range is collapsed, a field is added, the range moves to the end, " of " is
                // inserted, and a second field follows, giving a two-field footer text.
                footer.Collapse(0);
                footer.Fields.Add(footer, 33);
                footer.EndOf(6, 0);
                footer.InsertAfter(" of ");
                footer.Collapse(0);
                footer.Fields.Add(footer, 26);

                // The range is fetched again because the earlier one was collapsed; the fresh
                // range covers the whole footer, so the font and alignment apply to all of it.
                footer = wordDoc.Sections(count).Footers(1).Range;
                footer.Font.Bold = 0;
                footer.Font.Name = "Tahoma";
                footer.Font.Size = 8;
                footer.ParagraphFormat.Alignment = 1;

            }
            catch (Exception ex)
            {
                // Any failure while building the document is reported with the full exception
                // text, and the document built so far is still shown.
                MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRMPRNT_UNEXPERR") + ex.Message + Environment.NewLine + ex.ToString(), 
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Making Word visible has its own try so a failure here does not skip the cleanup
                // below.
                try
                {
                    // Make Word visible.
                    wordApp.Visible = true;
                }
                catch (Exception ex)
                {
                }

                if (wordApp != null)
                {
                    //Check for Return Spell check settings
                    wordApp.Options.CheckSpellingAsYouType = wordCheckSpelling;
                    wordApp.Options.CheckGrammarAsYouType = wordCheckGrammar;
                }

                // The status form is disposed and the field cleared, so a later export creates a
                // new one.
                if (m_frmStatus != null)
                {
                    m_frmStatus.Dispose();
                }
                m_frmStatus = null;

                if (wordDoc != null)
                {
                    // Both COM references are released and the fields set to null, so the next
                    // export starts with no leftover Word objects.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(wordDoc);
                }

                if (wordApp != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(wordApp);
                }

                wordDoc = null;
                wordApp = null;
            }
        }
    }
}
