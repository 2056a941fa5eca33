/*
 * Moves panel and job configuration between the in-memory models and the transaction server.
 * ChangePanelTemplate gathers dirty panel and sub-device properties into one array, sends it, then
 * updates the template record; DeletePanelTemplate, ReturnBlob and ReturnJobDetailsBlob delete a
 * template or return raw blobs. The parsers fill models from two sources, compressed XML blobs and
 * positional DataTables (row ID, property string, saved value, uploaded value, base object ID),
 * and both paths set critical properties before the rest. The difference builders append
 * CPanelDifference entries to a caller-supplied collection. The parsers mostly catch and log
 * failures through m_ErrorClassObject, so callers get false, 0, null or partial results, while
 * ParseSubModuleDifferences, the byte-array parser and the blob readers let exceptions through.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Diagnostics;

using BridaFen.Enterprise.Downloader.Server;
using PanelDefinition;
using PanelDefinition2;
using CSimpleDataType = PanelDefinition2.CSimpleDataType;
using CommonTools;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;


namespace __UIWorkFlow
{
    public partial class __UIWorkFlow :
            EDUIWorkflowInterfaces.IPanelAccountWorkflow,
            
            EDUIWorkflowInterfaces.IWFSystem,
            EDUIWorkflowInterfaces.IWFPanelAccount,
            EDUIWorkflowInterfaces.IWFPanel,
            EDUIWorkflowInterfaces.IWFPanelTemplate,
            EDUIWorkflowInterfaces.IWFJob,
            EDUIWorkflowInterfaces.IWFJobTemplate,
            EDUIWorkflowInterfaces.IWFJobHistory,
            EDUIWorkflowInterfaces.IWFCustomer,
            EDUIWorkflowInterfaces.IWFAccountFolder,
            EDUIWorkflowInterfaces.IWFAccountExtension,
            EDUIWorkflowInterfaces.IWFOperator,
            EDUIWorkflowInterfaces.IWFUserGroup,
            EDUIWorkflowInterfaces.IWFJobSecurityData,
            EDUIWorkflowInterfaces.IWFSubDevices
    {

        #region IWFPanelTemplate Members

        /// <summary>
        /// Saves an account's panel and the template it is tied to. It returns true only when the
        /// final template update on the server reports a positive result.
        /// </summary>
        public bool ChangePanelTemplate(EDUIWorkflowInterfaces.IPanelAccount oAccount, EDUIWorkflowInterfaces.IPanelTemplate oPanelTemplate)
        {
            // Number of filled slots in propArray; each dirty property grows the array by exactly
            // one.
            int ipropCount = 0;
            // Never set to true, so every exit that returns it reports failure.
            bool returnValue = false;

            //check if it is a PDO1.0 panel or PDO2.0 and return to enter into the "NEW" code
            if (IsPDO2(oAccount.Panel))
            {
                // PDO2 panels skip the per-property collection: the account is saved whole first,
                // and the template update runs only if that succeeded.
                if (ChangeAccount(oAccount))
                {
                    // The template goes to the server as an object array in the order ID, Name,
                    // Description, IsCustom; a positive result counts as success.
                    if (this.ServerE3TransServer.ChangePanel(DBConnect, PanelOptionType.PanelTemplate,
                         new object[] { 
                    oPanelTemplate.ID, 
                    oPanelTemplate.Name, 
                    oPanelTemplate.Description, 
                    oPanelTemplate.IsCustom }) > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // Every exception in this path is swallowed by the empty catch below, and the method
            // then returns false.
            try
            {
                // Starts null; Array.Resize on a null array creates a one-element array, so with
                // three dirty properties the array passes through lengths 1, 2 and 3. Each new
                // slot is filled field by field, with no instance created for it.
                BridaFen.Enterprise.Downloader.Server.ChangePanelProperty[] propArray = null;
                foreach (IObjectInstance prop in oAccount.Panel.PanelDetails.Properties)
                {
                    if (prop.IsDirty)
                    {
                        Array.Resize(ref propArray, ipropCount + 1);
                        propArray[ipropCount].PropertyID = prop.FullObjectID;
                        propArray[ipropCount].PropertyType = BridaFen.Enterprise.Downloader.Server.PanelDataType.SimpleProperty;
                        propArray[ipropCount].Value = prop.Value;
                        ipropCount++;
                    }
                }
                //then subdevice diff
                if (oAccount.Panel.SubDevices.Count > 0)
                {
                    // Sub-device properties go into the same array as the panel's own, tagged with
                    // ModuleID and ModuleTypeID (the type ID as a string); panel-level entries
                    // leave those two fields unset.
                    foreach (EDUIWorkflowInterfaces.IDevice device in oAccount.Panel.SubDevices)
                    {
                        foreach (IObjectInstance prop in device.Details.Properties)
                        {
                            if (prop.IsDirty)
                            {
                                Array.Resize(ref propArray, ipropCount + 1);
                                propArray[ipropCount].ModuleID = device.ID;
                                propArray[ipropCount].ModuleTypeID = device.Type.ID.ToString();
                                propArray[ipropCount].PropertyID = prop.FullObjectID;
                                propArray[ipropCount].PropertyType = BridaFen.Enterprise.Downloader.Server.PanelDataType.SimpleProperty;
                                propArray[ipropCount].Value = prop.Value;
                                ipropCount++;
                            }
                        }
                    }
                }
                // One ChangePanel call sends the whole array, panel and sub-device entries
                // together, keyed by the template's PanelID. A result of zero or less returns
                // false before the template record is touched.
                if (oAccount.Panel.PanelDetails.Properties.IsDirty)
                {
                    //Change the panel
                    if (this.ServerE3TransServer.ChangePanel(DBConnect, PanelOptionType.PanelAccount,
                                                            oPanelTemplate.PanelID, propArray) > 0)
                    {
                        // Runs only after the server accepted the property array.
                        oAccount.Panel.PanelDetails.Properties.Clean();
                    }
                    else
                    {
                        return returnValue;
                    }
                }
                else
                {
                    // When the panel's own collection is clean, the first sub-device with dirty
                    // properties triggers the same single send of the full array. The break keeps
                    // later devices from sending it again, and a failed send returns false at
                    // once.
                    if (oAccount.Panel.SubDevices.Count > 0)
                    {
                        foreach (EDUIWorkflowInterfaces.IDevice device in oAccount.Panel.SubDevices)
                        {
                            if (device.Details.Properties.IsDirty)
                            {
                                //Change the panel
                                if (this.ServerE3TransServer.ChangePanel(DBConnect, PanelOptionType.PanelAccount,
                                                                        oPanelTemplate.PanelID, propArray) > 0)
                                {
                                    // Only the panel's own property collection is cleaned here,
                                    // not the device's.
                                    oAccount.Panel.PanelDetails.Properties.Clean();
                                    break;
                                }
                                return returnValue;
                            }
                        }
                    }
                }
                // The template record is updated last, in both the clean and the dirty case, with
                // the same field order as the PDO2 branch.
                if (this.ServerE3TransServer.ChangePanel(DBConnect, PanelOptionType.PanelTemplate,
                             new object[] { 
                        oPanelTemplate.ID, 
                        oPanelTemplate.Name, 
                        oPanelTemplate.Description, 
                        oPanelTemplate.IsCustom }) > 0)
                {
                    // Runs on every successful template update, whether or not any properties were
                    // sent above.
                    oAccount.Panel.PanelDetails.Properties.Clean();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
            }
            return returnValue;
        }





        /// <summary>
        /// Fully deletes the panel-template record by ID. It returns true only for a positive
        /// server result, and false on zero, a negative result or any exception, which is
        /// swallowed.
        /// </summary>
        public bool DeletePanelTemplate(Int32 lPanelID)
        {
            try
            {
                if (this.ServerE3TransServer.DeletePanelFully(DBConnect, PanelOptionType.PanelTemplate, lPanelID) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        #endregion







        /// <summary>
        /// Fetches the panel row with its blob and returns the decompressed XML. It returns null
        /// when the PanelDetails column is null or when any step throws.
        /// </summary>
        private XmlDocument GetPanelXmlDocument(int iPanelID)
        {
            try
            {
                DataSet mSet = ServerE3TransServer.GetPanelWithBlob(DBConnect, iPanelID);
                byte[] buffer = null;
                // Only the first row of the first table is read; an empty result throws on the
                // index, lands in the catch below and returns null.
                if (!mSet.Tables[0].Rows[0].IsNull("PanelDetails"))
                {
                    buffer = (byte[])mSet.Tables[0].Rows[0]["PanelDetails"];
                }

                XmlDocument doc = new XmlDocument();
                if (buffer != null)
                {
                    // The blob holds compressed XML; ZipHelper expands all of it, from offset 0 to
                    // its full length, before parsing.
                    MemoryStream inputStream = ZipHelper.Decompress(buffer, 0, buffer.Length);
                    doc.Load(inputStream);
                    return doc;
                }

            }
            catch (Exception innerErr)
            {
                // Failures are logged with the Skip flag and not rethrown.
                m_ErrorClassObject.AddErrorToEventLog("No resource", innerErr, EDUIWorkflowInterfaces.ErrorStatus.EResult_Failed, EDUIWorkflowInterfaces.ErrorSkip.Skip);
            }
            return null;
        }



        /// <summary>
        /// Byte-array entry point that decompresses the blob and hands the XML to the two-pass
        /// parser. An empty decompressed stream leaves panelDetails unchanged, and the using block
        /// disposes the stream.
        /// </summary>
        private void ParseRetrievedProperties(byte[] buffer, CDeviceInstance panelDetails)
        {
            using (MemoryStream inputStream = ZipHelper.Decompress(buffer, 0, buffer.Length))
            {
                XmlDocument doc = new XmlDocument();

                if (inputStream.Length > 0)
                {
                    doc.Load(inputStream);
                    ParseRetrievedProperties(doc, panelDetails);
                    doc = null;
                }
            }
        }

        /// <summary>
        /// Parses the same document twice. The first pass sets only critical properties, and the
        /// second sets every property, critical ones included, so critical values are assigned
        /// before any other value and then assigned again.
        /// </summary>
        private void ParseRetrievedProperties(XmlDocument doc, CDeviceInstance panelDetails)
        {
            //critical
            this.ParseRetrievedDataProperties(doc, panelDetails, true);
            //not critical
            this.ParseRetrievedDataProperties(doc, panelDetails, false);
        }

        /// <summary>
        /// Copies saved and uploaded values from the XML into panelDetails. It accepts two layouts:
        /// a Device root with DeviceProperty nodes, or an Account root with Property nodes under
        /// Properties or SubModules. Any other root parses nothing but still writes the timing
        /// trace.
        /// </summary>
        private void ParseRetrievedDataProperties(XmlDocument doc, CDeviceInstance panelDetails, bool criticalPropertiesOnly)
        {
            DateTime startTime = DateTime.Now;
            int propertyCount = 0;

            if (doc.DocumentElement != null && (
                doc.DocumentElement.Name == "Device" || doc.DocumentElement.Name == "Account"))
            {
                // Counts data-type failures in this call only, so the critical pass and the full
                // pass each keep their own count.
                int incorrectDataTypeCount = 0;

                // The XPath union is evaluated again for the bound check and for each index, so
                // the node list is rebuilt on every iteration.
                for (int i = 0; i < doc.SelectNodes("/Device/DeviceProperty | /Account/Properties/Property | /Account/SubModules/Property").Count; i++)
                {
                    XmlNode xmlNode = doc.SelectNodes("/Device/DeviceProperty | /Account/Properties/Property | /Account/SubModules/Property")[i];
                    string typeString = null;
                    string propertyString = null;
                    string propertyName = null;
                    string savedValue = null;
                    string uploadValue = null;

                    // Property nodes carry everything as attributes, including an optional
                    // UploadedValue.
                    if (xmlNode.Name == "Property")
                    {
                        typeString = xmlNode.GetAttribute("Type");
                        propertyString = xmlNode.GetAttribute("Propstring");
                        propertyName = xmlNode.GetAttribute("PropertyName");
                        savedValue = xmlNode.GetAttribute("SavedValue");
                        uploadValue = xmlNode.GetAttribute("UploadedValue");
                    }
                    else if (xmlNode.Name == "DeviceProperty")
                    {
                        // DeviceProperty nodes keep the type and value in a SimpleValue child. No
                        // uploaded value is read, so uploadValue stays null and UploadedValue is
                        // never set for this layout.
                        propertyString = xmlNode.GetAttribute("PropStringID");
                        propertyName = xmlNode.GetAttribute("PropName");
                        XmlNode simpleValue = xmlNode.SelectSingleNode("SimpleValue");
                        typeString = simpleValue.GetAttribute("dataType");
                        bool isNil = simpleValue.GetAttributeBool("nil");
                        savedValue = simpleValue.InnerText;
                    }

                    try
                    {
                        // The null target is checked per node, so each node writes its own trace
                        // line and none is parsed.
                        if (panelDetails == null)
                        {
                            Trace.WriteLine(string.Format("error: panelDetails = null"));
                            continue;
                        }
                        // In the critical pass a property is skipped unless CriticalObjects lists
                        // it. When CriticalObjects is null nothing is filtered, and the critical
                        // pass sets every property.
                        if (criticalPropertiesOnly && panelDetails != null && panelDetails.CriticalObjects != null &&
                            !panelDetails.CriticalObjects.Contains(propertyString))
                            continue;

                        // Counts properties that passed the filters, whether or not the model then
                        // holds them.
                        propertyCount++;
                        CObjectInstance prop = panelDetails[propertyString];
                        if (prop != null)
                        {
                            if (prop.IsSimple)
                            {
                                // The text is converted to a typed value using the node's type
                                // name, and a mismatch throws IncorrectDataTypeException, handled
                                // below. An empty or missing UploadedValue leaves the existing
                                // uploaded value as it was.
                                prop.SavedValue = CSimpleDataType.Parse(savedValue, typeString);
                                if (!string.IsNullOrEmpty(uploadValue))
                                {
                                    prop.UploadedValue = CSimpleDataType.Parse(uploadValue, typeString);
                                }
                            }
                            else
                            {
                                // Only simple properties can take a value; any other kind is
                                // logged and left unchanged.
                                string err = "Cannot set value of non-simple object: " + propertyString;
                                Trace.WriteLine(err);
                                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", new Exception(err), EDUIWorkflowInterfaces.ErrorStatus.EResult_Failed, EDUIWorkflowInterfaces.ErrorSkip.SkipCommon);
                            }
                        }
                        else
                        {
                            // An ID the panel model lacks is traced and skipped without an error
                            // entry.
                            Trace.WriteLine(string.Format("Cannot find '{0}'", propertyString));
                        }
                    }
                    catch (IncorrectDataTypeException ex)
                    {
                        // The first two type errors each show a message box, and later ones only
                        // go to the event log. With five failures, two boxes appear, three entries
                        // are logged, and the summary below reports 5.
                        incorrectDataTypeCount++;
                        if (incorrectDataTypeCount <= 2)
                        {
                            Trace.WriteLine(ex.ToString());
                            m_ErrorClassObject.DisplayMessageOnly(ex, EDUIWorkflowInterfaces.ErrorStatus.EResult_Failed,
                                EDUIWorkflowInterfaces.ErrorSkip.Skip, EDUIWorkflowInterfaces.DisplayButtons.EDButtonsOK,
                                EDUIWorkflowInterfaces.MessageBoxType.EMsgBox_Critical, EDUIWorkflowInterfaces.DefaultButton.EDButtonDefaultTwo,
                                EDUIWorkflowInterfaces.MessageAlignment.EMessageAlign_Default);
                        }
                        else
                        {
                            m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex, EDUIWorkflowInterfaces.ErrorStatus.EResult_Failed, EDUIWorkflowInterfaces.ErrorSkip.SkipCommon);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other failure is logged as a warning, and the loop moves on to the
                        // next node.
                        m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, EDUIWorkflowInterfaces.ErrorStatus.EResult_Failed,
                                EDUIWorkflowInterfaces.ErrorSkip.Skip, EDUIWorkflowInterfaces.DisplayButtons.EDButtonsOK,
                                EDUIWorkflowInterfaces.MessageBoxType.EMsgBox_Warning, EDUIWorkflowInterfaces.DefaultButton.EDButtonDefaultTwo,
                                EDUIWorkflowInterfaces.MessageAlignment.EMessageAlign_Default);
                    }
                }
                // One summary box follows the per-error handling once more than two type errors
                // occurred.
                if (incorrectDataTypeCount > 2)
                {
                    Trace.WriteLine(string.Format("An incorrect datatype error occured  {0}  times while loading this panel. \n\nSee the event log for details.", incorrectDataTypeCount));
                    m_ErrorClassObject.DisplayMessageOnly(string.Format("An incorrect datatype error occured  {0}  times while loading this panel. \n\nSee the event log for details.", incorrectDataTypeCount),
                        EDUIWorkflowInterfaces.DisplayButtons.EDButtonsOK, EDUIWorkflowInterfaces.MessageBoxType.EMsgBox_Critical,
                        EDUIWorkflowInterfaces.DefaultButton.EDButtonDefaultTwo);
                }
            }
            // Elapsed time is measured with DateTime.Now and traced together with the property
            // count.
            TimeSpan elapsedTime = DateTime.Now.Subtract(startTime);
            Trace.WriteLine(string.Format("*** ParseRetrivedDataProperties() property count: {0} - elapsed time: {1} sec", propertyCount, elapsedTime.TotalSeconds));
        }



        /// <summary>
        /// DataTable entry point that skips tables before startIndex. Every table gets the critical
        /// pass before any table gets the full pass, so critical values from all tables land first.
        /// A startIndex at or past tables.Count does nothing.
        /// </summary>
        private void ParseRetrievedProperties(DataTableCollection tables, int startIndex, PanelDefinition.IPanelInstance panelDetails)
        {
            for (int i = startIndex; i <= (tables.Count - 1); i++)
            {
                ParseRetrievedCriticalDataProperties(tables[i], panelDetails);
            }
            for (int i = startIndex; i <= (tables.Count - 1); i++)
            {
                ParseRetrievedDataProperties(tables[i], panelDetails);
            }
        }
       
        
        
        /// <summary>
        /// Sets saved values for critical properties only, looking each one up by ID in the table.
        /// It always returns 0, because the count is never advanced.
        /// </summary>
        private int ParseRetrievedCriticalDataProperties(DataTable propertyData, PanelDefinition.IPanelInstance panelDetails)
        {
            //Read Critical properties first
            int count = 0;
            count = 0;
            try
            {
                // Without a critical set there is nothing to look up.
                if (panelDetails == null || panelDetails.CriticalObjects == null)
                    return count;
                
                string propertyString = null;
                object savedValue = null;

                foreach (IObjectInstance Critical in panelDetails.CriticalObjects)	//call it critical properties
                {
                    // Builds a DataTable.Select filter on the second column. Single quotes are
                    // doubled to fit the expression syntax, so an ID a'b becomes the literal
                    // 'a''b'.
                    DataRow[] rows = propertyData.Select(propertyData.Columns[1].ColumnName + " = '" + Convert.ToString(Critical.FullObjectID).Replace("'", "''") + "'");
                    // Only an exact single match is used; no row or several rows leave the
                    // property as it is.
                    if (rows.Length == 1)
                    {
                        DataRow row = rows[0];
                        // The first column is converted and the result discarded; a value that is
                        // not an integer throws and ends the whole loop through the catch below.
                        Convert.ToInt32(row[0]);
                        propertyString = Convert.ToString(row[1].ToString());
                        // Columns are positional: 0 is the row ID, 1 the property string, 2 the
                        // saved value. A DBNull saved value is assigned as it comes, unlike in the
                        // full pass.
                        savedValue = row[2];

                        if (panelDetails.Contains(propertyString))
                        {
                            panelDetails[propertyString].SavedValue = savedValue;
                        }
                    }
                }
            }
            catch (Exception innerErr)
            {
                // One exception stops all remaining critical properties; it is logged with
                // OK/Cancel buttons and not rethrown.
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", innerErr.TargetSite.Name, innerErr, EDUIWorkflowInterfaces.ErrorStatus.EResult_Failed,
                                EDUIWorkflowInterfaces.ErrorSkip.Skip, EDUIWorkflowInterfaces.DisplayButtons.EDButtonsOKCancel,
                                EDUIWorkflowInterfaces.MessageBoxType.EMsgBox_Warning, EDUIWorkflowInterfaces.DefaultButton.EDButtonDefaultTwo,
                                EDUIWorkflowInterfaces.MessageAlignment.EMessageAlign_Default);
            }
            return 0;
        }

        /// <summary>
        /// Sets the saved value for each row whose property string exists in the panel. It returns
        /// the number of rows visited, including skipped or failed ones, and returns 0 when an
        /// error occurs outside the per-row handler.
        /// </summary>
        private int ParseRetrievedDataProperties(DataTable propertyData, PanelDefinition.IPanelInstance panelDetails)
        {
            int count = 0;
            count = 0;
            try
            {
                if (panelDetails == null)
                    return count;
                
                string propertyString = null;
                object savedValue = null;

                foreach (DataRow row in propertyData.Rows)
                {
                    // This conversion sits outside the per-row try, so a bad first column aborts
                    // the whole table and the method returns 0.
                    Convert.ToInt32(row[0]);
                    propertyString = Convert.ToString(row[1].ToString());
                    savedValue = row[2];

                    try
                    {
                        // A value so far only uploaded has no saved side (NULL); the property
                        // keeps its default.
                        if (panelDetails.Contains(propertyString) && !(savedValue is DBNull))
                        {
                            panelDetails[propertyString].SavedValue = savedValue;
                        }
                    }
                    catch (Exception innerErr)
                    {
                        m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", innerErr.TargetSite.Name, innerErr, EDUIWorkflowInterfaces.ErrorStatus.EResult_Failed,
                                EDUIWorkflowInterfaces.ErrorSkip.Skip, EDUIWorkflowInterfaces.DisplayButtons.EDButtonsOK,
                                EDUIWorkflowInterfaces.MessageBoxType.EMsgBox_Warning, EDUIWorkflowInterfaces.DefaultButton.EDButtonDefaultTwo,
                                EDUIWorkflowInterfaces.MessageAlignment.EMessageAlign_Default);
                    }

                    // Counted even when the property was missing, the value was DBNull or the
                    // assignment failed.
                    count++;
                }

                return count;
            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, EDUIWorkflowInterfaces.ErrorStatus.EResult_Failed,
                                EDUIWorkflowInterfaces.ErrorSkip.Skip, EDUIWorkflowInterfaces.DisplayButtons.EDButtonsOK,
                                EDUIWorkflowInterfaces.MessageBoxType.EMsgBox_Warning, EDUIWorkflowInterfaces.DefaultButton.EDButtonDefaultTwo,
                                EDUIWorkflowInterfaces.MessageAlignment.EMessageAlign_Default);
            }
            return 0;
        }

        /// <summary>
        /// Sets saved values on one sub-device from rows that belong to its own ID or to the
        /// default sub-module ID. The property must exist on the device, and the row's base object
        /// ID in column 4 must equal the device's BaseObjectID; otherwise the row is traced as
        /// invalid.
        /// </summary>
        private int ParseRetrievedSubModProperties(DataTable propertyData, PanelDefinition.IDeviceInstance DeviceDetails, Int32 subModuleID, Int32 defaultSubModuleID)
        {
            int count = 0;
            count = 0;
            try
            {
                if (DeviceDetails == null)
                    return count;
                int parentRowID = 0;
                string propertyString = null;
                object savedValue = null;
                int objBaseObjectID = 0;

                foreach (DataRow row in propertyData.Rows)
                {
                    // All four columns are read before the per-row try, so a conversion failure on
                    // column 0 or 4 ends the loop through the outer catch and returns 0.
                    parentRowID = Convert.ToInt32(row[0]);
                    propertyString = Convert.ToString(row[1].ToString());
                    savedValue = row[2];
                    objBaseObjectID = Convert.ToInt32(row[4]);

                    try
                    {
                        // Rows are applied in table order, so when both the default and the
                        // specific sub-module hold the same property, whichever row comes later
                        // wins.
                        if (parentRowID == subModuleID || parentRowID == defaultSubModuleID)
                        {
                            if ((DeviceDetails.Contains(propertyString)) && DeviceDetails.BaseObjectID == objBaseObjectID)
                            {
                                // DBNull values are not filtered here and are assigned as they
                                // come.
                                DeviceDetails[propertyString].SavedValue = savedValue;
                            }
                            else
                            {
                                Trace.WriteLine(":-( Invalid property string ID :" + propertyString);

                            }
                        }
                    }
                    catch (Exception innerErr)
                    {
                        m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", innerErr.TargetSite.Name, innerErr, EDUIWorkflowInterfaces.ErrorStatus.EResult_Failed,
                                EDUIWorkflowInterfaces.ErrorSkip.Skip, EDUIWorkflowInterfaces.DisplayButtons.EDButtonsOKCancel,
                                EDUIWorkflowInterfaces.MessageBoxType.EMsgBox_Warning, EDUIWorkflowInterfaces.DefaultButton.EDButtonDefaultTwo,
                                EDUIWorkflowInterfaces.MessageAlignment.EMessageAlign_Default);
                    }

                    // Every row is counted, including rows that belong to other sub-modules.
                    count++;
                }

                return count;
            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, EDUIWorkflowInterfaces.ErrorStatus.EResult_Failed,
                                EDUIWorkflowInterfaces.ErrorSkip.Skip, EDUIWorkflowInterfaces.DisplayButtons.EDButtonsOKCancel,
                                EDUIWorkflowInterfaces.MessageBoxType.EMsgBox_Warning, EDUIWorkflowInterfaces.DefaultButton.EDButtonDefaultTwo,
                                EDUIWorkflowInterfaces.MessageAlignment.EMessageAlign_Default);
            }
            return 0;
        }






        /// <summary>
        /// Turns each table row whose property exists in the panel into a CPanelDifference and adds
        /// it to the caller's collection, whether or not the saved and uploaded values differ. It
        /// returns the collection's total count, which includes any entries the caller added
        /// before.
        /// </summary>
        private int ParsePanelDifferences(DataTable propertyData, EDUIWorkflowInterfaces.IPanelDifferences panelDifferences, PanelDefinition.IPanelInstance panelDetails)
        {
            CPanelDifference panelDifference = null;
            try
            {
                if (panelDetails == null)
                    return 0;
                
                string propertyString = null;
                object savedValue = null;
                object uploadValue = null;
                bool criticalProperty = false;

                foreach (DataRow row in propertyData.Rows)
                {
                    Convert.ToInt32(row[0]);
                    propertyString = Convert.ToString(row[1].ToString());
                    savedValue = row[2];
                    // Column 3 holds the uploaded value, next to the saved value in column 2.
                    uploadValue = row[3];
                    
                    if (panelDetails.Contains(propertyString))
                    {
                        IObjectInstance prop = null;
                        prop = panelDetails[propertyString];
                        // Critical when CriticalObjects exists and lists the ID; a null set makes
                        // every entry non-critical.
                        criticalProperty = panelDetails.CriticalObjects != null && panelDetails.CriticalObjects.Contains(propertyString);
                        panelDifference = new CPanelDifference();
                        panelDifference = new CPanelDifference();
                        panelDifference.ID = propertyString;
                        panelDifference.SavedValue = savedValue;
                        panelDifference.UploadValue = uploadValue;
                        // Time-only date restrictions compare time of day alone. A saved 08:30 on
                        // one date and an uploaded 08:30 on another have equal TimeOfDay, so
                        // SavedValue is replaced by the uploaded value and the two show as equal.
                        if (prop.Restrictions != null && prop.Restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.DateTime)
                        {
                            if (((IDateTimeRestriction)prop.Restrictions.Restriction).members.ToString() == "time")
                            {
                                // Convert.ToDateTime throws on DBNull, which ends the loop through
                                // the catch; entries already added stay in the collection, and 0
                                // is returned.
                                if (Convert.ToDateTime(savedValue).TimeOfDay == Convert.ToDateTime(uploadValue).TimeOfDay)//ignore time zone
                                {
                                    panelDifference.SavedValue = panelDifference.UploadValue;
                                }
                            }
                        }
                        panelDifference.Name = prop.FullName;
                        panelDifference.ParentName = prop.Parent.FullName;
                        // New entries start unmarked.
                        panelDifference.Marked = false;
                        panelDifference.IsCritical = criticalProperty;
                        panelDifferences.Add(panelDifference);
                    }
                }

                return panelDifferences.Count;
            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, EDUIWorkflowInterfaces.ErrorStatus.EResult_Failed,
                                EDUIWorkflowInterfaces.ErrorSkip.Skip, EDUIWorkflowInterfaces.DisplayButtons.EDButtonsOKCancel,
                                EDUIWorkflowInterfaces.MessageBoxType.EMsgBox_Warning, EDUIWorkflowInterfaces.DefaultButton.EDButtonDefaultTwo,
                                EDUIWorkflowInterfaces.MessageAlignment.EMessageAlign_Default);
            }
            return 0;
        }


        /// <summary>
        /// Builds differences from the second panel definition's object model instead of a table.
        /// Only simple descendants with a non-null uploaded value are considered, and an entry is
        /// added only when the saved and uploaded values differ as strings. It returns the
        /// collection's total count, or 0 after an error.
        /// </summary>
        private int ParsePanelDifferences2(EDUIWorkflowInterfaces.IPanelDifferences panelDifferences, CDeviceInstance panelDetails2)
        {
            try
            {
                if (panelDetails2 == null)
                    return 0;
                
                CPanelDifference panelDifference;

                bool criticalProperty = false;

                foreach (var prop in panelDetails2.SimpleDescendents )
                {
                    if (prop.UploadedValue != null)
                    {
                        criticalProperty = panelDetails2.CriticalObjects.Contains(prop.FullObjectID);
                        panelDifference = new CPanelDifference();
                        panelDifference.ID = prop.FullObjectID;
                        panelDifference.SavedValue = prop.SavedValue;
                        panelDifference.UploadValue = prop.UploadedValue;
                        // The same time-of-day rule as in ParsePanelDifferences makes equal times
                        // compare as equal.
                        if (prop.Restriction != null && prop.Restriction.Type == PanelDefinition2.RESTRICTION_TYPE.DateTime)
                        {
                            if (((CRestrictionDateTime)prop.Restriction).members.ToString() == "time")
                            {
                                if (Convert.ToDateTime(prop.SavedValue).TimeOfDay == Convert.ToDateTime(prop.UploadedValue).TimeOfDay)//ignore time zone
                                {
                                    panelDifference.SavedValue = panelDifference.UploadValue;
                                }
                            }
                        }
                        // For Boolean restrictions a null saved value becomes an empty string, so
                        // the entry shows an empty string rather than null; the comparison below
                        // already turns null into an empty string.
                        if (prop.Restriction != null && prop.Restriction.Type == PanelDefinition2.RESTRICTION_TYPE.Boolean)
                        {
                            panelDifference.SavedValue = panelDifference.SavedValue == null ? "" : panelDifference.SavedValue;
                        }
                        panelDifference.Name = prop.FullName;
                        panelDifference.ParentName = prop.Parent.FullName;
                        panelDifference.Marked = false;

                        panelDifference.IsCritical = criticalProperty;

                        // Both sides are compared as strings. A saved null against an uploaded
                        // False is a difference, while a value equal to the upload after the
                        // time-of-day replacement is not added.
                        if (Convert.ToString(panelDifference.SavedValue) != panelDifference.UploadValue.ToString())
                            panelDifferences.Add(panelDifference);
                    }
                }

                return panelDifferences.Count;
            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, EDUIWorkflowInterfaces.ErrorStatus.EResult_Failed,
                                EDUIWorkflowInterfaces.ErrorSkip.Skip, EDUIWorkflowInterfaces.DisplayButtons.EDButtonsOKCancel,
                                EDUIWorkflowInterfaces.MessageBoxType.EMsgBox_Warning, EDUIWorkflowInterfaces.DefaultButton.EDButtonDefaultTwo,
                                EDUIWorkflowInterfaces.MessageAlignment.EMessageAlign_Default);
            }
            return 0;
        }




        /// <summary>
        /// Checks every table row against every sub-device, so S sub-devices and R rows cost S
        /// times R lookups, and a property found on two sub-devices yields two entries. Entries are
        /// flagged IsSubModProp and carry a module type ID taken from the property's full object
        /// ID. Nothing is caught here, so exceptions reach the caller, and the result is always 1.
        /// </summary>
        public int ParseSubModuleDifferences(DataTable propertyData, EDUIWorkflowInterfaces.IPanelDifferences panelDifferences, PanelDefinition.IPanelInstance panelDetails)
        {
            CPanelDifference panelDifference = null;
            string propertyString = null;
            object savedValue = null;
            object uploadValue = null;

            PanelDefinition.IDeviceInstance subMod = null;
            PanelDefinition.IObjectInstance prop = null;
            foreach (object subModInfo in panelDetails.SubDevices)
            {
                // Each item must be an IDeviceInstance, and any other type throws
                // InvalidCastException; a null entry is skipped.
                subMod = (IDeviceInstance)subModInfo;
                if (subMod != null)
                {
                    foreach (DataRow row in propertyData.Rows)
                    {
                        Convert.ToInt32(row[0]);
                        propertyString = Convert.ToString(row[1].ToString());
                        savedValue = row[2];
                        uploadValue = row[3];

                        if (subMod.Contains(propertyString))
                        {
                            prop = subMod[propertyString];
                            panelDifference = new CPanelDifference();
                            panelDifference.ID = propertyString;
                            panelDifference.SavedValue = savedValue;
                            panelDifference.UploadValue = uploadValue;
                            panelDifference.IsSubModProp = true;
                            // The same time-of-day rule as in ParsePanelDifferences applies to
                            // sub-module properties.
                            if (prop.Restrictions != null && prop.Restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.DateTime)
                            {
                                PanelDefinition.DATETIME_MEMBERS dtMember = ((IDateTimeRestriction)prop.Restrictions.Restriction).members;
                                if (dtMember.ToString() == "time")
                                {
                                    if (Convert.ToDateTime(savedValue).TimeOfDay == Convert.ToDateTime(uploadValue).TimeOfDay)//ignore time zone
                                    {
                                        panelDifference.SavedValue = panelDifference.UploadValue;
                                    }
                                }
                            }

                            panelDifference.Name = prop.FullName;
                            panelDifference.ParentName = prop.Parent.FullName;
                            panelDifference.Marked = false;

                            panelDifference.ModuleTypeID = StringHelper.ReturnModuleTypeID(prop.FullObjectID); 

                            panelDifferences.Add(panelDifference);
                        }
                    }
                }
            }
            return 1;
        }

        
        
        
        /// <summary>
        /// Returns the raw compressed PanelDetails blob. It returns an empty array, never null,
        /// when there is no data set, table, row or value. The DBConnect parameter shadows the
        /// class member of the same name, so the caller's connection is the one used.
        /// </summary>
        public Byte[] ReturnBlob(string DBConnect, Int32 panelID)
        {
            DataSet panelRow = null;
            panelRow = ServerE3TransServer.GetPanelWithBlob(DBConnect, panelID);
            Byte[] buffer = new byte[0];

            if (panelRow != null && panelRow.Tables.Count > 0 && panelRow.Tables[0].Rows.Count > 0 && !panelRow.Tables[0].Rows[0].IsNull("PanelDetails"))
            {
                buffer = (Byte[])panelRow.Tables[0].Rows[0]["PanelDetails"];
            }
            return buffer;
        }


        /// <summary>
        /// Same shape as ReturnBlob, reading the JobDetails column of the row GetJobWithBlob
        /// returns for the given ID; an empty array stands for no data.
        /// </summary>
        public Byte[] ReturnJobDetailsBlob(string DBConnect, Int32 panelID)
        {
            DataSet jobRow = null;
            jobRow = ServerE3TransServer.GetJobWithBlob(DBConnect, panelID);
            Byte[] buffer = new byte[0];
            if (jobRow != null && jobRow.Tables.Count > 0 && jobRow.Tables[0].Rows.Count > 0 && !jobRow.Tables[0].Rows[0].IsNull("JobDetails"))
            {
                buffer = (Byte[])jobRow.Tables[0].Rows[0]["JobDetails"];
            }
            return buffer;
        }



        /// <summary>
        /// Adds job details parsed from a JobDetails XML document to job.Details. Any exception on
        /// a node sets job.Details to null and returns, discarding details already present, and the
        /// timing trace is skipped on that path.
        /// </summary>
        private void ParseJobDataProperties(XmlDocument doc, ref EDUIWorkflowInterfaces.IJob job)
        {
            DateTime startTime = DateTime.Now;
            int propertyCount = 0;

            if (doc.DocumentElement != null && doc.DocumentElement.Name == "JobDetails")
            {
                for (int i = 0; i < doc.SelectNodes("/JobDetails/Details/Detail").Count; i++)
                {
                    XmlNode xmlNode = doc.SelectNodes("/JobDetails/Details/Detail")[i];
                    try
                    {
                        CJobDetail detail = new CJobDetail();
                        // An empty or non-numeric JobID, or an IsSubModule value other than True
                        // or False in any letter case, throws here and nulls job.Details.
                        detail.JobID = Convert.ToInt32(xmlNode.GetAttribute("JobID"));
                        detail.PropertyID = Convert.ToString(xmlNode.GetAttribute("PropertyID"));
                        detail.IsSubModule = Convert.ToBoolean(xmlNode.GetAttribute("IsSubModule"));

                        // Action codes: 1 maps to GET and 2 to SET; 6 to 9 and 11 drop the detail;
                        // any other code, 3 for example, falls back to GET.
                        switch (xmlNode.GetAttribute("PropertyAction").ToString())
                        {
                            case "1":
                                detail.PropertyAction = EDUIWorkflowInterfaces.PROPERTYACTION.GET;
                                break;
                            case "2":
                                detail.PropertyAction = EDUIWorkflowInterfaces.PROPERTYACTION.SET;
                                break;
                            //ignore if the job detail is add or removal of sub device
                            case "6":
                            case "7":
                            case "8":
                            case "9":
                            case "11":
                                detail = null;
                                break;
                            default:
                                detail.PropertyAction = EDUIWorkflowInterfaces.PROPERTYACTION.GET;
                                break;
                        }
                        // A property the job's detail rows already gave is not added again.
                        if (detail != null && !job.Details.Contains(detail.PropertyID))
                        {
                            // SubModDescendentID is read only for details that are kept.
                            detail.SubModDescendentID = Convert.ToString(xmlNode.GetAttribute("SubModDescendentID"));
                            job.Details.Add(detail);
                        }
                        // Counts every Detail node, including dropped and duplicate ones.
                        propertyCount++;
                    }
                    catch (Exception innerEx)
                    {
                        System.Diagnostics.Trace.WriteLine("Error in ParseJobDataProperties: " + innerEx.Message);
                        job.Details = null;
                        return;
                    }
                }
            }
            TimeSpan elapsedTime = DateTime.Now.Subtract(startTime);
            Trace.WriteLine(string.Format("*** ParseJobDataProperties() property count: {0} - elapsed time: {1} sec", propertyCount, elapsedTime.TotalSeconds));
        }





    }
}
