/*
 * Routes a panel object to a validation rule chosen by its full object name, and returns whether
 * the new value is accepted. Code fields, sensor IDs and a fixed set of object IDs each have their
 * own check, and anything unmatched passes.
 */
using System;
using System.Windows.Forms;
using PanelDefinition;
using EDUIRes;

namespace Validation
{
	internal partial class SimonXTEMEAValidation
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated, so it is used only
		/// through its static members.
		/// </summary>
		private SimonXTEMEAValidation()
		{
		}
    
    /// <summary>
    /// The value "51" is the same prefix that starts the object IDs matched at the end of Validate.
    /// </summary>
    public static string PanelTypeID
    {
      get { return "51"; }
    }

    public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
      switch (obj.FullObjectName)
      {
        case "SimonXTEMEA.SpecificCodes.AccessCodeLength":
          return ProcessCodeLengthChange(obj, panel);
        case "SimonXTEMEA.RegularCodes(0).UserCodeCode":
        case "SimonXTEMEA.RegularCodes(1).UserCodeCode":
        case "SimonXTEMEA.RegularCodes(2).UserCodeCode":
        case "SimonXTEMEA.RegularCodes(3).UserCodeCode":
        case "SimonXTEMEA.RegularCodes(4).UserCodeCode":
        case "SimonXTEMEA.RegularCodes(5).UserCodeCode":
        case "SimonXTEMEA.RegularCodes(6).UserCodeCode":
        case "SimonXTEMEA.RegularCodes(7).UserCodeCode":
        case "SimonXTEMEA.SpecificCodes.PanicCode":
        case "SimonXTEMEA.SpecificCodes.SystemMasterCode":
        case "SimonXTEMEA.SpecificCodes.ManagerCode":
          return IsCodeValid(obj, panel, showErrors);

        case "SimonXTEMEA.SpecificCodes.DealerCode":
        case "SimonXTEMEA.SpecificCodes.InstallerCode":
          return AreSpecialCodesValid(obj, panel, showErrors);

        // For these names VerifyRanges runs but its outcome is not returned, so control continues
        // to the checks below.
        case "SimonXTEMEA.SystemOptions.SIALimits":
        case "SimonXTEMEA.ExitDelay":
        case "SimonXTEMEA.EntryDelay":
        case "SimonXTEMEA.DialerDelay":
        case "SimonXTEMEA.SystemOptions.EuropeanCompliance":
        case "SimonXTEMEA.SirenTimeout":
          VerifyRanges(obj, panel);
          break;
      }
      // Matching a prefix and a suffix catches every sensor index, for example
      // "SimonXTEMEA.Sensors(12).SensorID".
      if (obj != null && obj.FullObjectName.StartsWith("SimonXTEMEA.Sensors(") && obj.FullObjectName.EndsWith(").SensorID"))
      {
        return IsSensorValid(obj, panel, showErrors);
      }
      // Each ID here rejects exactly one value. For example, "51.20201(2).213" with value "3"
      // returns false, while any other value falls through to true.
      switch (obj.FullObjectID)
      {
        case "51.20201(0).213":
          if (obj.Value.ToString() == "1")
            return false;
          break;
        case "51.20201(1).213":
          if (obj.Value.ToString() == "2")
            return false;
          break;
        case "51.20201(2).213":
          if (obj.Value.ToString() == "3")
            return false;
          break;
        case "51.20201(3).213":
          if (obj.Value.ToString() == "4")
            return false;
          break;
        case "51.20202(0).220":
          if (obj.Value.ToString() == "5")
            return false;
          break;
        case "51.20202(1).220":
          if (obj.Value.ToString() == "6")
            return false;
          break;
      }
      return true;
    }
	}
}
