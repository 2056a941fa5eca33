/*
 * Checks a sensor ID and a sensor group value for a Simon3x panel, returning false when a rule
 * fails. An ID must differ in value from every other sensor in the panel's array, and some ID
 * prefixes are refused below a set revision. Both methods read the shared static Revision.
 */
using EDUIRes;
using PanelDefinition;
using System;
using System.Windows.Forms;

namespace Validation
{
    internal partial class Simon3xValidation
    {
        /// <summary>
        /// Starts as 0.0, so both revision-gated checks apply until it is set higher.
        /// </summary>
        protected static Version Revision = new Version();

        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int sensorCount = 0;
            IObjectInstance sensorArray = panel["Simon3x.Sensors()"];

            if (sensorArray != null && sensorArray.IsArray)
            {
                sensorCount = sensorArray.ObjectCount;
            }

            for (int i = 0; i < sensorCount; i++)
            {
                string link = "Simon3x.Sensors().SensorID";

                // The array path gets the index put into its brackets, e.g. i = 2 gives
                // "Simon3x.Sensors(2).SensorID".
                IObjectInstance sensor = panel[link.Replace("()", "(" + i.ToString() + ")")];

                // Matching full IDs skips obj itself, so only a different sensor with an equal
                // value fails.
                if (obj.FullObjectID != sensor.FullObjectID &&
                    CommonValidation.StringValuesEqual(obj, sensor, true))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(
                            string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, sensor.Parent.Name));
                    }
                    return false;
                }
            }

            if (Revision.CompareTo(new Version(3, 6)) < 0)
            {
                // Below revision 3.6 these prefixes fail, e.g. "H1" at revision 3.5.
                if (obj.Value.ToString().StartsWith("H") || obj.Value.ToString().StartsWith("K"))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(
                            string.Format(EDUIRes.ResourceStrings.LoadString("INVALID_SENSOR_ID_FOR_VER"), obj.Value.ToString(), obj.Parent.Name));
                    }
                    return false;
                }
            }

            return true;
        }

        private static bool IsSensorGroupValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            if (Revision.CompareTo(new Version(3, 3)) < 0)
            {
                // Below revision 3.3, values of 35 or more fail, with no message shown.
                if (Convert.ToByte(obj.Value) >= 35)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
