using System;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;

namespace EnterpriseInstaller
{
    /// <summary>
    /// State shared by the wizard pages and frmMain: where to install from and to, the chosen
    /// components and what was found on the database server.
    /// </summary>
    internal static class Common
    {
        #region Paths
        /// <summary>
        /// Folder on the setup media, given as the first command-line argument. The database setup,
        /// MDAC, help and Windows Installer packages are looked for there.
        /// </summary>
        public static string SourcePath = "";

        /// <summary>
        /// Components named as the second command-line argument ("UI_CS"), or "".
        /// </summary>
        public static string CommandLineComponents = "";

        /// <summary>
        /// Folder this installer runs from. The UI, job server and comm server setups, the SQL
        /// scripts and the XML folder sit beside it.
        /// </summary>
        public static string CurrentApplicationPath
        {
            get { return Application.StartupPath; }
        }

        /// <summary>
        /// Install folder: the installer runs from its "Install" subfolder (PanelsPage reads
        /// DestinationPath\Install\XML\Panels, the XML folder beside this program), so it is the
        /// parent of CurrentApplicationPath. The component setups install below it.
        /// </summary>
        public static string DestinationPath = Directory.GetParent(CurrentApplicationPath) != null ?
            Directory.GetParent(CurrentApplicationPath).FullName :
            CurrentApplicationPath;
        #endregion

        #region Wizard state
        public static int CurrentPage = 0;
        public static bool InstallComplete = false;
        public static bool AllowNamedInstance = false;
        #endregion

        #region Components
        public static DatabaseAction InstallComponentDatabase = DatabaseAction.DoNothing;
        public static bool InstallComponentDatabaseEngine = false;
        public static bool InstallComponentUI = false;
        public static bool InstallComponentJobServer = false;
        public static bool InstallComponentCommServer = false;
        public static bool ShouldRunConversionUtility = false;
        #endregion

        #region Database server
        public static SqlServerInfo LocalServer = new SqlServerInfo();
        public static SqlServerInfo DestinationServer = new SqlServerInfo();
        public static bool DatabaseITIEDExists = false;
        public static bool DatabaseE3Exists = false;
        public static Version E3VersionInfo = new Version();

        /// <summary>
        /// "MSDE" when the local instance found is the MSDE one on an OS before Vista, else
        /// "SQLEXPRESS". The resource keys EI_SUMMARY_*_MSDE and EI_SUMMARY_*_SQLEXPRESS follow it.
        /// </summary>
        public static string DatabaseEngineType
        {
            get
            {
                if (!IsVista && LocalServer.InstanceName == "EDMSDE2000")
                    return "MSDE";
                return "SQLEXPRESS";
            }
        }

        /// <summary>
        /// Full path of the engine setup for DatabaseEngineType, searched for under SourcePath, or
        /// "" when it is not there.
        /// </summary>
        public static string DatabaseEngineInstallerExe
        {
            get
            {
                string fileName = DatabaseEngineType == "MSDE" ? "MsdeSetup.exe" : "SQLExpressSetup.exe";
                if (string.IsNullOrEmpty(SourcePath))
                    return "";
                return CommonUtils.SearchForFile(SourcePath, fileName, true);
            }
        }

        /// <summary>
        /// True when the Windows login may create databases on DestinationServer.
        /// </summary>
        public static bool IsServerDbCreator
        {
            get { return IsMember(DestinationServer.FullName, "master", "SELECT IS_SRVROLEMEMBER('dbcreator')"); }
        }

        /// <summary>
        /// True when the Windows login is db_owner of E3 on DestinationServer.
        /// </summary>
        public static bool IsDatabaseDbOwner
        {
            get { return IsMember(DestinationServer.FullName, "E3", "SELECT IS_MEMBER('db_owner')"); }
        }

        private static bool IsMember(string serverName, string databaseName, string sql)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(CommonUtils.GetConnectionString(serverName, databaseName)))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        object result = cmd.ExecuteScalar();
                        return result != null && result != DBNull.Value && Convert.ToInt32(result) == 1;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonUtils.LogSetupMessage(string.Format("Role check failed on {0}: {1}", serverName, ex.Message));
                return false;
            }
        }
        #endregion

        #region Machine
        public static Version MdacVersion = null;
        public static Version InternetExplorerVersion = null;

        /// <summary>
        /// Windows Vista or later, where setups are started with the "runas" verb.
        /// </summary>
        public static bool IsVista
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT &&
                    Environment.OSVersion.Version.Major >= 6;
            }
        }
        #endregion
    }
}
