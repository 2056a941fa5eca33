using System;
using System.IO;

namespace CommonObjects
{
	/// <summary>
	/// Hands each message to every added target and to Trace.
	/// </summary>
	public class LogManager
	{
		private LogManager()
		{ }
		private static System.Collections.ArrayList m_logTargets = new System.Collections.ArrayList();

		public static void Add(ILogger logTarget)
		{
			lock (m_logTargets.SyncRoot)
			{
				m_logTargets.Add(logTarget);
			}
		}

		public static void Clear()
		{
			lock (m_logTargets.SyncRoot)
			{
				m_logTargets.Clear();
			}
		}

		public static int TargetCount
		{
			get { return m_logTargets.Count; }
		}

		public static void Write(LogLevel level, string format, params object[] args)
		{
			Write(level, string.Format(format, args));
		}

		public static void Write(LogLevel level, string message)
		{
			object[] targets;
			lock (m_logTargets.SyncRoot)
			{
				targets = m_logTargets.ToArray();
			}
			for (int i = 0; i < targets.Length; i++)
			{
				// A failing target is skipped so one broken sink cannot stop the others.
				try
				{
					(targets[i] as ILogger).Write(level, message);
				}
				catch
				{}
			}

			if (level == LogLevel.Error)
			{
				message = "**ERROR** " + message;
			}
			if (level == LogLevel.Fatal)
			{
				message = "***FATAL*** " + message;
			}

			System.Diagnostics.Trace.WriteLine(string.Format("{0} [{1}] {2}", 
				DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff"), 
				(string.IsNullOrEmpty(System.Threading.Thread.CurrentThread.Name) ? System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() : System.Threading.Thread.CurrentThread.Name),
				message));
		}
	}

	/// <summary>
	/// Appends to one log file per target, filtered by a minimum level and rolled to a single
	/// backup at 10 MB. AlwaysWrite passes every level.
	/// </summary>
	public class FileLogTarget : ILogger
	{
		string m_FileName = "";

		string m_Path = "";

		LogLevel m_level = LogLevel.Fatal;

		/// <summary>
		/// The folder is created when it does not exist.
		/// </summary>
		public FileLogTarget(string outputPath, string baseFileName, LogLevel level)
		{
			m_Path = outputPath;
			m_FileName = baseFileName;
			m_level = level;
			if (m_Path.Length > 0 && !Directory.Exists(m_Path))
			{
				Directory.CreateDirectory(m_Path);
			}
		}

		#region ILogger Members

		public bool IsDebugEnabled
		{
			get { return IsLevelEnabled(LogLevel.Debug); }
		}

		public bool IsInfoEnabled
		{
			get { return IsLevelEnabled(LogLevel.Info); }
		}

		public bool IsWarningEnabled
		{
			get { return IsLevelEnabled(LogLevel.Warning); }
		}

		public bool IsErrorEnabled
		{
			get { return IsLevelEnabled(LogLevel.Error); }
		}

		public bool IsFatalEnabled
		{
			get { return IsLevelEnabled(LogLevel.Fatal); }
		}

		/// <summary>
		/// A level passes when it is at or above the configured one (Debug &lt; Info &lt; Warning
		/// &lt; Error &lt; Fatal &lt; AlwaysWrite).
		/// </summary>
		private bool IsLevelEnabled(LogLevel level)
		{
			return level >= m_level;
		}

		private string GetFileName()
		{
			if (m_Path.Length > 0)
			{
				return Path.Combine(m_Path, m_FileName + ".log");
			}

			return m_FileName;
		}

		/// <summary>
		/// Only one backup is kept: an older backup is deleted before the full file is moved.
		/// </summary>
		private void EnsureFileSize(string path, long maxSize)
		{
			if (File.Exists(path))
			{
				FileInfo fI = new FileInfo(path);
				if (fI.Length >= maxSize)
				{
					string backupFile = Path.Combine(fI.DirectoryName, fI.Name + "_Backup" + fI.Extension);

					if (File.Exists(backupFile))
					{
						File.Delete(backupFile);
					}

					File.Move(path, backupFile);
				}
			}
		}

		public void Write(LogLevel level, string message)
		{
			if (IsLevelEnabled(level))
			{
				lock (this)
				{
					EnsureFileSize(GetFileName(), 10485760);   //10MB

					using (FileStream fstrm = File.Open(GetFileName(), FileMode.Append, FileAccess.Write))
					using (StreamWriter sw = new StreamWriter(fstrm))
					{
						if (level == LogLevel.Error)
						{
							message = "**ERROR** " + message;
						}
						if (level == LogLevel.Fatal)
						{
							message = "***FATAL*** " + message;
						}

						string ts = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff");

						sw.Write(ts + " [" + System.Threading.Thread.CurrentThread.Name + "]   " + message + Environment.NewLine);
					}
				}
			}
		}
		#endregion
	}
}
