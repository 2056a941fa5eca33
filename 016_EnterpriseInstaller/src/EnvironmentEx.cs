using System;

namespace EnterpriseInstaller
{
    /// <summary>
    /// Folder and process-width lookups that Environment.SpecialFolder does not name the same way.
    /// </summary>
    internal static class EnvironmentEx
    {
        internal enum SpecialFolderEx
        {
            ProgramFiles,
            ProgramFilesX86
        }

        public static bool Is64BitProcess()
        {
            return IntPtr.Size == 8;
        }

        public static string GetFolderPath(SpecialFolderEx folder)
        {
            if (folder == SpecialFolderEx.ProgramFilesX86)
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        }
    }
}
