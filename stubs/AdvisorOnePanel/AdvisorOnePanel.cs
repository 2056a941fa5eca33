// Stand-in for an AdvisorOne (CA, panel type 310) device on TCP loopback. It is not the device: it
// answers the CA link's discovery, panel id, login with PIN, logoff, ping and master key change (it
// keeps the new key and prints it), and the NMP calls the
// CA job processor makes (system info, object list, select/insert/delete of user records, select/
// insert of partition records (arm state) and of the system record (options), COS flags, command-control
// sessions that set or get its clock and set its dealer lock), from values it keeps. Frames are read and written with the project's Ace classes
// (SlipFrame, CrcCalc, DataStreamer) and its two message drivers (ca.internal.drv from 048 Ace.CA,
// RC_001.50.ca.aious.nmp.drv from 052 NAceDrivers).
//
//   mono AdvisorOnePanel.exe --port N [--account A] [--serial S] [--pin P] [--idle SECONDS] [--call HOST:PORT]
//
// --call: it also calls that listener once (a call-in), announces itself with a ping and then answers
// as when called.
//
// Prints one line when listening; stops when stdin closes or after --idle seconds (default 120)
// without a connection or a message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ace;
using Ace.Messages;
using Ace.Utilities;

namespace AdvisorOnePanel
{
    public class AdvisorOneStandIn : IDisposable
    {
        // CA fault codes (031 CAFaultResponses).
        private const int E_NMP_AUTHORITY_DENIED = 0x40000002;
        private const int E_NMP_NO_OBJECT = 0x40000004;
        private const int UserSlots = 16;
        private const int DealerUser = 3;
        // Command-control session types (031 CmdCtrlType).
        private const int TimeDateCtrl = 1;
        private const int DealerLockCtrl = 2;
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly IMessageFactory link;
        private readonly IMessageFactory nmp;
        private readonly TcpListener listener;
        private DateTime lastActivity = DateTime.Now;
        private volatile bool stopped;

        public string AccountNumber = "5678";
        public string Version = "RC_001.50";
        public string SerialNumber = "0123456789ABCDEF";

        /// <summary>User records by panel index (1-based): name and code.</summary>
        public readonly Dictionary<int, string[]> Users = new Dictionary<int, string[]>();

        /// <summary>The dealer PIN that login takes: user 3's code (the program's DealerCode, 310.2(2).2).</summary>
        public string Pin
        {
            get { string[] user; lock (Users) return Users.TryGetValue(DealerUser, out user) ? user[1] : null; }
            set { lock (Users) Users[DealerUser] = new[] { Users.ContainsKey(DealerUser) ? Users[DealerUser][0] : "Dealer", value }; }
        }

        /// <summary>Arm state by partition index (1-based): 0 disarmed, 1 armed away, 2 armed stay.</summary>
        public readonly Dictionary<int, int> Partitions = new Dictionary<int, int> { { 1, 0 } };

        /// <summary>The panel's clock (UTC): it runs from 2000-01-01 00:00 at start, as a panel's whose time was never set, and from the time set.</summary>
        public DateTime Clock
        {
            get { return DateTime.UtcNow + clockOffset; }
        }
        private TimeSpan clockOffset = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc) - DateTime.UtcNow;

        /// <summary>The dealer lock, set through a DEALERLOCK command-control session.</summary>
        public bool DealerLock;

        /// <summary>Open command-control sessions: their type by session id.</summary>
        private readonly Dictionary<int, int> controlSessions = new Dictionary<int, int>();
        private int lastSession;

        /// <summary>The master key last set by initKey.insert (its 12-character parts, without padding).</summary>
        public string EncryptionKey;

        /// <summary>Connections taken on the port (a job that dials again makes one more).</summary>
        public int Connections;

        /// <summary>The system record's options by field name; its AccountNumber and FirmwareVersion are the fields above.</summary>
        public readonly Dictionary<string, object> SystemOptions = new Dictionary<string, object>
        {
            { "SysName", "" }, { "EntryDelay", 30 }, { "ExitDelay", 60 }, { "Language", 0 }, { "Chime", 0 },
            { "DownloaderCode", "" }, { "AccountExtension", "" }
        };

