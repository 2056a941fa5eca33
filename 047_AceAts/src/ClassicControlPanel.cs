using System;
using Ace.Utilities;

namespace Ace.Ats
{
	/// <summary>
	/// A classic control panel: messages are sent to it directly, or through it to the RAS and DGP
	/// devices on its LAN (<see cref="AtsRasDevice"/>, <see cref="AtsDgpDevice"/>,
	/// <see cref="AtsUnitBroadcast"/> take it as their parent).
	/// </summary>
	public class ClassicControlPanel : ISender, INotifier, IAtsLanFinder
	{
		private readonly InternalClassicPanel panel;
		private readonly EventDispatcher eventDispatcher;

		internal ClassicControlPanel(InternalClassicPanel panel)
		{
			this.panel = panel;
			this.eventDispatcher = EventDispatcher.Create(this);
			panel.SetupEventDispatcher(this.eventDispatcher);
		}

		/// <summary>Gets the panel address the frames carry.</summary>
		public int Address
		{
			get { return panel.GetAddress(); }
		}

		/// <summary>Gets or sets which devices the keep-alive polls.</summary>
		public ClassicPollingMode PollingMode
		{
			get { return panel.PollingMode; }
			set { panel.PollingMode = value; }
		}

		/// <summary>Gets or sets the keep-alive (poll) settings.</summary>
		public PingSettings PingSettings
		{
			get { return panel.PingSettings; }
			set { panel.PingSettings = value; }
		}

		/// <summary>Gets or sets the factory that decodes events; it must be of the panel's protocol.</summary>
		public IMessageFactory EventMessageFactory
		{
			get { return panel.EventMessageFactory; }
			set { panel.EventMessageFactory = value; }
		}

		/// <summary>Gets or sets the encryption key; only the extended addressing mode encrypts.</summary>
		public byte[] EncryptionKey
		{
			get { return panel.GetEncryptionKey(); }
			set { panel.SetEncryptionKey(value); }
		}

		/// <summary>Gets the channel the panel is open on, or null.</summary>
		public ICommunicationChannel Channel
		{
			get { return panel.Channel; }
		}

		/// <summary>Starts communication over the channel; with <paramref name="owe"/> Close disposes it.</summary>
		public void Open(ICommunicationChannel channel, bool owe)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");
			panel.Open(channel, owe);
		}

		/// <summary>Stops communication; a pending send fails.</summary>
		public void Close()
		{
			panel.Close();
		}

		public IAsyncResult BeginSend(IMessage message, int timeout, int retries, AsyncCallback callback, object state)
		{
			return Utilities.StartAsyncSend<IPacketsSender>(panel.ProtocolType, new PacketSenderClassic(panel), message, timeout, retries, callback, state);
		}

		public IMessage EndSend(IAsyncResult asyncResult)
		{
			return AtsLanDevice.EndSend(asyncResult);
		}

		public void AddListener(IListener listener)
		{
			eventDispatcher.AddListener(listener);
		}

		public void RemoveListener(IListener listener)
		{
			eventDispatcher.RemoveListener(listener);
		}

		IPacketsSender IAtsLanFinder.GetAtsLanSend(AtsLanDeviceType type, int address)
		{
			return new PacketSenderUnit(panel, type, address);
		}

		IPacketsSender IAtsLanFinder.GetAtsLanPost(AtsLanDeviceType type, int address)
		{
			return new PacketSenderPost(panel, type, address);
		}

		int IAtsLanFinder.GetProtocolType()
		{
			return panel.ProtocolType;
		}

		/// <summary>
		/// Standard and multidrop panels take a fixed address, zero-address panels answer on any
		/// address (the given one is not used), extended panels take a 17-bit address.
		/// </summary>
		internal static InternalClassicPanel CreateInternalClassicPanel(ClassicAddressingMode mode, int address, int protocolType)
		{
			switch (mode)
			{
				case ClassicAddressingMode.Standard:
					CheckAddress(address, InternalStandardPanel.MinimumAddress, InternalStandardPanel.MaximumAddress);
					return new InternalStandardPanel(protocolType, address);
				case ClassicAddressingMode.Zero:
					return new InternalStandardPanel(protocolType, null);
				case ClassicAddressingMode.Extended:
					CheckAddress(address, InternalExtendedPanel.MinimumAddress, InternalExtendedPanel.MaximumAddress);
					return new InternalExtendedPanel(protocolType, address);
				case ClassicAddressingMode.Multidrop:
					CheckAddress(address, InternalMultidropPanel.MinimumAddress, InternalMultidropPanel.MaximumAddress);
					return new InternalMultidropPanel(protocolType, address);
				default:
					throw new ArgumentOutOfRangeException("mode", mode, Resources.TheValueIsNotSupported);
			}
		}

		private static void CheckAddress(int address, int minimum, int maximum)
		{
			if (address < minimum || address > maximum)
				throw new ArgumentOutOfRangeException("address", address, Resources.TheValueIsOutOfRange);
		}
	}
}
