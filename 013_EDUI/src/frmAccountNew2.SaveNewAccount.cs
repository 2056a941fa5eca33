/*
 * Builds a new account from the form's fields, finds or creates its customer, and saves it through
 * the workflow with the selected template. After a successful add it writes sub-module data to the
 * stored panel. It uses either a module list the user picked (PDO 1.0 panels) or the sub-devices
 * found in the panel template. It then clears the entry fields and returns whether the add
 * succeeded. The shared m_PanelDetails field carries panel details between these steps and is
 * released and nulled after template syncing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Server;
using __UIWorkFlow;
using System.Runtime.CompilerServices;
using PanelDefinition;
namespace EDUI
{
	public partial class frmAccountNew2 : System.Windows.Forms.Form
	{
		private bool SaveNewAccount()
		{
			// The wait cursor is restored in the finally block on every path, including the early
			// returns and both catches.
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				int TemplateId = 0;

				NewAccount.Comment = txtComment.Text;
				NewAccount.CreatedBy = global::EDUI.modMain.gbl_ActiveLogin_UserName;
				NewAccount.CreationDate = System.DateTime.Now;
				NewAccount.Folder = SelectedFolder;
				NewAccount.LastModifiedDate = NewAccount.CreationDate;
				NewAccount.PanelPhone = txtPanelPhone.Text;
				NewAccount.PanelStatusID = 0;
				NewAccount.Panel.Type.ID = SelectedPanelDefinition_BaseObjectID;
				NewAccount.Panel.ID = 1;
				NewAccount.Panel.AccountNumber = txtAccountNumber.Text;
				NewAccount.Panel.AccountExtension = SelectedExtension;
				NewAccount.SerialNumber = txtSerialNumber.Text;
				// The revision comes from the combo box when it is enabled; otherwise the
				// read-only text box supplies it.
				NewAccount.Panel.Type.Revision = (cboVersion.Enabled ? cboVersion.Text : txtVersion.Text);
				if (IsPDO2)
				{
					// PDO2 panels always get fresh details, while the other path below reuses
					// m_PanelDetails if it was already built.
					m_PanelDetails = Workflow.CreatePanelDetails2(NewAccount.Panel.Type.ID.ToString());
					NewAccount.Panel.PanelDetails2 = m_PanelDetails;
					if (NewAccount.Panel.PanelDetails2 != null)
					{
						// The revision is written into the "<FullObjectName>.PanelVersion" entry
						// only when the details contain that entry.
						if (NewAccount.Panel.PanelDetails2[NewAccount.Panel.PanelDetails2.FullObjectName + ".PanelVersion"] != null)
						{
							NewAccount.Panel.PanelDetails2[NewAccount.Panel.PanelDetails2.FullObjectName + ".PanelVersion"].Value = NewAccount.Panel.Type.Revision;
						}
					}

				}
				else
				{
					if (m_PanelDetails == null)
					{
						m_PanelDetails = Workflow.CreatePanelDetails(NewAccount.Panel.Type.ID.ToString());
					}
					NewAccount.Panel.PanelDetails = (PanelDefinition.IPanelInstance)m_PanelDetails;
					if (NewAccount.Panel.PanelDetails != null)
					{
						if (NewAccount.Panel.PanelDetails[NewAccount.Panel.PanelDetails.FullObjectName + ".PanelVersion"] != null)
						{
							NewAccount.Panel.PanelDetails[NewAccount.Panel.PanelDetails.FullObjectName + ".PanelVersion"].Value = NewAccount.Panel.Type.Revision;
						}
					}
				}

				// A read-only box shows display text, so its Tag holds the code to save;
				// Convert.ToString turns a null Tag into an empty string.
				if (txtDownloaderCode.ReadOnly == true)
				{
					NewAccount.DownloaderCode = Convert.ToString(txtDownloaderCode.Tag);
				}
				else
				{
					NewAccount.DownloaderCode = txtDownloaderCode.Text;
				}
				if (txtDealerCode.ReadOnly == true)
				{
					NewAccount.DealerCode = Convert.ToString(txtDealerCode.Tag);
				}
				else
				{
					NewAccount.DealerCode = txtDealerCode.Text;
				}

				// Matching an existing customer is skipped entirely when the last name is blank.
				if (! string.IsNullOrEmpty(txtLastname.Text.Trim()))
				{
					foreach (CCustomer varTestCustomer in Workflow.Customers)
					{
						// First and last names are compared case-insensitively under the current
						// culture, so "smith" matches "Smith".
						if (string.Equals(varTestCustomer.FirstName, txtFirstname.Text, System.StringComparison.CurrentCultureIgnoreCase) && 
							string.Equals(varTestCustomer.LastName, txtLastname.Text, System.StringComparison.CurrentCultureIgnoreCase))
						{
							// A name match with blank city and street on the form is kept, but the
							// loop goes on so a later customer can replace it.
							if (string.IsNullOrEmpty(txtCity.Text) && !string.Equals(varTestCustomer.City, txtCity.Text, System.StringComparison.CurrentCultureIgnoreCase) && 
								string.IsNullOrEmpty(txtStreetAddress.Text) && !string.Equals(varTestCustomer.Street, txtStreetAddress.Text, System.StringComparison.CurrentCultureIgnoreCase))
							{
								NewAccount.Customer = varTestCustomer;
							}
							else if (string.Equals(varTestCustomer.City, txtCity.Text, System.StringComparison.CurrentCultureIgnoreCase) && 
								string.Equals(varTestCustomer.Street, txtStreetAddress.Text, System.StringComparison.CurrentCultureIgnoreCase))
							{
								NewAccount.Customer = varTestCustomer;
								break;
							}
						}
					}
				}

				// An ID of -1 here means no existing customer was assigned, so one is made from
				// the form.
				if (NewAccount.Customer.ID == -1)
				{
					if (string.IsNullOrEmpty(txtLastname.Text.Trim()))
					{
						// With no last name the account gets an empty customer with ID 0 instead
						// of one built from the form.
						NewAccount.Customer = new CCustomer();
						NewAccount.Customer.ID = 0;
					}
					else
					{
						NewAccount.Customer.CustomerAccount = txtID.Text;
						NewAccount.Customer.FirstName = txtFirstname.Text;
						// The middle initial is cut to two characters, so "ABC" is stored as "AB".
						if (txtMiddleInitial.Text.Length > 2)
						{
							NewAccount.Customer.MiddleInitial = txtMiddleInitial.Text.Substring(0, 2);
						}
						else
						{
							NewAccount.Customer.MiddleInitial = txtMiddleInitial.Text;
						}
						NewAccount.Customer.LastName = txtLastname.Text;
						NewAccount.Customer.Street = txtStreetAddress.Text;
						NewAccount.Customer.City = txtCity.Text;
						NewAccount.Customer.State = txtState.Text;
						NewAccount.Customer.Country = txtCountry.Text;
						NewAccount.Customer.ZipCode = txtZipcode.Text;
						NewAccount.Customer.Phone = txtPhone.Text;
						NewAccount.Customer.Fax = txtFax.Text;
					}
				}
				TemplateId = SelectedTemplate.ID;

				bool result = false;

				try
				{
					// A return of -1 means the account was not added; the serial-number message
					// names the panel type and serial when a serial was entered.
					if (Workflow.AddAccount(TemplateId, NewAccount) == -1)
					{
						if (!string.IsNullOrWhiteSpace(NewAccount.SerialNumber))
						{
							MessageBox.Show(this, string.Format(EDUIRes.ResourceStrings.LoadString("SERIALNUMBER_ALREADYEXISTS"),
												  NewAccount.Panel.Type.Name, NewAccount.SerialNumber), System.Windows.Forms.Application.ProductName,
											  MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						else
						{
							MessageBox.Show(this, global::EDUIRes.ResourceStrings.LoadString("NEWACCNT_ALRDEXIST"), "EDUI", System.Windows.Forms.MessageBoxButtons.OK,
							System.Windows.Forms.MessageBoxIcon.Error);
						}

						return false;
					}
					// The result becomes true once the add succeeds, but an exception in the
					// sub-module steps still makes the method return false.
					result = true;

					// Add Sub Module
					// This process is for PDO 1.0 Panel
					if (m_SelectedPanelDefinition != null &&
						 m_SelectedPanelDefinition.SupportedSubDevices.Count > 0 &&
						 m_ModuleList != null &&
						 m_ModuleList.Count > 0)
					{
						List<ChangePanelProperty> varPropertyList = new List<ChangePanelProperty>();
						int i = 0;
						string ObjectGroup = "";

						/*
								 * 0x5480 - Start of sub-module list $TOTAL_SUBS
								 * 0x5490 - Module IDn $SUB N TYPE ListId
								 * 0x5500 - Module value blockn
								 * 0x5475 - MODULES Total $NOSUBS
								 * Module value block: zones 10001 - 10008
								 *	 1 - 4 Vendor ID
								 *	 5 - 8 Serial Number
								 * */
						foreach (KeyValuePair<int, frmAcctNewModules.SubModule> varSub in m_ModuleList)
						{
							// For panel type 20, module index 0 and module base ID 7, the paths
							// are "20.5480(0).7", "20.5480(0).5490" and "20.5480(0).5500".
							ObjectGroup = string.Format("{0}.5480({1}).{2}", NewAccount.Panel.Type.ID, i, varSub.Value.ModuleType.BaseObjectID);
							// The sub-module is registered on the account before its type and
							// value properties are queued.
							__UIWorkFlow.__UIWorkFlow.Instance.SetSubModule(NewAccount, varSub.Value.ModuleType.BaseObjectID, ObjectGroup, "", "", i);

							ObjectGroup = string.Format("{0}.5480({1}).5490", NewAccount.Panel.Type.ID, i);
							varPropertyList.Add(new ChangePanelProperty(ObjectGroup, PanelDataType.Text, varSub.Value.ModuleType.FullObjectID));

							ObjectGroup = string.Format("{0}.5480({1}).5500", NewAccount.Panel.Type.ID, i);
							varPropertyList.Add(new ChangePanelProperty(ObjectGroup, PanelDataType.Text, varSub.Value.Value));

							i++;
						}

						ObjectGroup = string.Format("{0}.5475", NewAccount.Panel.Type.ID);
						// The module total goes to "<type>.5475" as a byte. More than 255 modules
						// makes Convert.ToByte throw, which the catch below reports, returning
						// false after the account has already been added.
						varPropertyList.Add(new ChangePanelProperty(ObjectGroup, PanelDataType.Text, Convert.ToByte(m_ModuleList.Count)));

						// All queued sub-module properties are written in one call after the loop.
						__UIWorkFlow.__UIWorkFlow.Instance.UpdatePanelProperties(NewAccount, varPropertyList);
					}
					else if ((m_SelectedPanelDefinition != null &&
								(m_SelectedPanelDefinition.SupportedSubDevices.Count > 0)) ||
							 (m_SelectedPanelDefinition2 != null && 
								 m_SelectedPanelDefinition2.SupportedSubDevices.Count > 0))
					{
						// A temporary panel account is used only to load the template's
						// sub-devices so they can be copied onto the new account.
						CPanelAccount varPanelAccount = new CPanelAccount();
						if (IsPDO2)
						{
							if (m_PanelDetails == null)
							{
								m_PanelDetails = Workflow.CreatePanelDetails2(m_SelectedPanelDefinition2.ObjectID.ToString());
							}
							varPanelAccount.Panel.PanelDetails2 = m_PanelDetails;
						}
						else
						{
							if (m_PanelDetails == null)
							{
								// Without existing details, the panel type ID of the selected
								// template item is used to create them.
								m_PanelDetails = Workflow.CreatePanelDetails(((EDUIWorkflowInterfaces.IPanelTemplate)cboPanelTemplate.SelectedItem).PanelTypeID.ToString());
								varPanelAccount.Panel.PanelDetails = m_PanelDetails;
							}
							else
							{
								varPanelAccount.Panel.PanelDetails = m_PanelDetails;
							}
						}

						// The template's panel ID must be set before GetPanelTemplate so the right
						// template fills the temporary panel.
						varPanelAccount.Panel.ID = ((EDUIWorkflowInterfaces.IPanelTemplate)cboPanelTemplate.SelectedItem).PanelID;
						// get Panel Template
						Workflow.GetPanelTemplate(varPanelAccount.Panel);

						// Auto Sync Modules;
						if (varPanelAccount.Panel.PanelDetails != null && varPanelAccount.Panel.PanelDetails.SubDevices.Count > 0)
						{
							int i = 0;
							List<ChangePanelProperty> varPropertyList = new List<ChangePanelProperty>();
							foreach (IDeviceInstance varSub in varPanelAccount.Panel.PanelDetails.SubDevices)
							{
								// Only sub-devices that SetSubModule accepts have their properties
								// copied.
								if (__UIWorkFlow.__UIWorkFlow.Instance.SetSubModule(NewAccount, varSub.BaseObjectID, varSub.FullObjectID, "", "", i))
								{
									foreach (PanelDefinition.IObjectInstance varInstance in varSub.Properties)
									{
										// Each property is tagged with the sub-device's base
										// object ID as text.
										varPropertyList.Add(new ChangePanelProperty(varInstance.FullObjectID, PanelDataType.Text, varInstance.Value, (varSub.BaseObjectID).ToString(), 0));
									}
								}
								// The index advances even for rejected sub-devices, so it always
								// matches the device's position in the list.
								i++;
							}
							if (varPropertyList.Count > 0)
							{
								__UIWorkFlow.__UIWorkFlow.Instance.UpdatePanelProperties(NewAccount, varPropertyList);
							}
						}

						// Details are released only when they are a PDO 1.0 panel instance, then
						// the field is nulled so the next save starts fresh.
						if ((m_PanelDetails != null) && (m_PanelDetails is PanelDefinition.IPanelInstance))
						{
							Workflow.ReleasePanelDetails(m_PanelDetails);
						}

						m_PanelDetails = null;
						varPanelAccount = null;
					}
				}
				catch (Exception ex)
				{
					// An error during the add or sub-module steps is shown through m_UIError, and
					// the method returns false without clearing the form.
					this.m_UIError.DisplayMessageOnly(ex, global::EDUIWorkflowInterfaces.ErrorStatus.ExceptionMessageBox, EDUIWorkflowInterfaces.ErrorSkip.None, EDUIWorkflowInterfaces.DisplayButtons.No | EDUIWorkflowInterfaces.DisplayButtons.Yes | EDUIWorkflowInterfaces.DisplayButtons.Ok | EDUIWorkflowInterfaces.DisplayButtons.Cancel, EDUIWorkflowInterfaces.MessageBoxType.Error, EDUIWorkflowInterfaces.DefaultButton.Button1, EDUIWorkflowInterfaces.MessageAlignment.Center);
					return false;
				}

				// The picked modules are cleared so they are not applied to the next account.
				m_ModuleList.Clear();

				// Apply and OK are disabled and the entry fields emptied after a save, ready for
				// another account to be entered.
				btnApply.Enabled = false;
				btnOK.Enabled = false;
				txtAccountNumber.Text = "";
				txtPanelPhone.Text = "";
				txtSerialNumber.Text = "";
				txtID.Text = "";
				txtLastname.Text = "";
				txtFirstname.Text = "";
				txtMiddleInitial.Text = "";
				txtStreetAddress.Text = "";
				txtCity.Text = "";
				txtState.Text = "";
				txtZipcode.Text = "";
				txtCountry.Text = "";
				txtFax.Text = "";
				txtPhone.Text = "";


				m_Account = null;

				return result;
			}
			catch (Exception ex)
			{
				this.m_UIError.DisplayMessageOnly(ex, global::EDUIWorkflowInterfaces.ErrorStatus.ExceptionMessageBox, EDUIWorkflowInterfaces.ErrorSkip.None, EDUIWorkflowInterfaces.DisplayButtons.No | EDUIWorkflowInterfaces.DisplayButtons.Yes | EDUIWorkflowInterfaces.DisplayButtons.Ok | EDUIWorkflowInterfaces.DisplayButtons.Cancel, EDUIWorkflowInterfaces.MessageBoxType.Error, EDUIWorkflowInterfaces.DefaultButton.Button1, EDUIWorkflowInterfaces.MessageAlignment.Center);
				return false;
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}
	}
}
