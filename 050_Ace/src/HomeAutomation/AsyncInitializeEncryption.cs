/*
 * Negotiates link encryption asynchronously. The constructor makes a fresh 192-bit Triple DES key
 * in ECB mode without padding, keeps a Cipher over it, and prepares a masked form of the key as
 * the packet to send. Start holds the link through BeforeSendingPackets. The callback chain then
 * sends the key packet, switches the link to the cipher when the reply allows it, and releases the
 * link with AfterSendingPackets before completing with the reply. Once the link may be held, any
 * failure releases it through a no-op callback, ignores errors from that release, and completes
 * with the first error.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using Ace.Utilities;

namespace Ace.HomeAutomation
{
	internal class AsyncInitializeEncryption : AsyncResult<byte[]>
	{
		private readonly Engine link;
		private readonly byte[] packet;
		private readonly Cipher cipher;
		private readonly int timeout;
		private byte[] result;

		internal AsyncInitializeEncryption(Engine link, int timeout, AsyncCallback callback, object state) : base(callback, state)
		{
			this.link = link;
			this.timeout = timeout;

			// Initialize the cipher
			var symmetricAlgorithm = new TripleDESCryptoServiceProvider();
			symmetricAlgorithm.KeySize = 192;
			symmetricAlgorithm.Mode = CipherMode.ECB;
			// With padding off, Cipher transforms only whole blocks and leaves any shorter tail of
			// a buffer unchanged.
			symmetricAlgorithm.Padding = PaddingMode.None;
			symmetricAlgorithm.GenerateKey();
			// The packet is built before the Cipher, from the key bytes that EncodeKey masks.
			packet = EncodeKey(symmetricAlgorithm);
			cipher = new Cipher(symmetricAlgorithm);
		}

		internal Engine Link
		{
			get
			{
				return link;
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
		internal void Start()
		{
			try
			{
				link.BeforeSendingPackets(new AsyncReturn(BeforeSendingPacketsCompleted));
			}
			catch (Exception ex)
			{
				SetAsCompleted(ex);
			}
		}

		protected override bool IsAcceptableException(Exception exception)
		{
			return false;
		}

		/// <summary>
		/// Each of the 24 key bytes, indexes 0 to 23, is XORed with its own fixed mask; the 192-bit
		/// key size set in the constructor makes the array exactly that long, and a shorter key
		/// would make the indexing throw.
		/// </summary>
		private static byte[] EncodeKey(SymmetricAlgorithm algorithm)
		{
			byte[] key = algorithm.Key;

			// Mask the key bytes with a fixed XOR pattern
			key[18] ^= 0x0C;
			key[17] ^= 0x1C;
			key[9] ^= 0x37;
			key[4] ^= 0x46;
			key[19] ^= 0x46;
			key[16] ^= 0x4C;
			key[2] ^= 0x50;
			key[0] ^= 0x55;
			key[20] ^= 0x55;
			key[8] ^= 0x6F;
			key[6] ^= 0x81;
			key[14] ^= 0x81;
			key[7] ^= 0x86;
			key[23] ^= 0x87;
			key[15] ^= 0x88;
			key[3] ^= 0x8C;
			key[13] ^= 0x9B;
			key[10] ^= 0x9D;
			key[22] ^= 0xA9;
			key[21] ^= 0xAD;
			key[5] ^= 0xC3;
			key[12] ^= 0xC6;
			key[1] ^= 0xD5;
			key[11] ^= 0xEE;

			return key;
		}

		/// <summary>
		/// This is the completion target when the link is released after a failure, so nothing from
		/// that release can replace the error already being reported.
		/// </summary>
		private static void DummyAfterSendingPackets(Exception error)
		{
			// No-op
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
		private void BeforeSendingPacketsCompleted(Exception error)
		{
			if (error != null)
			{
				// Attempt to release the link
				try
				{
					link.AfterSendingPackets(new AsyncReturn(DummyAfterSendingPackets));
				}
				catch (Exception)
				{
					// No-op
				}

				SetAsCompleted(error);
				return;
			}

			try
			{
				// The reply to the key packet is kept in result and becomes the operation's
				// result.
				link.SendEncryptionKey(packet, timeout, new AsyncReturn<byte[]>(SendingPacketCompleted));
			}
			catch (Exception ex)
			{
				SetAsCompleted(ex);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
		private void SendingPacketCompleted(byte[] response, Exception error)
		{
			if (error != null)
			{
				// Attempt to release the link
				try
				{
					link.AfterSendingPackets(new AsyncReturn(DummyAfterSendingPackets));
				}
				catch (Exception)
				{
					// No-op
				}

				SetAsCompleted(error);
				return;
			}

			result = response;

			// Check the response and enable encryption if necessary
			try
			{
				// Encryption is switched on only for a missing reply or the single byte 0x1D, and
				// before the link is released; any other reply leaves the link unencrypted but
				// still completes successfully with that reply.
				if (result == null || (result.Length == 1 && result[0] == 0x1D))
					link.EnableEncryption(cipher);
				link.AfterSendingPackets(new AsyncReturn(AfterSendingPacketsCompleted));
			}
			catch (Exception ex)
			{
				SetAsCompleted(ex);
			}
		}

		private void AfterSendingPacketsCompleted(Exception error)
		{
			if (error != null)
			{
				SetAsCompleted(error);
				return;
			}

			SetAsCompleted(result);
		}
	}
}