        public AdvisorOneStandIn(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            Pin = "1234";
            link = LoadFactory(typeof(Ace.CA.CAPanel).Assembly.GetManifestResourceStream("Ace.CA.ca.internal.drv"));
            nmp = LoadFactory(typeof(NAceDrivers.Drivers).Assembly.GetManifestResourceStream("NAceDrivers.Drivers.RC_001.50.ca.aious.nmp.drv"));
        }

        private static IMessageFactory LoadFactory(Stream driver)
        {
            using (driver)
            {
                IMessageFactory factory = MessageDriverLoader.LoadDriver(driver).CreateFactory();
                factory.Encoding = Encoding.UTF8;
                return factory;
            }
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public TimeSpan Idle
        {
            get { return DateTime.Now - lastActivity; }
        }

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        /// <summary>A call-in: connects to the listener, sends a ping, then answers as when called.</summary>
        public void CallIn(string host, int port)
        {
            var client = new TcpClient(host, port);
            byte[] ping = SlipFrame.Format(Frame(Pack(link.CreateMessage("ping"))), true);
            client.GetStream().Write(ping, 0, ping.Length);
            lastActivity = DateTime.Now;
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            stopped = true;
            listener.Stop();
        }

        private void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                lastActivity = DateTime.Now;
                Interlocked.Increment(ref Connections);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            var slip = new SlipFrame();
            var buffer = new byte[1024];
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    int n;
                    while (!stopped && (n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        lastActivity = DateTime.Now;
                        for (int i = 0; i < n; i++)
                        {
                            slip.PutByte(buffer[i]);
                            if (!slip.Completed) continue;
                            byte[] frame = slip.ToArray();
                            slip.Reset();
                            byte[] packet = Unframe(frame);
                            if (packet == null) continue;
                            byte[] answer = SlipFrame.Format(Frame(Pack(Answer(Load(link, packet)))), true);
                            stream.Write(answer, 0, answer.Length);
                        }
                    }
                }
                catch (IOException) { }
            }
        }

        /// <summary>Answers one link message; calls carry an NMP message that gets an NMP answer.</summary>
        private IMessage Answer(IMessage request)
        {
            switch (request.Info.Id)
            {
                case "device.discover":
                    IMessage discovery = link.CreateMessage("return.discovery");
                    discovery.SetProperty("name", 0, AccountNumber);
                    discovery.SetProperty("model", 0, "AIOUS");
                    discovery.SetProperty("version", 0, Version);
                    discovery.SetProperty("serial", 0, SerialNumber);
                    discovery.SetProperty("encryption", 0, 0);
                    return discovery;
                case "device.panelId":
                    IMessage panelId = link.CreateMessage("return.panelId");
                    panelId.SetProperty("id", 0, AccountNumber);
                    return panelId;
                case "device.login":
                    if ((string)request.GetProperty("pin", 0, typeof(string)) != Pin)
                        return Fault(E_NMP_AUTHORITY_DENIED, "E_NMP_AUTHORITY_DENIED");
                    return link.CreateMessage("return.void");
                case "call":
                    IMessage call = Load(nmp, (byte[])request.GetProperty("data", 0, typeof(byte[])));
                    IMessage result = Call(call);
                    if (result == null)
                        return link.CreateMessage("return.void");
                    if (result.Info.Id == "fault")
                        return result;
                    IMessage shell = link.CreateMessage("return.shell");
                    shell.SetProperty("data", 0, Pack(result));
                    return shell;
                case "initKey.insert":
                    var key = new StringBuilder();
                    foreach (string part in new[] { "key1", "key2", "key3", "key4" })
                        key.Append(Encoding.ASCII.GetString((byte[])request.GetProperty(part, 0, typeof(byte[]))).TrimEnd('\0'));
                    EncryptionKey = key.ToString();
                    Console.WriteLine("AdvisorOnePanel: encryption key changed to {0}", EncryptionKey);
                    return link.CreateMessage("return.void");
                default:
                    // device.logoff, ping, initKey.begin
                    return link.CreateMessage("return.void");
            }
        }

        private IMessage Call(IMessage call)
        {
            switch (call.Info.Id)
            {
                case "getSystemInfo":
                    IMessage info = nmp.CreateMessage("systemInfo");
                    info.SetProperty("FirmwareVersion", 0, Version);
                    return info;
                case "getDBObjList":
                    // Every class's list is given; the caller reads the one it asked for.
                    IMessage list = nmp.CreateMessage("dbObjList");
                    lock (Partitions)
                        foreach (int index in Partitions.Keys)
                            list.SetProperty("PART", index, true);
                    lock (Users)
                        foreach (int index in Users.Keys)
                            list.SetProperty("USER", index, true);
                    list.SetProperty("SYS", 1, true);
                    return list;
                case "select":
                    if (Index(call, "PART") >= 0)
                        return SelectPartition(Index(call, "PART"));
                    if (Index(call, "SYS") >= 0)
                        return SelectSystem(Index(call, "SYS"));
                    int selected = UserIndex(call);
                    string[] user;
                    lock (Users)
                        if (selected < 0 || !Users.TryGetValue(selected, out user))
                            return Fault(E_NMP_NO_OBJECT, "E_NMP_NO_OBJECT");
                    IMessage record = nmp.CreateMessage("DBObjConfigUser");
                    record.SetProperty("UserName", 0, user[0]);
                    record.SetProperty("UserCode", 0, user[1]);
                    IMessage config = nmp.CreateMessage("ObjConfig");
                    config.SetProperty("USER", 0, record);
                    IMessage objId = nmp.CreateMessage("ObjId");
                    objId.SetProperty("USER", 0, selected);
                    IMessage selectResult = nmp.CreateMessage("selectResult");
                    selectResult.SetProperty("ObjId", 0, objId);
                    selectResult.SetProperty("ObjConfig", 0, config);
                    return selectResult;
                case "insert":
                    var partition = (IMessage)((IMessage)call.GetProperty("ObjConfig", 0, null)).GetProperty("PART", 0, null);
                    if (partition != null)
                        return ArmDisarm(Index((IMessage)call.GetProperty("ObjId", 0, null), "PART"), (int)partition.GetProperty("PrtArmState", 0, typeof(int)));
                    var system = (IMessage)((IMessage)call.GetProperty("ObjConfig", 0, null)).GetProperty("SYS", 0, null);
                    if (system != null)
                        return WriteSystem(Index((IMessage)call.GetProperty("ObjId", 0, null), "SYS"), system);
                    int inserted = UserIndex((IMessage)call.GetProperty("ObjId", 0, null));
                    var values = (IMessage)((IMessage)call.GetProperty("ObjConfig", 0, null)).GetProperty("USER", 0, null);
                    if (inserted < 1 || inserted >= UserSlots || values == null)
                        return Fault(E_NMP_NO_OBJECT, "E_NMP_NO_OBJECT");
                    lock (Users)
                        Users[inserted] = new[] { (string)values.GetProperty("UserName", 0, null), (string)values.GetProperty("UserCode", 0, null) };
                    return nmp.CreateMessage("dbSynchStamp");
                case "delete":
                    int deleted = UserIndex(call);
                    lock (Users)
                        if (!Users.Remove(deleted))
                            return Fault(E_NMP_NO_OBJECT, "E_NMP_NO_OBJECT");
                    return nmp.CreateMessage("dbSynchStamp");
                case "cosGetObjectFlags":
                    // Flag 1 of a partition is set while it is disarmed (the processor then logs in to write).
                    IMessage flags = nmp.CreateMessage("cosObjectFlags");
                    lock (Partitions)
                        flags.SetProperty("PART", 1, !Partitions.ContainsKey(Index(call, "PART")) || Partitions[Index(call, "PART")] == 0);
                    return flags;
                case "ccCreate":
                    IMessage created = nmp.CreateMessage("ccCreateResult");
                    lock (controlSessions)
                    {
                        controlSessions[++lastSession] = (int)call.GetProperty("Type", 0, typeof(int));
                        created.SetProperty("UniqId", 0, lastSession);
                    }
                    return created;
                case "ccFunc":
                    return ControlFunction((int)call.GetProperty("UniqId", 0, typeof(int)), (IMessage)call.GetProperty("ParamIn", 0, null));
                case "ccDestroy":
                    IMessage destroyed = nmp.CreateMessage("ccDestroyResult");
                    lock (controlSessions)
                        destroyed.SetProperty("Result", 0, controlSessions.Remove((int)call.GetProperty("UniqId", 0, typeof(int))) ? 0 : 1);
                    return destroyed;
                default:
                    // cosStart, cosStop
                    return null;
            }
        }

        /// <summary>A function of an open command-control session: sets or gets the clock, or sets the dealer lock.</summary>
        private IMessage ControlFunction(int session, IMessage paramIn)
        {
            int type;
            lock (controlSessions)
                if (!controlSessions.TryGetValue(session, out type))
                    return ControlFault(E_NMP_NO_OBJECT);
            var time = (IMessage)paramIn.GetProperty("TIME_DATE_CTRL", 0, null);
            var dealerLock = (IMessage)paramIn.GetProperty("DEALERLOCK", 0, null);
            IMessage result = nmp.CreateMessage("ccFuncResult");
            if (type == TimeDateCtrl && time != null)
            {
                object seconds = time.GetProperty("SET", 0, typeof(long));
                if (seconds != null)
                {
                    clockOffset = Epoch.AddSeconds((long)seconds) - DateTime.UtcNow;
                    Console.WriteLine("AdvisorOnePanel: clock set to {0:yyyy-MM-dd HH:mm:ss} UTC", Clock);
                    return result;
                }
                IMessage clock = nmp.CreateMessage("CcFuncParamOutTimeDateCtrl");
                clock.SetProperty("GET", 0, (long)(Clock - Epoch).TotalSeconds);
                IMessage paramOut = nmp.CreateMessage("CcFuncParamOut");
                paramOut.SetProperty("TIME_DATE_CTRL", 0, clock);
                result.SetProperty("ParamOut", 0, paramOut);
                return result;
            }
            if (type == DealerLockCtrl && dealerLock != null)
            {
                DealerLock = (bool)dealerLock.GetProperty("SET", 0, typeof(bool));
                Console.WriteLine("AdvisorOnePanel: dealer lock {0}", DealerLock ? "on" : "off");
                return result;
            }
            return ControlFault(E_NMP_NO_OBJECT);
        }

        private IMessage ControlFault(int code)
        {
            IMessage fault = nmp.CreateMessage("ccFault");
            fault.SetProperty("Fault", 0, code);
            return fault;
        }

        private static int UserIndex(IMessage objId)
        {
            return Index(objId, "USER");
        }

        private static int Index(IMessage objId, string objClass)
        {
            object index = objId.GetProperty(objClass, 0, typeof(int));
            return index == null ? -1 : (int)index;
        }

        private IMessage SelectPartition(int index)
        {
            int state;
            lock (Partitions)
                if (!Partitions.TryGetValue(index, out state))
                    return Fault(E_NMP_NO_OBJECT, "E_NMP_NO_OBJECT");
            IMessage record = nmp.CreateMessage("DBObjConfigPartition");
            record.SetProperty("PrtArmState", 0, state);
            IMessage config = nmp.CreateMessage("ObjConfig");
            config.SetProperty("PART", 0, record);
            IMessage objId = nmp.CreateMessage("ObjId");
            objId.SetProperty("PART", 0, index);
            IMessage selectResult = nmp.CreateMessage("selectResult");
            selectResult.SetProperty("ObjId", 0, objId);
            selectResult.SetProperty("ObjConfig", 0, config);
            return selectResult;
        }

        private IMessage SelectSystem(int index)
        {
            if (index != 1)
                return Fault(E_NMP_NO_OBJECT, "E_NMP_NO_OBJECT");
            IMessage record = nmp.CreateMessage("DBObjConfigSystem");
            lock (SystemOptions)
                foreach (var option in SystemOptions)
                    record.SetProperty(option.Key, 0, option.Value);
            record.SetProperty("AccountNumber", 0, AccountNumber);
            record.SetProperty("FirmwareVersion", 0, Version);
            IMessage config = nmp.CreateMessage("ObjConfig");
            config.SetProperty("SYS", 0, record);
            IMessage objId = nmp.CreateMessage("ObjId");
            objId.SetProperty("SYS", 0, index);
            IMessage selectResult = nmp.CreateMessage("selectResult");
            selectResult.SetProperty("ObjId", 0, objId);
            selectResult.SetProperty("ObjConfig", 0, config);
            return selectResult;
        }

        /// <summary>The system record written: the options it carries (the firmware version stays the panel's).</summary>
        private IMessage WriteSystem(int index, IMessage record)
        {
            if (index != 1)
                return Fault(E_NMP_NO_OBJECT, "E_NMP_NO_OBJECT");
            lock (SystemOptions)
                foreach (string name in new List<string>(SystemOptions.Keys))
                    if (record.GetProperty(name, 0, null) != null)
                        SystemOptions[name] = record.GetProperty(name, 0, null);
            if (record.GetProperty("AccountNumber", 0, null) != null)
                AccountNumber = (string)record.GetProperty("AccountNumber", 0, typeof(string));
            return nmp.CreateMessage("dbSynchStamp");
        }

        /// <summary>A partition record written: arms (1 away, 2 stay) or disarms (0) the partition.</summary>
        private IMessage ArmDisarm(int index, int state)
        {
            lock (Partitions)
            {
                if (!Partitions.ContainsKey(index))
                    return Fault(E_NMP_NO_OBJECT, "E_NMP_NO_OBJECT");
                Partitions[index] = state;
            }
            Console.WriteLine("AdvisorOnePanel: partition {0} {1}", index, state == 0 ? "disarmed" : state == 1 ? "armed away" : "armed stay");
            return nmp.CreateMessage("dbSynchStamp");
        }

        private IMessage Fault(int code, string text)
        {
            IMessage fault = link.CreateMessage("fault");
            fault.SetProperty("code", 0, code);
            fault.SetProperty("text", 0, text);
            return fault;
        }

        private static byte[] Pack(IMessage message)
        {
            using (var stream = new MemoryStream())
            {
                message.Factory.StoreMessage(stream, message);
                stream.Position = 0;
                return DataStreamer.Load(stream, message.Factory.Driver.ProtocolType);
            }
        }

        private static IMessage Load(IMessageFactory factory, byte[] packet)
        {
            using (var stream = new MemoryStream())
            {
                DataStreamer.Store(stream, factory.Driver.ProtocolType, packet);
                stream.Position = 0;
                return factory.LoadMessage(stream);
            }
        }

        /// <summary>The CA link's frame check: a CRC-16 (0xA001), high byte first, after the packet.</summary>
        private static byte[] Frame(byte[] packet)
        {
            var frame = new byte[packet.Length + 2];
            Buffer.BlockCopy(packet, 0, frame, 0, packet.Length);
            int crc = CrcCalc.Calculate(0xA001, packet);
            frame[packet.Length] = (byte)(crc >> 8);
            frame[packet.Length + 1] = (byte)crc;
            return frame;
        }

        private static byte[] Unframe(byte[] frame)
        {
            if (frame.Length < 3) return null;
            int crc = CrcCalc.Calculate(0xA001, frame, 0, frame.Length - 2);
            if (crc != (frame[frame.Length - 2] << 8 | frame[frame.Length - 1])) return null;
            var packet = new byte[frame.Length - 2];
            Buffer.BlockCopy(frame, 0, packet, 0, packet.Length);
            return packet;
        }

        public static int Main(string[] args)
        {
            int port = -1, idle = 120;
            string account = null, pin = null, call = null, serial = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--account": account = args[i + 1]; break;
                    case "--serial": serial = args[i + 1]; break;
                    case "--pin": pin = args[i + 1]; break;
                    case "--idle": idle = int.Parse(args[i + 1]); break;
                    case "--call": call = args[i + 1]; break;
                }
            }
            if (port < 0)
            {
                Console.Error.WriteLine("usage: AdvisorOnePanel --port N [--account A] [--serial S] [--pin P] [--idle SECONDS] [--call HOST:PORT]");
                return 2;
            }
            using (var panel = new AdvisorOneStandIn(port))
            {
                if (serial != null) panel.SerialNumber = serial;
                if (account != null) panel.AccountNumber = account;
                if (pin != null) panel.Pin = pin;
                panel.Start();
                Console.WriteLine("AdvisorOnePanel listening on 127.0.0.1:{0} (account {1})", panel.Port, panel.AccountNumber);
                if (call != null)
                    panel.CallIn(call.Split(':')[0], int.Parse(call.Split(':')[1]));
                var stdinClosed = new ManualResetEvent(false);
                new Thread(() => { while (Console.In.ReadLine() != null) { } stdinClosed.Set(); }) { IsBackground = true }.Start();
                while (!stdinClosed.WaitOne(1000) && panel.Idle.TotalSeconds < idle) { }
            }
            return 0;
        }
    }
}
