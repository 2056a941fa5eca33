/*
 * Enforces cross-field limits on a panel's delay and timeout settings whenever one of the fields
 * involved changes. A single switch on the changed object's full name handles both sides of each
 * dependency. When a flag changes, the dependent values are read through the panel indexer and
 * clamped there. When a dependent value changes, the flag is read from the panel and the changed
 * value itself is clamped. Adjusted values are written back as bytes, and any other object name
 * leaves everything untouched.
 */
using System;
using PanelDefinition;
using System.Windows.Forms;

namespace Validation
{
	internal partial class SimonXTEMEAValidation
	{
        /// <summary>
        /// Each compared value goes through Convert.ToByte, which throws if the value does not fit
        /// in 0 to 255. Each looked-up name must therefore resolve in the panel to a value in that
        /// range.
        /// </summary>
        private static void VerifyRanges(IObjectInstance obj, IPanelInstance panel)
        {
            IObjectInstance tmpVal;
            switch (obj.FullObjectName)
            {
                // Switching the flag on raises existing delays to their minimums. Switching it off
                // leaves them as they are.
                case "SimonXTEMEA.SystemOptions.SIALimits":
                    if (Convert.ToBoolean(obj.Value) == true)
                    {
                        tmpVal = panel["SimonXTEMEA.EntryDelay"];
                        if (Convert.ToByte(tmpVal.Value) < 30)
                        {
                            tmpVal.Value = Convert.ToByte(30);
                        }

                        tmpVal = panel["SimonXTEMEA.ExitDelay"];
                        if (Convert.ToByte(tmpVal.Value) < 45)
                        {
                            tmpVal.Value = Convert.ToByte(45);
                        }

                        // Dialer delay is kept within 15 to 45: for example, 10 becomes 15, 60
                        // becomes 45 and 20 stays unchanged.
                        tmpVal = panel["SimonXTEMEA.DialerDelay"];
                        if (Convert.ToByte(tmpVal.Value) < 15)
                        {
                            tmpVal.Value = Convert.ToByte(15);
                        }
                        else
                        {
                            if (Convert.ToByte(tmpVal.Value) > 45)
                            {
                                tmpVal.Value = Convert.ToByte(45);
                            }
                        }

                    }
                    break;
                // The next three cases apply the same limits from the other side, so a later edit
                // to a delay cannot undo what turning the flag on enforced.
                case "SimonXTEMEA.ExitDelay":
                    tmpVal = panel["SimonXTEMEA.SystemOptions.SIALimits"];

                    if (Convert.ToBoolean(tmpVal.Value) == true)
                    {
                        if (Convert.ToByte(obj.Value) < 45)
                        {
                            obj.Value = Convert.ToByte(45);
                        }
                    }

                    break;
                case "SimonXTEMEA.EntryDelay":
                    tmpVal = panel["SimonXTEMEA.SystemOptions.SIALimits"];

                    if (Convert.ToBoolean(tmpVal.Value) == true)
                    {
                        if (Convert.ToByte(obj.Value) < 30)
                        {
                            obj.Value = Convert.ToByte(30);
                        }
                    }

                    break;
                case "SimonXTEMEA.DialerDelay":
                    tmpVal = panel["SimonXTEMEA.SystemOptions.SIALimits"];

                    if (Convert.ToBoolean(tmpVal.Value) == true)
                    {
                        if (Convert.ToByte(obj.Value) < 15)
                        {
                            obj.Value = Convert.ToByte(15);
                        }
                        else
                        {
                            if (Convert.ToByte(obj.Value) > 45)
                            {
                                obj.Value = Convert.ToByte(45);
                            }
                        }
                    }
                    break;
                // Only timeout values above 15 are rewritten. Values of 15 or less stay as set.
                case "SimonXTEMEA.SystemOptions.EuropeanCompliance":
                    tmpVal = panel["SimonXTEMEA.SirenTimeout"];
                    if (Convert.ToBoolean(obj.Value) == true)
                    {
                        if (Convert.ToByte(tmpVal.Value) > 15)
                        {
                            tmpVal.Value = Convert.ToByte(4);
                        }
                    }

                    break;
                // Mirrors the case above for an edit to the timeout itself while the compliance
                // flag is on.
                case "SimonXTEMEA.SirenTimeout":
                    tmpVal = panel["SimonXTEMEA.SystemOptions.EuropeanCompliance"];
                    if (Convert.ToBoolean(tmpVal.Value) == true)
                    {
                        if (Convert.ToByte(obj.Value) > 15)
                        {
                            obj.Value = Convert.ToByte(4);
                        }
                    }

                    break;
            }
        }
	}
}
