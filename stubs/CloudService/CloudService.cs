// Stand-in for the panels' cloud service that EDUI reaches (not on this machine): the REST server
// (POST rest/register, GET rest/login, POST rest/panels), the firmware server (GET of the firmware
// list) and the ping relay (a panel-locate frame by serial number, a ping reply, then the socket is
// a byte pipe to that panel). It is not the service: it is written from the client's calls (013
// AdvisorSync, HttpWebRequestEx, FirmwareUpgradeSummary.PanelsAndTouchPads, frmCloudRegistration, frmAccountNew2.EventHandlers/
// .RowIdsAndConnection; 031 CA_JobProcessor, PingMessage), over plain http and TCP on loopback, and answers from what
// it is told: registrations, panels (given by address; their serial number and version come from
// the panel's own discovery), touch screens, firmware entries and pushed upgrades.
//
//   mono CloudService.exe --http N --relay M [--panel HOST:PORT]... [--firmware PACKAGE,FROM,TO,DESCRIPTION]...
//                         [--touchscreen PANELSERIAL,MAC,VERSION]... [--idle SECONDS]
//
// Prints one line when listening; stops when stdin closes or after --idle seconds (default 600)
// without a request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor;

namespace CloudService
{
    public class CloudStandIn : IDisposable
    {
        public class Panel
        {
            public string Address;
            public string Version;
            public string UpgradeTo;	// pushed upgrade, null when none
            public int UpgradePolls;
            public readonly List<TouchScreen> TouchScreens = new List<TouchScreen>();
        }

        public class TouchScreen
        {
            public string Mac, Version, UpgradeTo;
            public int UpgradePolls;
        }

        public class Firmware
        {
            public string Package, Version, UpgradeVersion, Description;
        }

        /// <summary>Registrations: product key (the ISSession header) by installation (clientsno).</summary>
        public readonly Dictionary<string, string> Registrations = new Dictionary<string, string>();
        /// <summary>Panels by serial number (as EDUI shows it: decoded from the discovery).</summary>
        public readonly Dictionary<string, Panel> Panels = new Dictionary<string, Panel>(StringComparer.OrdinalIgnoreCase);
        public readonly List<Firmware> FirmwareList = new List<Firmware>();

        private readonly HttpListener http = new HttpListener();
        private readonly TcpListener relay;
        private DateTime lastActivity = DateTime.Now;
        private volatile bool stopped;

        public CloudStandIn(int httpPort, int relayPort)
        {
            HttpPort = httpPort;
            http.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", httpPort));
            relay = new TcpListener(IPAddress.Loopback, relayPort);
        }

        public int HttpPort { get; private set; }
        public int RelayPort { get { return ((IPEndPoint)relay.LocalEndpoint).Port; } }
        public TimeSpan Idle { get { return DateTime.Now - lastActivity; } }

        /// <summary>Asks the panel at host:port for its discovery and keeps it by its serial number.</summary>
        public string AddPanel(string address)
        {
            string[] hostPort = address.Split(':');
            using (var client = new TcpClient(hostPort[0], int.Parse(hostPort[1])))
            using (var channel = new Ace.Communication.TcpCommunicationChannel(client.Client))
            {
                Ace.CA.ICADeviceDiscovery discovery = Ace.CA.CAPanel.EndDiscover(Ace.CA.CAPanel.BeginDiscover(channel, 10000, 0, null, null));
                // As EDUI's discovery shows it (frmAccountNew2.EventHandlers ShowDiscoveryResults).
                string serial = discovery.GetVersion().CompareTo(new Version("1.43")) >= 0 ? discovery.DecodeSerialNumber() : discovery.SerialNumber;
                lock (Panels)
                    Panels[serial] = new Panel { Address = address, Version = discovery.Version };
                return serial;
            }
        }

        public void Start()
        {
            http.Start();
            relay.Start();
            new Thread(HttpLoop) { IsBackground = true }.Start();
            new Thread(RelayLoop) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            stopped = true;
            http.Close();
            relay.Stop();
        }

        #region REST and firmware server

