using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace E4CommServerService
{
	/// <summary>
	/// Registers the service with the Windows service manager when E4CommServerService /install runs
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
			serviceInstaller.ServiceName = "E4CommServerService";
			serviceInstaller.StartType = ServiceStartMode.Automatic;
			Installers.AddRange(new Installer[] { processInstaller, serviceInstaller });
		}
	}
}
