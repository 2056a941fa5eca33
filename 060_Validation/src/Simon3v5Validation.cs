/*
 * Validates one edited setting of a panel by choosing a check from the setting's full object name.
 * Code fields and dealer or installer codes return their checker's verdict. Access code length and
 * the timing or limit settings run a handler and then report success. Sensor ID fields are matched
 * by their name pattern after the switch.
 */
using System;
using System.Windows.Forms;

using PanelDefinition;

namespace Validation
{
    partial class Simon3v5Validation
    {
        Simon3v5Validation()
        {
        }

        public static string PanelTypeID
        {
            get { return "91"; }
        }

        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool
           showErrors)
        {
           
            switch (obj.FullObjectName)
            {
                case "Simon3V5.SpecificCodes.AccessCodeLength":
                    {
                        // After this handler the switch exits, and this name cannot match the
                        // sensor pattern below, so Validate returns true.
                        ProcessCodeLengthChange(obj, panel);
                        break;
                    }
                case "Simon3V5.RegularCodes(0).UserCodeCode":
                case "Simon3V5.RegularCodes(1).UserCodeCode":
                case "Simon3V5.RegularCodes(2).UserCodeCode":
                case "Simon3V5.RegularCodes(3).UserCodeCode":
                case "Simon3V5.RegularCodes(4).UserCodeCode":
                case "Simon3V5.SpecificCodes.PanicCode":
                case "Simon3V5.SpecificCodes.SystemMasterCode":
                    {
                        return IsCodeValid(obj, panel, showErrors); 

                    }

                case "Simon3V5.DealerCode":
                case "Simon3V5.InstallerCode":
                    {
                        return AreSpecialCodesValid(obj, panel, showErrors); ;
                    }

                case "Simon3V5.SIALimits":
                case "Simon3V5.ExitDelay":
                case "Simon3V5.EntryDelay":
                case "Simon3V5.DialerDelay":
                case "Simon3V5.EuropeanCompliance":
                case "Simon3V5.SirenTimeout":
                    {
                        VerifyRanges(obj, panel);
                        break;
                    }
            }
         

            // Sensor names carry an index, so they are matched by prefix and suffix rather than
            // listed as cases; for example, Simon3V5.Sensors(7).SensorID goes to IsSensorValid.
            if (obj != null && obj.FullObjectName.StartsWith("Simon3V5.Sensors(") &&
               obj.FullObjectName.EndsWith(").SensorID"))
            {
                return IsSensorValid(obj, panel, showErrors);

            }
            // Names not handled above, including unrecognised ones, are accepted.
            return true; 
        }
    }
}
