using System;

namespace Ace {
	/// <summary>Represents a channel that transfers raw data.</summary>
	public interface ICommunicationChannel {
		/// <summary>Adds a listener to this channel.</summary>
		Boolean AddListener(ICommunicationChannelListener listener);

		/// <summary>Removes a listener from this channel.</summary>
		Boolean RemoveListener(ICommunicationChannelListener listener);

		/// <summary>Writes data to the channel.</summary>
		void Write(Byte[] buffer, Int32 offset, Int32 count);
	}
}
