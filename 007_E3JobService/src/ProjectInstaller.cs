using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace E3JobService
{
	/// <summary>
	/// Registers the service with the Windows service manager when E3JobService /install runs
	/// ManagedInstallerClass over this assembly, and removes it on /uninstall.
	/// </summary>
	[RunInstaller(true)]
	public class ProjectInstaller : Installer
	{
		public ProjectInstaller()
		{
			ServiceProcessInstaller processInstaller = new ServiceProcessInstaller();
			processInstaller.Account = ServiceAccount.LocalSystem;
			ServiceInstaller serviceInstaller = new ServiceInstaller();
			serviceInstaller.ServiceName = "E3JobServer";
			serviceInstaller.StartType = ServiceStartMode.Automatic;
			Installers.AddRange(new Installer[] { processInstaller, serviceInstaller });
		}
	}
}
