/*
 * Hosts the communication server as a Windows service, and installs or uninstalls that service
 * from the command line. With no arguments the process runs as a service: OnStart sets up file
 * logging, then creates the server and initializes it from a registry key path, and OnStop shuts
 * it down. Both handlers log exceptions instead of rethrowing them, so the service keeps running
 * after a failed start.
 */
using System;
using System.ServiceProcess;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using CommonObjects;
using System.Reflection;
using Microsoft.Win32;
using System.Configuration.Install;

namespace E4CommServerService
{
	public class E4CommServerService : ServiceBase
	{
		private E4CommServer.E4CommServer m_commServer;

		public E4CommServerService()
		{
			InitializeComponent();
		}

		static void Main(string[] args)
		{
			var silent = false;

			// No arguments means the service control manager started the process, not a user.
			if (args.Length == 0)
			{
				System.ServiceProcess.ServiceBase[] ServicesToRun = new System.ServiceProcess.ServiceBase[] { new E4CommServerService() };
				System.ServiceProcess.ServiceBase.Run(ServicesToRun);
			}
			else
			{
				// The silent switch may appear in any position, but the command must be the first
				// argument; for example "/install /silent" installs and hides any error box.
				for (int i = 0; i < args.Length; i++)
				{
					if (args[i].ToLower() == "/silent" || args[i].ToLower() == "-silent")
						silent = true;
				}

				try
				{
					if (args[0].ToLower() == "-install" || args[0].ToLower() == "/install")
					{
						ManagedInstallerClass.InstallHelper(new string[] { Assembly.GetExecutingAssembly().Location });
					}
					else if (args[0].ToLower() == "-uninstall" || args[0].ToLower() == "/uninstall")
					{
						ManagedInstallerClass.InstallHelper(new string[] { "/u", Assembly.GetExecutingAssembly().Location });
					}
					else
					{
						// This message ignores the silent flag, because only the catch block
						// checks it.
						MessageBox.Show("Invalid arguments.  \r\rUsage: E3JobService [/install | /uninstall]", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				catch(Exception e)
				{
					// Only one level of inner exception is appended to the message.
					string error = e.Message;
					if (e.InnerException != null)
						error += "\r--->" + e.InnerException.Message;

					if (!silent)
						MessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			return;
		}

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.ServiceName = "E4CommServerService";
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnStart(string[] args)
		{
			try
			{
				// Logging is set up first so that the start banner and any start exception reach
				// the log file.
				StartLogging();

				LogManager.Write(LogLevel.Always, " ------------ E4CommServerService Started ------------");
				m_commServer = new E4CommServer.E4CommServer();
				m_commServer.Init(@"Software\BRIVIREN Enterprise\E4CommServer");
			}
			catch (Exception e)
			{
				LogManager.Write(LogLevel.Always, "Unexpected exception in E4CommServerService.OnStart.  Error is: " + e.ToString());
			}
		}

		protected override void OnStop()
		{
			try
			{
				// If OnStart failed before the server was assigned, this call throws and the catch
				// below logs it.
				m_commServer.Shutdown();
				LogManager.Write(LogLevel.Always, " ------------ E4CommServerService Stopped ------------");
			}
			catch (Exception e)
			{
				LogManager.Write(LogLevel.Always, "Unexpected exception in E4CommServerService.OnStop.  Error is: " + e.ToString());
			}
		}
		
		private void StartLogging()
		{
			// A failure here is swallowed, so the service still starts without a log file.
			try
			{
				string rootFolderPath = System.AppDomain.CurrentDomain.BaseDirectory;
				// The prefix drops the extension, so a friendly name of "E4CommServerService.exe"
				// gives "E4CommServerService".
				string logFileNamePrefix = Path.GetFileNameWithoutExtension(System.AppDomain.CurrentDomain.FriendlyName);
				LogLevel logLevel = LogLevel.Info;

				FileLogTarget logTarget = new FileLogTarget(rootFolderPath, logFileNamePrefix, logLevel);
				CommonObjects.LogManager.Add(logTarget);
			}
			catch
			{
			}
		}
	}
}
