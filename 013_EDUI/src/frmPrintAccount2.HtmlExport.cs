/*
 * Builds an HTML report of a panel account from the items checked in the form's tree view and
 * writes it to a file. A click on the print button collects the checked items into NodesObject
 * through PopulateNodesObject. ExportToHTML then turns those groups, devices and instances into a
 * PrintObject of PrintItemGroups, trims and arranges them, and renders them through the shared
 * writer field into the shared StringWriter. The HTMLPrint methods recurse through the groups,
 * choosing a plain list or a grid, and advance the status form in m_frmStatus, which exists only
 * while ExportToHTML runs. The finished text goes to a UTF-8 file, which is then launched unless
 * only archive properties are being written.
 */
using System;
using Microsoft.VisualBasic;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Web.UI;
using CommonTools;
using EDUIWorkflowInterfaces;
using PanelDefinition2;

namespace EDUI
{
	public partial class frmPrintAccount2 : Form
	{

		private void btnPrint_Click(System.Object sender, System.EventArgs e)
		{
			// In archive-properties mode the tree-selection check is skipped, so an export can run
			// with nothing checked.
			if (!m_bArchivePropsOnly && !tvwPrintItems.NodeIsChecked()) {
				MessageBox.Show(EDUIRes.ResourceStrings.LoadString("FRMPRNT_ACCNT"), EDUIRes.ResourceStrings.LoadString("FRMPRNT_PRNT"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			// Only the no-destination branch below resets the cursor here.
			Cursor.Current = Cursors.WaitCursor;
			// Starting a fresh list means items picked on an earlier click do not pile up in
			// this export.
			NodesObject = new List<object>();
			// Passing null makes the walk start from the tree's root nodes.
			PopulateNodesObject(null);
			
			// Only the HTML destination produces output. Print and preview both show the same
			// message, and with no destination chosen the user is asked to pick one.
			if (rbHtml.Checked) {
				// The backing field is passed because a property can't be passed by ref; it is the
				// same list that NodesObject just filled.
				ExportToHTML(ref m_NodesObject);
			} else if (rbPrintPreview.Checked) {
				Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPRNT_IMPL"), MsgBoxStyle.Information, null);
			} else if (rbPrint.Checked) {
				Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPRNT_IMPL"), MsgBoxStyle.Information, null);
			} else {
				Cursor.Current = Cursors.Default;
				MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRMPRNT_SELDEST"), "Destination", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			
		}
		
		
		/// <summary>
		/// Recursively walks checked nodes and adds one panel object per checked leaf, looked up by
		/// the node's Tag string. A checked parent is descended into, but an unchecked parent's
		/// whole subtree is skipped, even if its children are checked. Root leaves come from
		/// ObjectGroups, while leaves under a parent come from SubDevices or Children.
		/// </summary>
		private void PopulateNodesObject(TreeNode tn)
		{
			if (tn == null) {
				foreach (TreeNode tnChild in tvwPrintItems.Nodes) {
					if (tnChild.Checked) {
						if (tnChild.Nodes.Count > 0) {
							PopulateNodesObject(tnChild);
						} else {
							NodesObject.Add(m_Account.Panel.PanelDetails2.ObjectGroups[tnChild.Tag.ToString()]);
						}
					}
				}
			} else {
				if (tn.Nodes.Count > 0) {
					foreach (TreeNode tnChild in tn.Nodes) {
						if (tnChild.Checked) {
							if (tnChild.Nodes.Count > 0) {
								PopulateNodesObject(tnChild);
							} else if (tnChild.Tag.ToString().IndexOf(".5480(") > 0) {
								NodesObject.Add(m_Account.Panel.PanelDetails2.SubDevices[tnChild.Tag.ToString()]);
							} else {
								NodesObject.Add(m_Account.Panel.PanelDetails2.Children[tnChild.Tag.ToString()]);
							}
						}
					}
				} else {
					// A childless node passed in directly is looked up like a root leaf, in
					// ObjectGroups.
					NodesObject.Add(m_Account.Panel.PanelDetails2.ObjectGroups[tn.Tag.ToString()]);
				}
			}
		}
		
		
		/// <summary>
		/// The getter creates the list on demand, so reads never return null; assigning null makes
		/// the next read start a fresh empty list.
		/// </summary>
		public List<object> NodesObject
		{
			get
			{
				if (m_NodesObject == null) {
					m_NodesObject = new List<object>();
				}
				return m_NodesObject;
			}
			set
			{
				m_NodesObject = value;
			}
		}
		
		
		private void frmPrintAccount_Load(System.Object sender, System.EventArgs e)
		{
			LoadCaption();
		}
		
		private void LoadCaption()
		{
			btnSelectAll.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_SELECALL");
			btnDeselectAll.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_DESELECTALL");
			btnPrint.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_PRNT") + "...";
			gbPrinter.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_PRNTR");
			lblPrinterName.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_NAME");
			btnCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_CANCEL");
			btnPageSetup.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_PAGESET");
			gbCopies.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_COPIES");
			lblNumCopies.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_NUM");
			gbDestination.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_DEST");
			rbPrint.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_PRNT");
			rbPrintPreview.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_PRNTPRV");
			rbWord.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_MSWRD");
			this.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_PRNT");
			btnArchiveEvents.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_ARCHEVNT");
		}

		/// <summary>
		/// Panel details are released only when m_bOwnsPanelDetails is set: the property is cleared
		/// first, then ClearDetails is called.
		/// </summary>
		private void frmPrintAccount_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (m_bOwnsPanelDetails) {
				m_Account.Panel.PanelDetails2 = null;
				m_Account.Panel.ClearDetails();
			}
		}

		/// <summary>
		/// Works in three phases: it writes the HTML head and account summary, then builds a
		/// PrintObject from objGroups and trims it, then renders it and saves the text. Any
		/// exception is shown in a message box, and the finally block closes the writers, the
		/// status form and the launched process.
		/// </summary>
		private void ExportToHTML(ref List<object> objGroups)
		{
			StreamWriter sw = null;
			Process launchWord = null;
			ProcessStartInfo startInfo = null;

			try {
				// Open output stream
				strStringWriter = new StringWriter();
				// writer and strStringWriter are fields so that every helper method below appends
				// to this same document.
				writer = new HtmlTextWriter(strStringWriter);

				// write out header and intro information
				writer.RenderBeginTag(HtmlTextWriterTag.Html);

				// header tag and content type
				writer.RenderBeginTag(HtmlTextWriterTag.Head);
				// HtmlTextWriter attaches attributes added before RenderBeginTag to that tag, so
				// these two end up on the meta element.
				writer.AddAttribute("http-equiv", "Content-Type");
				writer.AddAttribute("content", "text/html; charset=utf-8");
				writer.RenderBeginTag("meta");
				writer.RenderEndTag();
				writer.WriteLine();
					
				// document title
				writer.RenderBeginTag(HtmlTextWriterTag.Title);
				writer.Write(EDUIRes.ResourceStrings.LoadString("FRMPRNT_EDACC") + m_Account.AccountNumber);
				writer.RenderEndTag();
					
				// Closes the head element; the font and bold tags opened in the body are closed
				// again before the summary lines.
				writer.RenderEndTag();
				writer.WriteLine();
				writer.RenderBeginTag(HtmlTextWriterTag.Body);
				writer.AddAttribute("size", "6.0pt");
				writer.AddAttribute("font", "Tahoma");
				writer.RenderBeginTag(HtmlTextWriterTag.Font);
				writer.RenderBeginTag(HtmlTextWriterTag.B);
				writer.Write(EDUIRes.ResourceStrings.LoadString("FRMPRNT_EDACC") + m_Account.AccountNumber);
				writer.RenderEndTag();
				writer.RenderEndTag();
				writer.WriteBreak();

				// An indent level of 1 puts five &nbsp; before each summary line.
				HtmlAppendNormalText(EDUIRes.ResourceStrings.LoadString("FRMPRNT_PANTYPE") + m_Account.Panel.Type.Name, 1);
				writer.WriteBreak();
				HtmlAppendNormalText(EDUIRes.ResourceStrings.LoadString("FRMPRNT_ACCEXTN") + m_Account.AccountExtension.Extension, 1);
				writer.WriteBreak();
				HtmlAppendNormalText(EDUIRes.ResourceStrings.LoadString("FRMPRNT_PANACC") + m_Account.AccountNumber, 1);
				writer.WriteBreak();
				HtmlAppendNormalText(EDUIRes.ResourceStrings.LoadString("FRMPRNT_PANVER") + m_Account.Panel.Type.Revision, 1);

				// Display export status window
				m_frmStatus = new frmPrintingStatus();
				// The status form is shown without blocking, so the export keeps running on this
				// thread while it is visible.
				m_frmStatus.Show();

				int i = 0;
				m_frmStatus.ProgressMaximum = iNumGroups;
				if (m_bArchivePropsOnly) {
					m_frmStatus.UpdateMessage(EDUIRes.ResourceStrings.LoadString("FRMPRNT_ARCHIVE_WT"));
					m_frmStatus.ProgressTitle = EDUIRes.ResourceStrings.LoadString("FRMPRNT_ARCHIVING");
				} else {
					m_frmStatus.UpdateMessage(EDUIRes.ResourceStrings.LoadString("FRMPRNT_WT"));
					m_frmStatus.ProgressTitle = EDUIRes.ResourceStrings.LoadString("FRMPRNT_PRNTNG");
				}

				// Load and process only the required details for printing.
				// Iterate thru the ObjectGroups and other device types
				// and find all the objects that are viewable.
				// ObjectInstance will be added into PrintItem objects accordingly

				iNumGroups = objGroups.Count;
				// printObj gathers one PrintItemGroup per selected group or instance, and one per
				// object group of each selected device.
				PrintObject printObj = new PrintObject();
				CObjectInstance objInstance = null;
				PrintItemGroup printItemGroup = null;
				int intObjInstCnt = 0;
				int intModuleObjInstCnt = 0;
				PrintItemGroup printModuleGroup = null;
				CDeviceInstance moduleInstance = null;
				CObjectGroup objGrp = null;
				
				
				for (i = 0; i < objGroups.Count; i++) {
					// object is ObjectGroup
					if ((objGroups[i] is CObjectGroup)) {
						printItemGroup = new PrintItemGroup();
						printItemGroup.Header = (objGroups[i] as CObjectGroup).Name;
							
						for (intObjInstCnt = 0; intObjInstCnt < (objGroups[i] as CObjectGroup).Members.Count; intObjInstCnt++) {
							objInstance = (objGroups[i] as CObjectGroup).Members[intObjInstCnt];
							// Only print out if viewable
							if (objInstance.Security.Viewable != 0) {
								printItemGroup.Add(objInstance);
							}
						}
						printObj.SubGroups.Add(printItemGroup);
					} else if ((objGroups[i] is CDeviceInstance)) {
						moduleInstance = (CDeviceInstance)(objGroups[i]);
						printItemGroup = new PrintItemGroup();
						PrintItemGroups subGrps = new PrintItemGroups();
						
						string strOffSet = null;
						// The module number is the index read from FullObjectID plus one, padded
						// to two digits: "4" becomes "05" and "11" becomes "12". A non-numeric
						// index throws, which ends up in the catch below.
						strOffSet = StringHelper.ReturnModPropertyIndex(moduleInstance.FullObjectID);
						strOffSet = Convert.ToString(Convert.ToInt32(strOffSet) + 1);
						if (strOffSet.Length == 1) {
							strOffSet = "0" + strOffSet;
						}
							
						// Each object group of the module becomes its own top-level group, headed
						// by the numbered module name followed by the group name.
						for (intObjInstCnt = 0; intObjInstCnt < moduleInstance.ObjectGroups.Count; intObjInstCnt++) {
							printItemGroup = new PrintItemGroup();
							objGrp = moduleInstance.ObjectGroups[intObjInstCnt];
							
							printItemGroup.Header = string.Format(EDUIRes.ResourceStrings.LoadString("FRMPRINT_MODULE"), strOffSet + ") " + moduleInstance.Name + "     " + moduleInstance.ObjectGroups[intObjInstCnt].Name);
							
							for (intModuleObjInstCnt = 0; intModuleObjInstCnt < objGrp.Members.Count; intModuleObjInstCnt++) {
								objInstance = objGrp.Members[intModuleObjInstCnt];
								
								if (objInstance.Security.Viewable != 0) {
									printItemGroup.Add(objInstance);
								}
							}
							printObj.SubGroups.Add(printItemGroup);
						}
					} else {
						// It is not a group, only grab those with something in the description
						// e.g. some LED OUT descriptors is there but not used, should not be displayed
						// or some Wireless detectors not used, same thing

						if (objGroups[i] is CObjectInstance) {
							printItemGroup = new PrintItemGroup();
							printItemGroup.Header = (objGroups[i] as CObjectInstance).Name;
							for (intObjInstCnt = 0; intObjInstCnt < (objGroups[i] as CObjectInstance).Children.Count; intObjInstCnt++) {
								objInstance = (objGroups[i] as CObjectInstance).Children[intObjInstCnt];
								// Only print out if viewable
								if (objInstance.Name == "Backup destinations") {
									Trace.WriteLine(String.Empty);
								}

								if (objInstance.Security.Viewable != 0) {
									// these groups require some work to determine if they are in use, 
									// otherwise it can be very large and hard to read the report
									switch (objInstance.BaseObjectName) {
										case "WirelessDevices":
											// Wireless devices are kept only when the value at
											// Children[5].Children[1] is non-empty; continue moves
											// on to the next child. The instance must have at
											// least that many children.
											if (string.IsNullOrEmpty(objInstance.Children[5].Children[1].Value.ToString())) {
												continue;
											}
											printItemGroup.Add(objInstance);
											break;
										case "SecureDevices":
										case "Outputs":
										case "Users":
										case "Filters":
										case "Sensors":
											// These kinds are kept only when the value of their
											// first child is non-empty.
											if (string.IsNullOrEmpty(objInstance.Children[0].Value.ToString())) {
												continue;
											}
											printItemGroup.Add(objInstance);
											break;
										default:
											printItemGroup.Add(objInstance);
											break;
									}
								}
							}
							printObj.SubGroups.Add(printItemGroup);
						}
					}
				}

				// Empty groups are trimmed by panel type ID: 110 and 140 use
				// RemoveEmptyGroupsNX8V2, and every other ID, listed or not, uses
				// RemoveEmptyGroups.
				for (i = 0; i < printObj.SubGroups.Count; i++) {
					switch (m_Account.Panel.Type.ID) {
					
						case 6:
						case 90:
						case 50:
						case 51:
						case 70:
							RemoveEmptyGroups(printObj.SubGroups[i]);
							break;
						
						case 110:
						case 140:
							RemoveEmptyGroupsNX8V2(printObj.SubGroups[i]);
							break;
						
						default:
							RemoveEmptyGroups(printObj.SubGroups[i]);
							break;
					}
					
					// A group whose Header is exactly "Sensors" skips BuildArrays; every other
					// group gets it.
					if (printObj.SubGroups[i].Header != "Sensors") {
						printObj.SubGroups[i].BuildArrays();
					}
				}
				
				// Recount number of items to print
				iNumGroups = printObj.TotalPrintItemsCount();
				// Reset status bar
				m_frmStatus.ProgressMaximum = iNumGroups;
				
				// **************Print the actual data out***************
				HTMLPrintObject(printObj);

				// end body/html
				writer.RenderEndTag();
				writer.RenderEndTag();

				string fileName = null;
				string tempFileInput = null;
				
				// Find out if this was started for Archive Events Properties or not
				if (m_bArchivePropsOnly) {
					// Archive mode writes to m_strArchivePath; otherwise the file is PanelInfo.htm
					// in the user's desktop folder.
					fileName = m_strArchivePath;
				} else {
					fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
					                        "PanelInfo.htm");
				}
				
				// With append set to false, an existing file at the path is overwritten.
				sw = new StreamWriter(fileName, false, System.Text.Encoding.UTF8);
				sw.Flush();

				tempFileInput = strStringWriter.ToString();

				sw.WriteLine(tempFileInput);
				sw.Close();

				// Open HTML document
				if (!m_bArchivePropsOnly) {
					launchWord = new Process();
					startInfo = new ProcessStartInfo();
					startInfo.FileName = fileName;
					launchWord.StartInfo = startInfo;
					launchWord.Start();
				}
			} catch (Exception ex) {
				MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRMPRNT_UNEXPERR") + ex.Message + Environment.NewLine + ex.ToString(), 
				                "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			} finally {
				if (writer != null) {
					writer.Close();
				}
				if (sw != null) {
					sw.Close();
				}
				if (m_frmStatus != null) {
					m_frmStatus.Dispose();
					m_frmStatus = null;
				}
				if (launchWord != null) {
					launchWord.Close();
					launchWord.Dispose();
				}
			}
		}
		
		/// <summary>
		/// The indent is five &amp;nbsp; per level, so level 1 gives five and level 0 gives none.
		/// </summary>
		private void HtmlAppendNormalText(string sText, int intLeftIndent)
		{
			writer.AddAttribute("size", "3.0pt");
			writer.AddAttribute("font", "Tahoma");
			writer.RenderBeginTag(HtmlTextWriterTag.Font);
			writer.Write(GetSpaceCharacter(5 * intLeftIndent) + sText);
			writer.RenderEndTag();
		}
		
		private void HTMLPrintObject(PrintObject obj)
		{
			for (int intIndex = 0; intIndex <= obj.SubGroups.Count - 1; intIndex++) {
				HTMLPrintCategories(obj.SubGroups[intIndex]);
			}
		}

		/// <summary>
		/// Each category starts with a horizontal rule and a bold header. More than 10 items go
		/// into a bordered grid; fewer are written as a plain list. Array groups are rendered as a
		/// grid under their top-level parent's header, and other subgroups recurse.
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

			if (grp.PrintItems.Count > 10) {
				// All columns, 1 to Count, go into a single table, with a 10-column basis for the
				// cell widths.
				PrintFormatedTableData(grp.PrintItems, 1, 1, grp.PrintItems.Count, 10, true);
			} else {
				HTMLPrintItems(grp.PrintItems, 1);
			}

			if (grp.IsArray) {
				HTMLPrintSubGroupArray(grp.SubGroups, 1, GetTopLevelParent(grp).Header);
			} else {
				for (int intIndex = 0; intIndex < grp.SubGroups.Count; intIndex++) {
					HTMLPrintSubGroup(grp.SubGroups[intIndex], 1);
				}
			}
			
			// The empty text adds only indentation spacing after the category.
			HtmlAppendNormalText("", 1);
		}
		
		/// <summary>
		/// Writes a borderless table of name, spacer and value rows, padded 20pt per header level,
		/// so level 2 gives 40pt. An empty list writes nothing. Each row advances the progress bar
		/// by one step.
		/// </summary>
		private void HTMLPrintItems(PrintItems items, int iHeaderLevel)
		{
			int i = 0;
			i = iHeaderLevel * 20;
			
			if (items.Count > 0) {
				writer.AddStyleAttribute("padding-left", i.ToString() + "pt");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
				writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");
				writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
				writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
				writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
				writer.RenderBeginTag(HtmlTextWriterTag.Table);

				for (int intIndex = 0; intIndex < items.Count; intIndex++) {
					m_frmStatus.PerformStep();
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write((items[intIndex].Name.ToString().Replace("<", "&lt;").Replace(">", "&gt;")));
					writer.RenderEndTag();
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write(GetSpaceCharacter(4));
					writer.RenderEndTag();
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					// Empty or null values render as &nbsp; so the cell keeps its shape. Angle
					// brackets are escaped so that values show as text.
					writer.Write(string.IsNullOrEmpty(items[intIndex].Value) ? "&nbsp;" : items[intIndex].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
					writer.RenderEndTag();
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
		}

		/// <summary>
		/// A group with no items and no subgroups writes nothing, not even its header. Recursion
		/// goes one level deeper for each nested group.
		/// </summary>
		private void HTMLPrintSubGroup(PrintItemGroup subGrp, int iHeaderLevel)
		{
			System.Text.StringBuilder strStringWriter = new System.Text.StringBuilder();
			if ((subGrp.PrintItems.Count > 0) | (subGrp.SubGroups.Count > 0)) {

				HTMLAppendHeaderText(subGrp.Header, iHeaderLevel);
				
				if (subGrp.PrintItems.Count > 10) {
					// Large item lists are drawn at a fixed 1pt padding, whatever the header
					// level.
					PrintFormatedTableData(subGrp.PrintItems, 1, 1, subGrp.PrintItems.Count, 10, true);
				} else {
					HTMLPrintItems(subGrp.PrintItems, iHeaderLevel + 1);
				}
				
				if (subGrp.IsArray) {
					HTMLPrintSubGroupArray(subGrp.SubGroups, iHeaderLevel + 1, GetTopLevelParent(subGrp).Header);
				} else {
					// Recursive calls for the sub groups
					for (int intIndex = 0; intIndex <= subGrp.SubGroups.Count - 1; intIndex++) {
						HTMLPrintSubGroup(subGrp.SubGroups[intIndex], iHeaderLevel + 1);
					}
				}
			}
		}
		
		/// <summary>
		/// Writes a line break, then a bold header indented by six &amp;nbsp; per level.
		/// </summary>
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
		/// Renders sibling subgroups as a grid: one row per subgroup headed by its Header, and one
		/// column per print item, named from the first subgroup. Columns are split into tables of 9
		/// when sHeaderText is "Accessory Modules" or there are more than 9 items; otherwise one
		/// bordered table is written.
		/// </summary>
		private void HTMLPrintSubGroupArray(PrintItemGroups subGroups,int iHeaderLevel,string sHeaderText)
		{
			int i = 0;
			i = iHeaderLevel * 20;
			int iGroupItems = 0;
			int lastColumn = 0;
			int tableCount = 0;

			if (subGroups.Count > 0) {
				// iGroupItems is the item count plus one and is used with 1-based column numbers; the
				// column names come from the first subgroup only.
				iGroupItems = subGroups[0].PrintItems.Count + 1;
				lastColumn = subGroups.Count;
				
				if ((sHeaderText == "Accessory Modules") || (subGroups[0].PrintItems.Count > 9)) {
					bool blnShowTableWidth = false;
					
					// Example: 20 items gives iGroupItems = 21, 21 % 9 = 3, so tableCount = 3 tables with columns
					// 1-9, 10-18 and 19-20. 10 items gives iGroupItems = 11 and two tables, 1-9 and 10.
					if (iGroupItems <= 10) {
						// iGroupItems of 10 or less means at most 9 items, which fit in one table.
						tableCount = 1;
					} else if (iGroupItems % 9 > 0) {
						tableCount = iGroupItems / 9 + 1;
					} else {
						tableCount = iGroupItems / 9;
					}
					
					// Print in multi-tables, in groups of 9 columns
					for (int intIndex = 1; intIndex <= tableCount; intIndex++) {
						// The last table stops at the final item (iGroupItems - 1) instead of a full block
						// of 9.
						if ((intIndex * 9) >= iGroupItems) {
							lastColumn = iGroupItems - 1;
						} else {
							lastColumn = intIndex * 9;
						}
						
						blnShowTableWidth = true;
						// Earlier tables get explicit widths (80% table), while the last table
						// gets none and sizes to its content.
						if (tableCount == intIndex) {
							blnShowTableWidth = false;
						}

						if (intIndex == 1) {
							PrintFormatedTableData(subGroups, i, intIndex, lastColumn, 9, blnShowTableWidth);
							writer.Write("&nbsp;");
						} else {
							// Later tables start after the previous block: the second starts at
							// column 10, the third at 19.
							PrintFormatedTableData(subGroups, i, ((intIndex - 1) * 9) + 1, lastColumn, 9, blnShowTableWidth);
							writer.Write("&nbsp;");
						}
					}
				} else {
					// Single-table layout: a header row with a blank corner cell and the item
					// names, then one row per subgroup.
					writer.AddStyleAttribute("padding-left", i.ToString() + "pt");
					writer.RenderBeginTag(HtmlTextWriterTag.Div);
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");
					writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
					writer.RenderBeginTag(HtmlTextWriterTag.Table);
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write("&nbsp;");
					writer.RenderEndTag();
					
					for (int itemIndex = 0; itemIndex < subGroups[0].PrintItems.Count; itemIndex++) {
						writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
						writer.AddAttribute("align", "center");
						writer.RenderBeginTag(HtmlTextWriterTag.Td);
						writer.Write(subGroups[0].PrintItems[itemIndex].Name);
						writer.RenderEndTag();
					}
					
					writer.RenderEndTag();
					
					for (int intIndex = 0; intIndex < subGroups.Count; intIndex++) {
						writer.RenderBeginTag(HtmlTextWriterTag.Tr);
						writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
						writer.RenderBeginTag(HtmlTextWriterTag.Td);
						writer.Write(subGroups[intIndex].Header);
						writer.RenderEndTag();
						
						for (int itemIndex = 0; itemIndex < subGroups[intIndex].PrintItems.Count; itemIndex++) {
							// Each value cell advances the progress bar by one step.
							m_frmStatus.PerformStep();
							writer.AddAttribute("align", "center");
							writer.RenderBeginTag(HtmlTextWriterTag.Td);
							writer.Write(string.IsNullOrEmpty(subGroups[intIndex].PrintItems[itemIndex].Value) ? "&nbsp;" :
							             subGroups[intIndex].PrintItems[itemIndex].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
							writer.RenderEndTag();
						}
						writer.RenderEndTag();
					}
					writer.RenderEndTag();
					writer.RenderEndTag();
				}
				
				// Recursive calls for subgroups
				for (int intIndex = 0; intIndex < subGroups.Count; intIndex++) {
					for (int itemIndex = 0; itemIndex < subGroups[intIndex].SubGroups.Count; itemIndex++) {
						WordPrintSubGroup(subGroups[intIndex].SubGroups[itemIndex], iHeaderLevel + 1);
					}
				}
			}
		}

		/// <summary>
		/// Returns intNumber copies of "&amp;nbsp;", so 3 gives three entities; zero or a negative
		/// number gives an empty string.
		/// </summary>
		private string GetSpaceCharacter(int intNumber)
		{
			int i = 0;
			string strBuffer = "";
			
			for (i = 1; i <= intNumber; i++) {
				strBuffer += "&nbsp;";
			}
			
			return strBuffer;
		}
		
		/// <summary>
		/// Writes one bordered table covering the 1-based columns intColumnCountStart to
		/// intColumnCountEnd, with a header row taken from the first subgroup and one row per
		/// subgroup. A start past the end writes nothing. When blnWidthSetting is set, the table is
		/// 80% wide and each cell gets 80 / intCoulmnsInRow percent with integer division, so 9
		/// columns give 8%.
		/// </summary>
		private void PrintFormatedTableData(PrintItemGroups subGroups, int intStartPosition, int intColumnCountStart,
		                                    int intColumnCountEnd, int intCoulmnsInRow, bool blnWidthSetting)
		{
			int tdWidth = default(int);
			int tableWidth = default(int);
			
			tableWidth = 80;
			tdWidth = tableWidth / intCoulmnsInRow;
			
			if (intColumnCountStart > intColumnCountEnd) {
				return;
			}
			
			// intStartPosition is used directly as the left padding in points.
			writer.AddStyleAttribute("padding-left", intStartPosition.ToString() + "pt");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Tahoma");
			writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.0pt");
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");

			if (blnWidthSetting) {
				writer.AddAttribute(HtmlTextWriterAttribute.Width, tableWidth.ToString() + "%");
			}
			
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			
			if (blnWidthSetting) {
				writer.AddAttribute(HtmlTextWriterAttribute.Width, tdWidth.ToString() + "%");
			}
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.Write("&nbsp;");
			writer.RenderEndTag();

			// PrintItemGroup column headers
			for (int intIndex = intColumnCountStart; intIndex <= intColumnCountEnd; intIndex++) {
				writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
				writer.AddAttribute("align", "center");
				if (blnWidthSetting) {
					writer.AddAttribute(HtmlTextWriterAttribute.Width, tdWidth.ToString() + "%");
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				// intIndex - 1 turns the 1-based column into an item index, so every subgroup
				// needs at least intColumnCountEnd items.
				writer.Write(subGroups[0].PrintItems[intIndex - 1].Name);
				writer.RenderEndTag();
			}
			
			writer.RenderEndTag();
		
			// For each print item, print it out
			// Replace <,> with &lt and &gt; so that it displays properly
			for (int intIndex = 0; intIndex <= subGroups.Count - 1; intIndex++) {
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "Bold");
				if (blnWidthSetting) {
					writer.AddAttribute(HtmlTextWriterAttribute.Width, tdWidth.ToString() + "%");
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.Write(subGroups[intIndex].Header);
				writer.RenderEndTag();
				
				// Same columns as the header row, shifted to 0-based indexes; each value cell
				// advances the progress bar by one step.
				for (int itemIndex = intColumnCountStart - 1; itemIndex <= intColumnCountEnd - 1; itemIndex++) {
					m_frmStatus.PerformStep();
					writer.AddAttribute("align", "center");
					if (blnWidthSetting) {
						writer.AddAttribute(HtmlTextWriterAttribute.Width, tdWidth.ToString() + "%");
					}
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					// Empty values render as &nbsp;, and angle brackets are escaped as in the
					// other tables.
					writer.Write(string.IsNullOrEmpty(subGroups[intIndex].PrintItems[itemIndex].Value.ToString()) ? "&nbsp;" :
					             subGroups[intIndex].PrintItems[itemIndex].Value.ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
	}
	
}
