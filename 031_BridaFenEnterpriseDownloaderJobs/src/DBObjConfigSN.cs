/*
 * Copies one sensor's configuration, chosen by Index, between a dictionary of device-map
 * properties keyed by strings like "310.20(Index).x.y" and a message record, in both directions.
 * ParseDmapProperties has to run first: it keeps the dictionary in DmapProperties, which
 * SaveToRecord later reads, and it sets IsDelete from the sensor name. SaveToRecord writes the
 * fixed fields, then reads a selector byte to decide which single nested input-port parameter
 * message to fill, with a second selector for digital device parameters. SaveToDmapProperties goes
 * the other way: it reads this.Response, rebuilds both selectors from which nested messages exist,
 * writes a subset of values with this.ActionResult on each, and then calls the base
 * implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ace;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    /// <summary>
    /// Sensor configuration entry for one index; the constructor passes the index together with two
    /// fixed strings to DBObjConfigGeneric.
    /// </summary>
    class DBObjConfigSN : DBObjConfigGeneric
    {
        public DBObjConfigSN(int index)
            : base(index, "DBObjConfigSN", "SN")
        {
        }

        /// <summary>
        /// Only ParseDmapProperties assigns this, so it stays null until that call.
        /// </summary>
        public string SensorName { get; private set; } 

        /// <summary>
        /// Every lookup here goes through DmapProperties, so ParseDmapProperties must have run
        /// first, and each key is assumed to exist. Keys are built from Index: with Index 3, the
        /// first lookup is "310.20(3).1".
        /// </summary>
        public override void SaveToRecord(IMessage record)
        {
            record.SetProperty("SnName", DmapProperties[string.Format("310.20({0}).1", this.Index)].Value);
            record.SetProperty("SnInfo", DmapProperties[string.Format("310.20({0}).2", this.Index)].Value);
            record.SetProperty("SnGroup", DmapProperties[string.Format("310.20({0}).3", this.Index)].Value);
            record.SetProperty("SnType", DmapProperties[string.Format("310.20({0}).4", this.Index)].Value);
            record.SetProperty("SnDispCategory", DmapProperties[string.Format("310.20({0}).5", this.Index)].Value);
            record.SetProperty("SnoChimeMode", DmapProperties[string.Format("310.20({0}).6", this.Index)].Value);
            record.SetProperty("SnBinOptStay", DmapProperties[string.Format("310.20({0}).7", this.Index)].Value);
            record.SetProperty("SnBinOptNight", DmapProperties[string.Format("310.20({0}).8", this.Index)].Value);
            // The partitions are copied one by one. Record slots [1] to [8] line up with key
            // suffixes .9.1 to .9.8, so both sides are 1-based.
            record.SetProperty("SnPartitions[1]", DmapProperties[string.Format("310.20({0}).9.1", this.Index)].Value);
            record.SetProperty("SnPartitions[2]", DmapProperties[string.Format("310.20({0}).9.2", this.Index)].Value);
            record.SetProperty("SnPartitions[3]", DmapProperties[string.Format("310.20({0}).9.3", this.Index)].Value);
            record.SetProperty("SnPartitions[4]", DmapProperties[string.Format("310.20({0}).9.4", this.Index)].Value);
            record.SetProperty("SnPartitions[5]", DmapProperties[string.Format("310.20({0}).9.5", this.Index)].Value);
            record.SetProperty("SnPartitions[6]", DmapProperties[string.Format("310.20({0}).9.6", this.Index)].Value);
            record.SetProperty("SnPartitions[7]", DmapProperties[string.Format("310.20({0}).9.7", this.Index)].Value);
            record.SetProperty("SnPartitions[8]", DmapProperties[string.Format("310.20({0}).9.8", this.Index)].Value);
            // The 24 binary options use index i from 0 to 23 on both sides. For example, with
            // Index 3 and i 5, key "310.20(3).10.1.5" goes to "SnOptions.SnoBinOptions[5]".
            for (int i = 0; i < 24; i++)
            {
                record.SetProperty(string.Format("SnOptions.SnoBinOptions[{0}]", i), DmapProperties[string.Format("310.20({0}).10.1.{1}", this.Index, i)].Value);
            }
            record.SetProperty("SnOptions.SnoKswAction", DmapProperties[string.Format("310.20({0}).10.4", this.Index)].Value);
            record.SetProperty("SnOptions.SnoTechMode", DmapProperties[string.Format("310.20({0}).10.5", this.Index)].Value);
            record.SetProperty("SnOptions.SnoEntryDelay", DmapProperties[string.Format("310.20({0}).10.6", this.Index)].Value);
            record.SetProperty("SnOptions.SnoAlarmType", DmapProperties[string.Format("310.20({0}).10.7", this.Index)].Value);
            record.SetProperty("SnIsolate", DmapProperties[string.Format("310.20({0}).11", this.Index)].Value);
            record.SetProperty("SnInpPort.SnInpPortClass", DmapProperties[string.Format("310.20({0}).12.1", this.Index)].Value);
            record.SetProperty("SnInpPort.SnInpPortId", DmapProperties[string.Format("310.20({0}).12.2", this.Index)].Value);
            record.SetProperty("SnInpPort.SnInpPortNr", DmapProperties[string.Format("310.20({0}).12.3", this.Index)].Value);
            // This selector decides which input-port branch below runs. Convert.ToByte turns a
            // null value into 0 and throws if the value is out of byte range or not numeric. A
            // value that matches none of the three cases leaves SnInpPortParms unwritten.
            byte inpPortParm = Convert.ToByte(DmapProperties[string.Format("310.20({0}).13.0", this.Index)].Value);
            switch (inpPortParm)
            {
                case ((byte)EAtsMessageClass.INP_PORT_ANALOG):
                    // In each branch, the nested message is declared at its path with a type name
                    // before any of its properties are set.
                    record.SetMessage("SnInpPortParms.ANALOG", "SnInpPortParmsAnlg");
                    record.SetProperty("SnInpPortParms.ANALOG.AIP_PROC_MODE", DmapProperties[string.Format("310.20({0}).13.1.1", this.Index)].Value);
                    record.SetProperty("SnInpPortParms.ANALOG.AIP_EOL", DmapProperties[string.Format("310.20({0}).13.1.2", this.Index)].Value);
                    record.SetProperty("SnInpPortParms.ANALOG.AIP_OPTS", DmapProperties[string.Format("310.20({0}).13.1.3", this.Index)].Value);
                    record.SetProperty("SnInpPortParms.ANALOG.AIP_SS_GROSS", DmapProperties[string.Format("310.20({0}).13.1.4", this.Index)].Value);
                    record.SetProperty("SnInpPortParms.ANALOG.AIP_SS_PULSE", DmapProperties[string.Format("310.20({0}).13.1.5", this.Index)].Value);
                    break;
                case ((byte)EAtsMessageClass.INP_PORT_DIGITAL):
                    record.SetMessage("SnInpPortParms.DIGITAL", "SnInpPortParmsDig");
                    record.SetProperty("SnInpPortParms.DIGITAL.DIP_DEVTYPE", DmapProperties[string.Format("310.20({0}).13.2.1", this.Index)].Value);
                    // The stored RF id string is converted through DeviceMap.TxID.GetBytes, and
                    // only its first three bytes are written. Convert.ToString turns a null value
                    // into an empty string before the conversion.
                    byte[] rfInfo = DeviceMap.TxID.GetBytes(Convert.ToString(DmapProperties[string.Format("310.20({0}).13.2.2", this.Index)].Value));
                    record.SetProperty("SnInpPortParms.DIGITAL.DIP_RFID[0]", rfInfo[0]);
                    record.SetProperty("SnInpPortParms.DIGITAL.DIP_RFID[1]", rfInfo[1]);
                    record.SetProperty("SnInpPortParms.DIGITAL.DIP_RFID[2]", rfInfo[2]);
                    // The same local array is reused for the encryption-key conversion. The key
                    // bytes are written only when the conversion returns exactly five bytes; any
                    // other length leaves DIP_ENCKEY unset.
                    rfInfo = DeviceMap.RfEncKey.GetBytes(Convert.ToString(DmapProperties[string.Format("310.20({0}).13.2.3", this.Index)].Value));
                    if (rfInfo.Length == 5)
                    {
                        record.SetProperty("SnInpPortParms.DIGITAL.DIP_ENCKEY[0]", rfInfo[0]);
                        record.SetProperty("SnInpPortParms.DIGITAL.DIP_ENCKEY[1]", rfInfo[1]);
                        record.SetProperty("SnInpPortParms.DIGITAL.DIP_ENCKEY[2]", rfInfo[2]);
                        record.SetProperty("SnInpPortParms.DIGITAL.DIP_ENCKEY[3]", rfInfo[3]);
                        record.SetProperty("SnInpPortParms.DIGITAL.DIP_ENCKEY[4]", rfInfo[4]);
                    }
                    record.SetProperty("SnInpPortParms.DIGITAL.DIP_SPRV.Short", DmapProperties[string.Format("310.20({0}).13.2.4.1", this.Index)].Value);
                    record.SetProperty("SnInpPortParms.DIGITAL.DIP_SPRV.Long", DmapProperties[string.Format("310.20({0}).13.2.4.2", this.Index)].Value);
                    // DIP_PARAMS is declared for every digital port, even when the device selector
                    // below matches neither known id.
                    record.SetMessage("SnInpPortParms.DIGITAL.DIP_PARAMS", "SnSpecDevParms");
                    // The device-parameter selector picks the sub-message to fill. DWS writes one
                    // field from .13.2.5.1.1, SMOKE writes three from .13.2.5.2.1 to .13.2.5.2.3,
                    // and any other value leaves DIP_PARAMS with no sub-message.
                    byte devparam = Convert.ToByte(DmapProperties[string.Format("310.20({0}).13.2.5.0", this.Index)].Value);
                    switch (devparam)
                    {
                        case ((byte)EAtsSnDevParams.DWS_PARAMS_ID):
                            record.SetMessage("SnInpPortParms.DIGITAL.DIP_PARAMS.DWS_PARAMS_ID", "SnDWSParams");
                            record.SetProperty("SnInpPortParms.DIGITAL.DIP_PARAMS.DWS_PARAMS_ID.NormallyOpen", DmapProperties[string.Format("310.20({0}).13.2.5.1.1", this.Index)].Value);
                            break;
                        case ((byte)EAtsSnDevParams.SMOKE_PARAMS_ID):
                            record.SetMessage("SnInpPortParms.DIGITAL.DIP_PARAMS.SMOKE_PARAMS_ID", "SnSmokeParams");
                            record.SetProperty("SnInpPortParms.DIGITAL.DIP_PARAMS.SMOKE_PARAMS_ID.tempHiLmt", DmapProperties[string.Format("310.20({0}).13.2.5.2.1", this.Index)].Value);
                            record.SetProperty("SnInpPortParms.DIGITAL.DIP_PARAMS.SMOKE_PARAMS_ID.tempLoLmt", DmapProperties[string.Format("310.20({0}).13.2.5.2.2", this.Index)].Value);
                            record.SetProperty("SnInpPortParms.DIGITAL.DIP_PARAMS.SMOKE_PARAMS_ID.tempAccuracy", DmapProperties[string.Format("310.20({0}).13.2.5.2.3", this.Index)].Value);
                            break;
                    }
                    break;
                case ((byte)EAtsMessageClass.INP_PORT_HA):
                    record.SetMessage("SnInpPortParms.HOMEAUTOMATION", "SnInpPortParmsHa");
                    record.SetProperty("SnInpPortParms.HOMEAUTOMATION.HaIpType", DmapProperties[string.Format("310.20({0}).13.3.1", this.Index)].Value);
                    record.SetProperty("SnInpPortParms.HOMEAUTOMATION.HaIpClient", DmapProperties[string.Format("310.20({0}).13.3.2", this.Index)].Value);
                    record.SetProperty("SnInpPortParms.HOMEAUTOMATION.HaIpAutoRest", DmapProperties[string.Format("310.20({0}).13.3.3", this.Index)].Value);
                    record.SetProperty("SnInpPortParms.HOMEAUTOMATION.HaIpSprvn", DmapProperties[string.Format("310.20({0}).13.3.4", this.Index)].Value);
                    break;
            }
            // The camera-link fields sit outside the switch, so they are written whatever the
            // input-port type.
            record.SetProperty("SnCameraLink.CameraNr", DmapProperties[string.Format("310.20({0}).14.1", this.Index)].Value);
            record.SetProperty("SnCameraLink.CameraMode", DmapProperties[string.Format("310.20({0}).14.2", this.Index)].Value);
            record.SetProperty("SnCameraLink.SensorAlarm", DmapProperties[string.Format("310.20({0}).14.3", this.Index)].Value);
            record.SetProperty("SnCameraLink.SensorOpen", DmapProperties[string.Format("310.20({0}).14.4", this.Index)].Value);
            record.SetProperty("SnCameraLink.SensorTamper", DmapProperties[string.Format("310.20({0}).14.5", this.Index)].Value);
            record.SetProperty("SnCameraLink.SensorRestore", DmapProperties[string.Format("310.20({0}).14.6", this.Index)].Value);
        }

        /// <summary>
        /// Reads the sensor name first and uses it to decide deletion. A null, empty or
        /// whitespace-only name sets IsDelete to true, and a null value becomes "" through
        /// Convert.ToString, so it does too. The dictionary is then kept for SaveToRecord.
        /// </summary>
        public override void ParseDmapProperties(Dictionary<string, DeviceData.IProcedureDeviceProperty> properties)
        {
            SensorName = Convert.ToString(properties[string.Format("310.20({0}).1", this.Index)].Value);
            this.IsDelete = string.IsNullOrWhiteSpace(SensorName);
            DmapProperties = properties;
        }

        /// <summary>
        /// Reads from this.Response and writes back only the partitions, the port class, both
        /// selectors, the RF id and the key. After each value is written, its property gets
        /// this.ActionResult.
        /// </summary>
        public override void SaveToDmapProperties(Dictionary<string, DeviceData.IProcedureDeviceProperty> properties)
        {
            var msg = this.Response;
            properties[string.Format("310.20({0}).9.1", this.Index)].Value = msg.GetProperty("SnPartitions[1]");
            properties[string.Format("310.20({0}).9.2", this.Index)].Value = msg.GetProperty("SnPartitions[2]");
            properties[string.Format("310.20({0}).9.3", this.Index)].Value = msg.GetProperty("SnPartitions[3]");
            properties[string.Format("310.20({0}).9.4", this.Index)].Value = msg.GetProperty("SnPartitions[4]");
            properties[string.Format("310.20({0}).9.5", this.Index)].Value = msg.GetProperty("SnPartitions[5]");
            properties[string.Format("310.20({0}).9.6", this.Index)].Value = msg.GetProperty("SnPartitions[6]");
            properties[string.Format("310.20({0}).9.7", this.Index)].Value = msg.GetProperty("SnPartitions[7]");
            properties[string.Format("310.20({0}).9.8", this.Index)].Value = msg.GetProperty("SnPartitions[8]");

            // All eight partition properties get the same ActionResult, so the outcome is recorded
            // on each property and not once per sensor.
            properties[string.Format("310.20({0}).9.1", this.Index)].ActionResult = this.ActionResult;
            properties[string.Format("310.20({0}).9.2", this.Index)].ActionResult = this.ActionResult;
            properties[string.Format("310.20({0}).9.3", this.Index)].ActionResult = this.ActionResult;
            properties[string.Format("310.20({0}).9.4", this.Index)].ActionResult = this.ActionResult;
            properties[string.Format("310.20({0}).9.5", this.Index)].ActionResult = this.ActionResult;
            properties[string.Format("310.20({0}).9.6", this.Index)].ActionResult = this.ActionResult;
            properties[string.Format("310.20({0}).9.7", this.Index)].ActionResult = this.ActionResult;
            properties[string.Format("310.20({0}).9.8", this.Index)].ActionResult = this.ActionResult;

            // Only .12.1 is added when it is missing. The new entry is built from the
            // ExternalProperties definition under the same key. Every other key written in this
            // method must already be in the dictionary, or the indexer throws.
            if(!properties.ContainsKey(string.Format("310.20({0}).12.1", this.Index)))
            {
                properties.Add(string.Format("310.20({0}).12.1", this.Index),
                               new DeviceData.CProcedureDeviceProperty(
                                   this.CurrentDeviceDataMap.DeviceMapDefinition.ExternalProperties[
                                       string.Format("310.20({0}).12.1", this.Index)]));
            }
            // The port class is read with a second argument, EAtsInpPortMessageClass.UNSPECIFIED
            // cast to byte. This enum differs from EAtsMessageClass, which supplies the .13.0
            // selector values.
            properties[string.Format("310.20({0}).12.1", this.Index)].Value = msg.GetProperty("SnInpPort.SnInpPortClass", (byte)EAtsInpPortMessageClass.UNSPECIFIED);
            properties[string.Format("310.20({0}).12.1", this.Index)].ActionResult = this.ActionResult;

            // This rebuilds the selector that SaveToRecord switches on, from whichever nested
            // message the response holds. The checks run in the order analog, digital, home
            // automation, so the first match wins; with none present the selector stays 0.
            byte inpPortParm=0;
            if(msg.GetMessage("SnInpPortParms.ANALOG")!=null)
            {
                inpPortParm = (byte) EAtsMessageClass.INP_PORT_ANALOG;
            } else if (msg.GetMessage("SnInpPortParms.DIGITAL")!=null)
            {
                inpPortParm = (byte)EAtsMessageClass.INP_PORT_DIGITAL;
            } else if (msg.GetMessage("SnInpPortParms.HOMEAUTOMATION")!=null)
            {
                inpPortParm = (byte)EAtsMessageClass.INP_PORT_HA;
            }
            properties[string.Format("310.20({0}).13.0", this.Index)].Value = inpPortParm;
            properties[string.Format("310.20({0}).13.0", this.Index)].ActionResult = this.ActionResult;
            // The response's properties are traced before the array reads that follow.
            msg.TraceProperties();
            // The buffer sizes 3 and 5 match the RF id and key element counts that SaveToRecord
            // writes. The buffers are passed by ref, so GetArray can replace them. Both values are
            // written back whatever the port type.
            byte[] rfInfo = new byte[3];
            msg.GetArray("SnInpPortParms.DIGITAL.DIP_RFID", ref rfInfo);
            properties[string.Format("310.20({0}).13.2.2", this.Index)].Value = DeviceMap.TxID.ToString(rfInfo);
            rfInfo = new byte[5];
            msg.GetArray("SnInpPortParms.DIGITAL.DIP_ENCKEY", ref rfInfo);
            // The key goes back through RfEncKey.GetString, while the id above goes through
            // TxID.ToString.
            properties[string.Format("310.20({0}).13.2.3", this.Index)].Value = DeviceMap.RfEncKey.GetString(rfInfo);
            properties[string.Format("310.20({0}).13.2.2", this.Index)].ActionResult = this.ActionResult;
            properties[string.Format("310.20({0}).13.2.3", this.Index)].ActionResult = this.ActionResult;
            // Rebuilds the device-parameter selector the same way: DWS is checked before SMOKE,
            // and 0 is kept when neither sub-message exists.
            byte devtmp = 0;
            if(msg.GetMessage("SnInpPortParms.DIGITAL.DIP_PARAMS.DWS_PARAMS_ID")!=null)
            {
                devtmp = (byte) EAtsSnDevParams.DWS_PARAMS_ID;
            }else if (msg.GetMessage("SnInpPortParms.DIGITAL.DIP_PARAMS.SMOKE_PARAMS_ID") != null)
            {
                devtmp = (byte)EAtsSnDevParams.SMOKE_PARAMS_ID;                
            }
            properties[string.Format("310.20({0}).13.2.5.0", this.Index)].Value = devtmp;
            properties[string.Format("310.20({0}).13.2.5.0", this.Index)].ActionResult = this.ActionResult;

            // The base implementation runs last, after all of this sensor's properties have been
            // written.
            base.SaveToDmapProperties(properties);
        }
    }
}
