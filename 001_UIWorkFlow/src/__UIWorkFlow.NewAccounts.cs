//=========================================================================
//
//  File:    UIWorkflow.cs
//
//  Summary: Implementation for EDUIWorkflowInterfaces
//
//=========================================================================

using System;
using System.Data;
using System.IO;

using EDUIWorkflowInterfaces;
using PanelDefinition;
using PanelDefinition2;
using CommonTools;
using System.Collections.Generic;

namespace __UIWorkFlow
{
    #region Module globals

    /// <summary>
    /// Primary class for the __UIWorkflow assembly.
    /// </summary>
    public partial class __UIWorkFlow : IPanelAccountWorkflow, IWFSystem, IWFPanelAccount, IWFPanel,
        IWFPanelTemplate, IWFJob, IWFJobTemplate, IWFJobHistory, IWFCustomer, IWFAccountFolder,
        IWFAccountExtension, IWFOperator, IWFUserGroup, IWFJobSecurityData, IWFSubDevices
    {

        public int AddAccount(int lPanelTemplatePKID, IPanelAccount oAccount)
        {
            try
            {
                if (IsLiteVersion)
                {
                    ISearchCriteria sc = new CSearchCriteria();
                    // Searches on the account number field with an empty search term and at most
                    // 1000 rows.
                    sc.SearchIDs = "1"; // Account Number
                    sc.LookFor = "";
                    sc.MaxRecords = 1000;

                    DataSet ds = ServerTransServer.SearchSummary(DBConnect, BridaFen.Enterprise.Downloader.Server.SearchType.BasicAgain, sc.SearchIDs, sc.LookFor, sc.MaxRecords);
                    // The search is capped at 1000 records, so a full page means the lite limit is
                    // reached. The method then shows the message and returns -2, kept apart from
                    // the -1 that AddNewPanel failures return.
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count >= 1000)
                    {
                        System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("MSG_LITE_MAX100_ACCTS"),
                                System.Windows.Forms.Application.ProductName,
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Information);
                        return -2;
                    }
                }

                int lCustomerId = 0;

                // A customer ID of -1 marks a customer not yet stored, so it is added before the
                // panel. If AddCustomer returns -1, the exception aborts the whole add and no
                // panel is created.
                if ((oAccount.Customer != null) && oAccount.Customer.ID == -1)
                {
                    //add the customer
                    try
                    {
                        lCustomerId = AddCustomer(oAccount.Customer);
                        //if it wasn't an error then add it.
                        if (lCustomerId == -1)
                        {
                            throw new Exception(LoadString("MODWF_CUSTOMER"));
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }

                BridaFen.Enterprise.Downloader.Server.PanelOperation[] po = null;
                po = new BridaFen.Enterprise.Downloader.Server.PanelOperation[1];

                if (IsPDO2(oAccount.Panel))
                {
                    po[0] = new BridaFen.Enterprise.Downloader.Server.PanelOperation(BridaFen.Enterprise.Downloader.Server.PanelOptionType.PanelPDO2);
                }
                else
                {
                    po[0] = new BridaFen.Enterprise.Downloader.Server.PanelOperation(BridaFen.Enterprise.Downloader.Server.PanelOptionType.PanelOldPDO);
                }
                // Parameters are positional, so their order must match what the server operation
                // expects. Adding, removing or reordering one shifts every later value.
                po[0].AddParameter(oAccount.Panel.Type.ID);
                po[0].AddParameter(oAccount.Panel.AccountNumber.ToString());
                // An extension ID of -1 is sent as INVALID_ID rather than passed through.
                if (oAccount.Panel.AccountExtension.ID == -1) {
                    po[0].AddParameter(WF_CONSTANTS.INVALID_ID); //It should not NEW_SQL_ENTRY
                }
                else { po[0].AddParameter(oAccount.Panel.AccountExtension.ID); }

                po[0].AddParameter(oAccount.Panel.Type.CultureCode);
                po[0].AddParameter(oAccount.Panel.Type.Revision);
                po[0].AddParameter(lPanelTemplatePKID);
                // When there is no customer, 0 is sent in the customer slot so the parameter count
                // stays the same.
                if (oAccount.Customer == null)
                {
                    po[0].AddParameter(0);
                }
                else
                {
                    po[0].AddParameter(oAccount.Customer.ID);
                }

                // Same mapping as the extension: a folder ID of -1 is sent as INVALID_ID.
                if (oAccount.Folder.ID == -1)
                {
                    po[0].AddParameter(WF_CONSTANTS.INVALID_ID); //It should not NEW_SQL_ENTRY
                }
                else { po[0].AddParameter(oAccount.Folder.ID); }

                po[0].AddParameter(oAccount.PanelStatusID);
                po[0].AddParameter(oAccount.CreatedBy.ToString());
                po[0].AddParameter(oAccount.CreationDate);
                po[0].AddParameter(oAccount.PanelPhone);
                po[0].AddParameter(oAccount.Comment);
                po[0].AddParameter(oAccount.DownloaderCode);
                po[0].AddParameter(oAccount.DealerCode);
                po[0].AddParameter(oAccount.SerialNumber);
                po[0].AddParameter(oAccount.EncryptionKey);
                // Only PDO2 panels get the stored data of the template's base panel. That puts one
                // extra parameter before the trailing flag, so the two formats differ in length.
                // The template key must exist in PanelTemplates.
                if (IsPDO2(oAccount.Panel))
                {
                    int lPanelID = this.PanelTemplates[lPanelTemplatePKID.ToString()].PanelID;
                    byte[] blob = ReturnBlob(DBConnect, lPanelID);
                    po[0].AddParameter(blob);
                }
                // The last parameter is always 0 and marks the call as coming from this workflow.
                po[0].AddParameter(0); //0 = UIWorkflow, not offline
                lCustomerId = ServerE3TransServer.AddNewPanel(DBConnect, po);


                // A positive result is the new panel's ID. It is written back to the account
                // before the PDO2 properties are updated, because UpdatePanelProperties works on
                // that account.
                if (lCustomerId > 0)
                {
                    oAccount.Panel.ID = lCustomerId;

                    if (IsPDO2(oAccount.Panel)) //isPDO2
                    {
                        List<BridaFen.Enterprise.Downloader.Server.ChangePanelProperty> lProperties = new List<BridaFen.Enterprise.Downloader.Server.ChangePanelProperty>();

                        // Each alias is looked up per panel type. A type without a given alias
                        // simply skips that property, so the list may be empty.
                        IPropertyAlias pdoAlias = this.PropertyAliases[PROPERTY_ALIAS.AccountNumber, oAccount.Panel.Type];
                        if (pdoAlias != null)
                        {
                            lProperties.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(pdoAlias.PropID, BridaFen.Enterprise.Downloader.Server.PanelDataType.Text, oAccount.Panel.AccountNumber));
                        }

                        pdoAlias = this.PropertyAliases[PROPERTY_ALIAS.Extension, oAccount.Panel.Type];
                        if (pdoAlias != null)
                        {
                            lProperties.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(pdoAlias.PropID, BridaFen.Enterprise.Downloader.Server.PanelDataType.Text, oAccount.AccountExtension.PanelExtensionValue));
                        }

                        pdoAlias = this.PropertyAliases[PROPERTY_ALIAS.DownloaderCode, oAccount.Panel.Type];
                        if (pdoAlias != null)
                        {
                            lProperties.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(pdoAlias.PropID, BridaFen.Enterprise.Downloader.Server.PanelDataType.Text, oAccount.DownloaderCode));
                        }
                        
                        pdoAlias = this.PropertyAliases[PROPERTY_ALIAS.DealerCode, oAccount.Panel.Type];
                        if (pdoAlias != null)
                        {
                            lProperties.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(pdoAlias.PropID, BridaFen.Enterprise.Downloader.Server.PanelDataType.Text, oAccount.DealerCode));
                        }

                        this.UpdatePanelProperties(
                            oAccount,
                            lProperties
                            );
                    }
                    
