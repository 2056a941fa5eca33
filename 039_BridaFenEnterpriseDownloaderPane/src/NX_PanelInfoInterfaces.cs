/*
 * Declares the contracts for NX panel account data. An account status groups one control-panel
 * status, composite module, partition and zone statuses, and per-item collections of each,
 * alongside module configuration info and traceability values. The status types pair settable
 * flags with a read-only AnyFaultConditions summary. Several types also carry an integer
 * ActionResult, which the implementations in NX_Panels start at -1.
 */
using System;
using System.Collections.Generic;
using CommonTools.Collections.Interfaces;

namespace BridaFen.Enterprise.Downloader.Panels.NX_Panels
{
	public interface INXAccountStatus
	{
		DateTime StatusTime { get; set; }

		bool AnyFaultConditions { get; }

		/// <summary>
		/// These are single status objects of the same shape as the items in the collections below,
		/// one for each kind.
		/// </summary>
		INXControlPanelStatus ControlPanelStatus { get; }
		INXModuleStatus CompositeModuleStatus { get; }
		INXPartitionStatus CompositePartitionStatus { get; }
		INXZoneStatus CompositeZoneStatus { get; }

		INXModuleStatuses ModuleStatuses { get; }
		INXPartitionStatuses PartitionStatuses { get; }
		INXZoneStatuses ZoneStatuses { get; }
	}

	public interface INXControlPanelStatus
	{
		bool AnyFaultConditions { get; }

		bool LowBattery { get; set; }
		bool BoxTamper { get; set; }
		bool SirenFault { get; set; }
		bool PhoneTrouble { get; set; }
		bool GroundFault { get; set; }
		bool AuxCommFail { get; set; }
		bool OverCurrent { get; set; }
		bool FailToComm { get; set; }
		bool SetTime { get; set; }
		bool ACPowerOff { get; set; }

		int ActionResult { get; set; }
	}

	public interface INXModuleInfo
	{
		int ActionResult { get; set; }

		IDeviceTypeInfo DeviceTypeInfo { get; }
		int Index { get; }
		int DeviceNumber { get; set; }
		string MemoryMapVersion { get; }
		string ConfigString { get; set; }

		bool IsValid { get; }

        NX_TraceabilityValues Traceabililty { get; }
	}

	public interface INXModuleList : IList<INXModuleInfo>
	{
		int ActionResult { get; set; }

		/// <summary>
		/// In NX_ModuleList, this matches against each module's DeviceTypeInfo.ID (the mapped type
		/// ID, not the raw config string) and returns -1 when no module matches.
		/// </summary>
		int IndexOf(string moduleTypeId);
		int IndexOf(string moduleTypeId, int startIndex);
	}

	public interface INXModuleStatus
	{
		bool AnyFaultConditions { get; }

		bool LowBattery { get; set; }
		bool BoxTamper { get; set; }
		bool SirenFault { get; set; }
		bool OverCurrent { get; set; }
		bool ACPowerTrouble { get; set; }
		bool Trouble { get; set; }

		int ActionResult { get; set; }
	}

	/// <summary>
	/// Unlike the partition and zone collections, this is a non-generic ICollection with a
	/// read-only indexer, so it offers no Add or Remove of its own.
	/// </summary>
	public interface INXModuleStatuses : System.Collections.ICollection
	{
		bool AnyFaultConditions { get; }
		INXModuleStatus this[int index] { get; }
	}

	public interface INXPartitionStatus
	{
		bool AnyFaultConditions { get; }

		bool Armed { get; set; }
		bool Instant { get; set; }
		bool Ready { get; set; }
		bool ForceReady { get; set; }
		bool KeypadSounder { get; set; }
		bool Fire { get; set; }
		bool FireTrouble { get; set; }
		bool YelpSiren { get; set; }
		bool SteadySiren { get; set; }
		bool EntryGuard { get; set; }
		bool Chime { get; set; }
		bool Night { get; set; }
	}

	public interface INXPartitionStatuses : IList<INXPartitionStatus>
	{
		bool AnyFaultConditions { get; }
		int ActionResult { get; set; }
	}

	public interface INXZoneStatus
	{
		bool AnyFaultConditions { get; }

		bool Faulted { get; set; }
		bool Shunted { get; set; }
		bool Inhibited { get; set; }
		bool Tamper { get; set; }
		bool Trouble { get; set; }
		bool LowBattery { get; set; }
		bool Lost { get; set; }
		bool Missing { get; set; }
		bool AlarmMemoryFaulted { get; set; }
		bool AlarmMemoryShunted { get; set; }
	}

	public interface INXZoneStatuses : IList<INXZoneStatus>
	{
		bool AnyFaultConditions { get; }
		int ActionResult { get; set; }
	}

	/// <summary>
	/// Adds an ActionResult to named device values; NX_TraceabilityValues implements it and starts
	/// it at -1.
	/// </summary>
	public interface ITraceability : IDeviceValues
	{
		int ActionResult { get; set; }
	}

}
