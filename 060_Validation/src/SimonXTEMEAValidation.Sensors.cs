/*
 * Checks that a sensor's ID is not repeated by another entry in the SimonXTEMEA sensor list, and
 * shows a localized error and fails when a duplicate is found.
 */
namespace Validation
{
    internal partial class SimonXTEMEAValidation
    {
        //当前传感器已作为其它规则的传感器使用
        private static bool IsSensorValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            // Stays 0 when the sensor list is missing or is not an array, so the loop is skipped
            // and the sensor passes.
            int count = 0;
            PanelDefinition.IObjectInstance sensorList = panel["SimonXTEMEA.Sensors()"];
            if (sensorList != null && sensorList.IsArray)
            {

                count = sensorList.ObjectCount;
            }
            for (int index = 0; index < count; index++)
            {

                string name = "SimonXTEMEA.Sensors().SensorID";
                // For example, index 2 gives "SimonXTEMEA.Sensors(2).SensorID".
                PanelDefinition.IObjectInstance instance = panel[name.Replace("()", "(" + index.ToString() + ")")];
                // The FullObjectID test skips the sensor itself, and duplicates are rejected only
                // while panel value "51.38.295" is exactly "False".
                if ((obj.FullObjectID != instance.FullObjectID) && CommonValidation.StringValuesEqual(obj, instance, true ) && panel["51.38.295"].StringValue == "False")
                {

                    if (showErrors)
                    {

                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS_MULTIZONE"), obj.Parent.Name, instance.Parent.Name));
                    }
                    return false;
                }
            }
            return true;
        }

    }
}
