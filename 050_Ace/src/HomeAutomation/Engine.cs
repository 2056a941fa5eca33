using Ace.Utilities;

namespace Ace.HomeAutomation
{
	/// <summary>
	/// The link the Home Automation requests run over: it is taken before a request and released
	/// after it, sends the packets and the encryption key, and switches encryption on.
	/// </summary>
	internal abstract class Engine
	{
		internal abstract void BeforeSendingPackets(AsyncReturn completed);

		internal abstract void AfterSendingPackets(AsyncReturn completed);

		internal abstract void SendPacket(byte[] packet, int timeout, int retries, AsyncReturn<byte[]> completed);

		internal abstract void SendEncryptionKey(byte[] packet, int timeout, AsyncReturn<byte[]> completed);

		internal abstract void EnableEncryption(Cipher cipher);
	}
}