                    return lCustomerId;
                }
                else
                {
                    // Zero or a negative result from the server is reported as -1.
                    return -1;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so callers still see the exception.
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, ErrorStatus.Error, ErrorSkip.Continue,
                                                      DisplayButtons.OK, MessageBoxType.Default, DefaultButton.Button1, MessageAlignment.Right);
                throw;
            }
        }

        public int AddNewPanelTemplate(IPanelTemplate oPanelTemplate)
        {
            try
            {
                BridaFen.Enterprise.Downloader.Server.PanelOperation[] po = new BridaFen.Enterprise.Downloader.Server.PanelOperation[1];

                //set up the Panel operation
                po[0] = new BridaFen.Enterprise.Downloader.Server.PanelOperation(BridaFen.Enterprise.Downloader.Server.PanelOptionType.TemplateINS);

                //add the parameter. in this case so actually use it what you want but it must match the SP's expectations
                po[0].AddParameter(oPanelTemplate.Description);
                po[0].AddParameter(oPanelTemplate.PanelTypeID);
                po[0].AddParameter(oPanelTemplate.PanelID);
                // IsCustom is converted to 1 or 0 for the server.
                po[0].AddParameter(Math.Abs(Convert.ToInt32(oPanelTemplate.IsCustom)));
                po[0].AddParameter(oPanelTemplate.Name);

                // The base panel is captured before the insert, because PanelID is later
                // overwritten with the value read back from the database. The stored data must
                // come from the original panel. A non-positive ID falls back to the panel type's
                // default template.
                int lTopPanelID = oPanelTemplate.PanelID;
                if (lTopPanelID <= 0) //shouldn't ever happen but just in case
                {
                    lTopPanelID = GetDefaultPanelTemplate(oPanelTemplate.PanelTypeID).PanelID;
                }

                //get back the Pkid of the item you created with the above Panel operation
                int lNewID = 0;
                // A positive result is the new template's ID. Anything else skips the rest and
                // ends at return 0.
                lNewID = ServerE3TransServer.AddNewPanel(DBConnect, po);
                if (lNewID > 0)
                {
                    //set the Pkid of the return value and set it to the one we just added
                    oPanelTemplate.ID = lNewID;

                    //this wasn't ideal but easiest way will work
                    //now that we have the ID for the new item lets go retrieve its values
                    DataSet ds = null;
                    ds = ServerE3TransServer.GetPanelOptions(DBConnect,
                                                             BridaFen.Enterprise.Downloader.Server.PanelOptionType.TemplateSELEditID, lNewID);
                    // PanelID is replaced only when exactly one row comes back. Otherwise the
                    // caller's value stays.
                    if ((ds != null) && (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count == 1))
                    {
                        //get the Panelpkid value back out of the dataset
                        CPanelTemplate oPanelTemplateSQLVals = new CPanelTemplate(ds.Tables[0].Rows[0]);

                        //Set the panelPKID of the class to the value we got from the database
                        //so its correct
                        oPanelTemplate.PanelID = oPanelTemplateSQLVals.PanelID;
                    }

                    if (this.PanelDefinitions2.Contains(oPanelTemplate.PanelTypeID.ToString()))
                    {
                        //***************************************************************
                        //follow the same WF we were using before to add and edit templates

                        //set up an array of bytes to set and retrieve variables

                        byte[] blob = ReturnBlob(DBConnect, lTopPanelID);

                        //create a new panel account object
                        CPanelAccount oAcctTemp = new CPanelAccount();
                        // Uses the PanelID read back from the database, so the changes land on the
                        // template's own panel.
                        oAcctTemp.Panel.ID = oPanelTemplate.PanelID;
                        oAcctTemp.Panel.Type.ID = oPanelTemplate.PanelTypeID;
                        oAcctTemp.Panel.PanelDetails2 = this.CreatePanelTemplateDetails2(oPanelTemplate.PanelTypeID.ToString());
                        
                        //Get the account
                        this.GetAccount(oAcctTemp);

                        //Parse the values and set them properly in the new Accounts couplers
                        this.ParseRetrievedProperties(blob, oAcctTemp.Panel.PanelDetails2);

                        //Change the accout name to the name and dealer name the user entered
                        oAcctTemp.Panel.AccountNumber = oPanelTemplate.Name;

                        //clear all the coupler vakues
                        foreach (CObjectInstance obj in ((CObjectInstance)oAcctTemp.Panel.PanelDetails2).SimpleDescendents)
                            obj.UploadedValue = "";

                        //change the actual account instance
                        this.ChangeAccount(oAcctTemp);

                        //okay all this junk above was to create a valid templte with the appropriate values
                        // the WF apparently copies the sent structure from PDP so we have to get the valid values
                        //from PDP since it won't just copy the ones from the dto above. 
                        //***************************************************************
                    }

                    //the refresh calls get the templates we just created so the user sees them in the gui
                    RefreshPanelTemplates(); //from the PDP
                    LoadPanelTemplates(); //from the database
                    return oPanelTemplate.ID;
                }
            }
            catch (Exception)
            {
            }
            // Reached when the insert fails or any exception is thrown. The caller gets 0 either
            // way, with no error raised.
            return 0;


        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="account"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool ExportAccountToXml(IPanelAccount account, string filename)
        {
            try
            {
                                //Get And Xml Panel Template for the save
                GetAccount(account);
                // Values are exported against the default template of the account's panel type,
                // whatever template the account was created from.
                IPanelTemplate dPT = this.GetDefaultPanelTemplate(account.Panel.Type.ID);

                CXmlPanelTemplate xmlTemplate = new CXmlPanelTemplate(dPT.ID,
                                                                      this.GetPanelXmlDocument(dPT.PanelID),
                                                                      null);
                CXmlPanelValues xmlValues = new CXmlPanelValues(account, xmlTemplate);
                System.Xml.XmlDocument xmldoc = xmlValues.GetXmlAccountDocument(account);
                // Save overwrites an existing file at that path.
                xmldoc.Save(filename);
                return true;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The panel details loaded by GetAccount are released and cleared whether or not
                // the export succeeds.
                if (account.Panel.PanelDetails != null)
                {
                    m_Workflow.ReleasePanelDetails(account.Panel.PanelDetails);
                    account.Panel.PanelDetails = null;
                }
            }
        }

        /// <summary>
        /// Gets the Xml Template for the specified Panel Type
        /// </summary>
        /// <param name="panelTypeId"></param>
        /// <returns></returns>
        public CXmlPanelTemplate GetXmlDefaultPanelTemplate(int panelTypeId)
        {
            //Get the default panel and return as an Xml Panel
            IPanelTemplate dPT = this.GetDefaultPanelTemplate(panelTypeId);

            // The XML document comes from the default template's base panel, while the template ID
            // is the template's own ID.
            return new CXmlPanelTemplate(dPT.ID,
                                         this.GetPanelXmlDocument(dPT.PanelID),
                                         null);

        }

        /// <summary>
        /// The explicit interface member forwards to AddNewPanelTemplate, so it also returns 0 on
        /// failure.
        /// </summary>
        int IWFPanelTemplate.AddPanelTemplate(IPanelTemplate oPanelTemplate)
        {
            return this.AddNewPanelTemplate(oPanelTemplate);
        }
    }
    #endregion



}
