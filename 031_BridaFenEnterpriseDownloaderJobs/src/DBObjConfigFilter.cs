/*
 * Converts one filter entry back and forth between three device properties keyed "310.40(index).1"
 * to ".3" and a nested message record. ParseDmapProperties marks the entry for delete when its
 * name is blank and keeps the dictionary through the base class. SaveToRecord then splits the ".3"
 * colon string into four slots of five integers and writes each slot as a typed sub-message plus
 * an operator. SaveToDmapProperties goes the other way: it reads the Response record, rebuilds
 * that string through GetFlagIds and GetFlagID, and stamps each written property with the current
 * ActionResult. ParseDmapProperties must run before SaveToRecord, and Response must be non-null
 * before SaveToDmapProperties.
 */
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
    /// <summary>
    /// The index picks which "310.40(n)" group this entry reads and writes.
    /// </summary>
    public DBObjConfigFilter(int index) : base(index, "DBObjConfigCFlt", "CFLT")
    {
    }

    public override void ParseDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
    {
      // The key is read by direct lookup, so a missing ".1" entry throws KeyNotFoundException. A
      // null, empty or whitespace name counts as delete.
      this.IsDelete = string.IsNullOrWhiteSpace(Convert.ToString(properties[string.Format("310.40({0}).1", this.Index)].Value));
      // The base call stores the dictionary in DmapProperties, which SaveToRecord later reads.
      base.ParseDmapProperties(properties);
    }

    public override void SaveToRecord(IMessage record)
    {
      Dictionary<string, IProcedureDeviceProperty> dMapProperties = this.DmapProperties;
      // Name and negation are copied as they are, with no conversion.
      record.SetProperty("CFltName", dMapProperties[string.Format("310.40({0}).1", this.Index)].Value);
      record.SetProperty("CFltNeg", dMapProperties[string.Format("310.40({0}).2", this.Index)].Value);

      // Splitting drops empty parts, so the trailing colon that GetFlagIds writes adds no entry.
      // Any part that is not an integer makes int.Parse throw, and an empty string gives an empty
      // array.
      int[] conditionValues = dMapProperties[string.Format("310.40({0}).3", this.Index)].Value.ToString().Split(new string[1]
      {
        ":"
      }, StringSplitOptions.RemoveEmptyEntries).Select(n => int.Parse(n)).ToArray();
      // Each slot is five integers: type code, number, flag, negation flag and operator.
      for (int iIndex = 0; iIndex < 4; ++iIndex)
      {
        // Type 0 matches no case in SetKeyStruct, so a slot left at these defaults writes no
        // sub-message but keeps operator 3.
        int[] data = new int[5] { 0, 0, 0, 0, 3 };
        int sourceIndex = iIndex * 5;
        // A slot is copied only when all five of its values exist. With 12 values, slots 0 (values
        // 0 to 4) and 1 (values 5 to 9) are copied, while slot 2 would need values 10 to 14 and
        // keeps its defaults.
        if (sourceIndex + data.Length <= conditionValues.Length)
        {
          Array.Copy(conditionValues, sourceIndex, data, 0, 5);
        }

        this.SetKeyStruct(record, iIndex, data);
        // Only slots 0 to 2 get an operator property; GetFlagIds in turn passes a fixed "3" for
        // slot 3.
        if (iIndex < 3)
        {
          record.SetProperty("CFltOperators(" + iIndex + ")", (object)Convert.ToInt32(data[4]));
        }
      }
      record.TraceProperties();
    }

    /// <summary>
    /// Maps the type code in data[0] to a sub-message under "CFltObjFlagId(i).", using the same
    /// codes that GetFlagID writes back. A code with no case, such as the default 0, leaves that
    /// slot empty.
    /// </summary>
    private void SetKeyStruct(IMessage record, int iIndex, int[] data)
    {
      string prefix = string.Format("CFltObjFlagId({0}).", iIndex);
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
    /// The source is Response, not the properties passed in, and TraceProperties is called on it
    /// without a null check. All three keys are indexed directly, so they must already exist in the
    /// dictionary.
    /// </summary>
    public override void SaveToDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
    {
      IMessage record = this.Response;
      record.TraceProperties();
      // A missing name becomes an empty string and a missing negation becomes false.
      properties[string.Format("310.40({0}).1", this.Index)].Value = (record.GetProperty("CFltName", ""));
      properties[string.Format("310.40({0}).2", this.Index)].Value = (record.GetProperty("CFltNeg", false));
      properties[string.Format("310.40({0}).3", this.Index)].Value = (this.GetFlagIds(record));
      properties[string.Format("310.40({0}).1", this.Index)].ActionResult = this.ActionResult;
      properties[string.Format("310.40({0}).2", this.Index)].ActionResult = this.ActionResult;
      properties[string.Format("310.40({0}).3", this.Index)].ActionResult = this.ActionResult;
    }

    /// <summary>
    /// Collects one five-part string per slot; slots 0 to 2 take their operator from the record,
    /// with "3" as the default when it is missing.
    /// </summary>
    private string GetFlagIds(IMessage record)
    {
      string[] slotFlagIds = new string[4];
      slotFlagIds[0] = this.GetFlagID(record.GetMessage("CFltObjFlagId(0)"), record.GetProperty("CFltOperators(0)", "3"));
      slotFlagIds[1] = this.GetFlagID(record.GetMessage("CFltObjFlagId(1)"), record.GetProperty("CFltOperators(1)", "3"));
      slotFlagIds[2] = this.GetFlagID(record.GetMessage("CFltObjFlagId(2)"), record.GetProperty("CFltOperators(2)", "3"));
      slotFlagIds[3] = this.GetFlagID(record.GetMessage("CFltObjFlagId(3)"), "3");
      // When every slot is at its defaults, the result is an empty string. SaveToRecord then
      // parses no values, so each slot falls back to the same defaults and the round trip stays
      // consistent.
      if (slotFlagIds[0] == "0:0:0:0:3" && slotFlagIds[1] == "0:0:0:0:3" && (slotFlagIds[2] == "0:0:0:0:3" && slotFlagIds[3] == "0:0:0:0:3"))
      {
        return "";
      }
      // The four slots are joined with a trailing colon. For example, slot 0 "1:5:2:0:1" with
      // three default slots gives "1:5:2:0:1:0:0:0:0:3:0:0:0:0:3:0:0:0:0:3:".
      return string.Format("{0}:{1}:{2}:{3}:", (object[])slotFlagIds);
    }

    /// <summary>
    /// The sub-messages are checked in a fixed order from SN to SECDEV, and only the first one
    /// present is used, so any later one in the same slot is ignored.
    /// </summary>
    private string GetFlagID(IMessage record, string strOperator)
    {
      string[] fields = new string[5];
      if (record.GetMessage("SN") != null)
      {
        fields[0] = "1";
      }
      else if (record.GetMessage("PART") != null)
      {
        fields[0] = "2";
      }
      else if (record.GetMessage("WRLD") != null)
      {
        fields[0] = "3";
      }
      else if (record.GetMessage("USER") != null)
      {
        fields[0] = "6";
      }
      else if (record.GetMessage("OUT") != null)
      {
        fields[0] = "7";
      }
      else if (record.GetMessage("CFLT") != null)
      {
        fields[0] = "8";
      }
      else if (record.GetMessage("UG") != null)
      {
        fields[0] = "9";
      }
      else if (record.GetMessage("CS") != null)
      {
        fields[0] = "15";
      }
      else if (record.GetMessage("DL") != null)
      {
        fields[0] = "17";
      }
      else if (record.GetMessage("CONN") != null)
      {
        fields[0] = "21";
      }
      else
      {
        // With no known sub-message the slot becomes "0:0:0:0:" plus the operator, the same shape
        // that SaveToRecord uses for an empty slot.
        if (record.GetMessage("SECDEV") == null)
        {
          fields[0] = "0";
          fields[1] = "0";
          fields[2] = "0";
          fields[3] = "0";
          fields[4] = strOperator;
          return string.Format("{0}:{1}:{2}:{3}:{4}", (object[])fields);
        }

        fields[0] = "34";
      }

      // The second switch reads number, flag and negation for the chosen type, using "0" for any
      // property that is missing.
      switch (fields[0])
      {
        case "1":
          fields[1] = record.GetProperty("SN.CFltSnNr", "0");
          fields[2] = record.GetProperty("SN.CFltSnFlag", "0");
          fields[3] = record.GetProperty("SN.CFltFlagNeg", "0");
          break;
        case "2":
          fields[1] = record.GetProperty("PART.CFltPartNr", "0");
          fields[2] = record.GetProperty("PART.CFltPartFlag", "0");
          fields[3] = record.GetProperty("PART.CFltFlagNeg", "0");
          break;
        case "3":
          fields[1] = record.GetProperty("WRLD.CFltWrldNr", "0");
          fields[2] = record.GetProperty("WRLD.CFltWrldFlag", "0");
          fields[3] = record.GetProperty("WRLD.CFltFlagNeg", "0");
          break;
        case "6":
          fields[1] = record.GetProperty("USER.CFltUserNr", "0");
          fields[2] = record.GetProperty("USER.CFltUserFlag", "0");
          fields[3] = record.GetProperty("USER.CFltFlagNeg", "0");
          break;
        case "7":
          fields[1] = record.GetProperty("OUT.CFltOutNr", "0");
          fields[2] = record.GetProperty("OUT.CFltOutFlag", "0");
          fields[3] = record.GetProperty("OUT.CFltFlagNeg", "0");
          break;
        case "8":
          fields[1] = record.GetProperty("CFLT.CFltCFltNr", "0");
          fields[2] = record.GetProperty("CFLT.CFltCFltFlag", "0");
          fields[3] = record.GetProperty("CFLT.CFltFlagNeg", "0");
          break;
        case "9":
          fields[1] = record.GetProperty("UG.CFltUGNr", "0");
          fields[2] = record.GetProperty("UG.CFltUGFlag", "0");
          fields[3] = record.GetProperty("UG.CFltFlagNeg", "0");
          break;
        case "15":
          fields[1] = record.GetProperty("CS.CFltCsNr", "0");
          fields[2] = record.GetProperty("CS.CFltCsFlag", "0");
          fields[3] = record.GetProperty("CS.CFltFlagNeg", "0");
          break;
        case "17":
          fields[1] = record.GetProperty("DL.CFltDLNr", "0");
          fields[2] = record.GetProperty("DL.CFltDLFlag", "0");
          fields[3] = record.GetProperty("DL.CFltFlagNeg", "0");
          break;
        case "21":
          fields[1] = record.GetProperty("CONN.CFltConnNr", "0");
          fields[2] = record.GetProperty("CONN.CFltConnFlag", "0");
          fields[3] = record.GetProperty("CONN.CFltFlagNeg", "0");
          break;
        case "34":
          fields[1] = record.GetProperty("SECDEV.CFltSecDevNr", "0");
          fields[2] = record.GetProperty("SECDEV.CFltSecDevFlag", "0");
          fields[3] = record.GetProperty("SECDEV.CFltFlagNeg", "0");
          break;
        // Not reachable, because fields[0] is always one of the codes above by this point.
        default:
          fields[1] = "0";
          fields[2] = "0";
          fields[3] = "0";
          break;
      }

      // The operator goes last in each slot, matching data[4] in SaveToRecord.
      fields[4] = strOperator;
      return string.Format("{0}:{1}:{2}:{3}:{4}", (object[])fields);
    }
  }
}
