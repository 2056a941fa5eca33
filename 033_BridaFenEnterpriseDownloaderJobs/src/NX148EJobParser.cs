using System;
using System.Collections.Generic;

using CommonTools.Collections;
using CommonTools.Collections.Interfaces;
using DeviceMap;
using RemotingJobServer;

using BridaFen.Enterprise.Downloader.DeviceData;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/// <summary>
	/// Module parser that renames zone text entries between their stored keys and keys ending in
	/// ".TextDescription", and clears quick supervision flags on transmitter entries being written.
	/// </summary>
	public class NX148EJobParser : NXModuleJobParser
	{
        #region Constants

        /// <summary>
        /// Suffix appended to zone text keys for the job and stripped again before saving, so the
        /// two conversions must use the same text.
        /// </summary>
        protected const string TEXT_DESC = ".TextDescription";
        /// <summary>
        /// Key prefix of the first zone text block; {0} takes the device type ID, and the key is
        /// expected to end with ")".
        /// </summary>
        protected const string DBID_ZONE_TEXT1 = "{0}.1190.1310(";
        protected const string DBID_ZONE_TEXT2 = "{0}.1191.1310(";
        /// <summary>
        /// Key prefix of transmitter entries; used together with the ").1215" ending to find quick
        /// supervision flags.
        /// </summary>
        protected const string DBID_TRANSMITTER = "{0}.1192(";
        protected const string DBID_QUICKSUPERVISION = ").1215";

        #endregion Constants

		#region Construction

		public NX148EJobParser()
			: base()
		{
		}

        #endregion Construction

        #region Methods

        /// <summary>
        /// Returns the two zone text key prefixes for the current device type, for example
        /// "{id}.1190.1310(" and "{id}.1191.1310(". Both conversions use this list, so changing it
        /// affects both directions.
        /// </summary>
        protected virtual string[] GetModulePropertyNames()
        {
            return new string[] {
                string.Format(DBID_ZONE_TEXT1,
                    new object[] { DeviceType.ID }),
                /** @brief format of the device id for the 2nd zone text*/
                string.Format(DBID_ZONE_TEXT2,
                    new object[] { DeviceType.ID }) };
        }

        /// <summary>
        /// converts the data from the database in the way the job provider needs it
        /// this type of conversion its necessary if we use SQL Server and we retrieve message binary values
        /// </summary>
        public override void ConvertDatabaseValuesToProperties()
        {
            // The base conversion runs first, so this method works on the properties it has
            // already produced.
            base.ConvertDatabaseValuesToProperties();

            if (JobProperties is null)
            {
                return;
            }

            // zone texts
            string[] zoneTextPropertyNames = GetModulePropertyNames();

            // list of texts that we need to rename
            List <IJobProperty> textProps = new List<IJobProperty>();
            // The count is recorded so that each rename can be checked as a one-for-one replace
            // that neither loses nor adds an entry.
            int initCount = JobProperties.Count;
            foreach (IJobProperty prop in JobProperties)
            {
                // Only transmitter entries being written have their quick supervision flag forced
                // off; entries with any other action keep their value.
                if (prop.Key.Contains(string.Format(
                    DBID_TRANSMITTER,
                    new object[] { DeviceType.ID }))
                    && prop.Key.EndsWith(DBID_QUICKSUPERVISION)
                    && prop.Action == PROPERTYACTION.WRITE)
                {
                    prop.Value = false;
                }

                foreach (string text in zoneTextPropertyNames)
                {
                    // The ")" ending picks the bare zone text entry, for example "X.1190.1310(3)",
                    // and skips keys that already carry a suffix.
                    if (prop.Key.Contains(text) && prop.Key.EndsWith(")"))
                    {
                        textProps.Add(prop);
                        // One match is enough, so a key is queued only once even if it matches
                        // both prefixes.
                        break;
                    }
                }
            } // foreach (IJobProperty property in JobProperties)

            // Renames are collected first and applied afterwards, because changing JobProperties
            // while enumerating it would break the loop.
            if (textProps.Count > 0)
            {
                foreach (IJobProperty text in textProps)
                {
                    // For example, "X.1190.1310(3)" becomes "X.1190.1310(3).TextDescription". The
                    // value, action and flags are kept unchanged.
                    string dmapId = text.Key + TEXT_DESC;
                    JobProperties.Remove(text.Key);
                    IJobProperty newprop = new JobProperty(dmapId, text.Value, text.Action, text.IsProtected, text.IsVerified);
                    JobProperties.Add(newprop);
                }
            }

            // Throws if a rename lost or duplicated an entry, for example when the renamed key
            // already existed in the collection.
            if (initCount != JobProperties.Count)
            {
                throw new ApplicationException("JobProperties count has changed!");
            }
        } // ConvertDatabaseValuesToProperties()

        /// <summary>
        /// converts the data from the job provider in the way the database needs it
        /// this type of conversion its necessary if we use SQL Server and we save message binary values
        /// </summary>
        public override void ConvertPropertiesToDatabaseValues()
        {
            // Reverse of the load conversion; the base conversion runs first, then the suffixed
            // zone text keys are restored.
            base.ConvertPropertiesToDatabaseValues();

            if (JobProperties is null)
            {
                return;
            }

            // zone texts
            string[] zoneTextPropertyNames = GetModulePropertyNames();

            // list of texts that we need to rename
            List<IJobProperty> textProps = new List<IJobProperty>();
            int initCount = JobProperties.Count;
            foreach (IJobProperty current in JobProperties)
            {
                foreach (string text in zoneTextPropertyNames)
                {
                    // Only keys carrying the ".TextDescription" suffix are turned back into their
                    // stored form.
                    if (current.Key.Contains(text) && current.Key.EndsWith(TEXT_DESC))
                    {
                        textProps.Add(current);
                        break;
                    }
                }
            }
            if (textProps.Count > 0)
            {
                foreach (IJobProperty text in textProps)
                {
                    // Replace removes every occurrence of the suffix. For example,
                    // "X.1190.1310(3).TextDescription" becomes "X.1190.1310(3)".
                    string dmapId = text.Key.Replace(TEXT_DESC, "");
                    JobProperties.Remove(text.Key);
                    IJobProperty newprop = new JobProperty(dmapId, text.Value, text.Action, text.IsProtected, text.IsVerified);
                    JobProperties.Add(newprop);
                }
            }
            // Same one-for-one check as on load: the rename must leave the total count unchanged.
            if (initCount != JobProperties.Count)
            {
                throw new ApplicationException("JobProperties count has changed!");
            }
        }// ConvertPropertiesToDatabaseValues()

        #endregion Methods
	} // class NX148EJobParser
} // namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
