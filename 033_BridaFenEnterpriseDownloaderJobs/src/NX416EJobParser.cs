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
	/// Module parser for 16 sensors. On save it derives sensor type entries from transmitter IDs;
	/// nothing is removed on load.
	/// </summary>
	public class NX416EJobParser : NXModuleJobParser
	{
        #region Constants

        private const string SENSORTYPE_END = ".1298";
        private const string REGEX_DBID_SENSORTYPE = "([.]*)\\.205\\.2661\\(" + "[0-15]+" + "\\)\\.1298$";
        private const string REGEX_DBID_TRANSMITTERID = "([.]*)\\.205\\.2661\\(" + "[0-9]+" + "\\)\\.1299$";

        #endregion Constants

        #region Construction

		public NX416EJobParser()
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
                return 16;
            }
        }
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
        /// Intentionally empty, so sensor type entries are kept on load.
        /// </summary>
        protected void ConvertSensorDatabaseValuesToProperties()
        {
        }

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
        /// Updates an existing sensor type entry in place or queues a new one, so repeated saves do
        /// not add duplicate keys.
        /// </summary>
        protected void ConvertSensorPropertiesToDatabaseValues()
        {
            IJobProperty prop = null;
            List<IJobProperty> newProps = new List<IJobProperty>();
            foreach (IJobProperty property in JobProperties)
            {
                if (Regex.IsMatch(property.Key, REGEX_DBID_TRANSMITTERID))
                {
                    // The sensor type stays 0 for values that are not strings, for IDs that count
                    // as empty, and for IDs of two characters or fewer.
                    byte high = Convert.ToByte(0);//fuer sensortypeee
                    if (VariantTools.VariantIsString(property.Value))
                    {
                        if (SensorIsNull(property.Value.ToString()))
                        {
                            high = 0;
                            property.Value = "";
                        }
                        else
                        {
                            string first2chars = property.Value.ToString();
                            // ASCII String, so length could be smaller than 2 (for example upload from a OP-CC with MxP100 - WIN34307).
                            // So precheck if there are 2 chars
                            if (first2chars.Length > 2)
                            {
                                first2chars = first2chars.Substring(0, 2);
                                // The high nibble of the first byte. For example, "3C1234" gives
                                // 0x3C = 60, which becomes 3.
                                high = Convert.ToByte(first2chars, 16);
                                high >>= 4;
                            }
                        }
                    }

                    string key = property.Key;

                    int lastPoint = key.LastIndexOf(".");
                    key = key.Substring(0, lastPoint);

                    key += SENSORTYPE_END;
                    // If the ".1298" entry already exists, it takes the transmitter's action and
                    // the new value but keeps its own protection and verification flags.
                    if (this.JobProperties.Contains(key))
                    {
                        prop = this.JobProperties[key];
                        prop.Action = property.Action;
                        prop.Value = high;
                    }
                    else
                    {
                        prop = new JobProperty(key, high, property.Action, property.IsProtected, property.IsVerified);
                        newProps.Add(prop);
                    }
                }
            }
            // New entries are added only after enumeration, because adding during the foreach
            // would break the loop.
            foreach (IJobProperty newProp in newProps)
            {
                JobProperties.Add(newProp);
            }
        } // ConvertSensorPropertiesToDatabaseValues()

        private bool SensorIsNull(string sensorId)
        {
            // An ID of "FFFFFF", null or empty means no sensor is present.
            return (sensorId == "FFFFFF" || string.IsNullOrEmpty(sensorId));
        }

        #endregion Methods
    } // class NX416EJobParser
} // namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
