/*
 * Adds two design-time properties to menus and controls on a form and applies them at run time.
 * HasSecurityProperty is a string kept in one hashtable and PropertyVal a CSecurityObject kept in
 * another, both keyed by the component itself. DetermineSecurityEnabledState goes through every
 * component that has a HasSecurityProperty entry. When that entry is exactly "True" and a
 * CSecurityObject is stored, it enables the component if any flag set in the object matches a
 * right ID the user holds. Secure.SecurityEnableComponent reads the same string, passing it on as
 * a role name.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WinAuth
{
    /// <summary>
    /// These attributes make the designer offer PropertyVal and HasSecurityProperty on each
    /// extendable component, backed by the Get and Set method pairs below.
    /// </summary>
    [ProvideProperty("PropertyVal", typeof(Component))]
    [ProvideProperty("HasSecurityProperty", typeof(Component))]
    public class SecurityExtender : System.ComponentModel.Component, IExtenderProvider {
        private System.ComponentModel.Container components;

        /// <summary>
        /// Maps each component to its CSecurityObject; SetPropertyVal adds entries and removes one
        /// when given null.
        /// </summary>
        private Hashtable roleTexts;
        /// <summary>
        /// Maps each component to its HasSecurityProperty string; its keys are the components
        /// DetermineSecurityEnabledState visits.
        /// </summary>
        private Hashtable HasProperty;

        public SecurityExtender()
        {
            InitializeComponent();

            //create the hash tables to hold the security settings.
            roleTexts = new Hashtable();
            HasProperty = new Hashtable();
        }
        /// <summary>
        /// The container of designer components is disposed only on the explicit disposal path,
        /// before the base Component cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ( disposing ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Menus and controls can be extended; anything else gets no added properties.
        /// </summary>
        bool System.ComponentModel.IExtenderProvider.CanExtend(System.Object target)
        {
            if((target is Menu || target is Control) && !(target is SecurityExtender))
                return true;
            else
                return false;

        }

        [DefaultValue("")]
        public string GetHasSecurityProperty(Component c)
        {
            // A component never given a value yields null from the hashtable lookup, not the
            // declared default of an empty string.
            return (string)HasProperty[c];
        }

        public void SetHasSecurityProperty(Component component, string value)
        {
            // A null value returns before storing, so whatever entry the component already had is
            // kept.
            if(value == null)
            {
                value = "False";
                return;
            }

            HasProperty[component] = value;
        }

        [DefaultValue("")]
        public CSecurityObject GetPropertyVal(Component c)
        {
            return (CSecurityObject)roleTexts[c];   //get a specific control value.
        }

        /// <summary>
        /// Removing rather than storing null keeps the table free of empty entries; GetPropertyVal
        /// then returns null and the component cannot be enabled by DetermineSecurityEnabledState.
        /// </summary>
        public void SetPropertyVal(Component component, CSecurityObject value)
        {
            if(value == null)
            {
                //remove the entry from the hash if it's null.
                roleTexts.Remove(component);
                return;
            }
            roleTexts[component] = value;
        }

        /// <summary>
        /// Takes the user's rights as an enumerable of IUserRight and only ever turns components
        /// on: one that does not qualify keeps whatever Enabled state it already had.
        /// </summary>
        public void DetermineSecurityEnabledState(EDUIWorkflowInterfaces.IUserRights oUserRights)
        {
            try
            {

            // Components registered only through SetPropertyVal are not reached, because the loop
            // walks the HasProperty keys.
            foreach (Component theComponent in HasProperty.Keys)
            {
                // Reset per component. The string comparison that follows is exact and
                // case-sensitive, so "true" or "TRUE" leave the component unchanged.
                bool bIsEnabled = false;

                //Does the component have the property set?
                if (GetHasSecurityProperty(theComponent) == "True")
                {
                    //get the security settings that are linked to that
                    //particular component.

                    CSecurityObject oSecurityObject = GetPropertyVal(theComponent);

                    if (oSecurityObject != null)
                    {
                        // Each flag in turn scans the rights for its ID, and every later check is
                        // skipped once one has matched. Example: with JobAccess and ViewJobs set
                        // and rights {41, 51}, the job scan finds no 5 and the ViewAccounts check
                        // is skipped because that flag is false. The ViewJobs scan then finds 51,
                        // so the component is enabled and ViewTemplates and AccountCreator are not
                        // checked.
                        if (oSecurityObject.SystemAccess == true)
                        {
                            foreach (EDUIWorkflowInterfaces.IUserRight oUserRight in oUserRights)
                            {
                                if (oUserRight.ID == 1)
                                {
                                    bIsEnabled = true;
                                    break;
                                }
                            }
                        }

                        if ((oSecurityObject.AccountAccess == true) && (bIsEnabled == false))
                        {
                            foreach (EDUIWorkflowInterfaces.IUserRight oUserRight in oUserRights)
                            {
                                if (oUserRight.ID == 4)
                                {
                                    bIsEnabled = true;
                                    break;
                                }
                            }
                        }

                        if ((oSecurityObject.JobAccess == true) && (bIsEnabled == false))
                        {
                            foreach (EDUIWorkflowInterfaces.IUserRight oUserRight in oUserRights)
                            {
                                if (oUserRight.ID == 5)
                                {
                                    bIsEnabled = true;
                                    break;
                                }
                            }
                        }

                        if ((oSecurityObject.TemplateAccess == true) && (bIsEnabled == false))
                        {
                            foreach (EDUIWorkflowInterfaces.IUserRight oUserRight in oUserRights)
                            {
                                if (oUserRight.ID == 6)
                                {
                                    bIsEnabled = true;
                                    break;
                                }
                            }
                        }

                        if ((oSecurityObject.LimitedSystemAccess == true) && (bIsEnabled == false))
                        {
                            foreach (EDUIWorkflowInterfaces.IUserRight oUserRight in oUserRights)
                            {
                                if (oUserRight.ID == 11)
                                {
                                    bIsEnabled = true;
                                    break;
                                }
                            }
                        }

                        if ((oSecurityObject.ViewAccounts == true) && (bIsEnabled == false))
                        {
                            foreach (EDUIWorkflowInterfaces.IUserRight oUserRight in oUserRights)
                            {
                                if (oUserRight.ID == 41)
                                {
                                    bIsEnabled = true;
                                    break;
                                }
                            }
                        }

                        if ((oSecurityObject.ViewJobs == true) && (bIsEnabled == false))
                        {
                            foreach (EDUIWorkflowInterfaces.IUserRight oUserRight in oUserRights)
                            {
                                if (oUserRight.ID == 51)
                                {
                                    bIsEnabled = true;
                                    break;
                                }
                            }
                        }

                        if ((oSecurityObject.ViewTemplates == true) && (bIsEnabled == false))
                        {
                            foreach (EDUIWorkflowInterfaces.IUserRight oUserRight in oUserRights)
                            {
                                if (oUserRight.ID == 61)
                                {
                                    bIsEnabled = true;
                                    break;
                                }
                            }
                        }

                        // The last check; a component reaching the end with no match is left as it
                        // was.
                        if ((oSecurityObject.AccountCreator == true) && (bIsEnabled == false))
                        {
                            foreach (EDUIWorkflowInterfaces.IUserRight oUserRight in oUserRights)
                            {
                                if (oUserRight.ID == 72)
                                {
                                    bIsEnabled = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                //set the enabled state of the control
                if (bIsEnabled)
                {
                    // The first listed type the component matches decides which Enabled setter is
                    // used; a component matching none is left unchanged.
                    if (theComponent is Control)
                    {
                        ((Control)theComponent).Enabled = true;
                    }
                    else if (theComponent is ToolBar)
                    {
                        ((ToolBar)theComponent).Enabled = true;
                    }
                    else if (theComponent is ToolBarButton)
                    {
                        ((ToolBarButton)theComponent).Enabled = true;
                    }
                    else if (theComponent is MenuItem)
                    {
                        ((MenuItem)theComponent).Enabled = true;
                    }
                    else if (theComponent is ToolStripItem)
                    {
                        ((ToolStripItem)theComponent).Enabled = true;
                    }
                }
            }
            }
            catch (Exception exc)
            {
                // Any exception ends the pass for all remaining components and is shown to the
                // user with its message and stack trace instead of propagating.
                MessageBox.Show(exc.Message + ": " + exc.StackTrace);
            }
        }
    }
}
