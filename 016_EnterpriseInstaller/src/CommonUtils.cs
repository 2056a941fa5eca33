using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace EnterpriseInstaller
{
    /// <summary>
    /// Database, service, file and registry helpers of the installer. Database access uses Windows
    /// authentication against SQL Server.
    /// </summary>
    internal static class CommonUtils
    {
        private const int ServiceTimeoutSeconds = 60;

        #region Database
        /// <summary>
        /// SqlClient connection string with Windows authentication. Pooling is off so that no
        /// connection stays open on a database that is detached or renamed later.
        /// </summary>
        internal static string GetConnectionString(string serverName, string databaseName)
        {
            return "Integrated Security=SSPI;Pooling=false;Persist Security Info=False;Initial Catalog=" + databaseName + ";Data Source=" + serverName;
        }

        private static IDbConnection CreateConnection(string serverName, string databaseName, bool useOleDb)
        {
            if (useOleDb)
            {
                return new OleDbConnection("Provider=SQLOLEDB;Integrated Security=SSPI;Persist Security Info=False;Initial Catalog=" + databaseName + ";Data Source=" + serverName);
            }
            return new SqlConnection(GetConnectionString(serverName, databaseName));
        }

        /// <summary>
        /// True when a connection to the database opens, through the OLE DB provider (as ADO
        /// clients connect) or through SqlClient.
        /// </summary>
        public static bool CanOpenDBConnection(string serverName, string databaseName, bool useOleDb)
        {
            try
            {
                using (IDbConnection conn = CreateConnection(serverName, databaseName, useOleDb))
                {
                    conn.Open();
                    conn.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                LogSetupMessage(string.Format("Cannot open database '{0}' on '{1}': {2}", databaseName, serverName, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// True when the server lists the database.
        /// </summary>
        public static bool DatabaseExists(string serverName, string databaseName, bool useOleDb)
        {
            try
            {
                using (IDbConnection conn = CreateConnection(serverName, "master", useOleDb))
                {
                    conn.Open();
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = useOleDb ? "SELECT DB_ID(?)" : "SELECT DB_ID(@name)";
                        IDbDataParameter p = cmd.CreateParameter();
                        p.ParameterName = "@name";
                        p.DbType = DbType.String;
                        p.Value = databaseName;
                        cmd.Parameters.Add(p);
                        object result = cmd.ExecuteScalar();
                        return result != null && result != DBNull.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                LogSetupMessage(string.Format("Cannot look for database '{0}' on '{1}': {2}", databaseName, serverName, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// True when the SQL Server service is installed and the server answers.
        /// </summary>
        public static bool DBServerExists(string serviceName, string serverName)
        {
            bool exists, canStop;
            ServiceExists(serviceName, out exists, out canStop);
            if (!exists)
                return false;
            return CanOpenDBConnection(serverName, "master", false);
        }

        /// <summary>
        /// The DBVersion of the E3 database (first column of E3_GetPreferences), or "0.0" when it
        /// cannot be read.
        /// </summary>
        public static string GetE3Version(string serverName)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(GetConnectionString(serverName, "E3")))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand("EXECUTE E3.dbo.E3_GetPreferences", conn))
                    {
                        object version = cmd.ExecuteScalar();
                        if (version != null && version != DBNull.Value && Convert.ToString(version).Trim().Length > 0)
                            return Convert.ToString(version).Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                LogSetupMessage(ResourceStrings.LoadString("EI_MSG_ERRREADING_DBVERSION") + ex.Message);
            }
            return "0.0";
        }

        /// <summary>
        /// Detaches a database through master. Returns false, after logging, on any error.
        /// </summary>
        public static bool DetachDatabase(string serverName, string dbName)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(GetConnectionString(serverName, "master")))
                {
                    conn.Open();
                    DetachDatabase(dbName, conn);
                    conn.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                LogSetupMessage(string.Format("Detach of database '{0}' on '{1}' failed: {2}", dbName, serverName, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Detaches a database on an open connection to master. Errors are thrown to the caller.
        /// </summary>
        public static bool DetachDatabase(string dbName, SqlConnection conn)
        {
            using (SqlCommand cmd = new SqlCommand("sp_detach_db", conn))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@dbname", dbName);
                cmd.ExecuteNonQuery();
            }
            LogSetupMessage(string.Format("Database '{0}' detached", dbName));
            return true;
        }
        #endregion

        #region Services
        /// <summary>
        /// exists: the service is installed; canStop: it is running and accepts a stop.
        /// </summary>
        public static void ServiceExists(string serviceName, out bool exists, out bool canStop)
        {
            exists = false;
            canStop = false;
            try
            {
                foreach (ServiceController sc in ServiceController.GetServices())
                {
                    if (string.Compare(sc.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        exists = true;
                        canStop = sc.Status == ServiceControllerStatus.Running && sc.CanStop;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogSetupMessage(string.Format("Cannot list services: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Starts the service unless it runs already, and waits until it runs. True when it runs.
        /// </summary>
        public static bool StartService(string serviceName)
        {
            try
            {
                using (ServiceController sc = new ServiceController(serviceName))
                {
                    if (sc.Status != ServiceControllerStatus.Running)
                    {
                        if (sc.Status != ServiceControllerStatus.StartPending)
                            sc.Start();
                        sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(ServiceTimeoutSeconds));
                    }
                    LogSetupMessage(string.Format("Service '{0}' running", serviceName));
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogSetupMessage(string.Format("Cannot start service '{0}': {1}", serviceName, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Stops the service and waits until it has stopped. True when it is stopped.
        /// </summary>
        public static bool StopService(string serviceName)
        {
            try
            {
                using (ServiceController sc = new ServiceController(serviceName))
                {
                    if (sc.Status != ServiceControllerStatus.Stopped)
                    {
                        if (sc.Status != ServiceControllerStatus.StopPending)
                            sc.Stop();
                        sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(ServiceTimeoutSeconds));
                    }
                    LogSetupMessage(string.Format("Service '{0}' stopped", serviceName));
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogSetupMessage(string.Format("Cannot stop service '{0}': {1}", serviceName, ex.Message));
                return false;
            }
        }
        #endregion

        #region Files
        /// <summary>
        /// Full path of the first file of that name in the folder (and below it when recursive),
        /// or "" when there is none or the folder cannot be read.
        /// </summary>
        public static string SearchForFile(string path, string fileName, bool recursive)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                    return "";
                string[] files = Directory.GetFiles(path, fileName,
                    recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                if (files.Length > 0)
                    return files[0];
            }
            catch (Exception ex)
            {
                LogSetupMessage(string.Format("Search for '{0}' in '{1}' failed: {2}", fileName, path, ex.Message));
            }
            return "";
        }

        /// <summary>
        /// Copies the files matching the pattern from the top of sourcePath into destinationPath.
        /// A file that fails is logged and the others are still copied.
        /// </summary>
        public static void CopyFiles(string sourcePath, string destinationPath, string searchPattern, bool overwrite)
        {
            if (string.IsNullOrEmpty(sourcePath) || !Directory.Exists(sourcePath))
                return;

            foreach (string file in Directory.GetFiles(sourcePath, searchPattern))
            {
                try
                {
                    if (!Directory.Exists(destinationPath))
                        Directory.CreateDirectory(destinationPath);
                    string target = Path.Combine(destinationPath, Path.GetFileName(file));
                    File.Copy(file, target, overwrite);
                    LogSetupMessage(string.Format("Copied '{0}' to '{1}'", file, target));
                }
                catch (Exception ex)
                {
                    LogSetupMessage(string.Format("Copy of '{0}' failed: {1}", file, ex.Message));
                }
            }
        }

        /// <summary>
        /// Deletes a folder with everything in it, read-only files included. Errors are logged.
        /// </summary>
        public static void DeleteTree(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                    return;
                foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                }
                Directory.Delete(path, true);
            }
            catch (Exception ex)
            {
                LogSetupMessage(string.Format("Failed to delete '{0}': {1}", path, ex.Message));
            }
        }

        /// <summary>
        /// Path of the setup log, in the temp folder.
        /// </summary>
        public static string SetupLogPath
        {
            get { return Path.Combine(Path.GetTempPath(), "EnterpriseInstaller.log"); }
        }

        /// <summary>
        /// Appends a time-stamped line to the setup log. Logging never fails the setup.
        /// </summary>
        public static void LogSetupMessage(string message)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message;
            Trace.WriteLine(line);
            try
            {
                File.AppendAllText(SetupLogPath, line + Environment.NewLine);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the exit code that Windows Installer records in the MSDE setup log
        /// ("MainEngineThread is returning N"); the last one wins. 0 when the log has none.
        /// </summary>
        public static int ParseMsdeExitCode(string logPath)
        {
            int exitCode = 0;
            Regex returning = new Regex(@"MainEngineThread is returning (\d+)", RegexOptions.IgnoreCase);
            foreach (string line in File.ReadAllLines(logPath))
            {
                Match m = returning.Match(line);
                if (m.Success)
                {
                    exitCode = Convert.ToInt32(m.Groups[1].Value);
                }
            }
            return exitCode;
        }
        #endregion

        #region Registry
        /// <summary>
        /// A registry value, or defaultValue when the key or value is missing.
        /// </summary>
        public static object GetRegistryValue(RegistryKey root, string subKey, string valueName, object defaultValue)
        {
            try
            {
                using (RegistryKey key = root.OpenSubKey(subKey))
                {
                    if (key != null)
                        return key.GetValue(valueName, defaultValue);
                }
            }
            catch (Exception ex)
            {
                LogSetupMessage(string.Format("Cannot read registry '{0}\\{1}': {2}", subKey, valueName, ex.Message));
            }
            return defaultValue;
        }
        #endregion
    }
}
