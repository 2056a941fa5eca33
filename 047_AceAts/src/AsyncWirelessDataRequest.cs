/*
 * Reads data with one fixed request, sent as six block requests, and assembles the replies into
 * one 255-byte result. Start opens the exchange with BeforeSendingPackets. Each valid reply is
 * copied into ResultBuffer, and the block index byte is incremented until block 5 is done.
 * AfterSendingPackets then closes the exchange, and AfterSendingPacketsCompleted reports
 * ResultBuffer or the closing error. A failure on any step also closes the exchange, with a no-op
 * callback, and completes with that failure.
 */
namespace Ace.Ats
{
	using System.Diagnostics.CodeAnalysis;
	using Ace.Utilities;

	internal class AsyncWirelessDataRequest<S> : AsyncSend<S> where S: IPacketsSender
	{
		#region Construction

		/// <summary>
		/// Each instance gets its own array; byte 3 is the block index, starting at 0 and
		/// incremented in place between sends.
		/// </summary>
		private readonly byte[] blockRequest = new byte[] { 0x25, 0x02, 0x8E, 0x00 };

		internal AsyncWirelessDataRequest(S panel, byte[] packet, int timeout, int retries, System.AsyncCallback callback, object state) : 
			base (panel, packet, timeout, retries, callback, state)
		{
			// Size is 3 header bytes plus 6 blocks of 42 bytes (3 + 252 = 255); bytes 0 and 1 are
			// preset, byte 2 stays zero, and bytes 3..254 are filled block by block.
			this.ResultBuffer = new byte[255];
			this.ResultBuffer[0] = 0x8E;
			this.ResultBuffer[1] = 0xFD;
		}

		#endregion

		#region AsyncSend Members

		/// <summary>
		/// Only this exact 4-byte request is served block by block; the request itself is never
		/// sent, blockRequest is sent instead.
		/// </summary>
		internal static bool IsPossible(byte[] packet)
		{
			if (packet.Length != 4)
			{
				return false;
			}
			if (packet[0] != 0x25 || packet[1] != 0x02 || packet[2] != 0x8E || packet[3] != 0x00)
			{
				return false;
			}
			return true;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
		internal override void Start()
		{
			try
			{
				// Synchronous exceptions are routed to completion instead of escaping to the
				// caller of Start.
				this.Panel.BeforeSendingPackets(this.Packet, BeforeSendingPacketsCompleted);
			}
			catch (System.Exception ex)
			{
				this.SetAsCompleted(ex);
			}
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Used when closing after a failure, because the failure itself is what gets reported, not
		/// the close result.
		/// </summary>
		private static void DummyAfterSendingPackets(System.Exception error)
		{
		}

		private static bool IsValidProgramDataReply(byte[] request, byte[] reply)
		{
			// A valid reply has 3 header bytes plus 42 data bytes, and byte 2 must echo the block
			// index that was requested, so a reply for another block is rejected.
			if (reply.Length != 45) // 37 + 3 + 5
			{
				return false;
			}
			if (reply[0] != 0x8E || reply[1] != 0x2B)
			{
				return false;
			}
			if (reply[2] != request[3])
			{
				return false;
			}
			return true;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
		private void BeforeSendingPacketsCompleted(System.Exception error)
		{
			if (error != null)
			{
				// redirect
				try
				{
					// Closing errors are swallowed so that the original error is the one reported.
					this.Panel.AfterSendingPackets(this.Packet, null, DummyAfterSendingPackets);
				}
				catch (System.Exception)
				{
					// ignore close error
				}
				this.SetAsCompleted(error);
			}
			else
			{
				// send
				try
				{
					this.Panel.SendPacket(this.blockRequest, this.Timeout, this.Retries, this.SendingPacketCompleted);
				}
				catch (System.Exception ex)
				{
					// redirect
					this.SetAsCompleted(ex);
				}
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
		private void SendingPacketCompleted(byte[] response, System.Exception error)
		{
			if (error != null)
			{
				// redirect
				try
				{
					this.Panel.AfterSendingPackets(this.Packet, null, DummyAfterSendingPackets);
				}
				catch (System.Exception)
				{
					// ignore close error
				}
				this.SetAsCompleted(error);
			}
			else
			{
				// A null or non-matching reply ends the sequence early, and that reply replaces
				// the assembled buffer as the result.
				if (response == null || !IsValidProgramDataReply(this.blockRequest, response))
				{
					// last packet => store and redirect
					this.ResultBuffer = response;
					try
					{
						this.Panel.AfterSendingPackets(this.Packet, this.ResultBuffer, this.AfterSendingPacketsCompleted);
					}
					catch (System.Exception ex)
					{
						this.SetAsCompleted(ex);
					}
				}
				else
				{
					// copy
					System.Buffer.BlockCopy(response, 3, this.ResultBuffer, 42 * blockRequest[3] + 3, 42);
					if (blockRequest[3] == 5)
					{
						// done => redirect
						try
						{
							// The last block reply is passed here, while completion still reports
							// the assembled ResultBuffer.
							this.Panel.AfterSendingPackets(this.Packet, response, this.AfterSendingPacketsCompleted);
						}
						catch (System.Exception ex)
						{
							this.SetAsCompleted(ex);
						}
					}
					else
					{
						// next packet => send
						this.blockRequest[3]++;
						try
						{
							this.Panel.SendPacket(this.blockRequest, this.Timeout, this.Retries, this.SendingPacketCompleted);
						}
						catch (System.Exception ex)
						{
							this.SetAsCompleted(ex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs after the exchange is closed and reports either the close error or the buffer.
		/// </summary>
		private void AfterSendingPacketsCompleted(System.Exception error)
		{
			if (error != null)
			{
				this.SetAsCompleted(error);
			}
			else
			{
				this.SetAsCompleted(this.ResultBuffer);
			}
		}

		#endregion
	}
}
