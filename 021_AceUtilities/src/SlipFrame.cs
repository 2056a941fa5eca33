using System;

namespace Ace.Utilities
{
	/// <summary>
	/// This class allows to build external SLIP frames.
	/// </summary>
	public sealed class SlipFrame
	{
		#region Private constants

		/// <summary>
		/// Limit on the decoded payload; a longer frame is marked broken, whatever the buffer size.
		/// </summary>
		private const Int32 MaximumPacketSize = 1006;
		
		// Values for idle, sync frame and sync escape
		private const Byte End = 0xC0;
		private const Byte Esc = 0xDB;
		private const Byte EscEnd = 0xDC;
		private const Byte EscEsc = 0xDD;
		#endregion

		#region Object construction and overrides

		/// <summary>
		/// Initializes a new instance of the <see cref="SlipFrame"/> class.
		/// </summary>
		public SlipFrame()
			: this( MaximumPacketSize )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SlipFrame"/> class.
		/// </summary>
		public SlipFrame( Int32 size )
		{
			buffer = new Byte[size];
		}

		#endregion

		#region Public interface

		/// <summary>
		/// Check whether the frame is completed.
		/// </summary>
		public bool Completed
		{
			get
			{
				// A frame ends on End with data; a bare End, as in idle filler, never completes.
				return (lastByte == End) && (count > 0) && !broken;
			}
		}

		/// <summary>
		/// Utility function to format a data stream contained in a byte array to generate an external SLIP frame.
		/// </summary>
		public static Byte[] Format( Byte[] data, bool sync )
		{
			return Format( data, 0, data.Length, sync );
		}

		/// <summary>
		/// Utility function to format a data stream contained in a byte array to generate an external SLIP frame.
		/// </summary>
		public static Byte[] Format( Byte[] data, int offset, int count, bool sync )
		{
			// An empty payload gives just End, even when sync is set.
			if ( count == 0 )
				return new[] { End };

			int position = sync ? 1 : 0;
			int escapedCount = 0;
			for ( int i = 0; i < count; i++ )
			{
				var b = data[i + offset];
				if ( b == Esc || b == End )
					escapedCount++;
			}

			// Room for an optional leading End, one extra byte per escaped byte, and the trailing
			// End. Example: {C0,01} with sync gives 1+1+2+1 = 5 bytes.
			var frame = new Byte[position + escapedCount + count + 1];
			if ( sync )
				frame[0] = End;

			for ( int i = 0; i < count; i++ )
			{
				var b = data[i + offset];
				switch ( b )
				{
				case End:
					{
						frame[position++] = Esc;
						frame[position++] = EscEnd;
					}
					break;
				case Esc:
					{
						frame[position++] = Esc;
						frame[position++] = EscEsc;
					}
					break;
				default:
					frame[position++] = b;
					break;
				}
			}
			frame[position++] = End;

			return frame;
		}
		
		/// <summary>
		/// This method returns the content of the frame with all escape sequence removed.
		/// </summary>
		/// <returns> A copy of the frame content. </returns>
		public Byte[] ToArray()
		{
			int size = count;
			var result = new Byte[size];
			if ( size > 0 )
				Buffer.BlockCopy( buffer, 0, result, 0, size );
			return result;
		}

		/// <summary>
		/// Puts a new byte into the frame.
		/// </summary>
		/// <param name="b"> The byte to be inserted intot the frame. </param>
		/// <returns> <b>True</b> if the byte is successfully added, <b>false</b> if the frame is already completed. </returns>
		public bool PutByte( Byte b )
		{
			if ( Completed )
				return false;

			var oldLast = lastByte;
			lastByte = b;
			// The byte after a completed End starts a new frame, dropping any earlier state.
			if ( oldLast == End )
				Reset();
			
			switch (b)
			{
			case End:
				// Esc followed by End or Esc is an invalid sequence and breaks the frame.
				broken |= oldLast == Esc;
				break;
			case Esc:
				broken |= oldLast == Esc;
				break;
			case EscEnd:
				// EscEnd is End only after Esc; on its own it is kept as a data byte.
				return InternalPutByte( oldLast == Esc ? End : EscEnd );
			case EscEsc:
				return InternalPutByte( oldLast == Esc ? Esc : EscEsc );
			default:
				broken |= oldLast == Esc;
				return InternalPutByte(b);
			}

			return true;
		}

		/// <summary>
		/// Resets the frame state.
		/// </summary>
		public void Reset()
		{
			count = 0;
			broken = false;
		}

		#endregion

		#region Internals

		private Byte[] buffer;
		private int count;
		private byte lastByte;
		/// <summary>
		/// Starts broken, so bytes heard before the first End are thrown away.
		/// </summary>
		private bool broken = true;

		private bool InternalPutByte( Byte b )
		{
			if ( count >= MaximumPacketSize )
			{
				broken = true;
				return false;
			}

			var newCount = count + 1;
			if ( newCount > buffer.Length )
				ExpandBuffer( newCount );
			buffer[count] = b;
			count = newCount;
			return true;
		}

		private void ExpandBuffer( Int32 size )
		{
			// At least doubles, so repeated single-byte growth costs amortized constant time.
			var newSize = Math.Max( buffer.Length * 2, size );
			var newBuffer = new Byte[newSize];
			Buffer.BlockCopy( buffer, 0, newBuffer, 0, Math.Min( buffer.Length, newSize ) );
			buffer = newBuffer;
		}

		#endregion
	}
}
