/*
 * Checks the text of one account-form field, chosen by its row id, and returns whether it is
 * acceptable. Account number, downloader code, dealer code and revision go through the property
 * alias for the new account's panel type, then PanelDetails, then Validate. Most other fields are
 * checked against a fixed regular expression. The remaining rows always pass. An error box appears
 * only when a property-based check fails.
 */
#pragma warning disable 1591

using System;
using System.Windows.Forms;
using EDUIConfig;
using RemotingJobServer;
using MelraRio;
using EDUIWorkflowInterfaces;
using System.Web;
using System.Management;
using System.Net.NetworkInformation;
using Validation2;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Panels;
using EDUIHelp;


namespace EDUI
{
    public partial class frmAccountNew2 : Form
    {
   /// <summary>
   /// Returns true unless a rule rejects FullText. A row id with no case, or a missing alias or
   /// missing details, leaves the result true.
   /// </summary>
   protected bool ValidateAfterUpdate(ROWIDS intVal, string FullText)
		{
                bool rtnVal = true;
            try
                { 
                // Stays null on the regex and always-true paths. The check after the switch uses
                // this to decide whether to show an error.
                dynamic PanelDetailsTest = null;
            IPropertyAlias PropertyAlias;
           

            switch (intVal)
            {
                case ROWIDS.ROWID_PANEL_ACCOUNT:
                    // An empty account number skips the property check and passes. The
                    // downloader-code, dealer-code and revision cases have no such guard, so empty
                    // text is still passed to Validate there.
                    if (FullText.Length > 0)
					{
                        PropertyAlias = this.Workflow.PropertyAliases[PROPERTY_ALIAS.ACCOUNT_NUMBER, NewAccount.Panel.Type];
                        if (PropertyAlias != null) PanelDetailsTest = PanelDetails(PropertyAlias.PropID);
                        if (PanelDetailsTest != null)
                            {
                            rtnVal = Validate(PanelDetailsTest, FullText); 
                            }
					}
                    break;
                case ROWIDS.ROWID_PANEL_ACCOUNT_EXT:
                   rtnVal = true; 
                    break;
                case ROWIDS.ROWID_PANEL_DOWNLOADER_CODE:
                    PropertyAlias = this.Workflow.PropertyAliases[PROPERTY_ALIAS.DL_ACCESS_CODE, NewAccount.Panel.Type];
                    if (PropertyAlias != null) PanelDetailsTest = PanelDetails(PropertyAlias.PropID);
                    if (PanelDetailsTest != null)
                        {
                        rtnVal =Validate(PanelDetailsTest, FullText); 
                        }
                    break;
                case ROWIDS.ROWID_PANEL_DEALER_CODE:
                    // The dealer-code row looks up the ACCOUNT_NAME alias, so its rule comes from
                    // that property of the panel type.
                    PropertyAlias = this.Workflow.PropertyAliases[PROPERTY_ALIAS.ACCOUNT_NAME, NewAccount.Panel.Type];
                    if (PropertyAlias != null) PanelDetailsTest = PanelDetails(PropertyAlias.PropID);
                    if (PanelDetailsTest != null)
                        {
                        rtnVal =Validate(PanelDetailsTest, FullText); 
                        }
                    break;
                case ROWIDS.ROWID_PANEL_PHONE:
                    // Up to 24 characters from digits and - # , * : . with empty text allowed. For
                    // example, "555-1234:9" passes here but fails the customer phone rule below,
                    // which has no colon or dot.
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^[0-9\\-\\#\\,\\*\\:\\.]{0,24}$");
                    break;
                case ROWIDS.ROWID_PANEL_TEMPLATE:
                    rtnVal = true; 
                    break;
                case ROWIDS.ROWID_FOLDER:
                    rtnVal = true; 
                    break;
                case ROWIDS.ROWID_COMMENT:
                    // Each ^.{0,n}$ rule is a length cap where empty text passes. A 51-character
                    // comment fails this 50-character cap.
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^.{0,50}$");
                    break;
                case ROWIDS.ROWID_CUSTOMER_ACCOUNT:
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^.{0,50}$");
                    break;
                case ROWIDS.ROWID_CUSTOMER_LASTNAME:
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^.{0,50}$");
                    break;
                case ROWIDS.ROWID_CUSTOMER_MIDDLE_INITIAL:
                    // Accepts empty text or a single ASCII letter. Both "ab" and "1" fail.
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^[A-Za-z]{0,1}$");
                    break;
                case ROWIDS.ROWID_CUSTOMER_FIRSTNAME:
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^.{0,50}$");
                    break;
                case ROWIDS.ROWID_CUSTOMER_ADDRESS_STREET:
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^.{0,60}$");
                    break;
                case ROWIDS.ROWID_CUSTOMER_ADDRESS_CITY:
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^.{0,30}$");
                    break;
                case ROWIDS.ROWID_CUSTOMER_ADDRESS_STATE:
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^.{0,15}$");
                    break;
                case ROWIDS.ROWID_CUSTOMER_ADDRESS_COUNTRY:
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^.{0,30}$");
                    break;
                case ROWIDS.ROWID_CUSTOMER_ADDRESS_ZIP:
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^.{0,10}$");
                    break;
                case ROWIDS.ROWID_CUSTOMER_PHONE:
                    // The customer phone and fax rules share this pattern: up to 24 digits or - #
                    // , * characters.
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^[0-9\\-\\#\\,\\*]{0,24}$");
                    break;
                case ROWIDS.ROWID_CUSTOMER_FAX:
                    rtnVal = System.Text.RegularExpressions.Regex.IsMatch(FullText, "^[0-9\\-\\#\\,\\*]{0,24}$");
                    break;
                case ROWIDS.ROWID_PANEL_REVISION:
                    PropertyAlias = this.Workflow.PropertyAliases[PROPERTY_ALIAS.REVISION, NewAccount.Panel.Type];
                    if (PropertyAlias != null) PanelDetailsTest = PanelDetails(PropertyAlias.PropID);
                    if (PanelDetailsTest != null)
                        {
                            rtnVal = Validate(PanelDetailsTest, FullText);
                        }
                    break;
            }

            // Regex failures leave PanelDetailsTest null, so they return false without a message
            // here. A property failure shows the detail's Name and the rejected text in a
            // resource-string error box.
            if ( !rtnVal && PanelDetailsTest != null )
            {
                    MessageBox.Show( string.Format( EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_INVAL"), PanelDetailsTest.Name, FullText ), EDUIRes.ResourceStrings.LoadString("FRMMAIN_CAPTION"), MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
            }
            catch (Exception) 
            {
            }
            // Any exception is swallowed, so the result is whatever rtnVal held at the time. If
            // Validate throws, the result stays true. If the error box throws after a failure, the
            // result is false.
            return rtnVal;
        }
    }
}

#pragma warning restore 1591
