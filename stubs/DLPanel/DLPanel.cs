// Stand-in for a DL-family alarm panel (Simon, Concord, CareGard, Allegro): the panel end of the
// downloader protocol that 026 CDL_Protocol speaks, on TCP loopback. It is not the panel: it keeps a
// memory image and answers the login handshake (account request, central station phone request,
// downloader access, access result) and the peek/poke procedures from it, framing every answer with
// 026's CDLMsg.
//
//   mono DLPanel.exe --port N [--account A] [--code C] [--image FILE] [--idle SECONDS]
//
// Prints one line when listening and one when its clock is written; stops when stdin closes or
// after --idle seconds (default 120) without a connection or a message. A key press poked into a
// partition's arm/disarm command byte arms or disarms that partition (one printed line) and sets its
// arming status.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Communications.DL_Protocol;
using CommonTools.Collections;
using ID = BridaFen.Enterprise.Downloader.Communications.DL_Protocol.CDL_Protocol.MESSAGES_ID;

namespace DLPanel
{
    public class DLPanelStandIn : IDisposable
    {
        // DL_ACCESS_RESULT codes (040 CITIProc_DLAccessResult): granted, wrong code.
        private const byte RESULT_GRANTED = 83;
        private const byte RESULT_WRONGCODE = 81;
        // HUNH reason (040 CITIProc_Hunh): unsupported command.
        private const byte REASON_UNSUPPORTED_COMMAND = 1;
        // The first central station phone (the account extension): DeviceMaps/DMAP_C4.xml 70.20048(0).20049.
        private const int CSPHONE_ADDRESS = 0x30, CSPHONE_LENGTH = 20;
        // Partition n's arm/disarm command byte and arming status: DeviceMaps/DMAP_C4.xml
        // 70.ArmDisarmRAM(n).ArmDisarmCommand and 70.50010(n).50001.
        private const int ARMCOMMAND_ADDRESS = 0x1000, ARMSTATUS_ADDRESS = 0x1010, PARTITIONS = 1;
        // Key presses (032 CITIPanelInfo, Concord 4: 1 disarm, 2 arm stay, 3 arm away) and the arming
        // status each leaves (1 disarmed, 2 armed stay, 4 armed away).
        private static readonly byte[] ARMSTATUS_OF_KEYPRESS = { 0, 1, 2, 4 };
        private static readonly string[] ARMSTATE_NAMES = { null, "disarmed", "armed stay", null, "armed away" };
        // The clock (DeviceMaps/DMAP_C4.xml 70.SystemTime, 70.SystemDate): hour and minute, then the day
        // of the year (its last two digits, then the hundreds in the low two bits beside the year from
        // 2000), all BCD.
        private const int CLOCK_ADDRESS = 0x80, CLOCK_LENGTH = 4;
        // The downloader code it grants access with (DeviceMaps/DMAP_C4.xml 70.20200.20035), space-padded.
        private const int DLCODE_ADDRESS = 0xB0, DLCODE_LENGTH = 8;

        private readonly TcpListener listener;
        private readonly Dictionary<int, byte> memory = new Dictionary<int, byte>();
        private DateTime lastActivity = DateTime.Now;
        private volatile bool stopped;

        /// <summary>ACCT_RESPONSE: panel type 20 with version 0x41 resolves to Concord type "70".</summary>
        public byte PanelType = 20;
        public byte PanelVersion = 0x41;
        public string AccountNumber = "1234";

        public DLPanelStandIn(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            for (int p = 0; p < PARTITIONS; p++)
                this[ARMSTATUS_ADDRESS + p] = 1;
            DownloadCode = "12345678";
        }

        public string DownloadCode
        {
            get { return Encoding.ASCII.GetString(Enumerable.Range(DLCODE_ADDRESS, DLCODE_LENGTH).Select(a => this[a]).ToArray()).TrimEnd(' '); }
            set { for (int i = 0; i < DLCODE_LENGTH; i++) this[DLCODE_ADDRESS + i] = (byte)(i < value.Length ? value[i] : ' '); }
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>The memory image: unwritten addresses read as zero.</summary>
        public byte this[int address]
        {
            get { lock (memory) { byte b; return memory.TryGetValue(address, out b) ? b : (byte)0; } }
            set { lock (memory) { memory[address] = value; } }
        }

        /// <summary>Partition n's arming status (1 disarmed, 2 armed stay, 4 armed away).</summary>
        public byte ArmingStatus(int partition)
        {
            return this[ARMSTATUS_ADDRESS + partition];
        }

        /// <summary>The clock's date and time as the image holds it.</summary>
        public DateTime Clock
        {
            get
            {
                Func<int, int> bcd = address => (this[address] >> 4) * 10 + (this[address] & 0x0F);
                int day = (this[CLOCK_ADDRESS + 3] & 3) * 100 + bcd(CLOCK_ADDRESS + 2);
                return new DateTime(2000 + (this[CLOCK_ADDRESS + 3] >> 2), 1, 1).AddDays(day - 1).AddHours(bcd(CLOCK_ADDRESS)).AddMinutes(bcd(CLOCK_ADDRESS + 1));
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            stopped = true;
            listener.Stop();
        }

        public TimeSpan Idle
        {
            get { return DateTime.Now - lastActivity; }
        }

        private void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                lastActivity = DateTime.Now;
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            bool granted = false;
            var pending = new List<byte>();
            var buffer = new byte[256];
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    int n;
                    while (!stopped && (n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        lastActivity = DateTime.Now;
                        for (int i = 0; i < n; i++) pending.Add(buffer[i]);
                        // A frame is its length byte plus that many bytes.
                        while (pending.Count > 0 && pending.Count >= pending[0] + 1)
                        {
                            var frame = new CByteArray(pending.GetRange(0, pending[0] + 1).ToArray());
                            pending.RemoveRange(0, pending[0] + 1);
                            bool goodbye;
                            IByteArray answer = Answer(frame, ref granted, out goodbye);
                            stream.Write(answer.ToArray(), 0, answer.Count);
                            if (goodbye) return;
                        }
                    }
                }
                catch (IOException) { }
            }
        }

