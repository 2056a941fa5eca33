using System;
using System.Collections.Generic;
using System.Diagnostics;
using CommonTools.Collections;
using DeviceLib;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Security;

namespace BridaFen.Enterprise.Downloader.Communications.RemoteCommunications
{
	/// <summary>
	/// Finds the protocol a panel speaks on a new connection. Receive-first protocols are asked,
	/// through IsFirstMsg, about what the panel sends on its own; if none matches, each
	/// transmit-first protocol sends its first message and is asked about the reply. On a call-out
	/// the job's panel family may name the protocol instead.
	/// </summary>
	public class Recognizer
	{
		/// <summary>
		/// The protocols a job processor exists for, loaded by name like the job processors are.
		/// </summary>
		private static readonly string[] ProtocolTypeNames = new string[]
		{
			"BridaFen.Enterprise.Downloader.Communications.NX_Protocol.CNX_Protocol, BridaFen.Enterprise.Downloader.Communications.NX_Protocol",
			CDL_PROTOCOL + ", BridaFen.Enterprise.Downloader.Communications.DL_Protocol",
			CCA_PROTOCOL + ", BridaFen.Enterprise.Downloader.Communications.ATS_Protocol",
			"BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol.CNXDC_Protocol, BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol"
		};

		private const string CDL_PROTOCOL = "BridaFen.Enterprise.Downloader.Communications.DL_Protocol.CDL_Protocol";
		private const string CCA_PROTOCOL = "BridaFen.Enterprise.Downloader.Communications.ATS_Protocol.CCA_Protocol";

		private const int FIRST_MESSAGE_TIMEOUT = 3000;
		private const int REPLY_TIMEOUT = 2000;
		private const int READ_TIMEOUT = 500;
		private const int WRITE_TIMEOUT = 3000;
		/// <summary>
		/// More bytes than any first message without a match is taken as noise.
		/// </summary>
		private const int MAX_FIRST_MESSAGE_SIZE = 512;

		private List<IProtocol> m_Protocols = new List<IProtocol>();
		private IProtocol m_RecognizedProtocol;

		public Recognizer()
		{
		}

		/// <summary>
		/// The protocol of the last Recognize that returned true.
		/// </summary>
		public IProtocol RecognizedProtocol
		{
			get { return m_RecognizedProtocol; }
		}

		/// <summary>
		/// The session key of a secured connection; null when the connection is not secured.
		/// </summary>
		public byte[] SecurityKey { get; set; }

		/// <summary>
		/// Set by Recognize when the panel's first message only reads with the old key.
		/// </summary>
		public bool UseOldEncryption { get; set; }

