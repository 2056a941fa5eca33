/*
 * Carries a received byte range to channel listeners as a buffer, offset and count, stored exactly
 * as passed with no checks.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Ace {
	public class CommunicationChannelDataReceivedEventArgs: EventArgs {
		private Byte[] buffer;
		private Int32 offset;
		private Int32 count;

		/// <summary>
		/// The array reference is kept rather than copied, so later changes by the caller show
		/// through Buffer.
		/// </summary>
		public CommunicationChannelDataReceivedEventArgs(Byte[] buffer, Int32 offset, Int32 count) {
			this.buffer = buffer;
			this.offset = offset;
			this.count = count;
		}

		[SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification="The event is just a container for the value.")]
		public Byte[] Buffer {
			get {
				return buffer;
			}
		}

		public Int32 Offset {
			get {
				return offset;
			}
		}

		public Int32 Count {
			get {
				return count;
			}
		}
	}
}
