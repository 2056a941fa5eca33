/*
 * Handles a change to the code length setting: the user is asked to confirm that existing access
 * codes will be deleted. On Yes, installer and dealer codes of the wrong length get a trimmed
 * default, the system master code gets its own default, and regular and panic codes of the wrong
 * length are cleared. On No, the setting goes back to its saved value.
 */
using System;
using PanelDefinition;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using EDUIRes;

namespace Validation
{
	internal partial class Simon3v5Validation
	{

		/// <summary>
		/// obj is the code length setting, whose Value holds the digit count; panel is used to look
		/// up each code by its path.
		/// </summary>
		private static void ProcessCodeLengthChange(IObjectInstance obj, IPanelInstance panel)
		{
			if (MessageBox.Show(ResourceStrings.LoadString("EXISTING_ACCESSCODE_DELETE"),
				ResourceStrings.LoadString("CODELEN_WARNING"),
				MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				// Default codes are 123456 (master) or 654321 (installer and dealer).  So use the appropriate number of digits
				// depending on what the code length setting is
				string regcode = "123456";
				string specialcode = "654321";
				int numcodedigits = (Convert.ToInt32(obj.Value));
				// For 4 digits, regcode becomes "1234" (first four) and specialcode "4321" (last
				// four); a count above 6 makes Substring throw.
				regcode = regcode.Substring(0, numcodedigits);
				specialcode = specialcode.Substring(specialcode.Length - numcodedigits);

				// Special codes
				IObjectInstance code = null;
				code = panel["Simon3V5.InstallerCode"];
				// Codes with a null value are left alone, and length is compared on the value's
				// string form.
				if (code.Value != null && code.Value.ToString().Length != numcodedigits)
					code.Value = specialcode;
				code = panel["Simon3V5.DealerCode"];
				if (code.Value != null && code.Value.ToString().Length != numcodedigits)
					code.Value = specialcode;

				// Regular codes
				code = panel["Simon3V5.RegularCodes(0).UserCodeCode"];
				// Regular code slots 0 to 4 get no default; a wrong-length code is cleared.
				if (code.Value != null && code.Value.ToString().Length != numcodedigits)
					code.Value = null;
				code = panel["Simon3V5.RegularCodes(1).UserCodeCode"];
				if (code.Value != null && code.Value.ToString().Length != numcodedigits)
					code.Value = null;
				code = panel["Simon3V5.RegularCodes(2).UserCodeCode"];
				if (code.Value != null && code.Value.ToString().Length != numcodedigits)
					code.Value = null;
				code = panel["Simon3V5.RegularCodes(3).UserCodeCode"];
				if(code.Value != null && code.Value.ToString().Length != numcodedigits)
					code.Value = null;
				code = panel["Simon3V5.RegularCodes(4).UserCodeCode"];
				if (code.Value != null && code.Value.ToString().Length != numcodedigits)
					code.Value = null;

				// Other Code
				code = panel["Simon3V5.SpecificCodes.PanicCode"];
				if (code.Value != null && code.Value.ToString().Length != numcodedigits)
					code.Value = null;
				// Only the system master code takes the leading-digit default.
				code = panel["Simon3V5.SpecificCodes.SystemMasterCode"];
				if (code.Value != null && code.Value.ToString().Length != numcodedigits)
					code.Value = regcode;
			}
			// canceled - so recover the saved value
			else
			{
				// Cancelling restores the previous length, so existing codes still match it.
				obj.Value = obj.SavedValue;
			}
		}
	}
}
