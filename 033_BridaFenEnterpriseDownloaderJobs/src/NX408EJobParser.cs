using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using CommonTools.Collections;
using CommonTools.Collections.Interfaces;
using RemotingJobServer;

using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Panels;


namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/// <summary>
	/// Module parser for 8 sensors. On load it removes sensor type entries; on save it rebuilds
	/// them from the transmitter IDs.
	/// </summary>
	public class NX408EJobParser : NXModuleJobParser
	{
        #region Constants

        private const string SENSORTYPE_END = ".1298";

        /// <summary>
        /// Matches sensor type keys of the form "...201.2661(n).1298", where n is made of the
        /// digits 0 to 7.
        /// </summary>
        private const string REGEX_DBID_SENSORTYPE = "([.]*)\\.201\\.2661\\(" + "[0-7]+" + "\\)\\.1298$";

        private const string REGEX_DBID_TRANSMITTERID = "([.]*)\\.201\\.2661\\(" + "[0-7]+" + "\\)\\.1299$";

        #endregion Constants

        #region Members

        /// <summary>
        /// Caches one derived sensor type entry per sensor slot, indexed by the number in the key's
        /// brackets. It is created on first use and then reused.
        /// </summary>
        [CLSCompliant(false)]
        protected IJobProperty[] m_TransmitterIDsTransferred = null;
        #endregion Members

        #region Construction

        public NX408EJobParser()
            : base()
        {
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Gets the sensor count.
        /// </summary>
        /// <value>The sensor count.</value>
        protected int SensorCount
        {
            get
            {
                return 8;
            }
        }

        [CLSCompliant(false)]
        protected IJobProperty[] TransmitterIDsTransferred
        {
            get
            {
                if (m_TransmitterIDsTransferred is null)
                {
                    // The array length equals SensorCount, so a bracket index of 8 or more throws
                    // when stored.
                    m_TransmitterIDsTransferred = new JobProperty[this.SensorCount];
                }
                return m_TransmitterIDsTransferred;
            }
        } // TransmitterIDsTransferred

        #endregion Properties

        #region Methods

        /// <summary>
        /// converts the data from the database in the way the job provider needs it
        /// this type of conversion its necessary if we use SQL Server and we retrieve message binary values
        /// </summary>
        public override void ConvertDatabaseValuesToProperties()
        {
            base.ConvertDatabaseValuesToProperties();
            // Runs after the base conversion so that the removal applies to the final set of keys.
            ConvertSensorDatabaseValuesToProperties();
        } // ConvertDatabaseValuesToProperties()

        protected void ConvertSensorDatabaseValuesToProperties()
        {
            if (JobProperties is null)
            {
                return;
            }

            // Keys are gathered first and removed afterwards, so the collection is not changed
            // while it is being enumerated.
            List<string> deleteProperties = new List<string>();
            //search for redundant properties:sensortype
            //sensortype and sensortypetext are not shown in udl or read in but they have to be deleted from the panel
            foreach (IJobProperty prop in JobProperties)
            {
                if (Regex.IsMatch(prop.Key, REGEX_DBID_SENSORTYPE))
                {
                    deleteProperties.Add(prop.Key);
                }
            }

            for (int i = 0; i < deleteProperties.Count; i++)
            {
                JobProperties.Remove(deleteProperties[i]);
            }
        } // ConvertSensorDatabaseValuesToProperties()

        /// <summary>
        /// converts the data from the job provider in the way the database needs it
        /// this type of conversion its necessary if we use SQL Server and we save message binary values
        /// </summary>
        public override void ConvertPropertiesToDatabaseValues()
        {
            base.ConvertPropertiesToDatabaseValues();
            ConvertSensorPropertiesToDatabaseValues();
        } // ConvertPropertiesToDatabaseValues()

        /// <summary>
        /// For each transmitter ID entry, adds a sensor type entry whose value is the high nibble
        /// of the ID's first byte.
        /// </summary>
        protected void ConvertSensorPropertiesToDatabaseValues()
        {
            string key = null;
            IJobProperty prop = null;
            int index = 0;
            foreach (IJobProperty property in JobProperties)
            {
                key = property.Key;
                if (Regex.IsMatch(property.Key, REGEX_DBID_TRANSMITTERID))
                {
                    byte high = Convert.ToByte(0);//fuer sensortypeee
                    // Values that are not strings leave high at 0, but a sensor type entry is
                    // still created for them.
                    if (VariantTools.VariantIsString(property.Value))
                    {
                        if (SensorIsNull(property.Value.ToString()) || property.Value.ToString().Length == 0)
                        {
                            high = 0;
                            // An ID of "FFFFFF" counts as no sensor: its value is cleared to an
                            // empty string and the sensor type is set to 0.
                            property.Value = "";
                        }
                        else
                        {
                            // The first two characters are read as hex and shifted right by 4,
                            // keeping the high nibble. For example, "A3..." gives 0xA3 = 163,
                            // which becomes 10. Values shorter than two characters throw here.
                            high = Convert.ToByte(property.Value.ToString().Substring(0, 2), 16);
                            high >>= 4;
                        }
                    }

                    // Takes the number between the last "(" and ")" as the slot index. For
                    // example, "...(5).1299" gives 5.
                    int closePos = key.LastIndexOf(")");
                    key = key.Substring(0, closePos);
                    int openPos = key.LastIndexOf("(");
                    key = key.Substring(openPos + 1);
                    index = Convert.ToInt16(key, 10);

                    // Swaps the final ".1299" segment for ".1298". For example, "...2661(5).1299"
                    // becomes "...2661(5).1298".
                    key = property.Key;
                    int lastPoint = key.LastIndexOf(".");
                    key = key.Substring(0, lastPoint);
                    key += SENSORTYPE_END;

                    prop = new JobProperty(key, high, property.Action, property.IsProtected, property.IsVerified);
                    TransmitterIDsTransferred[index] = prop;
                }
            }
            // Entries are added after enumeration ends and in slot order; slots without a
            // transmitter ID are skipped.
            for (int i = 0; i < this.SensorCount; i++)
            {
                if (TransmitterIDsTransferred[i] != null)
                {
                    JobProperties.Add(TransmitterIDsTransferred[i]);
                }
            }
        } // ConvertSensorPropertiesToDatabaseValues()

        private bool SensorIsNull(string sensorid)
        {
            return sensorid == "FFFFFF";
        }

        #endregion Methods
    } // class NX408EJobParser
} // namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
