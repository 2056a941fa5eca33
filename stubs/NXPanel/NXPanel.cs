// Stand-in for an NX-8 alarm control panel (panel type 125) on a network module, reached over
// TCP. It listens on loopback and answers the direct-connect messages (NXDC protocol) that the
// NX job processor (035) sends over DeviceLib's TCP session, from a memory image it keeps per
// device address (the panel is device 8, its network module device 79). It is not the panel:
// it knows only the messages below and keeps no panel logic beyond storing what is written and
// each partition's arm state.
//
// Frames (both ways): '~', the length (message number and data), the message number, the data
// and an 8-bit Fletcher checksum over length to data; 0x7E and 0x7D are escaped (0x7D, b ^ 0x20).
// The processor first sends its session key ('~' and 24 bytes); after that both sides encrypt
// each whole frame with the key, through the project's EncryptionWrapper (066).
//
//   session key                         -> positive acknowledge (not encrypted)
//   46 enhanced interface configuration -> message rejected (plain program data messages, and the
//                                          processor checks the downloader code itself)
//   38 partition status request         -> partition status (armed: bit 6 of the first status byte)
//   40 system status request            -> system status (panel ID 1: an NX-8)
//   48 program data request             -> program data reply with the 8 bytes at the address
//   49 program data command             -> stores the bytes, positive acknowledge
//   61 primary keypad function (no PIN) -> function 1 disarms, 2 arms away and 3 arms stay the
//                                          partitions of the mask (one printed line each), positive acknowledge
//   62 secondary keypad function        -> positive acknowledge
//   anything else                       -> message rejected
//
// Start: mono NXPanel.exe [port] [account] [downloader code] [--call host:port]   (defaults 5050 1234 12345678;
// --call: it also calls that listener once, as a panel calling in)
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BridaFen.Enterprise.Downloader.Security;

namespace NXPanel
{
    public class NXPanelStandIn : IDisposable
    {
        public const int PanelDevice = 8;
        public const int NetworkModuleDevice = 79;
        public const int PanelVersionAddress = 0x10;
        public const int AccountAddress = 0x23;
        public const int DownloaderCodeAddress = 0x53;
        public const int ModuleAccountAddress = 790;

        private const byte StartByte = 0x7E;
        private const byte Escape = 0x7D;
        private const int KeyLength = 24;

        private const byte PartitionStatus = 6;
        private const byte SystemStatus = 8;
        private const byte ProgramDataReply = 16;
        private const byte PositiveAcknowledge = 29;
        private const byte MessageRejected = 31;
        private const byte PartitionStatusRequest = 38;
        private const byte SystemStatusRequest = 40;
        private const byte ProgramDataRequest = 48;
        private const byte ProgramDataCommand = 49;
        private const byte PrimaryKeypadFunction = 61;
        private const byte SecondaryKeypadFunction = 62;

        private readonly TcpListener m_Listener;
        private readonly Dictionary<int, byte[]> m_Eeprom = new Dictionary<int, byte[]>();
        private readonly Dictionary<int, byte[]> m_Ram = new Dictionary<int, byte[]>();
        private volatile bool m_Stopping;

        /// <summary>
        /// The arm state of the eight partitions (index 0 is partition 1).
        /// </summary>
        public readonly bool[] Armed = new bool[8];

        public NXPanelStandIn(int port)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            PanelVersion = "107";
            AccountNumber = "1234";
            DownloaderCode = "12345678";
        }

