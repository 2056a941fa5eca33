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
	/// Module parser for 48 sensors. It follows the same load and save rules as the 8-sensor
	/// parser, with group 206 in the keys.
	/// </summary>
	public class NX448EJobParser : NXModuleJobParser
	{
        #region Constants

        private const string SENSORTYPE_END = ".1298";

        /// <summary>
        /// Matches keys of the form "...206.2661(n).1298" with a decimal number inside the
        /// brackets.
        /// </summary>
        private const string REGEX_DBID_SENSORTYPE = "([.]*)\\.206\\.2661\\(" + "[0-4]*[0-9]+" + "\\)\\.1298$";

        private const string REGEX_DBID_TRANSMITTERID = "([.]*)\\.206\\.2661\\(" + "[0-4]*[0-9]+" + "\\)\\.1299$";

        #endregion Constants

        #region Members

        /// <summary>
        /// Caches one derived sensor type entry per slot. The array is sized to 48 on first use and
        /// reused across calls.
        /// </summary>
        [CLSCompliant(false)]
        protected IJobProperty[] m_TransmitterIDsTransferred = null;

        #endregion Members

        #region Construction

        public NX448EJobParser()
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
                return 48;
            }
        }
        [CLSCompliant(false)]
        protected IJobProperty[] TransmitterIDsTransferred
        {
            get
            {
                if (m_TransmitterIDsTransferred is null)
                {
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
            ConvertSensorDatabaseValuesToProperties();
        } // ConvertDatabaseValuesToProperties()

        /// <summary>
        /// This method has no null check on JobProperties, unlike the 8-sensor parser; a null
        /// collection throws here.
        /// </summary>
        protected void ConvertSensorDatabaseValuesToProperties()
        {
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

            // Removal happens after enumeration finishes, so the collection is not changed while
            // the loop runs.
            foreach (string propKey in deleteProperties)
            {
                JobProperties.Remove(propKey);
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
        /// Builds ".1298" sensor type entries from ".1299" transmitter IDs, one per bracket index.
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
                    if (VariantTools.VariantIsString(property.Value))
                    {
                        if (SensorIsNull(property.Value.ToString()))
                        {
                            high = 0;
                            // An ID of "FFFFFF" is stored as an empty string, and its sensor type
                            // is 0.
                            property.Value = "";
                        }
                        else
                        {
                            // Keeps the high nibble of the first hex byte. For example, "7F0000"
                            // gives 127, which becomes 7. IDs shorter than two characters throw.
                            high = Convert.ToByte(property.Value.ToString().Substring(0, 2), 16);
                            high >>= 4;
                        }
                    }

                    int closePos = key.LastIndexOf(")");
                    key = key.Substring(0, closePos);
                    int openPos = key.LastIndexOf("(");
                    key = key.Substring(openPos + 1);
                    // A bracket index of 48 or more does not fit the array, and storing it throws.
                    index = Convert.ToInt16(key, 10);

                    key = property.Key;
                    int lastPoint = key.LastIndexOf(".");
                    key = key.Substring(0, lastPoint);
                    key += SENSORTYPE_END;

                    prop = new JobProperty(key, high, property.Action, property.IsProtected, property.IsVerified);
                    TransmitterIDsTransferred[index] = prop;
                }
            }
            // Adds the cached entries in slot order after the loop, skipping empty slots.
            for (int i = 0; i < this.SensorCount; i++)
            {
                if (TransmitterIDsTransferred[i] != null)
                {
                    JobProperties.Add(TransmitterIDsTransferred[i]);
                }
            }
        } // ConvertSensorPropertiesToDatabaseValues()

        /// <summary>
        /// The exact text "FFFFFF" or an empty string counts as no sensor.
        /// </summary>
        private bool SensorIsNull(string sensorid)
        {
            return sensorid == "FFFFFF" || sensorid.Length == 0;
        }

        #endregion Methods
    } // class NX448EJobParser
} // namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
