/*
 * Converts one output's configuration between a flat property dictionary, whose keys have the form
 * "310.45(i).x.y", and a structured record message with named fields. SaveToRecord copies values
 * from DmapProperties into a record, creating one MainOptions sub-message chosen by the selector
 * stored at key ".4.0". SaveToDmapProperties goes the other way: it reads the Response message,
 * infers the selector from which sub-message is present, and writes every key back.
 * ParseDmapProperties reads the name, flags the entry for deletion when the name is blank, and
 * then calls the base class. The Index given to the constructor fills the parenthesised slot of
 * every key, so each instance addresses only its own output's block of keys.
 */
using System;
using System.Collections.Generic;
using Ace;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{

    /// <summary>
    /// One output entry. Its fields map one-to-one onto keys under "310.45(Index)", and the option
    /// fields are grouped by output kind under ".4.n".
    /// </summary>
    internal class DBObjConfigOut : DBObjConfigGeneric
    {
        /// <summary>
        /// Set only by ParseDmapProperties. An empty or whitespace value there sets IsDelete.
        /// </summary>
        public string OutName;

        /// <summary>
        /// The index is passed to the base class and comes back as Index, which every key format
        /// uses; for example, Index 3 gives the name key "310.45(3).1".
        /// </summary>
        public DBObjConfigOut(int index) : base(index, "DBObjConfigOut", "OUT") { }

        public override void SaveToRecord(IMessage record)
        {
            // Only the selector read below goes through this dictionary directly; every other
            // value is copied by SafeSetRecordProperty using the key string it is given.
            var dprops = this.DmapProperties;

            // Each call pairs a record field path with the dictionary key holding its value, so
            // the record path and the key's numeric suffix must stay matched when fields are added
            // or reordered.
            SafeSetRecordProperty(record, "OutName", string.Format("310.45({0}).1", Index));
            SafeSetRecordProperty(record, "OutputPortId.ObjectClass", string.Format("310.45({0}).2.1", Index));
            SafeSetRecordProperty(record, "OutputPortId.ObjectIdentifier", string.Format("310.45({0}).2.2", Index));
            SafeSetRecordProperty(record, "OutputPortId.OutputNumber", string.Format("310.45({0}).2.3", Index));
            // Record partition slots are numbered 1 to 8 and map to key suffixes ".3.1" to ".3.8",
            // so record slot n always reads key ".3.n".
            SafeSetRecordProperty(record, "Partitions[1]", string.Format("310.45({0}).3.1", Index));
            SafeSetRecordProperty(record, "Partitions[2]", string.Format("310.45({0}).3.2", Index));
            SafeSetRecordProperty(record, "Partitions[3]", string.Format("310.45({0}).3.3", Index));
            SafeSetRecordProperty(record, "Partitions[4]", string.Format("310.45({0}).3.4", Index));
            SafeSetRecordProperty(record, "Partitions[5]", string.Format("310.45({0}).3.5", Index));
            SafeSetRecordProperty(record, "Partitions[6]", string.Format("310.45({0}).3.6", Index));
            SafeSetRecordProperty(record, "Partitions[7]", string.Format("310.45({0}).3.7", Index));
            SafeSetRecordProperty(record, "Partitions[8]", string.Format("310.45({0}).3.8", Index));
            // The selector is read with the dictionary indexer, so a missing ".4.0" key throws
            // before any option field is written. A value outside 1 to 5 matches no case, so no
            // MainOptions sub-message is created. For example, a stored value of 3 selects the
            // LIGHT branch and keys ".4.3.1" to ".4.3.8".
            switch (Convert.ToByte(dprops[string.Format("310.45({0}).4.0", Index)].Value))
            {
                case 1:
                    // The sub-message is created with its type name before its fields are written
                    // beneath the same path.
                    record.SetMessage("MainOptions.SIREN", "OutOptSir");
                    SafeSetRecordProperty(record, "MainOptions.SIREN.OutputType", string.Format("310.45({0}).4.1.1", Index));
                    SafeSetRecordProperty(record, "MainOptions.SIREN.OutputPattern", string.Format("310.45({0}).4.1.2", Index));
                    SafeSetRecordProperty(record, "MainOptions.SIREN.ManualEnable", string.Format("310.45({0}).4.1.3", Index));
                    break;
                case 2:
                    // GENERIC, LIGHT and LOCK all use the "OutOptGen" layout with eight identical
                    // field names. Their keys differ only in the third component (".4.2", ".4.3"
                    // and ".4.4").
                    record.SetMessage("MainOptions.GENERIC", "OutOptGen");
                    SafeSetRecordProperty(record, "MainOptions.GENERIC.OutputType", string.Format("310.45({0}).4.2.1", Index));
                    SafeSetRecordProperty(record, "MainOptions.GENERIC.OutputMode", string.Format("310.45({0}).4.2.2", Index));
                    SafeSetRecordProperty(record, "MainOptions.GENERIC.CFltNumber", string.Format("310.45({0}).4.2.3", Index));
                    SafeSetRecordProperty(record, "MainOptions.GENERIC.CFltIntNumber", string.Format("310.45({0}).4.2.4", Index));
                    SafeSetRecordProperty(record, "MainOptions.GENERIC.Inverted", string.Format("310.45({0}).4.2.5", Index));
                    SafeSetRecordProperty(record, "MainOptions.GENERIC.DelayTime", string.Format("310.45({0}).4.2.6", Index));
                    SafeSetRecordProperty(record, "MainOptions.GENERIC.ActiveTime", string.Format("310.45({0}).4.2.7", Index));
                    SafeSetRecordProperty(record, "MainOptions.GENERIC.ManualEnable", string.Format("310.45({0}).4.2.8", Index));
                    break;
                case 3:
                    // Same eight fields as GENERIC under a different path and key group, so edits
                    // to one of these three branches usually need matching edits in the other two.
                    record.SetMessage("MainOptions.LIGHT", "OutOptGen");
                    SafeSetRecordProperty(record, "MainOptions.LIGHT.OutputType", string.Format("310.45({0}).4.3.1", Index));
                    SafeSetRecordProperty(record, "MainOptions.LIGHT.OutputMode", string.Format("310.45({0}).4.3.2", Index));
                    SafeSetRecordProperty(record, "MainOptions.LIGHT.CFltNumber", string.Format("310.45({0}).4.3.3", Index));
                    SafeSetRecordProperty(record, "MainOptions.LIGHT.CFltIntNumber", string.Format("310.45({0}).4.3.4", Index));
                    SafeSetRecordProperty(record, "MainOptions.LIGHT.Inverted", string.Format("310.45({0}).4.3.5", Index));
                    SafeSetRecordProperty(record, "MainOptions.LIGHT.DelayTime", string.Format("310.45({0}).4.3.6", Index));
                    SafeSetRecordProperty(record, "MainOptions.LIGHT.ActiveTime", string.Format("310.45({0}).4.3.7", Index));
                    SafeSetRecordProperty(record, "MainOptions.LIGHT.ManualEnable", string.Format("310.45({0}).4.3.8", Index));
                    break;
                case 4:
                    record.SetMessage("MainOptions.LOCK", "OutOptGen");
                    SafeSetRecordProperty(record, "MainOptions.LOCK.OutputType", string.Format("310.45({0}).4.4.1", Index));
                    SafeSetRecordProperty(record, "MainOptions.LOCK.OutputMode", string.Format("310.45({0}).4.4.2", Index));
                    SafeSetRecordProperty(record, "MainOptions.LOCK.CFltNumber", string.Format("310.45({0}).4.4.3", Index));
                    SafeSetRecordProperty(record, "MainOptions.LOCK.CFltIntNumber", string.Format("310.45({0}).4.4.4", Index));
                    SafeSetRecordProperty(record, "MainOptions.LOCK.Inverted", string.Format("310.45({0}).4.4.5", Index));
                    SafeSetRecordProperty(record, "MainOptions.LOCK.DelayTime", string.Format("310.45({0}).4.4.6", Index));
                    SafeSetRecordProperty(record, "MainOptions.LOCK.ActiveTime", string.Format("310.45({0}).4.4.7", Index));
                    SafeSetRecordProperty(record, "MainOptions.LOCK.ManualEnable", string.Format("310.45({0}).4.4.8", Index));
                    break;
                case 5:
                    // WARNING reuses the three-field "OutOptSir" layout of SIREN, with keys under
                    // ".4.5".
                    record.SetMessage("MainOptions.WARNING", "OutOptSir");
                    SafeSetRecordProperty(record, "MainOptions.WARNING.OutputType", string.Format("310.45({0}).4.5.1", Index));
                    SafeSetRecordProperty(record, "MainOptions.WARNING.OutputPattern", string.Format("310.45({0}).4.5.2", Index));
                    SafeSetRecordProperty(record, "MainOptions.WARNING.ManualEnable", string.Format("310.45({0}).4.5.3", Index));
                    break;
            }
            // These two fields are written after the switch and do not depend on the selector.
            SafeSetRecordProperty(record, "LogEventsLimit", string.Format("310.45({0}).5", Index));
            SafeSetRecordProperty(record, "DisableOutput", string.Format("310.45({0}).6", Index));
        }

        /// <summary>
        /// The name key is read with the indexer, so a missing key throws. Convert.ToString turns a
        /// null value into an empty string, which marks the entry for deletion. IsDelete is set
        /// before the base call runs.
        /// </summary>
        public override void ParseDmapProperties(Dictionary<string, DeviceData.IProcedureDeviceProperty> properties)
        {
            OutName = Convert.ToString(properties[string.Format("310.45({0}).1", Index)].Value);
            IsDelete = string.IsNullOrWhiteSpace(OutName);
            base.ParseDmapProperties(properties);
        }

        /// <summary>
        /// Values come from the Response message, not from the parameter. The parameter dictionary
        /// is used only for the selector assignment and the final ActionResult loop.
        /// </summary>
        public override void SaveToDmapProperties(Dictionary<string, DeviceData.IProcedureDeviceProperty> properties)
        {
            IMessage message = Response;
            // The second argument to GetProperty carries a type that varies by field: byte for
            // ObjectClass, long for ObjectIdentifier and int for OutputNumber.
            SafeSetProperty(string.Format("310.45({0}).1", Index), message.GetProperty("OutName", ""));
            SafeSetProperty(string.Format("310.45({0}).2.1", Index), message.GetProperty("OutputPortId.ObjectClass", (byte)0));
            SafeSetProperty(string.Format("310.45({0}).2.2", Index), message.GetProperty("OutputPortId.ObjectIdentifier", (long)0));
            SafeSetProperty(string.Format("310.45({0}).2.3", Index), message.GetProperty("OutputPortId.OutputNumber", 0));
            // All eight partition flags are written with a bool argument of true, mirroring keys
            // ".3.1" to ".3.8" read in SaveToRecord.
            SafeSetProperty(string.Format("310.45({0}).3.1", Index), message.GetProperty("Partitions[1]", true));
            SafeSetProperty(string.Format("310.45({0}).3.2", Index), message.GetProperty("Partitions[2]", true));
            SafeSetProperty(string.Format("310.45({0}).3.3", Index), message.GetProperty("Partitions[3]", true));
            SafeSetProperty(string.Format("310.45({0}).3.4", Index), message.GetProperty("Partitions[4]", true));
            SafeSetProperty(string.Format("310.45({0}).3.5", Index), message.GetProperty("Partitions[5]", true));
            SafeSetProperty(string.Format("310.45({0}).3.6", Index), message.GetProperty("Partitions[6]", true));
            SafeSetProperty(string.Format("310.45({0}).3.7", Index), message.GetProperty("Partitions[7]", true));
            SafeSetProperty(string.Format("310.45({0}).3.8", Index), message.GetProperty("Partitions[8]", true));
            // Starts at 2, so a Response with no known sub-message is stored as GENERIC. The
            // checks run in a fixed order and the first sub-message found wins; if both LIGHT and
            // LOCK are present, the result is 3.
            byte outType = 2;
            if (message.GetMessage("MainOptions.SIREN") != null) outType = 1;
            else if (message.GetMessage("MainOptions.GENERIC") != null) outType = 2;
            else if (message.GetMessage("MainOptions.LIGHT") != null) outType = 3;
            else if (message.GetMessage("MainOptions.LOCK") != null) outType = 4;
            else if (message.GetMessage("MainOptions.WARNING") != null) outType = 5;

            // Written by direct indexer assignment into the parameter dictionary rather than
            // through SafeSetProperty, so a missing ".4.0" key throws here. The stored value is a
            // byte, which SaveToRecord later reads back with Convert.ToByte.
            properties[string.Format("310.45({0}).4.0", Index)].Value = outType;
            // Every option group's keys are written, not only the group chosen by outType, so
            // inactive groups also get values from GetProperty calls on paths that may be absent.
            SafeSetProperty(string.Format("310.45({0}).4.1.1", Index), message.GetProperty("MainOptions.SIREN.OutputType", (byte)0));
            SafeSetProperty(string.Format("310.45({0}).4.1.2", Index), message.GetProperty("MainOptions.SIREN.OutputPattern", (byte)0));
            SafeSetProperty(string.Format("310.45({0}).4.1.3", Index), message.GetProperty("MainOptions.SIREN.ManualEnable", false));
            // The GENERIC group passes 5 for OutputType and 1 for OutputMode. LIGHT and LOCK pass
            // 0 for OutputType and 1 for OutputMode.
            SafeSetProperty(string.Format("310.45({0}).4.2.1", Index), message.GetProperty("MainOptions.GENERIC.OutputType", (byte)5));
            SafeSetProperty(string.Format("310.45({0}).4.2.2", Index), message.GetProperty("MainOptions.GENERIC.OutputMode", (byte)1));
            SafeSetProperty(string.Format("310.45({0}).4.2.3", Index), message.GetProperty("MainOptions.GENERIC.CFltNumber", 0));
            SafeSetProperty(string.Format("310.45({0}).4.2.4", Index), message.GetProperty("MainOptions.GENERIC.CFltIntNumber", 0));
            SafeSetProperty(string.Format("310.45({0}).4.2.5", Index), message.GetProperty("MainOptions.GENERIC.Inverted", false));
            SafeSetProperty(string.Format("310.45({0}).4.2.6", Index), message.GetProperty("MainOptions.GENERIC.DelayTime", 0));
            SafeSetProperty(string.Format("310.45({0}).4.2.7", Index), message.GetProperty("MainOptions.GENERIC.ActiveTime", 0));
            SafeSetProperty(string.Format("310.45({0}).4.2.8", Index), message.GetProperty("MainOptions.GENERIC.ManualEnable", false));
            SafeSetProperty(string.Format("310.45({0}).4.3.1", Index), message.GetProperty("MainOptions.LIGHT.OutputType", (byte)0));
            SafeSetProperty(string.Format("310.45({0}).4.3.2", Index), message.GetProperty("MainOptions.LIGHT.OutputMode", (byte)1));
            SafeSetProperty(string.Format("310.45({0}).4.3.3", Index), message.GetProperty("MainOptions.LIGHT.CFltNumber", 0));
            SafeSetProperty(string.Format("310.45({0}).4.3.4", Index), message.GetProperty("MainOptions.LIGHT.CFltIntNumber", 0));
            SafeSetProperty(string.Format("310.45({0}).4.3.5", Index), message.GetProperty("MainOptions.LIGHT.Inverted", false));
            SafeSetProperty(string.Format("310.45({0}).4.3.6", Index), message.GetProperty("MainOptions.LIGHT.DelayTime", 0));
            SafeSetProperty(string.Format("310.45({0}).4.3.7", Index), message.GetProperty("MainOptions.LIGHT.ActiveTime", 0));
            SafeSetProperty(string.Format("310.45({0}).4.3.8", Index), message.GetProperty("MainOptions.LIGHT.ManualEnable", false));
            SafeSetProperty(string.Format("310.45({0}).4.4.1", Index), message.GetProperty("MainOptions.LOCK.OutputType", (byte)0));
            SafeSetProperty(string.Format("310.45({0}).4.4.2", Index), message.GetProperty("MainOptions.LOCK.OutputMode", (byte)1));
            SafeSetProperty(string.Format("310.45({0}).4.4.3", Index), message.GetProperty("MainOptions.LOCK.CFltNumber", 0));
            SafeSetProperty(string.Format("310.45({0}).4.4.4", Index), message.GetProperty("MainOptions.LOCK.CFltIntNumber", 0));
            SafeSetProperty(string.Format("310.45({0}).4.4.5", Index), message.GetProperty("MainOptions.LOCK.Inverted", false));
            SafeSetProperty(string.Format("310.45({0}).4.4.6", Index), message.GetProperty("MainOptions.LOCK.DelayTime", 0));
            SafeSetProperty(string.Format("310.45({0}).4.4.7", Index), message.GetProperty("MainOptions.LOCK.ActiveTime", 0));
            SafeSetProperty(string.Format("310.45({0}).4.4.8", Index), message.GetProperty("MainOptions.LOCK.ManualEnable", false));
            SafeSetProperty(string.Format("310.45({0}).4.5.1", Index), message.GetProperty("MainOptions.WARNING.OutputType", (byte)0));
            SafeSetProperty(string.Format("310.45({0}).4.5.2", Index), message.GetProperty("MainOptions.WARNING.OutputPattern", (byte)0));
            SafeSetProperty(string.Format("310.45({0}).4.5.3", Index), message.GetProperty("MainOptions.WARNING.ManualEnable", false));
            // These two fields are written for every selector, matching the unconditional reads at
            // the end of SaveToRecord.
            SafeSetProperty(string.Format("310.45({0}).5", Index), message.GetProperty("LogEventsLimit", (byte)0));
            SafeSetProperty(string.Format("310.45({0}).6", Index), message.GetProperty("DisableOutput", false));
            // Runs after all writes and marks every key in the passed dictionary as SUCCESS,
            // including keys that belong to other indexes.
            foreach (var prop in properties.Keys)
                properties[prop].ActionResult = DeviceData.ACTIONRESULT.SUCCESS;
        }
    }
}
