/*
 * Sends each log message to every registered ILogger target and also to System.Diagnostics.Trace.
 * FileLogTarget is one such target: it appends lines to a .log file and keeps a single backup once
 * the file reaches 10 MB. LogManager.Write gives every target the raw message and ignores any
 * target that throws, so the remaining targets still run. It then prefixes Error and Fatal
 * messages and writes a timestamped trace line tagged with the thread name, or the managed thread
 * id if the thread has no name. Targets only receive messages after they are registered through
 * Add.
 */
using System;
using System.Linq;
using System.IO;

namespace E3JobService
{
	public interface ILogger
	{
		bool IsDebugEnabled { get; }

		bool IsInfoEnabled { get; }

		bool IsWarningEnabled { get; }

		bool IsErrorEnabled { get; }

		bool IsFatalEnabled { get; }

		void Write(LogLevel level, string message);
	}

	/// <summary>
	/// The declared order matters: FileLogTarget enables every level at or above its threshold, so
	/// Debug is lowest and Fatal highest.
	/// </summary>
	public enum LogLevel
	{
		Debug,

		Info,

		Warning,

		Error,

		Fatal
	}

	public class LogManager
	{
		private LogManager()
		{ }
		/// <summary>
		/// A static list shared by all callers, holding ILogger instances that Write casts back.
		/// </summary>
		private static System.Collections.ArrayList m_logTargets = new System.Collections.ArrayList();

		public static void Add(ILogger logTarget)
		{
			m_logTargets.Add(logTarget);
		}

		public static void Clear()
		{
			m_logTargets.Clear();
		}

		public static void Write(LogLevel level, string message)
		{
			for (int i = 0; i < m_logTargets.Count; i++)
			{
				try
				{
					(m_logTargets[i] as ILogger).Write(level, message);
				}
				catch
				{}
			}

			// These prefixes only reach the Trace line, because targets were given the unprefixed
			// message and add their own.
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

	public class FileLogTarget : ILogger
	{
		string m_FileName = "";

		string m_Path = "";

		LogLevel m_level = LogLevel.Fatal;

		public FileLogTarget(string outputPath, string baseFileName, LogLevel level)
		{
			m_Path = outputPath;
			m_FileName = baseFileName;
			m_level = level;
		}
		
		#region ILogger Members

		public bool IsDebugEnabled
		{
			get
			{
				return IsLevelEnabled(LogLevel.Debug);
			}
		}

		public bool IsInfoEnabled
		{
			get
			{
				return IsLevelEnabled(LogLevel.Info);
			}
		}

		public bool IsWarningEnabled
		{
			get
			{
				return IsLevelEnabled(LogLevel.Warning);
			}
		}

		public bool IsErrorEnabled
		{
			get
			{
				return IsLevelEnabled(LogLevel.Error);
			}
		}

		public bool IsFatalEnabled
		{
			get
			{
				return IsLevelEnabled(LogLevel.Fatal);
			}
		}

		/// <summary>
		/// With m_level = Warning, the Warning, Error and Fatal levels pass, while Debug and Info
		/// do not.
		/// </summary>
		private bool IsLevelEnabled(LogLevel level)
		{
			if (level >= m_level)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// With an empty path, the base name is used as given, without ".log" appended.
		/// </summary>
		private string GetFileName()
		{
			if (m_Path.Length > 0)
			{
				return System.IO.Path.Combine(m_Path, m_FileName + ".log");
			}

			return m_FileName;
		}

		/// <summary>
		/// "svc.log" at or over maxSize bytes becomes "svc.log_Backup.log" in the same directory,
		/// replacing any earlier backup.
		/// </summary>
		internal static void EnsureFileSize(string path, long maxSize)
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
                // Serializes writers on this target so rotation and append cannot interleave.
                lock (this)
                {
                    EnsureFileSize(GetFileName(), 10485760);   //10MB

                    // Append creates the file again after rotation has moved it away; errors
                    // thrown here are outside the try below.
                    using (System.IO.FileStream fstrm = System.IO.File.Open(GetFileName(),
                                                          System.IO.FileMode.Append,
                                                          System.IO.FileAccess.Write))
                    {
                        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fstrm))
                        {
                            try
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

                                // Unlike the Trace line, an unnamed thread gives empty brackets
                                // here.
                                sw.Write(ts + " [" + System.Threading.Thread.CurrentThread.Name + "]   " + message + System.Environment.NewLine);

                                return;
                            }
                            catch
                            {
                                return;   //eat exceptions, we don't care
                            }
                        }
                    }
                }
            }
        }
	}
	#endregion
}
