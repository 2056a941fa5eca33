/*
 * Turns an object's value into display text. The two named custom editors build their own option
 * summaries; every other object casts the value and uses its restriction.
 */
using System;
using PDOUI2.CustomEditors;
using PanelDefinition2;

namespace PDOUI2
{
public class CPDODisplay
{
  public static string DisplayValue(CObjectInstance obj, object value)
  {
    if(obj.CustomEditorID == "ConditionalFilters") {
      return FilterCtrl.GetOptionsString((CDeviceInstance)obj.Device, Convert.ToString(value), obj.TypeMaker);
    }
    if(obj.CustomEditorID == "KeyStructOptions") {
      return WirelessButtonEditor.PrepareInfo((CDeviceInstance)obj.Device, Convert.ToString(value), obj.TypeMaker);
    }
    return obj.Restriction.DisplayValue(CSimpleDataType.CastValue(value, obj));
  }
}
}
