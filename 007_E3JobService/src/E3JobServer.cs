using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Reflection;
using System.Configuration.Install;
using System.ComponentModel;
using System.IO;

using E3Job;

namespace E3JobService
{
	/// <summary>
	/// Service host for the job manager. With arguments it installs or uninstalls itself, and
	/// without them it runs as a Windows service.
	/// </summary>
	public class E3JobServer : System.ServiceProcess.ServiceBase
	{
		#region Private Variables
		private System.ComponentModel.Container components;
		#endregion
		#region Constructor

		public E3JobServer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion
		#region Public Methods
		// The main entry point for the process
		static void Main(string[] args)
		{
			bool bSilent = false;

			if (args.Length > 0)
			{
                bool bE3JobManagerInstalled = false;
				bool bRunning = false;
				ServiceController sc = null;

				// Determine if the E3 Job Server has been installed already.  Also determine if it is
				// currently running.
				try
				{
					// Reading Status throws when no service of this name exists, so the catch
					// below marks it as not installed.
					sc = new ServiceController("E3JobServer");

					if (sc.Status == ServiceControllerStatus.Running)
						bRunning = true;

					bE3JobManagerInstalled = true;
				}
				catch 
				{
					bRunning = false;
					bE3JobManagerInstalled = false;
					sc = null;
				}
                
				// The silent switch may appear at any position, but only the first argument
				// chooses the action.
				for (int x = 0;x < args.Length;x++)
				{
					if (args[x].ToLower() == "/silent"
							|| args[x].ToLower() == "-silent")
					{
						bSilent = true;
					}
				}

                try
				{
					if (args[0].ToLower() == "-install" || args[0].ToLower() == "/install")
					{
						// An existing registration is removed first so the fresh install does not
						// fail on a duplicate service.
						if (bE3JobManagerInstalled)
							ManagedInstallerClass.InstallHelper (new string[] {"/u",
								 Assembly.GetExecutingAssembly().Location});

						ManagedInstallerClass.InstallHelper (new string[] {
							Assembly.GetExecutingAssembly().Location});

						// The service is restarted only if it was running before the reinstall.
						if (bE3JobManagerInstalled && bRunning && sc != null)
							sc.Start();

						return;
					}
					else if (args[0].ToLower() == "-uninstall" || args[0].ToLower() == "/uninstall")
					{
						// Uninstalling a service that is not installed is a quiet no-op.
						if (!bE3JobManagerInstalled)
							return;

						ManagedInstallerClass.InstallHelper (new string[] {"/u",
							 Assembly.GetExecutingAssembly().Location});

						return;
					}
				}
				catch(Exception ex)
				{
					string sErrorMessage = ex.Message;
					int lErrorCode = 0;

					// The native code is read only from a Win32Exception wrapped by the installer,
					// and it stays 0 otherwise.
					if (ex.InnerException != null && ex.InnerException is Win32Exception)
						lErrorCode = ((Win32Exception)ex.InnerException).NativeErrorCode;

					// Check to see if the associated error code is that the service is already installed or
					// not installed
					if (lErrorCode != 1073 && lErrorCode != 1060)	// These are the errors as in MSDN for install and uninstall respectively
						bSilent = false;

					if (ex.InnerException != null)
						sErrorMessage = sErrorMessage + "\r--->" + ex.InnerException.Message;

					// Because of the check above, silent mode hides only the install and uninstall
					// errors, and any other failure is always shown.
					if (!bSilent)
						MessageBox.Show (sErrorMessage, "E3JobServer Error",
							MessageBoxButtons.OK, MessageBoxIcon.Error);

					return;
				}

				// This is reached only when the first argument is neither install nor uninstall.
				MessageBox.Show ("Invalid arguments.  \r\rUsage: E3JobService [/install | /uninstall]",
					"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);					
			}
			else
			{
				// A failure to trim the log is traced and ignored, so the service still starts.
				try
				{
					// Back up old log file
					E3Job.E3JobManager.EnsureFileSize(
						Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "E3JobServer.svclog"),
						10 * 1048576);		// Keep log file under 10MB
				}
				catch (Exception e)
				{
					Trace.WriteLine(e.Message);
				}

				// This blocks until the service control manager stops the service.
				ServiceBase.Run (new E3JobServer());
			}
		}
		#endregion
		#region Protected and Private Methods

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ServiceName = "E3JobServer";
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Set things in motion so your service can do its work.
		/// </summary>
		protected override void OnStart(string[] args)
		{
			E3Job.E3JobManager.StartManager();
		}
 
		/// <summary>
		/// Stop this service.
		/// </summary>
		protected override void OnStop()
		{
			E3Job.E3JobManager.StopManager();
		}

		#endregion
	}
}
