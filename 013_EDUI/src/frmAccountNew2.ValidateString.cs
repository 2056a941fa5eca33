/*
 * Checks text typed into a row of the new-account form against limits chosen by the row's ROWIDS
 * value. For the account, downloader and dealer rows it finds the panel property for the current
 * panel type through Workflow.PropertyAliases and PanelDetails. It then rejects text longer than
 * that property's maxLength when its restriction is a string pattern, handling both the
 * PanelDefinition and PanelDefinition2 object models. Other rows use fixed regular expressions
 * that cap length and allowed characters. The two Validate overloads pass a value straight to the
 * object instance's own Validate.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using EDUIWorkflowInterfaces;

using Microsoft.VisualBasic;

using PanelDefinition;

using PanelDefinition2;

using DispID = System.Runtime.InteropServices.DispIdAttribute;

namespace EDUI
{
	// Methods and properties related to New Panel window
	public partial class frmAccountNew2 : Form
	{
		protected bool ValidateObjectString(ROWIDS intVal, string FullText)
		{
			// Starts true, so rows not listed, panel objects of neither model and restrictions
			// that are not string patterns all pass.
			bool rowval = true;

			// Any exception is swallowed below, and the method then returns rowval as it stood,
			// which is still true unless a check already set it false.
			try {
				dynamic objP;
				PanelDefinition.IValueRestrictions objCR;
				switch (intVal) {
					case ROWIDS.ROWID_PANEL_ACCOUNT:
						rowval = true;
						// The alias and panel type give a PropID; the result is held as dynamic
						// because it may belong to either object model.
						objP = PanelDetails(Workflow.PropertyAliases[PROPERTY_ALIAS.PROP_ALIAS_ACCOUNT, NewAccount.Panel.Type].PropID);
						if (objP is PanelDefinition.IObjectInstance) {
							objCR = (objP as PanelDefinition.IObjectInstance).Restrictions;
							// validate length: maxLength
							if (objCR.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.STRING_PATTERN) {
								PanelDefinition.IStringPattern sp;
								sp = (PanelDefinition.IStringPattern)objCR.Restriction;
								// With maxLength 8, "12345678" passes and "123456789" fails.
								if (FullText.Length > sp.maxLength) {
									rowval = false;
								}
							}
						} else if (objP is PanelDefinition2.CObjectInstance) {
							// Restriction is read through dynamic dispatch; if the as-cast below
							// yields null, reading maxLength throws, the catch swallows it and the
							// row passes.
							if (objP.Restriction.Type == PanelDefinition2.RESTRICTION_TYPE.STRING_PATTERN) {
								int length = FullText.Length;
								if (length > (objP.Restriction as PanelDefinition2.CRestrictionPattern).maxLength) {
									rowval = false;
								}
							}
						}
						break;
					case ROWIDS.ROWID_PANEL_ACCOUNT_EXT:
						rowval = true;
						break;
					case ROWIDS.ROWID_PANEL_DOWNLOADER_CODE:
						// Same length check as the account row, using the downloader alias.
						objP = PanelDetails(Workflow.PropertyAliases[PROPERTY_ALIAS.PROP_ALIAS_DOWNLOADER,NewAccount.Panel.Type].PropID);
						if (objP is PanelDefinition.IObjectInstance) {
							objCR = (objP as PanelDefinition.IObjectInstance).Restrictions;
							// validate length: maxLength
							if (objCR.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.STRING_PATTERN) {
								PanelDefinition.IStringPattern sp;
								sp = (PanelDefinition.IStringPattern)objCR.Restriction;
								if (FullText.Length > sp.maxLength) {
									rowval = false;
								}
							}
						} else if (objP is PanelDefinition2.CObjectInstance) {
							if (objP.Restriction.Type == PanelDefinition2.RESTRICTION_TYPE.STRING_PATTERN) {
								int length = FullText.Length;
								if (length > (objP.Restriction as PanelDefinition2.CRestrictionPattern).maxLength) {
									rowval = false;
								}
							}
						}
						break;
					case ROWIDS.ROWID_PANEL_DEALER_CODE:
						// Same length check again, using the dealer alias.
						objP = PanelDetails(Workflow.PropertyAliases[PROPERTY_ALIAS.PROP_ALIAS_DEALER,NewAccount.Panel.Type].PropID);
						if (objP is PanelDefinition.IObjectInstance) {
							objCR = (objP as PanelDefinition.IObjectInstance).Restrictions;
							// validate length: maxLength
							if (objCR.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.STRING_PATTERN) {
								PanelDefinition.IStringPattern sp;
								sp = (PanelDefinition.IStringPattern)objCR.Restriction;
								if (FullText.Length > sp.maxLength) {
									rowval = false;
								}
							}
						} else if (objP is PanelDefinition2.CObjectInstance) {
							if (objP.Restriction.Type == PanelDefinition2.RESTRICTION_TYPE.STRING_PATTERN) {
								int length = FullText.Length;
								if (length > (objP.Restriction as PanelDefinition2.CRestrictionPattern).maxLength) {
									rowval = false;
								}
							}
						}
						break;
					case ROWIDS.ROWID_PANEL_PHONE:
						// phone numbers are limited to 0-9, -, #, *, :, comma, and period
						rowval = Regex.IsMatch(FullText, "^[0-9\\-\\#\\,\\*\\:\\.]{0,24}$");
						break;
					case ROWIDS.ROWID_PANEL_TEMPLATE:
						rowval = true;
						break;
					case ROWIDS.ROWID_FOLDER:
						rowval = true;
						break;
					case ROWIDS.ROWID_COMMENT:
						// The dot does not match a newline by default, so text with an embedded
						// line break fails; the other free-text rows follow the same pattern with
						// their own caps.
						rowval = Regex.IsMatch(FullText, "^.{0,50}$");
						break;
					case ROWIDS.ROWID_CUSTOMER_ACCOUNT:
						rowval = Regex.IsMatch(FullText, "^.{0,50}$");
						break;
					case ROWIDS.ROWID_CUSTOMER_LASTNAME:
						rowval = Regex.IsMatch(FullText, "^.{0,50}$");
						break;
					case ROWIDS.ROWID_CUSTOMER_MIDDLE_INITIAL:
						// Passes only an empty string or one ASCII letter.
						rowval = Regex.IsMatch(FullText, "^[A-Za-z]{0,1}$");
						break;
					case ROWIDS.ROWID_CUSTOMER_FIRSTNAME:
						rowval = Regex.IsMatch(FullText, "^.{0,50}$");
						break;
					case ROWIDS.ROWID_CUSTOMER_ADDRESS_STREET:
						rowval = Regex.IsMatch(FullText, "^.{0,60}$");
						break;
					case ROWIDS.ROWID_CUSTOMER_ADDRESS_CITY:
						rowval = Regex.IsMatch(FullText, "^.{0,30}$");
						break;
					case ROWIDS.ROWID_CUSTOMER_ADDRESS_STATE:
						rowval = Regex.IsMatch(FullText, "^.{0,15}$");
						break;
					case ROWIDS.ROWID_CUSTOMER_ADDRESS_COUNTRY:
						rowval = Regex.IsMatch(FullText, "^.{0,30}$");
						break;
					case ROWIDS.ROWID_CUSTOMER_ADDRESS_ZIP:
						rowval = Regex.IsMatch(FullText, "^.{0,10}$");
						break;
					case ROWIDS.ROWID_CUSTOMER_PHONE:
						// phone numbers are limited to 0-9, -, #, *, and comma
						rowval = Regex.IsMatch(FullText, "^[0-9\\-\\#\\,\\*]{0,24}$");
						break;
					case ROWIDS.ROWID_CUSTOMER_FAX:
						// phone numbers are limited to 0-9, -, #, *, and comma
						rowval = Regex.IsMatch(FullText, "^[0-9\\-\\#\\,\\*]{0,24}$");
						break;
				}
			} catch (Exception) {
			}
			return rowval;
		}
		protected bool Validate(IObjectInstance obj, dynamic val)
		{
			// Whether the value is accepted depends entirely on the instance's own Validate rule.
			return obj.Validate(val);
		}
		protected bool Validate(CObjectInstance obj, dynamic val)
		{
			// The same delegation for the PanelDefinition2 model, chosen when the caller holds a
			// CObjectInstance.
			return obj.Validate(val);
		}
	}
}
