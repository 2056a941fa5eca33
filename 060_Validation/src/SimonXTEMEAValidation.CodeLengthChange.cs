/*
 * Confirms an access code length change with the user and brings the panel's stored codes in line
 * with the new length. The new length is read from the edited object's value. The master,
 * installer and dealer codes are reset to fixed defaults of that length, while user and panic
 * codes that no longer fit are set to null. All reads and writes go through the panel's indexer,
 * using property path strings.
 */
using System;
using PanelDefinition;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using EDUIRes;
using System.Security.Cryptography;


namespace Validation
{
    partial class SimonXTEMEAValidation
    {
        /// <summary>
        /// Asks the user to confirm a change of the access code length. On confirmation the default
        /// installer, dealer and system master codes are reset to the new length and every stored code
        /// whose length no longer matches is cleared.
        /// </summary>
        private static bool ProcessCodeLengthChange(IObjectInstance obj, IPanelInstance panel)
        {
            // Stays 0 on the No path, where it is never read.
            int codeLen = 0;
            // The dialog comes before any write, so answering No leaves every code on the panel
            // unchanged and the method returns false.
            if (MessageBox.Show(ResourceStrings.LoadString("EXISTING_ACCESSCODE_DELETE"), ResourceStrings.LoadString("CODELEN_WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                // The new length, for example 4, is compared below with the string length of each
                // stored code.
                codeLen = Convert.ToInt32(obj.Value);
                // Only the system master code decides whether defaults are written. Installer and
                // dealer codes change only when the master code exists and its length differs from
                // the new one. A null master code skips the reset.
                if (((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.SystemMasterCode"].Value != null && ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.SystemMasterCode"].Value.ToString().Length != codeLen)
                {
                    // Switches on the string form of the new length, so only the exact texts "3"
                    // to "6" match a case.
                    switch ((string)Convert.ToString(obj.Value))
                    {
                        // Each case gives installer and dealer a descending digit run and the
                        // master an ascending one, all of the new length.
                        case "3":
                            ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.InstallerCode"].Value = "321";
                            ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.DealerCode"].Value = "321";
                            ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.SystemMasterCode"].Value = "123";
                            break;
                        // Example: the length goes from 6 to 4 with master "123456". The length 6
                        // differs from 4, so installer and dealer become "4321" and the master
                        // becomes "1234".
                        case "4":
                            ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.InstallerCode"].Value = "4321";
                            ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.DealerCode"].Value = "4321";
                            ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.SystemMasterCode"].Value = "1234";
                            break;
                        case "5":
                            ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.InstallerCode"].Value = "54321";
                            ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.DealerCode"].Value = "54321";
                            ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.SystemMasterCode"].Value = "12345";
                            break;
                        case "6":
                            ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.InstallerCode"].Value = "654321";
                            ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.DealerCode"].Value = "654321";
                            ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.SystemMasterCode"].Value = "123456";
                            break;
                        // Any other length leaves the master, installer and dealer codes as they
                        // were.
                        default:
                            break;
                    }
                }
                // Slots 0 to 7 of the regular codes are each checked the same way. A null slot
                // stays null, and a code of the wrong length is cleared instead of being padded or
                // trimmed.
                if (((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(0).UserCodeCode"].Value != null && ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(0).UserCodeCode"].Value.ToString().Length != codeLen)
                {
                    ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(0).UserCodeCode"].Value = null;
                }
                // Example with a new length of 4: "98765" has 5 characters and is cleared, while
                // "2468" is kept.
                if (((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(1).UserCodeCode"].Value != null && ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(1).UserCodeCode"].Value.ToString().Length != codeLen)
                {
                    ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(1).UserCodeCode"].Value = null;
                }
                if (((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(2).UserCodeCode"].Value != null && ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(2).UserCodeCode"].Value.ToString().Length != codeLen)
                {
                    ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(2).UserCodeCode"].Value = null;
                }
                if (((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(3).UserCodeCode"].Value != null && ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(3).UserCodeCode"].Value.ToString().Length != codeLen)
                {
                    ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(3).UserCodeCode"].Value = null;
                }
                if (((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(4).UserCodeCode"].Value != null && ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(4).UserCodeCode"].Value.ToString().Length != codeLen)
                {
                    ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(4).UserCodeCode"].Value = null;
                }
                if (((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(5).UserCodeCode"].Value != null && ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(5).UserCodeCode"].Value.ToString().Length != codeLen)
                {
                    ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(5).UserCodeCode"].Value = null;
                }
                if (((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(6).UserCodeCode"].Value != null && ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(6).UserCodeCode"].Value.ToString().Length != codeLen)
                {
                    ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(6).UserCodeCode"].Value = null;
                }
                if (((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(7).UserCodeCode"].Value != null && ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(7).UserCodeCode"].Value.ToString().Length != codeLen)
                {
                    ((IDeviceInstance)panel)["SimonXTEMEA.RegularCodes(7).UserCodeCode"].Value = null;
                }
                // The panic code follows the same clear-on-mismatch rule as the user slots.
                if (((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.PanicCode"].Value != null && ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.PanicCode"].Value.ToString().Length != codeLen)
                {
                    ((IDeviceInstance)panel)["SimonXTEMEA.SpecificCodes.PanicCode"].Value = null;
                }
            }
            else
            {
                // Tells the caller that the user declined and nothing was changed.
                return false;
            }
            // Reached only after the user confirmed, even if no code needed a change.
            return true;
        }
    }
}
