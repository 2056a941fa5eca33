/*
 * Picks the check for one edited panel setting from the setting's full dotted name, for the panel
 * type whose identifier is "90". Code, special-code and range settings each go to their own check,
 * and sensor ID and group entries are matched by prefix and suffix because their index varies. The
 * chosen check's result is returned as is, and unmatched names pass.
 */
using System;
using System.Windows.Forms;

using PanelDefinition;

namespace Validation
{
    internal partial class Simon3xValidation
    {
        /// <summary>
        /// Private, so instances can't be made from outside; callers use the static members.
        /// </summary>
        private Simon3xValidation()
        {
        }

        public static string PanelTypeID
        {
            get { return "90"; }
        }

        /// <summary>
        /// showErrors reaches only the code, special-code and sensor checks; the length and range
        /// checks get just the object and panel.
        /// </summary>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            switch (obj.FullObjectName)
            {
                case "Simon3x.SpecificCodes.AccessCodeLength":
                    return ProcessCodeLengthChange(obj, panel);

                case "Simon3x.RegularCodes(0).UserCodeCode":
                case "Simon3x.RegularCodes(1).UserCodeCode":
                case "Simon3x.RegularCodes(2).UserCodeCode":
                case "Simon3x.RegularCodes(3).UserCodeCode":
                case "Simon3x.RegularCodes(4).UserCodeCode":
                case "Simon3x.SpecificCodes.PanicCode":
                case "Simon3x.SpecificCodes.SystemMasterCode":
                    return IsCodeValid(obj, panel, showErrors);

                case "Simon3x.DealerCode":
                case "Simon3x.InstallerCode":
                    return AreSpecialCodesValid(obj, panel, showErrors);

                case "Simon3x.SIALimits":
                case "Simon3x.ExitDelay":
                case "Simon3x.EntryDelay":
                case "Simon3x.DialerDelay":
                case "Simon3x.EuropeanCompliance":
                case "Simon3x.SirenTimeout":
                case "Simon3x.AlarmCancel":
                case "Simon3x.RFTxTimeout":
                case "Simon3x.ReportingChannels.PhoneMod1":
                case "Simon3x.ReportingChannels.PhoneMod2":
                case "Simon3x.ReportingChannels.PhoneMod3":
                case "Simon3x.RingHangRing":
                    return VerifyRanges(obj, panel);

                default:
                    if (obj != null)
                    {
                        // For example "Simon3x.Sensors(12).SensorID" has this prefix and the
                        // ").SensorID" suffix, so it reaches the sensor check whatever the index.
                        if (obj.FullObjectName.StartsWith("Simon3x.Sensors("))
                        {
                            if (obj.FullObjectName.EndsWith(").SensorID"))
                            {
                                return IsSensorValid(obj, panel, showErrors);
                            }
                            else if (obj.FullObjectName.EndsWith(").SensorGroup"))
                            {
                                return IsSensorGroupValid(obj, panel, showErrors);
                            }
                        }
                    }
                    // Other sensor fields and any unlisted name are accepted without a check.
                    return true;
            }
        }
    }
}
