using System;
using System.Security.Principal;

namespace CommonObjects
{
    public static class EnvironmentEx
    {
        /// <summary>
        /// True when the current user is in the Administrators role (root under Mono).
        /// </summary>
        public static bool IsAdministrator()
        {
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }

    public static class MachineName
    {
        public static string GetMachineName()
        {
            return Environment.MachineName;
        }
    }
}
