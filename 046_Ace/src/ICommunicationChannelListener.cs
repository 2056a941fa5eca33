using System;

namespace Ace {
	/// <summary>Represents a listener of a communication channel.</summary>
	public interface ICommunicationChannelListener {
		/// <summary>Called when data are received.</summary>
		void OnData(Object sender, CommunicationChannelDataReceivedEventArgs eventArgs);

		/// <summary>Called when an error occurs.</summary>
		void OnError(Object sender, UnhandledExceptionEventArgs eventArgs);
	}
}
