/*
 * Loads, migrates and saves the application's settings object. A lazily cached static accessor
 * calls GetSettings. That method either imports an older resx file from a registry-named folder,
 * saves the result and deletes that file, or reads the settings file in the common application
 * data folder, falling back to defaults. The settings path is computed once by a static field
 * initializer, which may also move an older config file out of the program folder. Saving writes
 * directly when running as administrator; otherwise it starts the same executable elevated with a
 * /savesettings argument and waits for it.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EDUIRes;
using CommonObjects;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace EDUIConfig
{
	
	/// <summary>
	/// Keeps one shared settings instance per process, loaded on the first read of the property.
	/// </summary>
	public class EDUIConfigManager
	{
		private static EDUIConfig config;

		public static EDUIConfig EDUIConfig
		{
			get
			{
				// A null result from GetSettings leaves the cache empty, so the next read tries
				// loading again.
				if (config == null)
				{
					config = global::EDUIConfig.EDUIConfig.GetSettings();
				}
				return config;
			}
		}
	}
	/// <summary>
	/// The defaults set in the constructor are what callers get whenever no settings file exists or
	/// reading fails.
	/// </summary>
	[Serializable]
	public class EDUIConfig
	{
		public bool EventLogging { get; set; }
		public int MaxCreateAccounts { get; set; }
		public int JobCreatedByOption { get; set; }
		public int MaxDisplayAccounts { get; set; }
		public Int32 GridColor { get; set; }
		public Int32 RowStatusColor { get; set; }
		public int CommMonitorDuration { get; set; }
		public DevSessionSettings CommunicatorSetting {get; set;}
		public EDUIConfig ()
		{
			EventLogging = true;
			MaxCreateAccounts = 999;
			JobCreatedByOption = 0;
			MaxDisplayAccounts = 500;
			// Colors are stored as ARGB integers so they serialize as plain numbers.
			GridColor = System.Drawing.Color.LemonChiffon.ToArgb();
			RowStatusColor = System.Drawing.Color.Red.ToArgb();
			CommMonitorDuration = 10;
		    JobExpiryDays = 1; //Job expires after 1 day
		    
		    TcpListeningPort = 32000;
		    PingServer = "panelhub.example:8080";
            PingRestServer = "https://panelhub.example";
		    FirmwareServer = "https://fws.panelhub.example:8080/firmware/Upgrades";

		    CommunicatorSetting = new DevSessionSettings();
		}

        public int JobExpiryDays { get; set; }

        public int TcpListeningPort { get; set; }

        public string PingServer { get; set; }

        public string PingRestServer { get; set; }

        public string FirmwareServer { get; set; }

        /// <summary>
        /// Reads values by fixed row position in the Data table: row 3 gives MaxCreateAccounts, row
        /// 7 JobCreatedByOption, and row 8 MaxDisplayAccounts only when there are more than eight
        /// rows. On any failure it shows a message box, and fields not yet read keep their current
        /// values.
        /// </summary>
        internal void ImportOldSettings()
		{
			//Check if we have an old config file to import in
			try
			{
				
				string sUserPath = GetPanelsDirectory() + "\\EDUIConfig.resx";
				DataSet data = null; 
					
				data = new DataSet(); 
				// Clearing the read-only flag lets GetSettings delete the file after importing,
				// since File.Delete throws on read-only files.
				FileAttributes fileAttributes = File.GetAttributes(sUserPath);
				if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					File.SetAttributes(sUserPath, fileAttributes & ~FileAttributes.ReadOnly);
				}
				data.ReadXml(sUserPath, XmlReadMode.ReadSchema);
				this.MaxCreateAccounts = Convert.ToInt32(data.Tables["Data"].Rows[3][1].ToString());
				this.JobCreatedByOption = Convert.ToInt32(data.Tables["Data"].Rows[7][1].ToString());
				if (data.Tables["Data"].Rows.Count > 8)
					this.MaxDisplayAccounts = Convert.ToInt32(data.Tables["Data"].Rows[8][1].ToString());
			}
			catch (FileNotFoundException) 
			{
				MessageBox.Show(ResourceStrings.LoadString("FRMEDUICONF_CNFFILE") + " ( EDUIConfig.resx) " + ResourceStrings.LoadString("FRMEDUICONF_MSSNG") + GetPanelsDirectory() + ResourceStrings.LoadString("FRMEDUICONF_FOLD"), 
					"EDUIConfig", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			} 
			catch (Exception ex)
			{
				MessageBox.Show("Error reading config file: " + ex.Message, "EDUIConfig", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
		}

		/// <summary>
		/// Returns an empty string when the key or its Panels value is absent, leaving callers with
		/// a path that starts with a backslash.
		/// </summary>
		internal static string GetPanelsDirectory()
		{
			RegistryKey EngKey = Registry64Bit.LocalMachine.OpenSubKey(@"SOFTWARE\TorriTec");
			if (EngKey != null)
				return (string)EngKey.GetValue("Panels", "");
			
			return "";
		}

		/// <summary>
		/// Computed once, when the class is first used, so any file move in GetDefaultFileName
		/// happens at that moment.
		/// </summary>
		private static string m_SettingsFile = GetDefaultFileName();
		internal static string GetDefaultFileName()
		{
			// An old EDUI.config beside the assembly is moved to EDUI.settings under common data.
			// If the move fails, the old file is deleted instead. The common-data path is returned
			// in every case.
			string sOldFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "EDUI.config");
			if (File.Exists(sOldFile))
			{
				//Move a settings file from the program folder to the shared data folder
				try
				{
					string sDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TorriTec\EDUI");
					if (!Directory.Exists(sDataDir))
						Directory.CreateDirectory(sDataDir);
				}
				catch (Exception)
				{

				}
				// A failed directory creation is ignored; the move then fails and falls through to
				// the delete.
				try
				{
					File.Move(sOldFile, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TorriTec\EDUI\EDUI.settings"));
				}
				catch (Exception)
				{
					if (File.Exists(sOldFile))
						File.Delete(sOldFile);
				}
			}
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TorriTec\EDUI\EDUI.settings");
		}

		/// <summary>
		/// An old resx file takes priority: its values are imported, saved to the settings file,
		/// and the resx is removed so later calls read the settings file.
		/// </summary>
		public static EDUIConfig GetSettings()
		{
			try
			{
				string sUserPath = EDUIConfig.GetPanelsDirectory() + "\\EDUIConfig.resx";

				if (File.Exists(sUserPath))
				{
					EDUIConfig config = new EDUIConfig();
                    config.ImportOldSettings();
                    // These override whatever ImportOldSettings read.
                    config.MaxDisplayAccounts = 500;
                    config.GridColor = System.Drawing.Color.LemonChiffon.ToArgb();
                    config.CommMonitorDuration = 10;
                    config.SaveSettings();
                    try
					{
						System.IO.File.Delete(sUserPath);
					}
					catch (Exception)
					{

					}
					return config;
				}
				else
				{
					if (m_SettingsFile != "")
					{
						// A missing file yields defaults; a deserialization error falls to the
						// catch below, which also yields defaults.
						if (File.Exists(m_SettingsFile))
							return SerializationHelper.Deserialize<EDUIConfig>(m_SettingsFile);
						else
							return new EDUIConfig();
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("EDUIConfig.GetSettings; Failed to read xml: " + ex.Message);
				return new EDUIConfig();
			}
			return null;
		}

		/// <summary>
		/// Returns true when a save was attempted, not whether it succeeded, since the elevated
		/// path reports no result.
		/// </summary>
		public bool SaveSettings()
		{
			if (m_SettingsFile != "")
			{
				//If not admin we need to run a process as elevated! 
				if (!EnvironmentEx.IsAdministrator())
				{
					ElevateAndSaveSettings();
				}
				else
				{
					SaveSettings(m_SettingsFile);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Existing file deletion errors are ignored so serialization still runs.
		/// </summary>
		private bool SaveSettings(string filename)
		{
			if (!Directory.Exists(Path.GetDirectoryName(filename)))
				Directory.CreateDirectory(Path.GetDirectoryName(filename));
			try
			{
				File.Delete(filename);
			}
			catch (Exception)
			{

			}
			SerializationHelper.Serialize(filename, this);
			return true;
		}

		/// <summary>
		/// Writes a temp copy, then reruns this executable with /savesettings and the quoted path,
		/// using runas on OS major version 6 or later to request elevation. If the user declines,
		/// the Win32Exception is traced and nothing is saved.
		/// </summary>
		private void ElevateAndSaveSettings()
		{
			string filePath = Path.Combine(System.IO.Path.GetTempPath(), "EDUI.settings");
			SaveSettings(filePath);
			Process process = new Process();
			process.StartInfo.Arguments = "/savesettings \"" + filePath + "\"";			
			if (System.Environment.OSVersion.Version.Major >= 6)
			{
				process.StartInfo.Verb = "runas";
			}
			process.StartInfo.UseShellExecute = true;
			process.StartInfo.FileName = Process.GetCurrentProcess().MainModule.FileName;
			try
			{
				process.Start();
				// Waiting matters because the finally block deletes the temp file the child
				// process reads.
				process.WaitForExit();
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
				Trace.WriteLine("EDUIConfig.ElevateAndSaveSettings; Elevated save not started: " + ex.Message);
			}
			finally
			{
				File.Delete(filePath);
			}
		}
	}
}
