using DeviceMap;
using RemotingJobServer;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.MemoryTools;

namespace BridaFen.Enterprise.Downloader.DeviceData
{
	public interface
		IDeviceDataMap
	{
		string ID { get; }

		string TypeID { get; } // May not be used in later versions!

		string Revision { get; set;
		} // May not be used in later versions!

		/// <summary>
		/// The indexer is keyed by property ID and returns the wrapped value, not the property
		/// object.
		/// </summary>
		object this[ string ID ] { get; set; } // returns the value wrapped by IDeviceDataProperty

		string get_StringValue( string ID );
		// returns the string representation of the property value

		IMemoryBlockActions MemoryBlocks { get; }

		/// <summary>
		/// Block size the optimized block actions are grouped by.
		/// </summary>
		int OptimizedBlockSize { get; set; }

		IMemoryBlockActions OptimizedMemoryBlockActions { get; }
		// returns the IMemoryBlocks that makeup the data map so they can build a memory map

		CDeviceDataProperties Properties { get; }

		/// <summary>
		/// Holds only the properties reached through device procedures, a subset kept apart from
		/// Properties.
		/// </summary>
		CDeviceDataProperties ProcedureMappedProperties { get; }

		DeviceMap.DeviceMap DeviceMapDefinition { get; }
	}
}
