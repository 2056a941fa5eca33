using Ace.Utilities;

namespace BridaFen.Enterprise.Downloader.Communications.ATS_Protocol
{
	/// <summary>
	/// This interface represents protocol that is based on IOS protocol. 
	/// Protocols of derived interface should correnspond to one of existing 
	/// device, although could be a platform to provide device protocol.
	/// 
	/// Examples of AtsProtocols are CA Protocol, Legacy Protocol etc.
	/// </summary>
	public interface IAtsProtocol : IProtocol
	{
		/// <summary>
		/// Builds an outgoing message by id with the protocol's own factory.
		/// </summary>
		Ace.IMessage CreateMessage(string id);
	}
}
