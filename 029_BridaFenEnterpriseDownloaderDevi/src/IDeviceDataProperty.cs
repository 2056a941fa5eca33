using System;
using DeviceMap;
using RemotingJobServer;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.MemoryTools;

namespace BridaFen.Enterprise.Downloader.DeviceData
{
	public interface
		IDeviceDataProperty
	{
		PROPERTYACTION Action { get; set; }

		/// <summary>
		/// Holds one of the ACTIONRESULT codes for the last set or read.
		/// </summary>
		int ActionResult { get; set; }
		// This member holds the results of the last
		// set/read transaction, see ACTIONRESULT.

		string ID { get; } // properties ID attribute

		string Name { get; } // property's name, the Id's right most node

		string ParentID { get; set; } // property's parent's ID

		bool IsProtected { get; set; }

		bool IsVerified { get; set; }
		// Set to true for the property once it has been successfully
		// SET to the device by the downloader.
		// Because it will be false for all properties other than
		// those used for device detection (by design) we don't
		// have to do anything to get that desired behavior.

		string MapType { get; } // the string representing the map type, "Simple", "Memory", or "Procedure" for now

		string DataType { get; } // link to this DMPs datatype, may differ from the ExternalDataType because of
		// attributes

		DeviceMapProperty DeviceMapProperty { get; }

		object Value { get; set; }
		// store and retrieve the Meta ID value

		string StringValue { get; set; }
		// store and retrieve as string


		bool CopyFromMemory( IByteArray memory, ref object val,
							 IMapAttributes attributes, int itemBitSize, string strDataTypeName );

		/// <summary>
		/// Implementations return false on failure; the procedure property turns that false into an
		/// ApplicationException.
		/// </summary>
		bool CopyToMemory( object val, IByteArray memory, IMapAttributes attributes, int itemBitSize,
							   string strDataTypeName );
	}

	public interface
		IMemoryDeviceProperty
		: IDeviceDataProperty
	{
		/// <summary>
		/// Raw buffer the value is copied to and from; memory blocks are transferred into and out
		/// of it.
		/// </summary>
		IByteArray Memory
		{
			get;
			set;
		}

		IMemoryBlockActions MemoryBlocks
		{
			get;
		}
	}

	public interface
		IProcedureDeviceProperty
		: IDeviceDataProperty
	{
		string ProcName { get; }

		/// <summary>
		/// When false, the memory overloads below return false without converting anything.
		/// </summary>
		bool IsMemoryMapped { get; }

		DeviceMap.MemoryMaps ProcMemory { get; }

		/// <summary>
		/// Position of this property among the procedure's parameters, paired with
		/// ProcPropertyName.
		/// </summary>
		int ProcPropertyIndex { get; }

		string ProcPropertyName { get; }

		bool ValueToMemory( object val, IMemoryBlockAction memory ); // returns true if successful
		bool ValueFromMemory( IMemoryBlockAction memory, ref object val ); // returns true if successful
	}
}
