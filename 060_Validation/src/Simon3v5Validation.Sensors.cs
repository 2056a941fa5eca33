/*
 * Checks that an object's value matches no other sensor's SensorID in the panel's sensor array,
 * optionally showing an error on a clash.
 */
using System;
using PanelDefinition;
using EDUIRes;
using EDUIWorkflowInterfaces;
using System.Windows.Forms;


namespace Validation
{
    // Container for the panel-specific validation code for this panel family.
    partial class Simon3v5Validation
    {
        // Sensor
        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            var count = 0;

            // If the sensor array is missing or isn't an array, count stays zero and the check
            // passes.
            var memberObj = panel["Simon3V5.Sensors()"];
            if (memberObj != null && memberObj.IsArray)
            {
                count = memberObj.ObjectCount;
            }

            for (var i = 0; i < count; i += 1)
            {
                string item = "Simon3V5.Sensors().SensorID";
                // The empty index marker gets the loop index, so i = 2 reads
                // Simon3V5.Sensors(2).SensorID.
                var sensor = panel[item.Replace("()", "(" + i.ToString() + ")")];
                
                // Comparing FullObjectID skips the object being checked, so it never clashes with
                // itself.
                if (obj.FullObjectID != sensor.FullObjectID && CommonValidation.StringValuesEqual(obj, sensor, true))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, sensor.Parent.Name));
                    }
                    return false;
                }
            }

            return true;
        }
    }
}
