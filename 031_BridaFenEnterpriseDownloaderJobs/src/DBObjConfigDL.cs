/*
 * Moves one indexed Data Link's settings between two forms: flat device properties keyed
 * "310.30(index)." plus a sub-path, and a structured message record holding a name and one variant
 * sub-message. SaveToRecord reads the variant code at sub-path 2.0 and copies the name plus only
 * that variant's fields into the record. SaveToDmapProperties goes the other way: it derives the
 * code from whichever variant sub-message the Response message carries and writes every variant's
 * fields back. ParseDmapProperties reads the name first, flags the object for deletion when the
 * name is blank, then hands the dictionary to the base class. Sub-path numbers and variant codes
 * differ: PSTN is code 1 under 2.4, M2M is code 2 under 2.3, WAN is code 3 under 2.1, SECUREDNET
 * is code 4 under 2.2, and ADC is code 5 under 2.5.
 */
using System.Collections.Generic;
using BridaFen.Enterprise.Downloader.DeviceData;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
  /// <summary>
  /// Handles Data Link configuration
  /// </summary>
  class DBObjConfigDL : DBObjConfigGeneric
  {
    /// <summary>
    /// Filled by ParseDmapProperties from sub-path 1; an empty or whitespace value makes the object
    /// count as a deletion.
    /// </summary>
    public string DataLinkName;

    /// <summary>
    /// Create a Data Link configuration object
    /// </summary>
    /// <param name="index">Data Link number, starting at zero</param>
    public DBObjConfigDL(int index) : base(index, "DBObjConfigDL", "DL") { }

    /// <summary>
    /// Save the Data Link configuration object to a message object
    /// </summary>
    /// <param name="record">The message object to save the fields into</param>
    public override void SaveToRecord(Ace.IMessage record)
    {
      // The variant code is read from the base class's DmapProperties, and the dictionary indexer
      // throws KeyNotFoundException if the code key for this index is absent, so that property
      // must be loaded before this call.
      Dictionary<string, IProcedureDeviceProperty> props = this.DmapProperties;

      record.TraceProperties();

      // The name is copied from sub-path 1 into the record's top-level DataLinkName field for
      // every variant, including an unknown one.
      SafeSetRecordProperty(record, "DataLinkName", string.Format("310.30({0}).1", this.Index));

      // For index 2 the code is read from "310.30(2).2.0". Convert.ToByte returns 0 for a null
      // value and throws for a value that is not a number from 0 to 255. Any code outside 1 to 5
      // matches no case, so the record gets only the name and no variant sub-message.
      switch (System.Convert.ToByte(props[string.Format("310.30({0}).2.0", this.Index)].Value))
      {
        case 1:
          // Code 1 attaches the PSTN sub-message; its two fields come from the 2.4 subtree, not
          // from 2.1.
          record.SetMessage("Variant.PSTN", "DlVariantPstn");
          SafeSetRecordProperty(record, "Variant.PSTN.LineFault", string.Format("310.30({0}).2.4.1", this.Index));
          SafeSetRecordProperty(record, "Variant.PSTN.CallPrefix", string.Format("310.30({0}).2.4.2", this.Index));
          break;

        case 2:
          // Code 2 attaches the M2M sub-message and fills its three groups from the 2.3 subtree:
          // Gsm from 2.3.1, Ppp from 2.3.2 and Sms from 2.3.3.
          record.SetMessage("Variant.M2M", "DlVariantM2M");
          SafeSetRecordProperty(record, "Variant.M2M.Gsm.LineFault", string.Format("310.30({0}).2.3.1.1", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Gsm.PIN", string.Format("310.30({0}).2.3.1.2", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Ppp.Mode", string.Format("310.30({0}).2.3.2.1", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Ppp.LineFault", string.Format("310.30({0}).2.3.2.2", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Ppp.APN", string.Format("310.30({0}).2.3.2.3", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Ppp.UserName", string.Format("310.30({0}).2.3.2.4", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Ppp.UserPassword", string.Format("310.30({0}).2.3.2.5", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Ppp.IpVersion", string.Format("310.30({0}).2.3.2.6", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Ppp.DnsCfg", string.Format("310.30({0}).2.3.2.8", this.Index));
          // The three DNS entries map array positions 0, 1 and 2 to key suffixes .1, .2 and .3, so
          // position n uses suffix n+1.
          SafeSetRecordProperty(record, "Variant.M2M.Ppp.DnsAddress.NetIPAddress[0]", string.Format("310.30({0}).2.3.2.9.1", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Ppp.DnsAddress.NetIPAddress[1]", string.Format("310.30({0}).2.3.2.9.2", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Ppp.DnsAddress.NetIPAddress[2]", string.Format("310.30({0}).2.3.2.9.3", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Sms.DlSmsFlatten", string.Format("310.30({0}).2.3.3.1", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Sms.MaxForwardMsg", string.Format("310.30({0}).2.3.3.2", this.Index));
          SafeSetRecordProperty(record, "Variant.M2M.Sms.SmsCenter", string.Format("310.30({0}).2.3.3.3", this.Index));
          break;

        case 3:
          // Code 3 attaches the WAN sub-message from the 2.1 subtree, including the nested Wi-Fi
          // client settings under 2.1.4 and three DNS entries under 2.1.11.
          record.SetMessage("Variant.WAN", "DlVariantWan");
          SafeSetRecordProperty(record, "Variant.WAN.HostName", string.Format("310.30({0}).2.1.1", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.Mode", string.Format("310.30({0}).2.1.2", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.LineFault", string.Format("310.30({0}).2.1.3", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.WifiClientConf.WifiClientEnabled", string.Format("310.30({0}).2.1.4.1", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.WifiClientConf.SSIDType", string.Format("310.30({0}).2.1.4.2", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.WifiClientConf.SSID", string.Format("310.30({0}).2.1.4.3", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.WifiClientConf.Encryption", string.Format("310.30({0}).2.1.4.4", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.WifiClientConf.Key", string.Format("310.30({0}).2.1.4.5", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.IpVersion", string.Format("310.30({0}).2.1.5", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.IpCfg", string.Format("310.30({0}).2.1.6", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.IpAddress", string.Format("310.30({0}).2.1.7", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.NetmaskAddress", string.Format("310.30({0}).2.1.8", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.GatewayAddress", string.Format("310.30({0}).2.1.9", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.DnsCfg", string.Format("310.30({0}).2.1.10", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.DnsAddress.NetIPAddress[0]", string.Format("310.30({0}).2.1.11.1", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.DnsAddress.NetIPAddress[1]", string.Format("310.30({0}).2.1.11.2", this.Index));
          SafeSetRecordProperty(record, "Variant.WAN.DnsAddress.NetIPAddress[2]", string.Format("310.30({0}).2.1.11.3", this.Index));
          break;

        case 4:
          // Code 4 attaches the SECUREDNET sub-message from the 2.2 subtree, with the access-point
          // settings grouped under 2.2.1.
          record.SetMessage("Variant.SECUREDNET", "DlVariantSecNet");
          SafeSetRecordProperty(record, "Variant.SECUREDNET.WifiApConf.SSID", string.Format("310.30({0}).2.2.1.1", this.Index));
          SafeSetRecordProperty(record, "Variant.SECUREDNET.WifiApConf.Encryption", string.Format("310.30({0}).2.2.1.2", this.Index));
          SafeSetRecordProperty(record, "Variant.SECUREDNET.WifiApConf.Key", string.Format("310.30({0}).2.2.1.3", this.Index));
          SafeSetRecordProperty(record, "Variant.SECUREDNET.WifiApConf.Channel", string.Format("310.30({0}).2.2.1.4", this.Index));
          SafeSetRecordProperty(record, "Variant.SECUREDNET.IpAddress", string.Format("310.30({0}).2.2.2", this.Index));
          SafeSetRecordProperty(record, "Variant.SECUREDNET.SubnetAddress", string.Format("310.30({0}).2.2.3", this.Index));
          SafeSetRecordProperty(record, "Variant.SECUREDNET.NetmaskAddress", string.Format("310.30({0}).2.2.4", this.Index));
          SafeSetRecordProperty(record, "Variant.SECUREDNET.DnsAddress", string.Format("310.30({0}).2.2.5", this.Index));
          break;

        case 5:
          // Code 5 attaches the ADC sub-message, whose single parameter comes from 2.5.1.
          record.SetMessage("Variant.ADC", "DlVariantADC");
          SafeSetRecordProperty(record, "Variant.ADC.Param1", string.Format("310.30({0}).2.5.1", this.Index));
          break;
      }
    }

    /// <summary>
    /// Load this object's configuration field values from the device properties
    /// </summary>
    /// <param name="properties">The device properties to load configuration field values from</param>
    public override void ParseDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
    {
      // Convert.ToString turns a null value into an empty string, so a name property with no value
      // ends up flagged as a deletion; a missing key still throws KeyNotFoundException.
      DataLinkName = System.Convert.ToString(properties[string.Format("310.30({0}).1", this.Index)].Value);
      IsDelete = string.IsNullOrWhiteSpace(DataLinkName);

      // The base call runs after DataLinkName and IsDelete are assigned, so whatever it does sees
      // both already set.
      base.ParseDmapProperties(properties);
    }

    /// <summary>
    /// Writes the Response message back as device properties. The name goes straight into the
    /// dictionary passed in, while the variant code and every variant field go through
    /// SafeSetProperty. Afterwards, every entry in the passed dictionary is marked SUCCESS.
    /// </summary>
    public override void SaveToDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
    {
      Ace.IMessage configMsg = Response;

      // This uses the dictionary indexer rather than SafeSetProperty, so the name key for this
      // index must already exist or a KeyNotFoundException is thrown. A message without a name
      // writes an empty string, which ParseDmapProperties would later read as a deletion.
      properties[string.Format("310.30({0}).1", this.Index)].Value = configMsg.GetProperty("DataLinkName", "");

      // The code stays 0 when the message carries none of the five sub-messages, and SaveToRecord
      // maps 0 to no variant.
      byte variant = 0;

      // Sub-messages are checked in code order 1 to 5 and the first one present wins, so a message
      // carrying both PSTN and WAN sub-messages is saved as code 1.
      if (configMsg.GetMessage("Variant.PSTN") != null)
        variant = 1;
      else if (configMsg.GetMessage("Variant.M2M") != null)
        variant = 2;
      else if (configMsg.GetMessage("Variant.WAN") != null)
        variant = 3;
      else if (configMsg.GetMessage("Variant.SECUREDNET") != null)
        variant = 4;
      else if (configMsg.GetMessage("Variant.ADC") != null)
        variant = 5;

      // The code is passed as a byte, the same type SaveToRecord converts it to when reading it
      // back.
      SafeSetProperty(string.Format("310.30({0}).2.0", this.Index), variant);

      // All five variants' fields are passed to SafeSetProperty whatever the chosen code is.
      // Fields of an absent sub-message get the defaults given here, so a message with only a PSTN
      // sub-message still sends empty strings, false and zero for the WAN, SECUREDNET, M2M and ADC
      // keys.
      SafeSetProperty(string.Format("310.30({0}).2.1.1", this.Index), configMsg.GetProperty("Variant.WAN.HostName", ""));
      SafeSetProperty(string.Format("310.30({0}).2.1.2", this.Index), configMsg.GetProperty("Variant.WAN.Mode", false));
      SafeSetProperty(string.Format("310.30({0}).2.1.3", this.Index), configMsg.GetProperty("Variant.WAN.LineFault", false));
      SafeSetProperty(string.Format("310.30({0}).2.1.4.1", this.Index), configMsg.GetProperty("Variant.WAN.WifiClientConf.WifiClientEnabled", false));
      // Defaults carry each field's type: (byte)0 here and for the other byte-typed settings,
      // false for flags, an empty string for text, and an int literal for Channel, MaxForwardMsg
      // and the ADC parameter.
      SafeSetProperty(string.Format("310.30({0}).2.1.4.2", this.Index), configMsg.GetProperty("Variant.WAN.WifiClientConf.SSIDType", (byte)0));
      SafeSetProperty(string.Format("310.30({0}).2.1.4.3", this.Index), configMsg.GetProperty("Variant.WAN.WifiClientConf.SSID", ""));
      SafeSetProperty(string.Format("310.30({0}).2.1.4.4", this.Index), configMsg.GetProperty("Variant.WAN.WifiClientConf.Encryption", (byte)0));
      SafeSetProperty(string.Format("310.30({0}).2.1.4.5", this.Index), configMsg.GetProperty("Variant.WAN.WifiClientConf.Key", ""));
      SafeSetProperty(string.Format("310.30({0}).2.1.5", this.Index), configMsg.GetProperty("Variant.WAN.IpVersion", (byte)0));
      SafeSetProperty(string.Format("310.30({0}).2.1.6", this.Index), configMsg.GetProperty("Variant.WAN.IpCfg", (byte)0));
      SafeSetProperty(string.Format("310.30({0}).2.1.7", this.Index), configMsg.GetProperty("Variant.WAN.IpAddress", ""));
      SafeSetProperty(string.Format("310.30({0}).2.1.8", this.Index), configMsg.GetProperty("Variant.WAN.NetmaskAddress", ""));
      SafeSetProperty(string.Format("310.30({0}).2.1.9", this.Index), configMsg.GetProperty("Variant.WAN.GatewayAddress", ""));
      SafeSetProperty(string.Format("310.30({0}).2.1.10", this.Index), configMsg.GetProperty("Variant.WAN.DnsCfg", (byte)0));
      SafeSetProperty(string.Format("310.30({0}).2.1.11.1", this.Index), configMsg.GetProperty("Variant.WAN.DnsAddress.NetIPAddress[0]", ""));
      SafeSetProperty(string.Format("310.30({0}).2.1.11.2", this.Index), configMsg.GetProperty("Variant.WAN.DnsAddress.NetIPAddress[1]", ""));
      SafeSetProperty(string.Format("310.30({0}).2.1.11.3", this.Index), configMsg.GetProperty("Variant.WAN.DnsAddress.NetIPAddress[2]", ""));
      SafeSetProperty(string.Format("310.30({0}).2.2.1.1", this.Index), configMsg.GetProperty("Variant.SECUREDNET.WifiApConf.SSID", ""));
      SafeSetProperty(string.Format("310.30({0}).2.2.1.2", this.Index), configMsg.GetProperty("Variant.SECUREDNET.WifiApConf.Encryption", (byte)0));
      SafeSetProperty(string.Format("310.30({0}).2.2.1.3", this.Index), configMsg.GetProperty("Variant.SECUREDNET.WifiApConf.Key", ""));
      // The access-point channel defaults to 1 rather than 0 when the message does not supply it.
      SafeSetProperty(string.Format("310.30({0}).2.2.1.4", this.Index), configMsg.GetProperty("Variant.SECUREDNET.WifiApConf.Channel", 1));
      SafeSetProperty(string.Format("310.30({0}).2.2.2", this.Index), configMsg.GetProperty("Variant.SECUREDNET.IpAddress", ""));
      SafeSetProperty(string.Format("310.30({0}).2.2.3", this.Index), configMsg.GetProperty("Variant.SECUREDNET.SubnetAddress", ""));
      SafeSetProperty(string.Format("310.30({0}).2.2.4", this.Index), configMsg.GetProperty("Variant.SECUREDNET.NetmaskAddress", ""));
      SafeSetProperty(string.Format("310.30({0}).2.2.5", this.Index), configMsg.GetProperty("Variant.SECUREDNET.DnsAddress", ""));
      // M2M fields are written after the WAN and SECUREDNET ones because this list follows subtree
      // order 2.1 to 2.5, not variant code order.
      SafeSetProperty(string.Format("310.30({0}).2.3.1.1", this.Index), configMsg.GetProperty("Variant.M2M.Gsm.LineFault", false));
      SafeSetProperty(string.Format("310.30({0}).2.3.1.2", this.Index), configMsg.GetProperty("Variant.M2M.Gsm.PIN", ""));
      SafeSetProperty(string.Format("310.30({0}).2.3.2.1", this.Index), configMsg.GetProperty("Variant.M2M.Ppp.Mode", false));
      SafeSetProperty(string.Format("310.30({0}).2.3.2.2", this.Index), configMsg.GetProperty("Variant.M2M.Ppp.LineFault", false));
      SafeSetProperty(string.Format("310.30({0}).2.3.2.3", this.Index), configMsg.GetProperty("Variant.M2M.Ppp.APN", ""));
      SafeSetProperty(string.Format("310.30({0}).2.3.2.4", this.Index), configMsg.GetProperty("Variant.M2M.Ppp.UserName", ""));
      SafeSetProperty(string.Format("310.30({0}).2.3.2.5", this.Index), configMsg.GetProperty("Variant.M2M.Ppp.UserPassword", ""));
      SafeSetProperty(string.Format("310.30({0}).2.3.2.6", this.Index), configMsg.GetProperty("Variant.M2M.Ppp.IpVersion", (byte)0));
      SafeSetProperty(string.Format("310.30({0}).2.3.2.8", this.Index), configMsg.GetProperty("Variant.M2M.Ppp.DnsCfg", (byte)0));
      SafeSetProperty(string.Format("310.30({0}).2.3.2.9.1", this.Index), configMsg.GetProperty("Variant.M2M.Ppp.DnsAddress.NetIPAddress[0]", ""));
      SafeSetProperty(string.Format("310.30({0}).2.3.2.9.2", this.Index), configMsg.GetProperty("Variant.M2M.Ppp.DnsAddress.NetIPAddress[1]", ""));
      SafeSetProperty(string.Format("310.30({0}).2.3.2.9.3", this.Index), configMsg.GetProperty("Variant.M2M.Ppp.DnsAddress.NetIPAddress[2]", ""));
      SafeSetProperty(string.Format("310.30({0}).2.3.3.1", this.Index), configMsg.GetProperty("Variant.M2M.Sms.DlSmsFlatten", false));
      SafeSetProperty(string.Format("310.30({0}).2.3.3.2", this.Index), configMsg.GetProperty("Variant.M2M.Sms.MaxForwardMsg", 0));
      SafeSetProperty(string.Format("310.30({0}).2.3.3.3", this.Index), configMsg.GetProperty("Variant.M2M.Sms.SmsCenter", ""));
      SafeSetProperty(string.Format("310.30({0}).2.4.1", this.Index), configMsg.GetProperty("Variant.PSTN.LineFault", false));
      SafeSetProperty(string.Format("310.30({0}).2.4.2", this.Index), configMsg.GetProperty("Variant.PSTN.CallPrefix", ""));
      // The single ADC parameter defaults to the int 0 when the ADC sub-message is absent.
      SafeSetProperty(string.Format("310.30({0}).2.5.1", this.Index), configMsg.GetProperty("Variant.ADC.Param1", 0));

      // The loop walks the whole dictionary passed in, not only the keys written above, so every
      // entry is marked SUCCESS, including ones this object never touched. Assigning to an entry's
      // member leaves the key set unchanged, so the enumeration is not interrupted.
      foreach (string k in properties.Keys)
      {
        properties[k].ActionResult = ACTIONRESULT.SUCCESS;
      }
    }
  }
}
