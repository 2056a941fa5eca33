using System;

namespace Ace.Ats
{
	/// <summary>
	/// This class is used to create a message frame from bytes
	/// sent by panel.
	/// </summary>
	internal sealed class AtsFrame
	{
		private readonly int pppLength;
		private byte[] buffer;
		private int count;
		private bool possibleSync;

		/// <summary>
		/// Creates new frame assambler.
		/// </summary>
		/// <param name="pppLength">A PPP length of the first byte.</param>
		internal AtsFrame(int pppLength)
		{
			// Room for the PPP bytes plus 259 bytes. Append grows the buffer if a longer frame
			// arrives.
			buffer = new byte[259 + pppLength];
			this.pppLength = pppLength;
			Reset();
		}

		/// <summary>
		/// A frame needs at least PPP plus 2 bytes. If the low nibble of the first byte is
		/// non-zero, it is a fixed standard frame. If the nibble is zero, the frame is extended and
		/// ends after PPP + length byte + 4 bytes. For example, with PPP 0 and a length byte of 3,
		/// the frame is complete at 7 bytes.
		/// </summary>
		internal bool Completed
		{
			get
			{
				// If packet length is not enough then return.
				if (count < pppLength + 2)
				{
					return false;
				}

				// If standard frame then packet is completed.
				if ((buffer[0] & AtsUtilities.PpppMask) != 0)
				{
					return true;
				}

				// Checking extended packet...
				return count == pppLength + buffer[pppLength + 1] + 4;
			}
		}

		/// <summary>
		/// Converts received data to a byte array. This function doesn't
		/// ensure that a frame is completed.
		/// </summary>
		/// <returns>A byte array containing the data sent by panel.</returns>
		internal byte[] ToArray()
		{
			var returnValue = new byte[count];
			if (count > 0)
			{
				Buffer.BlockCopy(buffer, 0, returnValue, 0, count);
			}

			return returnValue;
		}

		/// <summary>
		/// Puts new byte to a frame.
		/// </summary>
		/// <param name="b">A byte to assambled.</param>
		internal bool PutByte(byte b)
		{
			// If frame is completed assembling then return.
			if (Completed)
			{
				return false;
			}

			// If frame synchronization byte then skip and find
			// synchronization.
			if (b == AtsUtilities.SyncByte)
			{
				if (possibleSync)
				{
					// Must reset frame and find synchronization.
					// There received two synchronization bytes.
					count = 0;
				}
				else
				{
					// This starts synchronization or finishes packet
					// and begins a new one.
					possibleSync = true;
				}
			}
			// If there is a possible syncrhonization.
			else
			{
				// If this is real synchronization.
				if (possibleSync)
				{
					// Check special combination.
					if (b == AtsUtilities.SyncFollower)
					{
						// This was synchronization.
						b = AtsUtilities.SyncByte;
					}
					else
					{
						// Unknown synchronization.
						// Synchronize with next 0x5E byte.
						count = 0;
					}

					possibleSync = false;
				}

				// Assembling frame.
				Append(b);
			}

			return true;
		}

		/// <summary>
		/// Resets frame's state to from scratch.
		/// </summary>
		internal void Reset()
		{
			count = 0;
			possibleSync = false;
		}

		/// <summary>
		/// Appends new byte to internal buffer.
		/// </summary>
		/// <param name="b">A byte to append.</param>
		private void Append(byte b)
		{
			// Expanding buffer if needed.
			int newCount = count + 1;
			if (newCount > buffer.Length)
			{
				ExpandBuffer(newCount);
			}

			// Adding new byte.
			buffer[count] = b;
			count = newCount;
		}

		/// <summary>
		/// Expands internal buffer size.
		/// </summary>
		/// <param name="size">A new buffer size.</param>
		private void ExpandBuffer(int size)
		{
			// Preparing new buffer.
			int newSize = Math.Max(buffer.Length << 1, size);
			var newBuffer = new byte[newSize];
			Buffer.BlockCopy(buffer, 0, newBuffer, 0, Math.Min(buffer.Length, newSize));
			buffer = newBuffer;
		}
	}
}
