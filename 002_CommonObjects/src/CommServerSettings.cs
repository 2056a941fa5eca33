using System;
using System.IO;
using System.Collections.Generic;

namespace CommonObjects
{
    /// <summary>
    /// Serial port parameters. Parity, StopBits and Handshake hold the names of the
    /// System.IO.Ports enum values; ModemOn names the lines (cts, dsr, cd) that show the modem is on.
    /// </summary>
    [Serializable]
    public class SerialPortSettings
    {
        public SerialPortSettings()
        {
        }

        public int BaudRate = 2400;
        public int ByteSize = 8;
        public string Parity = "None";
        public string StopBits = "One";
        public string Handshake = "None";
        public bool RtsEnable = false;
        public string ModemOn = String.Empty;

        public SerialPortSettings Clone()
        {
            return (SerialPortSettings)MemberwiseClone();
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}, {3}", BaudRate, ByteSize, Parity, StopBits);
        }
    }

    /// <summary>
    /// Settings of one device session: the type, port and modem it uses and how it dials.
    /// </summary>
    [Serializable]
    public class DevSessionSettings
    {
        public DevSessionSettings()
        {
        }

        /// <summary>
        /// Type name of the session class, e.g. "DeviceLib.DevModemSession".
        /// </summary>
        public string DeviceType = String.Empty;
        public string Port = String.Empty;
        /// <summary>
        /// "Direct", modem or TCP/IP connection.
        /// </summary>
        public string DirectModem = String.Empty;
        public string ModemName = String.Empty;
        public string[] Users;
        /// <summary>
        /// 0 means not set.
        /// </summary>
        public int RHRDuration;
        public int PauseBetweenCall;
        /// <summary>
        /// A negative value means not set; the modem's own preamble is used then.
        /// </summary>
        public int Preamble = -1;
        public bool SpeakerOn;
        public bool InitCommServer;
        public bool PortStateIsOpen;
        public SerialPortSettings PortSettings = new SerialPortSettings();
    }

    /// <summary>
    /// One communicator of the comm server: its session and the job server it works for.
    /// </summary>
    [Serializable]
    public class CommunicatorSetting
    {
        public CommunicatorSetting()
        {
        }

        public string Guid;
        /// <summary>
        /// Type name of the session class, e.g. "DeviceLib.DevTCPSession".
        /// </summary>
        public string DevSessionType = String.Empty;
        public string JobServer = String.Empty;
        public int JobServerPort = 8855;
        public bool AllowCallin;
        public bool AllowCallout;
        public DevSessionSettings SessionSettings;
    }

    [Serializable]
    public class CommunicatorSettings : List<CommunicatorSetting>
    {
    }

    /// <summary>
    /// Comm server settings: the communicators, the redial count and the TCP listener. They are kept
    /// in one file that every program on the machine reads (the comm server service and the clients
    /// that start communicators).
    /// </summary>
    [Serializable]
    public class CommServerSettings
    {
        public CommServerSettings()
        {
        }

        public int RedialAttempts = 1;
        public CommunicatorSettings Communicators = new CommunicatorSettings();
        public TcpListenerSettings TcpListeners;

        public static string SettingsFile
        {
            get
            {
                return Path.Combine(Path.Combine(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "BRIVIREN Enterprise"), "E4CommServer"), "E4CommServer.settings");
            }
        }

        /// <summary>
        /// Null when there is no settings file.
        /// </summary>
        public static CommServerSettings GetSettings()
        {
            return SerializationHelper.Deserialize<CommServerSettings>(SettingsFile);
        }

        public static void SaveSettings(CommServerSettings settings)
        {
            string folder = Path.GetDirectoryName(SettingsFile);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            SerializationHelper.Serialize(SettingsFile, settings);
        }
    }
}
