/*
 * Exports a panel account's checked print-tree selections as an HTML page. A print click gathers
 * the checked tree nodes into NodesObject as object groups or sub-devices. ExportToHTML turns them
 * into PrintItemGroup sections, prunes them, and renders them through the shared writer field
 * using the HTMLPrint helpers, counting progress on a status form. The page is built in memory,
 * then saved as UTF-8 either to the archive path or to PanelInfo.htm on the desktop, and only the
 * desktop copy is opened afterwards. The helpers need writer and m_frmStatus, which ExportToHTML
 * sets up before calling them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Diagnostics;
using System.Security.Principal;
using EDUIRes;
using EDUIWorkflowInterfaces;
using EDUIHelp;
using CommonTools;
using PanelDefinition;
using MelraRio;
using System.Text;
using System.IO;
using System.Web.UI;
using DeviceLib;


namespace EDUI
{
	public partial class frmPrintAccount : System.Windows.Forms.Form
	{
		#region class members

		/// <summary>
		/// Creates the list on first read, so callers get an empty list instead of null. Assigning
		/// null only means the next read makes a new one.
		/// </summary>
		public List<Object> NodesObject
		{
			get
			{
				if (m_NodesObject == null)
				{
					m_NodesObject = new List<object>();
				}
				return m_NodesObject;
			}
			set
			{
				m_NodesObject = value;
			}
		}
		#endregion

		#region Event Handlers

		private void btnPrint_Click(System.Object sender, System.EventArgs e)
		{
			// Archive-only runs skip the check for a ticked node. Otherwise the user is told to
			// pick something and nothing is exported.
			if (!m_bArchivePropsOnly && !tvwPrintItems.NodeIsChecked())
			{
				MessageBox.Show(ResourceStrings.LoadString("FRMPRNT_ACCNT"), ResourceStrings.LoadString("FRMPRNT_PRNT"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			Cursor.Current = Cursors.WaitCursor;

			// Clears the previous selection so repeated clicks don't accumulate groups. A fresh
			// empty list is set so the export always has one.
			NodesObject = new List<object>();

			// A null node starts the walk at the tree roots.
			PopulateNodesObject(null);

			if (rbHtml.Checked == true)
			{
				// Passes the backing field by reference; it is the same list PopulateNodesObject
				// has just filled.
				ExportToHTML(ref m_NodesObject);
			}
			else if (rbPrintPreview.Checked == true)
			{
				// The print preview and print destinations only show an information message and
				// produce no output.
				Interaction.MsgBox(ResourceStrings.LoadString("FRMPRNT_IMPL"), MsgBoxStyle.Information, null);
			}
			else if (rbPrint.Checked == true)
			{
				Interaction.MsgBox(ResourceStrings.LoadString("FRMPRNT_IMPL"), MsgBoxStyle.Information, null);
			}
			else
			{
				// The wait cursor is put back before the error box when no destination is chosen.
				Cursor.Current = Cursors.Default;
				MessageBox.Show(this, ResourceStrings.LoadString("FRMPRNT_SELDEST"), "Destination", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Walks checked nodes depth-first and adds the panel object behind each checked leaf,
		/// looked up by the leaf's Tag string. An unchecked node hides its whole subtree, even if
		/// its children are checked. NodesObject keeps tree order, which becomes the order of
		/// sections in the page.
		/// </summary>
		private void PopulateNodesObject(TreeNode tn)
		{
			if (tn == null)
			{
				foreach (TreeNode tnChild in tvwPrintItems.Nodes)
				{
					if (tnChild.Checked == true)
					{
						if (tnChild.Nodes.Count > 0)
						{
							this.PopulateNodesObject(tnChild);
						}
						else
						{
							// Root-level leaves are always looked up in ObjectGroups, with no
							// sub-device check.
							NodesObject.Add(m_Account.Panel.PanelDetails.ObjectGroups[tnChild.Tag.ToString()]);
						}
					}
				}
			}
			else
			{
				if (tn.Nodes.Count > 0)
				{
					foreach (TreeNode tnChild in tn.Nodes)
					{
						if (tnChild.Checked == true)
						{
							if (tnChild.Nodes.Count > 0)
							{
								this.PopulateNodesObject(tnChild);
							}
							else
							{
								// Leaves whose Tag contains this marker past the first character
								// are taken from SubDevices; all others come from ObjectGroups.
								// These two kinds are what ExportToHTML tells apart with its type
								// checks.
								if (tnChild.Tag.ToString().IndexOf(".5480(") > 0)
								{
									NodesObject.Add(m_Account.Panel.PanelDetails.SubDevices[tnChild.Tag.ToString()]);
								}
								else
								{
									NodesObject.Add(m_Account.Panel.PanelDetails.ObjectGroups[tnChild.Tag.ToString()]);
								}
								
							}
						}
					}
				}
				else
				{
					NodesObject.Add(m_Account.Panel.PanelDetails.ObjectGroups[tn.Tag.ToString()]);
				}
			}
		}

		private void frmPrintAccount_Load(System.Object sender, System.EventArgs e)
		{
			LoadCaption();
		}

		#endregion

		#region Utility Functions

		/// <summary>
		/// Sets control captions from resource strings when the form loads. The window title reuses
		/// the FRMPRNT_PRNT text shared by the print button and the print radio button.
		/// </summary>
		private void LoadCaption()
		{
			//Designer variables
			btnSelectAll.Text = ResourceStrings.LoadString("FRMPRNT_SELECALL");
			btnDeselectAll.Text = ResourceStrings.LoadString("FRMPRNT_DESELECTALL");
			btnPrint.Text = ResourceStrings.LoadString("FRMPRNT_PRNT") + "...";

			gbPrinter.Text = ResourceStrings.LoadString("FRMPRNT_PRNTR");
			lblPrinterName.Text = ResourceStrings.LoadString("FRMPRNT_NAME");

			btnCancel.Text = ResourceStrings.LoadString("FRMPRNT_CANCEL");
			btnPageSetup.Text = ResourceStrings.LoadString("FRMPRNT_PAGESET");

			gbCopies.Text = ResourceStrings.LoadString("FRMPRNT_COPIES");
			lblNumCopies.Text = ResourceStrings.LoadString("FRMPRNT_NUM");

			gbDestination.Text = ResourceStrings.LoadString("FRMPRNT_DEST");

			rbPrint.Text = ResourceStrings.LoadString("FRMPRNT_PRNT");
			rbPrintPreview.Text = ResourceStrings.LoadString("FRMPRNT_PRNTPRV");
			rbWord.Text = ResourceStrings.LoadString("FRMPRNT_MSWRD");

			//Form Variables
			this.Text = ResourceStrings.LoadString("FRMPRNT_PRNT"); //Same as button
			btnArchiveEvents.Text = ResourceStrings.LoadString("FRMPRNT_ARCHEVNT");
		}

		private void frmPrintAccount_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Panel details this form loaded itself are released through the workflow before the
			// reference is cleared, because the release call needs the object. Details owned
			// elsewhere are left alone.
			if (m_bOwnsPanelDetails == true)
			{
				m_Workflow.ReleasePanelDetails(m_Account.Panel.PanelDetails);
				m_Account.Panel.PanelDetails = null;
				m_Account.Panel.ClearDetails();
			}
		}
		#endregion

		#region Printing functions
		/// <summary>
		/// Builds the whole page in strStringWriter through the writer field and only writes it to
		/// disk once rendering has finished. Any exception is shown in a message box. The finally
		/// block closes the writer and disposes the status form either way.
		/// </summary>
		private void ExportToHTML(ref List<Object> objGroups)
		{
			StreamWriter sw = null;
			Process myProcess = null;
			ProcessStartInfo myProcessInfo = null;

			try
			{
				strStringWriter = new StringWriter();
				writer = new HtmlTextWriter(strStringWriter);
				writer.RenderBeginTag(HtmlTextWriterTag.Html);
				writer.RenderBeginTag(HtmlTextWriterTag.Head);
				// The meta tag declares UTF-8, matching the encoding the StreamWriter uses when
				// saving.
				writer.AddAttribute("http-equiv", "Content-Type");
				writer.AddAttribute("content", "text/html; charset=utf-8");
				writer.RenderBeginTag("meta");
				writer.RenderEndTag();
				writer.WriteLine();
				writer.RenderBeginTag(HtmlTextWriterTag.Title);
				writer.Write(ResourceStrings.LoadString("FRMPRNT_EDACC") + m_Account.AccountNumber);
				writer.RenderEndTag(); //</Title>
				writer.RenderEndTag(); //</Head>
				writer.WriteLine();
				writer.RenderBeginTag(HtmlTextWriterTag.Body);
				writer.AddAttribute("size", "6.0pt");
				writer.AddAttribute("font", "Tahoma");
				writer.RenderBeginTag(HtmlTextWriterTag.Font);
				writer.RenderBeginTag(HtmlTextWriterTag.B);
				writer.Write(ResourceStrings.LoadString("FRMPRNT_EDACC") + m_Account.AccountNumber);
				writer.RenderEndTag();
				writer.RenderEndTag();

				writer.WriteBreak();
				HtmlAppendNormalText(ResourceStrings.LoadString("FRMPRNT_PANTYPE") + m_Account.Panel.Type.Name, 1);
				writer.WriteBreak();
				HtmlAppendNormalText(ResourceStrings.LoadString("FRMPRNT_ACCEXTN") + m_Account.AccountExtension.Extension, 1);
				writer.WriteBreak();
				HtmlAppendNormalText(ResourceStrings.LoadString("FRMPRNT_PANACC") + m_Account.AccountNumber, 1);
				writer.WriteBreak();
				HtmlAppendNormalText(ResourceStrings.LoadString("FRMPRNT_PANVER") + m_Account.Panel.Type.Revision, 1);
				
				// Created before rendering because the HTMLPrint helpers call PerformStep on it
				// for every printed value.
				m_frmStatus = new frmPrintingStatus();
				m_frmStatus.Show();
				int i = 0;
				m_frmStatus.ProgressMaximum = iNumGroups;
				if (m_bArchivePropsOnly)
				{
					m_frmStatus.UpdateMessage(ResourceStrings.LoadString("FRMPRNT_ARCHIVE_WT"));
					m_frmStatus.ProgressTitle = ResourceStrings.LoadString("FRMPRNT_ARCHIVING");
				}
				else
				{
					m_frmStatus.UpdateMessage(ResourceStrings.LoadString("FRMPRNT_WT"));
					m_frmStatus.ProgressTitle = ResourceStrings.LoadString("FRMPRNT_PRNTNG");
				}

				iNumGroups = objGroups.Count;
				PrintObject myPrintObject = new PrintObject();
				IObjectInstance myItem = null;

				PrintItemGroup myGroup = null;

				int j = 0;
				int k = 0;
				PrintItemGroup myGroupOne = null;
				IDeviceInstance objDetails = null;
				IObjectGroup obGrp = null;
				string iCount = null;

				i = 0;
				// Each selected entry becomes one or more sections. An object group gives one
				// section, and a device gives one section per object group it holds. Members whose
				// Viewable scope is NONE are left out.
				for (i = 0; i <= objGroups.Count - 1; i++)
				{
					if (objGroups[i] is IObjectGroup)
					{
						myGroup = new PrintItemGroup();							
						myGroup.Header = (objGroups[i] as IObjectGroup).Name;
						for (j = 0; j <= (objGroups[i] as IObjectGroup).Members.Count - 1; j++)
						{
							myItem = (objGroups[i] as IObjectGroup).Members[j];
							if (myItem.Security.Viewable != COMPONENT_SCOPE.NONE)
							{
								myGroup.Add(myItem);
							}
						}
						myPrintObject.SubGroups.Add(myGroup);
					}
							
					else if (objGroups[i] is IDeviceInstance)
					{
						
						objDetails = (IDeviceInstance)objGroups[i];
						myGroupOne = new PrintItemGroup();
						myGroup = new PrintItemGroup();
						PrintItemGroups objPrintGroups = new PrintItemGroups();
						// Turns the device's index into a 1-based, two-digit label: "4" becomes
						// "05" and "11" becomes "12". A non-numeric index makes Convert.ToInt32
						// throw, which lands in the catch below.
						iCount = StringHelper.ReturnModPropertyIndex(objDetails.FullObjectID);
						iCount = System.Convert.ToString(System.Convert.ToInt32(iCount) + 1);

						if (iCount.Length == 1)
						{
							iCount = "0" + iCount;
						}


						for (j = 0; j <= objDetails.ObjectGroups.Count - 1; j++)
						{
							myGroup = new PrintItemGroup();
							obGrp = objDetails.ObjectGroups[j];
							// The section header combines the label, the device name and the group
							// name, filled into the FRMPRINT_MODULE resource format.
							myGroup.Header = string.Format(ResourceStrings.LoadString("FRMPRINT_MODULE"), iCount + ") " + objDetails.Name + "     " + objDetails.ObjectGroups[j].Name);
							for (k = 0; k <= obGrp.Members.Count - 1; k++)
							{
								myItem = obGrp.Members[k];
								if (myItem.Security.Viewable != COMPONENT_SCOPE.NONE)
								{
									myGroup.Add(myItem);
								}
							}
							myPrintObject.SubGroups.Add(myGroup);
						}
					}
				}

				// Prunes each section: panel type IDs 110 and 140 use the NX8V2 variant, and every
				// other ID uses the standard one. Sections headed Sensors skip BuildArrays and are
				// later written as a grid by HTMLPrintCategories.
				for (i = 0; i <= myPrintObject.SubGroups.Count - 1; i++)
				{
					switch (m_Account.Panel.Type.ID)
					{
						case 6:
						case 50:
						case 51:
						case 70:
						case 90:
							RemoveEmptyGroups(myPrintObject.SubGroups[i]);
							break;
						case 110:
						case 140:
							RemoveEmptyGroupsNX8V2(myPrintObject.SubGroups[i]);
							break;
						default:
							RemoveEmptyGroups(myPrintObject.SubGroups[i]);
							break;
					}

					if (myPrintObject.SubGroups[i].Header != "Sensors")
					{
						myPrintObject.SubGroups[i].BuildArrays();
					}
				}

				// The progress maximum is reset to the count of print items, since the rendering
				// helpers step once per written value.
				iNumGroups = myPrintObject.TotalPrintItemsCount();

				m_frmStatus.ProgressMaximum = iNumGroups;
				HTMLPrintObject(myPrintObject);
				// Body and Html are closed only after all sections are rendered, matching the tags
				// opened at the top.
				writer.RenderEndTag(); //</Body>
				writer.RenderEndTag(); //</Html>
				string strFileName = null;
				string strText = null;
				// Archive runs write to m_strArchivePath. Otherwise PanelInfo.htm on the desktop
				// is overwritten each time.
				if (m_bArchivePropsOnly)
				{
					strFileName = m_strArchivePath;
				}
				else
				{
					string strDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
					strFileName = Path.Combine(strDesktopPath, "PanelInfo.htm");
				}

				sw = new StreamWriter(strFileName, false, System.Text.Encoding.UTF8);
				sw.Flush();
				strText = strStringWriter.ToString();
				sw.WriteLine(strText);
				sw.Close();
				if (m_bArchivePropsOnly == false)
				{
					// Starting a process with the file as its name hands the page to whatever
					// program the system associates with .htm files.
					myProcess = new Process();
					myProcessInfo = new ProcessStartInfo();
					myProcessInfo.FileName = strFileName;
					myProcess.StartInfo = myProcessInfo;
					myProcess.Start();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ResourceStrings.LoadString("FRMPRNT_UNEXPERR") + ex.Message + Environment.NewLine + ex.ToString(),
					"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Closing the HtmlTextWriter also closes the StringWriter beneath it. The status
				// form is disposed and cleared so the next export creates a new one.
				if (writer != null)
				{
					writer.Close();
				}
				if (sw != null)
				{
					sw.Close();
				}
				if (m_frmStatus != null)
				{
					m_frmStatus.Dispose();
					m_frmStatus = null;
				}
				if (myProcess != null)
				{
					myProcess.Close();
					myProcess.Dispose();
				}
			}
		}


		/// <summary>
		/// Writes text in a Tahoma font tag, indented by five non-breaking spaces per indent level,
		/// so level 1 gives five. The text is written as given, not HTML-encoded.
		/// </summary>
		private void HtmlAppendNormalText(string sText, int intLeftIndent)
		{
			writer.AddAttribute("size", "3.0pt");
			writer.AddAttribute("font", "Tahoma");
			writer.RenderBeginTag(HtmlTextWriterTag.Font);
			writer.Write(GetSpaceCharacter(5 * intLeftIndent) + sText);
			writer.RenderEndTag();
		}

		/// <summary>
		/// Renders sections in SubGroups order, which is the order built in ExportToHTML.
		/// </summary>
		private void HTMLPrintObject(PrintObject obj)
		{
			int i = 0;
			for (i = 0; i <= obj.SubGroups.Count - 1; i++)
			{
				HTMLPrintCategories(obj.SubGroups[i]);
			}
		}

		/// <summary>
		/// Each section starts with a horizontal rule and a bold header, followed by its own items
		/// at level 1. Sensors and User Codes sections go through HTMLDataGrid; all others render
		/// their subgroups one level in. The trailing empty normal text adds five spaces of padding
		/// after the section.
		/// </summary>
		private void HTMLPrintCategories(PrintItemGroup grp)
		{

			writer.WriteLine();
			writer.RenderBeginTag(HtmlTextWriterTag.Hr);
			writer.RenderEndTag();
			writer.AddAttribute("size", "5.0pt");
			writer.AddAttribute("font", "Tahoma");
			writer.RenderBeginTag(HtmlTextWriterTag.Font);
			writer.RenderBeginTag(HtmlTextWriterTag.B);
			writer.Write(grp.Header);
			writer.RenderEndTag();
			writer.RenderEndTag();

			HTMLPrintItems(grp.PrintItems, 1);


			if (grp.Header == "Sensors" | grp.Header == "User Codes")
			{
				HTMLDataGrid(grp);
			}
			else
			{
				int i = 0;
				for (i = 0; i <= grp.SubGroups.Count - 1; i++)
				{
					HTMLPrintSubGroup(grp.SubGroups[i], 1);
				}
			}
			this.HtmlAppendNormalText("", 1);
		}

		/// <summary>
		/// Writes items as a borderless table of name, spacer and value cells, indented 20pt per
		/// level: level 2 gives 40pt. Nothing is written for an empty list. One progress step is
		/// taken per item.
		/// </summary>
		private void HTMLPrintItems(PrintItems items, int iHeaderLevel)
		{
			int i = 0;
			i = iHeaderLevel * 20;
			if (items.Count > 0)
			{
				writer.AddStyleAttribute("padding-left", i.ToString() + "pt");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
				writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");
				writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
				writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
				writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
				writer.RenderBeginTag(HtmlTextWriterTag.Table);
				for (int j = 1; j <= items.Count; j++)
				{
					m_frmStatus.PerformStep();
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					// Only < and > are replaced by entities, since Write outputs raw text. A null
					// or empty value becomes &nbsp; so the cell still renders.
					writer.Write(items[j - 1].Name.ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
					writer.RenderEndTag();
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write(GetSpaceCharacter(4));
					writer.RenderEndTag();
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write(string.IsNullOrEmpty((items[j - 1].Value)) ? "&nbsp;" : (items[j - 1].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;")));
					writer.RenderEndTag();
					writer.RenderEndTag(); //</Tr>
				}
				writer.RenderEndTag(); //</Table>
				writer.RenderEndTag(); //</Div>
			}
		}

		/// <summary>
		/// A subgroup with no items and no children produces no output. Otherwise its header is
		/// written, then its items and children one level deeper.
		/// </summary>
		private void HTMLPrintSubGroup(PrintItemGroup subGrp, int iHeaderLevel)
		{
			StringBuilder theLine = new StringBuilder();
			int i = 0;
			if (subGrp.PrintItems.Count > 0 | subGrp.SubGroups.Count > 0)
			{
				//Display only non-select codes
				if ((subGrp.TopLevelParent.Header == "User Codes" && subGrp.Parent.Header.StartsWith("Regular Codes")))
				{
					// A Regular Codes entry under User Codes whose Code value is null is left out
					// entirely, and one progress step is counted for it.
					for (i = 0; i <= subGrp.PrintItems.Count - 1; i++)
					{
						if ((subGrp.PrintItems[i].Name == "Code" && subGrp.PrintItems[i].Value == null))
						{
							m_frmStatus.PerformStep();
							return;
						}
					}
				}
				this.HTMLAppendHeaderText(subGrp.Header, iHeaderLevel);
				HTMLPrintItems(subGrp.PrintItems, iHeaderLevel + 1);
				// Array subgroups are written as a table whose layout depends on the top-level
				// section header; other subgroups recurse as nested headers.
				if (subGrp.IsArray)
				{
					HTMLPrintSubGroupArray(subGrp.SubGroups, iHeaderLevel + 1, this.GetTopLevelParent(subGrp).Header);
				}
				else
				{
					for (i = 0; i <= subGrp.SubGroups.Count - 1; i++)
					{
						HTMLPrintSubGroup(subGrp.SubGroups[i], iHeaderLevel + 1);
					}
				}
			}
		}


		private void HTMLAppendHeaderText(string sText, int iLeftIndent)
		{
			writer.WriteBreak();
			writer.AddAttribute("size", "4.0pt");
			writer.AddAttribute("font", "Tahoma");

			writer.RenderBeginTag(HtmlTextWriterTag.Font);

			writer.RenderBeginTag(HtmlTextWriterTag.B);
			writer.WriteLine(GetSpaceCharacter(6 * iLeftIndent) + sText);

			writer.RenderEndTag();
			writer.RenderEndTag();
		}

		/// <summary>
		/// Lays out sibling subgroups as a grid with one row per subgroup and one column per item.
		/// Column names come from the first subgroup, so every sibling needs at least as many items
		/// as the first. iGroupItems counts the row-header column plus the items.
		/// </summary>
		private void HTMLPrintSubGroupArray(PrintItemGroups subGroups, int iHeaderLevel, string sHeaderText)
		{
			int i = 0;

			i = iHeaderLevel * 20;
			if (subGroups.Count > 0)
			{
				int iGroupItems = 0;
				int iGroupsCount = 0;

				iGroupItems = (subGroups[0].PrintItems.Count + 1);
				iGroupsCount = subGroups.Count;

				if (sHeaderText == "Accessory Modules")
				{
					bool blnShowTableWidth = false;
					int tableIndex = 0;
					int tableCount = 0;
					int lastColumn = 0;

					// Accessory Modules tables are split into chunks of 9 item columns. With 21,
					// 21 % 9 = 3, so tableCount = 3 and the chunks cover columns 1–9, 10–18 and 19–20.
					// With up to 9 items (iGroupItems <= 10), one table is built.
					if (iGroupItems <= 10)
					{
						tableCount = 1;
					}
					else
					{
						if ((iGroupItems % 9 > 0))
						{
							tableCount = (iGroupItems / 9) + 1;
						}
						else
						{
							tableCount = iGroupItems / 9;
						}
					}

					tableIndex = 1;
					for (; tableIndex <= tableCount; tableIndex++)
					{
						// lastColumn is the last 1-based item column in this chunk. iGroupItems -
						// 1 is the item count, which caps the final chunk.
						if ((tableIndex * 9) >= iGroupItems)
						{
							lastColumn = iGroupItems - 1;
						}
						else
						{
							lastColumn = (tableIndex * 9);
						}
						blnShowTableWidth = true;
						// Only the last table drops the fixed width, so a short final chunk is not
						// stretched to 80%.
						if (tableCount == tableIndex)
						{
							blnShowTableWidth = false;
						}
						if (tableIndex == 1)
						{
							PrintFormatedTableData(subGroups, i, tableIndex, lastColumn, 9, blnShowTableWidth);
							writer.Write("&nbsp;");
						}
						else
						{
							// Later chunks start one column after the previous chunk's end, so
							// chunk 2 starts at column 10.
							PrintFormatedTableData(subGroups, i, ((tableIndex - 1) * 9) + 1, lastColumn, 9, blnShowTableWidth);
							writer.Write("&nbsp;");
						}
					}

				}
				else
				{
					// Array sections other than Accessory Modules fit into a single bordered table
					// with every column.
					writer.AddStyleAttribute("padding-left", i.ToString() + "pt");
					writer.RenderBeginTag(HtmlTextWriterTag.Div);
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");
					writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
					writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
					writer.RenderBeginTag(HtmlTextWriterTag.Table);
					//Header Row
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write("&nbsp;");
					writer.RenderEndTag();
					for (int j = 1; j <= subGroups[0].PrintItems.Count; j++)
					{
						writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
						writer.AddAttribute("align", "center");
						writer.RenderBeginTag(HtmlTextWriterTag.Td);
						writer.Write(subGroups[0].PrintItems[j - 1].Name);
						writer.RenderEndTag();
					}
					writer.RenderEndTag();

					for (int j = 0; j <= subGroups.Count - 1; j++)
					{
						writer.RenderBeginTag(HtmlTextWriterTag.Tr);
						writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
						writer.RenderBeginTag(HtmlTextWriterTag.Td);
						writer.Write(subGroups[j].Header);
						writer.RenderEndTag();
						for (int k = 0; k <= subGroups[j].PrintItems.Count - 1; k++)
						{
							m_frmStatus.PerformStep();
							writer.AddAttribute("align", "center");
							writer.RenderBeginTag(HtmlTextWriterTag.Td);
							writer.Write(string.IsNullOrEmpty(subGroups[j].PrintItems[k].Value) ? "&nbsp;" : (subGroups[j].PrintItems[k].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;")));
							writer.RenderEndTag();
						}
						writer.RenderEndTag();
					}

					writer.RenderEndTag();//</Table>
					writer.RenderEndTag();//</Div>
				}


				// Nested subgroups under the array elements are written afterwards through
				// WordPrintSubGroup, one level deeper.
				for (int j = 0; j <= subGroups.Count - 1; j++)
				{
					for (int k = 0; k <= subGroups[j].SubGroups.Count - 1; k++)
					{
						WordPrintSubGroup(subGroups[j].SubGroups[k], iHeaderLevel + 1);
					}
				}
			}
		}

		/// <summary>
		/// Returns intNumber copies of the &amp;nbsp; entity, or an empty string for zero or
		/// negative counts. It is used for indents.
		/// </summary>
		private string GetSpaceCharacter(int intNumber)
		{
			int i = 0;
			string strReturnValue = "";

			i = 1;
			for (i = 1; i <= intNumber; i++)
			{
				strReturnValue = strReturnValue + "&nbsp;";
			}
			return strReturnValue;
		}

		/// <summary>
		/// Writes one bordered table for columns intColumnCountStart to intColumnCountEnd, 1-based
		/// and inclusive. With the width setting on, the table takes 80% and each cell takes 80 /
		/// intCoulmnsInRow percent by integer division: 80 / 9 gives 8%.
		/// </summary>
		private void PrintFormatedTableData(PrintItemGroups subGroups, int intStartPosition, int intColumnCountStart, int intColumnCountEnd, int intCoulmnsInRow, bool blnWidthSetting)
		{
			int intWidthPercentage = 0;
			int intAreaWidth = 0;
			intAreaWidth = 80; //80% of library page
			intWidthPercentage = intAreaWidth / intCoulmnsInRow;
			writer.AddStyleAttribute("padding-left", intStartPosition.ToString() + "pt");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
			writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			if (blnWidthSetting == true)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Width, intAreaWidth.ToString() + "%");
			}
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			if (blnWidthSetting == true)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Width, intWidthPercentage.ToString() + "%");
			}
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.Write("&nbsp;");
			writer.RenderEndTag();

			for (int j = intColumnCountStart; j <= intColumnCountEnd; j++)
			{
				writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
				writer.AddAttribute("align", "center");
				if (blnWidthSetting == true)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Width, intWidthPercentage.ToString() + "%");
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.Write(subGroups[0].PrintItems[j - 1].Name);
				writer.RenderEndTag();
			}

			writer.RenderEndTag();

			for (int j = 0; j <= subGroups.Count - 1; j++)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
				if (blnWidthSetting == true)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Width, intWidthPercentage.ToString() + "%");
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.Write(subGroups[j].Header);
				writer.RenderEndTag();
				// k runs over 0-based indexes, one below the 1-based column numbers, so columns 10
				// to 18 read items 9 to 17.
				for (int k = intColumnCountStart - 1; k <= intColumnCountEnd - 1; k++)
				{
					m_frmStatus.PerformStep();
					writer.AddAttribute("align", "center");
					if (blnWidthSetting == true)
					{
						writer.AddAttribute(HtmlTextWriterAttribute.Width, intWidthPercentage.ToString() + "%");
					}
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write(string.IsNullOrEmpty(subGroups[j].PrintItems[k].Value) ? "&nbsp;" : (subGroups[j].PrintItems[k].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;")));
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
			}

			// Closes the table; the following end tag closes the padded div.
			writer.RenderEndTag();



			writer.RenderEndTag();
		}

		/// <summary>
		/// Writes each non-empty subgroup of a Sensors or User Codes section as a bold level-1
		/// header followed by HTMLWriteGridData output.
		/// </summary>
		private void HTMLDataGrid(PrintItemGroup grp)
		{
			for (int i = 0; i <= grp.SubGroups.Count - 1; i++)
			{
				if (grp.SubGroups[i].PrintItems.Count > 0 | grp.SubGroups[i].SubGroups.Count > 0)
				{
					//Display only non-select codes if the top-level parent is User Codes
					if ((grp.SubGroups[i].TopLevelParent.Header == "User Codes" && grp.SubGroups[i].Parent.Header.StartsWith("Regular Codes")))
					{
						for (int j = 0; j <= grp.SubGroups[i].PrintItems.Count - 1; j++)
						{
							if ((grp.SubGroups[i].PrintItems[j].Name == "Code" && grp.SubGroups[i].PrintItems[j].Value == null))
							{
								m_frmStatus.PerformStep();
								return;
							}
						}
					}
					this.HTMLAppendHeaderText(grp.SubGroups[i].Header, 1);
					HTMLWriteGridData(grp.SubGroups[i], 1);
				}
			}
		}
		#endregion
	}
}
