/*
 * Maps modem replies to ModemResultCode objects so received text can be identified. Each code is
 * stored under two keys, its verbose form such as "\r\nOK\r\n" and its terse form such as "0\r".
 * Every lookup that misses returns the shared INVALID_RESULT, whose ID is -1.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace DeviceLib
{
	/// <summary>
	/// This defines the result codes for the modem.
	/// </summary>
	public class ModemResultCodes
	{
		SortedList<string, ModemResultCode>	m_modemResultCodes;
		ModemResultCode INVALID_RESULT;

		public ModemResultCodes()
		{
			m_modemResultCodes = new SortedList<string, ModemResultCode>();

			Add(0, "OK");
			Add(1, "CONNECT");
			Add(2, "RING");
			Add(3, "NO CARRIER");
			Add(4, "ERROR");
			Add(5, "CONNECT 1200");
			Add(6, "NO DIALTONE");
			Add(7, "BUSY");
			Add(8, "NO ANSWER");
			Add(10, "CONNECT 2400");
			Add(11, "CONNECT 4800");
			Add(12, "CONNECT 9600");
			Add(13, "CONNECT 14400");
			Add(14, "CONNECT 19200");

			INVALID_RESULT = new ModemResultCode(-1, "INVALID_RESULT", "-1\r", "\r\nINVALID_RESULT\r\n");
		}

		/// <summary>
		/// For example, Add(3, "NO CARRIER") stores the keys "\r\nNO CARRIER\r\n" and "3\r"; a
		/// repeated ID or name would make SortedList.Add throw.
		/// </summary>
		private void Add(int id, string name)
		{
			string verbose = "\r\n" + name + "\r\n";
			string terse = id.ToString()+ "\r";
			m_modemResultCodes.Add(verbose, new ModemResultCode(id, name, terse, verbose));
			m_modemResultCodes.Add(terse, new ModemResultCode(id, name, terse, verbose));
		}

		/// <summary>
		/// Matches the exact reply including its CR/LF framing; the VerboseAlternate form with a
		/// trailing space is not a key and yields INVALID_RESULT.
		/// </summary>
		public ModemResultCode	GetResult(string response)
		{
			if (m_modemResultCodes.ContainsKey(response))
				return(m_modemResultCodes[response]);
			return(INVALID_RESULT);
		}

		public ModemResultCode	GetResult(int terseId)
		{
			if (m_modemResultCodes.ContainsKey(terseId.ToString()+ "\r"))
				return(m_modemResultCodes[terseId.ToString()+ "\r"]);
			return(INVALID_RESULT);
		}

		public ModemResultCode Result(string name)
		{
			if (m_modemResultCodes.ContainsKey("\r\n" + name + "\r\n"))
				return m_modemResultCodes["\r\n" + name + "\r\n"];
			return(INVALID_RESULT);
		}

		/// <summary>
		/// Every code appears twice, once per key, in key sort order, so the fourteen codes give 28
		/// entries.
		/// </summary>
		public ModemResultCode[] GetAllResultCodes()
		{
			ModemResultCode[] resultCodes = new ModemResultCode[m_modemResultCodes.Count];
			int i = 0;
            foreach (var item in m_modemResultCodes)
            {
                resultCodes[i] = item.Value;
				i++;
            }
			return(resultCodes);
		}
	}

	/// <summary>
	/// One result code with its terse and verbose text and their ASCII bytes, computed once in the
	/// constructor for matching raw buffers.
	/// </summary>
	public class ModemResultCode
	{
		private const int INVALID_RESULT_ID = -1;
		int m_terseId;
		string m_name;
		string m_terse;
		string m_verbose;
		byte[] m_byteTerse;
		byte[] m_byteVerbose;
		byte[] m_byteVerboseAlt;

		public ModemResultCode(int terseID, string name, string terse, string verbose)
		{
			m_terseId	= terseID;
			m_name			= name;
			m_terse			= terse;
			m_verbose		= verbose;

			Encoding ascii = Encoding.ASCII;
			m_byteTerse				= ascii.GetBytes(Terse);
			m_byteVerbose			= ascii.GetBytes(Verbose);
			m_byteVerboseAlt		= ascii.GetBytes(this.VerboseAlternate);
		}

		public int TerseID
		{
			get {return(m_terseId);}
		}

		public string Terse
		{
			get {return(m_terse);}
		}

		public string Verbose
		{
			get {return(m_verbose);}
		}

		/// <summary>
		/// Same as Verbose but with a space before the final CR/LF, for example "\r\nOK \r\n".
		/// </summary>
		public string VerboseAlternate
		{
			get 
			{
				return("\r\n" + m_name + " \r\n");
			}
		}

		public byte[] TerseBytes
		{
			get {return(m_byteTerse);}
		}

		public byte[] VerboseBytes
		{
			get {return(m_byteVerbose);}
		}

		public byte[] VerboseAlternateBytes
		{
			get {return(m_byteVerboseAlt);}
		}

		public string Name
		{
			get {return(m_name);}
		}

		/// <summary>
		/// False only for the INVALID_RESULT sentinel, whose ID is -1.
		/// </summary>
		public bool IsValid
		{
			get 
			{
				return(TerseID != INVALID_RESULT_ID);
			}
		}
	}
}