        private void HttpLoop()
        {
            while (!stopped)
            {
                HttpListenerContext context;
                try { context = http.GetContext(); }
                catch (Exception) { return; }
                lastActivity = DateTime.Now;
                ThreadPool.QueueUserWorkItem(o => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            int status;
            string body;
            try
            {
                var request = context.Request;
                string form;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    form = reader.ReadToEnd();
                Dictionary<string, string> fields = ParseForm(request.HttpMethod == "GET" ? request.Url.Query.TrimStart('?') : form);
                string path = request.Url.AbsolutePath.TrimEnd('/');
                lock (Panels)
                {
                    if (path.EndsWith("/rest/register", StringComparison.OrdinalIgnoreCase))
                        status = Register(request.Headers["ISLogin"], request.Headers["ISPassword"], fields, out body);
                    else if (path.EndsWith("/rest/login", StringComparison.OrdinalIgnoreCase))
                        status = Login(request.Headers["ISSession"], Field(fields, "clientsno"), out body);
                    else if (path.EndsWith("/rest/panels", StringComparison.OrdinalIgnoreCase))
                        status = Registrations.ContainsValue(request.Headers["ISSession"] ?? "")
                            ? PanelsRequest(fields, out body)
                            : Text("Not registered: unknown session", 401, out body);
                    else if (request.HttpMethod == "GET")
                        status = FirmwareListAnswer(out body);
                    else
                        status = Text("Not found", 404, out body);
                }
            }
            catch (Exception ex)
            {
                status = Text(ex.Message, 500, out body);
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = body.StartsWith("<") ? "application/xml" : "text/plain";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        private static Dictionary<string, string> ParseForm(string form)
        {
            var fields = new Dictionary<string, string>();
            foreach (string pair in form.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                fields[Uri.UnescapeDataString(name)] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }
            return fields;
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }

        private static int Text(string text, int status, out string body)
        {
            body = text;
            return status;
        }

        private static int Xml(XElement element, int status, out string body)
        {
            body = element.ToString(SaveOptions.DisableFormatting);
            return status;
        }

        /// <summary>201 for a new installation, 200 when it registers again (its product key is kept anew).</summary>
        private int Register(string login, string password, Dictionary<string, string> fields, out string body)
        {
            string clientsNo = Field(fields, "clientsno") ?? "";
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
                return Text("Error: a cloud user name and password are required", 401, out body);
            bool known = Registrations.ContainsKey(clientsNo);
            Registrations[clientsNo] = Field(fields, "pk") ?? "";
            return Text(known ? "Registered again" : "Registered", known ? 200 : 201, out body);
        }

        private int Login(string session, string clientsNo, out string body)
        {
            string key;
            if (clientsNo != null && Registrations.TryGetValue(clientsNo, out key) && key == (session ?? ""))
                return Text("OK", 200, out body);
            return Text("Not registered", 401, out body);
        }

        private int FirmwareListAnswer(out string body)
        {
            return Xml(new XElement("FirmwareList", FirmwareList.Select(f => new XElement("Firmware",
                new XElement("Name", f.Package + "-" + f.UpgradeVersion), new XElement("Package", f.Package),
                new XElement("Version", f.Version), new XElement("UpgradeVersion", f.UpgradeVersion),
                new XElement("Description", f.Description)))), 200, out body);
        }

        /// <summary>POST panels, told apart by its fields as AdvisorSync sends them.</summary>
        private int PanelsRequest(Dictionary<string, string> fields, out string body)
        {
            string serial = Field(fields, "id"), resource = Field(fields, "resource"), mac = Field(fields, "mac");
            bool touch = Field(fields, "firmware") == "cpx-advisor";
            Panel panel;
            if (serial == null || !Panels.TryGetValue(serial, out panel))
                return Text("No such panel: " + serial, 404, out body);
            TouchScreen screen = mac == null ? null : panel.TouchScreens.FirstOrDefault(t => t.Mac == mac);
            if ((mac != null || touch && resource != "remove") && screen == null)
                return Text("No such touch screen: " + mac, 404, out body);

            switch (resource)
            {
                case null:
                    if (screen != null)	// touch-screen version
                        return Xml(new XElement("panel", new XElement("touchscreen_mac", mac), VersionInfo("cpx-advisor", screen.Version)), 200, out body);
                    return Xml(new XElement("panel", new XElement("serial", serial), new XElement("status", Online(panel)),
                        VersionInfo("aio-advisor", panel.Version)), 200, out body);
                case "cpx":
                    return Xml(new XElement("panel", new XElement("status", Online(panel)), new XElement("touchscreen_list",
                        new XElement("CurrentVersions", panel.TouchScreens.Select(t => new XElement("Device",
                            new XElement("Mac", t.Mac), new XElement("Type", "Touch screen"), new XElement("SerialNo", t.Mac.Replace(":", "")),
                            new XElement("Name", "Touch screen " + t.Mac), new XElement("ConnectionType", "WiFi"),
                            new XElement("Package", new XElement("Name", "cpx-advisor"), new XElement("Version", t.Version))))))), 200, out body);
                case "upgrade":
                    if (touch)
                        return Push(screen.Version, "cpx-advisor", screen.UpgradeTo != null, to => { screen.UpgradeTo = to; screen.UpgradePolls = 0; }, out body);
                    return Push(panel.Version, "aio-advisor", panel.UpgradeTo != null, to => { panel.UpgradeTo = to; panel.UpgradePolls = 0; }, out body);
                case "status":
                    if (touch)
                        return screen.UpgradeTo == null ? Text("No upgrade pushed", 404, out body)
                            : Progress(ref screen.UpgradePolls, ref screen.Version, screen.UpgradeTo, out body);
                    return panel.UpgradeTo == null ? Text("No upgrade pushed", 404, out body)
                        : Progress(ref panel.UpgradePolls, ref panel.Version, panel.UpgradeTo, out body);
                case "remove":
                    int removed = 0;
                    if (touch)
                        foreach (TouchScreen t in panel.TouchScreens.Where(t => t.UpgradeTo != null))
                        {
                            t.UpgradeTo = null;
                            removed++;
                        }
                    else if (panel.UpgradeTo != null)
                    {
                        panel.UpgradeTo = null;
                        removed++;
                    }
                    return removed > 0 ? Text("Removed", 202, out body) : Text("No upgrade pushed", 404, out body);
                default:
                    return Text("Unknown resource: " + resource, 400, out body);
            }
        }

        private static XElement VersionInfo(string package, string version)
        {
            return new XElement("version_info", new XElement("CurrentVersions",
                new XElement("Package", new XElement("Name", package), new XElement("Version", version))));
        }

        /// <summary>A push is queued (202) when the firmware list holds an upgrade from the current version.</summary>
        private int Push(string version, string package, bool refused, Action<string> queue, out string body)
        {
            Firmware firmware = FirmwareList.FirstOrDefault(f => f.Package == package && f.Version == version);
            if (refused || firmware == null)
                return Text(refused ? "An upgrade is already pushed" : "No upgrade for version " + version, 412, out body);
            queue(firmware.UpgradeVersion);
            return Text("Upgrade queued", 202, out body);
        }

        /// <summary>The first status query finds the firmware downloading; the next finds it installed.</summary>
        private static int Progress(ref int polls, ref string version, string upgradeTo, out string body)
        {
            bool done = ++polls > 1;
            if (done)
                version = upgradeTo;
            return Xml(new XElement("PanelUpgradeStatus", new XElement("status", done ? 11 : 10),
                new XElement("message", done ? "Upgrade to " + upgradeTo + " completed" : "Downloading " + upgradeTo)), 200, out body);
        }

        private static string Online(Panel panel)
        {
            string[] hostPort = panel.Address.Split(':');
            try
            {
                using (new TcpClient(hostPort[0], int.Parse(hostPort[1])))
                    return "Online";
            }
            catch (SocketException)
            {
                return "Offline";
            }
        }

        #endregion

        #region Ping relay

        private void RelayLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try { client = relay.AcceptTcpClient(); }
                catch (Exception) { return; }
                lastActivity = DateTime.Now;
                new Thread(() => Relay(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Reads the panel-locate frame (AF AF, length, command 5, the serial number as hex bytes,
        /// a length-prefixed auth code, a 2-byte trailer), answers with a ping frame (command 2)
        /// and, when the panel was reached, pipes bytes both ways until either side closes.
        /// </summary>
        private void Relay(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                byte[] head = ReadExactly(stream, 4);
                if (head == null || head[0] != 0xAF || head[1] != 0xAF)
                    return;
                byte[] rest = ReadExactly(stream, ((head[2] << 8) | head[3]) - 4);
                if (rest == null || ((rest[0] << 8) | rest[1]) != 5)
                    return;
                // The serial field is 8 bytes, longer when the serial number has more than 16 digits:
                // the longest field whose auth code length byte ends the frame at its trailer.
                int serialLength = rest.Length - 5;
                while (serialLength > 8 && 2 + serialLength + 1 + rest[2 + serialLength] + 2 != rest.Length)
                    serialLength--;
                string serial = BitConverter.ToString(rest, 2, serialLength).Replace("-", "");
                string code = Encoding.ASCII.GetString(rest, 3 + serialLength, Math.Max(0, rest.Length - 5 - serialLength));

                Panel panel;
                lock (Panels)
                    panel = Panels.Where(p => p.Key.PadRight(16, '0').Equals(serial, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).FirstOrDefault();
                TcpClient device = null;
                PING_RESPONSE response = PING_RESPONSE.COME_ONLINE_FOR_EDS;
                if (code.Length == 0)
                    response = PING_RESPONSE.INVALID_CLOUD_AUTH;
                else if (panel == null)
                    response = PING_RESPONSE.NO_SUCH_CLOUD_TRANSACTION_REFERED;
                else
                {
                    string[] hostPort = panel.Address.Split(':');
                    try { device = new TcpClient(hostPort[0], int.Parse(hostPort[1])); }
                    catch (SocketException) { response = PING_RESPONSE.FAILED; }
                }
                byte[] ping = { 0xAF, 0xAF, 0, 9, 0, 2, (byte)response, 0, 0 };
                stream.Write(ping, 0, ping.Length);
                if (device == null)
                    return;
                using (device)
                {
                    NetworkStream panelStream = device.GetStream();
                    var toPanel = new Thread(() => Pipe(stream, panelStream, device)) { IsBackground = true };
                    toPanel.Start();
                    Pipe(panelStream, stream, client);
                    toPanel.Join();
                }
            }
        }

        private void Pipe(NetworkStream from, NetworkStream to, TcpClient other)
        {
            var buffer = new byte[4096];
            try
            {
                int n;
                while ((n = from.Read(buffer, 0, buffer.Length)) > 0)
                {
                    lastActivity = DateTime.Now;
                    to.Write(buffer, 0, n);
                }
            }
            catch (Exception) { }
            try { other.Client.Shutdown(SocketShutdown.Send); }
            catch (Exception) { }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            if (count <= 0)
                return null;
            var data = new byte[count];
            for (int got = 0, n; got < count; got += n)
                if ((n = stream.Read(data, got, count - got)) <= 0)
                    return null;
            return data;
        }

        #endregion

        public static int Main(string[] args)
        {
            int httpPort = -1, relayPort = -1, idle = 600;
            var panels = new List<string>();
            var firmware = new List<string[]>();
            var touchScreens = new List<string[]>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--http": httpPort = int.Parse(args[i + 1]); break;
                    case "--relay": relayPort = int.Parse(args[i + 1]); break;
                    case "--panel": panels.Add(args[i + 1]); break;
                    case "--firmware": firmware.Add(args[i + 1].Split(new[] { ',' }, 4)); break;
                    case "--touchscreen": touchScreens.Add(args[i + 1].Split(',')); break;
                    case "--idle": idle = int.Parse(args[i + 1]); break;
                }
            }
            if (httpPort < 0 || relayPort < 0)
            {
                Console.Error.WriteLine("usage: CloudService --http N --relay M [--panel HOST:PORT]... [--firmware PACKAGE,FROM,TO,DESCRIPTION]... [--touchscreen PANELSERIAL,MAC,VERSION]... [--idle SECONDS]");
                return 2;
            }
            using (var cloud = new CloudStandIn(httpPort, relayPort))
            {
                foreach (string address in panels)
                    Console.WriteLine("panel {0}: serial number {1}", address, cloud.AddPanel(address));
                foreach (string[] f in firmware)
                    cloud.FirmwareList.Add(new Firmware { Package = f[0], Version = f[1], UpgradeVersion = f[2], Description = f.Length > 3 ? f[3] : "" });
                foreach (string[] t in touchScreens)
                    cloud.Panels[t[0]].TouchScreens.Add(new TouchScreen { Mac = t[1], Version = t[2] });
                cloud.Start();
                Console.WriteLine("CloudService listening on http://127.0.0.1:{0}/ (REST rest/, firmware list) and relay 127.0.0.1:{1}", cloud.HttpPort, cloud.RelayPort);
                var stdinClosed = new ManualResetEvent(false);
                new Thread(() => { while (Console.In.ReadLine() != null) { } stdinClosed.Set(); }) { IsBackground = true }.Start();
                while (!stdinClosed.WaitOne(1000) && cloud.Idle.TotalSeconds < idle) { }
            }
            return 0;
        }
    }
}
