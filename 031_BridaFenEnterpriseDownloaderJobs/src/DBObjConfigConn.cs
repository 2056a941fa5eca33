/*
 * Maps one indexed CONN connection object between device-map properties keyed "310.32(Index).path"
 * and a record message. SaveToRecord writes the connection name and then one of three connection
 * variants, WAN, GPRS or MODEM, chosen by the ".2.0" key. SaveToDmapProperties derives that key
 * from which variant sub-message the response holds and writes all keys back. Two MODEM keys,
 * ".2.3.4" and ".2.3.5", are optional and are touched only when present in the dictionary.
 */
using Ace;
using BridaFen.Enterprise.Downloader.DeviceData;
using System;
using System.Collections.Generic;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    /// <summary>
    /// Дискриптор объекта записи конфигурации CONN в оперативной памяти на устройстве (SHD)
    /// </summary>
    class DBObjConfigConn : DBObjConfigGeneric
    {
        /// <summary>
        /// Index fills every key, so index 0 gives "310.32(0).1" for the name.
        /// </summary>
        public DBObjConfigConn(int index)
            : base(index, "DBObjConfigConn", "CONN")
        {
        }

        /// <summary>
        /// Uses the dictionary indexer and record.SetProperty directly, so every key except the two
        /// optional MODEM ones must be present or KeyNotFoundException is thrown.
        /// </summary>
        public override void SaveToRecord(IMessage record)
        {
            var props = DmapProperties;

            record.SetProperty("ConnectionName", props[string.Format("310.32({0}).1", Index)].Value);

            // Convert.ToByte maps a null Value to 0. Like any value other than 1 to 3, that leaves
            // only ConnectionName in the record. A value above 255 throws OverflowException.
            switch (Convert.ToByte(props[string.Format("310.32({0}).2.0", Index)].Value))
            {
                case 1:
                    // The typed sub-message is created first so the nested PortAddress fields have
                    // a parent.
                    record.SetMessage("Variant.WAN", "ConnVariantWan");

                    record.SetProperty("Variant.WAN.PortAddress.DlType", props[string.Format("310.32({0}).2.1.1.1", Index)].Value);
                    record.SetProperty("Variant.WAN.PortAddress.IpVersion", props[string.Format("310.32({0}).2.1.1.2", Index)].Value);
                    record.SetProperty("Variant.WAN.PortAddress.IPAddress", props[string.Format("310.32({0}).2.1.1.3", Index)].Value);
                    record.SetProperty("Variant.WAN.PortAddress.Port", props[string.Format("310.32({0}).2.1.1.4", Index)].Value);
                    break;
                case 2:
                    record.SetMessage("Variant.GPRS", "ConnVariantGprs");

                    record.SetProperty("Variant.GPRS.PortAddress.DlType", props[string.Format("310.32({0}).2.2.1.1", Index)].Value);
                    record.SetProperty("Variant.GPRS.PortAddress.IpVersion", props[string.Format("310.32({0}).2.2.1.2", Index)].Value);
                    record.SetProperty("Variant.GPRS.PortAddress.IPAddress", props[string.Format("310.32({0}).2.2.1.3", Index)].Value);
                    record.SetProperty("Variant.GPRS.PortAddress.Port", props[string.Format("310.32({0}).2.2.1.4", Index)].Value);
                    break;
                case 3:
                    record.SetMessage("Variant.MODEM", "ConnVariantModem");
                    record.SetProperty("Variant.MODEM.Number", props[string.Format("310.32({0}).2.3.1", Index)].Value);
                    record.SetProperty("Variant.MODEM.TransmissionMode", props[string.Format("310.32({0}).2.3.2", Index)].Value);
                    record.SetProperty("Variant.MODEM.Protocol", props[string.Format("310.32({0}).2.3.3", Index)].Value);
                    // Optional key: when it is absent from the dictionary, the record field is
                    // left unset.
                    if (props.ContainsKey(string.Format("310.32({0}).2.3.4", Index)))
                    {
                        record.SetProperty("Variant.MODEM.RingHangRing", props[string.Format("310.32({0}).2.3.4", Index)].Value);
                    }
                    if (props.ContainsKey(string.Format("310.32({0}).2.3.5", Index)))
                    {
                        record.SetProperty("Variant.MODEM.RHRPtrn7RingsCount", props[string.Format("310.32({0}).2.3.5", Index)].Value);
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes the response back through the properties parameter rather than DmapProperties. It
        /// ends by giving every entry the object's ActionResult, without the SUCCESS check that the
        /// CS class makes.
        /// </summary>
        public override void SaveToDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
        {
            var response = Response;

            properties[string.Format("310.32({0}).1", Index)].Value = response.GetProperty("ConnectionName", "");

            byte variant = 0;
            // Each line overwrites the previous result, so the last variant present wins. A
            // response with both WAN and MODEM gives 3, and one with none gives 0.
            variant = response.GetMessage("Variant.WAN") != null ? (byte)1 : variant;
            variant = response.GetMessage("Variant.GPRS") != null ? (byte)2 : variant;
            variant = response.GetMessage("Variant.MODEM") != null ? (byte)3 : variant;

            properties[string.Format("310.32({0}).2.0", Index)].Value = variant;
            // The keys of all three variants are written whichever variant was found.
            properties[string.Format("310.32({0}).2.1.1.1", Index)].Value = response.GetProperty("Variant.WAN.PortAddress.DlType", (byte)0);
            properties[string.Format("310.32({0}).2.1.1.2", Index)].Value = response.GetProperty("Variant.WAN.PortAddress.IpVersion", (byte)0);
            properties[string.Format("310.32({0}).2.1.1.3", Index)].Value = response.GetProperty("Variant.WAN.PortAddress.IPAddress", "");
            properties[string.Format("310.32({0}).2.1.1.4", Index)].Value = response.GetProperty("Variant.WAN.PortAddress.Port", 0);
            properties[string.Format("310.32({0}).2.2.1.1", Index)].Value = response.GetProperty("Variant.GPRS.PortAddress.DlType", (byte)0);
            properties[string.Format("310.32({0}).2.2.1.2", Index)].Value = response.GetProperty("Variant.GPRS.PortAddress.IpVersion", (byte)0);
            properties[string.Format("310.32({0}).2.2.1.3", Index)].Value = response.GetProperty("Variant.GPRS.PortAddress.IPAddress", "");
            properties[string.Format("310.32({0}).2.2.1.4", Index)].Value = response.GetProperty("Variant.GPRS.PortAddress.Port", 0);
            properties[string.Format("310.32({0}).2.3.1", Index)].Value = response.GetProperty("Variant.MODEM.Number", "");
            properties[string.Format("310.32({0}).2.3.2", Index)].Value = response.GetProperty("Variant.MODEM.TransmissionMode", (byte)0);
            properties[string.Format("310.32({0}).2.3.3", Index)].Value = response.GetProperty("Variant.MODEM.Protocol", (byte)0);
            if (properties.ContainsKey(string.Format("310.32({0}).2.3.4", Index)))
            {
                properties[string.Format("310.32({0}).2.3.4", Index)].Value = response.GetProperty("Variant.MODEM.RingHangRing", (byte)0);
            }
            if (properties.ContainsKey(string.Format("310.32({0}).2.3.5", Index)))
            {
                properties[string.Format("310.32({0}).2.3.5", Index)].Value = response.GetProperty("Variant.MODEM.RHRPtrn7RingsCount", 1);
            }

            // обновляем только этот объект
            foreach (var prop in properties)
                prop.Value.ActionResult = ActionResult;
        }
    }
}
