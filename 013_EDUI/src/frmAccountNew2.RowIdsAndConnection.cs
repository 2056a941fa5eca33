/*
 * Numbers the form's data rows, reads from sockets with a wait, probes a server with an HTTP GET,
 * and performs a cloud connection handshake. Read calls WaitForData first and calls Receive only
 * once bytes are reported available, so a quiet socket yields 0 instead of blocking.
 * ConnectViaCloud frames a connect message and sends it on a socket the caller has already opened.
 * It then waits for a ping reply and folds the outcome into a PING_RESPONSE value.
 * SendWebRequestToBypassProxy stands alone and only writes trace output.
 */
#pragma warning disable 108
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 414

using PanelDefinition;
using PanelDefinition2;
using CommonTools;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.CSharp.RuntimeBinder;

namespace EDUI
{
	public partial class frmAccountNew2 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Row indices run contiguously from 0 to 28, and ROWCOUNT is one past the last, so it
		/// serves as the number of rows and as an array size.
		/// </summary>
		protected enum ROWIDS : int
		{
			ROWID_PANEL_HEADER = 0,
			ROWID_PANEL_ID_HEADER = 1,
			ROWID_PANEL_ACCOUNT = 2,
			ROWID_PANEL_ACCOUNT_EXT = 3,
			ROWID_PANEL_SECURITY_HEADER = 4,
			ROWID_PANEL_DOWNLOADER_CODE = 5,
			ROWID_PANEL_DEALER_CODE = 6,
			ROWID_PANEL_COMMUNICATION_HEADER = 7,
			ROWID_PANEL_PHONE = 8,
			ROWID_PANEL_CREATION_HEADER = 9,
			ROWID_PANEL_TEMPLATE = 10,
			ROWID_FOLDER = 11,
			ROWID_COMMENT = 12,
			ROWID_CUSTOMER_HEADER = 13,
			ROWID_CUSTOMER_ID_HEADER = 14,
			ROWID_CUSTOMER_ACCOUNT = 15,
			ROWID_CUSTOMER_LASTNAME = 16,
			ROWID_CUSTOMER_MIDDLE_INITIAL = 17,
			ROWID_CUSTOMER_FIRSTNAME = 18,
			ROWID_CUSTOMER_ADDRESS_HEADER = 19,
			ROWID_CUSTOMER_ADDRESS_STREET = 20,
			ROWID_CUSTOMER_ADDRESS_CITY = 21,
			ROWID_CUSTOMER_ADDRESS_STATE = 22,
			ROWID_CUSTOMER_ADDRESS_COUNTRY = 23,
			ROWID_CUSTOMER_ADDRESS_ZIP = 24,
			ROWID_CUSTOMER_CONTACT_HEADER = 25,
			ROWID_CUSTOMER_PHONE = 26,
			ROWID_CUSTOMER_FAX = 27,
			ROWID_PANEL_REVISION = 28,
			ROWCOUNT = 29,
		}
		
		private int Read(System.Net.Sockets.Socket s, int timeout, byte[] buffer, int offset, int size)
		{
			// The option is assigned only on change, so repeated reads with the same timeout leave
			// the socket untouched.
			if (s.ReceiveTimeout != timeout)
			{
				s.ReceiveTimeout = timeout;
			}
			int returnValue = 0;
			
			// The timeout is in milliseconds, and when nothing arrives in time the method returns
			// 0 without calling Receive.
			int available = this.WaitForData(s, timeout);
			if (available > 0)
			{
				returnValue = s.Receive(buffer, offset, size, System.Net.Sockets.SocketFlags.None);
			}
			
			return returnValue;
		}
		
		private int WaitForData(System.Net.Sockets.Socket s, int timeout)
		{
			int result = 0;
			
			// A socket disposed during the wait raises ObjectDisposedException, which is swallowed
			// so the result stays 0.
			try
			{
				// Polls are skipped when data is already buffered. The first poll waits 100 ms
				// (100000 microseconds), and the longer poll runs only if nothing has arrived yet
				// and the socket is still connected.
				if (s != null && s.Available == 0)
				{
					s.Poll(100000, System.Net.Sockets.SelectMode.SelectRead);
					
					if (s != null && s.Available == 0 && s.Connected)
					{
						// Poll takes microseconds, so the millisecond timeout is multiplied by
						// 1000; for example, 5000 ms becomes 5,000,000.
						s.Poll(timeout * 1000, System.Net.Sockets.SelectMode.SelectRead);
					}
				}
				
				if (s != null)
				{
					result = s.Available;
				}
			}
			catch (ObjectDisposedException)
			{
			}
			
			return result;
		}
		