		/// <summary>
		/// Loads the protocols. settingsSource is the comm server's settings key; the protocol
		/// list does not depend on it. False when no protocol could be loaded.
		/// </summary>
		public bool Initialize(string settingsSource)
		{
			m_Protocols.Clear();
			foreach (string typeName in ProtocolTypeNames)
			{
				try
				{
					Type type = Type.GetType(typeName);
					if (type != null)
					{
						m_Protocols.Add((IProtocol)Activator.CreateInstance(type));
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine(String.Format("Recognizer.Initialize(): {0} not loaded: {1}", typeName, e.Message));
				}
			}
			return (m_Protocols.Count > 0);
		}

		/// <summary>
		/// On a call-out a panel of these families waits for the downloader: the job's family names
		/// the receive-first protocol that sends its first message.
		/// </summary>
		private static readonly Dictionary<string, string> CalloutProtocolNames = new Dictionary<string, string>
		{
			{ CPanelTypeInfo.FAMILYTYPEID_BRIVIREN, CDL_PROTOCOL },
			{ CPanelTypeInfo.FAMILYTYPEID_ATS, CCA_PROTOCOL }
		};

		/// <summary>
		/// A callout: a panel of a family in CalloutProtocolNames is asked with its protocol's first
		/// message; any other is found as on a new connection.
		/// </summary>
		public bool Recognize(object sessionInfo, IDevSession devSession)
		{
			IPanelSession session = sessionInfo as IPanelSession;
			string protocolName;
			if (session == null || session.Settings.PanelID.Type == null || session.Settings.PanelID.Type.Family == null
				|| !CalloutProtocolNames.TryGetValue(session.Settings.PanelID.Type.Family, out protocolName))
			{
				return Recognize(devSession);
			}
			m_RecognizedProtocol = null;
			IProtocol protocol = m_Protocols.Find(p => p.GetType().FullName == protocolName);
			// Through the cloud relay (call method x3) the panel answers only after the processor's
			// panel-locate frame, so the protocol is taken without its first message.
			if (protocol != null && session.Settings.HowToCallID % 10 == 3)
			{
				m_RecognizedProtocol = protocol;
				return true;
			}
			return protocol != null && SendFirstMessage(devSession, protocol);
		}

		public bool Recognize(IDevSession devSession)
		{
			m_RecognizedProtocol = null;
			IByteArray received = new CByteArray();

			if (ReadUntilRecognized(devSession, received, FIRST_MESSAGE_TIMEOUT, typeof(CProtocol_RecvFirst)))
			{
				return true;
			}

			foreach (IProtocol protocol in m_Protocols)
			{
				if (protocol is CProtocol_XmitFirst && SendFirstMessage(devSession, protocol))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The protocol sends its first message and is asked about the reply.
		/// </summary>
		private bool SendFirstMessage(IDevSession devSession, IProtocol protocol)
		{
			IByteArray msg = new CByteArray();
			if (protocol.CreateFirstMessage(msg) == false)
			{
				return false;
			}
			int result = 0;
			devSession.Write(WRITE_TIMEOUT, msg.ToArray(), 0, msg.Count, ref result);

			return ReadUntilRecognized(devSession, new CByteArray(), REPLY_TIMEOUT, protocol.GetType());
		}

		/// <summary>
		/// Reads until one of the protocols of the given kind takes the bytes as its first message,
		/// the time is up, or more bytes came than a first message has.
		/// </summary>
		private bool ReadUntilRecognized(IDevSession devSession, IByteArray received, int timeout, Type kind)
		{
			byte[] buffer = new byte[256];
			DateTime start = DateTime.Now;

			while ((DateTime.Now - start).TotalMilliseconds < timeout && received.Count <= MAX_FIRST_MESSAGE_SIZE)
			{
				int result = 0;
				int count = devSession.Read(READ_TIMEOUT, buffer, 0, buffer.Length, ref result);
				if (count <= 0)
				{
					continue;
				}
				received.AddRange(buffer, 0, count);

				foreach (IProtocol protocol in m_Protocols)
				{
					if (kind.IsInstanceOfType(protocol) && IsFirstMsg(protocol, received))
					{
						m_RecognizedProtocol = protocol;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Tries the bytes as they came, then, on a secured connection, decrypted with the session
		/// key and with the old key.
		/// </summary>
		private bool IsFirstMsg(IProtocol protocol, IByteArray received)
		{
			if (Matches(protocol, new CByteArray(received)))
			{
				return true;
			}
			if (SecurityKey != null)
			{
				IByteArray decrypted = new CByteArray(received);
				EncryptionWrapper.Decrypt(decrypted.InternalByteArray, decrypted.InternalByteArray, decrypted.Count, SecurityKey);
				if (Matches(protocol, decrypted))
				{
					UseOldEncryption = false;
					return true;
				}
				decrypted = new CByteArray(received);
				EncryptionWrapper.DecryptOldKey(decrypted.InternalByteArray, decrypted.InternalByteArray, decrypted.Count, SecurityKey);
				if (Matches(protocol, decrypted))
				{
					UseOldEncryption = true;
					return true;
				}
			}
			return false;
		}

		private static bool Matches(IProtocol protocol, IByteArray msg)
		{
			try
			{
				return (protocol.IsFirstMsg(msg) == PROTOCOL_MATCH.protoMatch);
			}
			catch (Exception e)
			{
				Trace.WriteLine(String.Format("Recognizer: {0}.IsFirstMsg failed: {1}", protocol.Name, e.Message));
				return false;
			}
		}
	}
}
