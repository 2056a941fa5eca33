/*
 * Sends a 21-byte program data packet as two 13-byte packets under one hold of the link. The first
 * part is the packet's first 13 bytes. The second repeats the first five bytes, sets bit 0x40 of
 * the flags byte at index 2, and carries bytes 13 to 20. The second part goes out only after the
 * first is answered with the single byte 0x1D, and its own reply must be that same byte or the
 * operation fails with an InternalErrorException. The link is released on every path, and success
 * completes with the value held in Response.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Ace.Utilities;

namespace Ace.HomeAutomation
{
	internal class AsyncProgramData : AsyncSend
	{
		private readonly byte[] secondPacket;

		/// <summary>
		/// MakeFirstPacket runs before the base constructor, so the inherited Packet holds only the
		/// 13-byte first part; callers must check IsPossible first, because a packet shorter than
		/// 21 bytes makes the copies throw.
		/// </summary>
		internal AsyncProgramData(Engine link, byte[] packet, int timeout, int retries, AsyncCallback callback, object state) : base(link, MakeFirstPacket(packet), timeout, retries, callback, state)
		{
			secondPacket = new byte[13];

			// Copy command, ID, group and flags (5 bytes)
			Buffer.BlockCopy(packet, 0, secondPacket, 0, 5);
			// Copy 8 bytes of user data
			Buffer.BlockCopy(packet, 13, secondPacket, 5, 8);

			// Bit 0x40 of byte 2 tells the two parts apart; IsPossible requires bits 0xC0 to be
			// clear, so the first part never carries it.
			secondPacket[2] |= 0x40;
		}

		/// <summary>
		/// Example: a 21-byte packet whose first byte is 0x71 passes, since 0x71 &amp; 0x3F = 0x31,
		/// provided byte 2 is below 0x40.
		/// </summary>
		internal static bool IsPossible(byte[] packet)
		{
			// Only full 21-byte packets can be split
			if (packet.Length != 21)
				return false;

			// Packet must be the program data command
			if ((packet[0] & 0x3F) != 0x31)
				return false;

			// The two high flag bits must be clear
			if ((packet[2] & 0xC0) != 0)
				return false;

			return true;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
		internal override void Start()
		{
			try
			{
				Link.BeforeSendingPackets(new AsyncReturn(BeforeSendingPacketsCompleted));
			}
			catch (Exception ex)
			{
				SetAsCompleted(ex);
			}
		}

		private static byte[] MakeFirstPacket(byte[] packet)
		{
			var result = new byte[13];

			// Take the first 13 bytes so first packet looks like standard command
			Buffer.BlockCopy(packet, 0, result, 0, 13);

			return result;
		}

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
					Link.AfterSendingPackets(new AsyncReturn(DummyAfterSendingPackets));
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
				// Packet here is the 13-byte first part made by MakeFirstPacket.
				Link.SendPacket(Packet, Timeout, Retries, new AsyncReturn<byte[]>(SendingPacketCompleted));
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
					Link.AfterSendingPackets(new AsyncReturn(DummyAfterSendingPackets));
				}
				catch (Exception)
				{
					// No-op
				}

				SetAsCompleted(error);
				return;
			}

			Response = response;
			// Any other reply, including null, ends the exchange after one packet, and that reply
			// is returned as is.
			if (response != null && response.Length == 1 && response[0] == 0x1D)
			{
				// First part accepted, send the second packet
				try
				{
					// The link stays held between the two packets and is released only after the
					// second reply is handled.
					Link.SendPacket(secondPacket, Timeout, Retries, new AsyncReturn<byte[]>(SecondPacketCompleted));
				}
				catch (Exception ex)
				{
					SetAsCompleted(ex);
				}
			}
			else
			{
				try
				{
					Link.AfterSendingPackets(new AsyncReturn(AfterSendingPacketsCompleted));
				}
				catch (Exception ex)
				{
					SetAsCompleted(ex);
				}
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
		private void SecondPacketCompleted(byte[] response, Exception error)
		{
			if (error != null)
			{
				// Attempt to release the link
				try
				{
					Link.AfterSendingPackets(new AsyncReturn(DummyAfterSendingPackets));
				}
				catch (Exception)
				{
					// No-op
				}

				SetAsCompleted(error);
				return;
			}

			// Check the response and release the link
			if (response == null)
			{
				// The first part's reply is dropped, so a missing second reply completes the
				// operation with null.
				Response = null;
				try
				{
					Link.AfterSendingPackets(new AsyncReturn(AfterSendingPacketsCompleted));
				}
				catch (Exception ex)
				{
					SetAsCompleted(ex);
				}
			}
			else if (response.Length == 1 && response[0] == 0x1D)
			{
				try
				{
					Link.AfterSendingPackets(new AsyncReturn(AfterSendingPacketsCompleted));
				}
				catch (Exception ex)
				{
					SetAsCompleted(ex);
				}
			}
			else
			{
				// Attempt to release the link
				try
				{
					Link.AfterSendingPackets(new AsyncReturn(DummyAfterSendingPackets));
				}
				catch (Exception)
				{
					// No-op
				}

				// The link is released first and the operation completes with an error, not with
				// the unexpected reply.
				SetAsCompleted(new InternalErrorException(10818562));
			}
		}

		private void AfterSendingPacketsCompleted(Exception error)
		{
			if (error != null)
			{
				SetAsCompleted(error);
				return;
			}

			SetAsCompleted(Response);
		}
	}
}
