/*
 * Negotiates a new session key over a connection that is already encrypted. The constructor
 * chooses the key length from the mode, fills 16 random bytes for the application half, optionally
 * installs a master key, and refuses to continue unless the panel reports encryption. Execute
 * sends the random bytes in "changeSessionKey.begin". The device answers with 16 bytes of its own,
 * and "changeSessionKey.end" is then sent. On a void reply, the key is assembled from halves of
 * both buffers and installed. Cleanup wipes both buffers and, on failure, clears the panel's key.
 */
using System;
using Ace.Utilities;

namespace Ace.CA
{
	/// <summary>Prepares and manages asynchronous calls to set connection encryption.</summary>
	internal sealed class AsyncEncryptionInitializer : AsyncSend
	{
		/// <summary>
		/// 16 bytes is the size exchanged in each direction, and also the AES-128 key length.
		/// </summary>
		private const int SizeOfRandomData = 16;

		private readonly InternalPanel panel;
		private readonly int keyLength;
		private readonly byte[] applicationSessionKey = new byte[SizeOfRandomData];

		private byte[] deviceSessionKey;

		internal AsyncEncryptionInitializer(InternalPanel panel, EncryptionMode encryptionMode, byte[] masterEncryptionKey, int timeout, int retries, AsyncCallback callback, object state)
			: base(panel, timeout, retries, callback, state)
		{
			this.panel = panel;
			keyLength = GetKeyLength(encryptionMode);

			SysTools.FillRandom(applicationSessionKey);

			// Without a master key, the panel's current key must already be set, or the check
			// below throws.
			if (masterEncryptionKey != null)
				panel.SetEncryptionKey(masterEncryptionKey);
			if (!panel.IsEncrypted())
				throw new InvalidOperationException(Resources.NonEncryption);
		}

		protected internal override void Cleanup(bool succeeded)
		{
			try
			{
				SysTools.FillRandom(applicationSessionKey);
				if (deviceSessionKey != null)
					SysTools.FillRandom(deviceSessionKey);
				// After a failed exchange, the panel's key is reset to null rather than left in a
				// half-negotiated state.
				if (!succeeded)
					panel.SetEncryptionKey(null);
			}
			finally
			{
				// The finally block runs base cleanup, which releases the lock and may restart
				// keep-alive, even if wiping throws.
				base.Cleanup(succeeded);
			}
		}

		protected internal override void Execute()
		{
			SendPacket(GetPacketWithRandomKey(applicationSessionKey), Completed);
		}

		private static byte[] GetPacketWithRandomKey(byte[] sessionKey)
		{
			var message = Utilities.CreateMessage("changeSessionKey.begin");
			message.SetProperty("data", 0, sessionKey);
			return Utilities.GetPacket(message);
		}

		private static byte[] GetPacketToCommitKey()
		{
			var message = Utilities.CreateMessage("changeSessionKey.end");
			return Utilities.GetPacket(message);
		}

		private static int GetKeyLength(EncryptionMode encryptionMode)
		{
			switch (encryptionMode)
			{
			case EncryptionMode.Aes128:
				return SizeOfRandomData;
			case EncryptionMode.Aes192:
				return 24;
			case EncryptionMode.Aes256:
				return 32;
			default:
				throw new ArgumentException(Resources.TheValueIsNotSupported, "encryptionMode");
			}
		}

		private void Completed(byte[] response)
		{
			var message = Utilities.AnalyseResult(response, true);
			switch (message.Info.Id)
			{
			case "return.bytes":
				var sessionKey = (byte[])message.GetProperty("data", 0, typeof(byte[]));
				// A device half of any length other than 16 bytes is rejected, with the reply
				// attached under "response" for diagnosis.
				if (sessionKey.Length != SizeOfRandomData)
				{
					var exception = new CAFaultException(Resources.UnexpectedResponse, CAError.InternalError);
					exception.Data["response"] = message;
					throw exception;
				}
				deviceSessionKey = sessionKey;
				SendPacket(GetPacketToCommitKey(), Commited);
				break;
			default:
				{
					var exception = new CAFaultException(Resources.UnexpectedResponse, CAError.InternalError);
					exception.Data["response"] = message;
					throw exception;
				}
			}
		}

		private void Commited(byte[] response)
		{
			var message = Utilities.AnalyseResult(response, true);
			switch (message.Info.Id)
			{
			case "return.void":
				var keyLength = this.keyLength;
				// The key takes keyLength/2 bytes from the start of each half. For Aes256 that is
				// 16 + 16 bytes, for Aes192 12 + 12, and for Aes128 8 + 8.
				var sessionKey = new byte[keyLength];
				Buffer.BlockCopy(applicationSessionKey, 0, sessionKey, 0, keyLength/2);
				Buffer.BlockCopy(deviceSessionKey, 0, sessionKey, keyLength/2, keyLength/2);
				// The new key is installed before the operation is marked complete.
				panel.SetEncryptionKey(sessionKey);
				SetAsCompleted(null);
				// The local combined buffer is overwritten once the panel has been given it.
				SysTools.FillRandom(sessionKey);
				break;
			default:
				{
					var exception = new CAFaultException(Resources.UnexpectedResponse, CAError.InternalError);
					exception.Data["response"] = message;
					throw exception;
				}
			}
		}
	}
}
