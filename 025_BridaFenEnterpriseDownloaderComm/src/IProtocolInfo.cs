/*
 * Exposes a protocol's request and response procedure collections, both read-only.
 */
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications
{
	public interface IProtocolInfo
	{
		IProcedureRequests Requests		{get;}
		IProcedureResponses Responses	{get;}
	}
}
