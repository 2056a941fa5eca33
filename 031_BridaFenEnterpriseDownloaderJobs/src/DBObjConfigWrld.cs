/*
 * Converts one numbered configuration entry between two forms: a flat dictionary of string-keyed
 * device properties and a nested message record. Every key is built as 310.55(Index).path, so each
 * read and write targets its own Index, apart from the final result marking in
 * SaveToDmapProperties. SaveToRecord copies DmapProperties into an outgoing record and uses two
 * selector keys to choose which parameter and variant sub-messages to create. SaveToDmapProperties
 * does the reverse from Response, deriving those selectors from which sub-messages exist. Key
 * options travel in the dictionary as colon-separated strings that GetKeyStruct builds and
 * SetKeyStruct parses, with bit lists packed by the helpers at the end.
 */
using System;
using System.Collections.Generic;
using BridaFen.Enterprise.Downloader.DeviceData;
using DeviceLib;
using DeviceMap;
using Ace;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
	class DBObjConfigWrld : DBObjConfigGeneric
	{
		/// <summary>
		/// Index is the number put into every 310.55(Index) key below; the two fixed strings are
		/// passed to DBObjConfigGeneric unchanged.
		/// </summary>
		public DBObjConfigWrld( int index )
			: base(index, "DBObjConfigWrld", "WRLD")
		{
		}

		public override void ParseDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
		{
			// A blank or whitespace-only name marks the entry for deletion; Convert.ToString turns
			// a null value into an empty string, so null counts as blank too. The dictionary
			// indexer throws KeyNotFoundException if the name key is absent, and IsDelete is set
			// before the base parser runs.
			IsDelete = string.IsNullOrWhiteSpace(Convert.ToString(properties[string.Format("310.55({0}).1", Index)].Value));
			base.ParseDmapProperties(properties);
		}

		public override void SaveToRecord(IMessage record)
		{
			// Copies each dictionary value for this Index into the matching record path; with
			// Index 3 the name comes from key 310.55(3).1. Every key read here is indexed
			// directly, so each must exist.
			var p = DmapProperties;
 
			record.SetProperty("WrldName", p[string.Format("310.55({0}).1", Index)].Value);
			record.SetProperty("WrldInfo", p[string.Format("310.55({0}).2", Index)].Value);
			record.SetProperty("WrldPartList[1]", p[string.Format("310.55({0}).3.1", Index)].Value);
			record.SetProperty("WrldPartList[2]", p[string.Format("310.55({0}).3.2", Index)].Value);
			record.SetProperty("WrldPartList[3]", p[string.Format("310.55({0}).3.3", Index)].Value);
			record.SetProperty("WrldPartList[4]", p[string.Format("310.55({0}).3.4", Index)].Value);
			record.SetProperty("WrldPartList[5]", p[string.Format("310.55({0}).3.5", Index)].Value);
			record.SetProperty("WrldPartList[6]", p[string.Format("310.55({0}).3.6", Index)].Value);
			record.SetProperty("WrldPartList[7]", p[string.Format("310.55({0}).3.7", Index)].Value);
			record.SetProperty("WrldPartList[8]", p[string.Format("310.55({0}).3.8", Index)].Value);

			record.SetProperty("WrldIsolate", p[string.Format("310.55({0}).4", Index)].Value);

			record.SetProperty("WrldPort.SnInpPortClass", p[string.Format("310.55({0}).5.1", Index)].Value);
			record.SetProperty("WrldPort.SnInpPortId",    p[string.Format("310.55({0}).5.2", Index)].Value);
			record.SetProperty("WrldPort.SnInpPortNr",    p[string.Format("310.55({0}).5.3", Index)].Value);

			record.SetProperty("WrldPortParms.DIP_DEVTYPE", p[string.Format("310.55({0}).6.1", Index)].Value);

			// The converted string becomes a byte array whose first three elements fill the
			// DIP_RFID slots; fewer than three bytes throws IndexOutOfRangeException.
			var serNr = TxID.GetBytes(Convert.ToString(p[string.Format("310.55({0}).6.2", Index)].Value));
			record.SetProperty("WrldPortParms.DIP_RFID[0]", serNr[0]);
			record.SetProperty("WrldPortParms.DIP_RFID[1]", serNr[1]);
			record.SetProperty("WrldPortParms.DIP_RFID[2]", serNr[2]);

			var key = RfEncKey.GetBytes(Convert.ToString(p[string.Format("310.55({0}).6.3", Index)].Value));
			// The encryption key is copied only when exactly five bytes come back; any other
			// length leaves DIP_ENCKEY unset in the record.
			if (key.Length == 5)
			{
				record.SetProperty("WrldPortParms.DIP_ENCKEY[0]", key[0]);
				record.SetProperty("WrldPortParms.DIP_ENCKEY[1]", key[1]);
				record.SetProperty("WrldPortParms.DIP_ENCKEY[2]", key[2]);
				record.SetProperty("WrldPortParms.DIP_ENCKEY[3]", key[3]);
				record.SetProperty("WrldPortParms.DIP_ENCKEY[4]", key[4]);
			}

            record.SetProperty("WrldPortParms.DIP_SPRV.Short", p[string.Format("310.55({0}).6.4.1", Index)].Value);
            record.SetProperty("WrldPortParms.DIP_SPRV.Long", p[string.Format("310.55({0}).6.4.2", Index)].Value);

			// Convert.ToByte turns a null value into 0 and throws OverflowException above 255. A
			// value of 1 creates the DWS parameter message and 2 the smoke one; any other value, 0
			// included, writes no parameter sub-message.
			var type = Convert.ToByte(p[string.Format("310.55({0}).6.5.0", Index)].Value);
			switch (type)
			{
				case 1: // DWS
					record.SetMessage("WrldPortParms.DIP_PARAMS.DWS_PARAMS_ID", "SnDWSParams");
					record.SetProperty("WrldPortParms.DIP_PARAMS.DWS_PARAMS_ID.NormallyOpen", p[string.Format("310.55({0}).6.5.1.1", Index)].Value);
					break;

				case 2: // SMOKE
					record.SetMessage("WrldPortParms.DIP_PARAMS.SMOKE_PARAMS_ID", "SnSmokeParams");
					record.SetProperty("WrldPortParms.DIP_PARAMS.SMOKE_PARAMS_ID.tempHiLmt", p[string.Format("310.55({0}).6.5.2.1", Index)].Value);
					record.SetProperty("WrldPortParms.DIP_PARAMS.SMOKE_PARAMS_ID.tempLoLmt", p[string.Format("310.55({0}).6.5.2.2", Index)].Value);
					record.SetProperty("WrldPortParms.DIP_PARAMS.SMOKE_PARAMS_ID.tempAccuracy", p[string.Format("310.55({0}).6.5.2.3", Index)].Value);
					break;
			}

			// The device variant uses the same selector scheme: 1 keyfob, 2 touchpad, 3 panic
			// button, 4 repeater, and anything else writes no variant. Each key option value is a
			// colon-separated string decoded by SetKeyStruct, and blank values add nothing.
			type = Convert.ToByte(p[string.Format("310.55({0}).7.0", Index)].Value);
			switch (type)
			{
				case 1: // Keyfob
					record.SetMessage("WrldVariant.KEYFOB", "WrldVariantKeyfob");
					record.SetProperty("WrldVariant.KEYFOB.UserNr", p[string.Format("310.55({0}).7.1.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyUnlock", p[string.Format("310.55({0}).7.1.2.1.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyLock", p[string.Format("310.55({0}).7.1.2.2.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyLight", p[string.Format("310.55({0}).7.1.2.3.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyStar", p[string.Format("310.55({0}).7.1.2.4.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyLockUnlock", p[string.Format("310.55({0}).7.1.2.5.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyLightStar", p[string.Format("310.55({0}).7.1.2.6.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyExtLight", p[string.Format("310.55({0}).7.1.2.7.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyLockStar", p[string.Format("310.55({0}).7.1.2.8.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyUnlockLight", p[string.Format("310.55({0}).7.1.2.9.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyUnlockStar", p[string.Format("310.55({0}).7.1.2.10.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyLockLight", p[string.Format("310.55({0}).7.1.2.11.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyStarWarning", p[string.Format("310.55({0}).7.1.2.12.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyLightWarning", p[string.Format("310.55({0}).7.1.2.13.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyUnlockWarning", p[string.Format("310.55({0}).7.1.2.14.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.KEYFOB.KeyOptions.KeyLockWarning", p[string.Format("310.55({0}).7.1.2.15.1", Index)].Value);
					break;

				case 2: // Touchpad
					record.SetMessage("WrldVariant.TOUCHPAD", "WrldVariantTouchpad");
					record.SetProperty("WrldVariant.TOUCHPAD.PartNr", p[string.Format("310.55({0}).7.2.1", Index)].Value);
					break;

				case 3: // Panic Button
					record.SetMessage("WrldVariant.PANIC_BUTTON", "WrldVariantPanic");
					record.SetProperty("WrldVariant.PANIC_BUTTON.UserNr", p[string.Format("310.55({0}).7.3.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.PANIC_BUTTON.PanicOptions.KeyLeft", p[string.Format("310.55({0}).7.3.2.1.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.PANIC_BUTTON.PanicOptions.KeyRight", p[string.Format("310.55({0}).7.3.2.2.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.PANIC_BUTTON.PanicOptions.KeyPanic", p[string.Format("310.55({0}).7.3.2.3.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.PANIC_BUTTON.PanicOptions.KeyAuxiliary", p[string.Format("310.55({0}).7.3.2.4.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.PANIC_BUTTON.PanicOptions.KeyLight", p[string.Format("310.55({0}).7.3.2.5.1", Index)].Value);
					SetKeyStruct(record, "WrldVariant.PANIC_BUTTON.PanicOptions.KeyExtLight", p[string.Format("310.55({0}).7.3.2.6.1", Index)].Value);
					break;

				case 4: // Repeater
					record.SetMessage("WrldVariant.REPEATER", "WrldVariantRepeater");
					record.SetProperty("WrldVariant.REPEATER.PartNr", p[string.Format("310.55({0}).7.4.1", Index)].Value);
					break;
			}
		}

		/// <summary>
		/// Reads the Response message and writes each value back to this Index's keys, falling back
		/// to a default (empty string, false, 0, or an UNDEF/NONE enum value) when the record lacks
		/// the path. Keys are read through the indexer before Value is set, so each must already
		/// exist or KeyNotFoundException is thrown.
		/// </summary>
		public override void SaveToDmapProperties(Dictionary<string,IProcedureDeviceProperty> properties)
		{
			var p = Response;

			properties[string.Format("310.55({0}).1", Index)].Value = p.GetProperty("WrldName", "");
			properties[string.Format("310.55({0}).2", Index)].Value = p.GetProperty("WrldInfo", "");
			properties[string.Format("310.55({0}).3.1", Index)].Value = p.GetProperty("WrldPartList[1]", false);
			properties[string.Format("310.55({0}).3.2", Index)].Value = p.GetProperty("WrldPartList[2]", false);
			properties[string.Format("310.55({0}).3.3", Index)].Value = p.GetProperty("WrldPartList[3]", false);
			properties[string.Format("310.55({0}).3.4", Index)].Value = p.GetProperty("WrldPartList[4]", false);
			properties[string.Format("310.55({0}).3.5", Index)].Value = p.GetProperty("WrldPartList[5]", false);
			properties[string.Format("310.55({0}).3.6", Index)].Value = p.GetProperty("WrldPartList[6]", false);
			properties[string.Format("310.55({0}).3.7", Index)].Value = p.GetProperty("WrldPartList[7]", false);
			properties[string.Format("310.55({0}).3.8", Index)].Value = p.GetProperty("WrldPartList[8]", false);
			properties[string.Format("310.55({0}).4", Index)].Value = p.GetProperty("WrldIsolate", false);

			// These four keys go through EnsureDmapPropertyExists before being written, unlike the
			// others, which are indexed directly.
			EnsureDmapPropertyExists(string.Format("310.55({0}).5.1", Index));
			EnsureDmapPropertyExists(string.Format("310.55({0}).5.2", Index));
			EnsureDmapPropertyExists(string.Format("310.55({0}).5.3", Index));
			EnsureDmapPropertyExists(string.Format("310.55({0}).6.1", Index));

			// Port class falls back to PORT_CLASS.UNDEF and device type to DIP_DEVTYPE.NONE, each
			// cast to byte; the port id and number fall back to 0.
			properties[string.Format("310.55({0}).5.1", Index)].Value = p.GetProperty("WrldPort.SnInpPortClass", (byte)PORT_CLASS.UNDEF);
			properties[string.Format("310.55({0}).5.2", Index)].Value = p.GetProperty("WrldPort.SnInpPortId", 0);
			properties[string.Format("310.55({0}).5.3", Index)].Value = p.GetProperty("WrldPort.SnInpPortNr", 0);

			properties[string.Format("310.55({0}).6.1", Index)].Value = p.GetProperty("WrldPortParms.DIP_DEVTYPE", (byte)DIP_DEVTYPE.NONE);

			// The buffers are preallocated to three and five bytes, the same counts SaveToRecord
			// writes out, and are handed by ref to GetArray before conversion to strings.
			var serNr = new byte[3];
			p.GetArray("WrldPortParms.DIP_RFID", ref serNr);
			properties[string.Format("310.55({0}).6.2", Index)].Value = TxID.ToString(serNr);

			var key = new byte[5];
			p.GetArray("WrldPortParms.DIP_ENCKEY", ref key);
			properties[string.Format("310.55({0}).6.3", Index)].Value = RfEncKey.GetString(key);

            // The short supervision key is written only when already present, whereas the long one
            // below must exist.
            if (properties.ContainsKey(string.Format("310.55({0}).6.4.1", Index)))
            {
                properties[string.Format("310.55({0}).6.4.1", Index)].Value = p.GetProperty("WrldPortParms.DIP_SPRV.Short", 0);
            }
            properties[string.Format("310.55({0}).6.4.2", Index)].Value = p.GetProperty("WrldPortParms.DIP_SPRV.Long", 0);

			// The selector is derived from which parameter sub-message exists: DWS wins over smoke
			// if both are present, and 0 means neither. Both sets of parameter fields are written
			// whatever the selector, with defaults for the absent one, and SaveToRecord's switch
			// decides which set is used.
			byte type = 0;
			if (p.GetMessage("WrldPortParms.DIP_PARAMS.DWS_PARAMS_ID") != null)
			{
				type = 1;
			}
			else if (p.GetMessage("WrldPortParms.DIP_PARAMS.SMOKE_PARAMS_ID") != null)
			{
				type = 2;
			}
			properties[string.Format("310.55({0}).6.5.0", Index)].Value = type;
			properties[string.Format("310.55({0}).6.5.1.1", Index)].Value = p.GetProperty("WrldPortParms.DIP_PARAMS.DWS_PARAMS_ID.NormallyOpen", (byte)(0));
			properties[string.Format("310.55({0}).6.5.2.1", Index)].Value = p.GetProperty("WrldPortParms.DIP_PARAMS.SMOKE_PARAMS_ID.tempHiLmt", 0);
			properties[string.Format("310.55({0}).6.5.2.2", Index)].Value = p.GetProperty("WrldPortParms.DIP_PARAMS.SMOKE_PARAMS_ID.tempLoLmt", 0);
			properties[string.Format("310.55({0}).6.5.2.3", Index)].Value = p.GetProperty("WrldPortParms.DIP_PARAMS.SMOKE_PARAMS_ID.tempAccuracy", 0);

			// The variant is checked in the order keyfob, touchpad, panic button, repeater, and
			// the first one present wins; the numbers match the cases SaveToRecord switches on.
			type = 0;
			if (p.GetMessage("WrldVariant.KEYFOB") != null)
			{
				type = 1;
			}
			else if (p.GetMessage("WrldVariant.TOUCHPAD") != null)
			{
				type = 2;
			}
			else if (p.GetMessage("WrldVariant.PANIC_BUTTON") != null)
			{
				type = 3;
			}
			else if (p.GetMessage("WrldVariant.REPEATER") != null)
			{
				type = 4;
			}
			properties[string.Format("310.55({0}).7.0", Index)].Value = type;
			// Every variant's fields are written regardless of the selector; an absent key option
			// message becomes an empty string via GetKeyStruct.
			properties[string.Format("310.55({0}).7.1.1", Index)].Value = p.GetProperty("WrldVariant.KEYFOB.UserNr", 0);
			properties[string.Format("310.55({0}).7.1.2.1.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyUnlock"));
			properties[string.Format("310.55({0}).7.1.2.2.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyLock"));
			properties[string.Format("310.55({0}).7.1.2.3.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyLight"));
			properties[string.Format("310.55({0}).7.1.2.4.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyStar"));
			properties[string.Format("310.55({0}).7.1.2.5.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyLockUnlock"));
			properties[string.Format("310.55({0}).7.1.2.6.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyLightStar"));
			properties[string.Format("310.55({0}).7.1.2.7.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyExtLight"));
			properties[string.Format("310.55({0}).7.1.2.8.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyLockStar"));
			properties[string.Format("310.55({0}).7.1.2.9.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyUnlockLight"));
			properties[string.Format("310.55({0}).7.1.2.10.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyUnlockStar"));
			properties[string.Format("310.55({0}).7.1.2.11.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyLockLight"));
			properties[string.Format("310.55({0}).7.1.2.12.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyStarWarning"));
			properties[string.Format("310.55({0}).7.1.2.13.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyLightWarning"));
			properties[string.Format("310.55({0}).7.1.2.14.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyUnlockWarning"));
			properties[string.Format("310.55({0}).7.1.2.15.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.KEYFOB.KeyOptions.KeyLockWarning"));
			properties[string.Format("310.55({0}).7.2.1", Index)].Value = p.GetProperty("WrldVariant.TOUCHPAD.PartNr", 0);
			properties[string.Format("310.55({0}).7.3.1", Index)].Value = p.GetProperty("WrldVariant.PANIC_BUTTON.UserNr", 0);
			properties[string.Format("310.55({0}).7.3.2.1.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.PANIC_BUTTON.PanicOptions.KeyLeft"));
			properties[string.Format("310.55({0}).7.3.2.2.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.PANIC_BUTTON.PanicOptions.KeyRight"));
			properties[string.Format("310.55({0}).7.3.2.3.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.PANIC_BUTTON.PanicOptions.KeyPanic"));
			properties[string.Format("310.55({0}).7.3.2.4.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.PANIC_BUTTON.PanicOptions.KeyAuxiliary"));
			properties[string.Format("310.55({0}).7.3.2.5.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.PANIC_BUTTON.PanicOptions.KeyLight"));
			properties[string.Format("310.55({0}).7.3.2.6.1", Index)].Value = GetKeyStruct(p.GetMessage("WrldVariant.PANIC_BUTTON.PanicOptions.KeyExtLight"));
			properties[string.Format("310.55({0}).7.4.1", Index)].Value = p.GetProperty("WrldVariant.REPEATER.PartNr", 0);
			
			// Marks every entry in the dictionary as SUCCESS, including keys belonging to other
			// indexes. Only the Value objects change, so enumerating Keys during the loop does not
			// modify the dictionary itself.
			foreach (var prop in properties.Keys)
			{
				properties[prop].ActionResult = ACTIONRESULT.SUCCESS;
			}
		}

		/// <summary>
		/// Serializes one key option message as supported:action:a:b:c. A null message gives an
		/// empty string, and one with KeySupported "0" and no action gives null; SetKeyStruct
		/// writes nothing for either.
		/// </summary>
		private string GetKeyStruct(IMessage record)
		{
			string[] output = new string[5];

			if (record == null)
			{
				return string.Empty;
			}

			output[0] = record.GetProperty("KeySupported", "0");

			// The action number comes from the first action sub-message found. These numbers must
			// equal the KEYFOB_ACT values the switch below tests, or no detail fields are filled.
			var type = 0;
			if (record.GetMessage("KeyAction.ARM") != null)
			{
				type = 1;
			}
			else if (record.GetMessage("KeyAction.DISARM") != null)
			{
				type = 2;
			}
			else if (record.GetMessage("KeyAction.LIGHT") != null)
			{
				type = 4;
			}
			else if (record.GetMessage("KeyAction.ALARM") != null)
			{
				type = 5;
			}
			else if (record.GetMessage("KeyAction.START_REMOTE_CONN") != null)
			{
				type = 6;
			}
			else if (record.GetMessage("KeyAction.STOP_REMOTE_CONN") != null)
			{
				type = 7;
			}
			output[1] = type.ToString();

			if (output[0] == "0" && output[1] == "0")
			{
				return null;
			}

			// Slots the chosen action does not use stay null and format as empty text. For
			// example, supported 1 with DISARM and PartList bits 0 and 2 set gives ToBitmask 5 and
			// the string 1:2:5::.
			switch (type)
			{
				case (int)KEYFOB_ACT.ARM:
					output[2] = ToBitmask(record.GetBitArray("KeyAction.ARM.PartList", 9)).ToString();
					output[3] = ToBitmask(record.GetBitArray("KeyAction.ARM.ArmMode", 10)).ToString();
					break;

				case (int)KEYFOB_ACT.DISARM:
					output[2] = ToBitmask(record.GetBitArray("KeyAction.DISARM.PartList", 9)).ToString();
					break;

				case (int)KEYFOB_ACT.LIGHT:
					output[2] = ToBitmask(record.GetBitArray("KeyAction.LIGHT.PartList", 9)).ToString();
					// The 101-bit light list goes through ToHexString, since ToBitmask throws for
					// more than 32 bits; 101 bits give 13 bytes, which is 26 hex characters.
					output[3] = ToHexString(record.GetBitArray("KeyAction.LIGHT.LightList", 101));
					output[4] = record.GetProperty("KeyAction.LIGHT.LightActionMode", 0).ToString();
					break;

				case (int)KEYFOB_ACT.ALARM:
					output[2] = ToBitmask(record.GetBitArray("KeyAction.ALARM.PartList", 9)).ToString();
					output[3] = record.GetProperty("KeyAction.ALARM.AlarmType", 0).ToString();
					output[4] = record.GetProperty("KeyAction.ALARM.Silent", 0).ToString();
					break;

				case (int)KEYFOB_ACT.START_REMOTE_CONN:
					output[2] = record.GetProperty("KeyAction.START_REMOTE_CONN.id", 0).ToString();
					break;

				case (int)KEYFOB_ACT.STOP_REMOTE_CONN:
					output[2] = record.GetProperty("KeyAction.STOP_REMOTE_CONN.id", 0).ToString();
					break;
			}

			return String.Format("{0}:{1}:{2}:{3}:{4}", output);
		}

		/// <summary>
		/// Parses a string produced by GetKeyStruct into the message under path id. Null or empty
		/// input writes nothing, which matches the empty and null results GetKeyStruct gives for
		/// absent or unused keys.
		/// </summary>
		private void SetKeyStruct(IMessage record, string id, object value)
		{
			if (value == null || string.IsNullOrEmpty(Convert.ToString(value)))
			{
				return;
			}

			// RemoveEmptyEntries drops empty slots, so 1:2:5:: splits into three parts. Indices
			// stay aligned because GetKeyStruct leaves its empty slots only after the fields each
			// action uses.
			var temp = Convert.ToString(value).Split(new[] {":"}, StringSplitOptions.RemoveEmptyEntries);
			var act = Convert.ToInt32(temp[0]);

			record.SetProperty(id + ".KeySupported", act);
			// An action number with no matching case, 0 included, leaves only KeySupported set.
			var type = Convert.ToInt32(temp[1]);
			switch (type)
			{
				case (int)KEYFOB_ACT.ARM:
					record.SetMessage(id + ".KeyAction.ARM", "KFActionArm");
					record.SetBitArray(id + ".KeyAction.ARM.PartList", ToBoolArray(Convert.ToInt32(temp[2]), 9));
					record.SetBitArray(id + ".KeyAction.ARM.ArmMode", ToBoolArray(Convert.ToInt32(temp[3]), 10));
					break;

				case (int)KEYFOB_ACT.DISARM:
					record.SetMessage(id + ".KeyAction.DISARM", "KFActionDisarm");
					record.SetBitArray(id + ".KeyAction.DISARM.PartList", ToBoolArray(Convert.ToInt32(temp[2]), 9));
					break;

				case (int)KEYFOB_ACT.LIGHT:
					record.SetMessage(id + ".KeyAction.LIGHT", "KFActionLight");
					record.SetBitArray(id + ".KeyAction.LIGHT.PartList", ToBoolArray(Convert.ToInt32(temp[2]), 9));
					// The light list uses the hex overload, which undoes ToHexString.
					record.SetBitArray(id + ".KeyAction.LIGHT.LightList", ToBoolArray(temp[3], 101));
					record.SetProperty(id + ".KeyAction.LIGHT.LightActionMode", Convert.ToInt32(temp[4]));
					break;

				case (int)KEYFOB_ACT.ALARM:
					record.SetMessage(id + ".KeyAction.ALARM", "KFActionAlarm");
					record.SetBitArray(id + ".KeyAction.ALARM.PartList", ToBoolArray(Convert.ToInt32(temp[2]), 9));
					record.SetProperty(id + ".KeyAction.ALARM.AlarmType", Convert.ToInt32(temp[3]));
					record.SetProperty(id + ".KeyAction.ALARM.Silent", Convert.ToInt32(temp[4]));
					break;

				case (int)KEYFOB_ACT.START_REMOTE_CONN:
					record.SetMessage(id + ".KeyAction.START_REMOTE_CONN", "KFActionStartRemoteConn");
					record.SetProperty(id + ".KeyAction.START_REMOTE_CONN.id", Convert.ToInt32(temp[2]));
					break;

				case (int)KEYFOB_ACT.STOP_REMOTE_CONN:
					record.SetMessage(id + ".KeyAction.STOP_REMOTE_CONN", "KFActionStopRemoteConn");
					record.SetProperty(id + ".KeyAction.STOP_REMOTE_CONN.id", Convert.ToInt32(temp[2]));
					break;
			}
		}

		/// <summary>
		/// Unpacks the low size bits of value, least significant first: 5 with size 9 gives true,
		/// false, true and six false. Higher bits are ignored, so this undoes ToBitmask for the
		/// sizes of 9 and 10 used here.
		/// </summary>
		private static bool[] ToBoolArray(int value, int size)
		{
			var output = new bool[size];
			for (var i = 0; i < output.Length; i++)
			{
				output[i] = ((value >> i) & 0x01) == 0x01;
			}

			return output;
		}

		/// <summary>
		/// Each pair of hex characters forms one byte whose bits land at positions 8*(i/2) onward,
		/// written as 4*i because i steps by two. For "0501", 0x05 sets bits 0 and 2 and 0x01 sets
		/// bit 8. A trailing odd character is skipped, bits at or past size are dropped, and a
		/// non-hex pair throws FormatException.
		/// </summary>
		private static bool[] ToBoolArray(string hex, int size)
		{
			var output = new bool[size];
			for (var i = 0; i < hex.Length - 1; i += 2)
			{
				var value = Convert.ToByte(hex.Substring(i, 2), 16);
				for (var j = 0; j < 8 && (4 * i) + j < size; j++)
				{
					output[(4 * i) + j] = (((value >> j) & 0x01) == 0x01);
				}
			}

			return output;
		}

		/// <summary>
		/// Packs bit i into byte i/8 at bit i%8, the layout the hex overload of ToBoolArray reads
		/// back; BitConverter gives uppercase pairs, and the dashes are removed. With 101 bits the
		/// top three bits of the last byte stay zero.
		/// </summary>
		private static string ToHexString(bool[] bits)
		{
			var bytes = new byte[(bits.Length + 7) / 8];  // Account for rounding up
			for (int i = 0; i < bits.Length; i++)
			{
				if (bits[i])
					bytes[i / 8] |= (byte)(1 << (i % 8));
			}
			return BitConverter.ToString(bytes).Replace("-", "");
		}

		/// <summary>
		/// Sets bit i for each true entry; with exactly 32 bits, a set bit 31 makes the result
		/// negative. Inputs longer than 32 bits throw before any bit is read.
		/// </summary>
		private static int ToBitmask(bool[] bits)
		{
			if (bits.Length > 32)
			{
				throw new ArgumentOutOfRangeException("Cannot store more than 32 bits in an integer.");
			}

			int retVal = 0;
			for (int i = 0; i < bits.Length; i++)
			{
				if (bits[i])
					retVal |= (1 << i);
			}
			return retVal;
		}

        /// <summary>
        /// These numbers, 1, 2, 4, 5, 6 and 7, are the same ones GetKeyStruct assigns to ARM,
        /// DISARM, LIGHT, ALARM, START_REMOTE_CONN and STOP_REMOTE_CONN.
        /// </summary>
        private const int ArmingNode = 1;
        private const int DisarmingNode = 2;
        private const int LightNode = 4;
        private const int AlarmNode = 5;
		private const int DownloaderStartNode = 6;
		private const int DownloaderStopNode = 7;
	}
}
