/*
 * Contract for one named message type: two flags give the directions it supports, ParseMsg checks
 * a buffer, CreateMsg fills one from a request, and CreateResponse yields a response.
 */
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications
{
	public interface IMsgHandler  
	{

		string	Name				{get;}

		bool	CanBeTransmitted	{get;}

		bool	CanBeReceived		{get;}

		MSG_RESULT  ParseMsg(IByteArray msg);

		bool  CreateMsg(IProcedureRequest request, IByteArray msg);
		
		MSG_RESULT  CreateResponse(
			IByteArray 						msg, 
			IProcedureRequest 				request,
			out IProcedureResponse 			response);
	}
}
