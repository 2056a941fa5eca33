/*
 * Declares the COM-exposed factory contract that picks and builds a job processor for a device
 * session and protocol.
 */
using System.Runtime.InteropServices;

using DeviceLib;
using DeviceMap;
using DeviceMap.Loader;

using BridaFen.Enterprise.Downloader.Communications;

namespace BridaFen.Enterprise.Downloader.Jobs.Processor
{
	[
	InterfaceType(ComInterfaceType.InterfaceIsDual),
	Guid("A2D31848-2D59-4ab9-848C-F02B91C77A7C")
	]
	public interface IJobProcessorFactory
	{
		/// <summary>
		/// CJobProcessorFactory returns null when no processor matches.
		/// </summary>
		IJobProcessor CreateInstance(IDevSession devSession, IProtocol protocol, IJobProcessorCallbacks callbacks, CDeviceMapLoader DeviceMapLoader);
	}
}
