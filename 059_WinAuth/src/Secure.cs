/*
 * Walks a Windows Forms component tree and, for each menu item, sets Enabled by whether the
 * current Windows user belongs to the role named by that item's HasSecurityProperty value in the
 * given SecurityExtender. The role is prefixed with the domain part of the user's login name
 * before the check. Every Control visited gets an EnabledChanged handler, which repeats the walk
 * from that control. The handler uses the extender remembered in a static field, so the last
 * extender passed in is the one all handlers use.
 */
using System;
using System.Windows.Forms;
using System.Security.Principal;

namespace WinAuth
{
    public class Secure
    {
        private static SecurityExtender _securityExtender;
        /// <summary>
        /// Private constructor: the class is used only through its static members.
        /// </summary>
        private Secure()
        {
        }

        public static void SecurityEnableComponent(System.ComponentModel.Component c, SecurityExtender sr)
        {
            _securityExtender = sr;
            String sRoleName = sr.GetHasSecurityProperty(c);

            // The handler is removed before it is added, so a control holds it once however
            // often it is visited (c_EnabledChanged visits it again).
            if(c is System.Windows.Forms.Control)
            {
                ((Control)c).EnabledChanged -= new System.EventHandler (c_EnabledChanged);
                ((Control)c).EnabledChanged +=
                    new System.EventHandler (c_EnabledChanged);
            }

            // Children are walked only for a ContainerControl, through its Controls, or for a
            // Menu, which includes MenuItem and so reaches submenus; any other control is handled
            // on its own.
            if(c is System.Windows.Forms.ContainerControl)
            {
                ContainerControl cc = (ContainerControl)c;
                if(cc.Controls.Count > 0)
                {
                    foreach(Control theControl in cc.Controls )
                    {
                        SecurityEnableComponent(theControl, sr);
                    }
                }
            }
            else if (c is System.Windows.Forms.Menu)
            {
                Menu cMenu = (Menu)c;
                if(cMenu.MenuItems.Count > 0)
                {
                    foreach(MenuItem theMenuItem in cMenu.MenuItems)
                    {
                        SecurityEnableComponent(theMenuItem, sr);
                    }
                }
            }
            // Only the empty string skips the role check, and only MenuItem components have their
            // state changed; other components are visited just for the walk and the handler
            // wiring.
            if(sRoleName != "")
            {
                if(IsCurrentUserInRole(sRoleName))
                {
                    if(c is MenuItem)
                        ((MenuItem)c).Enabled = true;
                }
                else
                {
                    if(c is MenuItem)
                        ((MenuItem)c).Enabled = false;
                }
            }
        }
        //security section
        //check whether the current user belongs to the role.
        private static bool IsCurrentUserInRole(string sRoleName)
        {
            WindowsIdentity theIdentity = WindowsIdentity.GetCurrent();

            System.Security.Principal.WindowsPrincipal oWindowsPrincipal = new WindowsPrincipal(theIdentity);
            string sLoginName = ((System.Security.Principal.IIdentity)theIdentity).Name;
            // A login name without a backslash gives -1 here, and Substring then throws
            // ArgumentOutOfRangeException.
            int iStartPos = sLoginName.IndexOf(@"\");
            string sDomainName = sLoginName.Substring(0, iStartPos);
            string sSecurityString = sDomainName + @"\" + sRoleName;

            return oWindowsPrincipal.IsInRole(sSecurityString);
        }

        //catch the event.
        private static void c_EnabledChanged(object sender, System.EventArgs e)
        {
            // Uses the static extender field, set by the last call to SecurityEnableComponent.
            SecurityEnableComponent((Control)sender, _securityExtender);
        }
    }
}