        private IByteArray Answer(IByteArray frame, ref bool granted, out bool goodbye)
        {
            goodbye = false;
            if (frame.Count < 4 || new CDLMsg { MessageID = (ID)frame[1] }.ParseMsg(frame) != MSG_RESULT.COMERR_NONE)
                return Frame(ID.NAK);
            var body = new List<byte>();
            for (int i = 2; i < frame.Count - 2; i++) body.Add(frame[i]);

            switch ((ID)frame[1])
            {
                case ID.ACCT_REQUEST:
                    var acct = new List<byte> { PanelType, PanelVersion, 0 };
                    acct.AddRange(Encoding.ASCII.GetBytes(AccountNumber));
                    return Frame(ID.ACCT_RESPONSE, acct.ToArray());
                case ID.DL_ACCESS:
                    granted = Encoding.ASCII.GetString(body.ToArray()) == DownloadCode;
                    return Frame(ID.DL_ACCESS_RESULT, granted ? RESULT_GRANTED : RESULT_WRONGCODE);
                case ID.CSPHONE_REQUEST:
                    return Peek(CSPHONE_ADDRESS, CSPHONE_LENGTH, ID.CSPHONE_RESPONSE);
                case ID.EXTENDED_PANEL_VERSION_REQUEST:
                    // Version bytes only: no OEM code, no patch revision.
                    return Frame(ID.EXTENDED_PANEL_VERSION_RESPONSE, (byte)(PanelVersion >> 4), (byte)(PanelVersion & 0x0F), 0, 0, 0, 0, 0);
                case ID.GOODBYE_TO_PANEL:
                    goodbye = true;
                    return Frame(ID.ACK);
                case ID.INVALIDLOAD:
                case ID.ADJUST_PREAMBLE:
                    return Frame(ID.ACK);
            }
            if (!granted)
                return Frame(ID.HUNH, REASON_UNSUPPORTED_COMMAND);
            switch ((ID)frame[1])
            {
                case ID.PEEK_16:
                case ID.PEEK_ENHANCED:
                    return Peek(body[0] | body[1] << 8, body[2]);
                case ID.PEEK_24:
                    return Peek(body[0] | body[1] << 8 | body[2] << 16, body[3]);
                case ID.POKE_16:
                    int address = body[0] | body[1] << 8;
                    for (int i = 2; i < body.Count; i++)
                    {
                        this[address + i - 2] = body[i];
                        KeyPress(address + i - 2, body[i]);
                    }
                    if (address < CLOCK_ADDRESS + CLOCK_LENGTH && address + body.Count - 2 > CLOCK_ADDRESS)
                        Console.WriteLine("DLPanel clock set to {0:yyyy-MM-dd HH:mm}", Clock);
                    return Frame(ID.ACK);
            }
            return Frame(ID.HUNH, REASON_UNSUPPORTED_COMMAND);
        }

        /// <summary>A key press written to a partition's command byte arms or disarms it.</summary>
        private void KeyPress(int address, byte key)
        {
            int partition = address - ARMCOMMAND_ADDRESS;
            if (partition < 0 || partition >= PARTITIONS || key >= ARMSTATUS_OF_KEYPRESS.Length || key == 0)
                return;
            this[ARMSTATUS_ADDRESS + partition] = ARMSTATUS_OF_KEYPRESS[key];
            Console.WriteLine("DLPanel partition {0} {1}", partition + 1, ARMSTATE_NAMES[ARMSTATUS_OF_KEYPRESS[key]]);
        }

        private IByteArray Peek(int address, int count, ID response = ID.PEEK_RESPONSE)
        {
            var data = new byte[count];
            for (int i = 0; i < count; i++)
                data[i] = this[address + i];
            return Frame(response, data);
        }

        private static IByteArray Frame(ID id, params byte[] body)
        {
            var message = new CDLMsg { MessageID = id };
            message.MsgBody.AddRange(body);
            IByteArray frame = new CByteArray();
            message.CreateMsg(null, frame);
            return frame;
        }

        public static int Main(string[] args)
        {
            int port = -1, idle = 120;
            string account = null, code = null, image = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--account": account = args[i + 1]; break;
                    case "--code": code = args[i + 1]; break;
                    case "--image": image = args[i + 1]; break;
                    case "--idle": idle = int.Parse(args[i + 1]); break;
                }
            }
            if (port < 0)
            {
                Console.Error.WriteLine("usage: DLPanel --port N [--account A] [--code C] [--image FILE] [--idle SECONDS]");
                return 2;
            }
            using (var panel = new DLPanelStandIn(port))
            {
                if (account != null) panel.AccountNumber = account;
                if (image != null)
                {
                    byte[] bytes = File.ReadAllBytes(image);
                    for (int i = 0; i < bytes.Length; i++) panel[i] = bytes[i];
                }
                if (code != null) panel.DownloadCode = code;
                panel.Start();
                Console.WriteLine("DLPanel listening on 127.0.0.1:{0} (account {1})", panel.Port, panel.AccountNumber);
                var stdinClosed = new ManualResetEvent(false);
                new Thread(() => { while (Console.In.ReadLine() != null) { } stdinClosed.Set(); }) { IsBackground = true }.Start();
                while (!stdinClosed.WaitOne(1000) && panel.Idle.TotalSeconds < idle) { }
            }
            return 0;
        }
    }
}
