/*
 * Declares how a job exchanges procedure requests and responses with a panel, with overloads that
 * add expected responses, a try count and a response that calls for a retry. It also exposes ping
 * and stay-online control, session notifications, abort, encryption settings, statistics and the
 * last raw response, and it is disposable.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Jobs
{
	public interface IPanelCommManager : IDisposable
	{
		IProcedureResponse CallProcedure(IProcedureRequest request);
		IProcedureResponse CallProcedure(IProcedureRequest request, string expectedResponse);
		IProcedureResponse CallProcedure(IProcedureRequest request, string expectedResponse, int numberOfTries);
		IProcedureResponse CallProcedure(IProcedureRequest request, string expectedResponse, int numberOfTries,
			string retryIfResponse);
		/// <summary>
		/// A call such as CallProcedure(request, "OK") binds to the single-string overload, since
		/// C# prefers a method applicable in normal form over a params expansion. This overload is
		/// reached only with two or more strings or an explicit array.
		/// </summary>
		IProcedureResponse CallProcedure(IProcedureRequest request, params string[] expectedResponse);
		IProcedureResponse CallProcedure(IProcedureRequest request, string[] expectedResponse, int numberOfTries,
			string retryIfResponse);

		ICommStatistics CommStats { get; }

		void StartSendingPing();
		void StayOnlineAfterJob();
		void ResetStayOnline();

		IProcedureResponse PingResponse { set; }
		IProcedureRequest PingRequest { set; }
		int PingTimeout { get; set; }

		void OnPanelAccessGranted();
		void OnPanelSessionStarted();
		void OnPanelSessionTerminated();

		event EventHandler StayOnlineTimedOut;
		int NumberOfTries { get; set; }

		void Abort();

		byte[] SecureKey { get; set; }

		/// <summary>
		/// Used to make Specialty procedures backward compatible
		/// </summary>
		bool UseOldEncryption { get; set; }

		/// <summary>
		/// Should the comm manager wait for a sync message from the panel
		/// </summary>
		bool WaitForSyncMessage { get; set; }

		/// <summary>
		/// Returns the last response
		/// </summary>
		IByteArray LastResponse { get; }
	}
}
