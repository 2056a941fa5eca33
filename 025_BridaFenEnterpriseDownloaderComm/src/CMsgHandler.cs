/*
 * Abstract base that implements IMsgHandler with every member left abstract, so each subclass
 * supplies its name, direction flags, parsing of bytes into a MSG_RESULT, building a message from
 * a request, and building a response.
 */
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications
{
	public abstract class CMsgHandler : IMsgHandler
	{
		public abstract string  Name				{get;}

		public abstract bool  CanBeTransmitted	{get;}

		public abstract bool  CanBeReceived	{get;}

		public abstract MSG_RESULT  ParseMsg(IByteArray msg);

		public abstract bool  CreateMsg(IProcedureRequest req,IByteArray msg);
		
		public abstract MSG_RESULT  CreateResponse(
			IByteArray msg, 
			IProcedureRequest request,
			out IProcedureResponse response);
	}
}
