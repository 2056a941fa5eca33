/*
 * Chooses a job processor for a protocol by resolving a fixed, ordered list of types by
 * assembly-qualified name, reading each one's static SupportedProtocolIDs and constructing the
 * first that contains protocol.ID. List order decides between types claiming the same ID; null
 * means no match.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Runtime.InteropServices;

using DeviceLib;
using DeviceMap;
using DeviceMap.Loader;

using BridaFen.Enterprise.Downloader.Communications;
namespace BridaFen.Enterprise.Downloader.Jobs.Processor
{
	[
	ComVisible(true),
	Guid("7F5AB052-E07F-4c3d-82EE-F039E6DF5776"),
	ClassInterface(ClassInterfaceType.None)
	]
	public class CJobProcessorFactory:IJobProcessorFactory
	{
		public CJobProcessorFactory()
		{
		}
		public IJobProcessor CreateInstance(IDevSession devSession, IProtocol protocol, IJobProcessorCallbacks callbacks, CDeviceMapLoader DeviceMapLoader)
		{
			List<string> l_Classesidentifiers=new List<string>();

            l_Classesidentifiers.Add("BridaFen.Enterprise.Downloader.Jobs.TaltaTec.CTaltaTec,BridaFen.Enterprise.Downloader.Jobs.TaltaTec");			
			l_Classesidentifiers.Add("BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor.CNX_JobProcessor,BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor");			
            l_Classesidentifiers.Add("BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.CA_JobProcessor, BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor");	          

			for (int i = 0; i < l_Classesidentifiers.Count; i++)
			{
				// Type.GetType returns null if the assembly or type cannot be resolved, so a
				// processor that cannot be loaded is skipped.
				Type l_Type = Type.GetType(l_Classesidentifiers[i]);

				if ( l_Type != null)
				{
                    StringCollection l_SC = l_Type.InvokeMember("SupportedProtocolIDs", BindingFlags.GetProperty, null, null, null) as StringCollection;
                    if (l_SC.Contains(protocol.ID))
					{
						// Each processor type needs a public constructor taking these four
						// arguments in this order.
						return (IJobProcessor) Activator.CreateInstance(l_Type, new object[] { devSession, protocol, callbacks, DeviceMapLoader});
					}
				}
			}

			return null;
		}
	}
}
