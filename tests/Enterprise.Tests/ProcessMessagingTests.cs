using System;
using System.Diagnostics;
using System.IO;
using ProcessMessaging;
using Xunit;

namespace Enterprise.Tests
{
    public class ProcessMessagingTests
    {
        // Each test uses its own channel name, and on Unix removes the file that backs it.
        static void DeleteChannelFile(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), name + ".MemoryMappedFile.Channel");
            if (Environment.OSVersion.Platform == PlatformID.Unix && File.Exists(path))
                File.Delete(path);
        }

        [Fact]
        public void MessageSentByAnotherProcessIsReceived()
        {
            string name = "EnterpriseTests" + Guid.NewGuid().ToString("N");
            try
            {
                MemoryMappedFileChannel receiver = new MemoryMappedFileChannel(name);
                // The sending end runs in a separate Mono process (the csharp shell of mono-complete).
                string dll = typeof(MemoryMappedFileChannel).Assembly.Location;
                ProcessStartInfo psi = new ProcessStartInfo("csharp",
                    "-r:\"" + dll + "\" -e \"new ProcessMessaging.MemoryMappedFileChannel(\\\"" + name + "\\\").Send(\\\"job list\\\");\"");
                psi.UseShellExecute = false;
                using (Process sender = Process.Start(psi))
                {
                    Assert.True(sender.WaitForExit(120000));
                    Assert.Equal(0, sender.ExitCode);
                }
                Assert.Equal("job list", receiver.Receive(TimeSpan.FromSeconds(10)));
                // A message is taken once: the next receive times out with null.
                Assert.Null(receiver.Receive(TimeSpan.FromMilliseconds(100)));
            }
            finally
            {
                DeleteChannelFile(name);
            }
        }

        [Fact]
        public void MessageLargerThanTheMapReachesAnEndOpenedLater()
        {
            string name = "EnterpriseTests" + Guid.NewGuid().ToString("N");
            try
            {
                byte[] big = new byte[1536 * 1024];
                big[big.Length - 1] = 7;
                new MemoryMappedFileChannel(name).Send(big);
                // The sender grew the map past its 1 MB start size before this end opened it.
                byte[] got = (byte[])new MemoryMappedFileChannel(name).Receive(TimeSpan.FromSeconds(10));
                Assert.Equal(big.Length, got.Length);
                Assert.Equal(7, got[got.Length - 1]);
            }
            finally
            {
                DeleteChannelFile(name);
            }
        }

        [Fact]
        public void MessageJustUnderTheMapSizeIsReceived()
        {
            string name = "EnterpriseTests" + Guid.NewGuid().ToString("N");
            try
            {
                var empty = new System.IO.MemoryStream();
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(empty, new byte[0]);
                // Serialized, the message is 8 bytes under the 1 MB map, less than the 16-byte header leaves.
                byte[] message = new byte[1024 * 1024 - 8 - (int)empty.Length];
                message[message.Length - 1] = 7;
                new MemoryMappedFileChannel(name).Send(message);
                byte[] got = (byte[])new MemoryMappedFileChannel(name).Receive(TimeSpan.FromSeconds(10));
                Assert.Equal(7, got[got.Length - 1]);
            }
            finally
            {
                DeleteChannelFile(name);
            }
        }
    }
}
