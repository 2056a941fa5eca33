using System;
using System.Globalization;

using CommonTools.Collections;
using CommonTools.Collections.Interfaces;
using DeviceMap;
using RemotingJobServer;

using BridaFen.Enterprise.Downloader.Panels;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/// <summary>
	/// Module parser whose conversions do nothing; its properties are cleared in the constructor.
	/// </summary>
	public class NX590EJobParser : NXModuleJobParser
	{
        #region Static Construction

        static NX590EJobParser()
        {
        }

        #endregion Static Construction

        #region Construction

		public NX590EJobParser()
			: base()
		{
            // Starts with no property collection. Both conversions are empty overrides and do not
            // call the base, so they never touch it.
            this.JobProperties = null;
        }

        #endregion Construction

        #region Helper

        /// <summary>
        /// converts the data from the database in the way the job provider needs it
        /// this type of conversion its nessasary if we use SQL Server and we retrieve message binary values
        /// </summary>
        public override void ConvertDatabaseValuesToProperties()
        {
        } // ConvertDatabaseValuesToProperties()

        /// <summary>
        /// converts the data from the job provider in the way the database needs it
        /// this type of conversion its nessasary if we use SQL Server and we save message binary values
        /// </summary>
        public override void ConvertPropertiesToDatabaseValues()
        {
        } // ConvertPropertiesToDatabaseValues()

        private void ConcatenateIPAddresses(IJobProperty prop)
        {
            if (prop.Value is string)
            {
                string value = prop.Value.ToString();
                IByteArray ba = new CByteArray();
                ba.Clear();
                for (int i = 0; i < value.Length; i++)
                {
                    string hexValue = value.Substring(i, 2);
                    // This extra increment together with the loop's own increment steps through
                    // the string two characters at a time.
                    i++;
                    byte hex = Convert.ToByte(hexValue, 16);
                    ba.Add(hex);
                }
                value = "";
                int j = 0;
                foreach (byte hex in ba)
                {
                    if (j != 0)
                    {
                        value += ".";
                    }
                    value += hex.ToString(CultureInfo.InvariantCulture);
                    j++;
                }
                prop.Value = value;
            }
        }

        private void SplitIPAddresses(IJobProperty prop)
        {
            if (prop.Action == PROPERTYACTION.WRITE)
            {
                // A DBNull or empty address is written as "00000000".
                if (prop.Value is DBNull || (prop.Value is string && string.IsNullOrEmpty((string)prop.Value)))
                {
                    prop.Value = "00000000";
                    return;
                }

                if (prop.Value is string)
                {
                    string value = prop.Value.ToString();
                    string[] splitValue = value.Split(new char[] { '.' });
                    int i = 0;
                    value = "";
                    foreach (string str in splitValue)
                    {
                        byte hex = Convert.ToByte(str, 10);
                        string save = hex.ToString("X2");
                        if (save.Length <= 1)
                        {
                            save = save.Insert(0, "0");
                        }
                        value += save;
                        i++;
                    }
                    prop.Value = value;
                }
            }
        }

        #endregion Helper
    } // class NX590EJobParser
} // namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
