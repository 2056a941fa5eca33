/*
 * Decides whether one typed character is acceptable for a given row of the new-account form. Panel
 * rows look up the property definition for the current panel type through the workflow's alias
 * table, then defer to that property's pattern restriction. They handle both the PanelDefinition
 * interface model and the PanelDefinition2 class model. Customer and phone rows test the character
 * against fixed regular expressions. Any exception during lookup or testing leaves the character
 * accepted.
 */
using System;
using EDUIWorkflowInterfaces;
using EDUI;
using System.Windows.Forms;

namespace EDUI
{
    public partial class frmAccountNew2
    {
        /// <summary>
        /// Returns true unless a specific rule rejects the character, so rows without a rule, and
        /// unlisted rows, accept every key.
        /// </summary>
        protected bool ValidateObjectKeyChar(ROWIDS intVal, char keyChar)
        {
            // Starts as true so that a missing restriction, an unrecognised definition type, or a
            // swallowed exception all end in acceptance.
            bool isValid = true;

            try
            {

                // Shared by the four panel cases; each overwrites these before use.
                object propInstance = null;
                PanelDefinition.IValueRestrictions restrictions = null;
                switch (intVal)
                {
                    case ROWIDS.ROWID_PANEL_ACCOUNT:
                        // The property is found by alias plus panel type, and its PropID is passed
                        // to PanelDetails; the account row uses the name alias.
                        propInstance = PanelDetails(Workflow.PropertyAliases[PROPERTY_ALIAS.ALIAS_NAME, NewAccount.Panel.Type].PropID);

                        // The interface model is tried first and needs non-null Restrictions;
                        // otherwise the PanelDefinition2 class is tried, and if neither matches,
                        // isValid stays true.
                        if (propInstance is PanelDefinition.IObjectInstance && ((PanelDefinition.IObjectInstance)propInstance).Restrictions != null)
                        {
                            restrictions = ((PanelDefinition.IObjectInstance)propInstance).Restrictions;

                            // Only pattern restrictions are checked per keystroke; any other
                            // restriction type leaves the character accepted.
                            if (restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.RESTRICTION_PATTERN)
                                isValid = ((PanelDefinition.IStringPattern)restrictions.Restriction).ValidateChar(keyChar);
                        }
                        else if (propInstance is PanelDefinition2.CObjectInstance)
                        {
                            // Uses dynamic member access. If the restriction is not a
                            // CRestrictionPattern, the as-cast yields null and the call throws,
                            // which the catch absorbs, so the key is accepted.
                            if (((dynamic)propInstance).Restriction.Type == PanelDefinition2.RESTRICTION_TYPE.RESTRICTION_PATTERN)
                                isValid = (((dynamic)propInstance).Restriction as PanelDefinition2.CRestrictionPattern).ValidateChar(keyChar);
                        }


                        break;

                    case ROWIDS.ROWID_PANEL_REVISION:
                        // Same lookup and checks as the account row, but keyed by the type alias.
                        propInstance = PanelDetails(Workflow.PropertyAliases[PROPERTY_ALIAS.ALIAS_TYPE, NewAccount.Panel.Type].PropID);

                        if (propInstance is PanelDefinition.IObjectInstance && ((PanelDefinition.IObjectInstance)propInstance).Restrictions != null)
                        {
                            restrictions = ((PanelDefinition.IObjectInstance)propInstance).Restrictions;

                            if (restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.RESTRICTION_PATTERN)
                                isValid = ((PanelDefinition.IStringPattern)restrictions.Restriction).ValidateChar(keyChar);
                        }
                        else if (propInstance is PanelDefinition2.CObjectInstance)
                        {
                            if (((dynamic)propInstance).Restriction.Type == PanelDefinition2.RESTRICTION_TYPE.RESTRICTION_PATTERN)
                                isValid = (((dynamic)propInstance).Restriction as PanelDefinition2.CRestrictionPattern).ValidateChar(keyChar);
                        }


                        break;

                    // This row has no per-character rule.
                    case ROWIDS.ROWID_PANEL_ACCOUNT_EXT:
                        isValid = true;
                        break;

                    case ROWIDS.ROWID_PANEL_DOWNLOADER_CODE:
                        // Same pattern check, keyed by the location alias.
                        propInstance = PanelDetails(Workflow.PropertyAliases[PROPERTY_ALIAS.ALIAS_LOCATION, NewAccount.Panel.Type].PropID);

                        if (propInstance is PanelDefinition.IObjectInstance && ((PanelDefinition.IObjectInstance)propInstance).Restrictions != null)
                        {
                            restrictions = ((PanelDefinition.IObjectInstance)propInstance).Restrictions;

                            if (restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.RESTRICTION_PATTERN)
                                isValid = ((PanelDefinition.IStringPattern)restrictions.Restriction).ValidateChar(keyChar);
                        }
                        else if (propInstance is PanelDefinition2.CObjectInstance)
                        {
                            if (((dynamic)propInstance).Restriction.Type == PanelDefinition2.RESTRICTION_TYPE.RESTRICTION_PATTERN)
                                isValid = (((dynamic)propInstance).Restriction as PanelDefinition2.CRestrictionPattern).ValidateChar(keyChar);
                        }
                        break;

                    case ROWIDS.ROWID_PANEL_DEALER_CODE:
                        // Same pattern check, keyed by the dealer code alias.
                        PROPERTY_ALIAS property = PROPERTY_ALIAS.ALIAS_DEALER_CODE;
                        propInstance = PanelDetails(Workflow.PropertyAliases[property, NewAccount.Panel.Type].PropID);

                        if (propInstance is PanelDefinition.IObjectInstance && ((PanelDefinition.IObjectInstance)propInstance).Restrictions != null)
                        {
                            restrictions = ((PanelDefinition.IObjectInstance)propInstance).Restrictions;

                            if (restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.RESTRICTION_PATTERN)
                                isValid = ((PanelDefinition.IStringPattern)restrictions.Restriction).ValidateChar(keyChar);
                        }
                        else if (propInstance is PanelDefinition2.CObjectInstance)
                        {
                            if (((dynamic)propInstance).Restriction.Type == PanelDefinition2.RESTRICTION_TYPE.RESTRICTION_PATTERN)
                                isValid = (((dynamic)propInstance).Restriction as PanelDefinition2.CRestrictionPattern).ValidateChar(keyChar);
                        }

                        break;

                    case ROWIDS.ROWID_PANEL_PHONE:
                        // The regex sees a one-character string, so the {0,24} bound never limits
                        // length here; it only tests membership in digits and - # , * : . For
                        // example, '7' or '#' give true and 'a' gives false.
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^[0-9\-\#\,\*\:\.]{0,24}$");
                        break;

                    case ROWIDS.ROWID_PANEL_TEMPLATE:
                        // Template and folder rows accept any key.
                        isValid = true;
                        break;

                    case ROWIDS.ROWID_FOLDER:
                        isValid = true;
                        break;

                    case ROWIDS.ROWID_COMMENT:
                        // A single character always matches except '\n', because '.' excludes
                        // newline; so '\n' is rejected while control keys such as backspace pass.
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^.{0,49}$");
                        break;

                    // Account information
                    case ROWIDS.ROWID_CUSTOMER_ACCOUNT:
                        // Account and name rows use the same any-character-but-newline test; the
                        // 49 bound has no effect on one character.
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^.{0,49}$");
                        break;

                    case ROWIDS.ROWID_CUSTOMER_LASTNAME:
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^.{0,49}$");
                        break;

                    case ROWIDS.ROWID_CUSTOMER_MIDDLE_INITIAL:
                        // Only an ASCII letter passes; digits, punctuation and control characters
                        // such as backspace give false.
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^[A-Za-z]{0,1}$");
                        break;

                    case ROWIDS.ROWID_CUSTOMER_FIRSTNAME:
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^.{0,49}$");
                        break;

                    case ROWIDS.ROWID_CUSTOMER_ADDRESS_STREET:
                        // Street, city, state, country and zip differ only in their upper bounds,
                        // which cannot matter for a single character.
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^.{0,59}$");
                        break;

                    case ROWIDS.ROWID_CUSTOMER_ADDRESS_CITY:
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^.{0,29}$");
                        break;

                    case ROWIDS.ROWID_CUSTOMER_ADDRESS_STATE:
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^.{0,14}$");
                        break;

                    case ROWIDS.ROWID_CUSTOMER_ADDRESS_COUNTRY:
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^.{0,29}$");
                        break;

                    case ROWIDS.ROWID_CUSTOMER_ADDRESS_ZIP:
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^.{0,9}$");
                        break;

                    case ROWIDS.ROWID_CUSTOMER_PHONE:
                        // Unlike the panel phone row, this set omits ':' and '.', so those keys
                        // are rejected for customer phone and fax.
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^[0-9\-\#\,\*]{0,23}$");
                        break;

                    case ROWIDS.ROWID_CUSTOMER_FAX:
                        isValid = System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(keyChar), @"^[0-9\-\#\,\*]{0,23}$");
                        break;


                    // Unlisted rows keep the initial true.
                    default:
                        break;
                }

            }

            catch (Exception)
            {
            }

            // Also reached after a caught exception, carrying whatever isValid held at that point
            // (true unless already changed).
            return isValid;
        }
    }
}
