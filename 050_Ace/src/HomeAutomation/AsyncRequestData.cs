/*
 * Reads a program data record with a 4-byte request that may need a second request to fetch the
 * rest. The first request goes out unchanged. If its reply is a valid 13-byte reply whose segment
 * index in byte 4 lies past the single-reply range, the same request is sent again with flag bit
 * 0x40 set. The second reply must match the first in byte 4 and in flags apart from bit 0x40. The
 * two replies are then joined into a 21-byte Response. The link is held from BeforeSendingPackets
 * until AfterSendingPackets on every path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Ace.Utilities;

namespace Ace.HomeAutomation
{
	internal class AsyncRequestData : AsyncSend
	{
		private readonly byte[] secondPacket;

		internal AsyncRequestData(Engine link, byte[] packet, int timeout, int retries, AsyncCallback callback, object state) : base(link, packet, timeout, retries, callback, state)
		{
			// Cloning leaves Packet untouched, because the first reply is validated against it.
			secondPacket = (byte[])packet.Clone();
			secondPacket[2] |= 0x40;
		}

		/// <summary>
		/// Example: a 4-byte packet starting 0x70 passes, since 0x70 &amp; 0x3F = 0x30, provided
		/// byte 2 is below 0x40.
		/// </summary>
		internal static bool IsPossible(byte[] packet)
		{
			// Only 4-byte request packets are handled
			if (packet.Length != 4)
				return false;

			// Packet must be the request data command
			if ((packet[0] & 0x3F) != 0x30)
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

		private static void DummyAfterSendingPackets(Exception error)
		{
			// No-op
		}

		/// <summary>
		/// The length is checked before any reply byte is read, so a short reply returns false
		/// without throwing. The mask 0xCF lets bits 0x10 and 0x20 differ: request flags 0x00
		/// accept reply flags 0x30 but not 0x40. For this reason the second reply is checked
		/// against secondPacket, whose bit 0x40 it must echo.
		/// </summary>
		private static bool IsValidProgramDataReply(byte[] request, byte[] reply)
		{
			// Reply must be 13 bytes long and carry the reply command
			if (reply.Length != 13)
				return false;
			if ((reply[0] & 0x3F) != 0x10)
				return false;

			// Command, address, group must match request
			if (reply[1] != request[1])
				return false;
			if (reply[3] != request[3])
				return false;

			// Flags may differ only in bits 4 and 5
			if (((reply[2] ^ request[2]) & 0xCF) != 0)
				return false;

			return true;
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

			// Response is set before the check, so a reply that needs no second segment becomes
			// the result unchanged.
			Response = response;

			// Check the response and fire second packet
			if (response != null && IsSecondSegmentRequired(response))
			{
				try
				{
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

		/// <summary>
		/// Bit 0x10 of the reply flags sets the limit on the index in the low five bits of byte 4.
		/// Example: flags 0x10 with byte 4 = 0x12 gives 18 &gt; 15, so a second request is needed.
		/// Flags 0x00 with byte 4 = 0x05 gives 5 &gt; 7, which is false, so the first reply is
		/// final.
		/// </summary>
		private bool IsSecondSegmentRequired(byte[] reply)
		{
			// Check the response is reply to program read request
			if (!IsValidProgramDataReply(Packet, reply))
				return false;

			// Compute segment index
			var index = reply[4] & 0x1F;

			// Determine whether required segment has come back or there is more data to send
			return (index > ((reply[2] & 0x10) != 0 ? 0x0F : 0x07));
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
				// The first reply is discarded, so a missing second reply completes with null, not
				// with half a record.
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
			else
			{
				if (!IsValidProgramDataReply(secondPacket, response))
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

					// A malformed second reply and one that does not pair with the first end with
					// different error codes, and neither leaves a partial record.
					SetAsCompleted(new InternalErrorException(10818560));
					return;
				}

				// Example: first reply flags 0x10 accept only second reply flags 0x50, since 0x50
				// ^ 0x40 = 0x10, and byte 4 must be identical in both.
				if ((Response[4] != response[4]) || (Response[2] != (response[2] ^ 0x40)))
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

					SetAsCompleted(new InternalErrorException(10818561));
					return;
				}

				// Combine the two parts of the message and release the link
				var combinedResponse = new byte[21];
				// Bytes 0 to 12 come from the first reply and bytes 13 to 20 from bytes 5 to 12 of
				// the second; the second reply's first five bytes are dropped.
				Buffer.BlockCopy(Response, 0, combinedResponse, 0, 13);
				Buffer.BlockCopy(response, 5, combinedResponse, 13, 8);
				Response = combinedResponse;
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
