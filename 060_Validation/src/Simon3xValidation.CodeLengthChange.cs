/*
 * Reacts to a change of the panel's access-code length by warning the user that existing codes
 * will be affected and asking for a Yes/No answer. On Yes, any stored code whose length no longer
 * matches is either reset to a default of the new length or cleared. On No, nothing is changed and
 * the caller gets false.
 */
using System;
using PanelDefinition;
using EDUIRes;
using System.Windows.Forms;
using Microsoft.CSharp.RuntimeBinder;

namespace Validation
{
    internal partial class Simon3xValidation
    {
        /// <summary>
        /// obj holds the new code length and panel gives access to the other code fields by path.
        /// </summary>
        private static bool ProcessCodeLengthChange(IObjectInstance obj, IPanelInstance panel)
        {
            // All changes below happen only after the user confirms.
            if (MessageBox.Show(ResourceStrings.LoadString("EXISTING_ACCESSCODE_DELETE"), ResourceStrings.LoadString("CODELEN_WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                string codeMasterCode = "123456";
                string newConversion = "654321";
                // Both defaults are cut to the new length, so codeLength must be between 0 and 6
                // or Substring throws; for a length of 4, codeMasterCode becomes "1234" and
                // newConversion becomes "4321".
                int codeLength = Convert.ToInt32(obj.Value);
                codeMasterCode = codeMasterCode.Substring(0, codeLength);
                newConversion = newConversion.Substring(newConversion.Length - codeLength);
                IObjectInstance currentcode = null;

                currentcode = panel["Simon3x.DealerCode"];
                // Only codes that are set and have the wrong length are touched; a matching or
                // empty code is kept.
                if (currentcode.Value != null && currentcode.Value.ToString().Length != codeLength)
                { currentcode.Value = newConversion; }

                currentcode = panel["Simon3x.InstallerCode"];
                if (currentcode.Value != null && currentcode.Value.ToString().Length != codeLength)
                { currentcode.Value = newConversion; }

                // The five regular user codes and the panic code are cleared instead of being
                // given a default.
                currentcode = panel["Simon3x.RegularCodes(0).UserCodeCode"];
                if (currentcode.Value != null && currentcode.Value.ToString().Length != codeLength)
                { currentcode.Value = null; }

                currentcode = panel["Simon3x.RegularCodes(1).UserCodeCode"];
                if (currentcode.Value != null && currentcode.Value.ToString().Length != codeLength)
                { currentcode.Value = null; }

                currentcode = panel["Simon3x.RegularCodes(2).UserCodeCode"];
                if (currentcode.Value != null && currentcode.Value.ToString().Length != codeLength)
                { currentcode.Value = null; }

                currentcode = panel["Simon3x.RegularCodes(3).UserCodeCode"];
                if (currentcode.Value != null && currentcode.Value.ToString().Length != codeLength)
                { currentcode.Value = null; }

                currentcode = panel["Simon3x.RegularCodes(4).UserCodeCode"];
                if (currentcode.Value != null && currentcode.Value.ToString().Length != codeLength)
                { currentcode.Value = null; }

                currentcode = panel["Simon3x.SpecificCodes.PanicCode"];
                if (currentcode.Value != null && currentcode.Value.ToString().Length != codeLength)
                { currentcode.Value = null; }

                currentcode = panel["Simon3x.SpecificCodes.SystemMasterCode"];
                // The system master code gets the ascending default rather than the descending one
                // used for the dealer and installer codes.
                if (currentcode.Value != null && currentcode.Value.ToString().Length != codeLength)
                { currentcode.Value = codeMasterCode; }
            }
            else return false;

            // True signals that the change was confirmed and applied.
            return true;
        }
    }
}
