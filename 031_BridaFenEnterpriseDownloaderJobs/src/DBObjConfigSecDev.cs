/*
 * Copies the settings of one indexed secured device between a flat dictionary of device
 * properties, keyed by dotted strings, and a structured message record. SaveToRecord reads the
 * dictionary and fills the record, choosing one device variant from a selector value.
 * SaveToDmapProperties goes the other way: it takes values from the base Response record with
 * typed defaults and sets the selector from whichever variant sub-message is present.
 * ParseDmapProperties captures the device name and derives the delete flag before handing the
 * dictionary to the base parser. Every key built here starts with "310.25(Index)", so the
 * constructor's index decides which device slot is read and written.
 */
using System;
using System.Collections.Generic;
using Ace;
using BridaFen.Enterprise.Downloader.DeviceData;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
  /// <summary>
  /// Adds a secured-device field map to DBObjConfigGeneric. The constructor registers name pairs,
  /// and the three overrides move data between dictionary keys and record paths. The key layout
  /// under the "310.25(Index)" prefix is fixed: .1 holds the name, .2 the isolate flag, .3.1 to
  /// .3.8 the partitions, .4.0 the variant selector, and .4.v.* the fields of variant v, where v
  /// runs from 1 to 6.
  /// </summary>
  class DBObjConfigSecDev : DBObjConfigGeneric
  {
    /// <summary>
    /// Holds the name read by ParseDmapProperties, where a null, empty or whitespace name marks the
    /// object for deletion. The two Save methods never read this field: they go to the dictionary
    /// or to the record directly, so changing it alone changes nothing that they write.
    /// </summary>
    public string SecuredDeviceName;

    /// <summary>
    /// The index goes to the base and comes back as Index, which is formatted into every key in
    /// this class. For example, index 7 gives keys starting "310.25(7)". The body fills
    /// propertyMessageTranslator with pairs of record path segment names and message type names.
    /// The segment names match the strings that SaveToRecord and SaveToDmapProperties spell in
    /// their paths.
    /// </summary>
    public DBObjConfigSecDev (int index)
      : base (index, "DBObjConfigSecDev", "SECDEV")
    {
      // Names the Variant container segment. Each variant segment below it appears under
      // "Variant." in both Save methods, for example "Variant.PANEL".
      propertyMessageTranslator.Add ("Variant", "SecDevVariant");

      // One entry for each variant case in SaveToRecord, listed in selector order 1 to 6. Each
      // type name here is the same string that SaveToRecord passes to SetMessage for that variant,
      // for example "SdVariantPanel" for "Variant.PANEL".
      propertyMessageTranslator.Add ("PANEL", "SdVariantPanel");
      propertyMessageTranslator.Add ("WIRED_CPX_TS", "SdVariantWiredCpxTs");
      propertyMessageTranslator.Add ("WIRELESS_CPX_TS", "SdVariantWirelessCpxTs");
      propertyMessageTranslator.Add ("EXP_UNIT", "SdVariantExpUnit");
      propertyMessageTranslator.Add ("IP_CAMERA", "SdVariantIpCamera");
      propertyMessageTranslator.Add ("WL_TV_IP_CAMERA", "SdVariantWlessTVIpCamera");

      // Names for the Config subtree and the LocalSettings groups inside it: Audio, Display,
      // TimeDate, Access, Tts and Emergency. In both Save methods, only the panel variant and the
      // two CPX/TS variants have a Config subtree.
      propertyMessageTranslator.Add ("Config", "SecDevConfig");
      propertyMessageTranslator.Add ("LocalSettings", "LocalSettings");
      propertyMessageTranslator.Add ("Audio", "LocalAudio");
      propertyMessageTranslator.Add ("Display", "LocalDisplay");
      propertyMessageTranslator.Add ("TimeDate", "LocalTimeDate");
      propertyMessageTranslator.Add ("Access", "LocalAccess");
      propertyMessageTranslator.Add ("Tts", "LocalTTS");
      propertyMessageTranslator.Add ("Emergency", "LocalEmergency");

      // WiredNet and WiredIface both map to SecDevWiredNet. So the top-level wired network node of
      // WIRED_CPX_TS, EXP_UNIT and IP_CAMERA gets the same type name as the WiredIface node nested
      // inside WirelessNet for the two wireless variants.
      propertyMessageTranslator.Add ("WiredNet", "SecDevWiredNet");
      propertyMessageTranslator.Add ("WirelessNet", "SecDevWirelessNet");
      propertyMessageTranslator.Add ("WiredIface", "SecDevWiredNet");

      // Segments used only by the two camera variants, IP_CAMERA and WL_TV_IP_CAMERA, for their
      // command-and-control and video groups.
      propertyMessageTranslator.Add ("CmdCtrl", "SdIpCameraCC");
      propertyMessageTranslator.Add ("VideoConf", "SdIpCameraVideoConf");
    }

    /// <summary>
    /// Fills record from DmapProperties for this Index. The common fields are read with the
    /// dictionary indexer, so a missing key throws KeyNotFoundException before any variant data is
    /// written. After that, only the subtree of the selected variant is copied. Its fields are
    /// passed to SafeSetRecordProperty as key strings rather than looked up here.
    /// </summary>
    public override void SaveToRecord (IMessage record)
    {
      // Local alias of the base dictionary. It is used directly only for the common fields and the
      // selector; the variant fields hand their key strings to SafeSetRecordProperty instead.
      Dictionary<string, IProcedureDeviceProperty> dmap = DmapProperties;

      // The name, isolate flag and eight partitions are written for every selector value,
      // including one that matches no case below.
      record.SetProperty ("SecuredDeviceName", dmap[string.Format ("310.25({0}).1", Index)].Value);
      record.SetProperty ("Isolate", dmap[string.Format ("310.25({0}).2", Index)].Value);
      // Partitions[n] is read from key suffix .3.n, where n runs from 1 to 8. For example, with
      // Index 2, Partitions[5] comes from "310.25(2).3.5".
      record.SetProperty ("Partitions[1]", dmap[string.Format ("310.25({0}).3.1", Index)].Value);
      record.SetProperty ("Partitions[2]", dmap[string.Format ("310.25({0}).3.2", Index)].Value);
      record.SetProperty ("Partitions[3]", dmap[string.Format ("310.25({0}).3.3", Index)].Value);
      record.SetProperty ("Partitions[4]", dmap[string.Format ("310.25({0}).3.4", Index)].Value);
      record.SetProperty ("Partitions[5]", dmap[string.Format ("310.25({0}).3.5", Index)].Value);
      record.SetProperty ("Partitions[6]", dmap[string.Format ("310.25({0}).3.6", Index)].Value);
      record.SetProperty ("Partitions[7]", dmap[string.Format ("310.25({0}).3.7", Index)].Value);
      record.SetProperty ("Partitions[8]", dmap[string.Format ("310.25({0}).3.8", Index)].Value);

      // The selector under .4.0 picks at most one variant subtree. Convert.ToByte throws for a
      // numeric value outside 0 to 255. A value of 0, or any value above 6, matches no case, so
      // the record ends up with only the common fields above.
      switch (Convert.ToByte (dmap[string.Format ("310.25({0}).4.0", Index)].Value))
      {
        // The sub-message is set first. Its presence is what SaveToDmapProperties later tests with
        // GetMessage to choose selector 1, so a round trip keeps the variant. For this variant the
        // Config subtree sits at .4.1.1: .1 holds the control partitions, .2 the local settings
        // and .3 the unique key.
        case 1: // PANEL

          record.SetMessage ("Variant.PANEL", "SdVariantPanel");
          // CtrlPartitions[n] maps to .4.1.1.1.n. For example, with Index 0 and n = 3, the key is
          // "310.25(0).4.1.1.1.3".
          SafeSetRecordProperty (record, "Variant.PANEL.Config.CtrlPartitions[1]", string.Format ("310.25({0}).4.1.1.1.1", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.CtrlPartitions[2]", string.Format ("310.25({0}).4.1.1.1.2", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.CtrlPartitions[3]", string.Format ("310.25({0}).4.1.1.1.3", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.CtrlPartitions[4]", string.Format ("310.25({0}).4.1.1.1.4", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.CtrlPartitions[5]", string.Format ("310.25({0}).4.1.1.1.5", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.CtrlPartitions[6]", string.Format ("310.25({0}).4.1.1.1.6", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.CtrlPartitions[7]", string.Format ("310.25({0}).4.1.1.1.7", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.CtrlPartitions[8]", string.Format ("310.25({0}).4.1.1.1.8", Index));

          // The Audio group is at .2.1 under Config and has six fields. The last one, ChimeEnable,
          // is a flag: SaveToDmapProperties writes false as its default, while the volumes and mic
          // gain default to 0.
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Audio.ApplicationVolume", string.Format ("310.25({0}).4.1.1.2.1.1", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Audio.KeypressVolume", string.Format ("310.25({0}).4.1.1.2.1.2", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Audio.SecurityVolume", string.Format ("310.25({0}).4.1.1.2.1.3", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Audio.TTSVolume", string.Format ("310.25({0}).4.1.1.2.1.4", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Audio.MicGain", string.Format ("310.25({0}).4.1.1.2.1.5", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Audio.ChimeEnable", string.Format ("310.25({0}).4.1.1.2.1.6", Index));

          // The Display group is at .2.2 and has six entries. The fifth, ScreenOnOff, is itself a
          // group, so its Enabled, StartTime and StopTime fields take one more key level.
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Display.Contrast", string.Format ("310.25({0}).4.1.1.2.2.1", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Display.Brightness", string.Format ("310.25({0}).4.1.1.2.2.2", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Display.ScreenSaver", string.Format ("310.25({0}).4.1.1.2.2.3", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Display.ScreenSaverTime", string.Format ("310.25({0}).4.1.1.2.2.4", Index));
          // The ScreenOnOff fields use keys .2.2.5.1 to .2.2.5.3, one level below their Display
          // siblings. ExpertMode then returns to .2.2.6.
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Display.ScreenOnOff.Enabled", string.Format ("310.25({0}).4.1.1.2.2.5.1", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Display.ScreenOnOff.StartTime", string.Format ("310.25({0}).4.1.1.2.2.5.2", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Display.ScreenOnOff.StopTime", string.Format ("310.25({0}).4.1.1.2.2.5.3", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Display.ExpertMode", string.Format ("310.25({0}).4.1.1.2.2.6", Index));

          // The TimeDate group is at .2.3, with the format, 24-hour flag and date flag in that
          // order.
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.TimeDate.TimeDateFormat", string.Format ("310.25({0}).4.1.1.2.3.1", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.TimeDate.TimeDate24h", string.Format ("310.25({0}).4.1.1.2.3.2", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.TimeDate.DateEnable", string.Format ("310.25({0}).4.1.1.2.3.3", Index));

          // The Access group at .2.4 holds a single field, at .2.4.1.
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Access.CodeAccessRequired", string.Format ("310.25({0}).4.1.1.2.4.1", Index));

          // The Tts group is at .2.5: the enable flag at .2.5.1 and the gender value at .2.5.2.
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Tts.TtsEnable", string.Format ("310.25({0}).4.1.1.2.5.1", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Tts.TtsGender", string.Format ("310.25({0}).4.1.1.2.5.2", Index));

          // The three EmergencyActions entries nest at .2.6.1.1 to .2.6.1.3. SilentPanic sits one
          // level higher, at .2.6.2.
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Emergency.EmergencyActions[1]", string.Format ("310.25({0}).4.1.1.2.6.1.1", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Emergency.EmergencyActions[2]", string.Format ("310.25({0}).4.1.1.2.6.1.2", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Emergency.EmergencyActions[3]", string.Format ("310.25({0}).4.1.1.2.6.1.3", Index));
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.Emergency.SilentPanic", string.Format ("310.25({0}).4.1.1.2.6.2", Index));

          // PanelSupervision at .2.7 holds one field, at .2.7.1.
          SafeSetRecordProperty (record, "Variant.PANEL.Config.LocalSettings.PanelSupervision.SirenSVision", string.Format ("310.25({0}).4.1.1.2.7.1", Index));

          // UniqueKey at .4.1.1.3 closes the Config subtree. The panel variant has no network
          // group, unlike the two CPX/TS variants.
          SafeSetRecordProperty (record, "Variant.PANEL.Config.UniqueKey", string.Format ("310.25({0}).4.1.1.3", Index));
          break;

        // Uses the panel's Config layout with .4.1 replaced by .4.2, so every Config path differs
        // from the panel one only in the variant segment and that key level. After Config, it adds
        // a WiredNet group at .4.2.2.
        case 2: // WIRED_CPX_TS

          record.SetMessage ("Variant.WIRED_CPX_TS", "SdVariantWiredCpxTs");
          // For example, with Index 4, CtrlPartitions[8] comes from "310.25(4).4.2.1.1.8".
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.CtrlPartitions[1]", string.Format ("310.25({0}).4.2.1.1.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.CtrlPartitions[2]", string.Format ("310.25({0}).4.2.1.1.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.CtrlPartitions[3]", string.Format ("310.25({0}).4.2.1.1.3", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.CtrlPartitions[4]", string.Format ("310.25({0}).4.2.1.1.4", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.CtrlPartitions[5]", string.Format ("310.25({0}).4.2.1.1.5", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.CtrlPartitions[6]", string.Format ("310.25({0}).4.2.1.1.6", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.CtrlPartitions[7]", string.Format ("310.25({0}).4.2.1.1.7", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.CtrlPartitions[8]", string.Format ("310.25({0}).4.2.1.1.8", Index));

          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Audio.ApplicationVolume", string.Format ("310.25({0}).4.2.1.2.1.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Audio.KeypressVolume", string.Format ("310.25({0}).4.2.1.2.1.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Audio.SecurityVolume", string.Format ("310.25({0}).4.2.1.2.1.3", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Audio.TTSVolume", string.Format ("310.25({0}).4.2.1.2.1.4", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Audio.MicGain", string.Format ("310.25({0}).4.2.1.2.1.5", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Audio.ChimeEnable", string.Format ("310.25({0}).4.2.1.2.1.6", Index));

          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Display.Contrast", string.Format ("310.25({0}).4.2.1.2.2.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Display.Brightness", string.Format ("310.25({0}).4.2.1.2.2.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Display.ScreenSaver", string.Format ("310.25({0}).4.2.1.2.2.3", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Display.ScreenSaverTime", string.Format ("310.25({0}).4.2.1.2.2.4", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Display.ScreenOnOff.Enabled", string.Format ("310.25({0}).4.2.1.2.2.5.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Display.ScreenOnOff.StartTime", string.Format ("310.25({0}).4.2.1.2.2.5.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Display.ScreenOnOff.StopTime", string.Format ("310.25({0}).4.2.1.2.2.5.3", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Display.ExpertMode", string.Format ("310.25({0}).4.2.1.2.2.6", Index));

          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.TimeDate.TimeDateFormat", string.Format ("310.25({0}).4.2.1.2.3.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.TimeDate.TimeDate24h", string.Format ("310.25({0}).4.2.1.2.3.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.TimeDate.DateEnable", string.Format ("310.25({0}).4.2.1.2.3.3", Index));

          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Access.CodeAccessRequired", string.Format ("310.25({0}).4.2.1.2.4.1", Index));

          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Tts.TtsEnable", string.Format ("310.25({0}).4.2.1.2.5.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Tts.TtsGender", string.Format ("310.25({0}).4.2.1.2.5.2", Index));

          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Emergency.EmergencyActions[1]", string.Format ("310.25({0}).4.2.1.2.6.1.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Emergency.EmergencyActions[2]", string.Format ("310.25({0}).4.2.1.2.6.1.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Emergency.EmergencyActions[3]", string.Format ("310.25({0}).4.2.1.2.6.1.3", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.Emergency.SilentPanic", string.Format ("310.25({0}).4.2.1.2.6.2", Index));

          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.LocalSettings.PanelSupervision.SirenSVision", string.Format ("310.25({0}).4.2.1.2.7.1", Index));

          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.Config.UniqueKey", string.Format ("310.25({0}).4.2.1.3", Index));

          // WiredNet at .4.2.2 holds the host name, MAC and IP address, in that order. The same
          // three fields appear under EXP_UNIT at .4.4.1 and IP_CAMERA at .4.5.1.
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.WiredNet.Hostname", string.Format ("310.25({0}).4.2.2.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.WiredNet.WiredIfaceMAC", string.Format ("310.25({0}).4.2.2.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRED_CPX_TS.WiredNet.WiredIfaceIpAddr", string.Format ("310.25({0}).4.2.2.3", Index));
          break;

        // Repeats the Config layout at .4.3.1. Its network group is WirelessNet at .4.3.2, which
        // holds a nested WiredIface group plus its own wireless fields.
        case 3: // WIRELESS_CPX_TS

          record.SetMessage ("Variant.WIRELESS_CPX_TS", "SdVariantWirelessCpxTs");
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[1]", string.Format ("310.25({0}).4.3.1.1.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[2]", string.Format ("310.25({0}).4.3.1.1.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[3]", string.Format ("310.25({0}).4.3.1.1.3", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[4]", string.Format ("310.25({0}).4.3.1.1.4", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[5]", string.Format ("310.25({0}).4.3.1.1.5", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[6]", string.Format ("310.25({0}).4.3.1.1.6", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[7]", string.Format ("310.25({0}).4.3.1.1.7", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[8]", string.Format ("310.25({0}).4.3.1.1.8", Index));

          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Audio.ApplicationVolume", string.Format ("310.25({0}).4.3.1.2.1.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Audio.KeypressVolume", string.Format ("310.25({0}).4.3.1.2.1.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Audio.SecurityVolume", string.Format ("310.25({0}).4.3.1.2.1.3", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Audio.TTSVolume", string.Format ("310.25({0}).4.3.1.2.1.4", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Audio.MicGain", string.Format ("310.25({0}).4.3.1.2.1.5", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Audio.ChimeEnable", string.Format ("310.25({0}).4.3.1.2.1.6", Index));

          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.Contrast", string.Format ("310.25({0}).4.3.1.2.2.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.Brightness", string.Format ("310.25({0}).4.3.1.2.2.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.ScreenSaver", string.Format ("310.25({0}).4.3.1.2.2.3", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.ScreenSaverTime", string.Format ("310.25({0}).4.3.1.2.2.4", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.ScreenOnOff.Enabled", string.Format ("310.25({0}).4.3.1.2.2.5.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.ScreenOnOff.StartTime", string.Format ("310.25({0}).4.3.1.2.2.5.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.ScreenOnOff.StopTime", string.Format ("310.25({0}).4.3.1.2.2.5.3", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.ExpertMode", string.Format ("310.25({0}).4.3.1.2.2.6", Index));

          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.TimeDate.TimeDateFormat", string.Format ("310.25({0}).4.3.1.2.3.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.TimeDate.TimeDate24h", string.Format ("310.25({0}).4.3.1.2.3.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.TimeDate.DateEnable", string.Format ("310.25({0}).4.3.1.2.3.3", Index));

          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Access.CodeAccessRequired", string.Format ("310.25({0}).4.3.1.2.4.1", Index));

          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Tts.TtsEnable", string.Format ("310.25({0}).4.3.1.2.5.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Tts.TtsGender", string.Format ("310.25({0}).4.3.1.2.5.2", Index));

          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Emergency.EmergencyActions[1]", string.Format ("310.25({0}).4.3.1.2.6.1.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Emergency.EmergencyActions[2]", string.Format ("310.25({0}).4.3.1.2.6.1.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Emergency.EmergencyActions[3]", string.Format ("310.25({0}).4.3.1.2.6.1.3", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.Emergency.SilentPanic", string.Format ("310.25({0}).4.3.1.2.6.2", Index));

          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.LocalSettings.PanelSupervision.SirenSVision", string.Format ("310.25({0}).4.3.1.2.7.1", Index));

          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.Config.UniqueKey", string.Format ("310.25({0}).4.3.1.3", Index));

          // The nested WiredIface fields sit one level deeper, at .4.3.2.1.1 to .4.3.2.1.3, than
          // the flat WiredNet fields of the wired variant at .4.2.2.1 to .4.2.2.3.
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.WirelessNet.WiredIface.Hostname", string.Format ("310.25({0}).4.3.2.1.1", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.WirelessNet.WiredIface.WiredIfaceMAC", string.Format ("310.25({0}).4.3.2.1.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.WirelessNet.WiredIface.WiredIfaceIpAddr", string.Format ("310.25({0}).4.3.2.1.3", Index));
          // The wireless interface MAC, IP address and WiFi flag follow at .4.3.2.2 to .4.3.2.4,
          // as siblings of the WiredIface group at .4.3.2.1.
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.WirelessNet.WirelessIfaceMAC", string.Format ("310.25({0}).4.3.2.2", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.WirelessNet.WirelessIfaceIpAddr", string.Format ("310.25({0}).4.3.2.3", Index));
          SafeSetRecordProperty (record, "Variant.WIRELESS_CPX_TS.WirelessNet.WiFiConnectionAllowed", string.Format ("310.25({0}).4.3.2.4", Index));
          break;

        // EXP_UNIT has no Config subtree. Only the wired network group at .4.4.1 is copied.
        case 4: // EXP_UNIT

          record.SetMessage ("Variant.EXP_UNIT", "SdVariantExpUnit");
          SafeSetRecordProperty (record, "Variant.EXP_UNIT.WiredNet.Hostname", string.Format ("310.25({0}).4.4.1.1", Index));
          SafeSetRecordProperty (record, "Variant.EXP_UNIT.WiredNet.WiredIfaceMAC", string.Format ("310.25({0}).4.4.1.2", Index));
          SafeSetRecordProperty (record, "Variant.EXP_UNIT.WiredNet.WiredIfaceIpAddr", string.Format ("310.25({0}).4.4.1.3", Index));
          break;

        // Groups for this variant: wired network at .4.5.1, command and control at .4.5.2, video
        // at .4.5.3, and a WiFi flag directly at .4.5.4 rather than inside a network group.
        case 5: // IP_CAMERA

          record.SetMessage ("Variant.IP_CAMERA", "SdVariantIpCamera");
          SafeSetRecordProperty (record, "Variant.IP_CAMERA.WiredNet.Hostname", string.Format ("310.25({0}).4.5.1.1", Index));
          SafeSetRecordProperty (record, "Variant.IP_CAMERA.WiredNet.WiredIfaceMAC", string.Format ("310.25({0}).4.5.1.2", Index));
          SafeSetRecordProperty (record, "Variant.IP_CAMERA.WiredNet.WiredIfaceIpAddr", string.Format ("310.25({0}).4.5.1.3", Index));
          // The CmdCtrl fields use .4.5.2.1 to .4.5.2.3, in the order Type, Password, Username.
          SafeSetRecordProperty (record, "Variant.IP_CAMERA.CmdCtrl.Type", string.Format ("310.25({0}).4.5.2.1", Index));
          SafeSetRecordProperty (record, "Variant.IP_CAMERA.CmdCtrl.Password", string.Format ("310.25({0}).4.5.2.2", Index));
          SafeSetRecordProperty (record, "Variant.IP_CAMERA.CmdCtrl.Username", string.Format ("310.25({0}).4.5.2.3", Index));
          // VideoConf holds the recording flag at .4.5.3.1 and the recording time at .4.5.3.2.
          SafeSetRecordProperty (record, "Variant.IP_CAMERA.VideoConf.Recording", string.Format ("310.25({0}).4.5.3.1", Index));
          SafeSetRecordProperty (record, "Variant.IP_CAMERA.VideoConf.RecordingTime", string.Format ("310.25({0}).4.5.3.2", Index));
          // This flag sits directly under IP_CAMERA. The two wireless variants keep theirs inside
          // the WirelessNet group.
          SafeSetRecordProperty (record, "Variant.IP_CAMERA.WiFiConnectionAllowed", string.Format ("310.25({0}).4.5.4", Index));
          break;

        // WirelessNet is at .4.6.1, with WiredIface nested at .4.6.1.1; CmdCtrl is at .4.6.2 and
        // VideoConf at .4.6.3.
        case 6: // WL_TV_IP_CAMERA

          record.SetMessage ("Variant.WL_TV_IP_CAMERA", "SdVariantWlessTVIpCamera");
          // The WiredIface fields copied here are the MAC at .4.6.1.1.2 and the IP address at
          // .4.6.1.1.3.
          SafeSetRecordProperty (record, "Variant.WL_TV_IP_CAMERA.WirelessNet.WiredIface.WiredIfaceMAC", string.Format ("310.25({0}).4.6.1.1.2", Index));
          SafeSetRecordProperty (record, "Variant.WL_TV_IP_CAMERA.WirelessNet.WiredIface.WiredIfaceIpAddr", string.Format ("310.25({0}).4.6.1.1.3", Index));
          SafeSetRecordProperty (record, "Variant.WL_TV_IP_CAMERA.WirelessNet.WirelessIfaceMAC", string.Format ("310.25({0}).4.6.1.2", Index));
          SafeSetRecordProperty (record, "Variant.WL_TV_IP_CAMERA.WirelessNet.WirelessIfaceIpAddr", string.Format ("310.25({0}).4.6.1.3", Index));
          SafeSetRecordProperty (record, "Variant.WL_TV_IP_CAMERA.WirelessNet.WiFiConnectionAllowed", string.Format ("310.25({0}).4.6.1.4", Index));
          // CmdCtrl and VideoConf follow the IP_CAMERA layout, with .4.5 replaced by .4.6 and the
          // same field order.
          SafeSetRecordProperty (record, "Variant.WL_TV_IP_CAMERA.CmdCtrl.Type", string.Format ("310.25({0}).4.6.2.1", Index));
          SafeSetRecordProperty (record, "Variant.WL_TV_IP_CAMERA.CmdCtrl.Password", string.Format ("310.25({0}).4.6.2.2", Index));
          SafeSetRecordProperty (record, "Variant.WL_TV_IP_CAMERA.CmdCtrl.Username", string.Format ("310.25({0}).4.6.2.3", Index));
          SafeSetRecordProperty (record, "Variant.WL_TV_IP_CAMERA.VideoConf.Recording", string.Format ("310.25({0}).4.6.3.1", Index));
          SafeSetRecordProperty (record, "Variant.WL_TV_IP_CAMERA.VideoConf.RecordingTime", string.Format ("310.25({0}).4.6.3.2", Index));
          break;
      }
    }

    /// <summary>
    /// Reads the device name from key .1 before calling the base parser, so SecuredDeviceName and
    /// IsDelete are already set when the base method runs. The indexer throws KeyNotFoundException
    /// if the name key for this Index is missing.
    /// </summary>
    public override void ParseDmapProperties (Dictionary<string, IProcedureDeviceProperty> properties)
    {
      // A null stored value ends up blank here, whichever Convert.ToString overload applies, so
      // the check on the next line treats it as a delete.
      SecuredDeviceName = Convert.ToString (properties[string.Format ("310.25({0}).1", Index)].Value);
      // Only a blank name marks a delete. For example, "" or "   " sets IsDelete to true, while
      // "Door1" sets it to false.
      IsDelete = string.IsNullOrWhiteSpace (SecuredDeviceName);

      // Runs after the name and delete flag are set, so swapping the order would let the base
      // parser run with the previous values.
      base.ParseDmapProperties (properties);
    }

    /// <summary>
    /// Writes Response into the property entries for this Index. Unlike SaveToRecord, it writes the
    /// fields of every variant, not just the selected one. Each value comes from GetProperty with
    /// the default given as its second argument, so entries for variants missing from the record
    /// receive those defaults. At the end, every entry of properties is marked SUCCESS.
    /// </summary>
    public override void SaveToDmapProperties (Dictionary<string, IProcedureDeviceProperty> properties)
    {
      // Response comes from the base. The method reads only from this record and never reads
      // values from the properties argument.
      IMessage record = Response;

      // The name defaults to an empty string. A record without a name therefore writes a blank
      // name, which ParseDmapProperties treats as a delete.
      SafeSetProperty (string.Format ("310.25({0}).1", Index), record.GetProperty ("SecuredDeviceName", ""));
      SafeSetProperty (string.Format ("310.25({0}).2", Index), record.GetProperty ("Isolate", false));
      // Partitions[n] goes to .3.n, with false when the record lacks that entry; this mirrors the
      // reads in SaveToRecord.
      SafeSetProperty (string.Format ("310.25({0}).3.1", Index), record.GetProperty ("Partitions[1]", false));
      SafeSetProperty (string.Format ("310.25({0}).3.2", Index), record.GetProperty ("Partitions[2]", false));
      SafeSetProperty (string.Format ("310.25({0}).3.3", Index), record.GetProperty ("Partitions[3]", false));
      SafeSetProperty (string.Format ("310.25({0}).3.4", Index), record.GetProperty ("Partitions[4]", false));
      SafeSetProperty (string.Format ("310.25({0}).3.5", Index), record.GetProperty ("Partitions[5]", false));
      SafeSetProperty (string.Format ("310.25({0}).3.6", Index), record.GetProperty ("Partitions[6]", false));
      SafeSetProperty (string.Format ("310.25({0}).3.7", Index), record.GetProperty ("Partitions[7]", false));
      SafeSetProperty (string.Format ("310.25({0}).3.8", Index), record.GetProperty ("Partitions[8]", false));

      // Stays 0 when no variant sub-message is present, and SaveToRecord matches no case for
      // selector 0.
      byte variant = (byte)0;

      // These checks are separate ifs, not else-ifs, run in ascending order, so when several
      // sub-messages are present the last match wins. For example, a record holding both PANEL and
      // IP_CAMERA gets selector 5.
      if (null != record.GetMessage ("Variant.PANEL"))
        variant = (byte)1;
      if (null != record.GetMessage ("Variant.WIRED_CPX_TS"))
        variant = (byte)2;
      if (null != record.GetMessage ("Variant.WIRELESS_CPX_TS"))
        variant = (byte)3;
      if (null != record.GetMessage ("Variant.EXP_UNIT"))
        variant = (byte)4;
      if (null != record.GetMessage ("Variant.IP_CAMERA"))
        variant = (byte)5;
      // Checked last, so WL_TV_IP_CAMERA, selector 6, overrides any other variant that is also
      // present.
      if (null != record.GetMessage ("Variant.WL_TV_IP_CAMERA"))
        variant = (byte)6;

      // Written through the properties indexer rather than SafeSetProperty, so a missing selector
      // key throws KeyNotFoundException here, after the common fields are already written. The
      // value is stored as a byte, the type SaveToRecord converts it back to.
      properties[string.Format ("310.25({0}).4.0", Index)].Value = variant;

      // Panel 
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.1.1", Index), record.GetProperty ("Variant.PANEL.Config.CtrlPartitions[1]", false));
      // The panel fields are written for every selector value. For example, with selector 2, all
      // eight panel CtrlPartitions still get written, falling back to false when the record lacks
      // them.
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.1.2", Index), record.GetProperty ("Variant.PANEL.Config.CtrlPartitions[2]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.1.3", Index), record.GetProperty ("Variant.PANEL.Config.CtrlPartitions[3]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.1.4", Index), record.GetProperty ("Variant.PANEL.Config.CtrlPartitions[4]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.1.5", Index), record.GetProperty ("Variant.PANEL.Config.CtrlPartitions[5]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.1.6", Index), record.GetProperty ("Variant.PANEL.Config.CtrlPartitions[6]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.1.7", Index), record.GetProperty ("Variant.PANEL.Config.CtrlPartitions[7]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.1.8", Index), record.GetProperty ("Variant.PANEL.Config.CtrlPartitions[8]", false));

      // The default's type differs from field to field: bool, int, byte or string. The volumes and
      // mic gain use an int 0, and ChimeEnable uses false.
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.1.1", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Audio.ApplicationVolume", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.1.2", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Audio.KeypressVolume", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.1.3", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Audio.SecurityVolume", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.1.4", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Audio.TTSVolume", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.1.5", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Audio.MicGain", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.1.6", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Audio.ChimeEnable", false));

      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.2.1", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Display.Contrast", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.2.2", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Display.Brightness", 0));
      // ScreenSaver takes a byte default, while Contrast and Brightness above take an int 0, so
      // the default handed to SafeSetProperty has a different type for each.
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.2.3", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Display.ScreenSaver", (byte)0));
      // ScreenSaverTime defaults to 60, the only non-zero default in the Display group. The two
      // CPX/TS blocks below use the same 60.
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.2.4", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Display.ScreenSaverTime", 60));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.2.5.1", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Display.ScreenOnOff.Enabled", false));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.2.5.2", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Display.ScreenOnOff.StartTime", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.2.5.3", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Display.ScreenOnOff.StopTime", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.2.6", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Display.ExpertMode", false));

      // TimeDateFormat takes a byte default, and the two flags after it default to false.
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.3.1", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.TimeDate.TimeDateFormat", (byte)0));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.3.2", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.TimeDate.TimeDate24h", false));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.3.3", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.TimeDate.DateEnable", false));

      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.4.1", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Access.CodeAccessRequired", false));

      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.5.1", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Tts.TtsEnable", false));
      // TtsGender also takes a byte default, like ScreenSaver and TimeDateFormat.
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.5.2", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Tts.TtsGender", (byte)0));

      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.6.1.1", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Emergency.EmergencyActions[1]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.6.1.2", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Emergency.EmergencyActions[2]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.6.1.3", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Emergency.EmergencyActions[3]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.6.2", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.Emergency.SilentPanic", false));

      SafeSetProperty (string.Format ("310.25({0}).4.1.1.2.7.1", Index), record.GetProperty ("Variant.PANEL.Config.LocalSettings.PanelSupervision.SirenSVision", false));

      // UniqueKey defaults to an empty string and closes the panel Config subtree at .4.1.1.3.
      SafeSetProperty (string.Format ("310.25({0}).4.1.1.3", Index), record.GetProperty ("Variant.PANEL.Config.UniqueKey", ""));

      // Wired CPX/TS
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.1.1", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.CtrlPartitions[1]", false));
      // This block mirrors the panel block, with .4.1 replaced by .4.2 and the same defaults,
      // including 60 for ScreenSaverTime.
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.1.2", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.CtrlPartitions[2]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.1.3", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.CtrlPartitions[3]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.1.4", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.CtrlPartitions[4]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.1.5", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.CtrlPartitions[5]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.1.6", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.CtrlPartitions[6]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.1.7", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.CtrlPartitions[7]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.1.8", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.CtrlPartitions[8]", false));

      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.1.1", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Audio.ApplicationVolume", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.1.2", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Audio.KeypressVolume", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.1.3", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Audio.SecurityVolume", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.1.4", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Audio.TTSVolume", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.1.5", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Audio.MicGain", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.1.6", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Audio.ChimeEnable", false));

      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.2.1", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Display.Contrast", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.2.2", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Display.Brightness", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.2.3", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Display.ScreenSaver", (byte)0));
      // The same 60 default as the panel's ScreenSaverTime.
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.2.4", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Display.ScreenSaverTime", 60));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.2.5.1", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Display.ScreenOnOff.Enabled", false));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.2.5.2", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Display.ScreenOnOff.StartTime", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.2.5.3", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Display.ScreenOnOff.StopTime", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.2.6", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Display.ExpertMode", false));

      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.3.1", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.TimeDate.TimeDateFormat", (byte)0));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.3.2", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.TimeDate.TimeDate24h", false));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.3.3", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.TimeDate.DateEnable", false));

      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.4.1", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Access.CodeAccessRequired", false));

      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.5.1", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Tts.TtsEnable", false));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.5.2", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Tts.TtsGender", (byte)0));

      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.6.1.1", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Emergency.EmergencyActions[1]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.6.1.2", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Emergency.EmergencyActions[2]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.6.1.3", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Emergency.EmergencyActions[3]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.6.2", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.Emergency.SilentPanic", false));

      SafeSetProperty (string.Format ("310.25({0}).4.2.1.2.7.1", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.LocalSettings.PanelSupervision.SirenSVision", false));

      SafeSetProperty (string.Format ("310.25({0}).4.2.1.3", Index), record.GetProperty ("Variant.WIRED_CPX_TS.Config.UniqueKey", ""));

      // The WiredNet strings default to empty and go to .4.2.2.1 to .4.2.2.3, matching what
      // SaveToRecord reads for selector 2.
      SafeSetProperty (string.Format ("310.25({0}).4.2.2.1", Index), record.GetProperty ("Variant.WIRED_CPX_TS.WiredNet.Hostname", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.2.2.2", Index), record.GetProperty ("Variant.WIRED_CPX_TS.WiredNet.WiredIfaceMAC", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.2.2.3", Index), record.GetProperty ("Variant.WIRED_CPX_TS.WiredNet.WiredIfaceIpAddr", ""));

      // Wireless CPX/TS
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.1.1", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[1]", false));
      // This block mirrors the panel Config block, with .4.1 replaced by .4.3.
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.1.2", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[2]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.1.3", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[3]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.1.4", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[4]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.1.5", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[5]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.1.6", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[6]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.1.7", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[7]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.1.8", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.CtrlPartitions[8]", false));

      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.1.1", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Audio.ApplicationVolume", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.1.2", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Audio.KeypressVolume", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.1.3", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Audio.SecurityVolume", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.1.4", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Audio.TTSVolume", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.1.5", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Audio.MicGain", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.1.6", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Audio.ChimeEnable", false));

      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.2.1", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.Contrast", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.2.2", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.Brightness", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.2.3", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.ScreenSaver", (byte)0));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.2.4", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.ScreenSaverTime", 60));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.2.5.1", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.ScreenOnOff.Enabled", false));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.2.5.2", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.ScreenOnOff.StartTime", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.2.5.3", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.ScreenOnOff.StopTime", 0));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.2.6", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Display.ExpertMode", false));

      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.3.1", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.TimeDate.TimeDateFormat", (byte)0));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.3.2", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.TimeDate.TimeDate24h", false));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.3.3", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.TimeDate.DateEnable", false));

      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.4.1", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Access.CodeAccessRequired", false));

      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.5.1", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Tts.TtsEnable", false));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.5.2", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Tts.TtsGender", (byte)0));

      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.6.1.1", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Emergency.EmergencyActions[1]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.6.1.2", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Emergency.EmergencyActions[2]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.6.1.3", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Emergency.EmergencyActions[3]", false));
      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.6.2", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.Emergency.SilentPanic", false));

      SafeSetProperty (string.Format ("310.25({0}).4.3.1.2.7.1", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.LocalSettings.PanelSupervision.SirenSVision", false));

      SafeSetProperty (string.Format ("310.25({0}).4.3.1.3", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.Config.UniqueKey", ""));

      // The nested WiredIface strings use .4.3.2.1.1 to .4.3.2.1.3. The wireless MAC and IP follow
      // one level up, at .4.3.2.2 and .4.3.2.3.
      SafeSetProperty (string.Format ("310.25({0}).4.3.2.1.1", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.WirelessNet.WiredIface.Hostname", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.3.2.1.2", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.WirelessNet.WiredIface.WiredIfaceMAC", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.3.2.1.3", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.WirelessNet.WiredIface.WiredIfaceIpAddr", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.3.2.2", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.WirelessNet.WirelessIfaceMAC", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.3.2.3", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.WirelessNet.WirelessIfaceIpAddr", ""));
      // The WiFi flag defaults to false and is stored inside WirelessNet at .4.3.2.4.
      SafeSetProperty (string.Format ("310.25({0}).4.3.2.4", Index), record.GetProperty ("Variant.WIRELESS_CPX_TS.WirelessNet.WiFiConnectionAllowed", false));

      // Exp  Unit
      SafeSetProperty (string.Format ("310.25({0}).4.4.1.1", Index), record.GetProperty ("Variant.EXP_UNIT.WiredNet.Hostname", ""));
      // EXP_UNIT writes only its three wired network strings, each defaulting to empty.
      SafeSetProperty (string.Format ("310.25({0}).4.4.1.2", Index), record.GetProperty ("Variant.EXP_UNIT.WiredNet.WiredIfaceMAC", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.4.1.3", Index), record.GetProperty ("Variant.EXP_UNIT.WiredNet.WiredIfaceIpAddr", ""));

      // IP Camera
      SafeSetProperty (string.Format ("310.25({0}).4.5.1.1", Index), record.GetProperty ("Variant.IP_CAMERA.WiredNet.Hostname", ""));
      // The wired network strings go to .4.5.1.1 to .4.5.1.3, with the same defaults as the other
      // WiredNet groups.
      SafeSetProperty (string.Format ("310.25({0}).4.5.1.2", Index), record.GetProperty ("Variant.IP_CAMERA.WiredNet.WiredIfaceMAC", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.5.1.3", Index), record.GetProperty ("Variant.IP_CAMERA.WiredNet.WiredIfaceIpAddr", ""));
      // Type takes a byte default of 0. Password and Username default to empty strings.
      SafeSetProperty (string.Format ("310.25({0}).4.5.2.1", Index), record.GetProperty ("Variant.IP_CAMERA.CmdCtrl.Type", (byte)0));
      SafeSetProperty (string.Format ("310.25({0}).4.5.2.2", Index), record.GetProperty ("Variant.IP_CAMERA.CmdCtrl.Password", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.5.2.3", Index), record.GetProperty ("Variant.IP_CAMERA.CmdCtrl.Username", ""));
      // Model goes to .4.5.2.4 and defaults to an empty string.
      SafeSetProperty (string.Format ("310.25({0}).4.5.2.4", Index), record.GetProperty ("Variant.IP_CAMERA.CmdCtrl.Model", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.5.3.1", Index), record.GetProperty ("Variant.IP_CAMERA.VideoConf.Recording", false));
      // RecordingTime defaults to 1 here, unlike the 0 used for WL_TV_IP_CAMERA below.
      SafeSetProperty (string.Format ("310.25({0}).4.5.3.2", Index), record.GetProperty ("Variant.IP_CAMERA.VideoConf.RecordingTime", 1));
      // Stored directly under the variant at .4.5.4, defaulting to false.
      SafeSetProperty (string.Format ("310.25({0}).4.5.4", Index), record.GetProperty ("Variant.IP_CAMERA.WiFiConnectionAllowed", false));

      // Wireless TV IP Camera
      SafeSetProperty (string.Format ("310.25({0}).4.6.1.1.2", Index), record.GetProperty ("Variant.WL_TV_IP_CAMERA.WirelessNet.WiredIface.WiredIfaceMAC", ""));
      // The WiredIface MAC and IP go to .4.6.1.1.2 and .4.6.1.1.3. The wireless fields and WiFi
      // flag follow at .4.6.1.2 to .4.6.1.4.
      SafeSetProperty (string.Format ("310.25({0}).4.6.1.1.3", Index), record.GetProperty ("Variant.WL_TV_IP_CAMERA.WirelessNet.WiredIface.WiredIfaceIpAddr", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.6.1.2", Index), record.GetProperty ("Variant.WL_TV_IP_CAMERA.WirelessNet.WirelessIfaceMAC", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.6.1.3", Index), record.GetProperty ("Variant.WL_TV_IP_CAMERA.WirelessNet.WirelessIfaceIpAddr", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.6.1.4", Index), record.GetProperty ("Variant.WL_TV_IP_CAMERA.WirelessNet.WiFiConnectionAllowed", false));
      // CmdCtrl goes under .4.6.2 with the same order and defaults as IP_CAMERA, including Model
      // at .4.6.2.4.
      SafeSetProperty (string.Format ("310.25({0}).4.6.2.1", Index), record.GetProperty ("Variant.WL_TV_IP_CAMERA.CmdCtrl.Type", (byte)0));
      SafeSetProperty (string.Format ("310.25({0}).4.6.2.2", Index), record.GetProperty ("Variant.WL_TV_IP_CAMERA.CmdCtrl.Password", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.6.2.3", Index), record.GetProperty ("Variant.WL_TV_IP_CAMERA.CmdCtrl.Username", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.6.2.4", Index), record.GetProperty ("Variant.WL_TV_IP_CAMERA.CmdCtrl.Model", ""));
      SafeSetProperty (string.Format ("310.25({0}).4.6.3.1", Index), record.GetProperty ("Variant.WL_TV_IP_CAMERA.VideoConf.Recording", false));
      // RecordingTime defaults to 0 here, while IP_CAMERA uses 1.
      SafeSetProperty (string.Format ("310.25({0}).4.6.3.2", Index), record.GetProperty ("Variant.WL_TV_IP_CAMERA.VideoConf.RecordingTime", 0));

      // Walks every key in properties, not only those for this Index. The loop changes a member of
      // each entry and never adds or removes keys, so enumerating Keys while assigning does not
      // fail.
      foreach (string key in properties.Keys)
      {
        // Runs only after all writes above have finished, so an exception earlier in the method
        // leaves every entry's ActionResult as it was.
        properties[key].ActionResult = BridaFen.Enterprise.Downloader.DeviceData.ACTIONRESULT.SUCCESS;
      }
    }
  }
}