		protected void SendWebRequestToBypassProxy(string server)
		{
			try
			{
				System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(server.Contains("://") ? new System.Uri(server) : new System.Uri(string.Format("{0}://{1}", System.Uri.UriSchemeHttp, server)));
				request.Method = "GET";
				
				// Any configured proxy is given the current user's default network credentials.
				if (request.Proxy != null)
				{
					request.Proxy.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
				}
				
				System.Net.HttpWebResponse response = null;
				
				try
				{
					response = request.GetResponse() as System.Net.HttpWebResponse;
				}
				catch (System.Net.WebException exception)
				{
					System.Diagnostics.Trace.WriteLine(exception.Message);
					
					// Error statuses such as 404 still carry a response, which is logged below the
					// same way as a success.
					if (exception.Response != null)
					{
						response = exception.Response as System.Net.HttpWebResponse;
					}
				}
				
				if (response != null)
				{
					using (response)
					{
						System.IO.MemoryStream ms = new System.IO.MemoryStream();
						response.GetResponseStream().CopyTo(ms);
						System.Diagnostics.Trace.WriteLine("SendWebRequest(): Response-->");
						System.Diagnostics.Trace.WriteLine(System.Text.Encoding.UTF8.GetString(ms.ToArray()));
					}
				}
			}
			catch (System.Exception exception2)
			{
				// All other failures are only traced, so the caller never sees an exception from
				// this method.
				System.Diagnostics.Trace.WriteLine(exception2.Message);
			}
		}
		
		protected BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.PING_RESPONSE ConnectViaCloud(string cloudOptions, System.Net.Sockets.Socket s)
		{
			CommonTools.HexEncoding hex = new CommonTools.HexEncoding();
			
			string cloudAuthCode = this.Workflow.GetDBOption("CloudAuthCode");
			// Falls back to a fixed code when the database option is unset or empty.
			if (string.IsNullOrEmpty(cloudAuthCode))
			{
				cloudAuthCode = "CLOUD_AUTH_CODE_PLACEHOLDER";
			}
			
			string cloudOptionsPadded = cloudOptions;
			// Padding to 16 hex digits yields 8 bytes on the wire, and longer input is not
			// trimmed.
			cloudOptionsPadded = cloudOptionsPadded.PadRight(16, '0');
			// Build connect message
			System.IO.MemoryStream mstream = new System.IO.MemoryStream();
			mstream.Write(hex.GetBytes("AFAF"));
			mstream.Write(CommonTools.BigEndian.GetBytes((short)0));
			mstream.Write(CommonTools.BigEndian.GetBytes((short)5));
			mstream.Write(hex.GetBytes(cloudOptionsPadded));
			// The length prefix is a single byte, so it matches only codes of up to 255
			// characters.
			mstream.WriteByte((byte)cloudAuthCode.Length);
			mstream.Write(System.Text.Encoding.ASCII.GetBytes(cloudAuthCode));
			// Back-patches the 2-byte length field at offset 2. With a 10-character auth code the
			// body is 2+2+2+8+1+10 = 25 bytes, and adding 2 for the trailing field written
			// afterwards gives 27, the final message length.
			mstream.Seek(2L, System.IO.SeekOrigin.Begin);
			mstream.Write(CommonTools.BigEndian.GetBytes((short)(mstream.Length + 2L)));
			mstream.Seek(0L, System.IO.SeekOrigin.End);
			CommonTools.Crc16.Calculate(mstream.ToArray());
			mstream.Write(CommonTools.BigEndian.GetBytes((short)0));
			
			// Send connect message.
			byte[] bytes = mstream.ToArray();
			System.Diagnostics.Trace.WriteLine("CA_JobProcessor.ConnectViaCloud()  Sending connect message: " + CommonTools.HexEncoding.HEX.GetString(bytes));
			s.Send(bytes);
			
			// Wait for ping or timeout.
			BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.PingMessage response = BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.PingMessage.WaitForMessage(s, 60000, 5);
			if (response == null)
			{
				Trace.WriteLine("CA_JobProcessor.ConnectViaCloud():  WaitForMessage returned no response...   NOT_ONLINE");
				return BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.PING_RESPONSE.NOT_ONLINE;
			}
			
			// A reply whose command is not 2 is rejected before its response code is examined.
			if (response.Command != 2)
			{
				Trace.WriteLine("CA_JobProcessor.ConnectViaCloud():  WaitForMessage returned invalid response: " + response.Response.ToString());
				return BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.PING_RESPONSE.INVALID_RESPONSE;
			}
			
			Trace.WriteLine("CA_JobProcessor.ConnectViaCloud()  Ping Response: " + response.Response.ToString());
			// FAILED, NO_SUCH_CLOUD_TRANSACTION_REFERED, NONE and INVALID_CLOUD_AUTH all collapse
			// to INVALID_CLOUD_AUTH, and every other response code counts as ONLINE.
			switch (response.Response)
			{
				case BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.PING_RESPONSE.FAILED:
				case BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.PING_RESPONSE.NO_SUCH_CLOUD_TRANSACTION_REFERED:
				case BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.PING_RESPONSE.NONE:
				case BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.PING_RESPONSE.INVALID_CLOUD_AUTH:
				{
					return BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.PING_RESPONSE.INVALID_CLOUD_AUTH;
				}
			}
			return BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.PING_RESPONSE.ONLINE;
		}
	}
}
