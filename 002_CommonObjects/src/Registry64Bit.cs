/*
 * Exposes the six root registry hives opened through the 64-bit registry view, so that lookups
 * reach the 64-bit keys even from a 32-bit process, where the usual Registry fields would be
 * redirected.
 */
using Microsoft.Win32;

namespace CommonObjects
{
    public static class Registry64Bit
    {
        public readonly static RegistryKey ClassesRoot;
        public readonly static RegistryKey CurrentConfig;
        public readonly static RegistryKey CurrentUser;
        public readonly static RegistryKey LocalMachine;
        public readonly static RegistryKey PerformanceData;
        public readonly static RegistryKey Users;

        /// <summary>
        /// All six keys are opened once, on first use of the class, and kept for the life of the
        /// process; nothing here closes them.
        /// </summary>
        static Registry64Bit()
        {
            CurrentUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
            LocalMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            ClassesRoot = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
            Users = RegistryKey.OpenBaseKey(RegistryHive.Users, RegistryView.Registry64);
            PerformanceData = RegistryKey.OpenBaseKey(RegistryHive.PerformanceData, RegistryView.Registry64);
            CurrentConfig = RegistryKey.OpenBaseKey(RegistryHive.CurrentConfig, RegistryView.Registry64);
        }
    }
}
