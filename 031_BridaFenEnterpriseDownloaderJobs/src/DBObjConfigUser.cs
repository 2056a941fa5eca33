/*
 * Specializes the generic config object for users, flagging deletion from one indexed device
 * property before the shared parsing runs.
 */
namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    class DBObjConfigUser : DBObjConfigGeneric
    {
        public DBObjConfigUser(int index)
            : base(index, "DBObjConfigUser", "USER")
        {
        }

        public override void ParseDmapProperties(System.Collections.Generic.Dictionary<string, DeviceData.IProcedureDeviceProperty> properties)
        {
            // For index 3 the key is 310.2(3).1; a missing key throws, and a null or blank value
            // sets IsDelete.
            IsDelete = string.IsNullOrWhiteSpace(System.Convert.ToString(properties[string.Format("310.2({0}).1", this.Index)].Value));
            base.ParseDmapProperties(properties);
        }
    }
}
