/*
 * Converts one panel model's job properties between their database form and their panel form,
 * overriding the steps of Concord3JobParser. ConvertDatabaseValuesToProperties is the load pass.
 * It runs the base, partition, event, sensor, bus device, on-board output, snap card and user code
 * steps, and each step edits, adds or removes entries in the shared JobProperties collection. Keys
 * in that collection are built as PanelType.ID, a dot, then a dotted path, with slot indexes
 * written as "(i)". ConvertPropertiesToDatabaseValues is the save pass: it runs the mirror steps,
 * undoes the scalings, folds helper properties back into their sources and deletes the entries the
 * load pass added. The nested ConcordExpEvent decodes event description strings, and
 * m_ConcordExpEvents carries those event objects from the load pass to the save pass, so the save
 * pass indexes a list that only the load pass fills.
 */
#region Using directives

using System.Collections.Generic;
using System;
using CommonTools.Collections.Interfaces;
using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Panels.Session;
using Microsoft.Win32;
using CommonObjects;


#endregion

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// Besides the state kept by the base class, holds the decoded event objects in
    /// m_ConcordExpEvents between the load pass and the save pass.
    /// </summary>
    class ConcordExpJobParser : Concord3JobParser
    {
        #region Constants

        /// <summary>
        /// The number of bus device slots converted in each direction; UpdateBRARANIXInstallerCode
        /// also uses this value as the length its installer code is padded or cut to.
        /// </summary>
        protected const int CONCORDEXP_BUSDEVICECOUNT = 4;

        protected const string CONCORDEX_PANELACCOUNT = "20039.20040";
        protected const string CONCORDEX_INSTALLERCODE = "20200.20036";
        /// <summary>
        /// This key is not a database field: the load pass creates it from the length of the panel
        /// account string, and the save pass reads it to trim the account and then removes it.
        /// </summary>
        protected const string CONCORDEX_PANELDIGITCOUNT = "20039.PanelAccountDigitCount";

        /// <summary>
        /// The number of user slots, 0 to 15, scanned for user code properties in both passes.
        /// </summary>
        protected const int CONST_CONCORDEXP_USERCODE_COUNT = 16;

        protected const string DBID_CONCORDEXP_USERCODE = "20209";
        protected const string DBID_CONCORDEXP_USERCODENUMBER = "20250";

        /// <summary>
        /// The load pass adds a property under this name for each user whose code property is a
        /// PUT; the save pass deletes all of them again.
        /// </summary>
        protected const string DBID_CONCORDEXP_USERACCESSCODE_PARTITION = "UserAccessCodesPartitions";
        protected const string DBID_CONCORDEXP_PARTITIONNUMBER = "Partition";

        #endregion

        /// <summary>
        /// One entry is appended per event slot that carries a description, and earlier slots
        /// without one are filled with null. The save path later
        /// looks entries up by event number, so the list position has to line up with the slot
        /// index.
        /// </summary>
        protected List<ConcordExpEvent> m_ConcordExpEvents = new List<ConcordExpEvent>();

        #region Constructors

        public ConcordExpJobParser()
            : base()
        {

        }

        #endregion
        #region Protected Properties

        protected List<ConcordExpEvent> ConcordExpEvents
        {
            get { return m_ConcordExpEvents; }
        }

        #endregion

        #region Overriden methods to convert job data to properites

        /// <summary>
        /// Order matters here: the OEM removal runs before the partition step, so when the account
        /// property is deleted no digit-count helper is created for it, and the installer code
        /// update runs last so it sees the account as the partition step left it.
        /// </summary>
        public override void ConvertDatabaseValuesToProperties(JobData safeArray)
        {
            // Runs before every model-specific step below, all of which look up and change entries
            // in JobProperties.
            ConvertDatabaseValuesToBaseProperties(safeArray);

            // When no OEM code was used, the account and digit-count entries plus whatever the
            // base class protects are removed before any conversion touches them.
            if (((OEMRESULT)JobSettings[JOBSETTING_ID.OEMCODE_USED].Value) == OEMRESULT.NO)
            {
                DeleteOEMCodeProtectedItems();
            }
            ConvertBaseDatabaseValuesToPropertyValues();
            ConvertPartitionDataBaseValuesToBaseProperties();
            ConvertEventDatabaseValuesToBaseProperties();
            ConvertSensorDatabaseValuesToBaseProperties();
            ConvertBusDevicesDatabaseValuesToBaseProperties();
            ConvertOnBoardOutputDatabaseValuesToBaseProperties();
            ConvertSnapCardDatabaseValuesToBaseProperties();
            ConvertUserCodesDataBaseValuesToBaseProperties();
            // Adds the dial tone patch property after the regular conversions; the save pass
            // removes it again by key.
            AddConcordExpressDialToneFix();

            if (BRARANIXInstallerCodeUpdate == true)
            {
                // Only runs when the base class flag BRARANIXInstallerCodeUpdate is set.
                UpdateBRARANIXInstallerCode();
            }

            if (JobProperties != null)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("After ConvertDatabaseValuesToProperties: prop count to panel: {0}", JobProperties.Count));
            }
        }

        /// <summary>
        /// The save pass. Its steps mirror the load pass and undo its scalings, and properties the
        /// load pass invented, such as the zone-open triggers, digit count, user partitions, event
        /// Time and dial tone patches, are folded back or removed before
        /// ConvertBasePropertiesToDatabaseValues builds the result.
        /// </summary>
        public override JobData ConvertPropertiesToDatabaseValues()
        {
            // The cached property field is cleared before any step below reads JobProperties.
            m_JobProperties = null;
            ConvertBasePropertyValuesToDatabaseValues();
            ConvertPartitionBasePropertiesToDataBaseValues();
            ConvertBusDevicesBasePropertiesToDatabaseValues();
            ConvertOnBoardOutputBasePropertiesToDatabaseValues();
            ConvertSnapCardBasePropertiesToDatabaseValues();
            ConvertSensorBasePropertiesToDatabaseValues();
            ConvertEventBasePropertiesToDatabaseValues();
            // Drops the per-user partition entries the load pass added, so they are not part of
            // the returned database values.
            ConvertUserCodePartitionPropertyValuesToDatabaseValues();

            // Both patch keys are checked because the load pass adds at most one of them, chosen
            // by panel revision.
            if ((JobProperties != null) && (JobProperties.Contains(PanelType.ID + "." + "ConcordExpress_DialoutPatch_1_4")))
            {
                JobProperties.Remove(PanelType.ID + "." + "ConcordExpress_DialoutPatch_1_4");
            }
            if ((JobProperties != null) && (JobProperties.Contains(PanelType.ID + "." + "ConcordExpress_DialoutPatch_1_7")))
            {
                JobProperties.Remove(PanelType.ID + "." + "ConcordExpress_DialoutPatch_1_7");
            }

            // The JobData returned comes from the base conversion of the properties as they are
            // after all the steps above.
            return ConvertBasePropertiesToDatabaseValues();
        }
        #endregion

        #region Virtual functions to update BRARANIX Install code
        /// <summary>
        /// Works only when IsCallin is true. It derives an installer code from the panel account,
        /// or from the HARDWARE_ID setting when no usable account property exists, and stores it as
        /// a PUT unless an installer code PUT is already present.
        /// </summary>
        public void UpdateBRARANIXInstallerCode()
        {
            if (IsCallin == true)
            {
                JobProperty tProperty = null;
                IJobProperty iMaster;
                // The target code length is taken from CONCORDEXP_BUSDEVICECOUNT, so the code is
                // always made exactly 4 characters long.
                int iPanelAccountDigitCount = CONCORDEXP_BUSDEVICECOUNT;
                string panelAccount = "";
                string strProperty = "";
                object value = null;

                strProperty = PanelType.ID + "." + CONCORDEX_PANELACCOUNT;

                // The account property is used only when it is a PUT carrying a non-null value;
                // otherwise panelAccount stays empty and the hardware id is used.
                if (JobProperties.Contains(strProperty))
                {
                    iMaster = JobProperties[strProperty];
                    if ((iMaster.Action == PROPERTYACTION.PROPERTYACTION_PUT)
                        && (iMaster.Value != null))
                    {
                        panelAccount = iMaster.ToString();
                    }
                }
                // Use the value in the job if none are found in the JetStor object.
                if (panelAccount == "")
                {
                    panelAccount = JobSettings[JOBSETTING_ID.HARDWARE_ID].Value.ToString();
                }

                // Shorter values are left-padded with zeros and longer ones keep their first four
                // characters: "12" becomes "0012" and "123456" becomes "1234".
                if (panelAccount.Length < iPanelAccountDigitCount)
                {
                    int iLengthDiff = iPanelAccountDigitCount - panelAccount.Length;
                    if (iLengthDiff > 0)
                    {
                        for (int i = 0; i < iLengthDiff; i++)
                        {
                            panelAccount = "0" + panelAccount;
                        }
                    }
                }
                else if (panelAccount.Length > iPanelAccountDigitCount)
                {
                    panelAccount = panelAccount.Substring(0, iPanelAccountDigitCount);
                }

                // Convert any letter to numbers.
                panelAccount = panelAccount.Replace("A", "0");
                // Only upper-case A to F are mapped, each to a digit from 0 to 5, so "00B3"
                // becomes "0013"; lower-case letters and any other characters pass through
                // unchanged.
                panelAccount = panelAccount.Replace("B", "1");
                panelAccount = panelAccount.Replace("C", "2");
                panelAccount = panelAccount.Replace("D", "3");
                panelAccount = panelAccount.Replace("E", "4");
                panelAccount = panelAccount.Replace("F", "5");

                strProperty = PanelType.ID + "." + CONCORDEX_INSTALLERCODE;

                if (JobProperties.Contains(strProperty))
                {
                    iMaster = JobProperties[strProperty];
                    // An installer code that is already a PUT is left alone, so a value set
                    // explicitly in the job wins over the derived one.
                    if (iMaster.Action != PROPERTYACTION.PROPERTYACTION_PUT)
                    {
                        iMaster.Value = panelAccount;
                        iMaster.Action = PROPERTYACTION.PROPERTYACTION_PUT;
                    }
                }
                else
                {
                    // When the job has no installer code property at all, a new PUT property is
                    // created with the derived value.
                    value = panelAccount;
                    tProperty = new JobProperty(strProperty, value,
                                        PROPERTYACTION.PROPERTYACTION_PUT);
                    JobProperties.Add(tProperty);
                }
            }
        }

        /// <summary>
        /// Adds a single PUT property that carries a hex patch string, but only when the registry
        /// switch is on and the panel revision matches one of the supported pairs; in every other
        /// case JobProperties is left untouched.
        /// </summary>
        private void AddConcordExpressDialToneFix()
        {
            string strPatchPartOne = "";
            string strPatchPartTwo = "";
            string strPatch = "";
            string strSuffix = "";

            if (JobProperties == null)
                return;

            // Construct the dial tone fix patch - hex may be declared in 2 bytes sets
            // To spare the user, spaces are allowed.  We need to strip them out
            RegistryKey rKey = Registry64Bit.LocalMachine.OpenSubKey("SOFTWARE\\BRIVIREN Enterprise\\E4CommServer");

            // The patch is sent only when the local machine registry value SendConcExpDialToneFix
            // reads as 1; a missing key or any other value skips it.
            if (rKey != null && Convert.ToInt32(rKey.GetValue("SendConcExpDialToneFix", 0)) == 1)
            {

                // patch for 1.4 rev1 panels
                strPatchPartOne += "3C 7C 0F 01 4F 6A 7C 0F";
                strPatchPartOne += "00 00 00 72 CF BF 0F 7F";
                strPatchPartOne += "14 72 CF C0 0F 80 14 C7";
                strPatchPartOne += "15 9E 0F FC 4A 7C 0F 72";
                strPatchPartOne += "C0 C1 0F B7 9E 0F FC 6F";
                strPatchPartOne += "7C 0F 0F 1A A8 0D 19 92";
                strPatchPartOne += "11 24 BE 0E 16 8E 0F 1A";
                strPatchPartOne += "98 0D 19 84 0C 11 6E 17";
                strPatchPartOne += "24 D3 1A 2D EE 13 1B 9E";
                strPatchPartOne += "0E 12 74 0E 16 74 17 28";
                strPatchPartOne += "BF 11 28 BF 18 33 F4 0C";
                strPatchPartOne += "17 6E";

                // patch for 1.7 rev1 panels
                strPatchPartTwo += "87 7F 0F 01 4F B5 7F 0F";
                strPatchPartTwo += "00 00 00 72 CF BF 0F 80";
                strPatchPartTwo += "14 72 CF C0 0F 81 14 C7";
                strPatchPartTwo += "15 9E 0F FC 95 7F 0F 72";
                strPatchPartTwo += "C0 C1 0F B7 9E 0F FC BA";
                strPatchPartTwo += "7F 0F 0F 1A A8 0D 19 92";
                strPatchPartTwo += "11 24 BE 0E 16 8E 0F 1A";
                strPatchPartTwo += "98 0D 19 84 0C 11 6E 17";
                strPatchPartTwo += "24 D3 1A 2D EE 13 1B 9E";
                strPatchPartTwo += "0E 12 74 0E 16 74 17 28";
                strPatchPartTwo += "BF 11 28 BF 18 33 F4 0C";
                strPatchPartTwo += "17 6E";

                IJobProperty iProp;
                // ToString(2) keeps major and minor only, so a revision parsed as 1.4.1 compares
                // as "1.4".
                string version = VersionTryParse(PanelType.Revision).ToString(2);

                // Revisions 1.4 and 1.5 get the first byte set under the _1_4 suffix and 1.7 gets
                // the second under _1_7; any other revision returns without adding anything.
                if (version == "1.4" || version == "1.5" )
                {
                    strSuffix = "_1_4";
                    strPatch = strPatchPartOne;
                }
                else if (version == "1.7" )
                {
                    strSuffix = "_1_7";
                    strPatch = strPatchPartTwo;
                }
                else
                    return;

                // The spaces between byte pairs are removed, so the stored value is one continuous
                // hex string.
                strPatch = strPatch.Replace(" ", "");

                //Put in special job proper for Concordex1.4/1.7 Patch Fix. //1.6 firmware does this differently

                iProp = new JobProperty(PanelType.ID + "." + "ConcordExpress_DialoutPatch" + strSuffix, strPatch, PROPERTYACTION.PROPERTYACTION_PUT);
                // The new key ends in the suffix chosen above, which matches one of the two keys
                // ConvertPropertiesToDatabaseValues removes.
                JobProperties.Add(iProp);
            }
        }

        #endregion

        #region User Code Protected functions

        /// <summary>
        /// Visits user slots 0 to 15 in order; each slot is handled on its own by
        /// ConvertUserCodesSpecificDBValuesToValues.
        /// </summary>
        protected override void ConvertUserCodesDataBaseValuesToBaseProperties()
        {
            for (int i = 0; i < CONST_CONCORDEXP_USERCODE_COUNT; i++)
            {
                ConvertUserCodesSpecificDBValuesToValues(i);
            }
        }

        /// <summary>
        /// For a user whose code-number property is a PUT, adds a partition property with the same
        /// action. It holds DBNull when the code is DBNull and 0 otherwise; users without that
        /// property, or with another action, get nothing.
        /// </summary>
        protected override void ConvertUserCodesSpecificDBValuesToValues(int user)
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;
            IJobProperty nProp = null;
            object value = null;

            // For user 3 the looked-up key is PanelType.ID + ".20209(3).20250".
            if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORDEXP_USERCODE + "(" + user.ToString() + ")" + "." + DBID_CONCORDEXP_USERCODENUMBER))
            {
                tProp = JobProperties[PanelType.ID + "." + DBID_CONCORDEXP_USERCODE + "(" + user.ToString() + ")" + "." + DBID_CONCORDEXP_USERCODENUMBER];
                if (tProp.Action == PROPERTYACTION.PROPERTYACTION_PUT)
                {
                    // A DBNull code keeps the partition DBNull as well, so an empty user slot does
                    // not gain a partition value.
                    if (tProp.Value is DBNull)
                    {
                        value = System.Convert.DBNull;
                    }
                    else
                    {
                        // Right now, we're downloading all partitions to the panel since panel security only makes use of Partition 1.
                        value = 0;
                    }
                    nProp = new JobProperty(PanelType.ID + "." + DBID_CONCORDEXP_USERACCESSCODE_PARTITION + "(" + user.ToString() + ")" + "." + DBID_CONCORDEXP_PARTITIONNUMBER,
                                            value,
                                            tProp.Action);
                    JobProperties.Add(nProp);
                }
            }
        }

        /// <summary>
        /// Removes the partition property of every user slot that has one, including ones not
        /// created by the load pass.
        /// </summary>
        protected void ConvertUserCodePartitionPropertyValuesToDatabaseValues()
        {
            //Don't send these to the E4Comm core as we do not want to change the database

            for (int i = 0; i < CONST_CONCORDEXP_USERCODE_COUNT; i++)
            {                
                if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORDEXP_USERACCESSCODE_PARTITION + "(" + i.ToString() + ")" + "." + DBID_CONCORDEXP_PARTITIONNUMBER))
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_CONCORDEXP_USERACCESSCODE_PARTITION + "(" + i.ToString() + ")" + "." + DBID_CONCORDEXP_PARTITIONNUMBER);
                }
            }
        }
        #endregion

        #region Panel Base functions

        /// <summary>
        /// UpdatePanelVersion must run before the value conversion, and 24 is passed as the sensor
        /// count for this model.
        /// </summary>
        protected override void ConvertBasePropertyValuesToDatabaseValues()
        {
            UpdatePanelVersion();
            ConvertBaseSpecificValuesToDBValues(24);
        }

        protected override void ConvertBaseDatabaseValuesToPropertyValues()
        {
            ConvertBaseSpecificDBValuesToPropertyValues();
        }

        //We need to show 3.2 updated as 1.1
        //Since we're forcing 24 sensors we can't have multisat show the revision as 3.2, we MUST have it say 1.1
        protected void UpdatePanelVersion()
        {
            // Only a revision whose numeric value equals 3.2 is affected; the HARDWARE_VERSION
            // slot of the settings raw array is then replaced with "1.1" and the array is stored
            // back.
            Version version = VersionTryParse(PanelType.Revision);
            if (VersionToDouble(version) == 3.2)
            {
                object[] sArray = m_jobSettings.RawData;
                sArray[(int)JOBSETTING_ID.HARDWARE_VERSION] = "1.1"; 
                m_jobSettings.RawData = sArray;
            }
        }

        /// <summary>
        /// Rescales property 20202.20090 for the database, then passes the factory code, system
        /// number and system level properties to ConvertSystemVersionDBValues, each only when
        /// present.
        /// </summary>
        protected override void ConvertBaseSpecificValuesToDBValues(int sensornum)
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;

            ////////////////////////////////////////
            // Convert Encryption Expire Days
            if (JobProperties.Contains(PanelType.ID + "." + "20202.20090"))
            {
                tProp = JobProperties[PanelType.ID + "." + "20202.20090"];
                // Only byte values are converted, using integer division: 6 becomes 6 * 10 / 60 =
                // 1, and 5 becomes 0.
                if (tProp.Value is byte)
                {
                    byte tValue = Convert.ToByte(tProp.Value);
                    tValue = Convert.ToByte((Convert.ToInt32(tValue) * 10 / 60));
                    tProp.Value = tValue;
                }
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_FACTORYCODE))
            {
                tProp = JobProperties[PanelType.ID + "." + DBID_CONCORD_FACTORYCODE];
                ConvertSystemVersionDBValues(tProp);
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_SYSTEMNUMBER))
            {
                tProp = JobProperties[PanelType.ID + "." + DBID_CONCORD_SYSTEMNUMBER];
                ConvertSystemVersionDBValues(tProp);
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_SYSTEMLEVEL))
            {
                tProp = JobProperties[PanelType.ID + "." + DBID_CONCORD_SYSTEMLEVEL];
                ConvertSystemVersionDBValues(tProp);
            }
        }

        /// <summary>
        /// The load-side inverse of the 20202.20090 scaling: 1 becomes 1 * 60 / 10 = 6, so values
        /// that are multiples of 6 survive a load and save round trip.
        /// </summary>
        protected override void ConvertBaseSpecificDBValuesToPropertyValues()
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;
            ////////////////////////////////////////
            // Convert Encryption Expire Days
            if (JobProperties.Contains(PanelType.ID + "." + "20202.20090"))
            {
                tProp = JobProperties[PanelType.ID + "." + "20202.20090"];
                if (tProp.Value is byte)
                {
                    byte tValue = Convert.ToByte(tProp.Value);
                    tValue = Convert.ToByte(Convert.ToInt16(tValue) * 60 / 10);
                    tProp.Value = tValue;
                }
            }

        }

        /// <summary>
        /// Removes the account and digit-count keys specific to this model, then lets the base
        /// class remove its own protected entries.
        /// </summary>
        protected override void DeleteOEMCodeProtectedItems()
        {
            if (JobProperties == null)
                return;

            if (JobProperties.Contains(PanelType.ID + "." + CONCORDEX_PANELACCOUNT))
            {
                JobProperties.Remove(PanelType.ID + "." + CONCORDEX_PANELACCOUNT);
            }

            if (JobProperties.Contains(PanelType.ID + "." + CONCORDEX_PANELDIGITCOUNT))
            {
                JobProperties.Remove(PanelType.ID + "." + CONCORDEX_PANELDIGITCOUNT);
            }

            base.DeleteOEMCodeProtectedItems();
        }
        #endregion

        #region Partition Protected Functions

        /// <summary>
        /// Timers are converted before security, and 24 is the sensor count used to bound property
        /// 20039.20045.
        /// </summary>
        protected override void ConvertPartitionBasePropertiesToDataBaseValues()
        {
            ConvertPartitionTimersPropertiesToDatabaseValues();
            ConvertPartitionSecurityPropertiesToDatabaseValues(24);
        }

        protected override void ConvertPartitionDataBaseValuesToBaseProperties()
        {
            ConvertPartitionTimersDatabaseValuesToProperties();
            ConvertPartitionSecurityDatabaseValuesToProperties();
        }

        /// <summary>
        /// Shifts 20039.20045 by one for the database and trims the panel account to the length
        /// held in the digit-count helper, then removes the helper.
        /// </summary>
        protected void ConvertPartitionSecurityPropertiesToDatabaseValues(int sensornum)
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;

            if (JobProperties.Contains(PanelType.ID + "." + "20039.20045"))
            {
                tProp = JobProperties[PanelType.ID + "." + "20039.20045"];
                if (tProp.Value is byte)
                {
                    byte tIn = Convert.ToByte(tProp.Value);
                    // Values from 0 to 23 become 1 to 24 and anything larger becomes 0. This
                    // reverses the load step, so a loaded 255 is saved as 0.
                    if (tIn <= Convert.ToByte(sensornum - 1))
                        tIn++;
                    else
                        tIn = 0;

                    tProp.Value = tIn;
                }
            }

            // The account is only adjusted when the digit-count helper exists as well; without the
            // helper, the account is left as it is.
            if (JobProperties.Contains(PanelType.ID + "." + CONCORDEX_PANELACCOUNT))
            {
                tProp = JobProperties[PanelType.ID + "." + CONCORDEX_PANELACCOUNT];

                if (JobProperties.Contains(PanelType.ID + "." + CONCORDEX_PANELDIGITCOUNT))
                {
                    IJobProperty tNProp = JobProperties[PanelType.ID + "." + CONCORDEX_PANELDIGITCOUNT];

                    byte bDigitCount = 0;

                    if (tNProp.Value is byte)
                    {
                        bDigitCount = Convert.ToByte(tNProp.Value);
                        // A digit count above 10 is treated as 0, which empties the account below.
                        if (bDigitCount > 10)
                        {
                            bDigitCount = 0;
                        }
                    }
                    else if (VariantTools.VariantIsSerializableError(tNProp.Value) == true)
                    {
                        // An error in the digit count is copied into the account property, so the
                        // error travels back in its place.
                        tProp.Value = tNProp.Value;
                    }

                    // If the value is a string and not blank
                    if ((tProp.Value is string) && (VariantTools.VariantIsBlankString(tProp.Value) == false))
                    {
                        string strValue = tProp.Value.ToString();
                        if (bDigitCount == 0)
                        {
                            strValue = "";
                        }
                        else
                        {
                        int iTo = Convert.ToInt32(bDigitCount);
                            // The account is read as a 10-character string and its last iTo
                            // characters are kept: "0001234567" with a count of 7 gives "1234567".
                            strValue = strValue.Substring(10 - iTo, iTo);
                        }

                        tProp.Value = strValue;
                    }

                    // The helper is removed whether or not the account was changed.
                    JobProperties.Remove(tNProp.Key);
                }
            } 
        }

        /// <summary>
        /// Reverses the save shift of 20039.20045 and creates the digit-count helper from the
        /// length of the account string.
        /// </summary>
        protected void ConvertPartitionSecurityDatabaseValuesToProperties()
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;

            if (JobProperties.Contains(PanelType.ID + "." + "20039.20045"))
            {
                tProp = JobProperties[PanelType.ID + "." + "20039.20045"];
                if (tProp.Value is byte)
                {
                    byte tIn = Convert.ToByte(tProp.Value);
                    // 1 to 24 become 0 to 23, and a stored 0 becomes 255.
                    if (tIn > 0)
                        tIn--;
                    else
                        tIn = 255;

                    tProp.Value = tIn;
                }
            }

            if (JobProperties.Contains(PanelType.ID + "." + CONCORDEX_PANELACCOUNT))
            {
                tProp = JobProperties[PanelType.ID + "." + CONCORDEX_PANELACCOUNT];

                object len = null;
                IJobProperty temp;

                // When the account is not a string, len stays null; a blank string gives 0, and
                // otherwise its length, so "1234567" gives 7.
                if (tProp.Value is string)
                {
                    len = Convert.ToByte(0);
                    string strValue = tProp.Value.ToString();

                    // Get the length of useable information in the string
                    if (VariantTools.VariantIsBlankString(strValue) == false)
                    {
                        len = Convert.ToByte(strValue.Length);
                    }
                }

                // The helper takes the account's action, so it is sent or read together with the
                // account.
                temp = new JobProperty(PanelType.ID + "." + CONCORDEX_PANELDIGITCOUNT, len, tProp.Action);

                JobProperties.Add(temp);
            }
        }

        /// <summary>
        /// Rescales three partition timers for the panel: exit and entry times are divided by 8 and
        /// the encryption time is rounded up into 8-unit steps. Only byte values are changed.
        /// </summary>
        protected void ConvertPartitionTimersDatabaseValuesToProperties()
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;

            // Exit time must be normalized or reduced by 8
            if (JobProperties.Contains(PanelType.ID + "." + "20092.20093"))
            {
                tProp = JobProperties[PanelType.ID + "." + "20092.20093"];
                if (tProp.Value is byte)
                {
                    byte tTime = Convert.ToByte(tProp.Value);
                    // Integer division, with a floor of 4: 30 gives 3 and is raised to 4, while 64
                    // gives 8.
                    tTime /= 8;

                    if (tTime <= 3)
                        tTime = 4;
                    tProp.Value = tTime;
                }
            }

            // Entry time must be normalized or reduced by 8
            if (JobProperties.Contains(PanelType.ID + "." + "20092.20094"))
            {
                tProp = JobProperties[PanelType.ID + "." + "20092.20094"];
                if (tProp.Value is byte)
                {
                    byte tTime = Convert.ToByte(tProp.Value);

                    // 60 and 45 are first bumped to 64 and 48 so that they divide evenly, giving 8
                    // and 6; the save pass maps those back to 60 and 45.
                    if (tTime == 60)
                        tTime = 64;
                    else if (tTime == 45)
                        tTime = 48;
                    tTime /= 8;

                    tProp.Value = tTime;
                }
            }

            // Encryption time must be recalculated to 8 minute increments vs. 1 minute increments
            if (JobProperties.Contains(PanelType.ID + "." + "20092.20095"))
            {
                tProp = JobProperties[PanelType.ID + "." + "20092.20095"];
                if (tProp.Value is byte)
                {
                    // The value is multiplied by 60 and divided by 8, rounding up: 10 gives 600
                    // and then 75. Inputs up to 34 give at most 255, and a larger result makes
                    // Convert.ToByte throw an OverflowException.
                    short tValue = Convert.ToInt16(tProp.Value);

                    tValue *= 60;
                    short tRem = (short)(tValue % 8);

                    tValue /= 8;
                    if (tRem > 0)
                    {
                        tValue++;
                    }

                    tProp.Value = Convert.ToByte(tValue);
                }
            }
        }

        /// <summary>
        /// The save-side inverse of the timer scaling, multiplying exit and entry by 8 and turning
        /// encryption steps back into the database unit.
        /// </summary>
        protected void ConvertPartitionTimersPropertiesToDatabaseValues()
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;

            // Exit time must be normalized to be multiplied by 8
            if (JobProperties.Contains(PanelType.ID + "." + "20092.20093"))
            {
                tProp = JobProperties[PanelType.ID + "." + "20092.20093"];
                if (tProp.Value is byte)
                {
                    byte tTime = Convert.ToByte(tProp.Value);
                    // Byte arithmetic is applied here, and the special value 32 is stored as 30,
                    // so a loaded 4, which also stands for database values under 32, saves as 30.
                    tTime *= 8;
                    
                    if (tTime == 32)
                        tTime = 30;
                    
                    tProp.Value = tTime;
                }
            }

            // Entry time must be normalized to be multiplied by 8
            if (JobProperties.Contains(PanelType.ID + "." + "20092.20094"))
            {
                tProp = JobProperties[PanelType.ID + "." + "20092.20094"];
                if (tProp.Value is byte)
                {
                    byte tTime = Convert.ToByte(tProp.Value);
                    // 8 gives 64, saved as 60, and 6 gives 48, saved as 45; any other product is
                    // saved unchanged.
                    tTime *= 8;

                    if (tTime == 64)
                        tTime = 60;
                    else if (tTime == 48)
                        tTime = 45;

                    tProp.Value = tTime;
                }
            }

            // Encryption time must be recalculated to 60 minute increments vs. 8 minute increments
            if (JobProperties.Contains(PanelType.ID + "." + "20092.20095"))
            {
                tProp = JobProperties[PanelType.ID + "." + "20092.20095"];
                if (tProp.Value is byte)
                {
                    // Multiplied by 8 and divided by 60 with truncation: 75 gives 600 and then 10,
                    // which undoes the load step for 10.
                    short tValue = Convert.ToInt16(tProp.Value);

                    tValue *= 8;
                    tValue /= 60;

                    tProp.Value = Convert.ToByte(tValue);
                }
            }
        }
        #endregion

        #region Bus Device Functions

        /// <summary>
        /// Visits bus devices 0 to 3.
        /// </summary>
        protected override void ConvertBusDevicesBasePropertiesToDatabaseValues()
        {
            for (int i = 0; i < CONCORDEXP_BUSDEVICECOUNT; i++)
            {
                ConvertBusDevicesSpecificPropertiesToDBValues(i);
            }
        }

        protected override void ConvertBusDevicesDatabaseValuesToBaseProperties()
        {
            for (int i = 0; i < CONCORDEXP_BUSDEVICECOUNT; i++)
            {
                ConvertBusDevicesSpecificDBValuesToProperties(i);
            }
        }

        /// <summary>
        /// Rewrites a non-blank decimal account number 20160 as six upper-case hex digits, so "255"
        /// becomes "0000FF". A string that is not a valid decimal number makes Convert.ToUInt32
        /// throw.
        /// </summary>
        protected override void ConvertBusDevicesSpecificDBValuesToProperties(int iDeviceNum)
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;

            ///////////////////////////////////////////////////////
            // Convert AccountNumber to a string to be numerically hexed
            if (JobProperties.Contains(PanelType.ID + ".20158(" + iDeviceNum + ").20160"))
            {
                tProp = JobProperties[PanelType.ID + ".20158(" + iDeviceNum + ").20160"];
                if (tProp.Value is string && (VariantTools.VariantIsBlankString(tProp.Value) == false))
                {
                    string strValue = tProp.Value.ToString();
                    strValue = Convert.ToUInt32(strValue, 10).ToString("X6");
                    tProp.Value = strValue;
                }
            }
        }

        /// <summary>
        /// Converts the hex account number back to an eight-digit decimal string, but only when the
        /// device's 20180 flag is true. Otherwise a 20180 error is copied in or the account is
        /// blanked, and an error in the account itself is copied into the flag property.
        /// </summary>
        protected override void ConvertBusDevicesSpecificPropertiesToDBValues(int iDeviceNum)
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;

            ///////////////////////////////////////////////////////
            // Convert AccountNumber to a string to be numerically hexed
            if (JobProperties.Contains(PanelType.ID + ".20158(" + iDeviceNum + ").20160"))
            {
                bool tFlag = false;
                bool isErr = false;
                IJobProperty tProp2 = null;
                // tFlag stays false when 20180 is missing or is neither a bool nor an error, and a
                // non-blank account is then saved as an empty string.
                if (JobProperties.Contains(PanelType.ID + ".20158(" + iDeviceNum + ").20180"))
                {
                    tProp2 = JobProperties[PanelType.ID + ".20158(" + iDeviceNum + ").20180"];
                    if (tProp2.Value is bool)
                    {
                        tFlag = Convert.ToBoolean(tProp2.Value);
                    }
                    else if (VariantTools.VariantIsSerializableError(tProp2.Value) == true)
                    {
                        isErr = true;
                    }
                }

                tProp = JobProperties[PanelType.ID + ".20158(" + iDeviceNum + ").20160"];
                if (tProp.Value is string)
                {
                    if (VariantTools.VariantIsBlankString(tProp.Value) == false)
                    {
                        if (tFlag)
                        {
                            // "0000FF" parses as hex 255 and is written back as "00000255".
                            uint tValue = Convert.ToUInt32(tProp.Value.ToString(), 16);
                            string strValue = tValue.ToString("D8");
                            tProp.Value = strValue;
                        }
                        else if (isErr == true)
                        {
                            // The error value from the flag property replaces the account number.
                            tProp.Value = tProp2.Value;
                        }
                        else
                            tProp.Value = "";
                    }
                }
                else if ((VariantTools.VariantIsSerializableError(tProp.Value) == true) && (tProp2 != null))
                {
                    // The account's error is copied into the flag property, which only happens
                    // when 20180 exists.
                    tProp2.Value = tProp.Value;
                }
            }
        }
        #endregion

        #region OnBoard Output Functions

        /// <summary>
        /// Visits on-board outputs 0 and 1.
        /// </summary>
        protected override void ConvertOnBoardOutputBasePropertiesToDatabaseValues()
        {
            for (int i = 0; i < 2; i++)
            {
                ConvertOnBoardSpecificPropertiesToDBValues(i);
            }
        }

        protected override void ConvertOnBoardOutputDatabaseValuesToBaseProperties()
        {
            for (int i = 0; i < 2; i++)
            {
                ConvertOnBoardSpecificDBValuesToProperties(i);
            }
        }

        /// <summary>
        /// Splits the trigger value 20173 with CalculateTriggersForPanel, using the same starting
        /// value for both references. The first result replaces 20173 and the second becomes a new
        /// ZoneOpenTrigger property with 20173's action.
        /// </summary>
        protected override void ConvertOnBoardSpecificDBValuesToProperties(int ioutput)
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;

            //////////////////////////////////////////////////
            // Convert OpenZoneDuration enums to bool array
            if (JobProperties.Contains(PanelType.ID + ".20166(" + ioutput + ").20168.20172.20173"))
            {
                tProp = JobProperties[PanelType.ID + ".20166(" + ioutput + ").20168.20172.20173"];

                object oDest = tProp.Value;
                object oSource = tProp.Value;
                CalculateTriggersForPanel(ref oSource, ref oDest);
                tProp.Value = oSource;

                IJobProperty newProp = new JobProperty(PanelType.ID + ".20166(" + ioutput + ").20168.20172.ZoneOpenTrigger", oDest, tProp.Action);
                JobProperties.Add(newProp);
            }
        }

        /// <summary>
        /// Removes the ZoneOpenTrigger helper and merges its value back into 20173 with
        /// CalculateOutputTriggerForDB. When 20173 is missing, the helper is still removed and its
        /// value is dropped.
        /// </summary>
        protected override void ConvertOnBoardSpecificPropertiesToDBValues(int ioutput)
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;

            //////////////////////////////////////////////////
            // Convert OpenZoneDuration bool array to enums
            if (JobProperties.Contains(PanelType.ID + ".20166(" + ioutput + ").20168.20172.ZoneOpenTrigger"))
            {
                tProp = JobProperties[PanelType.ID + ".20166(" + ioutput + ").20168.20172.ZoneOpenTrigger"];

                object oSource = tProp.Value;
                JobProperties.Remove(tProp.Key);

                if (JobProperties.Contains(PanelType.ID + ".20166(" + ioutput + ").20168.20172.20173"))
                {
                    tProp = JobProperties[PanelType.ID + ".20166(" + ioutput + ").20168.20172.20173"];

                    object oDest = tProp.Value;
                    CalculateOutputTriggerForDB(ref oDest, oSource);
                    tProp.Value = oDest;
                }
            }
        }
        #endregion

        #region SnapCard Output Functions

        /// <summary>
        /// Visits snap card outputs 0 to 3.
        /// </summary>
        protected override void ConvertSnapCardBasePropertiesToDatabaseValues()
        {
            for (int i = 0; i < 4; i++)
            {
                ConvertSnapCardSpecificPropertiesToDBValues(i);
            }
        }

        protected override void ConvertSnapCardDatabaseValuesToBaseProperties()
        {
            for (int i = 0; i < 4; i++)
            {
                ConvertSnapCardSpecificDBValuesToProperties(i);
            }
        }

        /// <summary>
        /// The same split as the on-board outputs, under the 20179.20178(i) key path.
        /// </summary>
        protected override void ConvertSnapCardSpecificDBValuesToProperties(int ioutput)
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;

            //////////////////////////////////////////////////
            // Convert OpenZoneDuration enums to bool array
            if (JobProperties.Contains(PanelType.ID + ".20179.20178(" + ioutput + ").20168.20172.20173"))
            {
                tProp = JobProperties[PanelType.ID + ".20179.20178(" + ioutput + ").20168.20172.20173"];

                object oDest = tProp.Value;
                object oSource = tProp.Value;
                CalculateTriggersForPanel(ref oSource, ref oDest);
                tProp.Value = oSource;

                IJobProperty newProp = new JobProperty(PanelType.ID + ".20179.20178(" + ioutput + ").20168.20172.ZoneOpenTrigger", oDest, tProp.Action);
                JobProperties.Add(newProp);
            }
        }

        /// <summary>
        /// The same merge as the on-board outputs; the helper is removed before 20173 is looked up.
        /// </summary>
        protected override void ConvertSnapCardSpecificPropertiesToDBValues(int ioutput)
        {
            if (JobProperties == null)
                return;

            IJobProperty tProp = null;

            //////////////////////////////////////////////////
            // Convert OpenZoneDuration bool array to enums
            if (JobProperties.Contains(PanelType.ID + ".20179.20178(" + ioutput + ").20168.20172.ZoneOpenTrigger"))
            {
                tProp = JobProperties[PanelType.ID + ".20179.20178(" + ioutput + ").20168.20172.ZoneOpenTrigger"];

                object oSource = tProp.Value;
                JobProperties.Remove(tProp.Key);

                if (JobProperties.Contains(PanelType.ID + ".20179.20178(" + ioutput + ").20168.20172.20173"))
                {
                    tProp = JobProperties[PanelType.ID + ".20179.20178(" + ioutput + ").20168.20172.20173"];

                    object oDest = tProp.Value;
                    CalculateOutputTriggerForDB(ref oDest, oSource);
                    tProp.Value = oDest;
                }
            }
        }
        #endregion

        #region Sensor Functions

        /// <summary>
        /// EncryptedSensorIndex is reset first so the encrypted slot numbering starts again from 0
        /// on this pass.
        /// </summary>
        protected override void ConvertSensorBasePropertiesToDatabaseValues()
        {
            EncryptedSensorIndex = 0;

            // Encrypted slots are converted only when the load pass created them; the 24
            // sensors are always converted, as the load pass always reads them.
            if (EncryptedSensorsCreated == true)
            {
                for (int i = 0; i < 16; i++)
                {
                    base.ConvertEncryptedSensorSpecificPropertiesToDBValues(i, 24);
                }
            }

            for (int i = 0; i < 24; i++)
            {
                base.ConvertSensorSpecificPropertiesToDBValues(i, 1);
            }
        }

        /// <summary>
        /// EncryptedSensorsCreated is cleared before the 24 sensor slots are converted, and the 16
        /// encrypted slots are converted only if the flag is true once those conversions have run.
        /// </summary>
        protected override void ConvertSensorDatabaseValuesToBaseProperties()
        {
            EncryptedSensorIndex = 0;
            EncryptedSensorsCreated = false;
            for (int i = 0; i < 24; i++)
            {
                base.ConvertSensorSpecificDBValuesToProperties(i, 1, 24);
            }

            if (EncryptedSensorsCreated == true)
            {
                for (int i = 0; i < 16; i++)
                {
                    base.ConvertEncryptedSensorSpecificDBValuesToProperties(i);
                }
            }
        }
        #endregion

        #region Event Functions

        /// <summary>
        /// Visits event slots 0 to 49, passing 24 as the sensor count each event uses to check its
        /// sensor numbers.
        /// </summary>
        protected override void ConvertEventBasePropertiesToDatabaseValues()
        {
            // Concord uses 20, Concord Express uses 50
            for (int i = 0; i < 50; i++)
            {
                ConvertEventSpecificPropertiesToDBValues(i, 24);
            }
        }

        protected override void ConvertEventDatabaseValuesToBaseProperties()
        {
            // Concord uses 20, Concord Express uses 50
            for (int i = 0; i < 50; i++)
            {
                ConvertEventSpecificDBValuesToProperties(i);
            }
        }
        #endregion

        #region Protected event functions

        /// <summary>
        /// For a slot that has description 20211, takes the event object stored at that index,
        /// loads it with the slot's properties, decodes it and writes the results back. It then
        /// adds GET properties for the decoded fields the job lacks.
        /// </summary>
        protected override void ConvertEventSpecificPropertiesToDBValues(int eventnum, int sensorcount)
        {
            if (JobProperties == null)
                return;

            IJobProperty nProp = null;

            ///////////////////////////////////////////////
            // If no pording we're done!
            if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20211") == true)
            {
                // Indexes the list filled by the load pass, so a slot with 20211 that was not
                // loaded on this instance has no entry here.
                ConcordExpEvent evnt = ConcordExpEvents[eventnum];

                evnt.SensorCount = sensorcount;
                // The flags record which properties existed before decoding, so only those are
                // written back; missing ones are added as GETs further down.
                bool dFlag = false;
                bool uFlag = false;
                bool sFlag = false;

                nProp = JobProperties[PanelType.ID + ".20240(" + eventnum + ").20211"];
                evnt.Desc = nProp.Value;

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20210"))
                {
                    dFlag = true;
                    nProp = JobProperties[PanelType.ID + ".20240(" + eventnum + ").20210"];
                    evnt.Date = nProp.Value;
                }

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20217"))
                {
                    sFlag = true;
                    nProp = JobProperties[PanelType.ID + ".20240(" + eventnum + ").20217"];
                    evnt.Source = nProp.Value;
                }

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20214"))
                {
                    uFlag = true;
                    nProp = JobProperties[PanelType.ID + ".20240(" + eventnum + ").20214"];                    
                    evnt.UserNumber = nProp.Value;
                }

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").Time"))
                {
                    nProp = JobProperties[PanelType.ID + ".20240(" + eventnum + ").Time"];
                    evnt.Time = nProp.Value;
                    // Time is a helper the load pass added, so it is removed once read.
                    JobProperties.Remove(nProp.Key);
                }

                // Decoding can change Desc, Date, Source and UserNumber and fills the sensor and
                // arm-level fields read below.
                evnt.ConvertEventPanelValuesToDatabaseValues();

                JobProperties[PanelType.ID + ".20240(" + eventnum + ").20211"].Value = evnt.Desc;

                if (dFlag == true)
                    JobProperties[PanelType.ID + ".20240(" + eventnum + ").20210"].Value = evnt.Date;

                if (sFlag == true)
                    JobProperties[PanelType.ID + ".20240(" + eventnum + ").20217"].Value = evnt.Source;

                if (uFlag == true)
                    JobProperties[PanelType.ID + ".20240(" + eventnum + ").20214"].Value = evnt.UserNumber;

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20212") == false)
                {
                    // These derived fields were removed by the load pass and are recreated here as
                    // GETs from the decoded event.
                    nProp = new JobProperty(PanelType.ID + ".20240(" + eventnum + ").20212", evnt.SensorNumber, PROPERTYACTION.PROPERTYACTION_GET);
                    JobProperties.Add(nProp);
                }

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20214") == false)
                {
                    // Only reached when the slot had no 20214, in which case uFlag was false and
                    // the decoded user number is added as a GET.
                    nProp = new JobProperty(PanelType.ID + ".20240(" + eventnum + ").20214", evnt.UserNumber, PROPERTYACTION.PROPERTYACTION_GET);
                    JobProperties.Add(nProp);
                }

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20213") == false)
                {
                    nProp = new JobProperty(PanelType.ID + ".20240(" + eventnum + ").20213", evnt.SensorAction, PROPERTYACTION.PROPERTYACTION_GET);
                    JobProperties.Add(nProp);
                }

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20215") == false)
                {
                    nProp = new JobProperty(PanelType.ID + ".20240(" + eventnum + ").20215", evnt.PrevArmLevel, PROPERTYACTION.PROPERTYACTION_GET);
                    JobProperties.Add(nProp);
                }

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20216") == false)
                {
                    nProp = new JobProperty(PanelType.ID + ".20240(" + eventnum + ").20216", evnt.CurrArmLevel, PROPERTYACTION.PROPERTYACTION_GET);
                    JobProperties.Add(nProp);
                }

                // The entry is stored back at its slot index.
                ConcordExpEvents[eventnum] = evnt;
            }
        }

        /// <summary>
        /// For each slot with a description, adds a GET Time helper when it is missing and removes
        /// the four derived fields that the save pass recreates. It then stores a new event object
        /// at the slot's index in ConcordExpEvents.
        /// </summary>
        protected override void ConvertEventSpecificDBValuesToProperties(int eventnum)
        {
            if (JobProperties == null)
                return;

            IJobProperty nProp = null;

            // If We're supporting Pording
            if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20211") == true)
            {
                ConcordExpEvent evnt = new ConcordExpEvent();

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").Time") == false)
                {
                    // The helper starts with the value of a new event's Time and is read back and
                    // removed in the save pass.
                    nProp = new JobProperty(PanelType.ID + ".20240(" + eventnum + ").Time", evnt.Time, PROPERTYACTION.PROPERTYACTION_GET);
                    JobProperties.Add(nProp);
                }

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20212"))
                {
                    JobProperties.Remove(PanelType.ID + ".20240(" + eventnum + ").20212");
                }

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20213"))
                {
                    JobProperties.Remove(PanelType.ID + ".20240(" + eventnum + ").20213");
                }

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20215"))
                {
                    JobProperties.Remove(PanelType.ID + ".20240(" + eventnum + ").20215");
                }

                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").20216"))
                {
                    JobProperties.Remove(PanelType.ID + ".20240(" + eventnum + ").20216");
                }

                // Fills any gap with nulls so the event lands at its slot index: for eventnum 3
                // and a list of count 1, nulls go into positions 1 and 2 and the event goes into
                // position 3.
                while (ConcordExpEvents.Count < eventnum)
                {
                    ConcordExpEvents.Add(null);
                }
                ConcordExpEvents.Add(evnt);
            }
        }
        #endregion

        #region Concord Express Internal Event
        /// <summary>
        /// Event decoding for this model, layered on ConcordEvent. SensorCount must be set before
        /// ConvertEventPanelValuesToDatabaseValues runs, because sensor numbers are range-checked
        /// against it.
        /// </summary>
        public class ConcordExpEvent : ConcordEvent
        {
            #region Constant data
            /// <summary>
            /// Two-character hex codes compared against the first two characters of the description
            /// in CalculateEventDescForDatabase.
            /// </summary>
            protected const string EVENT_CONEXP_TOUCHPAD_TAMPER = "69";
            protected const string EVENT_CONEXP_FREEZE = "6A";
            protected const string EVENT_CONEXP_NO_ACTIVITY = "6B";

            protected const string EVENT_CONEXP_FIRE_PANIC = "6C";
            protected const string EVENT_CONEXP_POLICE_PANIC = "6D";
            protected const string EVENT_CONEXP_AUXILARY_PANIC = "6E";

            protected const string EVENT_CONEXP_OPEN_REPORT = "6F";
            protected const string EVENT_CONEXP_CLOSE_REPORT = "70";
            protected const string EVENT_CONEXP_LATCHKEY_REPORT = "71";

            protected const string EVENT_CONEXP_DURESS_ALARM = "72";
            protected const string EVENT_CONEXP_FORCE_ARM = "73";
            protected const string EVENT_CONEXP_RECENT_CLOSING = "75";

            protected const string EVENT_CONEXP_SMOKE_DETECTOR_RESET = "7D";

            /// <summary>
            /// Values compared against Desc in CorrectArmingLevelChangeEvent, after it has been
            /// turned into an int.
            /// </summary>
            protected const int EVENT_CONEXP_OPEN_RPT_DECIMAL = 111;
            protected const int EVENT_CONEXP_CLOSE_RPT_DECIMAL = 112;
            protected const int EVENT_CONEXP_FORCE_ARM_DECIMAL = 29457;
            protected const int EVENT_CONEXP_AUTO_FORCE_ARM03_DECIMAL = 29443;
            protected const int EVENT_CONEXP_AUTO_FORCE_ARM13_DECIMAL = 29459;
            protected const int EVENT_CONEXP_RECENT_CLOSING_DECIMAL = 29969;
            /// <summary>
            /// 0x97 equals 151.
            /// </summary>
            protected const int EVENT_CONEXP_SOURCE_WIRELESS_SENSOR_END = 0x97;
            #endregion

            #region Constructors
            public ConcordExpEvent() : base()
            {

            }
            #endregion

            #region Public Functions
            /// <summary>
            /// Decodes the event only when Desc is a non-blank string and Source, Time and Date are
            /// all usable. A blank Desc becomes a null event, and an error in Time, Date, Source or
            /// Desc, checked in that order, becomes the event error; otherwise the fields are left
            /// as they are.
            /// </summary>
            public override void ConvertEventPanelValuesToDatabaseValues()
            {
                //////////////////////////////
                // check to see if reporting is in play
                if (Desc is string)
                {
                    if (VariantTools.VariantIsBlankString(Desc) == true)
                    {
                        ChangeToNullEvent();
                        // its blank we're done!
                        return;
                    }
                    // if it ain't one byte, its not the event
                    else if (VariantTools.VariantIsUsable(Source) == true)
                    {
                        // check whether we used the old 2 byte data approach or the new single SDK version, Time,
                        // Date, and Description is what we're looking for
                        if ((VariantTools.VariantIsUsable(Time) == true) && (VariantTools.VariantIsUsable(Date) == true))
                        {
                            // When decoding returns false, which happens only for an out-of-range
                            // repeater-jam sensor, the event is turned into a null event.
                            if (CalculateEventDescForDatabase() == true)
                            {
                                // Add code here to create the ContactID string
                                ConcatenateDateAndTime();
                                // Desc is still a string at this point for every decode branch, so
                                // the hex-to-int step runs before the arming correction, which
                                // needs an int.
                                if (Desc is string)
                                {
                                    ConvertDescFromHexToInt();
                                }
                                CorrectArmingLevelChangeEvent();
                            }
                            else
                                ChangeToNullEvent();
                        }
                        else if (VariantTools.VariantIsSerializableError(Time) == true)
                        {
                            ChangeToEventError(Time);
                        }
                        else if (VariantTools.VariantIsSerializableError(Date) == true)
                        {
                            ChangeToEventError(Date);
                        }
                    }
                    else if (VariantTools.VariantIsSerializableError(Source) == true)
                    {
                        ChangeToEventError(Source);
                    }
                }
                else if (VariantTools.VariantIsSerializableError(Desc) == true)
                {
                    ChangeToEventError(Desc);
                }
            }
            #endregion

            #region Protected functions
            /// <summary>
            /// Splits the hex description into three character pairs: primary (0-1), middle (2-3)
            /// and secondary (4-5). It derives the stored code, user number, arm levels, sensor
            /// number and sensor action, writes them to the event's fields and returns true. Desc
            /// needs at least six characters, or Substring throws.
            /// </summary>
            protected override bool CalculateEventDescForDatabase()
            {
                string strProp = "";
                string CONev;
                byte bSensorNumber = Convert.ToByte(0);
                int iPASL = 0;
                int iASL = 0;
                int iSensorAction = 0;
                string CONprimary;
                string CONsecondary;
                int iUserNum = 0xFF;

                CONev = Desc.ToString();
                CONprimary = CONev.Substring(0, 2);
                CONsecondary = CONev.Substring(4, 2);

                if (CONprimary == EVENT_PRIMARY_SYSTEM_TROUBLE)
                {
                    strProp = EVENT_PRIMARY_SYSTEM_TROUBLE;
                    strProp += CONev.Substring(2, 2);

                    // Only the swinger-bypass code takes a sensor number, which is the secondary
                    // pair plus one.
                    if (strProp == EVENT_SYSTEM_TROUBLE_SWINGER_BYPASS)
                    {
                        bSensorNumber = Convert.ToByte(CONsecondary, 16);
                        bSensorNumber++;
                    }
                }
                else if (CONprimary == EVENT_PRIMARY_INSTALLER_PROG || CONprimary == EVENT_PRIMARY_USER_PROG)
                {
                    strProp = CONprimary;
                    strProp += CONev.Substring(2, 2);
                    // For installer and user programming the code is primary plus middle, and the
                    // secondary pair is the user number.
                    iUserNum = Convert.ToInt32(CONsecondary, 16);
                }
                else if (CONprimary == EVENT_PRIMARY_DOWNLOADER_PROG)
                {
                    strProp = EVENT_PRIMARY_DOWNLOADER_PROG;
                    strProp += CONev.Substring(2, 2);
                }
                else if (CONprimary == EVENT_PRIMARY_PHONE_RESTORAL)
                {
                    strProp = EVENT_PRIMARY_PHONE_RESTORAL;
                    strProp += CONev.Substring(2, 2);
                }
                else if (CONprimary == EVENT_PRIMARY_ARMING)
                {
                    strProp = EVENT_PRIMARY_ARMING;
                    // The middle pair holds one hex digit each for previous and current arm level:
                    // a middle pair of "13" gives 1 and 3, and the secondary pair is the user.
                    iPASL = System.Convert.ToInt32(CONev.Substring(2, 1), 16);
                    iASL = System.Convert.ToInt32(CONev.Substring(3, 1), 16);
                    iUserNum = System.Convert.ToInt32(CONsecondary, 16);
                }
                else if (CONprimary == EVENT_PRIMARY_NULL)
                {
                    // The method still continues after this call: it assigns the empty strProp to
                    // Desc and returns true.
                    ChangeToNullEvent();
                }
                else if (CONprimary == EVENT_PHONE_TEST || CONprimary == EVENT_CONEXP_FORCE_ARM || CONprimary == EVENT_CONEXP_RECENT_CLOSING)
                {
                    strProp = CONprimary;
                    strProp += CONsecondary;
                    // Here the user number comes from the middle pair and the code is primary plus
                    // secondary: "731102" gives code "7302" and user 0x11, which is 17.
                    iUserNum = Convert.ToInt32(CONev.Substring(2, 2), 16);
                }
                else if (CONprimary == EVENT_CONEXP_FIRE_PANIC ||
                          CONprimary == EVENT_CONEXP_POLICE_PANIC ||
                          CONprimary == EVENT_CONEXP_AUXILARY_PANIC ||
                          CONprimary == EVENT_CONEXP_DURESS_ALARM ||
                          CONprimary == EVENT_CPU_BATTERY ||
                          CONprimary == EVENT_AUTO_PHONE_TEST ||
                          CONprimary == EVENT_TWO_TRIP_ERROR ||
                          CONprimary == EVENT_CONEXP_FREEZE ||
                          CONprimary == EVENT_PHONE_FAIL ||
                          CONprimary == EVENT_CONEXP_SMOKE_DETECTOR_RESET ||
                          CONprimary == EVENT_AC_POWER_FAIL_RESTORE ||
                          CONprimary == EVENT_CONEXP_NO_ACTIVITY)
                {
                    strProp = CONprimary;
                    strProp += CONsecondary;
                }
                else if (CONprimary == EVENT_CONEXP_TOUCHPAD_TAMPER && CONsecondary != EVENT_BUS_FAILURE_END && CONsecondary != EVENT_BUS_FAILURE_END_THIRTEEN)
                {
                    strProp = CONprimary;
                    strProp += CONsecondary;
                }
                else if (CONprimary == EVENT_REPEATER_JAM &&
                        (CONsecondary == EVENT_REPEATER_JAM_END ||
                         CONsecondary == EVENT_REPEATER_JAM_RESTORAL_END))
                {
                    strProp = CONprimary;
                    strProp += CONsecondary;
                    // The middle pair is a zero-based sensor number that has to be below
                    // SensorCount; it is stored plus one, and an out-of-range value returns false.
                    bSensorNumber = Convert.ToByte(CONev.Substring(2, 2), 16);
                    if (bSensorNumber < SensorCount && bSensorNumber >= 0)
                    {
                        bSensorNumber++;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (CONprimary == EVENT_CONEXP_OPEN_REPORT ||
                         CONprimary == EVENT_CONEXP_CLOSE_REPORT ||
                         CONprimary == EVENT_CONEXP_LATCHKEY_REPORT)
                {
                    strProp = CONprimary;
                    iUserNum = Convert.ToInt32(CONev.Substring(2, 2), 16);
                    // The code is the primary pair alone, the user comes from the middle pair and
                    // the current arm level is the last character, so "6F0503" gives user 5 and
                    // level 3.
                    iASL = System.Convert.ToInt32(CONev.Substring(5, 1), 16);
                }
                else
                {
                    // Any other primary is read as a zero-based sensor: with SensorCount 24,
                    // "051112" gives sensor 6, code "06" and action 0x12. A primary of 24 or more
                    // keeps the first six characters as the code.
                    byte item = Convert.ToByte(CONprimary, 16);
                    if (item < SensorCount && item >= 0)
                    {
                        bSensorNumber = (byte)(item + 1);
                        strProp = bSensorNumber.ToString("X2");
                        iSensorAction = Convert.ToInt32(CONsecondary, 16);

                        //  If we'run running the original sensor action code list
                        if (iSensorAction <= 0x30)
                        {
                            // The listed actions keep the secondary pair; any other action becomes
                            // the middle and secondary pairs together, so secondary "20" with
                            // middle "11" gives 0x1120, which is 4384.
                            switch (iSensorAction)
                            {
                                case 0x11: break;
                                case 0x12: break;
                                case 0x14: break;
                                case 0x16: break;
                                case 0x18: break;
                                case 0x30: break;
                                default: iSensorAction = Convert.ToInt32(CONev.Substring(2, 4), 16); break;
                            }
                        }
                        //  else we're running advanced RPS5.10+ code
                        else
                        {
                            // Actions above 0x30 other than 0x38, 0x50 and 0x51 are widened the
                            // same way to four hex digits.
                            switch (iSensorAction)
                            {
                                case 0x38: break;
                                case 0x50: break;
                                case 0x51: break;
                                default: iSensorAction = Convert.ToInt32(CONev.Substring(2, 4), 16); break;
                            }

                        }
                    }
                    else
                    {
                        strProp = CONev.Substring(0, 6);
                    }

                }

                // save off the description because we need it to tweak a few things
                Desc = strProp;
                // Fields not set by the chosen branch keep their defaults: arm levels 0, user
                // 0xFF, action 0 and sensor 0.
                CurrArmLevel = iASL;
                PrevArmLevel = iPASL;
                UserNumber = iUserNum;
                SensorAction = iSensorAction;
                SensorNumber = bSensorNumber;

                return true;
            }

            /// <summary>
            /// Runs after Desc has become an int. It moves the sensor number out of Source for the
            /// listed arming and report codes and for the two-trip error, so the event names the
            /// device that caused it.
            /// </summary>
            protected override void CorrectArmingLevelChangeEvent()
            {
                ////////////////////////////////////////////////////
                // We want to have this event contain the user
                // number and a zone number that identifies the
                // bus device for the event.

                if (Desc is int)
                {
                    int tValue = Convert.ToInt32(Desc);
                    if (tValue == 248 ||
                        tValue == EVENT_CONEXP_OPEN_RPT_DECIMAL ||
                        tValue == EVENT_CONEXP_CLOSE_RPT_DECIMAL ||
                        tValue == EVENT_CONEXP_FORCE_ARM_DECIMAL ||
                        tValue == EVENT_CONEXP_AUTO_FORCE_ARM03_DECIMAL ||
                        tValue == EVENT_CONEXP_AUTO_FORCE_ARM13_DECIMAL ||
                        tValue == EVENT_CONEXP_RECENT_CLOSING_DECIMAL)
                    {
                        if (Source is byte)
                        {
                            byte b = Convert.ToByte(Source);
                            // Sources from 128 to 128 + SensorCount name a device: 130 gives
                            // sensor 3. The user number becomes 255 only when it was already
                            // usable.
                            if (b >= 128 && b <= (128 + Convert.ToByte(SensorCount)))
                            {
                                b -= 128;
                                SensorNumber = Convert.ToByte((b + 1));

                                if (VariantTools.VariantIsUsable(UserNumber))
                                {
                                    UserNumber = 255;
                                }
                            }
                        }
                    }
                    else if (tValue == EVENT_CON_TWO_TRIP_ERROR)
                    {
                        // For a two-trip error with a Source below SensorCount, the sensor becomes
                        // Source plus one and Source is set to 255, but only when SensorNumber
                        // already holds a byte.
                        if ((Source is byte) && (Convert.ToInt32(Source) < SensorCount))
                        {
                            if (SensorNumber is byte)
                            {
                                SensorNumber = Convert.ToByte((byte)Source + 1);
                                Source = (byte)255;
                            }
                        }
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
