/*
 * Restricts who can see, edit or upload panel properties, and checks access codes for duplicates
 * and length. ValidateAccount makes the panel version non-uploadable and stores the parsed
 * revision in the shared Revision field. It then hides or locks properties by OEM result, panel
 * contact and firmware revision, and finally passes a set of properties to VerifyInitialRanges.
 * LimitPropertyAccess hides the code properties for one user right. IsCodeValid and
 * AreSpecialCodesValid compare one code against nine code properties, then call IsCodeLengthValid,
 * stopping at the first failure and showing an error box only when asked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using EDUIRes;
using PanelDefinition;
using EDUIWorkflowInterfaces;

namespace Validation
{
    partial class Simon3xValidation
    {
        public static void ValidateAccount( IPanelAccount panelAccount )
        {
            IObjectInstance instance = null; ;
            instance = panelAccount.Panel.PanelDetails["Simon3x.PanelVersion"];
            // Every call marks the panel version property as not uploadable, whatever the account
            // state.
            instance.Security.Uploadable = COMPONENT_SCOPE.DISABLE;

            // Revision is a static field of the partial class and every revision comparison below
            // reads it, so it must be set before them.
            Revision = CommonValidation.VersionTryParse( panelAccount.Panel.Type.Revision );

            //Oem Restricted Account
            if( panelAccount.OemResult != OemValidationResult.Ok &&
                panelAccount.OemResult != OemValidationResult.Warning )
            {
                //Data to display in Desktop Access
                string[] PropertyNames = new string[]
                {
                    "90.110",
                    "90.111",
                    "90.66",
                    "Simon3x.Phones.DownloaderPhone",
                    "Simon3x.CSPhones(0).CSPhoneNumber",
                    "Simon3x.CSPhones(1).CSPhoneNumber",
                    "Simon3x.ReportingChannels.PhoneMod1",
                    "Simon3x.ReportingChannels.PhoneMod2",
                    "Simon3x.PhoneLock",
                    "Simon3x.CustomDefault"
                };
                // An OEM result other than Ok or Warning hides and locks all ten listed
                // properties.
                for( int i = 0; i < PropertyNames.Length; i++ )
                {
                    
                    instance = panelAccount.Panel.PanelDetails[PropertyNames[i]];
                    // A lookup that yields null is skipped, so a name the panel file lacks does
                    // not stop the loop.
                    if( instance != null )
                    {
                        instance.Security.Viewable = COMPONENT_SCOPE.DISABLE;
                        instance.Security.Editable = COMPONENT_SCOPE.DISABLE;
                    }
                }
            }
            //Panel Restricted Account
            else if( panelAccount.PanelContacted )
            {
                //Data to display in Desktop
                string[] PropertyNames = new string[]
                {
                    "90.110",
                    "90.111",
                    "90.66"
                };
                for( int i = 0; i < PropertyNames.Length; i++ )
                {
                    instance = panelAccount.Panel.PanelDetails[PropertyNames[i]];
                    if( instance != null )
                    {
                        instance.Security.Editable = COMPONENT_SCOPE.DISABLE;
                    }
                }
            }

            //Setting Properties to Invisible for older panels in the WLT and Desktop
            if( Revision.CompareTo( new Version( 4, 0 ) ) < 0 )
            {
                // The thresholds nest, so the lists add up: below 4.0 hides eleven names, below
                // 3.6 four more, below 3.3 two more and below 3.2 two more. For example, revision
                // 3.4 hides fifteen properties, and revision 3.1 hides all nineteen.
                List<string> PropertyNames = new List<string>();
                PropertyNames.Add("Simon3x.Siren2WayRFTPVoice");
                PropertyNames.Add("Simon3x.CustomDefault");
                PropertyNames.Add("Simon3x.SerialProtocol");
                PropertyNames.Add("Simon3x.ReportingChannels.CommChannel1Reports");
                PropertyNames.Add("Simon3x.ReportingChannels.CommChannel2Reports");
                PropertyNames.Add("Simon3x.ReportingChannels.CommChannel3Reports");
                PropertyNames.Add("Simon3x.ReportingChannels.DTIM1Reports");
                PropertyNames.Add("Simon3x.ReportingChannels.DTIM2Reports");
                PropertyNames.Add("Simon3x.RearmTimer");
                PropertyNames.Add("Simon3x.HWIN1Output");
                PropertyNames.Add("Simon3x.HWIN2Output");
                
                if( Revision.CompareTo( new Version( 3, 6 ) ) < 0 )
                {
                    PropertyNames.Add("Simon3x.X10RFLightControl");
                    PropertyNames.Add("Simon3x.EuropeanCompliance");
                    PropertyNames.Add("Simon3x.Timer4HourSmokeSupervision");
                    PropertyNames.Add("Simon3x.ReportingOptions.FireAlarmVerify");

                    if( Revision.CompareTo( new Version( 3, 3 ) ) < 0 )
                    {
                        PropertyNames.Add("Simon3x.HeatingSetpoint");
                        PropertyNames.Add("Simon3x.CoolingSetpoint");

                        if( Revision.CompareTo( new Version( 3, 2 ) ) < 0 )
                        {
                            PropertyNames.Add("Simon3x.PanelTamperAlarm");
                            PropertyNames.Add("Simon3x.AlarmReportVerification");
                        }
                    }
                }
                for( int i = 0; i < PropertyNames.Count; i++ )
                {
                    instance = panelAccount.Panel.PanelDetails[PropertyNames[i]];
                    if( instance != null )   //WLT Fix for Bug#36314: Converting 4.7 panel file to a 4.5 panel file crashes Ed4
                    {
                        // Only visibility is turned off here; the Editable setting is left as it
                        // was.
                        instance.Security.Viewable = COMPONENT_SCOPE.DISABLE;
                    }
                }
            }

            // This step runs for every account, whatever the OEM result, contact state or
            // revision.
            string[] InitialVerify = new string[]
            {
                "Simon3x.RFTxTimeout",
                "Simon3x.ReportingChannels.PhoneMod1",
                "Simon3x.ReportingChannels.PhoneMod2",
                "Simon3x.ReportingChannels.PhoneMod3",
                "Simon3x.AlarmCancel",
                "Simon3x.RingHangRing"
            };
            for( int i = 0; i < InitialVerify.Length; i++ )
            {
                instance = panelAccount.Panel.PanelDetails[InitialVerify[i]];
                // Each property found is passed to VerifyInitialRanges with a null second
                // argument.
                if( instance != null )   //WLT Fix for Bug#36314: Converting 4.7 panel file to a 4.5 panel file crashes Ed4
                    VerifyInitialRanges( instance, null );
            }

        }

        /// <summary>
        /// This method is used to make a property Invisible in Desktop and WLT views that are allowed only for certain user rights
        /// </summary>
        /// <param name="panelDetails"></param>
        /// <param name="oUserRights"></param>
        public static void LimitPropertyAccess( IPanelInstance panelDetails, IUserRights oUserRights )
        {
            IObjectInstance instance = null;
            // A null panel returns without changing any security setting.
            if( panelDetails == null )
                return;

            ArrayList PropertyNames = new ArrayList();
            // Only a right with ID 71 hides and locks the four code properties. The list is
            // cleared before it is filled, so a duplicate ID 71 entry repeats the same work
            // without adding entries.
            foreach( IUserRight usr in oUserRights )
            {
                if( usr.ID == 71 )
                {
                    PropertyNames.Clear();
                    PropertyNames.Add( "Simon3x.DownloaderCode" );
                    PropertyNames.Add( "Simon3x.DealerCode" );
                    PropertyNames.Add( "Simon3x.InstallerCode" );
                    PropertyNames.Add( "Simon3x.TouchpadID" );
                    for( int i = 0; i < PropertyNames.Count; i++ )
                    {
                        instance = panelDetails[(string)PropertyNames[i]];
                        if( instance != null )   //WLT Fix for Bug#36314: Converting 4.7 panel file to a 4.5 panel file crashes Ed4
                        {
                            instance.Security.Viewable = COMPONENT_SCOPE.DISABLE;
                            instance.Security.Editable = COMPONENT_SCOPE.DISABLE;
                        }
                    }
                }
            }
        }

        private static void ShowErrorMessage( string text )
        {
            // The box title is the VALIDATION_INVALIDVALUE resource string, and the given text is
            // the message.
            MessageBox.Show( text, ResourceStrings.LoadString( "VALIDATION_INVALIDVALUE" ), MessageBoxButtons.OK, MessageBoxIcon.Error );
        }

        /// <summary>
        /// Returns false at the first failure, so a duplicate is reported before a length problem
        /// and only one message is shown. Comparing FullObjectID skips obj's own entry, so a code
        /// never matches itself.
        /// </summary>
        private static bool IsCodeValid( IObjectInstance obj, IPanelInstance panel, bool showErrors )
        {
            IObjectInstance compareInstance;

            string[] propertyNames = { "Simon3x.InstallerCode", "Simon3x.DealerCode", "Simon3x.RegularCodes(0).UserCodeCode", 
                    "Simon3x.RegularCodes(1).UserCodeCode", "Simon3x.RegularCodes(2).UserCodeCode", "Simon3x.RegularCodes(3).UserCodeCode", 
                    "Simon3x.RegularCodes(4).UserCodeCode", "Simon3x.SpecificCodes.PanicCode", "Simon3x.SpecificCodes.SystemMasterCode" };

            //This block of code checks if any two codes in the code group are the same. It compares the value of selected code (using the arrow buttons)
            //with other codes in the group.
            for( int i = 0; i < propertyNames.Length; i++ )
            {
                compareInstance = panel[propertyNames[i]];
                if( obj.FullObjectID != compareInstance.FullObjectID && CommonValidation.StringValuesEqual( obj, compareInstance ) )
                {
                    if( showErrors )
                    {
                        // The CANNOT_SAME_AS format gets the checked code's name first and the
                        // clashing code's name second.
                        ShowErrorMessage( string.Format( ResourceStrings.LoadString( "CANNOT_SAME_AS" ), obj.FullName, compareInstance.FullName ) );
                    }
                    return false;
                }
            }

            if( !IsCodeLengthValid( obj, panel ) )
            {
                if( showErrors )
                {
                    ShowErrorMessage( ResourceStrings.LoadString( "CODE_LENGTH_NOT_VALID" ) );
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works like IsCodeValid, except that a match with the Dealer or Installer code is allowed
        /// when that code's value is the literal "4321" or an empty string. For example, a user
        /// code "1234" against an installer code "1234" fails, while "4321" against "4321" passes.
        /// </summary>
        private static bool AreSpecialCodesValid( IObjectInstance obj, IPanelInstance panel, bool showErrors )
        {
            IObjectInstance compareInstance;
            string[] propertyNames = { "Simon3x.InstallerCode", "Simon3x.DealerCode", "Simon3x.RegularCodes(0).UserCodeCode", 
                    "Simon3x.RegularCodes(1).UserCodeCode", "Simon3x.RegularCodes(2).UserCodeCode", "Simon3x.RegularCodes(3).UserCodeCode", 
                    "Simon3x.RegularCodes(4).UserCodeCode", "Simon3x.SpecificCodes.PanicCode", "Simon3x.SpecificCodes.SystemMasterCode" };

            for( int i = 0; i < propertyNames.Length; i++ )
            {
                compareInstance = panel[propertyNames[i]];

                // Compare with the installer and dealer code.
                if( obj.FullObjectName != compareInstance.FullObjectName
                        && ( ( compareInstance.FullObjectName == "Simon3x.DealerCode" )
                        | ( compareInstance.FullObjectName == "Simon3x.InstallerCode" ) ) )
                {
                    // Compare the users code to "DealerCode" and "InstallerCode"
                    if( CommonValidation.StringValuesEqual( obj, compareInstance ) )
                    {
                        // Both the "4321" and empty-string exemptions test only the compared
                        // Dealer or Installer value, not obj's value.
                        if( Convert.ToString( compareInstance.Value ) != "4321" && Convert.ToString( compareInstance.Value ) != "" )
                        {
                            if( showErrors )
                            {
                                ShowErrorMessage( string.Format( ResourceStrings.LoadString( "CANNOT_SAME_AS" ), obj.FullName, compareInstance.FullName ) );
                            }
                            return false;
                        }
                    }
                }
                else    // For comapring codes other than the Dealer and Installer code, the default code comparison fucntion would work.
                    if( obj.FullObjectID != compareInstance.FullObjectID && CommonValidation.StringValuesEqual( obj, compareInstance ) )
                {
                    if( showErrors )
                    {
                        ShowErrorMessage( string.Format( ResourceStrings.LoadString( "CANNOT_SAME_AS" ), obj.FullName, compareInstance.FullName ) );
                    }
                    return false;
                }
            }

            // The length check runs only after all nine comparisons pass.
            if( !IsCodeLengthValid( obj, panel ) )
            {
                if( showErrors )
                {
                    ShowErrorMessage( ResourceStrings.LoadString( "CODE_LENGTH_NOT_VALID" ) );
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// The code length must equal the numeric AccessCodeLength setting. With a length of 4,
        /// "123" fails and "1234" passes. A null value passes, an empty string passes, and any
        /// length passes when the setting is not numeric.
        /// </summary>
        private static bool IsCodeLengthValid( IObjectInstance obj, IPanelInstance paneldetails )
        {
            IObjectInstance instance = paneldetails["Simon3x.SpecificCodes.AccessCodeLength"];
            string value;

            if( obj.Value == null )
            {
                value = null;
                return true;
            }

            value = obj.Value.ToString();
            if( CommonValidation.IsNumeric( instance.Value ) )
            {
                int i = Convert.ToInt32( instance.Value );
                // The value.Length > 0 test lets an empty code pass, so a code can be left blank
                // without a length error.
                if( value.Length != i && value.Length > 0 )
                    return false;
                else
                    return true;
            }
            return true;
        }
    }
}
