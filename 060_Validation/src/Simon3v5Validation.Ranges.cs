/*
 * Clamps related panel settings when one of them changes. When SIALimits is true, EntryDelay is
 * kept at 30 or more, ExitDelay at 45 or more, and DialerDelay between 15 and 45. When
 * EuropeanCompliance is anything but 0xff, a SirenTimeout above 0xf is reset to 4. Each rule is
 * enforced from both sides: changing the flag corrects the dependent values already in the panel,
 * and changing a dependent value rechecks it against the flag's current value. All numbers are
 * read and written as bytes.
 */
using Microsoft.Win32;
using System;
using System.Security.Cryptography;


using System.Windows.Forms;
using PanelDefinition;

namespace Validation
{
    partial class Simon3v5Validation
    {
        /// <summary>
        /// Takes the changed object and the panel that holds it, and branches on the object's full
        /// name; objects with any other name pass through unchanged.
        /// </summary>
        static void VerifyRanges(IObjectInstance obj, IPanelInstance panel)
        {
            IObjectInstance dev;
            switch (obj.FullObjectName)
            {
                case "Simon3V5.SIALimits":
                    {
                        // Only turning the flag on tightens the delays; turning it off leaves them
                        // as they are.
                        if (Convert.ToBoolean(obj.Value) == true)
                        {
                            dev = panel["Simon3V5.EntryDelay"];

                            if (Convert.ToByte(dev.Value) < 30)
                                dev.Value = Convert.ToByte(30);

                            dev = panel["Simon3V5.ExitDelay"];

                            if (Convert.ToByte(dev.Value) < 45)
                                dev.Value = Convert.ToByte(45);

                            dev = panel["Simon3V5.DialerDelay"];

                            // Example: a DialerDelay of 60 becomes 45, and a DialerDelay of 10
                            // becomes 15.
                            if (Convert.ToByte(dev.Value) < 15)
                                dev.Value = Convert.ToByte(15);
                            else if (Convert.ToByte(dev.Value) > 45)
                                dev.Value = Convert.ToByte(45);
                        }
                    }

                    break;

                case "Simon3V5.EntryDelay":
                {
                    dev = panel["Simon3V5.SIALimits"];

                    // Same lower bound as the SIALimits case, applied here when the entry delay
                    // itself is edited.
                    if (Convert.ToBoolean(dev.Value) == true)
                    {
                        if (Convert.ToByte(obj.Value) < 30)
                            obj.Value = Convert.ToByte(30);
                    }
                }

                break;

                case "Simon3V5.ExitDelay":
                    {
                        dev = panel["Simon3V5.SIALimits"];

                        if (Convert.ToBoolean(dev.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) < 45)
                                obj.Value = Convert.ToByte(45);
                        }
                    }


                break;

                case "Simon3V5.DialerDelay":
                    {
                        dev = panel["Simon3V5.SIALimits"];

                        if (Convert.ToBoolean(dev.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) < 15)
                                obj.Value = Convert.ToByte(15);
                            else if (Convert.ToByte(obj.Value) > 45)
                                obj.Value = Convert.ToByte(45);
                        }
                    }

                break;

                case "Simon3V5.EuropeanCompliance":
                    {
                        dev = panel["Simon3V5.SirenTimeout"];
                        // Example: with compliance 0 and SirenTimeout 20, the timeout becomes 4;
                        // with compliance 0xff, any timeout is kept.
                        if (Convert.ToByte(obj.Value) != 0xff)
                        {
                            if (Convert.ToByte(dev.Value) > 0xf)
                                dev.Value = Convert.ToByte(0x4);           
                        }
                    }
                    break;

                case "Simon3V5.SirenTimeout":
                    {
                        dev = panel["Simon3V5.EuropeanCompliance"];
                        // Mirror of the compliance case, run when the timeout itself is edited.
                        if (Convert.ToByte(dev.Value) != 0xff)
                        {
                            if (Convert.ToByte(obj.Value) > 0xf)
                                obj.Value = Convert.ToByte(0x4);
                        }

                    }
                    break;


            }
        }
    }
}
