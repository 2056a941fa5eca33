/*
 * Validates one panel setting, chosen by its full name, against firmware-revision limits and
 * against related settings on the same panel. A value is either rejected by returning false, or
 * corrected by writing a new value back to the object or to a linked setting. Linked pairs are
 * checked from both sides, so the rules hold whichever setting is validated last.
 */
using System;
using PanelDefinition;
namespace Validation
{
    partial class Simon3xValidation
    {
        /// <summary>
        /// Returns false only for the phone-module and ring-hang-ring cases; every other outcome,
        /// including unlisted names, is true. Convert.ToByte throws on values outside 0–255.
        /// </summary>
        static bool VerifyRanges(IObjectInstance obj, IPanelInstance panel) {
            IObjectInstance setting;
            switch (obj.FullObjectName)
            {
                // per RFC SIM3XTOUCH-421
                case "Simon3x.AlarmCancel":
                    // From revision 3.6 onward, a stored 5 is replaced with 6; older revisions
                    // keep 5.
                    if (Revision >= new Version(3,6)) {
                        if (Convert.ToByte(obj.Value) == (byte)5) {
                            obj.Value = (byte)6;
                        }
                    }
                    break;
                // per RFC SIM3XTOUCH-421
                case "Simon3x.RFTxTimeout":
                    // Only revisions before 3.6 are clamped, e.g. 30 becomes 24.
                    if (Revision < new Version(3, 6)) {
                        if (Convert.ToByte(obj.Value) > (byte)24)
                        {
                            obj.Value = (byte)24;
                        }
                    }
                    break;

                // per RFCs SIM3XTOUCH-190 and SIM3XTOUCH-274
                case "Simon3x.ReportingChannels.PhoneMod1":
                    if (Revision < new Version(3, 6)) {
                        // This value is rejected rather than clamped: 4 returns false, while 3
                        // passes.
                        if (Convert.ToByte(obj.Value) > (byte)3)
                            return false;
                    }
                    break;

                // per RFCs SIM3XTOUCH-190 and SIM3XTOUCH-274
                case "Simon3x.ReportingChannels.PhoneMod2":
                    if (Revision < new Version(3, 6)) {
                        // Only the byte 0xff is rejected here; any other value passes.
                        if (Convert.ToByte(obj.Value) == (byte)0xff)
                            return false;
                    }
                    break;

                // per RFCs SIM3XTOUCH-190 and SIM3XTOUCH-274
                case "Simon3x.ReportingChannels.PhoneMod3":
                    if (Revision < new Version(3, 6)) {
						if (Convert.ToByte(obj.Value) == (byte)0xff)
							return false;
                    }
                    break;

                // per RFCs SIM3XTOUCH-190 and SIM3XTOUCH-333
                case "Simon3x.RingHangRing":
                    // Applies up to and including 3.2. Values 5 through 254 fail, while 0–4 and
                    // 255 pass, e.g. 10 returns false.
                    if (Revision <= new Version(3, 2)) {
						if (Convert.ToByte(obj.Value) > (byte)4 && (Convert.ToByte(obj.Value) < (byte)255))
							return false;
                    }
                    break;

                // per RFCs SIM3XTOUCH-190 and SIM3XTOUCH-274
                case "Simon3x.SIALimits":
					// Enabling the flag raises existing delays to their floors and caps the dialer
					// delay, e.g. entry 20→30, exit 40→45, dialer 50→45.
					if (Convert.ToBoolean(obj.Value) == true)	
					{
						setting = panel["Simon3x.EntryDelay"];
						if (Convert.ToByte(setting.Value) < 30)
						{
							setting.Value = Convert.ToByte(30);
						}
						
						setting = panel["Simon3x.ExitDelay"];
						if (Convert.ToByte(setting.Value) < 45)
						{
							setting.Value = Convert.ToByte(45);
						}
						
						setting = panel["Simon3x.DialerDelay"];
						if (Convert.ToByte(setting.Value) < 15)
						{
							setting.Value = Convert.ToByte(15);
						}
						else if (Convert.ToByte(setting.Value) > 45)
						{
							setting.Value = Convert.ToByte(45);
						}
					}
                break;

                // per RFCs SIM3XTOUCH-190 and SIM3XTOUCH-274
                case "Simon3x.ExitDelay":
					// Mirrors the flag's rule, so a delay edited after the flag was set still
					// respects the floor.
					setting = panel["Simon3x.SIALimits"];
					if (Convert.ToBoolean(setting.Value) == true && Convert.ToByte(obj.Value) < 45)
					{
						obj.Value = Convert.ToByte(45);
					}
				break;

                // per RFCs SIM3XTOUCH-190 and SIM3XTOUCH-274
                case "Simon3x.EntryDelay":
					setting = panel["Simon3x.SIALimits"];
					if (Convert.ToBoolean(setting.Value) == true)
					{
						if (Convert.ToByte(obj.Value) < 30)
						{
							obj.Value = Convert.ToByte(30);
						}
					}
				break;

                // per RFCs SIM3XTOUCH-190 and SIM3XTOUCH-274
                case "Simon3x.DialerDelay":
					setting = panel["Simon3x.SIALimits"];
					if (Convert.ToBoolean(setting.Value) == true)
					{
						// Keeps the dialer delay within 15–45 while the flag is set.
						if (Convert.ToByte(obj.Value) < 15)
						{
							obj.Value = Convert.ToByte(15);
						}
						else if (Convert.ToByte(obj.Value) > 45)
						{
							obj.Value = Convert.ToByte(45);
						}
					}
				break;

                // per RFC SIM3XTOUCH-333, validate and change Siren Timeout if needed
                case "Simon3x.EuropeanCompliance":
                    // test for European but siren timeout too high
					setting = panel["Simon3x.SirenTimeout"];
                    // A timeout above 15 is reset to 4, not clamped to 15: 16 becomes 4, while 15
                    // stays.
                    if ((Convert.ToBoolean(obj.Value) == true) && (Convert.ToByte(setting.Value) > 15))
                    {
						setting.Value = Convert.ToByte(4);
                    }
                
                break;

                // per RFC SIM3XTOUCH-333, validate and change Siren Timeout if needed
                case "Simon3x.SirenTimeout":
					setting = panel["Simon3x.EuropeanCompliance"];
					// Mirrors the compliance case, so editing the timeout alone cannot bypass the
					// limit.
					if (Convert.ToBoolean(setting.Value) == true) 
					{
						// test for European but siren timeout too high
						if (Convert.ToByte(obj.Value) > 15)
						{
							obj.Value = Convert.ToByte(4);
						}
					}
                break;

                // Names without a rule pass unchanged.
                default:
                    break;
            }
            return true;
        }
    }
}
