/*
 * COM-visible dual interface for a wire protocol: it tests buffers as first or later messages
 * through PROTOCOL_MATCH, writes first and request messages into an IByteArray, turns response
 * bytes into a procedure response, and offers a sync request and a retry flag.
 */
using System;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using System.Runtime.InteropServices;

namespace BridaFen.Enterprise.Downloader.Communications
{
	[Guid("4E776C6C-866A-4e41-A32B-92DE1BF77441")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IProtocol
	{
		string	ID								{get;}
		string	Name							{get;}
		PROTOCOL_MATCH  IsFirstMsg(IByteArray msg);
		bool	CreateFirstMessage(IByteArray msg);
		PROTOCOL_MATCH  IsMsg(IByteArray pbyMsg);
		int 	CreateMessage(
			IProcedureRequest 		procedureRequest,
			IByteArray 				msg);
		PROTOCOL_MATCH  CreateResponse(
			IByteArray 				pbyRespMsg,
			IProcedureRequest 		procedureRequest,
			out IProcedureResponse 	procedureResponse);
		bool	WaitForSyncOnRetry		{get;}
		IProcedureRequest  SyncRequest {get;}
	}
}
