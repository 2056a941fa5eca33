using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BridaFen.Enterprise.Downloader.MemoryTools;
using DeviceLib;
using DeviceMap.Loader;
using Xunit;

namespace Enterprise.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void TcpSessionExchangesBytesWithLoopbackListener()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The listener echoes what it receives, each byte plus one.
            Thread echo = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    byte[] data = new byte[3];
                    int n = 0;
                    while (n < data.Length)
                        n += stream.Read(data, n, data.Length - n);
                    for (int i = 0; i < data.Length; i++)
                        data[i]++;
                    stream.Write(data, 0, data.Length);
                    Thread.Sleep(500);
                }
            });
            echo.Start();

            DevTCPSession session = new DevTCPSession();
            session.Init(0);
            Assert.Equal(ERROR_RESULTS.ERROR_SUCCESS, session.Connect("127.0.0.1:" + port, ""));
            Assert.Equal(CONN_STATE.CONNECTED, session.State);

            int result = -1;
            session.Write(2000, new byte[] { 0x10, 0x20, 0x30 }, 0, 3, ref result);
            Assert.Equal(0, result);

            byte[] buffer = new byte[16];
            int received = 0;
            for (int tries = 0; received < 3 && tries < 10; tries++)
                received += session.Read(1000, buffer, received, buffer.Length - received, ref result);
            Assert.Equal(new byte[] { 0x11, 0x21, 0x31 }, new[] { buffer[0], buffer[1], buffer[2] });

            session.Disconnect();
            echo.Join();
            listener.Stop();
        }

        [Fact]
        public void SslSessionOnAcceptedClientExchangesBytesAfterAccept()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The caller trusts the session's self-signed certificate, sends three bytes and
            // reads back three.
            Task<byte[]> caller = Task.Run(() =>
            {
                using (TcpClient client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 10000 })
                using (SslStream ssl = new SslStream(client.GetStream(), false, (sender, cert, chain, errors) => true))
                {
                    ssl.AuthenticateAsClient("E4CommServer");
                    ssl.Write(new byte[] { 0x10, 0x20, 0x30 });
                    byte[] reply = new byte[3];
                    for (int n = 0; n < reply.Length; )
                        n += ssl.Read(reply, n, reply.Length - n);
                    return reply;
                }
            });

            DevTCPSession session = new DevTCPSession(listener.AcceptTcpClient(), true);
            session.Init(0);
            session.Accept();

            int result = -1;
            byte[] buffer = new byte[16];
            int received = 0;
            for (int tries = 0; received < 3 && tries < 10; tries++)
                received += session.Read(1000, buffer, received, buffer.Length - received, ref result);
            Assert.Equal(new byte[] { 0x10, 0x20, 0x30 }, new[] { buffer[0], buffer[1], buffer[2] });
            session.Write(2000, new byte[] { 0x11, 0x21, 0x31 }, 0, 3, ref result);
            Assert.Equal(0, result);

            Assert.True(caller.Wait(10000));
            Assert.Equal(new byte[] { 0x11, 0x21, 0x31 }, caller.Result);
            session.Disconnect();
            listener.Stop();
        }

        [Fact]
        public void LoaderReadsShippedNxMap()
        {
            global::DeviceMap.DeviceMap map = new CDeviceMapLoader().DeviceMapDefinitions["125"];

            Assert.NotNull(map);
            // By full ID, by name and by alias; the address comes from the field offsets.
            global::DeviceMap.DeviceMapProperty account = map.ExternalProperties["125.1000.1020"];
            Assert.Same(account, map.ExternalProperties["NX8.C_Account.AccountNumber"]);
            Assert.Same(account, map.ExternalProperties[global::DeviceMap.PROPERTY_ALIAS.PANEL_ACCT]);
            global::DeviceMap.MemoryMap location = account.MemoryMaps.GetByIndex(0);
            Assert.True(location != null);   // the job processors compare locations with null
            Assert.Equal(0x23, location.ByteAddress);
            Assert.Equal(24, location.BitSize);
            // Items of an array field are placed a Step apart.
            Assert.Equal(0x61 + 5, map.ExternalProperties["NX8.C_Modules(5).DeviceNumber"].MemoryMaps.GetByIndex(0).ByteAddress);
            Assert.Equal(global::DeviceMap.MapDefType.Procedure, map.ExternalProperties["125.5480(5).5500"].MapType);
        }

        [Fact]
        public void AddressEqualsOnlyTheSameAddress()
        {
            CMemoryAddress address = new CMemoryAddress(16, 8);
            Assert.True(address.Equals(new CMemoryAddress(16, 8)));
            Assert.False(address.Equals(new CMemoryAddress(16, 16)));
            // Anything else is unequal: no address, another kind of object, another width.
            Assert.False(address.Equals(null));
            Assert.False(address.Equals("8"));
            Assert.False(address.Equals(new CMemoryAddress(24, 8)));
        }

        [Fact]
        public void OptimizerMergesNeighboursAndSplitsAtMaxSize()
        {
            IMemoryBlockActions blocks = new CMemoryBlockActions();
            blocks.Add(new CMemoryBlockAction(16, 0, 16, "EEPROM", MemoryAction.GET_MEMORY));
            blocks.Add(new CMemoryBlockAction(16, 16, 8, "EEPROM", MemoryAction.SET_MEMORY));
            blocks.Add(new CMemoryBlockAction(16, 8 * 10, 8 * 6, "EEPROM", MemoryAction.SET_MEMORY));

            CMemoryBlockActionOptimizer optimizer = new CMemoryBlockActionOptimizer();
            Assert.True(optimizer.Optimize(blocks, 4));

            // Bytes 0-2 form one block, read then modified; bytes 10-15 do not fit one 4-byte
            // block and are split into 10-13 and 14-15, both plain writes.
            IMemoryBlockActions optimized = optimizer.OptimizedBlocks;
            Assert.Equal(3, optimized.Count);
            Assert.Equal(new[] { 0, 10, 14 }, new[] { optimized[0].StartByteAddress, optimized[1].StartByteAddress, optimized[2].StartByteAddress });
            Assert.Equal(new[] { 3, 4, 2 }, new[] { optimized[0].ByteSize, optimized[1].ByteSize, optimized[2].ByteSize });
            Assert.Equal(9, optimized.ByteSize);
            Assert.Equal(MemoryAction.GET_MODIFY_SET_MEMORY, optimized[0].Action);
            Assert.Equal(MemoryAction.SET_MEMORY, optimized[1].Action);
            Assert.Equal(MemoryAction.SET_MEMORY, optimized[2].Action);
        }
    }
}
