/*
 * Supplies property-name prefixes by formatting ten patterns with the current device type's ID in
 * a fixed order: four zone texts, four partition messages, user names, then zone-type names. The
 * first two zone-text patterns come from the base class. Both conversion overrides leave all their
 * work to the base.
 */
namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    using CommonTools.Collections.Interfaces;

    using BridaFen.Enterprise.Downloader.Panels.NX_Panels;

    using RemotingJobServer;

    public class NX1048JobParser : NX148EJobParser
    {
        protected const string DBID_ZONE_TEXT3 = "{0}.1198.1310(";
        protected const string DBID_ZONE_TEXT4 = "{0}.1199.1310(";

        protected const string DBID_PARTITION_MESSAGE1 = "{0}.1190.1320(";
        protected const string DBID_PARTITION_MESSAGE2 = "{0}.1191.1320(";
        protected const string DBID_PARTITION_MESSAGE3 = "{0}.1198.1320(";
        protected const string DBID_PARTITION_MESSAGE4 = "{0}.1199.1320(";

        /// <summary>
        /// With a device type ID of 42 this pattern yields "42.1194.1410(". Every pattern in the
        /// list likewise ends with an open bracket.
        /// </summary>
        protected const string DBID_USERNAMES = "{0}.1194.1410(";
        protected const string DBID_ZONETYPE_NAMES = "{0}.1192.1420(";

        public NX1048JobParser()
        {
        }

        /// <summary>
        /// Reads DeviceType on every call, so a device type must be set before this runs. The array
        /// order, zone texts then partition messages then the two name sets, is the order callers
        /// receive.
        /// </summary>
        protected override string[] GetModulePropertyNames()
        {
            return new string[] 
                   {
                           string.Format(DBID_ZONE_TEXT1, this.DeviceType.ID),
                           string.Format(DBID_ZONE_TEXT2, this.DeviceType.ID),
                           string.Format(DBID_ZONE_TEXT3, this.DeviceType.ID),
                           string.Format(DBID_ZONE_TEXT4, this.DeviceType.ID),

                           string.Format(DBID_PARTITION_MESSAGE1, this.DeviceType.ID), //Condition 1
                           string.Format(DBID_PARTITION_MESSAGE2, this.DeviceType.ID), //Condition 2
                           string.Format(DBID_PARTITION_MESSAGE3, this.DeviceType.ID), //Condition 3
                           string.Format(DBID_PARTITION_MESSAGE4, this.DeviceType.ID), //Condition 4

                           string.Format(DBID_USERNAMES, this.DeviceType.ID),
                           string.Format(DBID_ZONETYPE_NAMES, this.DeviceType.ID),
                   };
        }

        /// <summary>
        /// Adds no step to the base conversion in either direction.
        /// </summary>
        public override void ConvertDatabaseValuesToProperties()
        {
            base.ConvertDatabaseValuesToProperties();
        }

        public override void ConvertPropertiesToDatabaseValues()
        {
            base.ConvertPropertiesToDatabaseValues();
        }
    }
}
