/*
 * Changes the panel's master encryption key in two exchanges. The first is an "initKey.begin"
 * request. Once that returns void, an "initKey.insert" packet follows, carrying the encryption
 * mode and four 12-byte key slots. The insert packet is built in the constructor, so an
 * unsupported mode fails before anything is sent. Cleanup overwrites the packet with random bytes
 * whatever the outcome, because it holds the key material.
 */
using System;
using System.Text;
using Ace.Utilities;

namespace Ace.CA
{
	/// <summary>Prepares and manages asynchronous calls to change master encryption key.</summary>
	internal sealed class AsyncChangeMasterKey : AsyncSend
	{
		private readonly byte[] packet;

		internal AsyncChangeMasterKey(InternalPanel panel, EncryptionMode encryptionMode, string[] passwords, int timeout, int retries, AsyncCallback callback, object state)
			: base(panel, timeout, retries, callback, state)
		{
			// Building the packet here makes argument errors surface from the constructor rather
			// than from a later callback.
			packet = GetPacketToChangeKey(encryptionMode, passwords);
		}

		protected internal override void Cleanup(bool succeeded)
		{
			// The check covers a constructor that threw before assigning the packet.
			if (packet!=null)
				SysTools.FillRandom(packet);
			base.Cleanup(succeeded);
		}

		protected internal override void Execute()
		{
			SendPacket(GetPacketToStartChangeKey(), Completed);
		}

		private static byte[] GetPacketToStartChangeKey()
		{
			var message = Utilities.CreateMessage("initKey.begin");
			return Utilities.GetPacket(message);
		}

		private static byte[] GetPacketToChangeKey(EncryptionMode encryptionMode, string[] passwords)
		{
			var message = Utilities.CreateMessage("initKey.insert");

			// try to set property
			try
			{
				// SetProperty may reject the enum value; the exception is rethrown as an
				// ArgumentException naming encryptionMode, with the original as inner exception.
				message.SetProperty("encryption", 0, encryptionMode);
			}
			catch (Exception exception)
			{
				throw new ArgumentException(Resources.TheValueIsNotSupported, "encryptionMode", exception);
			}

			// check whether is supported
			if (message.GetPropertyStatus("encryption", 0) != PropertyStatus.IsSupported)
				throw new ArgumentException(Resources.TheValueIsNotSupported, "encryptionMode");

			// set keys
			message.SetProperty("key1", 0, ConvertKeyTo12Bytes(passwords.Length >= 1 ? passwords[0] : string.Empty));
			// Slots with no matching password get an empty string, so all four slots are always
			// sent; passwords after the fourth are ignored.
			message.SetProperty("key2", 0, ConvertKeyTo12Bytes(passwords.Length >= 2 ? passwords[1] : string.Empty));
			message.SetProperty("key3", 0, ConvertKeyTo12Bytes(passwords.Length >= 3 ? passwords[2] : string.Empty));
			message.SetProperty("key4", 0, ConvertKeyTo12Bytes(passwords.Length >= 4 ? passwords[3] : string.Empty));

			// convert to package
			return Utilities.GetPacket(message);
		}

		private static byte[] ConvertKeyTo12Bytes(string key)
		{
			// Array.Resize truncates longer input and zero-pads shorter input. For example, "1234"
			// becomes 4 ASCII bytes followed by 8 zero bytes, and a 15-character key keeps only
			// its first 12 bytes.
			var keyBytes = Encoding.ASCII.GetBytes(key);
			Array.Resize(ref keyBytes, 12);
			return keyBytes;
		}

		private void Completed(byte[] response)
		{
			var message = Utilities.AnalyseResult(response, true);
			switch (message.Info.Id)
			{
			case "return.void":
				// The begin step was accepted, so the prepared insert packet is sent next.
				// SendPacket replaces the callbacks that were already freed for the first
				// exchange.
				SendPacket(packet, Commited);
				break;
			default:
				throw new CAFaultException(Resources.UnexpectedResponse, CAError.InternalError);
			}
		}

		private void Commited(byte[] response)
		{
			var message = Utilities.AnalyseResult(response, true);
			switch (message.Info.Id)
			{
			case "return.void":
				// The operation completes only after the insert packet is acknowledged.
				SetAsCompleted(null);
				break;
			default:
				throw new CAFaultException(Resources.UnexpectedResponse, CAError.InternalError);
			}
		}
	}
}
