using Ace;
using BridaFen.Enterprise.Downloader.DeviceData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
  /// <summary>
  /// Class to serve processing of the Individual Filter Object configuration.
  /// </summary>
  class DBObjConfigFilter : DBObjConfigGeneric
  {
    public DBObjConfigFilter(int index) : base(index, "DBObjConfigCFlt", "CFLT")
    {
    }

    public override void ParseDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
    {
      // An empty or whitespace name marks the entry for delete or as a placeholder. Property 1
      // must exist in the map or the indexer throws.
      this.IsDelete = string.IsNullOrWhiteSpace(Convert.ToString(((IDeviceDataProperty)properties[string.Format("310.40({0}).1", this.Index)]).Value));
      base.ParseDmapProperties(properties);
    }

    /// <summary>
    /// Writes name, negation and the four conditions instead of the generic per-property mapping,
    /// because property 3 packs several record fields into one string.
    /// </summary>
    public override void SaveToRecord(IMessage record)
    {
      Dictionary<string, IProcedureDeviceProperty> dMapProperties = this.DmapProperties;
      record.SetProperty("CFltName", ((IDeviceDataProperty)dMapProperties[string.Format("310.40({0}).1", this.Index)]).Value);
      record.SetProperty("CFltNeg", ((IDeviceDataProperty)dMapProperties[string.Format("310.40({0}).2", this.Index)]).Value);

      // Property 3 holds up to four condition groups of five colon-separated integers each: object
      // type, object number, flag, flag negation, operator. Empty entries are dropped, so a
      // trailing colon is harmless, and any non-numeric part makes int.Parse throw.
      int[] numArray = ((IDeviceDataProperty)dMapProperties[string.Format("310.40({0}).3", this.Index)]).Value.ToString().Split(new string[1]
      {
        ":"
      }, StringSplitOptions.RemoveEmptyEntries).Select(n => int.Parse(n)).ToArray();
      for (int iIndex = 0; iIndex < 4; ++iIndex)
      {
        // Default group is "no object" with operator 3, which matches the "0:0:0:0:3" placeholder
        // GetFlagIds writes for unused slots.
        int[] data = new int[5] { 0, 0, 0, 0, 3 };
        int sourceIndex = iIndex * 5;
        // A group is copied only if all five values are present. A short or truncated string
        // leaves that slot and every later one at the default; for example, 12 numbers fill slots
        // 0 and 1 and leave slots 2 and 3 empty.
        if (sourceIndex + data.Length <= numArray.Length)
        {
          Array.Copy((Array)numArray, sourceIndex, (Array)data, 0, 5);
        }

        this.SetKeyStruct(record, iIndex, data);
        // Only three operators sit between four conditions, so the fifth value of the last group
        // is never written to the record.
        if (iIndex < 3)
        {
          record.SetProperty("CFltOperators(" + iIndex + ")", (object)Convert.ToInt32(data[4]));
        }
      }
      record.TraceProperties();
    }

    /// <summary>
    /// Writes one condition into slot iIndex as a typed sub-message chosen by object type. The type
    /// codes here must stay in step with those in GetFlagID so a value read back round-trips. An
    /// unknown type, including 0, writes nothing, and the slot stays empty in the record.
    /// </summary>
    private void SetKeyStruct(IMessage record, int iIndex, int[] data)
    {
      string prefix = string.Format("CFltObjFlagId({0}).", (object)iIndex);
      switch (data[0])
      {
        case 1:
          record.SetMessage(prefix + "SN", "CFltSnId");
          record.SetProperty(prefix + "SN.CFltSnNr", (data[1]));
          record.SetProperty(prefix + "SN.CFltSnFlag", (data[2]));
          record.SetProperty(prefix + "SN.CFltFlagNeg", (data[3]));
          break;
        case 2:
          record.SetMessage(prefix + "PART", "CFltPartId");
          record.SetProperty(prefix + "PART.CFltPartNr", (data[1]));
          record.SetProperty(prefix + "PART.CFltPartFlag", (data[2]));
          record.SetProperty(prefix + "PART.CFltFlagNeg", (data[3]));
          break;
        case 3:
          record.SetMessage(prefix + "WRLD", "CFltWrldId");
          record.SetProperty(prefix + "WRLD.CFltWrldNr", (data[1]));
          record.SetProperty(prefix + "WRLD.CFltWrldFlag", (data[2]));
          record.SetProperty(prefix + "WRLD.CFltFlagNeg", (data[3]));
          break;
        case 6:
          record.SetMessage(prefix + "USER", "CFltUserId");
          record.SetProperty(prefix + "USER.CFltUserNr", (data[1]));
          record.SetProperty(prefix + "USER.CFltUserFlag", (data[2]));
          record.SetProperty(prefix + "USER.CFltFlagNeg", (data[3]));
          break;
        case 7:
          record.SetMessage(prefix + "OUT", "CFltOutId");
          record.SetProperty(prefix + "OUT.CFltOutNr", (data[1]));
          record.SetProperty(prefix + "OUT.CFltOutFlag", (data[2]));
          record.SetProperty(prefix + "OUT.CFltFlagNeg", (data[3]));
          break;
        case 8:
          record.SetMessage(prefix + "CFLT", "CFltCFltId");
          record.SetProperty(prefix + "CFLT.CFltCFltNr", (data[1]));
          record.SetProperty(prefix + "CFLT.CFltCFltFlag", (data[2]));
          record.SetProperty(prefix + "CFLT.CFltFlagNeg", (data[3]));
          break;
        case 9:
          record.SetMessage(prefix + "UG", "CFltUGId");
          record.SetProperty(prefix + "UG.CFltUGNr", (data[1]));
          record.SetProperty(prefix + "UG.CFltUGFlag", (data[2]));
          record.SetProperty(prefix + "UG.CFltFlagNeg", (data[3]));
          break;
        case 15:
          record.SetMessage(prefix + "CS", "CFltCSId");
          record.SetProperty(prefix + "CS.CFltCsNr", (data[1]));
          record.SetProperty(prefix + "CS.CFltCsFlag", (data[2]));
          record.SetProperty(prefix + "CS.CFltFlagNeg", (data[3]));
          break;
        case 17:
          record.SetMessage(prefix + "DL", "CFltDLId");
          record.SetProperty(prefix + "DL.CFltDLNr", (data[1]));
          record.SetProperty(prefix + "DL.CFltDLFlag", (data[2]));
          record.SetProperty(prefix + "DL.CFltFlagNeg", (data[3]));
          break;
        case 21:
          record.SetMessage(prefix + "CONN", "CFltConnId");
          record.SetProperty(prefix + "CONN.CFltConnNr", (data[1]));
          record.SetProperty(prefix + "CONN.CFltConnFlag", (data[2]));
          record.SetProperty(prefix + "CONN.CFltFlagNeg", (data[3]));
          break;
        case 34:
          record.SetMessage(prefix + "SECDEV", "CFltSecDevId");
          record.SetProperty(prefix + "SECDEV.CFltSecDevNr", (data[1]));
          record.SetProperty(prefix + "SECDEV.CFltSecDevFlag", (data[2]));
          record.SetProperty(prefix + "SECDEV.CFltFlagNeg", (data[3]));
          break;
      }
    }

    /// <summary>
    /// Only the three filter properties are written, and each is stamped with this object's action
    /// result.
    /// </summary>
    public override void SaveToDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
    {
      IMessage @record = this.Response;
      @record.TraceProperties();
      ((IDeviceDataProperty)properties[string.Format("310.40({0}).1", this.Index)]).Value = (@record.GetProperty("CFltName", ""));
      ((IDeviceDataProperty)properties[string.Format("310.40({0}).2", this.Index)]).Value = (@record.GetProperty("CFltNeg", false));
      ((IDeviceDataProperty)properties[string.Format("310.40({0}).3", this.Index)]).Value = (this.GetFlagIds(@record));
      ((IDeviceDataProperty)properties[string.Format("310.40({0}).1", this.Index)]).ActionResult = this.ActionResult;
      ((IDeviceDataProperty)properties[string.Format("310.40({0}).2", this.Index)]).ActionResult = this.ActionResult;
      ((IDeviceDataProperty)properties[string.Format("310.40({0}).3", this.Index)]).ActionResult = this.ActionResult;
    }

    /// <summary>
    /// Rebuilds the packed condition string for property 3. When all four slots are unused it
    /// returns an empty string rather than placeholders, so an empty filter reads back as empty.
    /// Otherwise every group ends in a colon, e.g. "1:5:2:0:3:0:0:0:0:3:...".
    /// </summary>
    private string GetFlagIds(IMessage record)
    {
      string[] strArray = new string[4];
      strArray[0] = this.GetFlagID((IMessage)record.GetMessage("CFltObjFlagId(0)"), (string)record.GetProperty("CFltOperators(0)", "3"));
      strArray[1] = this.GetFlagID((IMessage)record.GetMessage("CFltObjFlagId(1)"), (string)record.GetProperty("CFltOperators(1)", "3"));
      strArray[2] = this.GetFlagID((IMessage)record.GetMessage("CFltObjFlagId(2)"), (string)record.GetProperty("CFltOperators(2)", "3"));
      // The last slot has no following operator in the record, so its operator is fixed at 3, the
      // same default SaveToRecord starts from.
      strArray[3] = this.GetFlagID((IMessage)record.GetMessage("CFltObjFlagId(3)"), "3");
      if (strArray[0] == "0:0:0:0:3" && strArray[1] == "0:0:0:0:3" && (strArray[2] == "0:0:0:0:3" && strArray[3] == "0:0:0:0:3"))
      {
        return "";
      }
      return string.Format("{0}:{1}:{2}:{3}:", (object[])strArray);
    }

    /// <summary>
    /// Formats one slot as "type:nr:flag:neg:op". The first sub-message present wins, in the order
    /// listed, so a slot should carry only one of them.
    /// </summary>
    private string GetFlagID(IMessage record, string strOperator)
    {
      string[] strArray = new string[5];
      if (record.GetMessage("SN") != null)
      {
        strArray[0] = "1";
      }
      else if (record.GetMessage("PART") != null)
      {
        strArray[0] = "2";
      }
      else if (record.GetMessage("WRLD") != null)
      {
        strArray[0] = "3";
      }
      else if (record.GetMessage("USER") != null)
      {
        strArray[0] = "6";
      }
      else if (record.GetMessage("OUT") != null)
      {
        strArray[0] = "7";
      }
      else if (record.GetMessage("CFLT") != null)
      {
        strArray[0] = "8";
      }
      else if (record.GetMessage("UG") != null)
      {
        strArray[0] = "9";
      }
      else if (record.GetMessage("CS") != null)
      {
        strArray[0] = "15";
      }
      else if (record.GetMessage("DL") != null)
      {
        strArray[0] = "17";
      }
      else if (record.GetMessage("CONN") != null)
      {
        strArray[0] = "21";
      }
      else
      {
        // No known sub-message means an unused slot. It returns zeros plus the operator, which can
        // still differ from 3 for the first three slots.
        if (record.GetMessage("SECDEV") == null)
        {
          strArray[0] = "0";
          strArray[1] = "0";
          strArray[2] = "0";
          strArray[3] = "0";
          strArray[4] = strOperator;
          return string.Format("{0}:{1}:{2}:{3}:{4}", (object[])strArray);
        }

        strArray[0] = "34";
      }

      switch (strArray[0])
      {
        case "1":
          strArray[1] = (string)record.GetProperty("SN.CFltSnNr", "0");
          strArray[2] = (string)record.GetProperty("SN.CFltSnFlag", "0");
          strArray[3] = (string)record.GetProperty("SN.CFltFlagNeg", "0");
          break;
        case "2":
          strArray[1] = (string)record.GetProperty("PART.CFltPartNr", "0");
          strArray[2] = (string)record.GetProperty("PART.CFltPartFlag", "0");
          strArray[3] = (string)record.GetProperty("PART.CFltFlagNeg", "0");
          break;
        case "3":
          strArray[1] = (string)record.GetProperty("WRLD.CFltWrldNr", "0");
          strArray[2] = (string)record.GetProperty("WRLD.CFltWrldFlag", "0");
          strArray[3] = (string)record.GetProperty("WRLD.CFltFlagNeg", "0");
          break;
        case "6":
          strArray[1] = (string)record.GetProperty("USER.CFltUserNr", "0");
          strArray[2] = (string)record.GetProperty("USER.CFltUserFlag", "0");
          strArray[3] = (string)record.GetProperty("USER.CFltFlagNeg", "0");
          break;
        case "7":
          strArray[1] = (string)record.GetProperty("OUT.CFltOutNr", "0");
          strArray[2] = (string)record.GetProperty("OUT.CFltOutFlag", "0");
          strArray[3] = (string)record.GetProperty("OUT.CFltFlagNeg", "0");
          break;
        case "8":
          strArray[1] = (string)record.GetProperty("CFLT.CFltCFltNr", "0");
          strArray[2] = (string)record.GetProperty("CFLT.CFltCFltFlag", "0");
          strArray[3] = (string)record.GetProperty("CFLT.CFltFlagNeg", "0");
          break;
        case "9":
          strArray[1] = (string)record.GetProperty("UG.CFltUGNr", "0");
          strArray[2] = (string)record.GetProperty("UG.CFltUGFlag", "0");
          strArray[3] = (string)record.GetProperty("UG.CFltFlagNeg", "0");
          break;
        case "15":
          strArray[1] = (string)record.GetProperty("CS.CFltCsNr", "0");
          strArray[2] = (string)record.GetProperty("CS.CFltCsFlag", "0");
          strArray[3] = (string)record.GetProperty("CS.CFltFlagNeg", "0");
          break;
        case "17":
          strArray[1] = (string)record.GetProperty("DL.CFltDLNr", "0");
          strArray[2] = (string)record.GetProperty("DL.CFltDLFlag", "0");
          strArray[3] = (string)record.GetProperty("DL.CFltFlagNeg", "0");
          break;
        case "21":
          strArray[1] = (string)record.GetProperty("CONN.CFltConnNr", "0");
          strArray[2] = (string)record.GetProperty("CONN.CFltConnFlag", "0");
          strArray[3] = (string)record.GetProperty("CONN.CFltFlagNeg", "0");
          break;
        case "34":
          strArray[1] = (string)record.GetProperty("SECDEV.CFltSecDevNr", "0");
          strArray[2] = (string)record.GetProperty("SECDEV.CFltSecDevFlag", "0");
          strArray[3] = (string)record.GetProperty("SECDEV.CFltFlagNeg", "0");
          break;
        // Not reachable, because strArray[0] is always one of the codes above by this point.
        default:
          strArray[1] = "0";
          strArray[2] = "0";
          strArray[3] = "0";
          break;
      }

      strArray[4] = strOperator;
      return string.Format("{0}:{1}:{2}:{3}:{4}", (object[])strArray);
    }
  }
}
