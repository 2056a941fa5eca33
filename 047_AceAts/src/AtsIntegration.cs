namespace Ace.Ats
{
	using System;
	using Ace;
	using Ace.Utilities;

	#region Structures

	/// <summary>
	/// Protocol type and address limits of a control panel.
	/// </summary>
	internal struct AdvancedPanelParameters
	{
		/// <summary>
		/// Format identifier of the panel; Utilities.ProtocolTypeAts is the value the ATS code
		/// compares against.
		/// </summary>
		internal int ProtocolType;
		/// <summary>
		/// Highest RAS address the panel accepts; the LAN shell itself only takes RAS addresses 1
		/// to 16.
		/// </summary>
		internal int MaximumRasAddress;
		/// <summary>
		/// Highest DGP address the panel accepts; the LAN shell itself only takes DGP addresses 1
		/// to 15.
		/// </summary>
		internal int MaximumDgpAddress;
	}
	#endregion

	#region Enumerations

	/// <summary>
	/// Identifies the type of device addressed through the LAN shell.
	/// </summary>
	internal enum AtsLanDeviceType
	{
		/// <summary>All devices.</summary>
		Broadcast,

		/// <summary>RAS device.</summary>
		RAS,

		/// <summary>DGP device.</summary>
		DGP,
	}

	/// <summary>
	/// Identifies the classic type of control panel acknowledgement,
	/// and access control readers polling. 
	/// </summary>
	public enum ClassicPollingMode
	{
		/// <summary>
		/// No polling and queue remains active.
		/// </summary>
		Ping,
		None = Ping,

		/// <summary>
		/// Only alarm messages are polled.
		/// </summary>
		Alarm,

		/// <summary>
		/// Only access control readers are polled.
		/// </summary>
		Access,

		/// <summary>
		/// Both types of devices are polled.
		/// </summary>
		Both,
	}

	/// <summary>
	/// Identifies the type of ATS or ATSx classic control panel (CP) or
	/// serial shelf.
	/// </summary>
	public enum ClassicAddressingMode
	{
		/// <summary>Classic control panel.</summary>
		Standard,

		/// <summary>
		/// Classic control panel with an address of zero
		/// (auto-programming mode).
		/// </summary>
		Zero,

		/// <summary>
		/// Classic (supported by ATS2D40 only) or serial shelf
		/// with additional CPs and alarm readers.
		/// </summary>
		Extended,

		/// <summary>
		/// Multidrop mode (address greater than three and passed through
		/// communication settings using Driver property).
		/// </summary>
		Multidrop,
	}
	#endregion

	#region Interfaces

	/// <summary>
	/// Three-phase send contract: BeforeSendingPackets once, then SendPacket any number of times,
	/// then AfterSendingPackets once. The wireless request calls AfterSendingPackets on every path
	/// after Before succeeds, including failures, so the sender can release what Before acquired.
	/// </summary>
	internal interface IPacketsSender
	{
		void BeforeSendingPackets(byte[] packet, AsyncReturn completed);

		/// <summary>
		/// Completes with the reply bytes or an error; timeout and retries are passed through
		/// unchanged.
		/// </summary>
		void SendPacket(byte[] packet, int timeout, int retries, AsyncReturn<byte[]> completed);

		void AfterSendingPackets(byte[] packet, byte[] result, AsyncReturn completed);
	}

	/// <summary>
	/// Supplies senders for one addressed LAN device; Send and Post differ in how the packet is
	/// wrapped, see WrapLanSend and WrapLanPost.
	/// </summary>
	internal interface IAtsLanFinder
	{
		IPacketsSender GetAtsLanSend(AtsLanDeviceType type, int address);

		IPacketsSender GetAtsLanPost(AtsLanDeviceType type, int address);

		int GetProtocolType();
	}

	/// <summary>
	/// Identifies a type able to build messages.
	/// </summary>
	public interface IMessageBuilder
	{
		/// <summary>
		/// Adds given message to the builder.
		/// </summary>
		/// <param name="message">Message to be added or null to close</param>
		/// <param name="limit">Maximum allowed octets already in the builder or zero to join all</param>
		/// <returns>true if the message is added, otherwise false</returns>
		/// <exception cref="ArgumentOutOfRangeException">Given message is incompatible</exception>
		bool Add(IMessage message, int limit);

		/// <summary>
		/// Transforms building output into a single message.
		/// </summary>
		/// <returns>Product of the builder</returns>
		IMessage ToMessage();
	}
	#endregion
}
