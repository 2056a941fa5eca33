/*
 * Reshapes a flat key/value property set for one panel type in both directions: database values
 * become editable properties, and edited properties are turned back into database values. On the
 * way in, the base class fills JobProperties and OEM-coded jobs lose protected entries. Access
 * codes, phones, sensors and events are then rekeyed or given helper keys, and sensor and event
 * slots are cached in two lists. On the way out, the same groups are restored in a fixed order,
 * which relies on those lists having been filled by the inbound pass, before the base class
 * serializes the result. Nested classes hold one sensor or one event and convert its fields.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Panels;
using CommonObjects;
using CommonTools;
using CommonTools.Collections;
using CommonTools.Collections.Interfaces;
namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// Keys follow the pattern PanelType.ID + "." + id for single values and PanelType.ID + "." +
    /// group + "(n)." + field for indexed slots. With ID standing for the panel type id, phone 1's
    /// backup entry is ID.114(1).122. Both public overrides call protected virtual steps, so a
    /// derived parser can replace a single step without changing the order.
    /// </summary>
    public class AllegroJobParser : JobParser
    {
        /// <summary>
        /// Set to true while converting database values when phone slot 0 carried a backup entry,
        /// which is then dropped from the properties. It is reset to false at the start of each
        /// phone conversion.
        /// </summary>
        protected bool m_CSPhone1BackupSent;
        #region Constants
        /// <summary>
        /// Slot counts used by the loops below: 20 sensor slots, 100 event slots, 2 phone slots and
        /// 4 user access code slots, each numbered from 0.
        /// </summary>
        protected const int ALLEGRO_SENSORCOUNT = 20;
        protected const int ALLEGRO_EVENTCOUNT = 100;
        protected const int ALLEGRO_PHONECOUNT = 2;
        protected const int ALLEGRO_ACCESSCODECOUNT = 4;
        protected const int ALLEGRO_ACCMODCOUNT = 6;
        
        protected const int ALLEGRO_ENCRYPTEDSENSORCOUNT = 20;

        protected const int ALLEGRO_DBTYPEID = 5;
        protected const int ALLEGRO_OPTIONCOUNT = 97;
        
        /// <summary>
        /// Ids of the single entries that DeleteOEMCodeProtectedItems removes from OEM-coded jobs,
        /// along with the per-phone reporting entries.
        /// </summary>
        protected const string ALLEGRO_DLPHONE = "106";
        protected const string ALLEGRO_DLCODE = "150";

        protected const string ALLEGRO_DEALERCODE = "1.6";
        protected const string ALLEGRO_PANELACCOUNT = "101";

        /// <summary>
        /// Version entries that ConvertBaseSpecificValuesToDBValues rewrites with a decimal point
        /// after their first character.
        /// </summary>
        protected const string DBID_ALLEGRO_PANELSWVER = "59";
        protected const string DBID_ALLEGRO_PANELHWVER = "60";
        protected const string DBID_ALLEGRO_DTIMSWVER = "61";
        protected const string DBID_ALLEGRO_DTIMHWVER = "62";
        protected const string DBID_ALLEGRO_DTIMEPROMVER = "63";

        /// <summary>
        /// Sensor entries live under ID.30(n).field, and the numeric ids are database fields.
        /// String ids such as DeviceType and EncryptionKey name per-slot helper keys that the
        /// inbound pass adds and the outbound pass removes. TIMZone, HWZone and CTPZone are
        /// panel-wide keys with no slot index.
        /// </summary>
        protected const string DBID_ALLEGRO_SENSORS = "30";
        protected const string DBID_ALLEGRO_SENSORS_PROGRAMMED = "31";
        protected const string DBID_ALLEGRO_SENSORS_TYPEID = "32";
        protected const string DBID_ALLEGRO_SENSORS_GROUPID = "33";
        protected const string DBID_ALLEGRO_SENSORS_NORMALCLOSED = "34";
        protected const string DBID_ALLEGRO_SENSORS_ID = "35";
        protected const string DBID_ALLEGRO_SENSORS_RFFORMATSTRING = "RFFormat";
        protected const string DBID_ALLEGRO_SENSORS_TRIGGERSTRING = "AcceptTriggerValue";
        protected const string DBID_ALLEGRO_SENSORS_ENCRYPTIONKEYSTRING = "EncryptionKey";
        protected const string DBID_ALLEGRO_SENSORS_DEVICETYPESTRING = "DeviceType";
        protected const string DBID_ALLEGRO_SENSORS_TIMZONESTRING = "TIMZone";
        protected const string DBID_ALLEGRO_SENSORS_HWZONESTRING = "HWZone";
        protected const string DBID_ALLEGRO_SENSORS_CTPZONESTRING = "CTPZone";

        protected const string DBID_ALLEGRO_SENSORS_TEXT = "40";
        protected const string DBID_ALLEGRO_SENSORS_BASE = "36";
        protected const string DBID_ALLEGRO_SENSORS_PREFIX = "37";
        protected const string DBID_ALLEGRO_SENSORS_SUFFIX = "38";

        /// <summary>
        /// User access codes sit under ID.2(n) in database form and under ID.2(n).Code in property
        /// form. The security codes below are fixed entries under ID.1.id, which keep their keys
        /// and only get the short-code check on the way out.
        /// </summary>
        protected const string DBID_ALLEGRO_USERACCESSCODES = "2";
        protected const string DBID_ALLEGRO_USERACCESSCODESSTRING = "Code";
        protected const string DBID_ALLEGRO_SECURITYCODES = "1";
        protected const string DBID_ALLEGRO_INSTALLERCODE = "5";    
        protected const string DBID_ALLEGRO_DEALERCODE = "6";
        protected const string DBID_ALLEGRO_DURESSCODE = "7";
        protected const string DBID_ALLEGRO_MANAGERCODE = "8";
        protected const string DBID_ALLEGRO_MAINTENANCECODE = "9";

        /// <summary>
        /// Per-phone entries live under ID.114(n).field. The backup entry 122 is the only one the
        /// phone conversion rekeys.
        /// </summary>
        protected const string DBID_ALLEGRO_PHONES = "114";
        protected const string DBID_ALLEGRO_PHONES_NUMBER = "116";
        protected const string DBID_ALLEGRO_PHONES_HILVLRPT = "117";
        protected const string DBID_ALLEGRO_PHONES_LOWLVLRPT = "118";
        protected const string DBID_ALLEGRO_PHONES_OPENINGRPT = "119";
        protected const string DBID_ALLEGRO_PHONES_CLOSINGRPT = "120";
        protected const string DBID_ALLEGRO_PHONES_BACKUPCS1 = "122";
        protected const string DBID_ALLEGRO_PHONES_REPORTFORMATID = "121";
        
        protected const string DBID_ALLEGRO_SUP_PHONTEST_FREQUENCY = "172";
        protected const string DBID_ALLEGRO_SUP_PHONTEST_NEXTDATE = "173";
        protected const string DBID_ALLEGRO_SUP_PHONTEST_SUPERVISORYTIME = "91";
        protected const string DBID_ALLEGRO_TIMEZONE = "177";
        
        /// <summary>
        /// Event entries live under ID.20240(n).field. DaysSincePowerUp is a single helper key
        /// shared by all event slots.
        /// </summary>
        protected const string DBID_ALLEGRO_EVENTS = "20240";
        protected const string DBID_ALLEGRO_EVENT_DATETIME = "192";
        protected const string DBID_ALLEGRO_EVENT_TIME = "193";
        protected const string DBID_ALLEGRO_EVENT_DESC = "194";
        protected const string DBID_ALLEGRO_EVENT_ARMINGLEVEL = "195";
        protected const string DBID_ALLEGRO_EVENT_USERNUMBER = "196";
        protected const string DBID_ALLEGRO_EVENT_DAYSSINCEPOWERUPSTRING = "DaysSincePowerUp";
        #endregion
        #region Member Variables
        /// <summary>
        /// Holds one entry per sensor slot after the inbound pass, with the list index equal to the
        /// slot number. The outbound pass reads and replaces entries by slot number, so the list
        /// must reach every slot that has an ID key.
        /// </summary>
        protected List<AllegroSensor> m_AllegroSensors = new List<AllegroSensor>();
        /// <summary>
        /// Holds one entry per event slot after the inbound pass, indexed by slot number. The
        /// outbound pass reads AllegroEvents[eventnum] for every slot that has a description key.
        /// </summary>
        protected List<AllegroEvent> m_AllegroEvents = new List<AllegroEvent>();
        #endregion
        #region Constructors - Destructor
        /// <summary>
        /// The parser starts with the backup flag cleared. The sensor and event lists start empty
        /// and are filled only by the database-to-property conversion.
        /// </summary>
        public AllegroJobParser()
            : base()
        {
            m_CSPhone1BackupSent = false;
        }
        #endregion
        #region Properties
        protected bool CSPhone1BackupSent
        {
            get { return m_CSPhone1BackupSent; }
            set { m_CSPhone1BackupSent = value; }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see and change the same entries the
        /// conversions use.
        /// </summary>
        protected List<AllegroSensor> AllegroSensors
        {
            get { return m_AllegroSensors; }
        }

        protected List<AllegroEvent> AllegroEvents
        {
            get { return m_AllegroEvents; }
        }
        #endregion
        #region Virtual Functions
        /// <summary>
        /// The base conversion runs first, so JobProperties holds the raw database keys. OEM-coded
        /// jobs then drop protected items before the phone step; their backup entries are already
        /// gone at that point, so CSPhone1BackupSent stays false and nothing is flattened. Access
        /// codes, phones, sensors and events are then rekeyed in that order.
        /// </summary>
        public override void ConvertDatabaseValuesToProperties(JobData safeArray)
        {
            ConvertDatabaseValuesToBaseProperties(safeArray);
            if ( OEMRESULT.OEMRESULT_OEM_CODE ==
                (OEMRESULT)JobSettings[(int)JOBSETTING_ID.OEMRESULT].Value )
            {
                DeleteOEMCodeProtectedItems();
            }
            // The four group steps touch disjoint keys. Each one rebuilds only its own keys and
            // returns early when JobProperties is null.
            ConvertAccessCodeDatabaseValuesToBaseProperties();
            ConvertPhoneDatabaseValuesToBaseProperties();
            ConvertSensorDatabaseValuesToBaseProperties();
            ConvertEventDatabaseValuesToBaseProperties();

            if (JobProperties != null)
            {
                Trace.WriteLine(string.Format("ConvertDatabaseValuesToProperties: After conversion prop count: {0}", JobProperties.Count));
            }
        }

        /// <summary>
        /// Undoes the inbound reshaping group by group and calls the base serializer last, so that
        /// the serializer receives every key in its database form.
        /// </summary>
        public override JobData ConvertPropertiesToDatabaseValues()
        {
            // The backing field is cleared before any conversion reads JobProperties. Each
            // converter below tests JobProperties for null and does nothing when it is null.
            m_JobProperties = null;
            if (JobProperties != null)
            {
                Trace.WriteLine(string.Format("ConvertPropertiesToDatabaseValues:  prop count: {0}", JobProperties.Count));
            }
            // Access codes and phones are restored before the security-code and version pass, and
            // sensors and events follow. The sensor and event steps index the slot lists filled by
            // ConvertDatabaseValuesToProperties. Without that inbound pass the lists are empty,
            // and the first slot that has a key indexes past their end, which makes List<T> throw
            // ArgumentOutOfRangeException.
            ConvertAccessCodeBasePropertiesToDatabaseValues();
            ConvertPhoneBasePropertiesToDatabaseValues();
            ConvertBasePropertyValuesToDatabaseValues();
            ConvertSensorBasePropertiesToDatabaseValues();
            ConvertEventBasePropertiesToDatabaseValues();
            return ConvertBasePropertiesToDatabaseValues();
        }
        #endregion

        #region Downloader to Panel Conversion functions

        /// <summary>
        /// Wraps the base serializer; overriding it changes only the final step of
        /// ConvertPropertiesToDatabaseValues.
        /// </summary>
        protected virtual JobData ConvertBasePropertiesToDatabaseValues()
        {
            return base.ConvertPropertiesToDatabaseValues();
        }

        /// <summary>
        /// Runs the base deserializer and logs the starting count.
        /// ConvertDatabaseValuesToProperties relies on JobProperties being populated here before
        /// any rekeying starts.
        /// </summary>
        protected virtual void ConvertDatabaseValuesToBaseProperties(JobData safeArray)
        {
            base.ConvertDatabaseValuesToProperties(safeArray);
            Trace.WriteLine(string.Format("ConvertDatabaseValuesToProperties: Starting conversion prop count: {0}", JobProperties.Count));
        }

        /// <summary>
        /// Outbound pass for the fixed entries. Version strings first get their decimal point, and
        /// then security codes shorter than four characters are blanked.
        /// </summary>
        protected virtual void ConvertBasePropertyValuesToDatabaseValues()
        {
            ConvertBaseSpecificValuesToDBValues();
            ConvertSecurityCodeValuesToDBValues();
        }

        /// <summary>
        /// Delegates to ConvertBaseSpecificDBValuesToPropertyValues, whose body is empty in this
        /// class.
        /// </summary>
        protected virtual void ConvertBaseDatabaseValuesToPropertyValues()
        {
            ConvertBaseSpecificDBValuesToPropertyValues();
        }

        /// <summary>
        /// Each version entry that is present gets a decimal point inserted after its first
        /// character. Absent entries are skipped, so a job that carries only some of the versions
        /// still converts.
        /// </summary>
        protected virtual void ConvertBaseSpecificValuesToDBValues()
        {
            if (JobProperties == null)
            {
                return;
            }

            IJobProperty vidversion = null;
            if (JobProperties.Contains(PanelType.ID + "." + DBID_ALLEGRO_PANELSWVER))
            {
                vidversion = JobProperties[PanelType.ID + "." + DBID_ALLEGRO_PANELSWVER] as IJobProperty;
                AddDecimalToVersion(vidversion);
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_ALLEGRO_PANELHWVER))
            {
                vidversion = JobProperties[PanelType.ID + "." + DBID_ALLEGRO_PANELHWVER] as IJobProperty;
                AddDecimalToVersion(vidversion);
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_ALLEGRO_DTIMSWVER))
            {
                vidversion = JobProperties[PanelType.ID + "." + DBID_ALLEGRO_DTIMSWVER] as IJobProperty;
                AddDecimalToVersion(vidversion);
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_ALLEGRO_DTIMHWVER))
            {
                vidversion = JobProperties[PanelType.ID + "." + DBID_ALLEGRO_DTIMHWVER] as IJobProperty;
                AddDecimalToVersion(vidversion);
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_ALLEGRO_DTIMEPROMVER))
            {
                vidversion = JobProperties[PanelType.ID + "." + DBID_ALLEGRO_DTIMEPROMVER] as IJobProperty;
                AddDecimalToVersion(vidversion);
            }
        }

        /// <summary>
        /// Empty in this class, so the inbound pass makes no change to version strings; derived
        /// parsers can override it.
        /// </summary>
        protected virtual void ConvertBaseSpecificDBValuesToPropertyValues()
        {
        }

        /// <summary>
        /// Only non-blank strings change: "123" becomes "1.23" and "4" becomes "4.". Non-string
        /// values such as null or error objects fail the type test first, so VariantIsBlankString
        /// is never reached for them.
        /// </summary>
        private void AddDecimalToVersion(IJobProperty prop)
        {
            if ( prop.Value is string &&
                false == prop.Value.VariantIsBlankString() )
            {
                string sTemp = prop.Value.ToString();
                sTemp = sTemp.Insert(1, ".");
                prop.Value = sTemp;
            }
        }

        /// <summary>
        /// Removes the download phone, download code, dealer code and panel account entries, then
        /// every reporting entry of both phones. Each removal is guarded by Contains, so missing
        /// keys are ignored.
        /// </summary>
        protected virtual void DeleteOEMCodeProtectedItems()
        {
            if (JobProperties == null)
            {
                return;
            }

            if (JobProperties.Contains(PanelType.ID + "." + ALLEGRO_DLPHONE))
            {
                JobProperties.Remove(PanelType.ID + "." + ALLEGRO_DLPHONE);
            }

            if (JobProperties.Contains(PanelType.ID + "." + ALLEGRO_DLCODE))
            {
                JobProperties.Remove(PanelType.ID + "." + ALLEGRO_DLCODE);
            }

            // ALLEGRO_DEALERCODE is "1.6", which is the same key the security-code pass builds
            // from ids 1 and 6, so OEM-coded jobs also lose that security code.
            if (JobProperties.Contains(PanelType.ID + "." + ALLEGRO_DEALERCODE))
            {
                JobProperties.Remove(PanelType.ID + "." + ALLEGRO_DEALERCODE);
            }

            if (JobProperties.Contains(PanelType.ID + "." + ALLEGRO_PANELACCOUNT))
            {
                JobProperties.Remove(PanelType.ID + "." + ALLEGRO_PANELACCOUNT);
            }

            // Covers both phone slots, rebuilding the key per field as ID.114(i).field. The backup
            // entry 122 is removed here too, so ConvertPhoneSpecificDBValuesToPropertyValues finds
            // nothing to move for OEM-coded jobs.
            for (  int i = 0; i < ALLEGRO_PHONECOUNT; ++ i )
            {
                if (JobProperties.Contains(PanelType.ID + "."
                    + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                    + DBID_ALLEGRO_PHONES_NUMBER))
                {
                    JobProperties.Remove(PanelType.ID + "."
                        + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                        + DBID_ALLEGRO_PHONES_NUMBER);
                }
                if (JobProperties.Contains(PanelType.ID + "."
                    + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                    + DBID_ALLEGRO_PHONES_HILVLRPT))
                {
                    JobProperties.Remove(PanelType.ID + "."
                        + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                        + DBID_ALLEGRO_PHONES_HILVLRPT);
                }
                if (JobProperties.Contains(PanelType.ID + "."
                    + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                    + DBID_ALLEGRO_PHONES_LOWLVLRPT))
                {
                    JobProperties.Remove(PanelType.ID + "."
                        + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                        + DBID_ALLEGRO_PHONES_LOWLVLRPT);
                }
                if (JobProperties.Contains(PanelType.ID + "."
                    + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                    + DBID_ALLEGRO_PHONES_CLOSINGRPT))
                {
                    JobProperties.Remove(PanelType.ID + "."
                        + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                        + DBID_ALLEGRO_PHONES_CLOSINGRPT);
                }
                if (JobProperties.Contains(PanelType.ID + "."
                    + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                    + DBID_ALLEGRO_PHONES_OPENINGRPT))
                {
                    JobProperties.Remove(PanelType.ID + "."
                        + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                        + DBID_ALLEGRO_PHONES_OPENINGRPT);
                }
                if (JobProperties.Contains(PanelType.ID + "."
                    + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                    + DBID_ALLEGRO_PHONES_REPORTFORMATID))
                {
                    JobProperties.Remove(PanelType.ID + "."
                        + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                        + DBID_ALLEGRO_PHONES_REPORTFORMATID);
                }
                if (JobProperties.Contains(PanelType.ID + "."
                    + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                    + DBID_ALLEGRO_PHONES_BACKUPCS1))
                {
                    JobProperties.Remove(PanelType.ID + "."
                        + DBID_ALLEGRO_PHONES + "(" + i.ToString() + ")."
                        + DBID_ALLEGRO_PHONES_BACKUPCS1);
                }
            }
        }

        /// <summary>
        /// Restores each of the four user code slots from ID.2(n).Code back to ID.2(n).
        /// </summary>
        protected virtual void ConvertAccessCodeBasePropertiesToDatabaseValues()
        {
            for (int i = 0; i < ALLEGRO_ACCESSCODECOUNT; ++i)
            {
                ConvertAccessCodeSpecificValuesToDBValues(i);
            }
        }

        /// <summary>
        /// Renames every user code slot from ID.2(n) to ID.2(n).Code. Slots that have no database
        /// entry are skipped.
        /// </summary>
        protected virtual void ConvertAccessCodeDatabaseValuesToBaseProperties()
        {
            for (int i = 0; i < ALLEGRO_ACCESSCODECOUNT; ++i)
            {
                ConvertAccessCodeSpecificDBValuesToPropertyValues(i);
            }
        }

        /// <summary>
        /// Moves the value under a new key by adding the new property first and then removing the
        /// old one by its key. For code 2, ID.2(2) becomes ID.2(2).Code.
        /// </summary>
        protected virtual void ConvertAccessCodeSpecificDBValuesToPropertyValues(int code)
        {
            if (JobProperties == null)
            {
                return;
            }

            IJobProperty prop = null;

            string key = PanelType.ID + "." + DBID_ALLEGRO_USERACCESSCODES + "(" + code.ToString()
                + ")";
            if (JobProperties.Contains(key))
            {
                prop = JobProperties[key] as IJobProperty;

                string newkey = PanelType.ID + "." + DBID_ALLEGRO_USERACCESSCODES + "(" + code.ToString()
                    + ")." + DBID_ALLEGRO_USERACCESSCODESSTRING;

                // The new property copies both value and action, so a retrieve-only code stays
                // retrieve-only under its new key.
                IJobProperty newprop = new JobProperty(newkey, prop.Value, prop.Action);

                JobProperties.Add(newprop);

                JobProperties.Remove(prop.Key);
            }
        }

        /// <summary>
        /// Mirrors the inbound rename. The value first passes through CheckIfCodeNull, so a short
        /// code goes back as an empty string.
        /// </summary>
        protected virtual void ConvertAccessCodeSpecificValuesToDBValues(int code)
        {
            if (JobProperties == null)
            {
                return;
            }

            IJobProperty prop = null;

            string key = PanelType.ID + "." + DBID_ALLEGRO_USERACCESSCODES + "(" + code.ToString()
                + ")." + DBID_ALLEGRO_USERACCESSCODESSTRING;
            if (JobProperties.Contains(key))
            {
                prop = JobProperties[key] as IJobProperty;
                
                // This must run before the copy below, because CheckIfCodeNull changes prop.Value
                // in place and the new property takes whatever value is there.
                CheckIfCodeNull(prop);

                string newkey = PanelType.ID + "." + DBID_ALLEGRO_USERACCESSCODES + "(" + code.ToString()
                    + ")";

                IJobProperty newprop = new JobProperty(newkey, prop.Value, prop.Action);

                JobProperties.Add(newprop);

                JobProperties.Remove(prop.Key);
            }
        }

        /// <summary>
        /// Applies the short-code check to the installer, dealer, duress, manager and maintenance
        /// codes under ID.1.id. These entries keep their keys, so only their values can change.
        /// </summary>
        protected virtual void ConvertSecurityCodeValuesToDBValues()
        {
            if (JobProperties == null)
            {
                return;
            }

            IJobProperty prop = null;

            string key = PanelType.ID + "." + DBID_ALLEGRO_SECURITYCODES + "."
                + DBID_ALLEGRO_INSTALLERCODE;
            if (JobProperties.Contains(key))
            {
                prop = JobProperties[key] as IJobProperty;
                CheckIfCodeNull(prop);
            }
            key = PanelType.ID + "." + DBID_ALLEGRO_SECURITYCODES + "."
                + DBID_ALLEGRO_DEALERCODE;
            if (JobProperties.Contains(key))
            {
                prop = JobProperties[key] as IJobProperty;
                CheckIfCodeNull(prop);
            }
            key = PanelType.ID + "." + DBID_ALLEGRO_SECURITYCODES + "."
                + DBID_ALLEGRO_DURESSCODE;
            if (JobProperties.Contains(key))
            {
                prop = JobProperties[key] as IJobProperty;
                CheckIfCodeNull(prop);
            }
            key = PanelType.ID + "." + DBID_ALLEGRO_SECURITYCODES + "."
                + DBID_ALLEGRO_MANAGERCODE;
            if (JobProperties.Contains(key))
            {
                prop = JobProperties[key] as IJobProperty;
                CheckIfCodeNull(prop);
            }
            key = PanelType.ID + "." + DBID_ALLEGRO_SECURITYCODES + "."
                + DBID_ALLEGRO_MAINTENANCECODE;
            if (JobProperties.Contains(key))
            {
                prop = JobProperties[key] as IJobProperty;
                CheckIfCodeNull(prop);
            }
        }

        /// <summary>
        /// Blanks a code string shorter than four characters: "123" becomes "" while "1234" and
        /// "12345" stay. Blank strings and non-string values, including errors, are left as they
        /// are.
        /// </summary>
        private void CheckIfCodeNull(IJobProperty prop)
        {
            if (prop.Value is string
                && false == prop.Value.VariantIsBlankString())
            {
                string sCode = prop.Value.ToString();
                if (sCode.Length < 4)
                {
                    sCode = "";
                    prop.Value = sCode;
                }
            }
        }

        /// <summary>
        /// Only the phone 1 backup entry is restored on the way out. Phone 0's entry was dropped on
        /// the way in and is not recreated here.
        /// </summary>
        protected virtual void ConvertPhoneBasePropertiesToDatabaseValues()
        {
            ConvertPhoneSpecificValuesToDBValues();
        }

        /// <summary>
        /// Clears the flag before scanning, so a parser reused for another job does not carry over
        /// a true value from an earlier one.
        /// </summary>
        protected virtual void ConvertPhoneDatabaseValuesToBaseProperties()
        {
            CSPhone1BackupSent = false;
            for (int i = 0; i < ALLEGRO_PHONECOUNT; ++i)
            {
                ConvertPhoneSpecificDBValuesToPropertyValues(i);
            }
        }

        /// <summary>
        /// Phone 0's backup entry is removed and only recorded in CSPhone1BackupSent. Phone 1's
        /// entry is moved to the unindexed key ID.122 with its value and action kept. Other phone
        /// numbers are ignored.
        /// </summary>
        protected virtual void ConvertPhoneSpecificDBValuesToPropertyValues(int phone)
        {
            if (JobProperties == null)
            {
                return;
            }

            IJobProperty prop = null;

            string key = PanelType.ID + "." + DBID_ALLEGRO_PHONES + "(" + phone.ToString()
                + ")." + DBID_ALLEGRO_PHONES_BACKUPCS1;
            if (JobProperties.Contains(key))
            {
                prop = JobProperties[key] as IJobProperty;
                if (phone == 0)
                {
                    CSPhone1BackupSent = true;
                    JobProperties.Remove(prop.Key);
                }
                else if (phone == 1)
                {
                    string newkey = PanelType.ID + "." + DBID_ALLEGRO_PHONES_BACKUPCS1;
                    IJobProperty newprop = new JobProperty(newkey, prop.Value, prop.Action);
                    JobProperties.Add(newprop);

                    JobProperties.Remove(prop.Key);
                }
            }
        }

        /// <summary>
        /// Moves ID.122 back to ID.114(1).122. The slot index is fixed at 1 because only phone 1's
        /// entry was flattened on the way in.
        /// </summary>
        protected virtual void ConvertPhoneSpecificValuesToDBValues()
        {
            if (JobProperties == null)
            {
                return;
            }

            IJobProperty prop = null;

            string key = PanelType.ID + "." + DBID_ALLEGRO_PHONES_BACKUPCS1;
            if (JobProperties.Contains(key))
            {
                prop = JobProperties[key] as IJobProperty;
                string newkey = PanelType.ID + "." + DBID_ALLEGRO_PHONES + "(1)."
                    + DBID_ALLEGRO_PHONES_BACKUPCS1;
                IJobProperty newprop = new JobProperty(newkey, prop.Value, prop.Action);
                JobProperties.Add(newprop);

                JobProperties.Remove(prop.Key);
            }
        }

        /// <summary>
        /// daysSincePowerUp is shared across all 100 slots by reference. The first event slot that
        /// still finds the DaysSincePowerUp key takes its value and removes the key, and later
        /// slots reuse that cached value.
        /// </summary>
        protected virtual void ConvertEventBasePropertiesToDatabaseValues()
        {
            object daysSincePowerUp = null;
            for (int i = 0; i < ALLEGRO_EVENTCOUNT; ++i)
            {
                ConvertEventSpecificPropertiesToDBValues(i, ref daysSincePowerUp);
            }
        }

        /// <summary>
        /// Clears the list and refills it so that entry i always belongs to slot i. A slot with a
        /// description key appends its own event, and an empty slot gets a blank placeholder here.
        /// After the loop the list holds exactly 100 entries.
        /// </summary>
        protected virtual void ConvertEventDatabaseValuesToBaseProperties()
        {
            AllegroEvents.Clear();
            for (int i = 0; i < ALLEGRO_EVENTCOUNT; ++i)
            {
                ConvertEventSpecificDBValuesToProperties(i);
                // Each slot adds at most one event, so Count equals i here only when this slot
                // added nothing. For example, an empty slot 3 leaves Count at 3, and the
                // placeholder then takes index 3.
                if (AllegroEvents.Count <= i)
                {
                    AllegroEvents.Add(new AllegroEvent());
                }
            }
        }

         /// <summary>
         /// A slot counts as present when its description key exists. The time and DaysSincePowerUp
         /// helper keys are added with a retrieve action when missing, so the outbound pass finds
         /// them. Their values come from a new event and are therefore null. DaysSincePowerUp is
         /// added once and shared by all slots.
         /// </summary>
         protected virtual void ConvertEventSpecificDBValuesToProperties(int eventnum)
        {
            if (JobProperties == null)
            {
                return;
            }

            IJobProperty prop = null;

            string key = PanelType.ID + "." + DBID_ALLEGRO_EVENTS + "(" + eventnum.ToString()
               + ")." + DBID_ALLEGRO_EVENT_DESC;

            if (JobProperties.Contains(key))
            {
                AllegroEvent allegroEvent = new AllegroEvent();

                string time_key = PanelType.ID + "." + DBID_ALLEGRO_EVENTS + "(" + eventnum.ToString()
                    + ")." + DBID_ALLEGRO_EVENT_TIME;

                if (false == JobProperties.Contains(time_key))
                {
                    prop = new JobProperty(time_key, 
                        allegroEvent.Time, PROPERTYACTION.PROPERTYACTION_RETRIEVE);
                    JobProperties.Add(prop);
                }

                if ( false == JobProperties.Contains(PanelType.ID + "."
                    + DBID_ALLEGRO_EVENT_DAYSSINCEPOWERUPSTRING ) )
                {
                    prop = new JobProperty(PanelType.ID + "."
                    + DBID_ALLEGRO_EVENT_DAYSSINCEPOWERUPSTRING,
                        allegroEvent.DaysSincePowerUp,
                        PROPERTYACTION.PROPERTYACTION_RETRIEVE);
                    JobProperties.Add(prop);
                }

                AllegroEvents.Add(allegroEvent);
            }
        }
         /// <summary>
         /// Rebuilds one event's panel values from its keys, converts them, and writes the results
         /// back only into keys that already existed. The event object comes from
         /// AllegroEvents[eventnum], so the list must already hold an entry for this slot.
         /// </summary>
         protected virtual void ConvertEventSpecificPropertiesToDBValues(int eventnum,
             ref object dayssincepower)
        {
            if (JobProperties == null)
            {
                return;
            }

            IJobProperty prop = null;

            string key = PanelType.ID + "." + DBID_ALLEGRO_EVENTS + "(" + eventnum.ToString()
                + ")." + DBID_ALLEGRO_EVENT_DESC;
            
            if (JobProperties.Contains(key))
            {
                AllegroEvent allegroEvent = AllegroEvents[eventnum];
                // These flags remember which optional keys exist, so the write-back below indexes
                // only keys that are present.
                bool levelexists = false;
                bool dateexists = false;
                bool userexists = false;

                prop = JobProperties[key] as IJobProperty;
                allegroEvent.EventDesc = prop.Value;

                key = PanelType.ID + "." + DBID_ALLEGRO_EVENTS + "(" + eventnum.ToString()
                    + ")." +DBID_ALLEGRO_EVENT_ARMINGLEVEL;
                if (JobProperties.Contains(key))
                {
                    levelexists = true;
                    prop = JobProperties[key] as IJobProperty;
                    allegroEvent.ArmLevel = prop.Value;
                }

                key = PanelType.ID + "." + DBID_ALLEGRO_EVENTS + "(" + eventnum.ToString()
                    + ")." + DBID_ALLEGRO_EVENT_DATETIME;
                if (JobProperties.Contains(key))
                {
                    dateexists = true;
                    prop = JobProperties[key] as IJobProperty;
                    allegroEvent.Date = prop.Value;
                }

                key = PanelType.ID + "." + DBID_ALLEGRO_EVENTS + "(" + eventnum.ToString()
                    + ")." + DBID_ALLEGRO_EVENT_USERNUMBER;
                if (JobProperties.Contains(key))
                {
                    userexists = true;
                    prop = JobProperties[key] as IJobProperty;
                    allegroEvent.UserNumber = prop.Value;
                }

                // The time key is read and then removed. The inbound pass creates it when it is
                // missing, and it is not written back.
                key = PanelType.ID + "." + DBID_ALLEGRO_EVENTS + "(" + eventnum.ToString()
                    + ")." + DBID_ALLEGRO_EVENT_TIME;
                if (JobProperties.Contains(key))
                {
                    prop = JobProperties[key] as IJobProperty;
                    allegroEvent.Time = prop.Value;
                    JobProperties.Remove(prop.Key);
                }

                // DaysSincePowerUp exists once for all events. The first slot that finds it caches
                // the value in dayssincepower and removes the key, and later slots fall back to
                // the cached value. That value stays null if no slot found the key.
                key = PanelType.ID + "." + DBID_ALLEGRO_EVENT_DAYSSINCEPOWERUPSTRING;
                if (JobProperties.Contains(key))
                {
                    prop = JobProperties[key] as IJobProperty;
                    allegroEvent.DaysSincePowerUp = prop.Value;
                    dayssincepower = prop.Value;
                    JobProperties.Remove(prop.Key);
                }
                else
                {
                    allegroEvent.DaysSincePowerUp = dayssincepower;
                }

                // The conversion may replace Date with a DateTime computed from the hex day
                // counts, or replace all four written values with a null or error marker.
                allegroEvent.ConvertEventPanelValuesToDatabaseValues();

                // The description key is indexed directly because its existence was checked at the
                // top of this method.
                prop = JobProperties[PanelType.ID + "." + DBID_ALLEGRO_EVENTS + "(" + eventnum.ToString()
                    + ")." + DBID_ALLEGRO_EVENT_DESC];
                prop.Value = allegroEvent.EventDesc;

                if (levelexists)
                {
                    prop = JobProperties[PanelType.ID + "." + DBID_ALLEGRO_EVENTS + "(" + eventnum.ToString()
                    + ")." + DBID_ALLEGRO_EVENT_ARMINGLEVEL];
                    prop.Value = allegroEvent.ArmLevel;
                }

                if (dateexists)
                {
                    prop = JobProperties[PanelType.ID + "." + DBID_ALLEGRO_EVENTS + "(" + eventnum.ToString()
                    + ")." + DBID_ALLEGRO_EVENT_DATETIME];
                    prop.Value = allegroEvent.Date;
                }

                if (userexists)
                {
                    prop = JobProperties[PanelType.ID + "." + DBID_ALLEGRO_EVENTS + "(" + eventnum.ToString()
                    + ")." + DBID_ALLEGRO_EVENT_USERNUMBER];
                    prop.Value = allegroEvent.UserNumber;
                }

                // The event is replaced in place, so later lookups by eventnum find the right
                // event.
                AllegroEvents.RemoveAt(eventnum);
                AllegroEvents.Insert(eventnum, allegroEvent);
            }
        }

         /// <summary>
         /// The three zone values start as null and are passed by reference. The first sensor slot
         /// that finds a panel-wide zone key removes it, and every later slot reuses the cached
         /// value.
         /// </summary>
         protected virtual void ConvertSensorBasePropertiesToDatabaseValues()
        {
            object HWZone = null;
            object TIMZone = null;
            object CTPZone = null;
            for ( int i = 0; i < ALLEGRO_SENSORCOUNT; ++i )
            {
                ConvertSensorSpecificPropertiesToDBValues( i, 
                    ref HWZone, ref TIMZone, ref CTPZone );
            }
        }

        /// <summary>
        /// Each slot with an ID key adds its sensor and each empty slot gets a placeholder, so the
        /// list ends with 20 entries matching slot numbers. Zone values from all sensors are merged
        /// through the ref arguments and then written once as panel-wide keys.
        /// </summary>
        protected virtual void ConvertSensorDatabaseValuesToBaseProperties()
        {
            object HWZone = null;
            object TIMZone = null;
            object CTPZone = null;
            bool sensorsExist = false;
            PROPERTYACTION action = PROPERTYACTION.PROPERTYACTION_RETRIEVE;

            AllegroSensors.Clear();
            for (int i = 0; i < ALLEGRO_SENSORCOUNT; ++i)
            {
                bool slotExists;
                PROPERTYACTION slotAction;
                ConvertSensorSpecificDBValuesToProperties(i, ref HWZone, ref TIMZone, ref CTPZone, out slotExists, out slotAction);
                if (slotExists)
                {
                    sensorsExist = true;
                    action = slotAction;
                }
                if (AllegroSensors.Count <= i)
                {
                    AllegroSensors.Add(new AllegroSensor());
                }
            }
            // Zone properties are added only when at least one sensor was found. The action is the
            // one from the last slot that had a sensor.
            if (sensorsExist)
            {
                AssignSensorZones(HWZone, TIMZone, CTPZone, action);
            }
        }

         /// <summary>
         /// Outbound counterpart of ConvertSensorSpecificDBValuesToProperties. It gathers the
         /// slot's property values into the cached sensor, converts them to database form, writes
         /// the results back into the keys that existed, and removes the helper keys.
         /// </summary>
         protected virtual void ConvertSensorSpecificPropertiesToDBValues(int sensorNum,
             ref object HWZone, ref object TIMZone, ref object CTPZone)
        {
            if (JobProperties == null)
            {
                return;
            }

            IJobProperty prop = null;

            string key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                + ")." + DBID_ALLEGRO_SENSORS_ID;
            if (JobProperties.Contains(key))
            {
                // This depends on the list filled by the database-to-property pass; a slot with an
                // ID now but none then gets a blank placeholder entry.
                AllegroSensor allegroSensor = AllegroSensors[sensorNum];
                // SensorIndex is set again because a placeholder entry has index 0 by default, and
                // the zone matching in the conversion compares zones against this index.
                allegroSensor.SensorIndex = sensorNum;
                bool NormalCloseExist = false;
                bool GroupExist = false;
                bool ProgrammedExist = false;
                bool SensorTypeExist = false;

                prop = JobProperties[key] as IJobProperty;
                allegroSensor.SensorID = prop.Value;
                PROPERTYACTION action = prop.Action;

                key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                    + ")." + DBID_ALLEGRO_SENSORS_GROUPID;
                if (JobProperties.Contains(key))
                {
                    GroupExist = true;
                    prop = JobProperties[key] as IJobProperty;
                    allegroSensor.Group = prop.Value;
                }

                key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                    + ")." + DBID_ALLEGRO_SENSORS_PROGRAMMED;
                if (JobProperties.Contains(key))
                {
                    ProgrammedExist = true;
                    prop = JobProperties[key] as IJobProperty;
                    allegroSensor.Programmed = prop.Value;
                }

                key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                    + ")." + DBID_ALLEGRO_SENSORS_NORMALCLOSED;
                if (JobProperties.Contains(key))
                {
                    NormalCloseExist = true;
                    prop = JobProperties[key] as IJobProperty;
                    allegroSensor.NormalClose = prop.Value;
                }

                key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                    + ")." + DBID_ALLEGRO_SENSORS_TYPEID;
                // In property form the type key carries the RF format, so it is read into RFFormat
                // here. The conversion rebuilds the database sensor type, which is written to the
                // same key below.
                if (JobProperties.Contains(key))
                {
                    SensorTypeExist = true;
                    prop = JobProperties[key] as IJobProperty;
                    allegroSensor.RFFormat = prop.Value;
                }

                // TIMZone, CTPZone and HWZone each hold a slot number rather than a per-slot flag.
                // The conversion compares them with SensorIndex to decide whether this slot is a
                // DTIM, CTP or hardwired sensor; for example, HWZone 5 can make only slot 5
                // hardwired.
                key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS_TIMZONESTRING;
                if (JobProperties.Contains(key))
                {
                    prop = JobProperties[key] as IJobProperty;
                    allegroSensor.TIMZone = prop.Value;
                    TIMZone = prop.Value;
                    JobProperties.Remove(prop.Key);
                }
                else
                {
                    allegroSensor.TIMZone = TIMZone;
                }

                key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS_CTPZONESTRING;
                if (JobProperties.Contains(key))
                {
                    prop = JobProperties[key] as IJobProperty;
                    allegroSensor.CTPZone = prop.Value;
                    CTPZone = prop.Value;
                    JobProperties.Remove(prop.Key);
                }
                else
                {
                    allegroSensor.CTPZone = CTPZone;
                }

                key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS_HWZONESTRING;
                if (JobProperties.Contains(key))
                {
                    prop = JobProperties[key] as IJobProperty;
                    allegroSensor.HWZone = prop.Value;
                    HWZone = prop.Value;
                    JobProperties.Remove(prop.Key);
                }
                else
                {
                    allegroSensor.HWZone = HWZone;
                }

                // DeviceType and EncryptionKey are per-slot helper keys added on the way in. They
                // are read into the sensor and removed here, so they are gone before
                // serialization.
                key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                    + ")." + DBID_ALLEGRO_SENSORS_DEVICETYPESTRING;
                if (JobProperties.Contains(key))
                {
                    prop = JobProperties[key] as IJobProperty;
                    allegroSensor.DeviceType = prop.Value;
                    JobProperties.Remove(prop.Key);
                }

                key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                    + ")." + DBID_ALLEGRO_SENSORS_ENCRYPTIONKEYSTRING;
                if (JobProperties.Contains(key))
                {
                    prop = JobProperties[key] as IJobProperty;
                    allegroSensor.EncryptionKey = prop.Value;
                    JobProperties.Remove(prop.Key);
                }

                // The conversion may rewrite SensorID into its prefixed database form, set
                // SensorType from the zones, blank the sensor, or copy an error value into every
                // field.
                allegroSensor.ConvertSensorPanelValuesToDatabaseValues();

                // The ID key was checked at the top, so it is indexed directly. The other fields
                // are written back only when their keys were present.
                IJobProperty phoneprop = JobProperties[PanelType.ID
                    + "."
                    + DBID_ALLEGRO_SENSORS
                    + "(" + sensorNum.ToString()
                    + ")." + DBID_ALLEGRO_SENSORS_ID];
                phoneprop.Value = allegroSensor.SensorID;

                if (GroupExist)
                {
                    phoneprop = JobProperties[PanelType.ID
                        + "."
                        + DBID_ALLEGRO_SENSORS
                        + "(" + sensorNum.ToString()
                        + ")." + DBID_ALLEGRO_SENSORS_GROUPID];
                    phoneprop.Value = allegroSensor.Group;
                }

                if (ProgrammedExist)
                {
                    phoneprop = JobProperties[PanelType.ID
                        + "."
                        + DBID_ALLEGRO_SENSORS
                        + "(" + sensorNum.ToString()
                        + ")." + DBID_ALLEGRO_SENSORS_PROGRAMMED];
                    phoneprop.Value = allegroSensor.Programmed;
                }

                if (NormalCloseExist)
                {
                    phoneprop = JobProperties[PanelType.ID
                        + "."
                        + DBID_ALLEGRO_SENSORS
                        + "(" + sensorNum.ToString()
                        + ")." + DBID_ALLEGRO_SENSORS_NORMALCLOSED];
                    phoneprop.Value = allegroSensor.NormalClose;
                }

                if (SensorTypeExist)
                {
                    phoneprop = JobProperties[PanelType.ID
                        + "." + DBID_ALLEGRO_SENSORS
                        + "(" + sensorNum.ToString()
                        + ")." + DBID_ALLEGRO_SENSORS_TYPEID];
                    // SensorType, not RFFormat, goes back into the type key, which undoes the swap
                    // made on the way in.
                    phoneprop.Value = allegroSensor.SensorType;
                }

                AllegroSensors.RemoveAt(sensorNum);
                AllegroSensors.Insert(sensorNum, allegroSensor);
            }
         }
        /// <summary>
        /// Builds the panel form of one sensor slot. The out values are set first, so they hold
        /// defaults even on the early return. The sensor is decoded only when the ID key's action
        /// is assign; other actions only get the helper keys added and the sensor stored with null
        /// fields.
        /// </summary>
        [System.CLSCompliantAttribute(false)]
        protected virtual void ConvertSensorSpecificDBValuesToProperties(int sensorNum,
            ref object HWZone, ref object TIMZone, ref object CTPZone, out bool sensorsExist, 
            out PROPERTYACTION action)
        {
            IJobProperty prop = null;
            action = PROPERTYACTION.PROPERTYACTION_RETRIEVE;
            sensorsExist = false;

            if (JobProperties == null)
            {
                return;
            }

            string key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                + ")." + DBID_ALLEGRO_SENSORS_ID;

            if (JobProperties.Contains(key))
            {
                sensorsExist = true;
                AllegroSensor allegroSensor = new AllegroSensor();
                allegroSensor.SensorIndex = sensorNum;
                bool NormalCloseExist = false;
                bool GroupExist = false;
                bool ProgrammedExist = false;
                bool SensorTypeExist = false;

                prop = JobProperties[key] as IJobProperty;
                allegroSensor.SensorID = prop.Value;
                action = prop.Action;

                // Only assign entries have their fields decoded. For other actions the sensor
                // keeps null fields, so the helper keys added below start out null.
                if (action == PROPERTYACTION.PROPERTYACTION_ASSIGN)
                {
                    key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                        + ")." + DBID_ALLEGRO_SENSORS_PROGRAMMED;
                    if (JobProperties.Contains(key))
                    {
                        ProgrammedExist = true;
                        prop = JobProperties[key] as IJobProperty;
                        allegroSensor.Programmed = prop.Value;
                    }

                    key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                        + ")." + DBID_ALLEGRO_SENSORS_GROUPID;
                    if (JobProperties.Contains(key))
                    {
                        GroupExist = true;
                        prop = JobProperties[key] as IJobProperty;
                        allegroSensor.Group = prop.Value;
                    }

                    key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                        + ")." + DBID_ALLEGRO_SENSORS_TYPEID;
                    if (JobProperties.Contains(key))
                    {
                        SensorTypeExist = true;
                        prop = JobProperties[key] as IJobProperty;
                        // Here the type key's value goes into SensorType, its database meaning.
                        // After decoding, the key receives RFFormat instead.
                        allegroSensor.SensorType = prop.Value;
                    }

                    key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                        + ")." + DBID_ALLEGRO_SENSORS_NORMALCLOSED;
                    if (JobProperties.Contains(key))
                    {
                        NormalCloseExist = true;
                        prop = JobProperties[key] as IJobProperty;
                        allegroSensor.NormalClose = prop.Value;
                    }

                    // Decoding splits the database SensorID into device type, ID, key and RF
                    // format. For DTIM, CTP or hardwired types it sets the matching zone to this
                    // slot's index. It blanks the sensor when any field has the wrong type.
                    allegroSensor.ConvertSensorDatabaseValuesToPanelValues();

                    // Merges this slot's zone into the running value: an empty accumulator takes
                    // any non-empty zone, and a byte zone replaces whatever is there. With
                    // hardwired sensors in slots 4 and 7 the result is 7. A non-byte value only
                    // fills an empty accumulator and never replaces one.
                    if (!allegroSensor.TIMZone.VariantIsEmpty())
                    {
                        if (TIMZone.VariantIsEmpty())
                        {
                            TIMZone = allegroSensor.TIMZone;
                        }
                        else
                        {
                            if (allegroSensor.TIMZone is System.Byte)
                            {
                                // if already exist overwrite it with the correct data
                                TIMZone = allegroSensor.TIMZone;
                            }
                        }
                    }

                    if (!allegroSensor.CTPZone.VariantIsEmpty())
                    {
                        if (CTPZone.VariantIsEmpty())
                        {
                            CTPZone = allegroSensor.CTPZone;
                        }
                        else
                        {
                            if (allegroSensor.CTPZone is System.Byte)
                            {
                                // if already exist overwrite it with the correct data
                                CTPZone = allegroSensor.CTPZone;
                            }
                        }
                    }

                    if (!allegroSensor.HWZone.VariantIsEmpty())
                    {
                        if (HWZone.VariantIsEmpty())
                        {
                            HWZone = allegroSensor.HWZone;
                        }
                        else
                        {
                            if (allegroSensor.HWZone is System.Byte)
                            {
                                // if already exist overwrite it with the correct data
                                HWZone = allegroSensor.HWZone;
                            }
                        }
                    }
                }

                // Helper keys are added only if missing, using the slot's action. For non-assign
                // slots their values are null because nothing was decoded.
                key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                    + ")." + DBID_ALLEGRO_SENSORS_DEVICETYPESTRING;
                if (false == JobProperties.Contains(key))
                {
                    prop = new JobProperty(key, allegroSensor.DeviceType, action);
                    JobProperties.Add(prop);
                }

                key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                    + ")." + DBID_ALLEGRO_SENSORS_ENCRYPTIONKEYSTRING;
                if (false == JobProperties.Contains(key))
                {
                    prop = new JobProperty(key, allegroSensor.EncryptionKey, action);
                    JobProperties.Add(prop);
                }

                // Writes the decoded values back into the keys that existed, for assign entries
                // only.
                if (action == PROPERTYACTION.PROPERTYACTION_ASSIGN)
                {
                    IJobProperty phoneprop = JobProperties[PanelType.ID
                        + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                        + ")." + DBID_ALLEGRO_SENSORS_ID];
                    phoneprop.Value = allegroSensor.SensorID;

                    if (GroupExist)
                    {
                        phoneprop = JobProperties[PanelType.ID
                            + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                            + ")." + DBID_ALLEGRO_SENSORS_GROUPID];
                        phoneprop.Value = allegroSensor.Group;
                    }

                    if (ProgrammedExist)
                    {
                        phoneprop = JobProperties[PanelType.ID
                            + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                            + ")." + DBID_ALLEGRO_SENSORS_PROGRAMMED];
                        phoneprop.Value = allegroSensor.Programmed;
                    }

                    if (NormalCloseExist)
                    {
                        phoneprop = JobProperties[PanelType.ID
                            + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                            + ")." + DBID_ALLEGRO_SENSORS_NORMALCLOSED];
                        phoneprop.Value = allegroSensor.NormalClose;
                    }
                    if (SensorTypeExist)
                    {
                        phoneprop = JobProperties[PanelType.ID
                            + "." + DBID_ALLEGRO_SENSORS + "(" + sensorNum.ToString()
                            + ")." + DBID_ALLEGRO_SENSORS_TYPEID];
                        // The type key now carries RFFormat, and
                        // ConvertSensorSpecificPropertiesToDBValues reads it back into RFFormat.
                        phoneprop.Value = allegroSensor.RFFormat;
                    }
                }
                // Sensors are appended in slot order and a skipped slot gets a placeholder, so the
                // list index matches sensorNum; the reverse conversion indexes the list by
                // sensorNum.
                AllegroSensors.Add(allegroSensor);
            }
        }

        /// <summary>
        /// Adds the three panel-wide zone keys with the merged values and the given action. A key
        /// that already exists keeps its value, so this never overwrites a zone.
        /// </summary>
        [System.CLSCompliantAttribute(false)]
        protected void AssignSensorZones(object HWZone, object TIMZone, object CTPZone, 
            PROPERTYACTION action)
        {
            if (JobProperties == null)
            {
                return;
            }

            IJobProperty prop = null;
            string key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS_TIMZONESTRING;
            if (false == JobProperties.Contains(key))
            {
                prop = new JobProperty(key, TIMZone, action);
                JobProperties.Add(prop);
            }

            key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS_CTPZONESTRING;
            if (false == JobProperties.Contains(key))
            {
                prop = new JobProperty(key, CTPZone, action);
                JobProperties.Add(prop);
            }

            key = PanelType.ID + "." + DBID_ALLEGRO_SENSORS_HWZONESTRING;
            if (false == JobProperties.Contains(key))
            {
                prop = new JobProperty(key, HWZone, action);
                JobProperties.Add(prop);
            }
        }

        #endregion
        #region AllegroEvent class
        /// <summary>
        /// Holds one event's fields as untyped values, which may be real data, error objects or
        /// null markers. Only the panel-to-database direction has logic.
        /// </summary>
        public class AllegroEvent
        {
            #region Constants
            /// <summary>
            /// Marker written into arm level, user number and description for a null event.
            /// </summary>
            protected const byte SENSOR_NULL0XFF_BYTE = 0xff;
            #endregion
            #region Member Variables
            protected int m_Index;
            protected object m_EventDesc = null;
            protected object m_ArmLevel = null;
            protected object m_Date = null;
            protected object m_Time = null;
            protected object m_UserNumber = null;
            protected object m_DaysSincePowerUp = null;
            #endregion
            #region Constructors - Destructor
            public AllegroEvent()
            {
                m_Index = 0;
                m_EventDesc = null;
                m_Date = null;
                m_ArmLevel = null;
                m_Time = null;
                m_UserNumber = null;
                m_DaysSincePowerUp = null;
            }
            #endregion
            #region Properties
            public int Index
            {
                get { return m_Index; }
                set { m_Index = value; }
            }
            public object DaysSincePowerUp
            {
                get { return m_DaysSincePowerUp;  }
                set { m_DaysSincePowerUp = value; }
            }
            public object EventDesc
            {
                get { return m_EventDesc;  }
                set { m_EventDesc = value; }
            }
            public object ArmLevel
            {
                get { return m_ArmLevel;  }
                set { m_ArmLevel = value; }
            }
            public object Date
            {
                get { return m_Date;  }
                set { m_Date = value; }
            }
            public object Time
            {
                get { return m_Time;  }
                set { m_Time = value; }
            }
            public object UserNumber
            {
                get { return m_UserNumber;  }
                set { m_UserNumber = value; }
            }
            #endregion
            #region Conversion Functions
            /// <summary>
            /// Does nothing unless CalculateEventDate succeeds, because its failure paths have
            /// already replaced the fields with a null or error event. On success, three usable
            /// values are kept only if all are bytes, and any other usable type gives a null event.
            /// Otherwise the first error among description, arm level and user number spreads to
            /// all four fields, and unusable non-error values give a null event.
            /// </summary>
            public virtual void ConvertEventPanelValuesToDatabaseValues()
            {
                if ( CalculateEventDate() )
                {
                    if ( EventDesc.VariantIsUsable() &&
                         ArmLevel.VariantIsUsable() &&
                         UserNumber.VariantIsUsable() )
                    {
                         // A single non-byte field nulls the whole event. For example, a string
                         // description with a byte level and a byte user number still nulls all
                         // three.
                         if (!(EventDesc is System.Byte) ||
                            !(ArmLevel is System.Byte) ||
                            !(UserNumber is System.Byte))
                        {
                            ChangeToNullEvent();

                        }
                    }
                    else if ( EventDesc.VariantIsSerializableError() )
                    {
                        ChangeToEventError( EventDesc );
                    }
                    else if ( ArmLevel.VariantIsSerializableError() )
                    {
                        ChangeToEventError( ArmLevel );
                    }
                    else if ( UserNumber.VariantIsSerializableError() )
                    {
                        ChangeToEventError( UserNumber );
                    }
                    else
                    {
                        ChangeToNullEvent();
                    }
                }
            }
            public virtual void ConvertEventDatbaseValuesToPanelValues()
            {}
            /// <summary>
            /// Returns true only after replacing Date with a DateTime. Every false return has
            /// already turned the event into a null or error event.
            /// </summary>
            protected virtual bool CalculateEventDate()
            {
                if (Date.VariantIsUsable() && 
                    Time.VariantIsUsable()  &&
                    DaysSincePowerUp.VariantIsUsable() )
                {

                    // Time must be a DateTime and both day counts must be strings. Any other mix
                    // of usable types gives a null event.
                    if (Time is DateTime
                    && Date is string
                    && DaysSincePowerUp is string
                    )                    
                    {
                        if ( DateTools.IsNullDateTime(Time) ||
                             Date.VariantIsBlankString() ||
                             DaysSincePowerUp.VariantIsBlankString() )
                        {
                            ChangeToNullEvent();
                        }
                        else
                        {
                            // Both counts are hexadecimal text, and Convert.ToInt32 with base 16
                            // throws FormatException for non-hex text. Example: Date "0A" (10) and
                            // DaysSincePowerUp "0F" (15) give powerdays 5, so a time of 14:30
                            // yields today at 14:30 minus five days.
                            Int32 days = Convert.ToInt32(Date.ToString(), 16);
                            Int32 powerdays = Convert.ToInt32(DaysSincePowerUp.ToString(), 16) - days;
                            TimeSpan ts = new TimeSpan(powerdays, 0, 0, 0, 0);
                            DateTime time = Convert.ToDateTime(Time);
                            // Only hour and minute come from Time, the day is today's date and
                            // seconds are zero. If Date exceeds DaysSincePowerUp, powerdays is
                            // negative and the subtraction moves the result forward.
                            DateTime dt = new DateTime(DateTime.Now.Year, DateTime.Now.Month,
                                DateTime.Now.Day, time.Hour, time.Minute, 0);
                            dt = dt.Subtract(ts);
                            Date = dt;
                            return true;
                        }
                    }
                    else
                    {
                        ChangeToNullEvent();
                    }
                }
                else if ( Time.VariantIsSerializableError() )
                {
                    ChangeToEventError( Time );
                }
                else if ( Date.VariantIsSerializableError() )
                {
                    ChangeToEventError( Date);
                }
                else if ( DaysSincePowerUp.VariantIsSerializableError() )
                {
                    ChangeToEventError(DaysSincePowerUp);
                }
                else
                {
                    ChangeToNullEvent();
                }
                return false;
            }
            /// <summary>
            /// Marks the event as empty with a null date and 0xFF in the three byte fields. Time
            /// and DaysSincePowerUp are left unchanged, and the parser does not write them back.
            /// </summary>
            protected void ChangeToNullEvent()
            {
                Date = DateTools.ConvertToNullDateTime();
                ArmLevel = SENSOR_NULL0XFF_BYTE;
                UserNumber = SENSOR_NULL0XFF_BYTE;
                EventDesc = SENSOR_NULL0XFF_BYTE;
            }
            /// <summary>
            /// Copies one error object into all four written fields, so the failure reaches every
            /// key of the event.
            /// </summary>
            protected void ChangeToEventError( object errorobj )
            {
                Date = errorobj;
                ArmLevel = errorobj;
                UserNumber = errorobj;
                EventDesc = errorobj;
            }
            #endregion
        }
        #endregion
        #region AllegroSensor Class
        /// <summary>
        /// Holds one sensor slot's fields. Database form packs device type, ID and encryption key
        /// into one prefixed SensorID string with a separate sensor type. Panel form keeps those
        /// parts apart and expresses the type through RFFormat and a zone per type.
        /// </summary>
        public class AllegroSensor
        {
            #region Constants
            /// <summary>
            /// The fixed ID of a hardwired sensor and the prefix that marks it in database form.
            /// </summary>
            protected const string ALLEGRO_HW_SENSOR = "FFFFFF";
            protected const string ALLEGRO_HW_PREFIX = "F";

            /// <summary>
            /// Database sensor types. RF is the default, and each of the other three corresponds to
            /// HWZone, TIMZone or CTPZone being equal to the slot index.
            /// </summary>
            protected const byte ALLEGRO_SENSORTYPE_RF = 0;
            protected const byte ALLEGRO_SENSORTYPE_HW = 1;
            protected const byte ALLEGRO_SENSORTYPE_DTIM = 2;
            protected const byte ALLEGRO_SENSORTYPE_CTP = 3;
            protected const byte ALLEGRO_NULLBYTE_FF = 255;

            /// <summary>
            /// RF formats chosen by the prefix of the database SensorID.
            /// </summary>
            protected const byte SENSOR_ALLEGRO_UNUSED_FORMAT = 0;
            protected const byte SENSOR_ALLEGRO_LEARNMODE_FORMAT = 1;
            protected const byte SENSOR_ALLEGRO_80_ENCRYPTED_FORMAT = 2;
            protected const byte SENSOR_ALLEGRO_80_UNENCRYPTED_FORMAT = 3;

            /// <summary>
            /// Length rules checked by ParseSensorIDFromDatabase and CalculateSensorIDForDatabase:
            /// 6 for the panel SensorID, 8 for the short prefixed forms, and 13 and 16 for the two
            /// forms that also carry an eight-character key.
            /// </summary>
            protected const string SENSOR_ALLEGRO_HW_DEVICETYPE = "62";
            protected const int SENSOR_DEFAULTLENGTH = 6;
            protected const int SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_LENGTH = 16;
            protected const int SENSOR_LENGTH_8 = 8;
            protected const int SENSOR_ENCRYPTIONKEY_LENGTH = 8;
            protected const int SENSOR_DEVICETYPE_LENGTH = 2;
            protected const int SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_LENGTH = 13;
            protected const byte SENSOR_MAX_UNEXTENDED_DEVICE_TYPE = 0x0f;
            
            /// <summary>
            /// Fixed key compared against EncryptionKey to choose the H form, and assigned by the
            /// parser for the H prefix.
            /// </summary>
            protected const string SENSOR_WEAKLYENCRYPTEDKEY = "77456B48";
            /// <summary>
            /// Four-character pad that marks the strong one-way form in the last four characters of
            /// a panel ID.
            /// </summary>
            protected const string SENSOR_STRONGLY_ENCRYPTED_ONEWAY = "0000";
            /// <summary>
            /// Three of these constants are "*". The parser tells the learn-mode form (length 8)
            /// from the strong one-way form (length 13) by length alone.
            /// </summary>
            protected const string SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX = "*";
            protected const string SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_PREFIX = "K";
            protected const string SENSOR_WEAKLY_80BIT_ENCRYPTED_PREFIX = "H";
            protected const string SENSOR_80BIT_UNENCRYPTED_PREFIX = "J";
            protected const string SENSOR_63BIT_UNENCRYPTED_PREFIX = "*";
            protected const string SENSOR_FILLER_ZERO = "0";

            /// <summary>
            /// Key written for the unencrypted, learn-mode and hardwired forms, none of which
            /// carries its own key.
            /// </summary>
            protected const string SENSOR_NULL_ENCRYPTION_KEY = "FFFFFFFF";
            protected const string SENSOR_NULL_DEVICETYPE = "FF";

            #endregion
            #region MemberVariables
            /// <summary>
            /// Slot number from 0 to 19. It is compared against zone values and used as the zone
            /// value for typed sensors.
            /// </summary>
            protected int m_SensorIndex;
            protected object m_Programmed;
            protected object m_TIMZone;
            protected object m_SensorID;
            protected object m_Group;
            protected object m_Bypassed;
            protected object m_CTPZone;
            protected object m_HWZone;
            protected object m_RFZone;
            protected object m_SensorType;
            protected object m_RFFormat;
            protected object m_NormalClose;
            protected object m_EncryptionKey;
            protected object m_DeviceType;
            #endregion

            #region Constructor - Destructor
            public AllegroSensor()
            {
                m_SensorIndex = 0;
                m_Programmed = null;
                m_SensorID = null;
                m_Group = null;
                m_TIMZone = null;
                m_CTPZone = null;
                m_RFZone = null;
                m_HWZone = null;
                m_SensorType = null;
                m_RFFormat = null;
                m_NormalClose = null;
                m_Bypassed = null;
                m_EncryptionKey = null;
                m_DeviceType = null;
            }
            #endregion
            #region Properties
            public int SensorIndex
            {
                get { return m_SensorIndex; }
                set { m_SensorIndex = value; }
            }
            public object SensorID
            {
                get { return m_SensorID; }
                set { m_SensorID = value; }
            }
            public object DeviceType
            {
                get { return m_DeviceType; }
                set { m_DeviceType = value; }
            }
            public object EncryptionKey
            {
                get { return m_EncryptionKey; }
                set { m_EncryptionKey = value; }
            }
            public object Programmed
            {
                get { return m_Programmed; }
                set { m_Programmed = value; }
            }
            public object Group
            {
                get { return m_Group; }
                set { m_Group = value; }
            }
            public object TIMZone
            {
                get { return m_TIMZone; }
                set { m_TIMZone = value; }
            }
            public object RFZone
            {
                get { return m_RFZone; }
                set { m_RFZone = value; }
            }
            public object NormalClose
            {
                get { return m_NormalClose; }
                set { m_NormalClose = value; }
            }
            public object RFFormat
            {
                get { return m_RFFormat; }
                set { m_RFFormat = value; }
            }
            public object SensorType
            {
                get { return m_SensorType; }
                set { m_SensorType = value; }
            }
            public object CTPZone
            {
                get { return m_CTPZone; }
                set { m_CTPZone = value; }
            }
            public object HWZone
            {
                get { return m_HWZone; }
                set { m_HWZone = value; }
            }
            public object Bypassed
            {
                get { return m_Bypassed; }
                set { m_Bypassed = value; }
            }
            #endregion
            #region ConversionFunctions
            /// <summary>
            /// Turns panel values into database values. The first error found among the zones,
            /// group, normal-closed, device type and key wins and is copied to every field before
            /// the normal cases are checked. Nothing changes when Programmed is neither a bool nor
            /// an error, or when SensorID or RFFormat has an unexpected non-error type.
            /// </summary>
            public void ConvertSensorPanelValuesToDatabaseValues()
            {
                if (HWZone.VariantIsSerializableError())
                {
                    AssignErrorCode(HWZone);
                    return;
                }
                if (TIMZone.VariantIsSerializableError())
                {
                    AssignErrorCode(TIMZone);
                    return;
                }
                if (CTPZone.VariantIsSerializableError())
                {
                    AssignErrorCode(CTPZone);
                    return;
                }
                if (Group.VariantIsSerializableError())
                {
                    AssignErrorCode(Group);
                    return;
                }
                if (NormalClose.VariantIsSerializableError())
                {
                    AssignErrorCode(NormalClose);
                    return;
                }
                if (DeviceType.VariantIsSerializableError())
                {
                    AssignErrorCode(DeviceType);
                    return;
                }
                if (EncryptionKey.VariantIsSerializableError())
                {
                    AssignErrorCode(EncryptionKey);
                    return;
                }

                if (Programmed is System.Boolean)
                {
                    // Do not check IsUsable to iterate through error values
                    if (SensorID is string)
                    {
                        if (RFFormat is byte)
                        {
                            if (Convert.ToBoolean(Programmed))
                            {
                                // A programmed sensor with an ID starts as RF, a matching TIMZone
                                // or CTPZone can change its type, and then the prefixed ID is
                                // rebuilt. If DeviceType or EncryptionKey is not a string, the ID
                                // is left in panel form.
                                if (false == SensorID.VariantIsBlankString())
                                {
                                    SensorType = ALLEGRO_SENSORTYPE_RF;
                                    ConvertPanelSensorTypeToDBSensorType();

                                    if (DeviceType is string
                                        && EncryptionKey is string
                                        && false == CalculateSensorIDForDatabase())
                                    {
                                        SetToBlankDBSensor();
                                    }
                                }
                                else
                                {
                                    // An empty ID can still be a hardwired sensor when the format
                                    // is unused and HWZone names this slot. For slot 5 that needs
                                    // HWZone to be byte 5, and the ID then becomes the fixed
                                    // hardwired string.
                                    if (Convert.ToByte(RFFormat) == SENSOR_ALLEGRO_UNUSED_FORMAT
                                        && HWZone is byte
                                        && Convert.ToByte(HWZone) == Convert.ToByte(SensorIndex))
                                    {
                                        SensorType = ALLEGRO_SENSORTYPE_HW;
                                        SensorID = ALLEGRO_HW_SENSOR;
                                    }
                                    else
                                    {
                                        SetToBlankDBSensor();
                                    }
                                }
                            }
                            else
                            {
                                SetToBlankDBSensor();
                            }
                        }
                        else if (RFFormat.VariantIsSerializableError())
                        {
                            AssignErrorCode(RFFormat);
                            return;
                        }
                    }
                    else if (SensorID.VariantIsSerializableError())
                    {
                        AssignErrorCode(SensorID);
                        return;
                    }
                }
                else if (Programmed.VariantIsSerializableError())
                {
                    AssignErrorCode(Programmed);
                }
            }

            /// <summary>
            /// Turns database values into panel values. Conditions are checked left to right and
            /// stop at the first failure, so ParseSensorIDFromDatabase runs only for a programmed,
            /// well-typed sensor. RFFormat is tested after the parse because the parse sets it. Any
            /// failure blanks the sensor, while a non-bool Programmed leaves everything unchanged.
            /// </summary>
            public void ConvertSensorDatabaseValuesToPanelValues()
            {
                if (Programmed is System.Boolean)
                {
                    if (Convert.ToBoolean(Programmed)
                        && SensorID is string
                        && false == SensorID.VariantIsBlankString()
                        && Group is byte
                        && NormalClose is bool
                        && SensorType is byte
                        && ParseSensorIDFromDatabase()
                        && RFFormat is byte)
                    {
                        ConvertDBSensorTypeToPanelSensorType();
                    }
                    else
                    {
                        SetToBlankPanelSensor();
                    }
                }
            }

            /// <summary>
            /// Splits the prefixed database ID by its first character. Each case checks the length
            /// before assigning anything, so a false return leaves the fields as they were. On
            /// success the panel ID is always six characters long.
            /// </summary>
            protected bool ParseSensorIDFromDatabase()
            {
                UInt32 nSensorIDLength = (UInt32)SensorID.ToString().Length;
                // A UInt32 length cannot be negative, so this only catches an empty string, for
                // which Substring would otherwise throw.
                if (nSensorIDLength <= 0)
                {
                    return false;
                }

                string prefix = SensorID.ToString().Substring(0, 1);

                string sSensorIDTemp = SensorID.ToString();

                // Find out if this is a strongly encrypted sensor
                switch (prefix)
                {
                    // Example: "JAB12345" gives DeviceType "AB", SensorID "123450" with a filler
                    // zero, the null key and the unencrypted format.
                    case SENSOR_80BIT_UNENCRYPTED_PREFIX:
                        if (nSensorIDLength != SENSOR_LENGTH_8)
                            return false;

                        DeviceType = sSensorIDTemp.Substring(1, 2);
                        SensorID = sSensorIDTemp.Substring(3, 5);
                        SensorID = String.Concat(SensorID, SENSOR_FILLER_ZERO);
                        EncryptionKey = SENSOR_NULL_ENCRYPTION_KEY;
                        RFFormat = SENSOR_ALLEGRO_80_UNENCRYPTED_FORMAT;
                        break;

                    // Same layout as the unencrypted case, but the key is the fixed weak-key
                    // constant and the format is encrypted.
                    case SENSOR_WEAKLY_80BIT_ENCRYPTED_PREFIX:
                        if (nSensorIDLength != SENSOR_LENGTH_8)
                            return false;

                        DeviceType = sSensorIDTemp.Substring(1, 2);
                        SensorID = sSensorIDTemp.Substring(3, 5);
                        SensorID = String.Concat(SensorID, SENSOR_FILLER_ZERO);
                        EncryptionKey = SENSOR_WEAKLYENCRYPTEDKEY;
                        RFFormat = SENSOR_ALLEGRO_80_ENCRYPTED_FORMAT;
                        break;

                    // Example: "K" + "AB" + "12345" + an eight-character key (16 characters in
                    // all) gives DeviceType "AB", SensorID "123450" and the key taken from index
                    // 8.
                    case SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_PREFIX:
                        {
                            if (nSensorIDLength != SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_LENGTH)
                                return false;

                            DeviceType = sSensorIDTemp.Substring(1, 2);
                            SensorID = sSensorIDTemp.Substring(3, 5);
                            SensorID = String.Concat(SensorID, SENSOR_FILLER_ZERO);
                            EncryptionKey = sSensorIDTemp.Substring(8, 8);
                            RFFormat = SENSOR_ALLEGRO_80_ENCRYPTED_FORMAT;
                        }
                        break;

                    case SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX:
                        {
                            // In the learn-mode form, the three character pairs after the first
                            // two characters are stored in reverse. "*0563412" gives SensorID
                            // "123456" from the pairs at indexes 6, 4 and 2, and DeviceType "05"
                            // from characters 1 and 2.
                            if (nSensorIDLength == SENSOR_LENGTH_8)
                            {
                                DeviceType = sSensorIDTemp.Substring(1, 2);
                                SensorID = sSensorIDTemp.Substring(6, 2);
                                SensorID = String.Concat(SensorID, sSensorIDTemp.Substring(4, 2));
                                SensorID = String.Concat(SensorID, sSensorIDTemp.Substring(2, 2));
                                EncryptionKey = SENSOR_NULL_ENCRYPTION_KEY;
                                RFFormat = SENSOR_ALLEGRO_LEARNMODE_FORMAT;
                                break;
                            }

                            // The strong one-way form is "*" + device type + two ID characters +
                            // an eight-character key. The ID is padded with "0000" to six
                            // characters.
                            if (nSensorIDLength != SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_LENGTH)
                                return false;


                            DeviceType = sSensorIDTemp.Substring(1, 2);
                            SensorID = sSensorIDTemp.Substring(3, 2);
                            SensorID = String.Concat(SensorID, SENSOR_STRONGLY_ENCRYPTED_ONEWAY);
                            EncryptionKey = sSensorIDTemp.Substring(5, 8);
                            RFFormat = SENSOR_ALLEGRO_80_ENCRYPTED_FORMAT;
                        }
                        break;

                    // In the hardwired form, any six-character ID starting with F becomes the
                    // fixed hardwired ID, device type and unused format.
                    case ALLEGRO_HW_PREFIX:
                        {
                            if (nSensorIDLength != SENSOR_DEFAULTLENGTH)
                                return false;
                            DeviceType = SENSOR_ALLEGRO_HW_DEVICETYPE;
                            SensorID = ALLEGRO_HW_SENSOR;
                            EncryptionKey = SENSOR_NULL_ENCRYPTION_KEY;
                            RFFormat = SENSOR_ALLEGRO_UNUSED_FORMAT;
                        }
                        break;

                    default:
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Inverse of ParseSensorIDFromDatabase. It needs a six-character panel ID and an
            /// RFFormat that converts to a byte, and SensorID changes only on success.
            /// </summary>
            protected bool CalculateSensorIDForDatabase()
            {
                string sSensorID = "";
                if (SENSOR_DEFAULTLENGTH != SensorID.ToString().Length)
                {
                    return false;
                }

                string defaultSensorID = SensorID.ToString();

                // Without a key, only the learn-mode and unencrypted formats are valid.
                if (EncryptionKey.VariantIsBlankString())
                {
                    if (Convert.ToByte(RFFormat) == SENSOR_ALLEGRO_LEARNMODE_FORMAT)
                    {
                        sSensorID = SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX;
                        // PanelDeviceTypeId = 0 thru 15 --> Aux 1-byte
                        // PanelDeviceTypeId = 16 thru 31 --> Radio 1-byte
                        // PanelDeviceTypeId = 32 thru 127 --> RF 2-byte
                        if (Convert.ToByte(DeviceType.ToString(),
                            SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_LENGTH)
                            <= SENSOR_MAX_UNEXTENDED_DEVICE_TYPE)
                            sSensorID += "0";
                        else
                            sSensorID += "1";
                        sSensorID += defaultSensorID.Substring(4, 2);
                        sSensorID += defaultSensorID.Substring(2, 2);
                        sSensorID += defaultSensorID.Substring(0, 2);
                    }
                    else if (Convert.ToByte(RFFormat) == SENSOR_ALLEGRO_80_UNENCRYPTED_FORMAT)
                    {
                        // Drops the ID's last character, which ParseSensorIDFromDatabase fills
                        // with zero: "AB" with "123450" gives "JAB12345".
                        sSensorID = SENSOR_80BIT_UNENCRYPTED_PREFIX;
                        sSensorID += DeviceType.ToString();
                        sSensorID += defaultSensorID.Substring(0,
                            defaultSensorID.Length - 1);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // With a key, only the encrypted format is valid. The weak-key constant
                    // selects the H form, an ID ending in "0000" selects the strong one-way form,
                    // and anything else selects the K form with the key appended.
                    if (Convert.ToByte(RFFormat) == SENSOR_ALLEGRO_80_ENCRYPTED_FORMAT)
                    {
                        if (EncryptionKey.ToString() == SENSOR_WEAKLYENCRYPTEDKEY)
                        {
                            sSensorID = SENSOR_WEAKLY_80BIT_ENCRYPTED_PREFIX;
                            sSensorID += DeviceType.ToString();
                            sSensorID += defaultSensorID.Substring(0,
                                defaultSensorID.Length - 1);
                        }
                        else if (defaultSensorID.Substring(2, 4)
                            == SENSOR_STRONGLY_ENCRYPTED_ONEWAY)
                        {
                            // Example: DeviceType "AB", SensorID "120000" and an eight-character
                            // key give "*AB12" + key, 13 characters in all.
                            sSensorID = SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX;
                            sSensorID += DeviceType.ToString();
                            sSensorID += defaultSensorID.Substring(0, 2);
                            sSensorID += EncryptionKey.ToString();
                        }
                        else
                        {
                            sSensorID = SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_PREFIX;
                            sSensorID += DeviceType.ToString();
                        sSensorID += defaultSensorID.Substring(0,defaultSensorID.Length - 1);
                            sSensorID += EncryptionKey.ToString();
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                SensorID = sSensorID;
                return true;
            }

            /// <summary>
            /// Panel-side blank: empty strings, DBNull zones so that no zone points at this slot,
            /// RF type, unused format and group 0xFF.
            /// </summary>
            protected void SetToBlankPanelSensor()
            {
                SensorID = "";
                Programmed = false;
                DeviceType = "";
                EncryptionKey = "";
                HWZone = DBNull.Value;
                TIMZone = DBNull.Value;
                CTPZone = DBNull.Value;
                SensorType = ALLEGRO_SENSORTYPE_RF;
                RFFormat = SENSOR_ALLEGRO_UNUSED_FORMAT;
                NormalClose = false;
                Group = ALLEGRO_NULLBYTE_FF;
                Bypassed = false;
            }
            /// <summary>
            /// Database-side blank. It leaves DeviceType, EncryptionKey and the zones unchanged,
            /// because only ID, programmed, type, normal-closed and group are written back to keys.
            /// </summary>
            protected void SetToBlankDBSensor()
            {
                SensorID = "";
                Programmed = false;
                SensorType = ALLEGRO_SENSORTYPE_RF;
                NormalClose = false;
                Group = ALLEGRO_NULLBYTE_FF;
            }
            /// <summary>
            /// Copies one error into every field except RFFormat, RFZone and SensorIndex, so each
            /// written key reports the same failure.
            /// </summary>
            protected void AssignErrorCode(object error)
            {
                Programmed = error;
                SensorID = error;
                Group = error;
                SensorType = error;
                Bypassed = error;
                NormalClose = error;
                DeviceType = error;
                EncryptionKey = error;
                HWZone = error;
                TIMZone = error;
                CTPZone = error;
            }
            /// <summary>
            /// Sets the zone that matches the database type to this slot's index; for example, type
            /// 2 in slot 7 sets TIMZone to 7. RF and unknown types set nothing.
            /// </summary>
            protected void ConvertDBSensorTypeToPanelSensorType()
            {
                switch (Convert.ToByte(SensorType))
                {
                    // Do not enter ALLEGRO_SENSORTYPE_RF
                    case ALLEGRO_SENSORTYPE_HW:
                        HWZone = Convert.ToByte(SensorIndex);
                        break;
                    case ALLEGRO_SENSORTYPE_DTIM:
                        TIMZone = Convert.ToByte(SensorIndex);
                        break;
                    case ALLEGRO_SENSORTYPE_CTP:
                        CTPZone = Convert.ToByte(SensorIndex);
                        break;
                }
            }

            /// <summary>
            /// Reverse mapping in which a TIMZone matching the slot wins over CTPZone. If neither
            /// matches, the type set by the caller stays. HWZone is not checked here, because
            /// hardwired sensors are handled in the blank-ID branch.
            /// </summary>
            protected void ConvertPanelSensorTypeToDBSensorType()
            {
                if ( TIMZone is byte &&
                    Convert.ToByte(TIMZone) == Convert.ToByte(SensorIndex) )
                {
                    SensorType = ALLEGRO_SENSORTYPE_DTIM;
                }
                else if (CTPZone is byte && CTPZone is byte &&
                    Convert.ToByte(CTPZone) == Convert.ToByte(SensorIndex) )
                {
                    SensorType = ALLEGRO_SENSORTYPE_CTP;
                }
            }
            #endregion
        }
        #endregion
    }
}