        public int Port
        {
            get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// The EEPROM of a device address (4096 bytes, 12-bit addresses).
        /// </summary>
        public byte[] Eeprom(int device)
        {
            return Memory(m_Eeprom, device);
        }

        /// <summary>
        /// The panel's firmware version: three characters ("107" reads as 1.07).
        /// </summary>
        public string PanelVersion
        {
            get { return Encoding.ASCII.GetString(Eeprom(PanelDevice), PanelVersionAddress, 3); }
            set { Encoding.ASCII.GetBytes(value, 0, 3, Eeprom(PanelDevice), PanelVersionAddress); }
        }

        /// <summary>
        /// The account number: hex digits padded with A, stored with swapped nybbles, in the panel
        /// (6 digits) and in the network module (8 digits).
        /// </summary>
        public string AccountNumber
        {
            get { return ReadDigits(PanelDevice, AccountAddress, 3).TrimEnd('A'); }
            set
            {
                WriteDigits(PanelDevice, AccountAddress, value.PadRight(6, 'A'));
                WriteDigits(NetworkModuleDevice, ModuleAccountAddress, value.PadRight(8, 'A'));
            }
        }

        /// <summary>
        /// The downloader code: eight hex digits, stored with swapped nybbles.
        /// </summary>
        public string DownloaderCode
        {
            get { return ReadDigits(PanelDevice, DownloaderCodeAddress, 4); }
            set { WriteDigits(PanelDevice, DownloaderCodeAddress, value.PadLeft(8, 'F')); }
        }

        public void Start()
        {
            m_Listener.Start();
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        public void CallIn(int port, string host = "127.0.0.1")
        {
            TcpClient client = new TcpClient(host, port);
            Thread thread = new Thread(() => { try { Serve(client.Client); } catch (Exception e) { Console.WriteLine("NXPanel: call ended: " + e.Message); } client.Close(); });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Dispose()
        {
            m_Stopping = true;
            m_Listener.Stop();
        }

        private void Run()
        {
            while (!m_Stopping)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Serve(client.Client);
                }
                catch (Exception e)
                {
                    Console.WriteLine("NXPanel: connection ended: " + e.Message);
                }
                client.Close();
            }
        }

        private void Serve(Socket socket)
        {
            Console.WriteLine("NXPanel: connected");
            byte[] key = null;
            List<byte> received = new List<byte>();
            byte[] buffer = new byte[512];
            while (!m_Stopping)
            {
                int count = socket.Receive(buffer);
                if (count <= 0)
                    return;
                for (int i = 0; i < count; i++)
                    received.Add(buffer[i]);

                while (received.Count > 0)
                {
                    byte[] raw = received.ToArray();
                    byte[] plain = received.ToArray();
                    if (key != null)
                        EncryptionWrapper.Decrypt(raw, raw, raw.Length, key);
                    int used;
                    byte[] frame = TakeFrame(raw, out used);
                    byte[] replyKey = key;
                    if (frame == null && key != null) { frame = TakeFrame(plain, out used); replyKey = null; if (frame != null) raw = plain; }
                    if (frame == null && plain.Length >= KeyLength + 1 && plain[0] == StartByte) { raw = plain; key = null; }
                    if (frame == null && key == null && raw.Length >= KeyLength + 1 && raw[0] == StartByte)
                    {
                        // Not a frame: the session key the processor sends first.
                        key = new byte[KeyLength];
                        Array.Copy(raw, 1, key, 0, KeyLength);
                        received.RemoveRange(0, KeyLength + 1);
                        Send(socket, null, PositiveAcknowledge, new byte[0]);
                        continue;
                    }
                    if (frame == null)
                        break;
                    received.RemoveRange(0, used);
                    Answer(socket, replyKey, frame);
                }
            }
        }

        /// <summary>
        /// The first whole frame (length to checksum, escapes removed) in the bytes, and how many
        /// bytes it took; null when no whole frame with a right checksum is there.
        /// </summary>
        private static byte[] TakeFrame(byte[] raw, out int used)
        {
            used = 0;
            if (raw.Length == 0 || raw[0] != StartByte)
                return null;
            List<byte> frame = new List<byte>();
            int i = 1;
            while (i < raw.Length)
            {
                byte b = raw[i++];
                if (b == Escape)
                {
                    if (i >= raw.Length)
                        return null;
                    b = (byte)(raw[i++] ^ 0x20);
                }
                frame.Add(b);
                if (frame.Count == frame[0] + 3)
                {
                    byte[] sum = Fletcher(frame, frame.Count - 2);
                    if (sum[0] != frame[frame.Count - 2] || sum[1] != frame[frame.Count - 1])
                        return null;
                    used = i;
                    return frame.ToArray();
                }
            }
            return null;
        }

        private void Answer(Socket socket, byte[] key, byte[] frame)
        {
            byte message = (byte)(frame[1] & 0x3F);
            switch (message)
            {
                case SystemStatusRequest:
                    // Panel ID 1 (an NX-8), then the status bytes.
                    Send(socket, key, SystemStatus, new byte[] { 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
                    break;

                case ProgramDataRequest:
                {
                    int device = frame[2];
                    int address = ((frame[3] & 0x0F) << 8) | frame[4];
                    byte[] memory = Memory((frame[3] & 0x10) != 0 ? m_Ram : m_Eeprom, device);
                    byte[] reply = new byte[12];
                    reply[0] = frame[2];
                    reply[1] = frame[3];
                    reply[2] = frame[4];
                    reply[3] = 8;
                    Array.Copy(memory, address, reply, 4, Math.Min(8, memory.Length - address));
                    Send(socket, key, ProgramDataReply, reply);
                    break;
                }

                case ProgramDataCommand:
                {
                    int device = frame[2];
                    int address = ((frame[3] & 0x0F) << 8) | frame[4];
                    int count = (frame[5] & 0x0F) + (device > 8 ? 1 : 0);
                    byte[] memory = Memory((frame[3] & 0x10) != 0 ? m_Ram : m_Eeprom, device);
                    Array.Copy(frame, 6, memory, address, count);
                    Console.WriteLine("NXPanel: device {0} write {1} bytes at 0x{2:X3}", device, count, address);
                    Send(socket, key, PositiveAcknowledge, new byte[0]);
                    break;
                }

                case PrimaryKeypadFunction when frame[2] >= 1 && frame[2] <= 3:
                    for (int partition = 0; partition < Armed.Length; partition++)
                    {
                        if ((frame[3] & (1 << partition)) == 0)
                            continue;
                        Armed[partition] = frame[2] != 1;
                        Console.WriteLine("NXPanel: partition {0} {1}", partition + 1, Armed[partition] ? (frame[2] == 3 ? "armed stay" : "armed away") : "disarmed");
                    }
                    Send(socket, key, PositiveAcknowledge, new byte[0]);
                    break;

                case PartitionStatusRequest:
                    // The partition, then its status bytes.
                    Send(socket, key, PartitionStatus, new byte[] { frame[2], (byte)(Armed[frame[2]] ? 0x40 : 0), 0, 0, 0, 0, 0, 0 });
                    break;

                case 33:
                case SecondaryKeypadFunction:
                    Send(socket, key, PositiveAcknowledge, new byte[0]);
                    break;

                default:
                    Console.WriteLine("NXPanel: message {0} rejected", message);
                    Send(socket, key, MessageRejected, new byte[0]);
                    break;
            }
        }

        private static void Send(Socket socket, byte[] key, byte message, byte[] data)
        {
            List<byte> frame = new List<byte>();
            frame.Add((byte)(data.Length + 1));
            frame.Add(message);
            frame.AddRange(data);
            frame.AddRange(Fletcher(frame, frame.Count));

            List<byte> raw = new List<byte>();
            raw.Add(StartByte);
            foreach (byte b in frame)
            {
                if (b == StartByte || b == Escape)
                {
                    raw.Add(Escape);
                    raw.Add((byte)(b ^ 0x20));
                }
                else
                {
                    raw.Add(b);
                }
            }
            byte[] bytes = raw.ToArray();
            if (key != null)
                EncryptionWrapper.Encrypt(bytes, bytes, bytes.Length, key);
            socket.Send(bytes);
        }

        private static byte[] Fletcher(List<byte> data, int count)
        {
            byte sum1 = 0, sum2 = 0;
            for (int i = 0; i < count; i++)
            {
                sum1 = (byte)((sum1 + data[i]) % 255);
                sum2 = (byte)((sum1 + sum2) % 255);
            }
            return new byte[] { sum1, sum2 };
        }

        private static byte[] Memory(Dictionary<int, byte[]> memories, int device)
        {
            byte[] memory;
            lock (memories)
            {
                if (!memories.TryGetValue(device, out memory))
                {
                    memory = new byte[4096];
                    memories[device] = memory;
                }
            }
            return memory;
        }

        /// <summary>
        /// Hex digits of bytes stored with their nybbles swapped (0x21 holds "12").
        /// </summary>
        private string ReadDigits(int device, int address, int count)
        {
            byte[] memory = Eeprom(device);
            StringBuilder digits = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                byte b = memory[address + i];
                digits.AppendFormat("{0:X1}{1:X1}", b & 0x0F, b >> 4);
            }
            return digits.ToString();
        }

        private void WriteDigits(int device, int address, string digits)
        {
            byte[] memory = Eeprom(device);
            for (int i = 0; i < digits.Length / 2; i++)
            {
                int first = Convert.ToInt32(digits.Substring(2 * i, 1), 16);
                int second = Convert.ToInt32(digits.Substring(2 * i + 1, 1), 16);
                memory[address + i] = (byte)((second << 4) | first);
            }
        }

        public static void Main(string[] args)
        {
            // --call host:port: the panel also calls that listener once (a call-in).
            int call = Array.IndexOf(args, "--call");
            string[] target = call >= 0 && call + 1 < args.Length ? args[call + 1].Split(':') : null;
            if (call >= 0)
                args = args.Take(call).Concat(args.Skip(call + 2)).ToArray();
            using (NXPanelStandIn panel = new NXPanelStandIn(args.Length > 0 ? int.Parse(args[0]) : 5050))
            {
                if (args.Length > 1)
                    panel.AccountNumber = args[1];
                if (args.Length > 2)
                    panel.DownloaderCode = args[2];
                panel.Start();
                Console.WriteLine("NXPanel: NX-8 stand-in listening on 127.0.0.1:{0} (account {1}, downloader code {2}); Ctrl+C ends it",
                    panel.Port, panel.AccountNumber, panel.DownloaderCode);
                if (target != null)
                    panel.CallIn(int.Parse(target[1]), target[0]);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
