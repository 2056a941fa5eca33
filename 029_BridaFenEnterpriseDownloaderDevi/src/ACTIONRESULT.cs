/*
 * Integer result codes for a property's last set or read transaction.
 */
namespace BridaFen.Enterprise.Downloader.DeviceData
{
	public static class
		ACTIONRESULT
	{
		public static readonly int FAILED = -2;
		public static readonly int NONE = -1;
		/// <summary>
		/// Only SUCCESS is zero; the other two codes are negative.
		/// </summary>
		public static readonly int SUCCESS = 0;
	}
}
