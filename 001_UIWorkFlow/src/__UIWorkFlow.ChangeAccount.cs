/*
 * Saves an edited panel account and reports whether the final account update reached the server.
 * For PDO2 panels, the panel values are serialized to an XML account document, compressed in
 * memory and attached as binary data to the account operation. For other panels, each dirty panel
 * property and sub-device property is collected into ChangePanelProperty lists and sent through
 * ServerE3TransServer before the account record is written. Next, default creation and
 * installation dates are filled in, the modification stamp is set, and one PanelOperation is sent.
 * Exceptions are logged through m_ErrorClassObject and rethrown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EDUIRes;
using System.Security.Cryptography;
using BridaFen.Enterprise.Downloader.Server;
using System.IO;
using EDUIWorkflowInterfaces;
using System.Collections.Generic;
using CommonTools;
using PanelDefinition;
using IDeviceType = EDUIWorkflowInterfaces.IDeviceType;

namespace __UIWorkFlow
{
    public partial class __UIWorkFlow : IPanelAccountWorkflow, IWFSystem, IWFPanelAccount, IWFPanel, IWFPanelTemplate, IWFJob, IWFJobTemplate, IWFJobHistory, IWFCustomer, IWFAccountFolder, IWFAccountExtension, IWFOperator, IWFUserGroup, IWFJobSecurityData, IWFSubDevices
    {
        /// <summary>
        /// Returns the outcome of the last ChangePanel call only: true when it reports more than
        /// zero, otherwise false. Property and sub-device writes made earlier are not undone if
        /// that last call fails or throws.
        /// </summary>
        public bool ChangeAccount(IPanelAccount oAccount)
        {
            bool result = false;
            try
            {
                // panelProperties gathers every dirty property for one ChangePanel call, while
                // systemFlagProperties holds the system-type property again for a second call.
                List<ChangePanelProperty> panelProperties = new List<ChangePanelProperty>();
                List<ChangePanelProperty> systemFlagProperties = new List<ChangePanelProperty>();
                // Reused as a scratch object for each sub-device property built below.
                ChangePanelProperty panelProp = new ChangePanelProperty();
                // Stays empty for non-PDO2 panels and is only read when IsPDO2 is true.
                MemoryStream oStream = new MemoryStream();
                if (IsPDO2(oAccount.Panel))
                {
                    // With PanelDetails2 present, the values come from the object tree paired with
                    // the default template for the panel type; without it they come from the
                    // panel's stored XML document.
                    if (oAccount.Panel.PanelDetails2 != null)
                    {
                        // make sure Props savedValue is the same as VALUE
                        foreach (PanelDefinition2.CObjectInstance oProp in ((PanelDefinition2.CObjectInstance)(oAccount.Panel.PanelDetails2)).SimpleDescendents)
                        {
                            if (oProp.IsDirty)
                            {
                                oProp.SavedValue = oProp.Value;
                            }
                        }

                        // The default template is looked up by panel type ID, and its XML is
                        // fetched by the template's PanelID to build the matching template for the
                        // values document.
                        IPanelTemplate defaultPanelTemplate = GetDefaultPanelTemplate(oAccount.Panel.Type.ID);
                        CXmlPanelTemplate matchingPanelTemplate = new CXmlPanelTemplate(defaultPanelTemplate.ID, GetPanelXmlDocument(defaultPanelTemplate.PanelID), null);

                        CXmlPanelValues xmlDoc = new CXmlPanelValues(oAccount.Panel.PanelDetails2,matchingPanelTemplate);
                        
                        
                        //save document to MemoryStream
                        xmlDoc.GetXmlAccountDocument(oAccount).Save(oStream);
                        // Save leaves the position at the end, so the stream is rewound to the
                        // first byte before it is handed to compression.
                        oStream.Seek(0, SeekOrigin.Begin);

                        // oStream now refers to the compressed stream, and its bytes become the
                        // last parameter of the PDO2 account operation.
                        oStream = ZipHelper.Compress(oStream);
                    }
                    else
                    {
                        //PDO2 account in PDO1 controller
                        CXmlPanelValues xmlDoc = new CXmlPanelValues(GetPanelXmlDocument(oAccount.Panel.PanelID));

                        //save document to MemoryStream
                        xmlDoc.GetXmlAccountDocument(oAccount).Save(oStream);
                        // Rewinds after Save for the same reason as in the PDO2 branch.
                        oStream.Seek(0, SeekOrigin.Begin);

                        oStream = ZipHelper.Compress(oStream);
                    }
                }
                else
                {
                    // Nothing in this block runs unless the property collection is dirty, so
                    // sub-device properties under PanelDetails are sent only alongside a property
                    // change.
                    if ((oAccount.Panel.PanelDetails != null) && (oAccount.Panel.PanelDetails.Properties.IsDirty))
                    {
                        //----FREE UL METHOD BEGINS----------
                        IPropertyAlias alias = PropertyAliases[PROPERTY_ALIAS.ALIAS_FREE_UL, oAccount.Panel.Type];
                        // Either alias may be null for a panel type, and then its special case
                        // below is skipped and the property is sent as an ordinary string.
                        IPropertyAlias aliasBaseType = PropertyAliases[PROPERTY_ALIAS.ALIAS_SYSTEM_TYPE, oAccount.Panel.Type];
                        //----FREE UL METHOD ENDS------------

                        foreach (IObjectInstance oProp in oAccount.Panel.PanelDetails.Properties)
                        {
                            if (oProp.IsDirty)
                            {
                                //if the value does not end with the account extension, replace it with the extension - FREE UL Method
                                if (alias != null && oProp.FullObjectID == alias.PropID)
                                {
                                    // When an extension is set and the value is null or lacks it
                                    // as a suffix, the extension value alone replaces the property
                                    // value. For example, extension "X1" with value "Shop" sends
                                    // "X1", not "ShopX1". The local oProp.Value is left unchanged.
                                    if (!String.IsNullOrEmpty(oAccount.AccountExtension.PanelExtensionValue) && ((oProp.Value == null) || (oProp.Value.ToString().EndsWith(oAccount.AccountExtension.PanelExtensionValue) == false)))
                                    {
                                        //Warn the user that the Account Description will change.
                                        MessageBox.Show(ResourceStrings.LoadString("MESSAGE_CSPHONE1"), ResourceStrings.LoadString("UIWORKFLOW_WORKFLOWTAG"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                        panelProperties.Add(new ChangePanelProperty(oProp.FullObjectID, PanelDataType.PT_STRING, oAccount.AccountExtension.PanelExtensionValue));
                                    }
                                    else
                                    {
                                        // Either no extension is configured or the value already
                                        // ends with it, so the value is sent as is.
                                        panelProperties.Add(new ChangePanelProperty(oProp.FullObjectID, PanelDataType.PT_STRING, oProp.Value));
                                    }
                                }
                                //if this is the SystemFlags property, save it to different list as well
                                else if (aliasBaseType != null && oProp.FullObjectID == aliasBaseType.PropID)
                                {
                                    // The system-type property goes into both lists: with data
                                    // type 3 in the separate list and as a string in the main one.
                                    systemFlagProperties.Add(new ChangePanelProperty(oProp.FullObjectID, (PanelDataType)3, oProp.Value));
                                    panelProperties.Add(new ChangePanelProperty(oProp.FullObjectID, PanelDataType.PT_STRING, oProp.Value));
                                }
                                else
                                {
                                    panelProperties.Add(new ChangePanelProperty(oProp.FullObjectID, PanelDataType.PT_STRING, oProp.Value));
                                }
                            }
                        }

                        #region Subdevice
                        // Each dirty sub-device property is tagged with the module's BaseObjectID,
                        // both as the string ModuleTypeID and as ModuleID.
                        foreach (IDeviceInstance oSubModule in oAccount.Panel.PanelDetails.SubDevices)
                        {
                            foreach (IObjectInstance oProp in oSubModule.Properties)
                            {
                                if (oProp.IsDirty)
                                {
                                    panelProp = new ChangePanelProperty(oProp.FullObjectID, PanelDataType.PT_STRING, oProp.Value);
                                    panelProp.ModuleTypeID = oSubModule.BaseObjectID.ToString();
                                    panelProp.ModuleID = oSubModule.BaseObjectID; 
                                        
                                    panelProperties.Add(panelProp); 
                                }
                            }
                        }
                        #endregion

                        try
                        {
                            // With no dirty properties collected, nothing is sent, Clean is not
                            // called and result stays false.
                            if ((panelProperties != null) && (panelProperties.Count > 0))
                            {
                                // A count above zero counts as success. Only then are the property
                                // dirty flags reset and the system-flag list sent.
                                if (ServerE3TransServer.ChangePanel(DBConnect, PanelOptionType.OPTION_CHANGE_PANEL, oAccount.Panel.ID, panelProperties) > 0)
                                {
                                    oAccount.Panel.PanelDetails.Properties.Clean();
                                    result = true;
                                    if ((systemFlagProperties != null) && (systemFlagProperties.Count > 0))
                                    {
                                        // This return value is not checked, so a failed
                                        // system-flag update does not change result.
                                        ServerE3TransServer.ChangePanel(DBConnect, PanelOptionType.OPTION_CHANGE_PANEL, oAccount.Panel.ID, systemFlagProperties);
                                    }
                                }
                            }
                        }
                        catch (System.Exception exc)
                        {
                            // The error is logged here and rethrown, and the outer catch logs it a
                            // second time.
                            m_ErrorClassObject.AddErrorToEventLog("", exc, ErrorStatus.ERROR, ErrorSkip.SKIP, DisplayButtons.OK | DisplayButtons.Cancel | DisplayButtons.Details, MessageBoxType.MB_OKCANCEL_ICONERROR, DefaultButton.BUTTON2, MessageAlignment.ALIGN_LEFT);
                            throw;
                        }
                    }

                    // This reads Details rather than PanelDetails and runs on its own dirty check.
                    // Only modules marked dirty contribute properties.
                    if ((oAccount.Panel.Details != null) && oAccount.Panel.Details.SubDevices.IsDirty)
                    {
                        List<ChangePanelProperty> moduleProperties = new List<ChangePanelProperty>();
                        foreach (IDeviceInstance oSubModule in oAccount.Panel.Details.SubDevices)
                        {
                            if (oSubModule.IsDirty)
                            {
                                foreach (IObjectInstance oProp in oSubModule.Properties)
                                {
                                    if (oProp.IsDirty)
                                    {
                                        // This overload carries the module's BaseObjectID as a
                                        // string and a trailing 0.
                                        moduleProperties.Add(new ChangePanelProperty(oProp.FullObjectID, PanelDataType.PT_STRING, oProp.Value, oSubModule.BaseObjectID.ToString(), 0));
                                    }
                                }
                            }
                        }

                        if ((moduleProperties != null) && (moduleProperties.Count > 0))
                        {
                            // Sub-device dirty flags are reset only when the server reports more
                            // than zero changes.
                            if (ServerE3TransServer.ChangeSubDevice(DBConnect, PanelOptionType.OPTION_CHANGE_PANEL, oAccount.Panel.ID, moduleProperties) > 0)
                            {
                                oAccount.Panel.Details.SubDevices.Clean();
                                result = true;
                            }
                        }
                    }
                }
                // Any date with a year below 1753, such as the default DateTime.MinValue (year 1),
                // is replaced with the current time. The same applies to the creation date below.
                if (oAccount.InstallationDate.Year < 1753)
                {
                    oAccount.InstallationDate = System.DateTime.Now;
                }
                if (oAccount.CreationDate.Year < 1753)
                {
                    oAccount.CreationDate = System.DateTime.Now;
                }
                // The modification stamp is set on every call, whether or not any property was
                // sent.
                oAccount.LastModifiedDate = System.DateTime.Now;
                oAccount.LastModifiedBy = CurrentOperator.UserName;
                PanelOperation[] operations = new PanelOperation[1];
                // PDO2 panels use a separate operation type and get one extra binary parameter at
                // the end.
                if (IsPDO2(oAccount.Panel))
                {
                    operations[0] = new PanelOperation(PanelOptionType.OPTION_CHANGE_ACCOUNT_PDO2);
                }
                else
                {
                    operations[0] = new PanelOperation(PanelOptionType.OPTION_CHANGE_ACCOUNT);
                }
                // AddParameter calls append in this order, so moving or removing one shifts every
                // later value into a different position.
                operations[0].AddParameter(oAccount.Panel.PanelID/*panelID*/);
                operations[0].AddParameter(oAccount.Panel.AccountNumber.ToString()/*accountNumber*/);
                // An extension ID of -1 is passed as WF_CONSTANTS.INVALID_ID instead of the raw
                // -1.
                if (oAccount.Panel.AccountExtension.ID == -1)
                    operations[0].AddParameter(WF_CONSTANTS.INVALID_ID/*accountExtension*/);
                else
                    operations[0].AddParameter(oAccount.Panel.AccountExtension.ID/*accountExtension*/);
                operations[0].AddParameter(oAccount.Panel.Type.Revision/*panelRevision*/);
                operations[0].AddParameter(oAccount.Panel.Type.CultureCode/*panelCulture*/);
                operations[0].AddParameter(oAccount.Customer.ID/*panelCustomer*/);
                operations[0].AddParameter(oAccount.Folder.ID/*panelFolder*/);
                // Convert.ToByte throws an OverflowException for a status outside 0–255. The outer
                // catch logs it and rethrows.
                operations[0].AddParameter(Convert.ToByte(oAccount.PanelStatusID)/*panelStatus*/);
                operations[0].AddParameter(oAccount.InstallationDate/*startDate*/);
                operations[0].AddParameter(oAccount.CreatedBy);
                operations[0].AddParameter(oAccount.CreationDate);
                operations[0].AddParameter(oAccount.LastModifiedBy);
                operations[0].AddParameter(oAccount.LastModifiedDate);
                operations[0].AddParameter(oAccount.PanelPhone);
                operations[0].AddParameter(oAccount.Comment);
                operations[0].AddParameter(oAccount.OemResult);
                operations[0].AddParameter(oAccount.SerialNumber);
                operations[0].AddParameter(oAccount.EncryptionKey);
                // ToArray copies the whole stream contents whatever the current position, so the
                // compressed document needs no rewind here.
                if(IsPDO2(oAccount.Panel))
                {
                    //save document text in database as binary
                    operations[0].AddParameter(oStream.ToArray());
                }
                    
                // This account-record write alone decides the returned value and overrides any
                // earlier result.
                if (ServerE3TransServer.ChangePanel(DBConnect, operations) > 0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
            catch (Exception ex)
            {
                // The name of the failing method from ex.TargetSite is passed to the log entry as
                // context before the exception is rethrown.
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, ErrorStatus.ERROR, ErrorSkip.SKIP, DisplayButtons.OK | DisplayButtons.Cancel, MessageBoxType.MB_OKCANCEL_ICONQUESTION, DefaultButton.BUTTON2, MessageAlignment.ALIGN_LEFT);
                throw;
            }
        }
    }
}
