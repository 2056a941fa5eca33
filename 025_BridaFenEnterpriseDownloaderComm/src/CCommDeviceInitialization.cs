/*
 * Empty class whose only constructor takes no arguments and does nothing.
 */
namespace BridaFen.Enterprise.Downloader.Communications
{
	public class CCommDeviceInitialization
	{
		public CCommDeviceInitialization()
		{
		}
	}
}
