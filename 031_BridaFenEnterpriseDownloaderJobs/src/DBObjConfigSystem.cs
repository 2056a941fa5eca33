/*
 * Moves the panel's system-wide settings between two keyed forms: a store of device properties
 * whose IDs are dotted numbers under "310.10", and a message record whose fields are dotted text
 * paths such as "SysGlobal.Region". SaveToRecord reads the inherited DmapProperties and writes
 * each value into the record under its path. SaveToDmapProperties goes the other way, reading each
 * path from Response with a typed default and writing it to its ID through SafeSetProperty.
 * ParseDmapProperties fills SysName and copies incoming values into DmapProperties entries that
 * already exist. Each ID-to-path pair is spelled out in both save methods, so adding or renaming a
 * setting means editing both to match.
 */
using System;
using System.Collections.Generic;
namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    /// <summary>
    /// SysName is the only setting this class keeps in a field of its own; every other value is
    /// read from the inherited DmapProperties or written through the base SafeSetProperty.
    /// </summary>
    class DBObjConfigSystem : DBObjConfigGeneric
    {
        /// <summary>
        /// Type codes kept at ID "310.10.7.3.5.0". SaveToDmapProperties stores 5 when the response
        /// carries the DYNDNS2 sub-message and 9 for NOIP, and SaveToRecord turns the same codes
        /// back into the matching sub-message. Any other stored value, including 0, selects
        /// neither.
        /// </summary>
        protected const int DDNSSETTINGS_DYNDNS2 = 5;
        protected const int DDNSSETTINGS_NOIP = 9;

        /// <summary>
        /// Set only by ParseDmapProperties from the "310.10.1" entry. SaveToDmapProperties writes
        /// the name straight to that ID and does not update this field.
        /// </summary>
        public string SysName;

        /// <summary>
        /// Every instance passes the same fixed arguments to DBObjConfigGeneric; nothing here is
        /// configured per instance.
        /// </summary>
        public DBObjConfigSystem()
            : base(0, "DBObjConfigSystem", "SYS")
        {
        }

        /// <summary>
        /// When true, this class's SafeSetProperty calls EnsureDmapPropertyExists for each ID
        /// before writing it. At its default of false, writes go straight to the base method. Set
        /// it before calling SaveToDmapProperties for it to affect that pass.
        /// </summary>
        public Boolean EnsureAllPropertiesAreSaved
        {
            get;
            set;
        }

        /// <summary>
        /// Walks the ID-to-path table in the same order as SaveToDmapProperties, copying each
        /// stored value into the record through SafeSetRecordProperty. Array-like settings put the
        /// element index in both keys, e.g. "SysGlobal.DiagDevs[3]" pairs with "310.10.2.6.3". Only
        /// the dynamic DNS block branches on data: it reads the stored type code and writes just
        /// one of the two DDSettings sub-messages.
        /// </summary>
        public override void SaveToRecord(Ace.IMessage record)
        {
            // Devices                            id, parent id, submsgtag, cfgtype, // DESCRIPTION;
            // DBObjConfigSystem.SYS.NAME          2.  310.10.1 //SysName  
            SafeSetRecordProperty(record, "SysName", "310.10.1");

            SafeSetRecordProperty(record, "SysGlobal.Region", "310.10.2.1"); //Regions 
            SafeSetRecordProperty(record, "SysGlobal.Language", "310.10.2.2"); //LanguageType
            SafeSetRecordProperty(record, "SysGlobal.DuressVariant", "310.10.2.3"); //DuressVariant

            SafeSetRecordProperty(record, "SysGlobal.WalkTestDevices", "310.10.2.4"); //Boolean
            SafeSetRecordProperty(record, "SysGlobal.PwrMngmnt", "310.10.2.5"); //Boolean
            // Fifteen entries, indexes 0 through 14. The index is both the last segment of the ID
            // and the bracket value of the path.
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[0]", "310.10.2.6.0"); // byte[0]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[1]", "310.10.2.6.1"); // byte[1]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[2]", "310.10.2.6.2"); // byte[2]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[3]", "310.10.2.6.3"); // byte[3]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[4]", "310.10.2.6.4"); // byte[4]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[5]", "310.10.2.6.5"); // byte[5]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[6]", "310.10.2.6.6"); // byte[6]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[7]", "310.10.2.6.7"); // byte[7]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[8]", "310.10.2.6.8"); // byte[8]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[9]", "310.10.2.6.9"); // byte[9]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[10]", "310.10.2.6.10"); // byte[10]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[11]", "310.10.2.6.11"); // byte[11]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[12]", "310.10.2.6.12"); // byte[12]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[13]", "310.10.2.6.13"); // byte[13]
            SafeSetRecordProperty(record, "SysGlobal.DiagDevs[14]", "310.10.2.6.14"); // byte[14]
            SafeSetRecordProperty(record, "SysGlobal.PwrMngmntLvl", "310.10.2.7"); //Byte: Power Management Level


            SafeSetRecordProperty(record, "SysTimers.ExtSirenTime", "310.10.3.1");
            SafeSetRecordProperty(record, "SysTimers.IntSirenTime", "310.10.3.2");
            SafeSetRecordProperty(record, "SysTimers.WalkTestTime", "310.10.3.3");
            SafeSetRecordProperty(record, "SysTimers.DblKnockTime", "310.10.3.4");
            SafeSetRecordProperty(record, "SysTimers.AAGRestDelayTime", "310.10.3.5");

            SafeSetRecordProperty(record, "SysArmDisarm.BypassMode", "310.10.4.1");

            SafeSetRecordProperty(record, "SysArmDisarm.SwingerTrips", "310.10.4.2");
            SafeSetRecordProperty(record, "SysArmDisarm.SwingerTimerStartValue", "310.10.4.3");
            SafeSetRecordProperty(record, "SysArmDisarm.SnReportDelay", "310.10.4.4");

            SafeSetRecordProperty(record, "SysArmDisarm.AutoAcknowledge", "310.10.4.5");
            SafeSetRecordProperty(record, "SysArmDisarm.AcknowledgeToArm", "310.10.4.6");

            SafeSetRecordProperty(record, "SysArmDisarm.ForcedArm", "310.10.4.7");
            SafeSetRecordProperty(record, "SysArmDisarm.NoExitTime", "310.10.4.8");
            SafeSetRecordProperty(record, "SysArmDisarm.NoEntryTime", "310.10.4.9");

            // Thirty-six entries per list, indexes 0 through 35. For i = 7 it pairs
            // "SysArmDisarm.RTACheckList[7]" with "310.10.4.10.7" and
            // "SysArmDisarm.RTAInhibitList[7]" with "310.10.4.11.7". SaveToDmapProperties loops
            // over the same range, so changing the count means changing both loops.
            for (int i = 0; i < 36; i++)
            {
                SafeSetRecordProperty(record, String.Format("SysArmDisarm.RTACheckList[{0}]", i), "310.10.4.10." + i);
                SafeSetRecordProperty(record, String.Format("SysArmDisarm.RTAInhibitList[{0}]", i), "310.10.4.11." + i);
            }

            SafeSetRecordProperty(record, "SysArmDisarm.SilentExitDefault", "310.10.4.12");

            SafeSetRecordProperty(record, "SysAccess.SecureArming", "310.10.5.1");
            SafeSetRecordProperty(record, "SysAccess.PinLength", "310.10.5.2");

            SafeSetRecordProperty(record, "SysAccess.PinConfirm", "310.10.5.3");
            SafeSetRecordProperty(record, "SysAccess.SmsPinRequired", "310.10.5.4");

            SafeSetRecordProperty(record, "SysAccess.InstallerTimeout", "310.10.5.5");

            SafeSetRecordProperty(record, "SysCommunication.RpcServerPort", "310.10.6.1");
            SafeSetRecordProperty(record, "SysCommunication.TransmissionMode", "310.10.6.2");
            SafeSetRecordProperty(record, "SysCommunication.Protocol", "310.10.6.3");
            SafeSetRecordProperty(record, "SysCommunication.RingHangRing", "310.10.6.4");
            SafeSetRecordProperty(record, "SysCommunication.RHRPtrn7RingsCount", "310.10.6.5");
            SafeSetRecordProperty(record, "SysCommunication.RpcPanelId", "310.10.6.6");

            SafeSetRecordProperty(record, "NetServ.Ntp.Mode", "310.10.7.1.1");
            SafeSetRecordProperty(record, "NetServ.Ntp.ServerAddress", "310.10.7.1.2");
            SafeSetRecordProperty(record, "NetServ.Firewall.Ping.Wan", "310.10.7.2.1.1");
            SafeSetRecordProperty(record, "NetServ.Firewall.Ping.Ppp", "310.10.7.2.1.2");
            // The DynDns mode, login, password and server address are copied unconditionally. Only
            // the DDSettings block below depends on the stored type code.
            SafeSetRecordProperty(record, "NetServ.DynDns.Mode", "310.10.7.3.1");
            SafeSetRecordProperty(record, "NetServ.DynDns.DDLogin", "310.10.7.3.2");
            SafeSetRecordProperty(record, "NetServ.DynDns.DDPassword", "310.10.7.3.3");
            SafeSetRecordProperty(record, "NetServ.DynDns.DDServerAddress", "310.10.7.3.4");

            // Unlike the calls around it, this reads the DmapProperties entry directly rather than
            // through SafeSetRecordProperty, so it assumes that entry is present. Convert.ToByte
            // turns a null value into 0 and parses numeric strings, so a stored "9" also selects
            // NOIP.
            var ddnsSettings = Convert.ToByte(DmapProperties["310.10.7.3.5.0"].Value);
            if (ddnsSettings == DDNSSETTINGS_DYNDNS2)
            {
                // SaveToDmapProperties picks the type code by testing GetMessage on this same
                // path, so the two path strings must stay identical.
                record.SetMessage("NetServ.DynDns.DDSettings.DYNDNS2", "DynDns");
                SafeSetRecordProperty(record, "NetServ.DynDns.DDSettings.DYNDNS2.Backupmx", "310.10.7.3.5.1.1");
                SafeSetRecordProperty(record, "NetServ.DynDns.DDSettings.DYNDNS2.Static", "310.10.7.3.5.1.2");
                SafeSetRecordProperty(record, "NetServ.DynDns.DDSettings.DYNDNS2.Mx", "310.10.7.3.5.1.3");
                SafeSetRecordProperty(record, "NetServ.DynDns.DDSettings.DYNDNS2.Wildcard", "310.10.7.3.5.1.4");
                SafeSetRecordProperty(record, "NetServ.DynDns.DDSettings.DYNDNS2.Fullyqualhost", "310.10.7.3.5.1.5");
                SafeSetRecordProperty(record, "NetServ.DynDns.DDSettings.DYNDNS2.Custom", "310.10.7.3.5.1.6");
            }
            else if (ddnsSettings == DDNSSETTINGS_NOIP)
            {
                // With code 9 only the single NOIP field is written. With any code other than 5 or
                // 9 the record gets no DDSettings entries at all, whatever values the stored
                // 310.10.7.3.5.1.x and 310.10.7.3.5.2.1 entries hold.
                record.SetMessage("NetServ.DynDns.DDSettings.NOIP", "NoIp");
                SafeSetRecordProperty(record, "NetServ.DynDns.DDSettings.NOIP.Fullyqualhost", "310.10.7.3.5.2.1");
            }

            SafeSetRecordProperty(record, "DateTime.Timezone", "310.10.8.1");
            SafeSetRecordProperty(record, "DateTime.STMonth", "310.10.8.2");
            SafeSetRecordProperty(record, "DateTime.STWeek", "310.10.8.3");
            SafeSetRecordProperty(record, "DateTime.WTMonth", "310.10.8.4");
            SafeSetRecordProperty(record, "DateTime.WTWeek", "310.10.8.5");
            SafeSetRecordProperty(record, "DateTime.STHour", "310.10.8.6");
            SafeSetRecordProperty(record, "DateTime.STMinute", "310.10.8.7");
            SafeSetRecordProperty(record, "DateTime.WTHour", "310.10.8.8");
            SafeSetRecordProperty(record, "DateTime.WTMinute", "310.10.8.9");

            SafeSetRecordProperty(record, "AudioVerify.AudioVerifyActive", "310.10.9.1");
            SafeSetRecordProperty(record, "AudioVerify.Mode", "310.10.9.2");
            SafeSetRecordProperty(record, "AudioVerify.FireShutdown", "310.10.9.3");
            SafeSetRecordProperty(record, "AudioVerify.SilentTalkback", "310.10.9.4");
            // "AcessTimeout" and "BeepDalay" are spelled the same way in SaveToDmapProperties. A
            // spelling change must be made in both methods or the two directions stop lining up.
            SafeSetRecordProperty(record, "AudioVerify.AcessTimeout", "310.10.9.5");
            SafeSetRecordProperty(record, "AudioVerify.BeepDalay", "310.10.9.6");
            SafeSetRecordProperty(record, "AudioVerify.AccessCode", "310.10.9.7");
            SafeSetRecordProperty(record, "AudioVerify.Blocking", "310.10.9.8");
            SafeSetRecordProperty(record, "AudioVerify.PstnVolume", "310.10.9.9");
            SafeSetRecordProperty(record, "AudioVerify.VoipVolume", "310.10.9.10");
            SafeSetRecordProperty(record, "AudioVerify.M2mVolume", "310.10.9.11");

            SafeSetRecordProperty(record, "AudioVoip.EnableVoip", "310.10.10.1");
            SafeSetRecordProperty(record, "AudioVoip.SipAccount.User", "310.10.10.2.1");
            SafeSetRecordProperty(record, "AudioVoip.SipAccount.Password", "310.10.10.2.2");
            SafeSetRecordProperty(record, "AudioVoip.SipAccount.Domain", "310.10.10.2.3");
            SafeSetRecordProperty(record, "AudioVoip.SipAccount.Port", "310.10.10.2.4");
            SafeSetRecordProperty(record, "AudioVoip.SipAccount.ServerProxy", "310.10.10.2.5");

            //SysFWUpgrade (sub Message type)////////////////////////////////////////////
            SafeSetRecordProperty(record, "SysFWUpgrade.FWUpgEnable", "310.10.11.1");
            SafeSetRecordProperty(record, "SysFWUpgrade.FWUpgServerAddress", "310.10.11.2");
            SafeSetRecordProperty(record, "SysFWUpgrade.FWUpgServerPort", "310.10.11.3");
            SafeSetRecordProperty(record, "SysFWUpgrade.FWUpgPingInterval", "310.10.11.4");

            //TestConfig (sub Message type)///////////////////////////////////////////////
            SafeSetRecordProperty(record, "TestConfig.TestIndicationMode", "310.10.12.1");

            //AudioControl (sub Message type)/////////////////////////////////////////////
            SafeSetRecordProperty(record, "AudioControl.EnableAudioControl", "310.10.13.1");
            SafeSetRecordProperty(record, "AudioControl.RingPattern", "310.10.13.2");
            SafeSetRecordProperty(record, "AudioControl.RingPatternCounts", "310.10.13.3");
            // Partitions and Commands are indexed from 1, not 0. The eight partitions map to
            // 310.10.13.4.1 through .8, and the seven commands map to 310.10.13.5.1 through .7.
            SafeSetRecordProperty(record, "AudioControl.Partitions[1]", "310.10.13.4.1");
            SafeSetRecordProperty(record, "AudioControl.Partitions[2]", "310.10.13.4.2");
            SafeSetRecordProperty(record, "AudioControl.Partitions[3]", "310.10.13.4.3");
            SafeSetRecordProperty(record, "AudioControl.Partitions[4]", "310.10.13.4.4");
            SafeSetRecordProperty(record, "AudioControl.Partitions[5]", "310.10.13.4.5");
            SafeSetRecordProperty(record, "AudioControl.Partitions[6]", "310.10.13.4.6");
            SafeSetRecordProperty(record, "AudioControl.Partitions[7]", "310.10.13.4.7");
            SafeSetRecordProperty(record, "AudioControl.Partitions[8]", "310.10.13.4.8");
            SafeSetRecordProperty(record, "AudioControl.Commands[1]", "310.10.13.5.1");
            SafeSetRecordProperty(record, "AudioControl.Commands[2]", "310.10.13.5.2");
            SafeSetRecordProperty(record, "AudioControl.Commands[3]", "310.10.13.5.3");
            SafeSetRecordProperty(record, "AudioControl.Commands[4]", "310.10.13.5.4");
            SafeSetRecordProperty(record, "AudioControl.Commands[5]", "310.10.13.5.5");
            SafeSetRecordProperty(record, "AudioControl.Commands[6]", "310.10.13.5.6");
            SafeSetRecordProperty(record, "AudioControl.Commands[7]", "310.10.13.5.7");

            //IxService (sub Message type)////////////////////////////////////////////////
            SafeSetRecordProperty(record, "IxService.IxServiceCommServer.IxServiceServerAddress", "310.10.14.1.1");
            // IxService paths have a group level under "IxService", and the ID gives each group
            // its own segment. CommServer is .1, RepService .2, AdvMobile .3, Cellular .4 and
            // RepProvisioned .5 under 310.10.14, with the field number appended after that.
            SafeSetRecordProperty(record, "IxService.IxServiceCommServer.IxServiceServerPort", "310.10.14.1.2");
            SafeSetRecordProperty(record, "IxService.IxServiceCommServer.IxServicePingInterval", "310.10.14.1.3");
            SafeSetRecordProperty(record, "IxService.IxServiceRepService.IxServiceServerAddress", "310.10.14.2.1");
            SafeSetRecordProperty(record, "IxService.IxServiceRepService.IxServiceServerPort", "310.10.14.2.2");
            SafeSetRecordProperty(record, "IxService.IxServiceAdvMobile.AdvMobileEnable", "310.10.14.3.1");
            SafeSetRecordProperty(record, "IxService.IxServiceCellular.IxServiceModemReporting", "310.10.14.4.1");
            SafeSetRecordProperty(record, "IxService.IxServiceCellular.IxServiceAllowMobileSync", "310.10.14.4.2");
            SafeSetRecordProperty(record, "IxService.IxServiceCellular.IxServiceAllowInternet", "310.10.14.4.3");
            SafeSetRecordProperty(record, "IxService.IxServiceCellular.IxServiceAllowEDS", "310.10.14.4.4");
            SafeSetRecordProperty(record, "IxService.IxServiceCellular.IxServiceAllowFirmwareUpgrades", "310.10.14.4.5");
            SafeSetRecordProperty(record, "IxService.IxServiceCellular.IxServiceAllowTwoWayVoice", "310.10.14.4.6");
            SafeSetRecordProperty(record, "IxService.IxServiceCellular.IxServiceAllowMobileVideo", "310.10.14.4.7");
            SafeSetRecordProperty(record, "IxService.IxServiceCellular.IxServiceAllowReceiverHeartbeat", "310.10.14.4.8");
            SafeSetRecordProperty(record, "IxService.IxServiceCellular.SelectCellularServicePlan", "310.10.14.4.9");
            SafeSetRecordProperty(record, "IxService.IxServiceCellular.IxServiceAllowHomeAutomation", "310.10.14.4.10");
            SafeSetRecordProperty(record, "IxService.IxServiceCellular.SelectCellularServiceProvisioned", "310.10.14.4.11");
            SafeSetRecordProperty(record, "IxService.IxServiceRepProvisioned.IxServiceServerAddressPrimary", "310.10.14.5.1");
            SafeSetRecordProperty(record, "IxService.IxServiceRepProvisioned.IxServiceServerAddressSecondary", "310.10.14.5.2");
        }


        /// <summary>
        /// Copies the system name into SysName, then updates the Value of every DmapProperties
        /// entry whose ID also appears in properties. IDs found only in properties are ignored, and
        /// no entries are added. properties must not be null, since ContainsKey is called on it
        /// first. When DmapProperties is null the loop changes nothing, but SysName is still set.
        /// </summary>
        public override void ParseDmapProperties(Dictionary<string, BridaFen.Enterprise.Downloader.DeviceData.IProcedureDeviceProperty> properties)
        {
            if (properties.ContainsKey("310.10.1"))
            {
                // Convert.ToString returns an empty string for a null value, so a present but null
                // entry gives an empty name rather than null.
                SysName = Convert.ToString(properties["310.10.1"].Value);
            }

            foreach (var p in properties.Values)
            {
                // Because the null test sits inside the loop, the method still runs when
                // DmapProperties is null; it just skips every entry.
                if (DmapProperties != null && DmapProperties.ContainsKey(p.ID))
                {
                    // Only the value is replaced. The entry object held in DmapProperties stays
                    // the same, so anything else holding a reference to that object sees the new
                    // value.
                    DmapProperties[p.ID].Value = p.Value;
                }
            }
        }

        /// <summary>
        /// Calls written in this class, such as those in SaveToDmapProperties, resolve to this
        /// method and get the optional existence check. The write itself is always delegated to the
        /// base method with the same ID and value.
        /// </summary>
        protected void SafeSetProperty(string id, object value)
        {
            if (EnsureAllPropertiesAreSaved)
            {
                EnsureDmapPropertyExists(id);
            }

            base.SafeSetProperty(id, value);
        }

        /// <summary>
        /// Reads every setting from Response with GetProperty, passing a default whose C# type
        /// (bool, byte, int or string) is fixed by the literal or its cast. Since 1 and (byte)1 are
        /// different types, keep the casts when editing defaults. Each value is written to its ID
        /// through SafeSetProperty. The properties argument receives none of these values; it only
        /// has ActionResult stamped on each entry at the end.
        /// </summary>
        public override void SaveToDmapProperties(Dictionary<string, BridaFen.Enterprise.Downloader.DeviceData.IProcedureDeviceProperty> properties)
        {
            // Response is read once into a local, so every lookup below uses the same object.
            var response = Response;
            // Devices                     id, parent id, submsgtag, cfgtype, // DESCRIPTION;
            // DBObjConfigSystem.SYS.NAME  2.  310.10.1 //SysName  
            SafeSetProperty("310.10.1", response.GetProperty("SysName", ""));

            var region = response.GetProperty("SysGlobal.Region", (byte)1);
            response.GetProperty("SysArmDisarm.SilentExitDefault", false);
            PanelDefinition2.RegionProperty.RegionPropertyByte = region;

            SafeSetProperty("310.10.2.1", response.GetProperty("SysGlobal.Region", (byte)1)); //Regions 
            SafeSetProperty("310.10.2.2", response.GetProperty("SysGlobal.Language", (byte)209)); //LanguageType
            SafeSetProperty("310.10.2.3", response.GetProperty("SysGlobal.DuressVariant", (byte)0)); //DuressVariant
            SafeSetProperty("310.10.2.4", response.GetProperty("SysGlobal.WalkTestDevices", false)); //Boolean
            SafeSetProperty("310.10.2.5", response.GetProperty("SysGlobal.PwrMngmnt", false)); //Boolean

            // Uses the same 0 through 14 indexing as SaveToRecord, and each entry is read with a
            // bool default.
            SafeSetProperty("310.10.2.6.0", response.GetProperty("SysGlobal.DiagDevs[0]", false)); // byte[0]
            SafeSetProperty("310.10.2.6.1", response.GetProperty("SysGlobal.DiagDevs[1]", false)); // byte[1]
            SafeSetProperty("310.10.2.6.2", response.GetProperty("SysGlobal.DiagDevs[2]", false)); // byte[2]
            SafeSetProperty("310.10.2.6.3", response.GetProperty("SysGlobal.DiagDevs[3]", false)); // byte[3]
            SafeSetProperty("310.10.2.6.4", response.GetProperty("SysGlobal.DiagDevs[4]", false)); // byte[4]
            SafeSetProperty("310.10.2.6.5", response.GetProperty("SysGlobal.DiagDevs[5]", false)); // byte[5]
            SafeSetProperty("310.10.2.6.6", response.GetProperty("SysGlobal.DiagDevs[6]", false)); // byte[6]
            SafeSetProperty("310.10.2.6.7", response.GetProperty("SysGlobal.DiagDevs[7]", false)); // byte[7]
            SafeSetProperty("310.10.2.6.8", response.GetProperty("SysGlobal.DiagDevs[8]", false)); // byte[8]
            SafeSetProperty("310.10.2.6.9", response.GetProperty("SysGlobal.DiagDevs[9]", false)); // byte[9]
            SafeSetProperty("310.10.2.6.10", response.GetProperty("SysGlobal.DiagDevs[10]", false)); // byte[10]
            SafeSetProperty("310.10.2.6.11", response.GetProperty("SysGlobal.DiagDevs[11]", false)); // byte[11]
            SafeSetProperty("310.10.2.6.12", response.GetProperty("SysGlobal.DiagDevs[12]", false)); // byte[12]
            SafeSetProperty("310.10.2.6.13", response.GetProperty("SysGlobal.DiagDevs[13]", false)); // byte[13]
            SafeSetProperty("310.10.2.6.14", response.GetProperty("SysGlobal.DiagDevs[14]", false)); // byte[14]
            SafeSetProperty("310.10.2.7", response.GetProperty("SysGlobal.PwrMngmntLvl", (byte)0)); //Byte: Power Management Level

            // Timing tab
            SafeSetProperty("310.10.3.1", response.GetProperty("SysTimers.ExtSirenTime", 1)); //ByteMMDelayed ;// "Ext. siren"
            SafeSetProperty("310.10.3.2", response.GetProperty("SysTimers.IntSirenTime", 1)); //ByteMMDelayed ;// "Int. siren"
            SafeSetProperty("310.10.3.3", response.GetProperty("SysTimers.WalkTestTime", 5)); //ByteMMDelayed ;// "Walk test"
            SafeSetProperty("310.10.3.4", response.GetProperty("SysTimers.DblKnockTime", 0)); //ByteMMDelayed ;// "Double knock"
            SafeSetProperty("310.10.3.5", response.GetProperty("SysTimers.AAGRestDelayTime", 0)); //ByteMMDelayed ;// "AAG Reset delay"

            //ArmDisarm tab
            SafeSetProperty("310.10.4.1", response.GetProperty("SysArmDisarm.BypassMode", (byte)1)); // //BypassMode //"Bypass mode" byte: 0 - Disable, 1 - Partition, 2 - Panel

            SafeSetProperty("310.10.4.2", response.GetProperty("SysArmDisarm.SwingerTrips", 1)); //DevSwingerValueBox ;//swinger tries, 1: disable, 2-5 No. of trips.
            SafeSetProperty("310.10.4.3", response.GetProperty("SysArmDisarm.SwingerTimerStartValue", 8)); ////swinger timer
            SafeSetProperty("310.10.4.4", response.GetProperty("SysArmDisarm.SnReportDelay", 1)); //DevTimeSwingerValueBox     ; //"300030"    swinger report delay in minutes 

            SafeSetProperty("310.10.4.5", response.GetProperty("SysArmDisarm.AutoAcknowledge", false)); //Checkbox (Yes/No)
            SafeSetProperty("310.10.4.6", response.GetProperty("SysArmDisarm.AcknowledgeToArm", false)); //"Acknowledge to arm" Checkbox (Yes/No)

            SafeSetProperty("310.10.4.7", response.GetProperty("SysArmDisarm.ForcedArm", false)); //ByteMMDelayed
            SafeSetProperty("310.10.4.8", response.GetProperty("SysArmDisarm.NoExitTime", false)); //ByteCheckbox 
            SafeSetProperty("310.10.4.9", response.GetProperty("SysArmDisarm.NoEntryTime", false)); //ByteCheckbox 

            // Same 0 through 35 range as SaveToRecord, with the index appended to the ID as plain
            // digits. For i = 12 it writes "310.10.4.10.12" and "310.10.4.11.12" from the two
            // "[12]" paths.
            for (int i = 0; i < 36; ++i)
            {

                SafeSetProperty("310.10.4.10." + i, response.GetProperty(String.Format("SysArmDisarm.RTACheckList[{0}]", i), false));
                SafeSetProperty("310.10.4.11." + i, response.GetProperty(String.Format("SysArmDisarm.RTAInhibitList[{0}]", i), false));
            }

            SafeSetProperty("310.10.4.12", response.GetProperty("SysArmDisarm.SilentExitDefault", false)); //Checkbox //"Silent exit"    

            // Login/Pin 
            SafeSetProperty("310.10.5.1", response.GetProperty("SysAccess.SecureArming", false)); //"Secure arming"

            SafeSetProperty("310.10.5.2", response.GetProperty("SysAccess.PinLength", 4)); //"Pin code length"
            SafeSetProperty("310.10.5.3", response.GetProperty("SysAccess.PinConfirm", false)); //If PIN is enabled then PIN Confirm By “#” 0=Off, 1=On;
            SafeSetProperty("310.10.5.4", response.GetProperty("SysAccess.SmsPinRequired", false)); //“SMS PIN” required? 0=No, 1=Yes

            SafeSetProperty("310.10.5.5", response.GetProperty("SysAccess.InstallerTimeout", 1)); //ByteMMDelayed ;//SysAccess.InstallerTimeout   // "4055 0...30min Installer timeout"

            // Central tab
            SafeSetProperty("310.10.6.1", response.GetProperty("SysCommunication.RpcServerPort", 0)); //"Alarm CS UDL1 port"
            SafeSetProperty("310.10.6.2", response.GetProperty("SysCommunication.TransmissionMode", (byte)0)); // //"Transmission mode": 0=Physical, 1=SMS, 2=None

            // New in CFG
            SafeSetProperty("310.10.6.3", response.GetProperty("SysCommunication.Protocol", (byte)0));
            SafeSetProperty("310.10.6.4", response.GetProperty("SysCommunication.RingHangRing", (byte)0)); // "“Ringhang using PSTN ring type detect" 0=Off, 1=Caller ID, 2=RHR
            SafeSetProperty("310.10.6.5", response.GetProperty("SysCommunication.RHRPtrn7RingsCount", 1));
            SafeSetProperty("310.10.6.6", response.GetProperty("SysCommunication.RpcPanelId", "")); //"RPC panel ID"

            // NETWORK SERVICES ////////////////////////////////////////////////////////////////
            SafeSetProperty("310.10.7.1.1", response.GetProperty("NetServ.Ntp.Mode", false)); //NTP from network enable/disable; boolean class [0] false [1] true //NetServ.Ntp.Mode;
            SafeSetProperty("310.10.7.1.2", response.GetProperty("NetServ.Ntp.ServerAddress", ""));
            SafeSetProperty("310.10.7.2.1.1", response.GetProperty("NetServ.Firewall.Ping.Wan", false)); //NetServ.Firewall.Ping.Wan
            SafeSetProperty("310.10.7.2.1.2", response.GetProperty("NetServ.Firewall.Ping.Ppp", false)); //NetServ.Firewall.Ping.Ppp
            SafeSetProperty("310.10.7.3.1", response.GetProperty("NetServ.DynDns.Mode", false)); //NetServ.DynDns.Mode
            SafeSetProperty("310.10.7.3.2", response.GetProperty("NetServ.DynDns.DDLogin", "")); //NetServ.DynDns.DDLogin:
            SafeSetProperty("310.10.7.3.3", response.GetProperty("NetServ.DynDns.DDPassword", "")); //NetServ.DynDns.DDPassword
            SafeSetProperty("310.10.7.3.4", response.GetProperty("NetServ.DynDns.DDServerAddress", "")); //IASA server, no ports

            // DYNDNS settings are now in sub message type two options below:
            // NetServ.DynDns.DDSettings.DYNDNS2
            // NetServ.DynDns.DDSettings.NOIP
            byte ddnsType = 0;
            // DYNDNS2 is tested first, so a response carrying both sub-messages is stored as 5.
            // With neither present, ddnsType stays 0, which SaveToRecord later treats as no
            // DDSettings at all.
            if (response.GetMessage("NetServ.DynDns.DDSettings.DYNDNS2") != null)
            {
                ddnsType = DDNSSETTINGS_DYNDNS2;
            }
            else if (response.GetMessage("NetServ.DynDns.DDSettings.NOIP") != null)
            {
                ddnsType = DDNSSETTINGS_NOIP;
            }

            // The type code is stored, but the fields below are read for both services whatever it
            // is. With a NOIP-only response the six DYNDNS2 IDs are still written with whatever
            // GetProperty returns for their paths, and SaveToRecord later emits only the fields
            // that match the stored code.
            SafeSetProperty("310.10.7.3.5.0", ddnsType);
            SafeSetProperty("310.10.7.3.5.1.1", response.GetProperty("NetServ.DynDns.DDSettings.DYNDNS2.Backupmx", false)); //NetServ.DynDns.DDSettings.DYNDNS2.Backupmx
            SafeSetProperty("310.10.7.3.5.1.2", response.GetProperty("NetServ.DynDns.DDSettings.DYNDNS2.Static", false)); //NetServ.DynDns.DDSettings.DYNDNS2.Static
            SafeSetProperty("310.10.7.3.5.1.3", response.GetProperty("NetServ.DynDns.DDSettings.DYNDNS2.Mx", "")); //NetServ.DynDns.DDSettings.DYNDNS2.Mx
            SafeSetProperty("310.10.7.3.5.1.4", response.GetProperty("NetServ.DynDns.DDSettings.DYNDNS2.Wildcard", false)); //NetServ.DynDns.DDSettings.DYNDNS2.Wildcard
            SafeSetProperty("310.10.7.3.5.1.5", response.GetProperty("NetServ.DynDns.DDSettings.DYNDNS2.Fullyqualhost", "")); //NetServ.DynDns.DDSettings.DYNDNS2.Fullyqualhost
            SafeSetProperty("310.10.7.3.5.1.6", response.GetProperty("NetServ.DynDns.DDSettings.DYNDNS2.Custom", false)); //NetServ.DynDns.DDSettings.DYNDNS2.Custom
            SafeSetProperty("310.10.7.3.5.2.1", response.GetProperty("NetServ.DynDns.DDSettings.NOIP.Fullyqualhost", "")); //NetServ.DynDns.DDSettings.NOIP.Fullyqualhost


            // DATE/TIME SETTINGS /////////////////////////////////////////////////////////////
            SafeSetProperty("310.10.8.1", response.GetProperty("DateTime.Timezone", (byte)28)); //Timezone in CalendarTool
            SafeSetProperty("310.10.8.2", response.GetProperty("DateTime.STMonth", 0)); //DateTime.STMonth
            SafeSetProperty("310.10.8.3", response.GetProperty("DateTime.STWeek", 0)); //DateTime.STWeek
            SafeSetProperty("310.10.8.4", response.GetProperty("DateTime.WTMonth", 0)); //DateTime.WTMonth
            SafeSetProperty("310.10.8.5", response.GetProperty("DateTime.WTWeek", 0)); //DateTime.WTWeek
            SafeSetProperty("310.10.8.6", response.GetProperty("DateTime.STHour", 0)); //DateTime.STHour
            SafeSetProperty("310.10.8.7", response.GetProperty("DateTime.STMinute", 0)); //DateTime.STMinute
            SafeSetProperty("310.10.8.8", response.GetProperty("DateTime.WTHour", 0)); //DateTime.WTHour
            SafeSetProperty("310.10.8.9", response.GetProperty("DateTime.WTMinute", 0)); //DateTime.WTMinute

            // AUDIO VERIFY ////////////////////////////////////////////////////////////////////////
            SafeSetProperty("310.10.9.1", response.GetProperty("AudioVerify.AudioVerifyActive", false));
            SafeSetProperty("310.10.9.2", response.GetProperty("AudioVerify.Mode", (byte)1));
            SafeSetProperty("310.10.9.3", response.GetProperty("AudioVerify.FireShutdown", false));
            SafeSetProperty("310.10.9.4", response.GetProperty("AudioVerify.SilentTalkback", false));
            // "AcessTimeout" here and "BeepDalay" below are spelled exactly as in SaveToRecord.
            // The two methods only line up while these strings match character for character.
            SafeSetProperty("310.10.9.5", response.GetProperty("AudioVerify.AcessTimeout", 30));
            SafeSetProperty("310.10.9.6", response.GetProperty("AudioVerify.BeepDalay", 0));
            SafeSetProperty("310.10.9.7", response.GetProperty("AudioVerify.AccessCode", ""));
            SafeSetProperty("310.10.9.8", response.GetProperty("AudioVerify.Blocking", false));
            SafeSetProperty("310.10.9.9", response.GetProperty("AudioVerify.PstnVolume", 0));
            SafeSetProperty("310.10.9.10", response.GetProperty("AudioVerify.VoipVolume", 0));
            SafeSetProperty("310.10.9.11", response.GetProperty("AudioVerify.M2mVolume", 0));

            // AUDIO VOIP  ////////////////////////////////////////////////////////////////////////
            SafeSetProperty("310.10.10.1", response.GetProperty("AudioVoip.EnableVoip", false));
            SafeSetProperty("310.10.10.2.1", response.GetProperty("AudioVoip.SipAccount.User", ""));
            SafeSetProperty("310.10.10.2.2", response.GetProperty("AudioVoip.SipAccount.Password", ""));
            SafeSetProperty("310.10.10.2.3", response.GetProperty("AudioVoip.SipAccount.Domain", ""));
            SafeSetProperty("310.10.10.2.4", response.GetProperty("AudioVoip.SipAccount.Port", 0));
            SafeSetProperty("310.10.10.2.5", response.GetProperty("AudioVoip.SipAccount.ServerProxy", ""));

            // SYS FW UPGRARDE ////////////////////////////////////////////////////////////////////////
            SafeSetProperty("310.10.11.1", response.GetProperty("SysFWUpgrade.FWUpgEnable", false));
            SafeSetProperty("310.10.11.2", response.GetProperty("SysFWUpgrade.FWUpgServerAddress", ""));
            SafeSetProperty("310.10.11.3", response.GetProperty("SysFWUpgrade.FWUpgServerPort", 0));
            SafeSetProperty("310.10.11.4", response.GetProperty("SysFWUpgrade.FWUpgPingInterval", 30));

            // TEST CONFIG ////////////////////////////////////////////////////////////////////////
            SafeSetProperty("310.10.12.1", response.GetProperty("TestConfig.TestIndicationMode", (byte)0));

            // AUDIO CONTROL ////////////////////////////////////////////////////////////////////////
            SafeSetProperty("310.10.13.1", response.GetProperty("AudioControl.EnableAudioControl", false));
            SafeSetProperty("310.10.13.2", response.GetProperty("AudioControl.RingPattern", (byte)0));
            SafeSetProperty("310.10.13.3", response.GetProperty("AudioControl.RingPatternCounts", 1));
            // Partitions and Commands use the same 1-based indexes as in SaveToRecord, 1 to 8 and
            // 1 to 7. Adding a slot means adding a line in both methods.
            SafeSetProperty("310.10.13.4.1", response.GetProperty("AudioControl.Partitions[1]", false));
            SafeSetProperty("310.10.13.4.2", response.GetProperty("AudioControl.Partitions[2]", false));
            SafeSetProperty("310.10.13.4.3", response.GetProperty("AudioControl.Partitions[3]", false));
            SafeSetProperty("310.10.13.4.4", response.GetProperty("AudioControl.Partitions[4]", false));
            SafeSetProperty("310.10.13.4.5", response.GetProperty("AudioControl.Partitions[5]", false));
            SafeSetProperty("310.10.13.4.6", response.GetProperty("AudioControl.Partitions[6]", false));
            SafeSetProperty("310.10.13.4.7", response.GetProperty("AudioControl.Partitions[7]", false));
            SafeSetProperty("310.10.13.4.8", response.GetProperty("AudioControl.Partitions[8]", false));
            SafeSetProperty("310.10.13.5.1", response.GetProperty("AudioControl.Commands[1]", false));
            SafeSetProperty("310.10.13.5.2", response.GetProperty("AudioControl.Commands[2]", false));
            SafeSetProperty("310.10.13.5.3", response.GetProperty("AudioControl.Commands[3]", false));
            SafeSetProperty("310.10.13.5.4", response.GetProperty("AudioControl.Commands[4]", false));
            SafeSetProperty("310.10.13.5.5", response.GetProperty("AudioControl.Commands[5]", false));
            SafeSetProperty("310.10.13.5.6", response.GetProperty("AudioControl.Commands[6]", false));
            SafeSetProperty("310.10.13.5.7", response.GetProperty("AudioControl.Commands[7]", false));


            // IX SERVICE ////////////////////////////////////////////////////////////////////////
            SafeSetProperty("310.10.14.1.1", response.GetProperty("IxService.IxServiceCommServer.IxServiceServerAddress", ""));
            SafeSetProperty("310.10.14.1.2", response.GetProperty("IxService.IxServiceCommServer.IxServiceServerPort", 0));
            SafeSetProperty("310.10.14.1.3", response.GetProperty("IxService.IxServiceCommServer.IxServicePingInterval", 10));
            SafeSetProperty("310.10.14.2.1", response.GetProperty("IxService.IxServiceRepService.IxServiceServerAddress", ""));
            SafeSetProperty("310.10.14.2.2", response.GetProperty("IxService.IxServiceRepService.IxServiceServerPort", 0));
            SafeSetProperty("310.10.14.3.1", response.GetProperty("IxService.IxServiceAdvMobile.AdvMobileEnable", false));
            SafeSetProperty("310.10.14.4.1", response.GetProperty("IxService.IxServiceCellular.IxServiceModemReporting", false));
            SafeSetProperty("310.10.14.4.2", response.GetProperty("IxService.IxServiceCellular.IxServiceAllowMobileSync", false));
            SafeSetProperty("310.10.14.4.3", response.GetProperty("IxService.IxServiceCellular.IxServiceAllowInternet", false));
            SafeSetProperty("310.10.14.4.4", response.GetProperty("IxService.IxServiceCellular.IxServiceAllowEDS", false));
            SafeSetProperty("310.10.14.4.5", response.GetProperty("IxService.IxServiceCellular.IxServiceAllowFirmwareUpgrades", false));
            SafeSetProperty("310.10.14.4.6", response.GetProperty("IxService.IxServiceCellular.IxServiceAllowTwoWayVoice", false));
            SafeSetProperty("310.10.14.4.7", response.GetProperty("IxService.IxServiceCellular.IxServiceAllowMobileVideo", false));
            SafeSetProperty("310.10.14.4.8", response.GetProperty("IxService.IxServiceCellular.IxServiceAllowReceiverHeartbeat", false));
            SafeSetProperty("310.10.14.4.9", response.GetProperty("IxService.IxServiceCellular.SelectCellularServicePlan", 1));
            SafeSetProperty("310.10.14.4.10", response.GetProperty("IxService.IxServiceCellular.IxServiceAllowHomeAutomation", false));
            SafeSetProperty("310.10.14.4.11", response.GetProperty("IxService.IxServiceCellular.SelectCellularServiceProvisioned", 1));
            SafeSetProperty("310.10.14.5.1", response.GetProperty("IxService.IxServiceRepProvisioned.IxServiceServerAddressPrimary", ""));
            SafeSetProperty("310.10.14.5.2", response.GetProperty("IxService.IxServiceRepProvisioned.IxServiceServerAddressSecondary", ""));



            // Every entry of properties gets the inherited ActionResult, not any of the values
            // read above. Only a member of each value object is assigned and the dictionary itself
            // is not changed, so enumerating Keys while doing this does not break the enumeration.
            // An empty dictionary is left as it is.
            foreach (var key in properties.Keys)
            {
                properties[key].ActionResult = ActionResult;
            }
        }

    }
}
