using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Communications.DL_Protocol;
using BridaFen.Enterprise.Downloader.Communications.NX_Protocol;
using BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol;
using BridaFen.Enterprise.Downloader.Communications.RemoteCommunications;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;
using CommonTools.Collections;
using DeviceLib;
using Xunit;

namespace Enterprise.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void DownloaderProtocolSendsRequestsAndReadsReplies()
        {
            CDL_Protocol protocol = new CDL_Protocol();
            IProcedureRequest request = new CITIProc_DLAccess();
            request.Add("12");
            IByteArray msg = new CByteArray();
            Assert.Equal(0, protocol.CreateMessage(request, msg));
            Assert.Equal(Dl(3, 0x31, 0x32), msg.ToArray());

            IProcedureResponse response;
            Assert.Equal(PROTOCOL_MATCH.PROTOCOL_POSSIBLE, protocol.CreateResponse(Bytes(Dl(4, 83)), request, out response));
            Assert.Equal(CITIProc_DLAccessResult.DLRESULTCODES.DL_ACCESSLOCKED, response[0]);

            // Part of a reply keeps the comm manager reading (PM_NoMatch); an acknowledgement does not
            // answer an access request.
            Assert.Equal(PROTOCOL_MATCH.PM_NoMatch, protocol.CreateResponse(Bytes(Dl(4, 83).Take(3).ToArray()), request, out response));
            Assert.Equal(PROTOCOL_MATCH.PROTOCOL_NOT_CONSISTENT, protocol.CreateResponse(Bytes(Dl(7)), request, out response));

            Assert.Equal(PROTOCOL_MATCH.PROTOCOL_POSSIBLE, protocol.CreateResponse(Bytes(AcctResponse), new CITIProc_AccountRequest(), out response));
            Assert.Equal(new object[] { (byte)5, (byte)6, CITIProc_AccountResponse.ACCOUNTACTION.ACTION_DOWNLOAD, "1234" }, response.Cast<object>().ToArray());
        }

        [Fact]
        public void DownloaderProtocolTellsExtendedFrom584Replies()
        {
            CDL_Protocol protocol = new CDL_Protocol();
            IProcedureResponse response;
            Assert.Equal(PROTOCOL_MATCH.PROTOCOL_POSSIBLE, protocol.CreateResponse(Bytes(Dl(67, 0x10, 1, 2)), new CITIProc_NXExtendedProtocol(), out response));
            Assert.Equal("NX_EXTENDED_PROTOCOL_RESPONSE", response.Name);
            Assert.Equal(PROTOCOL_MATCH.PROTOCOL_POSSIBLE, protocol.CreateResponse(Bytes(Dl(66, 0x10, 1, 2)), new CITIProc_NX584Protocol(), out response));
            Assert.Equal("NX_584_PROTOCOL_RESPONSE", response.Name);
        }

        [Fact]
        public void NxProtocolSendsRequestsAndReadsReplies()
        {
            CNX_Protocol protocol = new CNX_Protocol();
            IByteArray msg = new CByteArray();
            Assert.Equal(0, protocol.CreateMessage(new CNXProc_Quit(), msg));
            Assert.Equal(Enumerable.Repeat((byte)0x55, 8).Concat(Nx(0x58, 0x51, 0x51)).ToArray(), msg.ToArray());

            IProcedureResponse response;
            byte[] ack = new byte[] { 0x55 }.Concat(Nx(0x58, 0x47)).ToArray();
            Assert.Equal(PROTOCOL_MATCH.PM_MATCH, protocol.CreateResponse(Bytes(ack), new CNXProc_Quit(), out response));
            Assert.Equal("PositiveAcknowledge", response.Name);
            Assert.Equal(PROTOCOL_MATCH.PM_NoMatch, protocol.CreateResponse(Bytes(ack.Take(3).ToArray()), new CNXProc_Quit(), out response));
        }

        [Fact]
        public void NxBusFunctionCarriesTheFunctionSize()
        {
            IProcedureRequest request = new CNXProc_NetworxBusFunction();
            request.Add(Bytes(0x08, 0x51, 0x01, 0x01));
            IByteArray msg = new CByteArray();
            Assert.Equal(0, new CNX_Protocol().CreateMessage(request, msg));
            // After the sync bytes and the header: SIA function, bus function, function size, function.
            Assert.Equal(new byte[] { 0x4B, 4, 0x08, 0x51, 0x01, 0x01 }, msg.ToArray().SkipWhile(b => b == 0x55).Skip(2).Take(6).ToArray());
        }

        [Fact]
        public void DirectConnectProtocolSendsRequestsAndReadsReplies()
        {
            CNXDC_Protocol protocol = new CNXDC_Protocol();
            IByteArray msg = new CByteArray();
            Assert.Equal(0, protocol.CreateMessage(new CNXDCProc_SystemStatusRequest(), msg));
            Assert.Equal(new byte[] { 0x7E, 0x01, 0x28, 0x29, 0x2A }, msg.ToArray());

            IProcedureResponse response;
            Assert.Equal(PROTOCOL_MATCH.MATCH_RESPONSE, protocol.CreateResponse(Bytes(0x7E, 0x01, 0x1D, 0x1E, 0x1F), null, out response));
            Assert.Equal("PositiveAcknowledge", response.Name);
            Assert.Equal(PROTOCOL_MATCH.MATCH_NONE, protocol.CreateResponse(Bytes(0x7E, 0x01, 0x1D, 0x1E, 0x00), null, out response));
        }

        [Fact]
        public void DirectConnectReadsTheLongestBlocks()
        {
            // Enhanced program data replies of block length 252 and 253 (246 and 247 data bytes after
            // the device, address and length bytes), the longest the length byte may give.
            foreach (int count in new[] { 246, 247 })
            {
                byte[] data = Enumerable.Range(0, count).Select(i => (byte)i).ToArray();
                IProcedureResponse response;
                Assert.Equal(PROTOCOL_MATCH.MATCH_RESPONSE, new CNXDC_Protocol().CreateResponse(
                    Bytes(Dc(64, new byte[] { 8, 0, 0, 0, (byte)count }.Concat(data).ToArray())), new CNXDCProc_EnhancedProgramDataRequest(), out response));
                Assert.Equal(data, ((IByteArray)response[0]).ToArray());
            }
        }

        [Fact]
        public void CommManagerJoinsAReplyLongerThanItsLoopBuffer()
        {
            // 240 data bytes, every tenth one 0x7E: 274 bytes once stuffed, more than the comm
            // manager's 254-byte loop buffer. The panel sends them in three writes, the last one after
            // the buffer's write position has wrapped.
            byte[] data = Enumerable.Range(0, 240).Select(i => (byte)(i % 10 == 0 ? 0x7E : i)).ToArray();
            byte[] reply = Dc(64, new byte[] { 8, 0, 0, 0, 240 }.Concat(data).ToArray());
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ManualResetEvent done = new ManualResetEvent(false);
            Thread panel = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    stream.Read(new byte[64], 0, 64);
                    stream.Write(reply, 0, 200);
                    Thread.Sleep(300);
                    stream.Write(reply, 200, 60);
                    Thread.Sleep(300);
                    stream.Write(reply, 260, reply.Length - 260);
                    done.WaitOne(10000);
                }
            });
            panel.Start();

            DevTCPSession session = new DevTCPSession();
            session.Init(0);
            session.Connect("127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, "");
            IProcedureResponse response;
            using (CPanelCommManager manager = new CPanelCommManager(session, new CNXDC_Protocol()))
            {
                IProcedureRequest request = new CNXDCProc_EnhancedProgramDataRequest();
                request.Add((byte)12);
                request.Add((byte)8);
                request.Add(0);
                request.Add("EEPROM");
                request.Add((byte)240);
                response = manager.CallProcedure(request, "EnhancedProgramDataReply", 1);
            }

            done.Set();
            session.Disconnect();
            panel.Join();
            listener.Stop();
            Assert.True(response.Succeeded);
            Assert.Equal(data, ((IByteArray)response[0]).ToArray());
        }

        [Fact]
        public void RecognizerTellsNxFromDownloaderAndRefusesNoise()
        {
            byte[] configurationString = new byte[] { 0x55, 0x55 }.Concat(Nx(0x40, "COM0CP1234R10B40".Select(c => (byte)c).ToArray())).ToArray();
            Assert.Equal(CNX_Protocol.sName, Recognize(configurationString));
            Assert.Equal(CDL_Protocol.sName, Recognize(AcctResponse));
            Assert.Null(Recognize(Enumerable.Repeat((byte)'?', 600).ToArray()));
        }

        // A panel on a loopback socket sends its first message; the name of the protocol found, or null.
        private static string Recognize(byte[] firstMessage)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ManualResetEvent done = new ManualResetEvent(false);
            Thread panel = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    client.GetStream().Write(firstMessage, 0, firstMessage.Length);
                    done.WaitOne(10000);
                }
            });
            panel.Start();

            DevTCPSession session = new DevTCPSession();
            session.Init(0);
            session.Connect("127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, "");
            Recognizer recognizer = new Recognizer();
            Assert.True(recognizer.Initialize(""));
            bool recognized = recognizer.Recognize(session);

            done.Set();
            session.Disconnect();
            panel.Join();
            listener.Stop();
            return recognized ? recognizer.RecognizedProtocol.Name : null;
        }

        // Panel type 5, revision 6, download, account "1234".
        private static readonly byte[] AcctResponse = Dl(2, 5, 6, 1, 0x31, 0x32, 0x33, 0x34);

        // Downloader frame: length, message ID, body, 16-bit sum low byte first.
        private static byte[] Dl(byte id, params byte[] body)
        {
            List<byte> frame = new List<byte> { (byte)(body.Length + 3), id };
            frame.AddRange(body);
            int sum = frame.Sum(b => b);
            frame.Add((byte)sum);
            frame.Add((byte)(sum >> 8));
            return frame.ToArray();
        }

        // NX frame without its sync bytes: header with the block length, SIA function, block, Fletcher sums.
        private static byte[] Nx(byte sia, params byte[] block)
        {
            List<byte> frame = new List<byte> { (byte)(0xC0 | block.Length), sia };
            frame.AddRange(block);
            AddFletcherSums(frame);
            return frame.ToArray();
        }

        // Direct-connect frame: start byte, then the length, message number, block and Fletcher
        // sums, with 0x7E and 0x7D escaped.
        private static byte[] Dc(byte number, params byte[] block)
        {
            List<byte> frame = new List<byte> { (byte)(block.Length + 1), number };
            frame.AddRange(block);
            AddFletcherSums(frame);
            IByteArray stuffed = new CByteArray(frame.ToArray());
            CNXDCMsg.ByteStuff(stuffed);
            return new byte[] { 0x7E }.Concat(stuffed.ToArray()).ToArray();
        }

        // The two Fletcher sums (mod 255) of the frame, appended to it.
        private static void AddFletcherSums(List<byte> frame)
        {
            int s0 = 0, s1 = 0;
            foreach (byte b in frame)
            {
                s0 = (s0 + b) % 255;
                s1 = (s1 + s0) % 255;
            }
            frame.Add((byte)s0);
            frame.Add((byte)s1);
        }

        private static IByteArray Bytes(params byte[] bytes)
        {
            return new CByteArray(bytes);
        }
    }
}
