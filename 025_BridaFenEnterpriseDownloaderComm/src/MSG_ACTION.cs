namespace BridaFen.Enterprise.Downloader.Communications
{
	/// <summary>
	/// The direction of a message, which is either receive only or transmit only.
	/// </summary>
	public enum MSG_ACTION
	{
		Receive  = 0,  // Receive only
		Transmit = 1,  // Transmit only

		// Names the protocols use for the receive direction.
		ACT_READ = Receive,
		RECEIVED = Receive,
	}
}
