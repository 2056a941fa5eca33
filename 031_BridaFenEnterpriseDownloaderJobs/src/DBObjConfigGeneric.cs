using Ace;
using BridaFen.Enterprise.Downloader.DeviceData;
using System.Collections.Generic;
using System.Linq;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
  /// <summary>
  /// Generic class to serve processing of configuration objects. Designed to implement slightly modified reorganization of base class. 
  /// Additional methods let map relationship between the xml objects collected from system panel and JobParser data structures used as a similar equivalent in the core
  /// communication interface.
  /// 
  /// Data transformation to and from DEstr defintions is done based on the metadata describing the object (index, record, class)
  /// </summary>
  class DBObjConfigGeneric : DBObjConfigBase
  {
    /// <summary>
    /// Index, record name and class name are metadata the base uses to match this object to its
    /// protocol record and device-map entries.
    /// </summary>
    public DBObjConfigGeneric(int index, string recordName, string className) : base(index, recordName, className)
    {
    }

    /// <summary>
    /// Flag to suggest entry is signed for delete or exists as an empty placeholder entry.
    /// </summary>
    public virtual bool IsDelete { get; protected set; }

    public virtual IDeviceDataMap CurrentDeviceDataMap { get; set; }



    /// <summary>
    /// Stores the panel's reply as-is, including null, for a later SaveToDmapProperties. The trace
    /// is skipped for null so that it doesn't fail.
    /// </summary>
    public override void ParseRecord(IMessage record)
    {
      if (record != null)
      {
        record.TraceProperties();
      }

      this.Response = record;
    }

    /// <summary>
    /// Copies every device-map property into the record by its procedure property name and index.
    /// </summary>
    public override void SaveToRecord(IMessage record)
    {
      record.TraceProperties();
      foreach (IProcedureDeviceProperty dmapProperty in this.DmapProperties.Values)
      {
        record.SetPropertyRecursive(dmapProperty.DeviceMapProperty.ProcPropertyName, dmapProperty.DeviceMapProperty.ProcPropertyIndex, dmapProperty.Value);
      }
    }

    public override void ParseDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
    {
      this.DmapProperties = properties;
    }

    public override void SaveToDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
    {
      IMessage response = this.Response;
      foreach (IProcedureDeviceProperty dmapProperty in properties.Values)
      {
        // Properties already marked SUCCESS are left untouched, so a value set earlier in this
        // pass is not overwritten by the response.
        if (dmapProperty.ActionResult != ACTIONRESULT.SUCCESS)
        {
          object propertyRecursive = response?.GetPropertyRecursive(dmapProperty.DeviceMapProperty.ProcPropertyName, dmapProperty.DeviceMapProperty.ProcPropertyIndex);
          // A property missing from the response is set to null rather than cast, so the stale
          // value is not kept.
          if (propertyRecursive != null)
          {
            IDeviceDataProperty deviceDataProperty = dmapProperty;
            deviceDataProperty.Value = CDataFormats.CastValue(propertyRecursive, deviceDataProperty.DeviceMapProperty.Attributes, deviceDataProperty.DeviceMapProperty.DataType, deviceDataProperty.DeviceMapProperty.ExternalDataType);
          }
          else
          {
              dmapProperty.Value = propertyRecursive;
          }

          dmapProperty.ActionResult = this.ActionResult;
        }
      }
    }

    /// <summary>
    /// Adds a missing property built from the map definition's external properties.
    /// CurrentDeviceDataMap must be set, and the id must exist in that definition.
    /// </summary>
    protected void EnsureDmapPropertyExists(string propStringId)
    {
      if (!this.DmapProperties.ContainsKey(propStringId))
      {
        this.DmapProperties.Add(propStringId, new CProcedureDeviceProperty(this.CurrentDeviceDataMap.DeviceMapDefinition.ExternalProperties[propStringId]));
      }
    }

    /// <summary>
    /// Does nothing silently when the property is absent from this object's set.
    /// </summary>
    protected void SafeSetProperty(string propStringID, object val)
    {
      if (this.DmapProperties.ContainsKey(propStringID))
      {
        this.DmapProperties[propStringID].Value = val;
        this.DmapProperties[propStringID].ActionResult = this.ActionResult;
      }
    }

    protected void SafeSetRecordProperty(IMessage record, string recordProperty, string propStringID)
    {
      if (this.DmapProperties.ContainsKey(propStringID))
      {
        record.SetProperty(recordProperty, this.DmapProperties[propStringID].Value);
      }
    }
  }
}
