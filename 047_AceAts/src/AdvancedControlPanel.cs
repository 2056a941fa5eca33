using System;
using Ace.Utilities;

namespace Ace.Ats.Advanced
{
	/// <summary>
	/// An advanced (RPC) control panel: SLIP-framed, CRC-checked frames, optionally AES-encrypted,
	/// with a keep-alive ping; RAS and DGP devices are reached through its shell.
	/// </summary>
	public class AdvancedControlPanel : ISender, INotifier, IAtsLanFinder, IDisposable
	{
		private readonly InternalAdvancedPanel panel;
		private readonly EventDispatcher eventDispatcher;
		private bool disposed;

		internal AdvancedControlPanel(AdvancedPanelParameters parameters)
		{
			this.eventDispatcher = EventDispatcher.Create(this);
			this.panel = new InternalAdvancedPanel(parameters, this.eventDispatcher);
		}

		/// <summary>Gets or sets the keep-alive ping settings.</summary>
		public PingSettings PingSettings
		{
			get { return GetInternalPanel().PingSettings; }
			set { GetInternalPanel().PingSettings = value; }
		}

		/// <summary>Gets or sets the factory that decodes events.</summary>
		public IMessageFactory EventMessageFactory
		{
			get { return GetInternalPanel().EventMessageFactory; }
			set { GetInternalPanel().EventMessageFactory = value; }
		}

		/// <summary>Gets the channel the panel is open on, or null.</summary>
		public ICommunicationChannel Channel
		{
			get { return GetInternalPanel().Channel; }
		}

		/// <summary>Gets whether the frames are encrypted.</summary>
		public bool IsEncrypted
		{
			get { return GetInternalPanel().IsEncrypted(); }
		}

		/// <summary>Sets the AES key (16, 24 or 32 bytes); null turns encryption off.</summary>
		public void SetEncryptionKey(byte[] key)
		{
			GetInternalPanel().SetEncryptionKey(key);
		}

		/// <summary>Starts communication over the channel; with <paramref name="owe"/> Close disposes it.</summary>
		public void Open(ICommunicationChannel channel, bool owe)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");
			GetInternalPanel().Open(channel, owe);
		}

		/// <summary>Stops communication; a pending send is cancelled.</summary>
		public void Close()
		{
			GetInternalPanel().Close();
		}

		public IAsyncResult BeginSend(IMessage message, int timeout, int retries, AsyncCallback callback, object state)
		{
			return Utilities.StartAsyncSend<IPacketsSender>(panel.Parameters.ProtocolType, new PacketSenderAdvanced(GetInternalPanel()), message, timeout, retries, callback, state);
		}

		/// <summary>Returns the reply; a fault reply is thrown as <see cref="AtsFaultException"/>.</summary>
		public IMessage EndSend(IAsyncResult asyncResult)
		{
			AsyncSend<IPacketsSender> async = (AsyncSend<IPacketsSender>)asyncResult;
			Exception exception = ((AsyncResult)async).End();
			if (exception != null)
				throw exception;
			if (async.Result == null)
				throw new TimeoutException(Resources.NoResponse);
			return RpcUtilities.AnalyseResult(async.Factory, async.Result, true);
		}

		public void AddListener(IListener listener)
		{
			eventDispatcher.AddListener(listener);
		}

		public void RemoveListener(IListener listener)
		{
			eventDispatcher.RemoveListener(listener);
		}

		public void Dispose()
		{
			if (!disposed)
			{
				disposed = true;
				((IDisposable)panel).Dispose();
			}
		}

		IPacketsSender IAtsLanFinder.GetAtsLanSend(AtsLanDeviceType type, int address)
		{
			return new PacketSenderShell(GetInternalPanel(), type, address);
		}

		IPacketsSender IAtsLanFinder.GetAtsLanPost(AtsLanDeviceType type, int address)
		{
			// The shell only carries commands that are answered.
			throw new NotSupportedException(Resources.TheValueIsNotSupported);
		}

		int IAtsLanFinder.GetProtocolType()
		{
			return panel.Parameters.ProtocolType;
		}

		internal InternalAdvancedPanel GetInternalPanel()
		{
			if (disposed)
				throw new ObjectDisposedException(GetType().Name);
			return panel;
		}
	}
}
