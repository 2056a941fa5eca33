using System;
using System.IO.Ports;
using System.Threading;
using CommonObjects;

namespace E4CommServer
{
	/// <summary>
	/// Talks to a modem on a serial port outside any device session: finds which of the listed
	/// modems answers, and checks that the modem accepts an init string. The port must not be in use
	/// by a communicator, so the callers close it first.
	/// </summary>
	public static class ModemDiagnostics
	{
		/// <summary>
		/// Asks the modem for its identification (ATI3) and returns the first modem of the list whose
		/// response fragments (separated by ';') occur in the reply, or null. communicationLog gets the
		/// modem's reply; error gets the message when the port cannot be used.
		/// </summary>
		public static Modem AutoDetect(string portName, SerialPortSettings portSettings, Modem[] modems, out string communicationLog, out string error)
		{
			communicationLog = "";
			error = "";
			try
			{
				string reply;
				using (SerialPort port = OpenPort(portName, portSettings))
				{
					SendCommand(port, "ATQ0E0V1\r", 2000);
					reply = SendCommand(port, "ATI3\r", 5000);
					port.Close();
				}
				communicationLog = reply.Trim();

				foreach (Modem modem in modems)
				{
					if (modem == null || String.IsNullOrEmpty(modem.ModemResponseString))
						continue;
					foreach (string fragment in modem.ModemResponseString.Split(';'))
					{
						if (fragment.Trim().Length > 0 && reply.ToUpper().Contains(fragment.Trim().ToUpper()))
						{
							return modem;
						}
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
				LogManager.Write(LogLevel.LOGERROR, "ModemDiagnostics.AutoDetect(" + portName + "): " + e.Message);
			}
			return null;
		}

		/// <summary>
		/// Sends the init string and returns true when the modem answers OK. response gets the reply;
		/// error gets the message when the port cannot be used.
		/// </summary>
		public static bool TestInitString(string initString, string portName, SerialPortSettings portSettings, out string response, out string error)
		{
			response = "";
			error = "";
			try
			{
				string command = initString.Trim();
				if (!command.ToUpper().StartsWith("AT"))
				{
					command = "AT" + command;
				}
				using (SerialPort port = OpenPort(portName, portSettings))
				{
					response = SendCommand(port, command + "\r", 5000).Trim();
					port.Close();
				}
				return response.ToUpper().Contains("OK") && !response.ToUpper().Contains("ERROR");
			}
			catch (Exception e)
			{
				error = e.Message;
				LogManager.Write(LogLevel.LOGERROR, "ModemDiagnostics.TestInitString(" + portName + "): " + e.Message);
			}
			return false;
		}

		private static SerialPort OpenPort(string portName, SerialPortSettings portSettings)
		{
			SerialPort port = new SerialPort(portName);
			port.BaudRate = portSettings.BaudRate;
			port.DataBits = portSettings.ByteSize;
			port.Parity = (Parity)Enum.Parse(typeof(Parity), portSettings.Parity, true);
			port.StopBits = (StopBits)Enum.Parse(typeof(StopBits), portSettings.StopBits, true);
			if (!String.IsNullOrEmpty(portSettings.Handshake))
			{
				port.Handshake = (Handshake)Enum.Parse(typeof(Handshake), portSettings.Handshake, true);
			}
			port.RtsEnable = portSettings.RtsEnable;
			port.DtrEnable = true;
			port.Open();
			return port;
		}

		/// <summary>
		/// Writes the command and collects the reply until the modem says OK or ERROR or the timeout
		/// passes.
		/// </summary>
		private static string SendCommand(SerialPort port, string command, int timeoutInMilliseconds)
		{
			port.DiscardInBuffer();
			port.Write(command);
			string reply = "";
			DateTime end = DateTime.Now.AddMilliseconds(timeoutInMilliseconds);
			while (DateTime.Now < end)
			{
				reply += port.ReadExisting();
				if (reply.Contains("OK") || reply.Contains("ERROR"))
				{
					break;
				}
				Thread.Sleep(50);
			}
			return reply;
		}
	}
}
