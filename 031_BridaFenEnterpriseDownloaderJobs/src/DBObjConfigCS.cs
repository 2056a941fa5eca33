/*
 * Maps one indexed CS configuration object between two shapes: a flat dictionary of device-map
 * properties keyed by strings of the form "310.35(Index).path", and a nested record message with
 * dotted field names. SaveToRecord reads the device properties through DmapProperties and copies
 * them into the record. It writes only one destination-address variant, picked by a discriminator
 * key. SaveToDmapProperties goes the other way: it reads the base class's Response message,
 * derives that discriminator from which address variant the response carries, and writes every
 * device key back. ParseDmapProperties marks the object for deletion when its name key is blank,
 * then hands the rest to the base class.
 */
using Ace;
using BridaFen.Enterprise.Downloader.DeviceData;
using System;
using System.Collections.Generic;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    /// <summary>
    /// Дискриптор объекта записи конфигурации CS в оперативной памяти на устройстве (SHD)
    /// </summary>
    class DBObjConfigCS : DBObjConfigGeneric
    {
        /// <summary>
        /// The index is put into every key this class builds, so index 3 yields keys like
        /// "310.35(3).1". The two string arguments passed to the base are the same for every CS
        /// instance.
        /// </summary>
        public DBObjConfigCS(int index)
            : base(index, "DBObjConfigCS", "CS")
        {
        }

        /// <summary>
        /// Copies device-map values into the record. Each SafeSetRecordProperty call pairs a record
        /// field path with the device key that supplies it, built from Index. Only one
        /// DestinationAddress variant is written, chosen by the switch below.
        /// </summary>
        public override void SaveToRecord(IMessage record)
        {
            // Local copy of the base property, used only for the discriminator lookup in the
            // switch below.
            var props = DmapProperties;

            // Name lives under key ".1"; ParseDmapProperties uses the same key to decide IsDelete.
            SafeSetRecordProperty(record, "CsName", string.Format("310.35({0}).1", Index));
            SafeSetRecordProperty(record, "MainOptions.BackupMode", string.Format("310.35({0}).2.1", Index));
            SafeSetRecordProperty(record, "MainOptions.MaxAttempts", string.Format("310.35({0}).2.2", Index));
            SafeSetRecordProperty(record, "MainOptions.BackupUsageTrigger", string.Format("310.35({0}).2.3", Index));
            SafeSetRecordProperty(record, "MainOptions.BackupCsNum", string.Format("310.35({0}).2.13", Index));
            SafeSetRecordProperty(record, "MainOptions.ManualTest", string.Format("310.35({0}).2.5", Index));
            SafeSetRecordProperty(record, "MainOptions.AutoTest", string.Format("310.35({0}).2.6", Index));
            SafeSetRecordProperty(record, "MainOptions.AutoTestStartup", string.Format("310.35({0}).2.7", Index));
            SafeSetRecordProperty(record, "MainOptions.AutoTestFrequency", string.Format("310.35({0}).2.8", Index));
            SafeSetRecordProperty(record, "MainOptions.RetryDelay", string.Format("310.35({0}).2.9", Index));
            SafeSetRecordProperty(record, "MainOptions.GlobalRetryDelay", string.Format("310.35({0}).2.10", Index));
            SafeSetRecordProperty(record, "MainOptions.EventTimeToLeave", string.Format("310.35({0}).2.11", Index));
            SafeSetRecordProperty(record, "MainOptions.AudioVerification", string.Format("310.35({0}).2.12", Index));

            // Reporting options occupy the ".3.x" branch; ".3.4" is the destination address and is
            // handled by the switch below.
            SafeSetRecordProperty(record, "ReportingOptions.TransmitPath", string.Format("310.35({0}).3.1", Index));
            SafeSetRecordProperty(record, "ReportingOptions.ReportingProt", string.Format("310.35({0}).3.2", Index));
            SafeSetRecordProperty(record, "ReportingOptions.ReportingFormats", string.Format("310.35({0}).3.3", Index));

            // The dictionary indexer throws KeyNotFoundException if the ".3.4.0" key is absent.
            // Convert.ToInt32 turns a null Value into 0, and 0 or any value outside 1..6 matches
            // no case, so the record then gets no DestinationAddress at all. Example: Index 2 with
            // value 5 reads key "310.35(2).3.4.0" and takes the IP branch.
            switch (Convert.ToInt32(props[string.Format("310.35({0}).3.4.0", Index)].Value))
            {
                // Variants 1 to 4 are single scalar fields, each stored under its own ".3.4.n"
                // key.
                case 1: // UserId
                    SafeSetRecordProperty(record, "ReportingOptions.DestinationAddress.USER", string.Format("310.35({0}).3.4.1", Index));
                    break;
                case 2: // UserGroupId
                    SafeSetRecordProperty(record, "ReportingOptions.DestinationAddress.USER_GROUP", string.Format("310.35({0}).3.4.2", Index));
                    break;
                case 3: // Email
                    SafeSetRecordProperty(record, "ReportingOptions.DestinationAddress.EMAIL", string.Format("310.35({0}).3.4.3", Index));
                    break;
                case 4: // Phone number
                    SafeSetRecordProperty(record, "ReportingOptions.DestinationAddress.PHONE", string.Format("310.35({0}).3.4.4", Index));
                    break;
                // A sub-message variant must first be created with SetMessage and a type name, and
                // only then can its nested fields be set. The IP fields live under keys ".3.4.5.1"
                // to ".3.4.5.4".
                case 5: // IP
                    record.SetMessage("ReportingOptions.DestinationAddress.IP", "NetPortAddress");
                    SafeSetRecordProperty(record, "ReportingOptions.DestinationAddress.IP.DlType", string.Format("310.35({0}).3.4.5.1", Index));
                    SafeSetRecordProperty(record, "ReportingOptions.DestinationAddress.IP.IpVersion", string.Format("310.35({0}).3.4.5.2", Index));
                    SafeSetRecordProperty(record, "ReportingOptions.DestinationAddress.IP.IPAddress", string.Format("310.35({0}).3.4.5.3", Index));
                    SafeSetRecordProperty(record, "ReportingOptions.DestinationAddress.IP.Port", string.Format("310.35({0}).3.4.5.4", Index));
                    break;
                // Same pattern as IP, with a SipAddress sub-message and keys ".3.4.6.1" to
                // ".3.4.6.3".
                case 6: // SIP
                    record.SetMessage("ReportingOptions.DestinationAddress.SIP", "SipAddress");
                    SafeSetRecordProperty(record, "ReportingOptions.DestinationAddress.SIP.User", string.Format("310.35({0}).3.4.6.1", Index));
                    SafeSetRecordProperty(record, "ReportingOptions.DestinationAddress.SIP.Domain", string.Format("310.35({0}).3.4.6.2", Index));
                    SafeSetRecordProperty(record, "ReportingOptions.DestinationAddress.SIP.Port", string.Format("310.35({0}).3.4.6.3", Index));
                    break;
            }

            // Eight account slots: record indexes 1 to 8 map one-to-one onto keys ".4.1" to
            // ".4.8".
            SafeSetRecordProperty(record, "AccountsArray[1]", string.Format("310.35({0}).4.1", Index));
            SafeSetRecordProperty(record, "AccountsArray[2]", string.Format("310.35({0}).4.2", Index));
            SafeSetRecordProperty(record, "AccountsArray[3]", string.Format("310.35({0}).4.3", Index));
            SafeSetRecordProperty(record, "AccountsArray[4]", string.Format("310.35({0}).4.4", Index));
            SafeSetRecordProperty(record, "AccountsArray[5]", string.Format("310.35({0}).4.5", Index));
            SafeSetRecordProperty(record, "AccountsArray[6]", string.Format("310.35({0}).4.6", Index));
            SafeSetRecordProperty(record, "AccountsArray[7]", string.Format("310.35({0}).4.7", Index));
            SafeSetRecordProperty(record, "AccountsArray[8]", string.Format("310.35({0}).4.8", Index));

            // Protocol options sit under ".6.x": OH is ".6.1", audio/voice ".6.2", SIA/XSIA
            // ".6.3", DC09 ".6.4" and SurGuard ".6.5". Every group is written whichever reporting
            // protocol is set.
            SafeSetRecordProperty(record, "ReportingProtOptions.OHProtOptions.Version", string.Format("310.35({0}).6.1.1", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.OHProtOptions.Heartbeat", string.Format("310.35({0}).6.1.2", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.OHProtOptions.HeartbeatPeriod", string.Format("310.35({0}).6.1.3", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.OHProtOptions.ReceiverNumber", string.Format("310.35({0}).6.1.4", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.OHProtOptions.LineNumber", string.Format("310.35({0}).6.1.5", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.AudioVoiceProtOptions.DtmfHandshake", string.Format("310.35({0}).6.2.1", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.AudioVoiceProtOptions.NuberOfRedials", string.Format("310.35({0}).6.2.2", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.AudioVoiceProtOptions.RedialInterval", string.Format("310.35({0}).6.2.3", Index));

            SafeSetRecordProperty(record, "ReportingProtOptions.SIAXSIAProtOptions.AreaModifier", string.Format("310.35({0}).6.3.1", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.SIAXSIAProtOptions.NameLength", string.Format("310.35({0}).6.3.2", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.SIAXSIAProtOptions.EvensNumber", string.Format("310.35({0}).6.3.3", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.SIAXSIAProtOptions.SubeventCoding", string.Format("310.35({0}).6.3.4", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.SIAXSIAProtOptions.ModemProtocol", string.Format("310.35({0}).6.3.5", Index));

            SafeSetRecordProperty(record, "ReportingProtOptions.DC09ProtOptions.Heartbeat", string.Format("310.35({0}).6.4.1", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.DC09ProtOptions.HeartbeatPeriod", string.Format("310.35({0}).6.4.2", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.DC09ProtOptions.DC09CommProt", string.Format("310.35({0}).6.4.3", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.DC09ProtOptions.Timestamp", string.Format("310.35({0}).6.4.4", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.DC09ProtOptions.Encryption", string.Format("310.35({0}).6.4.5", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.DC09ProtOptions.EncryptionKeyLength", string.Format("310.35({0}).6.4.6", Index));
            // Key parts are mapped in reverse order, with Part4 on ".6.4.7" and Part1 on
            // ".6.4.10". SaveToDmapProperties uses the same mapping, so the two directions stay
            // aligned.
            SafeSetRecordProperty(record, "ReportingProtOptions.DC09ProtOptions.EncryptionKeyPart4", string.Format("310.35({0}).6.4.7", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.DC09ProtOptions.EncryptionKeyPart3", string.Format("310.35({0}).6.4.8", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.DC09ProtOptions.EncryptionKeyPart2", string.Format("310.35({0}).6.4.9", Index));
            SafeSetRecordProperty(record, "ReportingProtOptions.DC09ProtOptions.EncryptionKeyPart1", string.Format("310.35({0}).6.4.10", Index));

            SafeSetRecordProperty(record, "ReportingProtOptions.SurGuardProtOptions.Option1", string.Format("310.35({0}).6.5.1", Index));
        }

        /// <summary>
        /// The name key must exist in properties, or the indexer throws before the base parse runs.
        /// </summary>
        public override void ParseDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
        {
            // Convert.ToString yields an empty string for a null Value, so a null, empty or
            // whitespace-only name (for example "  ") sets IsDelete to true.
            IsDelete = string.IsNullOrWhiteSpace(Convert.ToString(properties[string.Format("310.35({0}).1", Index)].Value));

            // IsDelete is already set by the time the base parse runs.
            base.ParseDmapProperties(properties);
        }

        /// <summary>
        /// Converts the Response message back into device-map values. It then fills in result
        /// values for every property whose ActionResult is not SUCCESS.
        /// </summary>
        public override void SaveToDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
        {
            // Response is read once into a local and used for every lookup below.
            var response = Response;

            // Stays 0 when the response carries none of the six address variants.
            byte type = 0;

            // The checks run in a fixed order and the first variant found wins, so a response
            // holding both EMAIL and IP gives type 3. USER through PHONE are tested as properties,
            // while IP and SIP are tested as sub-messages.
            if (response.GetProperty("ReportingOptions.DestinationAddress.USER") != null)
            {
                type = 1;
            }
            else if (response.GetProperty("ReportingOptions.DestinationAddress.USER_GROUP") != null)
            {
                type = 2;
            }
            else if (response.GetProperty("ReportingOptions.DestinationAddress.EMAIL") != null)
            {
                type = 3;
            }
            else if (response.GetProperty("ReportingOptions.DestinationAddress.PHONE") != null)
            {
                type = 4;
            }
            else if (response.GetMessage("ReportingOptions.DestinationAddress.IP") != null)
            {
                type = 5;
            }
            else if (response.GetMessage("ReportingOptions.DestinationAddress.SIP") != null)
            {
                type = 6;
            }

            // Every variant's keys are written whatever the type is, using whatever GetProperty
            // returns for fields the response lacks. The second argument pairs each field with a
            // typed default, such as 9999 for the IP port and 5060 for the SIP port.
            SafeSetProperty(string.Format("310.35({0}).3.4.0", Index), type);
            // USER and USER_GROUP are paired with integer defaults; EMAIL and PHONE are paired
            // with strings.
            SafeSetProperty(string.Format("310.35({0}).3.4.1", Index), response.GetProperty("ReportingOptions.DestinationAddress.USER", 0));
            SafeSetProperty(string.Format("310.35({0}).3.4.2", Index), response.GetProperty("ReportingOptions.DestinationAddress.USER_GROUP", 0));
            SafeSetProperty(string.Format("310.35({0}).3.4.3", Index), response.GetProperty("ReportingOptions.DestinationAddress.EMAIL", ""));
            SafeSetProperty(string.Format("310.35({0}).3.4.4", Index), response.GetProperty("ReportingOptions.DestinationAddress.PHONE", ""));
            SafeSetProperty(string.Format("310.35({0}).3.4.5.1", Index), response.GetProperty("ReportingOptions.DestinationAddress.IP.DlType", (byte)0));
            SafeSetProperty(string.Format("310.35({0}).3.4.5.2", Index), response.GetProperty("ReportingOptions.DestinationAddress.IP.IpVersion", (byte)0));
            SafeSetProperty(string.Format("310.35({0}).3.4.5.3", Index), response.GetProperty("ReportingOptions.DestinationAddress.IP.IPAddress", ""));
            SafeSetProperty(string.Format("310.35({0}).3.4.5.4", Index), response.GetProperty("ReportingOptions.DestinationAddress.IP.Port", 9999));
            SafeSetProperty(string.Format("310.35({0}).3.4.6.1", Index), response.GetProperty("ReportingOptions.DestinationAddress.SIP.User", ""));
            SafeSetProperty(string.Format("310.35({0}).3.4.6.2", Index), response.GetProperty("ReportingOptions.DestinationAddress.SIP.Domain", ""));
            SafeSetProperty(string.Format("310.35({0}).3.4.6.3", Index), response.GetProperty("ReportingOptions.DestinationAddress.SIP.Port", 5060));

            // Account slots are written as strings, each paired with an empty-string default.
            SafeSetProperty(string.Format("310.35({0}).4.1", Index), response.GetProperty("AccountsArray[1]", ""));
            SafeSetProperty(string.Format("310.35({0}).4.2", Index), response.GetProperty("AccountsArray[2]", ""));
            SafeSetProperty(string.Format("310.35({0}).4.3", Index), response.GetProperty("AccountsArray[3]", ""));
            SafeSetProperty(string.Format("310.35({0}).4.4", Index), response.GetProperty("AccountsArray[4]", ""));
            SafeSetProperty(string.Format("310.35({0}).4.5", Index), response.GetProperty("AccountsArray[5]", ""));
            SafeSetProperty(string.Format("310.35({0}).4.6", Index), response.GetProperty("AccountsArray[6]", ""));
            SafeSetProperty(string.Format("310.35({0}).4.7", Index), response.GetProperty("AccountsArray[7]", ""));
            SafeSetProperty(string.Format("310.35({0}).4.8", Index), response.GetProperty("AccountsArray[8]", ""));

            // The (byte) casts make these defaults bytes rather than ints; for example, OH version
            // defaults to byte 2 while HeartbeatPeriod defaults to int 10.
            SafeSetProperty(string.Format("310.35({0}).6.1.1", Index), response.GetProperty("ReportingProtOptions.OHProtOptions.Version", (byte)2));
            SafeSetProperty(string.Format("310.35({0}).6.1.2", Index), response.GetProperty("ReportingProtOptions.OHProtOptions.Heartbeat", false));
            SafeSetProperty(string.Format("310.35({0}).6.1.3", Index), response.GetProperty("ReportingProtOptions.OHProtOptions.HeartbeatPeriod", 10));
            SafeSetProperty(string.Format("310.35({0}).6.1.4", Index), response.GetProperty("ReportingProtOptions.OHProtOptions.ReceiverNumber", 1));
            SafeSetProperty(string.Format("310.35({0}).6.1.5", Index), response.GetProperty("ReportingProtOptions.OHProtOptions.LineNumber", 1));

            SafeSetProperty(string.Format("310.35({0}).6.2.1", Index), response.GetProperty("ReportingProtOptions.AudioVoiceProtOptions.DtmfHandshake", false));
            SafeSetProperty(string.Format("310.35({0}).6.2.2", Index), response.GetProperty("ReportingProtOptions.AudioVoiceProtOptions.NuberOfRedials", 1));
            SafeSetProperty(string.Format("310.35({0}).6.2.3", Index), response.GetProperty("ReportingProtOptions.AudioVoiceProtOptions.RedialInterval", 5));

            SafeSetProperty(string.Format("310.35({0}).6.3.1", Index), response.GetProperty("ReportingProtOptions.SIAXSIAProtOptions.AreaModifier", false));
            SafeSetProperty(string.Format("310.35({0}).6.3.2", Index), response.GetProperty("ReportingProtOptions.SIAXSIAProtOptions.NameLength", (byte)16));
            SafeSetProperty(string.Format("310.35({0}).6.3.3", Index), response.GetProperty("ReportingProtOptions.SIAXSIAProtOptions.EvensNumber", 2));
            SafeSetProperty(string.Format("310.35({0}).6.3.4", Index), response.GetProperty("ReportingProtOptions.SIAXSIAProtOptions.SubeventCoding", (byte)1));
            SafeSetProperty(string.Format("310.35({0}).6.3.5", Index), response.GetProperty("ReportingProtOptions.SIAXSIAProtOptions.ModemProtocol", (byte)0));

            SafeSetProperty(string.Format("310.35({0}).6.4.1", Index), response.GetProperty("ReportingProtOptions.DC09ProtOptions.Heartbeat", false));
            SafeSetProperty(string.Format("310.35({0}).6.4.2", Index), response.GetProperty("ReportingProtOptions.DC09ProtOptions.HeartbeatPeriod", 10));
            SafeSetProperty(string.Format("310.35({0}).6.4.3", Index), response.GetProperty("ReportingProtOptions.DC09ProtOptions.DC09CommProt", (byte)0));
            SafeSetProperty(string.Format("310.35({0}).6.4.4", Index), response.GetProperty("ReportingProtOptions.DC09ProtOptions.Timestamp", false));
            SafeSetProperty(string.Format("310.35({0}).6.4.5", Index), response.GetProperty("ReportingProtOptions.DC09ProtOptions.Encryption", false));
            SafeSetProperty(string.Format("310.35({0}).6.4.6", Index), response.GetProperty("ReportingProtOptions.DC09ProtOptions.EncryptionKeyLength", (byte)0));
            SafeSetProperty(string.Format("310.35({0}).6.4.7", Index), response.GetProperty("ReportingProtOptions.DC09ProtOptions.EncryptionKeyPart4", ""));
            SafeSetProperty(string.Format("310.35({0}).6.4.8", Index), response.GetProperty("ReportingProtOptions.DC09ProtOptions.EncryptionKeyPart3", ""));
            SafeSetProperty(string.Format("310.35({0}).6.4.9", Index), response.GetProperty("ReportingProtOptions.DC09ProtOptions.EncryptionKeyPart2", ""));
            SafeSetProperty(string.Format("310.35({0}).6.4.10", Index), response.GetProperty("ReportingProtOptions.DC09ProtOptions.EncryptionKeyPart1", ""));

            SafeSetProperty(string.Format("310.35({0}).6.5.1", Index), response.GetProperty("ReportingProtOptions.SurGuardProtOptions.Option1", false));

            // Обновление значений для конечного результата
            foreach (var prop in properties.Values)
            {
                // Properties already marked SUCCESS keep their value and result; every other one
                // is refreshed from the response.
                if (prop.ActionResult != ACTIONRESULT.SUCCESS)
                {
                    // Looks the value up by the device map's procedure property name and index,
                    // not by the "310.35" key.
                    var val = response.GetPropertyRecursive(prop.DeviceMapProperty.ProcPropertyName, prop.DeviceMapProperty.ProcPropertyIndex);
                    // A non-null value is cast to the device map's data type through
                    // CDataFormats.CastValue; a null one is stored as null without casting.
                    if (val != null)
                        prop.Value = CDataFormats.CastValue(val, prop.DeviceMapProperty.Attributes, prop.DeviceMapProperty.DataType, prop.DeviceMapProperty.ExternalDataType);
                    else
                        prop.Value = val;

                    // After this loop, each entry in properties either was SUCCESS already or
                    // carries the object's overall ActionResult.
                    prop.ActionResult = ActionResult;
                }
            }
        }
    }
}
