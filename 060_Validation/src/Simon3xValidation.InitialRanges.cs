/*
 * Adjusts the stored values of a few named Simon3x objects to fit the class's Revision, writing
 * any correction straight back into obj.Value. Each object is matched by its full name, checked
 * against a version threshold, and then its value is compared and replaced.
 */
using System;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;

using PanelDefinition;




namespace Validation
{
    partial class Simon3xValidation
    {
        /// <summary>
        /// Always returns true, whether or not a value was changed; objects with any other name
        /// pass through untouched.
        /// </summary>
        private static bool VerifyInitialRanges(IObjectInstance obj, IPanelInstance panel)
        {
            switch (obj.FullObjectName)
            {
                case "Simon3x.AlarmCancel":
                    // From revision 3.6 upward, a stored 5 becomes 6.
                    if(Revision >= new System.Version(3,6))
                        if (Convert.ToByte(obj.Value) == 5)
                            obj.Value = (Byte)6;

                    break;
                case "Simon3x.RFTxTimeout":
                    // Below 3.6, values are capped, e.g. 30 becomes 24.
                    if (Revision < new System.Version(3,6))
                        if (Convert.ToByte(obj.Value) > 24)
                            obj.Value = (Byte)24;
                    break;
                case "Simon3x.ReportingChannels.PhoneMod1":
                    // Below 3.6, any value above 3 resets to 0.
                    if( Revision < new System.Version( 3, 6 ) )
                        if( Convert.ToByte( obj.Value ) > 3 )
                            obj.Value = (Byte)0;
                    break;
                case "Simon3x.ReportingChannels.PhoneMod2":
                    // Below 3.6, 255 is replaced with 0.
                    if (Revision < new System.Version(3,6))
                        if (Convert.ToByte(obj.Value) == 255)
                            obj.Value = (Byte)0;
                    break;
                case "Simon3x.ReportingChannels.PhoneMod3":
                    // Below 3.6, 255 is replaced with 9.
                    if (Revision < new System.Version(3,6))
                        if( Convert.ToByte( obj.Value ) == 255 )
                            obj.Value = (Byte)9;
                    break;

                case "Simon3x.RingHangRing":
                    // The bound includes 3.2 itself, so 3.2 is adjusted but 3.3 is not; values 5
                    // to 254 become 1, e.g. 7 becomes 1.
                    if (Revision <= new System.Version(3, 2))
                    {
                        var val = Convert.ToByte(obj.Value);
                        if (val > 4 && val < 255) // Why not <=?  Protecting the reserved value of 255.
                            obj.Value = (byte)1;
                    }
                    break;
            }
            return true;
        }
    }
}
