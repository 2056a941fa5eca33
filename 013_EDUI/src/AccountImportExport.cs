/*
 * Moves panel accounts in both directions between the workflow's IPanelAccount objects and a
 * serializable Account record, and uses that to import from XML, export, archive and restore.
 * Import reads an Account (or the first entry of an AccountCollection) and checks for a duplicate
 * through GetPanelID. It then copies the record onto a fresh IPanelAccount with
 * FillAccountPropInformation and saves it with CreateAccount followed by ChangeAccount. Export
 * records only property values that differ from the panel type's default template. Restoring
 * decompresses each archive into the shared memStream field, which GenerateAccountObjectFromData
 * then reads, so that field must be set before that call. Panel detail instances obtained from the
 * workflow are handed back through ReleasePanelDetails once a step is done with them, and several
 * error handlers release them too.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CommonObjects;
using MelraRio;
using CommonTools;
using CommonTools.DataTypes;
using CommonTools.Serialization;
using PanelDefinition;
using PanelDefinition2;


using EDUIWorkflowInterfaces;
using BridaFen.Enterprise.Downloader.Server;


using EDUIConfig;
using EDUIRes;
using __UIError;
using __UIWorkFlow;
using CDevice = __UIWorkFlow.CDevice;
using Microsoft.CSharp;


namespace EDUI
{
    /// <summary>
    /// An instance keeps state between calls in memStream, m_byteArrayPanelData and
    /// m_RestoreMessage, and each archived account that is archived or restored overwrites them.
    /// </summary>
    public class AccountImportExport
    {
        /// <summary>
        /// Most lookups and saves go through this workflow. Checking the detail format,
        /// second-format definitions, device definitions and archiving's GetAccount call use the
        /// __UIWorkFlow singleton instead.
        /// </summary>
        private IPanelAccountWorkflow m_Workflow;
        /// <summary>
        /// Outcome for the archived account currently being restored. It is reset to Restored for
        /// each account and switched to AccountExists when RestoreAccount returns a negative value.
        /// </summary>
        private RestoreMessage m_RestoreMessage;
        /// <summary>
        /// Receives a copy of each decompressed archive, sized one byte longer than the stream's
        /// length.
        /// </summary>
        private byte[] m_byteArrayPanelData;
        /// <summary>
        /// Source stream for GenerateAccountObjectFromData. RestoreArchivedAccounts and
        /// GetPanelAccount fill it before that call, and ArchiveAccounts replaces it with each
        /// account's XML.
        /// </summary>
        private MemoryStream memStream;
        public enum ArchiveUserOptions
        {
            Skip = 0,
            SkipAll = 1,
            OverWrite = 2,
            OverWriteAll = 3,
            CancelArchive = 4,
            Write = 5
        }

        /// <summary>
        /// Stores the workflow without checking it, so a null workflow first shows up as a
        /// NullReferenceException when a method uses it.
        /// </summary>
        public AccountImportExport(IPanelAccountWorkflow workflow)
        {
            m_Workflow = workflow;
        }

        /// <summary>
        /// Gives subclasses the same workflow. The methods below use this property and m_Workflow
        /// interchangeably.
        /// </summary>
        protected IPanelAccountWorkflow Workflow
        {
            get { return m_Workflow; }
        }

        /// <summary>
        /// Imports one account from an XML file and reports every outcome through message boxes
        /// instead of a return value. Any unexpected exception ends in the catch below, which
        /// releases panel details and logs the error through CError with a message box; nothing is
        /// rethrown to the caller.
        /// </summary>
        public void ImportAccountFromXML(string strImportXMLFile)
        {

            // curAcnt holds the deserialized record. AccntInfo receives the full account to be
            // saved, while prev_AccntInfo only carries the keys that GetPanelID needs for the
            // duplicate check.
            Account curAcnt = new Account();
            IPanelAccount AccntInfo = new CPanelAccount();
            IPanelAccount prev_AccntInfo = new CPanelAccount();
            string sAcctExtension = "";

            try
            {
                // Stays null unless the file turns out to hold a collection of accounts.
                AccountCollection Acnts = null;
                try
                {
                    // The file is read first as a single Account. A file whose root is a
                    // collection makes this call throw, and the catch below handles that case.
                    curAcnt = SerializationHelper.Deserialize<Account>(strImportXMLFile);
                }
                catch (Exception exppp)
                {
                    // A failure whose inner message contains "<Accounts " is taken to mean an
                    // AccountCollection. Only its first account is imported. The collection-level
                    // culture and database version are copied onto that account because the date
                    // and property parsing in FillAccountPropInformation reads CultureCodeName
                    // from the account.
                    if (exppp.InnerException != null && exppp.InnerException.Message.Contains("<Accounts ") == true)
                    {
                        Acnts = SerializationHelper.Deserialize<AccountCollection>(strImportXMLFile);
                        curAcnt = Acnts.Accounts[0];
                        curAcnt.CultureCodeName = Acnts.CultureCodeName;
                        curAcnt.DBVersion = Acnts.DBVersion;
                    }
                    else
                    {
                        // Any other deserialization failure is rethrown unchanged and reaches the
                        // outer catch, which logs it.
                        throw;
                    }
                }

              //Check if this record is already exists in the database
               
                prev_AccntInfo.AccountNumber = curAcnt.AccountNumber;
                // Copies only the fields GetPanelID searches on. With no serial number, it
                // searches by account number, panel type and extension; with a serial number, it
                // searches by serial alone.
                prev_AccntInfo.AccountExtension.Extension = curAcnt.AccountExtension.Extension;
                prev_AccntInfo.AccountExtension.ID = curAcnt.AccountExtension.PKID;
                prev_AccntInfo.Panel.Type.ID = curAcnt.Panel.PanelTypeID;
                prev_AccntInfo.EncryptionKey = curAcnt.EncryptionKey;
                prev_AccntInfo.SerialNumber = curAcnt.SerialNumber;
                // GetPanelID returns the matching account's panel ID, or -1 when none is found.
                // Any value above zero stops the import; for example, an existing account with the
                // same serial number blocks the new one even when its account number differs.
                if (GetPanelID(prev_AccntInfo) > 0)
                {
                    // The message names the extension text when there is one, and otherwise its
                    // description, so an empty Extension still produces a readable prompt.
                    if (string.IsNullOrEmpty(curAcnt.AccountExtension.Extension) == true)
                    {
                        sAcctExtension = curAcnt.AccountExtension.Description;
                    }
                    else
                    {
                        sAcctExtension = curAcnt.AccountExtension.Extension;
                    }

                    //an account with the same either panel attraibute found - not imported
                    if (string.IsNullOrWhiteSpace(curAcnt.SerialNumber))
                    {
                        // With no serial number, the duplicate was found by account number, type
                        // and extension. The other branch reports a serial-number clash instead.
                        MessageBox.Show(modMain.fMainForm, string.Format(ResourceStrings.LoadString("FRMJOBSETTING_PANEL_EXISTS"), curAcnt.Panel.Name, curAcnt.AccountNumber, sAcctExtension), ResourceStrings.LoadString("IMPORTACCNT"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        MessageBox.Show(modMain.fMainForm, string.Format(ResourceStrings.LoadString("SERIALNUMBER_ALREADYEXISTS"), curAcnt.Panel.Name, curAcnt.SerialNumber), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // Nothing needs releasing on this early return, because no panel details have
                    // been created yet.
                    AccntInfo = null;
                    prev_AccntInfo = null;
                    return;
                }

                // Builds the panel, its detail instance seeded from the default template,
                // customer, folder, extension and the file's property values onto AccntInfo.
                // Exceptions from here reach the outer catch.
                FillAccountPropInformation(ref curAcnt, ref AccntInfo);

                // CreateAccount returns true only when AddAccount gave back a panel ID above 1,
                // and that ID is then stored on AccntInfo.Panel.ID.
                if (CreateAccount(ref AccntInfo))
                {
                    // set panel communication data if we have it
                    if (string.IsNullOrWhiteSpace(AccntInfo.AccountNumber) == false)
                    {
                        // Runs only for a non-blank account number. It registers sub-devices under
                        // the new panel ID and writes the account through the workflow, so it
                        // depends on CreateAccount having set Panel.ID.
                        ChangeAccount(ref AccntInfo);
                    } 
                    // The details were created for this import, so they are handed back to the
                    // workflow once the account is saved.
                    if (!(AccntInfo.Panel.PanelDetails == null))
                    {
                        PanelDefinition.IPanelInstance dtl = AccntInfo.Panel.PanelDetails;
                        m_Workflow.ReleasePanelDetails(dtl);
                        AccntInfo.Panel.PanelDetails = null;
                    }
                }
                else if (string.IsNullOrWhiteSpace(AccntInfo.SerialNumber) == false)
                {
                    // When creation fails and the account has a serial number, the serial clash is
                    // reported using the panel type's name. If CreateAccount already showed its
                    // bad-extension message, this message follows it.
                    MessageBox.Show(modMain.fMainForm, string.Format(ResourceStrings.LoadString("SERIALNUMBER_ALREADYEXISTS"), AccntInfo.Panel.Type.Name, AccntInfo.SerialNumber), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // Generic failure message for accounts without a serial number.
                    MessageBox.Show(modMain.fMainForm, ResourceStrings.LoadString("NEWACCNT_ALRDEXIST"), "EDUI", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                AccntInfo = null;
                prev_AccntInfo = null;
            }
            catch (Exception ex)
            {
                // If FillAccountPropInformation or CreateAccount threw, it has usually released
                // and nulled PanelDetails already, so this check finds null and skips the second
                // release.
                if (!(AccntInfo.Panel.PanelDetails == null))
                {
                    PanelDefinition.IPanelInstance dtl = AccntInfo.Panel.PanelDetails;
                    m_Workflow.ReleasePanelDetails(dtl);
                    AccntInfo.Panel.PanelDetails = null;
                }

                AccntInfo = null;
                prev_AccntInfo = null;

                // The error is logged under the source "AccountImport" and shown to the user; the
                // method then returns normally.
                CError oErr = new CError();
                oErr.AddErrorToEventLog("AccountImport", ex, ErrorStatus.Failure, ErrorSkip.ShowMsgBox);
            }
        }

        /// <summary>
        /// Copies a serialized Account onto oPanelAcct, replacing its Panel with a new one. It
        /// creates a detail instance of the right format, seeded by GetAccount under the default
        /// template's ID. It then copies the extension, customer, folder and account fields, parses
        /// the dates with the file's culture, and finally applies the saved property values and,
        /// for the first format, the sub-modules.
        /// </summary>
        public void FillAccountPropInformation(ref Account curAcnt, ref IPanelAccount oPanelAcct)
        {
            CDeviceDefinition panelDefinition2 = null;
            IPanelDefinition panelDefinition = null;
            // Set once this call has created a detail instance, so the catch releases only details
            // that this call made.
            bool bDetailsCreated = false;

            try
            {
                // Replacing the panel means PanelDetails below starts out as whatever a new CPanel
                // holds, not details left from an earlier account.
                oPanelAcct.Panel = new CPanel(null);
                oPanelAcct.Panel.Type.Name = curAcnt.Panel.Name;
                oPanelAcct.Panel.Type.ID = curAcnt.Panel.PanelTypeID;
                oPanelAcct.Panel.Type.Revision = curAcnt.Panel.Revision;
                oPanelAcct.Panel.Type.CultureCode = curAcnt.CultureCodeName;
                oPanelAcct.SerialNumber = curAcnt.SerialNumber;
                oPanelAcct.EncryptionKey = curAcnt.EncryptionKey;

                // The format check decides which definition table is consulted and whether
                // PanelDetails or PanelDetails2 is filled; only one of the two definition
                // variables is ever looked up.
                bool bIsPDO2 = __UIWorkFlow.__UIWorkFlow.Instance.IsPDO2(oPanelAcct.Panel);

                if (bIsPDO2)
                {
                    panelDefinition2 = __UIWorkFlow.__UIWorkFlow.Instance.PanelDefinitions2[curAcnt.Panel.PanelTypeID.ToString()];
                }
                else
                {
                    // The definition table is keyed by the panel type ID as a string. The "as"
                    // cast yields null for an entry of another type, which skips detail creation
                    // below.
                    panelDefinition = Workflow.PanelDefinitions[curAcnt.Panel.PanelTypeID.ToString()] as IPanelDefinition;
                }

                if (oPanelAcct.Panel.PanelDetails == null)
                {
                    if (!(panelDefinition == null))
                    {
                        // Panel.ID is pointed at the default template (0 when the type has none)
                        // before GetAccount fills the new details. Both IDs are then set to -1 so
                        // that no stored ID from the template remains on the imported account.
                        oPanelAcct.Panel.PanelDetails = m_Workflow.CreatePanelDetails(panelDefinition.FullObjectID);
                        bDetailsCreated = true;
                        oPanelAcct.Panel.ID = GetDefaultTemplateID(oPanelAcct.Panel.Type.ID);
                        m_Workflow.GetAccount(oPanelAcct); 
                        oPanelAcct.Panel.ID = -1;
                        oPanelAcct.ID = -1;

                    }
                    else if (!(panelDefinition2 == null))
                    {
                        // Same seeding sequence as above, but for the second detail format, which
                        // is stored in PanelDetails2.
                        oPanelAcct.Panel.PanelDetails2 = __UIWorkFlow.__UIWorkFlow.Instance.CreatePanelDetails2(panelDefinition2.FullObjectID);
                        bDetailsCreated = true;
                        oPanelAcct.Panel.ID = GetDefaultTemplateID(oPanelAcct.Panel.Type.ID);
                        m_Workflow.GetAccount(oPanelAcct);
                        oPanelAcct.Panel.ID = -1;
                        oPanelAcct.ID = -1;
                    }
                }

                // The extension ID from the file is kept only until CreateAccount, which replaces
                // it whenever PanelExtensionValue is non-empty.
                oPanelAcct.AccountExtension = new CAccountExtension();

                oPanelAcct.AccountExtension.ID = curAcnt.AccountExtension.PKID;
                oPanelAcct.AccountExtension.PanelExtensionValue = curAcnt.AccountExtension.PanelExtensionValue;
                oPanelAcct.AccountExtension.Extension = curAcnt.AccountExtension.Extension;
                oPanelAcct.AccountExtension.Description = curAcnt.AccountExtension.Description;

                //customer
      
                oPanelAcct.Customer = new CCustomer();
                
                // Customer and folder IDs copied from the file are provisional. CreateAccount sets
                // the customer ID from AddCustomer (or 0) and the folder ID from AddAccountFolder
                // or a name lookup.
                oPanelAcct.Customer.BranchOffice = curAcnt.Customer.BranchOffice;
                oPanelAcct.Customer.City = curAcnt.Customer.City;
                oPanelAcct.Customer.ContactPhone2 = curAcnt.Customer.ContactPhone2;
                oPanelAcct.Customer.ContactPhone3 = curAcnt.Customer.ContactPhone3;
                oPanelAcct.Customer.ContactPhone4 = curAcnt.Customer.ContactPhone4;
                oPanelAcct.Customer.ContactPhone5 = curAcnt.Customer.ContactPhone5;
                oPanelAcct.Customer.Country = curAcnt.Customer.Country;
                oPanelAcct.Customer.CustomerAccount = curAcnt.Customer.CustomerAccount;
                oPanelAcct.Customer.CustomerClass = curAcnt.Customer.CustomerClass;
                oPanelAcct.Customer.Fax = curAcnt.Customer.Fax;
                oPanelAcct.Customer.FirstName = curAcnt.Customer.FirstName;
                oPanelAcct.Customer.LastName = curAcnt.Customer.LastName;
                oPanelAcct.Customer.MiddleInitial = curAcnt.Customer.MiddleInitial;
                oPanelAcct.Customer.Password = curAcnt.Customer.Password;
                oPanelAcct.Customer.Phone = curAcnt.Customer.Phone;
                oPanelAcct.Customer.ID = curAcnt.Customer.PKID;
                oPanelAcct.Customer.State = curAcnt.Customer.State;
                oPanelAcct.Customer.Street = curAcnt.Customer.Street;
                oPanelAcct.Customer.UserDefined = curAcnt.Customer.UserDefined;
                oPanelAcct.Customer.ZipCode = curAcnt.Customer.ZipCode;
                

                //folder
     
                oPanelAcct.Folder = new CAccountFolder();
                
                oPanelAcct.Folder.Description = curAcnt.Folder.Description;
                oPanelAcct.Folder.Name = curAcnt.Folder.Name;
                oPanelAcct.Folder.ID = curAcnt.Folder.PKID;

                //account
                CultureInfo culture = null;
                // A null culture makes DateTime.Parse use the current culture. The dates must
                // therefore be in the format GenerateDataFromAccountObject wrote them in, and it
                // writes them with the same stored culture name. An unknown culture name throws
                // here and goes to the catch below.
                if (string.IsNullOrEmpty(curAcnt.CultureCodeName) == false)
                {
                    culture = new CultureInfo(curAcnt.CultureCodeName);
                }

                // The account number is set on both the panel and the account.
                oPanelAcct.Panel.AccountNumber = curAcnt.AccountNumber;
                oPanelAcct.AccountNumber = curAcnt.AccountNumber; 
                oPanelAcct.Comment = curAcnt.Comment;
                oPanelAcct.CreatedBy = curAcnt.CreatedBy;
                // A missing date string throws ArgumentNullException and a malformed one throws
                // FormatException. Either way the catch below releases any new details and
                // rethrows.
                oPanelAcct.CreationDate = DateTime.Parse(curAcnt.CreationDate, culture);
                oPanelAcct.DealerCode = curAcnt.DealerCode;
                oPanelAcct.DownloaderCode = curAcnt.DownloaderCode;
                oPanelAcct.FullAccountNumber = curAcnt.FullAccountNumber;
                oPanelAcct.InstallationDate = DateTime.Parse(curAcnt.InstallationDate, culture);

                // Job fields are zeroed regardless of the file; export writes zeros for them as
                // well.
                oPanelAcct.JobID = 0;
                oPanelAcct.JobStatusID = 0;
                oPanelAcct.LastFullUploadDate = DateTime.Parse(curAcnt.LastFullUploadDate, culture);
                oPanelAcct.LastModifiedBy = curAcnt.LastModifiedBy;
                oPanelAcct.LastModifiedDate = DateTime.Parse(curAcnt.LastModifiedDate, culture);
                oPanelAcct.LastPanelContactDate = DateTime.Parse(curAcnt.LastPanelContactDate, culture);
                oPanelAcct.OemResult = curAcnt.OemResult;
                // Accepts "True" or "False" in any letter case, as written by bool.ToString at
                // export. A null string gives false, and other text throws FormatException.
                oPanelAcct.PanelContacted = Convert.ToBoolean(curAcnt.PanelContacted);
                oPanelAcct.PanelPhone = curAcnt.PanelPhone;
                oPanelAcct.PanelStatusID = curAcnt.PanelStatusID;

                oPanelAcct.FullAccountNumber = curAcnt.FullAccountNumber;
                oPanelAcct.SerialNumber = curAcnt.SerialNumber;
                oPanelAcct.EncryptionKey = curAcnt.EncryptionKey;

                // Second-format panels get only the critical and general property passes.
                // First-format panels also rebuild their sub-modules from the file.
                if (bIsPDO2)
                {
                    ParseRetrievedProperties(ref curAcnt, oPanelAcct.Panel.PanelDetails2);
                }
                else
                {
                    ParseRetrievedProperties(ref curAcnt, oPanelAcct.Panel.PanelDetails);
                    GetPanelSubModules(ref curAcnt, oPanelAcct.Panel, default(PanelDataType)); // panelDataType here is unused in the method...
                }
            }
            catch (Exception)
            {
                // Only first-format PanelDetails are released here, and only when this call
                // created them. The exception is then rethrown to the caller.
                if (bDetailsCreated & !(oPanelAcct.Panel.PanelDetails == null))
                {
                    PanelDefinition.IPanelInstance dtl = oPanelAcct.Panel.PanelDetails;
                    m_Workflow.ReleasePanelDetails(dtl);
                    oPanelAcct.Panel.PanelDetails = null;
                }
                throw;
            }
        }


        /// <summary>
        /// Applies critical objects first and then every matching saved property, so a critical
        /// property listed in the file is set twice from the same saved value.
        /// </summary>
        private void ParseRetrievedProperties(ref Account curAcnt, PanelDefinition.IPanelInstance panelDetails)
        {
            ParseRetrievedCriticalDataProperties(ref curAcnt, panelDetails);
            ParseRetrievedDataProperties(ref curAcnt, panelDetails);
        }


        /// <summary>
        /// Second-format counterpart of the overload above, with the same two passes in the same
        /// order.
        /// </summary>
        private void ParseRetrievedProperties(ref Account curAcnt, CDeviceInstance panelDetails2)
        {
            ParseRetrievedCriticalDataProperties(ref curAcnt, panelDetails2);
            ParseRetrievedDataProperties(ref curAcnt, panelDetails2);
        }

        //Restore crictical data. We should restore all critical data regardless
        private int ParseRetrievedCriticalDataProperties(ref Account curAcnt, PanelDefinition.IPanelInstance panelDetails)
        {
            // Counts critical objects that received a value from the file;
            // ParseRetrievedProperties ignores the count.
            int iRetCount = 0;
            // A definition without dynamic objects has no critical objects (null).
            if (panelDetails == null || panelDetails.CriticalObjects == null) { return 0; }

            // Same culture rule as FillAccountPropInformation: a null culture makes Parse fall
            // back to the current culture.
            CultureInfo culture = null;
            if (string.IsNullOrEmpty(curAcnt.CultureCodeName) == false)
            {
                culture = new CultureInfo(curAcnt.CultureCodeName);
            }

            // The loop is driven by the definition's critical list, so file properties outside
            // that list are left to the general pass.
            foreach (PanelDefinition.IObjectInstance CurPanelProp in panelDetails.CriticalObjects)
            {
                try
                {
                    if (curAcnt.Properties.Contains(CurPanelProp.FullObjectID))
                    {
                        CommonTools.Serialization.Property curProp = curAcnt.Properties[CurPanelProp.FullObjectID];
                        PanelDefinition.IObjectInstance curInst = panelDetails[CurPanelProp.FullObjectID];
                        // The saved string is converted to the object's declared data type using
                        // the file's culture.
                        curInst.Value = CommonTools.DataTypes.CSimpleDataType.Parse(curProp.SavedValue, curInst.DataType, culture);

                        iRetCount += 1;
                    }
                }
                catch(Exception exppp)
                {
                    // A failing property shows its own message box and the loop moves on, so
                    // several bad values produce several boxes.
                    MessageBox.Show(exppp.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
   
            return iRetCount;
        }


        //Restore crictical data. We should restore all critical data regardless
        private int ParseRetrievedCriticalDataProperties(ref Account curAcnt, CDeviceInstance panelDetails2)
        {
            // Unlike the first-format overload, only panelDetails2 itself is checked for null
            // before CriticalObjects is enumerated.
            int iRetCount = 0;
            if (panelDetails2 == null) { return 0; }

            CultureInfo culture = null;
            if (string.IsNullOrEmpty(curAcnt.CultureCodeName) == false)
            {
                culture = new CultureInfo(curAcnt.CultureCodeName);
            }

            foreach (CObjectInstance o in panelDetails2.CriticalObjects)
            {
                // Each object is read through the IObjectInstance interface to get its
                // FullObjectID, which is then used to look up the file property and the instance.
                PanelDefinition.IObjectInstance CurPanelProp = (PanelDefinition.IObjectInstance)o;

                try
                {
                    if (curAcnt.Properties.Contains(CurPanelProp.FullObjectID))
                    {
                        CommonTools.Serialization.Property curProp = curAcnt.Properties[CurPanelProp.FullObjectID];
                        CObjectInstance curInst = panelDetails2[CurPanelProp.FullObjectID];
                        // Parsed with the file's culture exactly as in the first-format overload.
                        curInst.Value = CommonTools.DataTypes.CSimpleDataType.Parse(curProp.SavedValue, curInst.DataType, culture);

                        iRetCount += 1;
                    }
                }
                catch (Exception exppp)
                {
                    MessageBox.Show(exppp.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }

            return iRetCount;
        }

        //Restore data. PropStringID must exist in the account to be restored.
        private int ParseRetrievedDataProperties(ref Account curAcnt, PanelDefinition.IPanelInstance panelDetails)
        {
            // Driven by the file's property list rather than the definition. Only IDs that the
            // details contain get a value; all others are passed over without a message.
            int iRetCount = 0;
            if (panelDetails == null) { return 0; }

            CultureInfo culture = null;
            if (string.IsNullOrEmpty(curAcnt.CultureCodeName) == false)
            {
                culture = new CultureInfo(curAcnt.CultureCodeName);
            }

            foreach (CommonTools.Serialization.Property curProp in curAcnt.Properties)
            {
                try
                { 
                    if (panelDetails.Contains(curProp.PropStringID) == true)
                    {
                        // Counted before parsing, so a value that then fails to parse still adds
                        // to the count.
                        iRetCount += 1;
                        PanelDefinition.IObjectInstance curInst = panelDetails[curProp.PropStringID];
                        curInst.Value = CommonTools.DataTypes.CSimpleDataType.Parse(curProp.SavedValue, curInst.DataType, culture);
                    }
                }
                catch (Exception exppp)
                {
                    MessageBox.Show(exppp.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }


            return iRetCount;
        }

        //Restore data. PropStringID must exist in the account to be restored.
        private int ParseRetrievedDataProperties(ref Account curAcnt, CDeviceInstance panelDetails2)
        {
            // Here the indexer result is tested for null in place of Contains, and iRetCount grows
            // for every file property visited.
            int iRetCount = 0;
            if (panelDetails2 == null) { return 0; }

            CultureInfo culture = null;
            if (string.IsNullOrEmpty(curAcnt.CultureCodeName) == false)
            {
                culture = new CultureInfo(curAcnt.CultureCodeName);
            }

            foreach (CommonTools.Serialization.Property curProp in curAcnt.Properties)
            {
                try
                {
                    iRetCount += 1;
                    CObjectInstance curInst = panelDetails2[curProp.PropStringID];

                    if (curInst != null)
                    {
                        curInst.Value = CommonTools.DataTypes.CSimpleDataType.Parse(curProp.SavedValue, curInst.DataType, culture);

                        // Writes each applied object name and parsed value to the trace listeners
                        // for diagnostics.
                        Trace.WriteLine(string.Format("********* BaseObjectName: {0}; Value: {1}",
                            curInst.BaseObjectName, curInst.Value.ToString()));
                    }
                }
                catch (Exception exppp)
                {
                    MessageBox.Show(exppp.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return iRetCount;
        }

        /// <summary>
        /// Rebuilds first-format sub-modules from the file. A property whose ID has a module index
        /// and ends in ").5490" names a device definition in its saved value. For each such
        /// property, the method copies that definition's property values into the matching
        /// sub-device of panel.Details, wraps the sub-device in a CDevice added to
        /// panel.SubDevices, and applies the file's SubModules values for that module index. It
        /// returns false only when the panel has no PanelDetails.
        /// </summary>
        private bool GetPanelSubModules(ref Account curAcnt, IPanel panel, PanelDataType lDataType)
        {
            if (panel.PanelDetails == null) { return false; }
            IDevice subMod = null;
            string subModIndex = null;
            PanelDefinition.IDeviceInstance subModuleDefinition = null;
            PanelDefinition.IDeviceInstance subModuleDetail2 = null;

            foreach (CommonTools.Serialization.Property lPropertyInfo in curAcnt.Properties)
            {
                // A negative index means the property does not belong to a module and is skipped.
                int iret = CommonTools.StringHelper.GetModuleIndex(lPropertyInfo.PropStringID);
                if (iret >= 0)
                {
                    //It's a submodule. The value is the subModule ID.
                    if (lPropertyInfo.PropStringID.EndsWith(").5490"))
                    {
                        // The key is built by replacing ".5490" with "." plus the saved value. For
                        // example, a saved value of 12 turns an ID ending in ").5490" into one
                        // ending in ").12", and that key selects the sub-device. Replace changes
                        // every ".5490" in the ID.
                        string x = lPropertyInfo.SavedValue;
                        subModIndex = lPropertyInfo.PropStringID;
                        subModIndex = subModIndex.Replace(".5490", "." + x);

                        // Saved values that are not known device definitions are skipped without a
                        // message.
                        if (__UIWorkFlow.__UIWorkFlow.Instance.DeviceDefinitions.Contains(x))
                        {
                            subModuleDefinition = __UIWorkFlow.__UIWorkFlow.Instance.GetDevice(x);

                            foreach (PanelDefinition.IObjectInstance prop in subModuleDefinition.Properties)
                            {
                                // Both SavedValue and Value are set from the definition's
                                // defaults, so the sub-device starts from definition values before
                                // the file's own sub-module values are applied.
                                panel.Details.SubDevices[subModIndex].Properties[prop.FullObjectID].SavedValue = prop.Value;
                                panel.Details.SubDevices[subModIndex].Properties[prop.FullObjectID].Value = prop.Value;

                            }

                            subModuleDetail2 = panel.Details.SubDevices[subModIndex];

                            if (!(subModuleDetail2 == null))
                            {
                                // The panel is passed as both constructor arguments. The new
                                // device is added to panel.SubDevices, which ChangeAccount later
                                // does not read; that method reads PanelDetails.SubDevices
                                // instead.
                                subMod = new CDevice(panel, panel, subModuleDetail2);
                                panel.SubDevices.Add(subMod);
                                // Applies only the SubModules entries whose module index equals
                                // iret, the index of the property that named this sub-device.
                                ParseRetrievedSubModProperties(ref curAcnt, subModuleDetail2, iret);
                                
                            }

                        }
                    }
                }
            }
            return true;
        }


        //Restore SubModule: Here the deviceDetails corresponds to the submodule.
        private int ParseRetrievedSubModProperties(ref Account curAcnt, PanelDefinition.IDeviceInstance DeviceDetails, int subModuleIndex)
        {
            // For each file sub-module entry with the given module index, this splits the ID into
            // a property suffix and a module type ID. It sets the value only when the device has
            // that suffix and its BaseObjectID equals the type ID. Values are parsed without a
            // culture, matching export's plain ToString for sub-module values.
            int numParsedProp = 0;
            try
            {
                if (DeviceDetails == null) { return numParsedProp; }
                string subModPropStringID = null;
                int subModIDRef = 0;
                PanelDefinition.IObjectInstance subModuleProp = null;

                foreach (SubModuleProperty curSubModProp in curAcnt.SubModules)
                {
                    // Entries for other module indexes are skipped without being counted.
                    if (CommonTools.StringHelper.GetModuleIndex(curSubModProp.PropStringID) == subModuleIndex)
                    {
                        try
                        {
                            subModPropStringID =CommonTools.StringHelper.ReturnModPropertySuffix(curSubModProp.PropStringID);
                            subModIDRef = CommonTools.StringHelper.ReturnModuleTypeID (curSubModProp.PropStringID);
                            if (DeviceDetails.Contains(subModPropStringID) && DeviceDetails.BaseObjectID == subModIDRef)
                            {
                                subModuleProp = DeviceDetails[subModPropStringID];
                                subModuleProp.Value = CommonTools.DataTypes.CSimpleDataType.Parse(curSubModProp.SavedValue, subModuleProp.DataType);
                            }
                            else
                            {
                                // A suffix the device lacks, or a type ID that differs from the
                                // device's, is only traced and not applied.
                                Trace.WriteLine(":-( Invalid property string ID :" + subModPropStringID);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // Counted whether the value was applied, mismatched or failed, because a
                        // failure inside the inner try is swallowed without a message.
                        numParsedProp += 1;
                    }
                }
            }
            catch (Exception exppp)
            {
                // Only failures outside the per-entry try, such as enumerating SubModules, show a
                // message box; the count so far is still returned.
                MessageBox.Show(exppp.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
  
            return numParsedProp;
        }

        /// <summary>
        /// Saves a new account in a fixed order: default template lookup, customer, folder,
        /// extension, then AddAccount with the template ID. It returns false when the extension
        /// cannot be resolved or AddAccount returns 1 or less, and true when Panel.ID holds the new
        /// panel ID. Exceptions release PanelDetails and are rethrown, and the finally block
        /// restores the cursor on every exit.
        /// </summary>
        public bool CreateAccount(ref IPanelAccount AccntInfo)
        {
            int iFolderID = 0;
            int iExtensionID = 0;
            int iPanelID = 0;
            IPanelTemplate DefaultPStem = null;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                //Find the default template fo the PanelType
                foreach (IPanelTemplate Temp in Workflow.PanelTemplates)
                {
                    // The first default template for the panel type is used. If none matches,
                    // DefaultPStem stays null and reading its ID at the AddAccount step throws,
                    // which goes through the catch below.
                    if (Temp.PanelTypeID == AccntInfo.Panel.Type.ID && Temp.IsDefault == true)
                    {
                        DefaultPStem = Temp;
                        break;
                    }
                }



                //0-Add New Customer
                if (AccntInfo.Customer.LastName != null)
                {
                    // A customer is added whenever LastName is non-null, even an empty string.
                    // Otherwise the customer ID becomes 0.
                    AccntInfo.Customer.ID = Workflow.AddCustomer(AccntInfo.Customer);
                }
                else
                {
                    AccntInfo.Customer.ID = 0;
                }

                //1-Try to add new Folder
                if (AccntInfo.Folder.Name != null && !(string.IsNullOrEmpty(AccntInfo.Folder.Name.Trim()) == true))
                {
                    iFolderID = Workflow.AddAccountFolder(AccntInfo.Folder);
                    if (iFolderID == -1)
                    {
                        // A result of -1 from AddAccountFolder is treated as "already exists", so
                        // the existing folder is looked up by its trimmed name. GetFolderID itself
                        // returns -1 when no folder has that exact name. Blank folder names skip
                        // this step and keep the ID copied from the file.
                        AccntInfo.Folder.ID = GetFolderID(AccntInfo.Folder.Name.Trim());
                    }
                    else
                    {
                        AccntInfo.Folder.ID = iFolderID;
                    }
                }


                //2-Try to add AccountExtension
                if (!(AccntInfo.AccountExtension.PanelExtensionValue == null) && string.IsNullOrEmpty(AccntInfo.AccountExtension.PanelExtensionValue) == false)
                {
                    // Runs only for a non-empty PanelExtensionValue. A result of -1 falls back to
                    // matching an existing extension on both Extension and PanelExtensionValue.
                    iExtensionID = Workflow.AddAccountExtension(AccntInfo.AccountExtension);
                    if (iExtensionID == -1)
                    {
                        AccntInfo.AccountExtension.ID = GetExtensionID(AccntInfo.AccountExtension);
                        if (AccntInfo.AccountExtension.ID == -1)
                        {
                            // The extension could be neither added nor found, so the import stops
                            // with a message and false; the finally block still restores the
                            // cursor.
                            MessageBox.Show(ResourceStrings.LoadString("IMPORTACCNT_FAILED_BADEXT"), ResourceStrings.LoadString("IMPORTACCNT"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return false;
                        }
                    }
                    else
                    {
                        AccntInfo.AccountExtension.ID = iExtensionID;
                    }
                }

                //3-Save the new account
                iPanelID = Workflow.AddAccount(DefaultPStem.ID, AccntInfo);

                // A result of 1 or less counts as failure. Panel.ID is then set to GetPanelID's
                // lookup, which is an existing account's panel ID or -1.
                if (iPanelID <= 1)
                {
                    AccntInfo.Panel.ID = GetPanelID(AccntInfo);
                    //Error in creating the account
                    return false;
                }
                else
                {
                    // ChangeAccount uses this ID to register the sub-devices under the new
                    // account.
                    AccntInfo.Panel.ID = iPanelID;
                    return true;
                }
            }
            catch (Exception)
            {
                if (!(AccntInfo.Panel.PanelDetails == null))
                {
                    PanelDefinition.IPanelInstance dtl = AccntInfo.Panel.PanelDetails;
                    m_Workflow.ReleasePanelDetails(dtl);
                    AccntInfo.Panel.PanelDetails = null;
                }
                throw;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Registers each sub-device of PanelDetails under AccntInfo.Panel.ID and then writes the
        /// account through the workflow, so Panel.ID must already hold the saved panel's ID. On an
        /// exception the catch releases the details and restores the cursor, then returns normally,
        /// so the caller gets no sign of the failure.
        /// </summary>
        public void ChangeAccount(ref IPanelAccount AccntInfo)
        {
            CPanelTemplates pstems = new CPanelTemplates();
            var panelTemplates = Workflow.PanelTemplates;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                //NEW PRODUCTS
                if (!(AccntInfo.Panel.PanelDetails == null))
                {
                    foreach (PanelDefinition.IDeviceInstance curSubDevice in AccntInfo.Panel.PanelDetails.SubDevices)
                    {
                        Workflow.AddSubModule(curSubDevice, AccntInfo.Panel.ID);
                    }
                }

                //1-Change The Account
                Workflow.ChangeAccount(AccntInfo);
                // The cursor is reset on the success path here and again in the catch, since there
                // is no finally block.
                Cursor.Current = Cursors.Default;
            }
            catch (Exception)
            {
                if (!(AccntInfo.Panel.PanelDetails == null))
                {
                    PanelDefinition.IPanelInstance dtl = AccntInfo.Panel.PanelDetails;
                    m_Workflow.ReleasePanelDetails(dtl);
                    AccntInfo.Panel.PanelDetails = null;
                }
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds a serializable Account for export. The default template's values are loaded into
        /// a temporary account and kept in a hashtable, together with each sub-device definition's
        /// values. The account's own details are loaded, plain fields are copied, and only property
        /// values that differ from those defaults are written. The account's details are always
        /// released before returning. On an exception a message box is shown and the partly filled
        /// record is still returned.
        /// </summary>
        public Account GenerateDataFromAccountObject(IPanelAccount CurentAcnt)
        {
            // The definition is used only to create details when the account has none; the cast is
            // outside the try block.
            IPanelDefinition oPanelDef =  (IPanelDefinition)Workflow.PanelDefinitions[((CurentAcnt.Panel.Type.ID.ToString()))];
            Account curAcnt = new Account();
            CommonTools.Serialization.Property PropertyInfo = null;
            Object OriginalProperty = null;
            string subModuleIndex = null; 

            try
            {
                CPanelAccount TempAcc = new CPanelAccount();
                Hashtable DefaultHashTable = new Hashtable();


                //Create PanelDetails based on the default panel template 'Test case 1
                TempAcc.Panel.ID = GetDefaultTemplateID(CurentAcnt.Panel.Type.ID);
                // TempAcc carries only the default template's ID and the account's revision into
                // GetAccount.
                TempAcc.Panel.Type.Revision = CurentAcnt.Panel.Type.Revision;

                if (TempAcc.Panel.PanelDetails == null)
                {
                    // Unlike the import path, details are created from the type ID string rather
                    // than from the definition's FullObjectID.
                    TempAcc.Panel.PanelDetails = m_Workflow.CreatePanelDetails(CurentAcnt.Panel.Type.ID.ToString());
                   
                    Workflow.GetAccount(TempAcc); 
                }

                //Fill Hashtable with default panel propertie values
                foreach (PanelDefinition.IObjectInstance property in TempAcc.Panel.PanelDetails.Properties)
                {
                    // Hashtable.Add throws on a repeated FullObjectID, which would end the export
                    // in the catch below.
                    DefaultHashTable.Add((property.FullObjectID), property.Value);
                }
                
 
                //Release Temp Account
                m_Workflow.ReleasePanelDetails(TempAcc.Panel.PanelDetails);
                TempAcc.Panel.PanelDetails = null;

                int tmpPanelID = CurentAcnt.Panel.ID;
                TempAcc = null;

                //Create PanelDetails based on the 'Test case 2'
                if (CurentAcnt.Panel.PanelDetails == null && !(oPanelDef == null))
                {
                    // Details are created and loaded only when the account has none and its
                    // definition was found; otherwise any details already present are used.
                    CurentAcnt.Panel.PanelDetails = m_Workflow.CreatePanelDetails(oPanelDef.FullObjectID);
                    CurentAcnt.Panel.ID = tmpPanelID;
                    Workflow.GetAccount(CurentAcnt);
                }

                //expects the panel to have subdevice collections.
                foreach (PanelDefinition.IDeviceInstance CurPanelInst in CurentAcnt.Panel.PanelDetails.SubDevices)
                {
                    // Defaults for each sub-device's definition are keyed as module index, colon,
                    // property ID. For example, index "3" and property "X" give "3:X", which is
                    // the key form the sub-module comparison below looks up. Two sub-devices with
                    // the same index would repeat keys and make Add throw.
                    foreach (PanelDefinition.IObjectInstance subDeviceProps in Workflow.GetDevice(CurPanelInst.BaseObjectID.ToString()).Properties)
                    {
                        subModuleIndex = CommonTools.StringHelper.ReturnModPropertyIndex(CurPanelInst.FullObjectID);
                        DefaultHashTable.Add(subModuleIndex + ":" + subDeviceProps.FullObjectID, subDeviceProps.Value);
                     }
                }

                //account extension
                curAcnt.AccountExtension = new CommonTools.Serialization.AccountExtension();
                curAcnt.AccountExtension.PKID = CurentAcnt.AccountExtension.ID;
                curAcnt.AccountExtension.PanelExtensionValue = CurentAcnt.AccountExtension.PanelExtensionValue;
                curAcnt.AccountExtension.Extension = CurentAcnt.AccountExtension.Extension;
                curAcnt.AccountExtension.Description = CurentAcnt.AccountExtension.Description;

                //customer
                curAcnt.Customer = new CommonTools.Serialization.Customer();
                curAcnt.Customer.BranchOffice = CurentAcnt.Customer.BranchOffice;
                curAcnt.Customer.City = CurentAcnt.Customer.City;
                curAcnt.Customer.ContactPhone2 = CurentAcnt.Customer.ContactPhone2;
                curAcnt.Customer.ContactPhone3 = CurentAcnt.Customer.ContactPhone3;
                curAcnt.Customer.ContactPhone4 = CurentAcnt.Customer.ContactPhone4;
                curAcnt.Customer.ContactPhone5 = CurentAcnt.Customer.ContactPhone5;
                curAcnt.Customer.Country = CurentAcnt.Customer.Country;
                curAcnt.Customer.CustomerAccount = CurentAcnt.Customer.CustomerAccount;
                curAcnt.Customer.CustomerClass = CurentAcnt.Customer.CustomerClass;
                curAcnt.Customer.Fax = CurentAcnt.Customer.Fax;
                curAcnt.Customer.FirstName = CurentAcnt.Customer.FirstName;
                curAcnt.Customer.LastName = CurentAcnt.Customer.LastName;
                curAcnt.Customer.MiddleInitial = CurentAcnt.Customer.MiddleInitial;
                curAcnt.Customer.Password = CurentAcnt.Customer.Password;
                curAcnt.Customer.Phone = CurentAcnt.Customer.Phone;
                curAcnt.Customer.PKID = CurentAcnt.Customer.ID;
                curAcnt.Customer.State = CurentAcnt.Customer.State;
                curAcnt.Customer.Street = CurentAcnt.Customer.Street;
                curAcnt.Customer.UserDefined = CurentAcnt.Customer.UserDefined;
                curAcnt.Customer.ZipCode = CurentAcnt.Customer.ZipCode;

                //folder
                curAcnt.Folder = new CommonTools.Serialization.Folder();
                curAcnt.Folder.Description = CurentAcnt.Folder.Description;
                curAcnt.Folder.Name = CurentAcnt.Folder.Name;
                curAcnt.Folder.PKID = CurentAcnt.Folder.ID;

                //panel
                curAcnt.Panel = new CommonTools.Serialization.Panel();
                curAcnt.Panel.Name = CurentAcnt.Panel.Type.Name;
                curAcnt.Panel.PanelTypeID = CurentAcnt.Panel.Type.ID;
                curAcnt.Panel.Revision = CurentAcnt.Panel.Type.Revision;

                //account
                curAcnt.SerialNumber = CurentAcnt.SerialNumber;
                curAcnt.EncryptionKey = CurentAcnt.EncryptionKey;
                curAcnt.AccountNumber = CurentAcnt.AccountNumber;
                curAcnt.AccountNo = CurentAcnt.AccountNumber;
                curAcnt.Comment = CurentAcnt.Comment;
                curAcnt.CreatedBy = CurentAcnt.CreatedBy;
                // Dates are written with the panel type's culture, or the current culture when it
                // has none. The culture name stored alongside them lets the import parse them back.
                CultureInfo exportCulture = string.IsNullOrEmpty(CurentAcnt.Panel.Type.CultureCode) ? null : new CultureInfo(CurentAcnt.Panel.Type.CultureCode);
                curAcnt.CreationDate = CurentAcnt.CreationDate.ToString(exportCulture);
                curAcnt.CultureCodeName = CurentAcnt.Panel.Type.CultureCode;
                // The database version comes from the singleton's preferences, and import copies
                // it back onto the record.
                curAcnt.DBVersion = __UIWorkFlow.__UIWorkFlow.Instance.Preferences.DBVersion;
                curAcnt.DealerCode = CurentAcnt.DealerCode;
                curAcnt.DownloaderCode = CurentAcnt.DownloaderCode;
                curAcnt.FullAccountNumber = CurentAcnt.FullAccountNumber;
                curAcnt.InstallationDate = CurentAcnt.InstallationDate.ToString(exportCulture);
                curAcnt.JobID = 0;
                curAcnt.JobStatusID = 0;
                curAcnt.LastFullUploadDate = CurentAcnt.LastFullUploadDate.ToString(exportCulture);
                curAcnt.LastModifiedBy = CurentAcnt.LastModifiedBy;
                curAcnt.LastModifiedDate = CurentAcnt.LastModifiedDate.ToString(exportCulture);
                curAcnt.LastPanelContactDate = CurentAcnt.LastPanelContactDate.ToString(exportCulture);
                curAcnt.OemResult = CurentAcnt.OemResult;
                // Written as "True" or "False", which Convert.ToBoolean reads back on import.
                curAcnt.PanelContacted = CurentAcnt.PanelContacted.ToString();
                curAcnt.PanelPhone = CurentAcnt.PanelPhone;
                curAcnt.PanelStatusID = CurentAcnt.PanelStatusID;
                // PKID carries the account's panel ID.
                curAcnt.PKID = CurentAcnt.Panel.ID;

                // Null values are skipped. Each remaining value is compared with the template
                // default, or the restriction's default when the template had none. For example, a
                // template value of 5 and a current value of 5 are omitted, while 7 is written as
                // "7". Import seeds new details from the default template too, so omitted values
                // come back as those defaults.
                if (CurentAcnt.Panel.PanelDetails != null)
                {
                    foreach (PanelDefinition.IObjectInstance prop in CurentAcnt.Panel.PanelDetails.Properties)
                    {
                        if (!((prop.Value == null) == true))
                        {
                            OriginalProperty = DefaultHashTable[(prop.FullObjectID)];
                            if ((OriginalProperty == null)) { OriginalProperty = prop.Restrictions.Restriction.DefaultValue; }
                            if (!(Validation.CommonValidation.ObjectValuesEqual(prop.Value, OriginalProperty)))
                            {
                                PropertyInfo = new CommonTools.Serialization.Property();

                                PropertyInfo.PropStringID = prop.FullObjectID;
                                PropertyInfo.PropertyName = prop.FullObjectName;
                                PropertyInfo.Type = prop.DataType;

                                //save property value to file
                                if (!(prop.Value == null))
                                {
                                    // Converted with the export culture so that import's Parse,
                                    // using the same stored culture name, reads it back; a null
                                    // culture means the current culture.
                                    PropertyInfo.SavedValue = Convert.ToString(prop.Value, exportCulture);
                                }
                                else
                                {
                                    PropertyInfo.SavedValue = "";
                                }

                                PropertyInfo.Type = prop.DataType;
                                curAcnt.Properties.Add(PropertyInfo);
                            }
                        }
                    }
                }

                CommonTools.Serialization.SubModuleProperty SubModPropertyInfo = null;
                // Sub-module values are compared against the "index:suffix" defaults built above.
                foreach (PanelDefinition.IDeviceInstance subMods in CurentAcnt.Panel.PanelDetails.SubDevices)
                {
                     foreach (PanelDefinition.IObjectInstance smProps in subMods.Properties)
                    {
                        if (!((smProps.Value == null) == true))
                        {
                            subModuleIndex = CommonTools.StringHelper.ReturnModPropertyIndex(subMods.FullObjectID);
                            OriginalProperty = DefaultHashTable[subModuleIndex + ":" + CommonTools.StringHelper.ReturnModPropertySuffix(smProps.FullObjectID)];
                            if ((OriginalProperty == null)) { OriginalProperty = smProps.Restrictions.Restriction.DefaultValue; }
                            if (!(Validation.CommonValidation.ObjectValuesEqual(smProps.Value, OriginalProperty)))
                            {
                                SubModPropertyInfo = new CommonTools.Serialization.SubModuleProperty();
                             
                                SubModPropertyInfo.Type = smProps.DataType;

                                //save property value to file
                                if (!(smProps.Value == null))
                                {
                                    // Written with plain ToString and no culture, which matches
                                    // the culture-less Parse in ParseRetrievedSubModProperties.
                                    SubModPropertyInfo.SavedValue = smProps.Value.ToString();
                                }
                                else
                                {
                                    SubModPropertyInfo.SavedValue = "";
                                }

                                SubModPropertyInfo.PropStringID = smProps.FullObjectID;
                                // The module type ID is stored separately, though import derives
                                // it from PropStringID with ReturnModuleTypeID.
                                SubModPropertyInfo.ModuleTypeID = subMods.BaseObjectID.ToString();
                                curAcnt.SubModules.Add(SubModPropertyInfo);
                            }
                        }
                    }
                }

                oPanelDef = null;
              
                // The account's details are released even if they existed before this call, so the
                // caller's account always comes back with PanelDetails set to null on this path.
                m_Workflow.ReleasePanelDetails(CurentAcnt.Panel.PanelDetails);
                CurentAcnt.Panel.PanelDetails = null;
            }
            catch (Exception)
            {
                if (!(CurentAcnt.Panel.PanelDetails == null))
                {
                    m_Workflow.ReleasePanelDetails(CurentAcnt.Panel.PanelDetails);
                    CurentAcnt.Panel.PanelDetails = null;
                }
                // Uses the VB message box; the method continues and returns whatever curAcnt holds
                // so far.
                Interaction.MsgBox(ResourceStrings.LoadString("EXPORTACNT_FAILED"), MsgBoxStyle.Exclamation, ResourceStrings.LoadString("EXPORTACNT"));
            }
         
            return curAcnt;
        }
        /// <summary>
        /// Returns the ID of the first default template for the panel type, or 0 when the type has
        /// none.
        /// </summary>
        private int GetDefaultTemplateID(int intPanelTypeId)
        {
            //Find the default template fo the PanelType
            foreach (IPanelTemplate TmpPropInfo in m_Workflow.PanelTemplates)
            {
                if (intPanelTypeId == TmpPropInfo.PanelTypeID && TmpPropInfo.IsDefault == true)
                {
                    return TmpPropInfo.ID;
                }
            }

            return 0;
        }

        /// <summary>
        /// Rebuilds an account from the XML in memStream, which the caller must have filled. The
        /// position is reset so earlier reads do not matter. Deserialization and fill errors
        /// propagate, and the returned account holds panel details created by
        /// FillAccountPropInformation.
        /// </summary>
        private IPanelAccount GenerateAccountObjectFromData()
        {
            Account curAcnt = new Account();
            IPanelAccount oPanelAcct = new CPanelAccount();

            memStream.Position = 0L;
            curAcnt = SerializationHelper.Deserialize<Account>(memStream);
            

            FillAccountPropInformation(ref curAcnt, ref oPanelAcct);
            return oPanelAcct;
        }

        /// <summary>
        /// Searches in one of two modes and returns a panel ID, or -1. Without a serial number, the
        /// search text is account number, type ID and extension, each followed by a comma; for
        /// example "1001", 7 and "A" give "1001,7,A,". Each hit is then confirmed on all three
        /// values. With a serial number, the first hit is accepted without further checks.
        /// </summary>
        private int GetPanelID(IPanelAccount currentPanelAccount)
        {
            IPanelAccounts panelAccounts = null;
            ISearchCriteria serCriteria = null;
            int iRecCount = 0;

            if (string.IsNullOrWhiteSpace(currentPanelAccount.SerialNumber) == true)
            {
                serCriteria = new CSearchCriteria();
                // The search text reads Panel.AccountExtension.Extension, while the confirmation
                // below compares AccountExtension.ID.
                serCriteria.LookFor = currentPanelAccount.AccountNumber + "," + currentPanelAccount.Panel.Type.ID + "," + currentPanelAccount.Panel.AccountExtension.Extension + ",";
                serCriteria.Filter = "Account Number, Panel Type ID, Account Extension ID";
                serCriteria.SearchIDs = "3,6,2,";
                iRecCount = Workflow.SearchAccounts(out panelAccounts, serCriteria);
                if (iRecCount > 0)
                {
                    int i = 0;
                    // Walks the first iRecCount results and returns the first one whose account
                    // number, type ID and extension ID all match; the non-short-circuit "&"
                    // evaluates all three.
                    for (i = 0; i <= iRecCount - 1; i++)
                    {
                        if (panelAccounts[i].AccountNumber == currentPanelAccount.AccountNumber & panelAccounts[i].Panel.Type.ID == currentPanelAccount.Panel.Type.ID & panelAccounts[i].AccountExtension.ID == currentPanelAccount.AccountExtension.ID)
                        {
                            return (panelAccounts[i].Panel.ID);
                        }
                    }
                }
            }
            else
            {
                serCriteria = new CSearchCriteria();
                serCriteria.LookFor = currentPanelAccount.SerialNumber + ",";
                serCriteria.Filter = "Serial Number";
                serCriteria.SearchIDs = "39,";
                iRecCount = Workflow.SearchAccounts(out panelAccounts, serCriteria);
                if (iRecCount > 0)
                {
                    return (panelAccounts[0].Panel.ID);
                }
            }
            return -1;
        }

        /// <summary>
        /// Exact, case-sensitive name match. CreateAccount passes a trimmed name, so a stored name
        /// with surrounding spaces would not match, and -1 comes back when nothing matches.
        /// </summary>
        private int GetFolderID(string sFolderName)
        {
            foreach (IAccountFolder folderAc in Workflow.Folders)
            {
                if (folderAc.Name == sFolderName) { return folderAc.ID; }
            }
            return -1;
        }

        /// <summary>
        /// Both the extension text and the panel extension value must match with string equality.
        /// It returns -1 when nothing matches, which CreateAccount turns into a failed import.
        /// </summary>
        private int GetExtensionID(IAccountExtension oExtension)
        {
            foreach (IAccountExtension Acs in Workflow.AccountExtensions)
            {
                if (Acs.Extension == oExtension.Extension & Acs.PanelExtensionValue == oExtension.PanelExtensionValue)
                {
                    return Acs.ID;
                }
            }
            return -1;
        }

        private string GetDBVersion()
        {
            // Reads the version through modMain's global workflow rather than m_Workflow.
            return modMain.gbl_Workflow.Preferences.DBVersion.ToString();
        }


        //////------Archiving back up to File------------


        public bool ArchiveAccounts(IPanelAccounts accountsToArchive)
        {
            // Asks for confirmation and a delete option, then archives each account in turn. Each
            // account is loaded through the singleton, turned into an XML document with its type's
            // default template, compressed, and passed to ArchiveAccount with the login name and
            // delete flag. Answering No returns false, finishing the loop returns true, and
            // exceptions leave the method.
            bool success = false;
            bool returnValue = false;
            MemoryStream compressedStream = null;
            bool deleteAfterArchiving = false;

            try
            {
                frmArchiveMessage popup = new frmArchiveMessage(ResourceStrings.LoadString("ARCHIVE_CONFIRMATION"), ResourceStrings.LoadString("DELETE_ACC_AFTER_ARCHIVE"));
                popup.ShowDialog();
                // The delete choice is read from the dialog before its result is checked.
                deleteAfterArchiving = popup.DeleteAccounts;
                
                if (popup.DialogResult == System.Windows.Forms.DialogResult.No)
                {
                    return success;
                }

                Cursor.Current = Cursors.WaitCursor;

                foreach (IPanelAccount CurrAccount in accountsToArchive)
                {
                    // Loads the full account, including its details, before the XML is built from
                    // it.
                    __UIWorkFlow.__UIWorkFlow.Instance.GetAccount(CurrAccount);

                    // A new stream is created for each account, so after the loop the field holds
                    // the last account's XML.
                    memStream = new MemoryStream();
                    //Export PC in xml format
                    __UIWorkFlow.CXmlPanelTemplate Templatedoc = __UIWorkFlow.__UIWorkFlow.Instance.GetXmlDefaultPanelTemplate(CurrAccount.Panel.Type.ID);
                    // The values object pairs the account with its type's default template
                    // document to produce the account XML.
                    CXmlPanelValues xmlPanelValues = new CXmlPanelValues(CurrAccount, Templatedoc);

                    XmlDocument AccountDoc = xmlPanelValues.GetXmlAccountDocument(CurrAccount);
                    AccountDoc.Save(memStream);
                    // The whole saved buffer, from offset 0 to its length, is compressed before it
                    // is handed to the workflow.
                    compressedStream = ZipHelper.Compress(memStream.ToArray(), 0, (memStream.ToArray().Length));
                    //Archive Account
                    Workflow.ArchiveAccount(CurrAccount, modMain.gbl_ActiveLogin_UserName, compressedStream.ToArray(), deleteAfterArchiving);

                    
                    // Details loaded for archiving are released. Second-format details are only
                    // cleared, not released.
                    if (CurrAccount.Panel.PanelDetails != null)
                    {
                        // Release Panel Details
                        m_Workflow.ReleasePanelDetails(CurrAccount.Panel.PanelDetails);
                        CurrAccount.Panel.PanelDetails = null;
                    }

                    CurrAccount.Panel.PanelDetails2 = null;
                }

                // Completed successfully.
                returnValue = true;
            }
            catch (Exception e)
            {
                throw e;
            }

            return returnValue;
        }

        public bool RestoreArchivedAccounts(IArchivedPanelAccounts archivedAccounts)
        {
               // Acc is declared outside the try so the catch can release the details of the
               // account being processed.
               IPanelAccount Acc = null;
            string statusMessage = string.Empty;
            bool bStatusMessage = false;
            bool bDeleteArchivedAccount = false;

            try
            {
                // Restores each archived account and records its Status and Description. A status
                // dialog lists the collection when any restore failed. It returns false only when
                // the user answers No; after a logged exception it still returns true, and
                // accounts after the failing one are not processed.
                frmArchiveMessage popup = new frmArchiveMessage(ResourceStrings.LoadString("QUESTION_ARCHIVE_RESTORE"), ResourceStrings.LoadString("DELETE_ACCT_AFTER_RESTORE"));
                popup.ShowDialog();
                bDeleteArchivedAccount = popup.DeleteAccounts;

                if (popup.DialogResult == System.Windows.Forms.DialogResult.No)
                {
                    return false;
                }

                Cursor.Current = Cursors.WaitCursor;

                foreach (CArchivedPanelAccount CurrAccount in archivedAccounts)
                {
                    //Convert the module to stream
                    memStream = ZipHelper.Decompress(CurrAccount.PanelData, 0, CurrAccount.PanelData.Length);
                    // The decompressed stream is copied into the byte buffer;
                    // GenerateAccountObjectFromData resets the position before reading the XML.
                    m_byteArrayPanelData = new byte[Convert.ToInt32(memStream.Length) + 1];
                    memStream.Read(m_byteArrayPanelData, 0, Convert.ToInt32(memStream.Length));

                    Acc = new CPanelAccount();
                    // Reset for each account so that the previous account's outcome does not carry
                    // over.
                    m_RestoreMessage = RestoreMessage.Restored;

                    //Create from Byte Data
                    memStream.Position = 0L;

                    // The rebuilt account has freshly created panel details, which are released at
                    // the end of each pass.
                    Acc = GenerateAccountObjectFromData();

                    //try to restore the accounts
                    if (m_RestoreMessage == RestoreMessage.Restored)
                    {
                        //RestoreAccount
                        if (m_Workflow.RestoreAccount(Acc, CurrAccount.ID, out statusMessage, bDeleteArchivedAccount) < 0)
                        {
                            // Any negative result is labelled AccountExists, whatever message
                            // RestoreAccount returned.
                            m_RestoreMessage = RestoreMessage.AccountExists;
                        }
                    }

                    if (m_RestoreMessage == RestoreMessage.AccountExists)
                    {
                        // Replaces the text from RestoreAccount with a fixed English message; a
                        // successful restore keeps RestoreAccount's own out text.
                        statusMessage = "Account already exists";
                    }
                    else if (m_RestoreMessage == RestoreMessage.DBVersionMismatch)
                    {
                        statusMessage = "DB Version of accounts does not match";
                    }
                    else if (m_RestoreMessage == RestoreMessage.AccountExtensionMismatch)
                    {
                        statusMessage = "Account Extension mismatched still exported";
                    }

                    if (m_RestoreMessage == RestoreMessage.Restored)
                    {
                        // Success and failure are stored on the archived entry, which the status
                        // dialog receives below.
                        CurrAccount.Status = ArchiveStatus.Success;
                    }
                    else
                    {
                        CurrAccount.Status = ArchiveStatus.Failed;
                        // Any single failure makes the status dialog appear after the loop.
                        bStatusMessage = true;
                    }

                    // On success this is whatever RestoreAccount wrote to statusMessage.
                    CurrAccount.Description = statusMessage;

                    if ((Acc.Panel.PanelDetails != null))
                    {
                        // Released every pass so that each restored account returns its details
                        // before the next one is built.
                        m_Workflow.ReleasePanelDetails(Acc.Panel.PanelDetails);
                        Acc.Panel.PanelDetails = null;
                    }
                }

                if (bStatusMessage)
                {
                    // The dialog receives the whole collection, successes included.
                    frmAccountRestoreStatus form = new frmAccountRestoreStatus(archivedAccounts);
                    form.ShowDialog();
                } 
            }
            catch (Exception ex)
            {
                CError oErr = new CError();
                // Logged with an empty source and shown in a message box; the current account's
                // details are then released.
                oErr.AddErrorToEventLog("", ex, ErrorStatus.Failure, ErrorSkip.ShowMsgBox);

                if (Acc != null && (Acc.Panel.PanelDetails != null))
                {
                    m_Workflow.ReleasePanelDetails(Acc.Panel.PanelDetails);
                    Acc.Panel.PanelDetails = null;
                }

                Acc = null;
            }

            Acc = null;
            return true;
        }    
 
        
        /// <summary>
        /// Decompresses one archive and returns the rebuilt account without saving it. The shared
        /// memStream and byte buffer are overwritten. The returned account holds panel details
        /// created by FillAccountPropInformation, which other methods here hand back through
        /// ReleasePanelDetails when they are done.
        /// </summary>
        public IPanelAccount GetPanelAccount(IArchivedPanelAccount archivedAccount)
        {
            IPanelAccount curAcc = new CPanelAccount();

            //Break the module in byte
            memStream = new MemoryStream();

            //Convert the module to stream
            memStream = ZipHelper.Decompress(archivedAccount.PanelData, 0, archivedAccount.PanelData.Length);
            // Same copy into the byte buffer as in RestoreArchivedAccounts;
            // GenerateAccountObjectFromData resets the stream position itself before reading.
            m_byteArrayPanelData = new byte[Convert.ToInt32(memStream.Length) + 1];
            memStream.Read(m_byteArrayPanelData, 0, Convert.ToInt32(memStream.Length));

            //Create from Byte Data
            return GenerateAccountObjectFromData();
        }
    }
}
