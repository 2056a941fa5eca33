/*
 * Passes one serialized object at a time between processes through a named shared memory map. The
 * map holds a status byte at offset 0, a 32-bit payload length at offset 4 and the BinaryFormatter
 * bytes from offset 16. Both ends derive the map name and a global named mutex from the same
 * channel name. Send takes the mutex, marks the region Writing, stores the length and payload,
 * then marks it Written. Receive polls the status byte until it reads Written, then takes the
 * mutex, copies the payload out, marks it Read and deserializes it.
 */
using System;
using System.Linq;
using System.IO.MemoryMappedFiles;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Security;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Runtime.Serialization.Formatters.Binary;

namespace ProcessMessaging {
    public class MemoryMappedFileChannel {
        /// <summary>
        /// Values stored in the first byte of the map; a freshly created, zeroed map reads as None.
        /// </summary>
        enum ChannelStatus : Byte {
            None = 0,
            Reading = 1,
            Read = 2,
            Writing = 3,
            Written = 4
        }
        
        MemoryMappedFile file;
        MemoryMappedViewAccessor accessor;
        /// <summary>
        /// Mapped length in bytes, starting at 1 MiB; ensureSize raises it and reopens the map when
        /// a message does not fit.
        /// </summary>
        int size = 1 * 1024 * 1024;


        public MemoryMappedFileChannel(string name) {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            
            Name = name;
            // The mutex is created unowned and named in the global namespace, so every process
            // using the same channel name serializes Send and Receive on it.
            mutex = new Mutex(false, "Global\\" + MutexName);
            initializeFile();
        }

        void initializeFile() {
            // A failure while reading the current identity leaves this false, which sends non-Unix
            // hosts down the per-session branch below.
            bool invokerAdmin = false;
            try {
                WindowsIdentity id = WindowsIdentity.GetCurrent();
                invokerAdmin = new WindowsPrincipal(id).IsInRole(WindowsBuiltInRole.Administrator);
            } catch (Exception e) {
                /* Couldn't determine adminstrative status, will default to false. */
            }

            // The built-in administrators get full control on each branch; the per-session branch
            // also adds the current user.
            MemoryMappedFileSecurity security = new MemoryMappedFileSecurity();
            security.AddAccessRule(new AccessRule<System.IO.MemoryMappedFiles.MemoryMappedFileRights>(new
                System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinAdministratorsSid,null), MemoryMappedFileRights.FullControl,
                System.Security.AccessControl.AccessControlType.Allow));

            if (Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX) {
                // Mono keeps a named map inside the process that created it, so on Unix both ends
                // map the same file in the temp folder instead. A file another end has already
                // grown is opened at its full length.
                string path = Path.Combine(Path.GetTempPath(), FileName);
                if (File.Exists(path) && new FileInfo(path).Length > size)
                    size = (int)new FileInfo(path).Length;
                file = MemoryMappedFile.CreateFromFile(path, FileMode.OpenOrCreate, null, size, MemoryMappedFileAccess.ReadWrite);
            } else if (invokerAdmin) {
                // Administrators create or open the map in the global namespace, so it is shared
                // across sessions.
                file = MemoryMappedFile.CreateOrOpen("Global\\" + FileName, size, MemoryMappedFileAccess.ReadWrite, MemoryMappedFileOptions.None, security, HandleInheritability.Inheritable);
            } else {
                // A user who is not an administrator keeps the map in the session's own namespace, open to that user and the administrators.
                security.AddAccessRule(new AccessRule<MemoryMappedFileRights>(WindowsIdentity.GetCurrent().User, MemoryMappedFileRights.FullControl, AccessControlType.Allow));
                file = MemoryMappedFile.CreateOrOpen(FileName, size, MemoryMappedFileAccess.ReadWrite, MemoryMappedFileOptions.None, security, HandleInheritability.Inheritable);
            }

            // The view spans the whole current size and replaces the field each time this method
            // runs.
            accessor = file.CreateViewAccessor(0, size, MemoryMappedFileAccess.ReadWrite);
        }

        void ensureSize(int length) {
            // The message is written after the 16-byte header.
            if (length + 16 > size) {
                // For example, a 2,000,000-byte message needs 2,000,016 bytes, which is above the
                // 1,048,576 default, so size becomes 2,004,096 and the map and view are opened
                // again at that length.
                size = length + 1024 * 4;
                initializeFile();
            }
        }
        
        public string Name { get; private set; }
        
        string FileName {
            get { return Name + ".MemoryMappedFile.Channel"; }
        }

        string MutexName {
            get { return FileName + ".Mutex"; }
        }
        
        Mutex mutex;

        public void Send(Object item) {
            Send(item, TimeSpan.MaxValue);
        }

        public void Send(Object item, TimeSpan timeout) {
            /* This class handles waiting on its own, so we have to cap the Timeout at -1 */
            if (timeout.Equals(TimeSpan.MaxValue) ||
                timeout.TotalMilliseconds > Int32.MaxValue ||
                timeout.TotalMilliseconds < -1)
                timeout = TimeSpan.FromMilliseconds(-1);

            // If the mutex is not obtained within the timeout, Send returns without writing
            // anything, and the caller gets no indication.
            if (!mutex.WaitOne(timeout)) {
                return;
            }

            try {
                // Writing is set before serializing so that a poller in Receive does not see
                // Written while the length and payload are being replaced.
                accessor.Write(0, (Byte)ChannelStatus.Writing);

                BinaryFormatter formatter = new BinaryFormatter();
                MemoryStream ms = new MemoryStream();
                formatter.Serialize(ms, item);

                ms.Seek(0, System.IO.SeekOrigin.Begin);
                
                // Resizing comes before the length and payload are stored, because the payload
                // occupies offsets 16 through 16 plus its length.
                ensureSize((int)ms.Length);
                accessor.Write(4, (int)ms.Length);
                accessor.WriteArray(16, ms.ToArray(), 0, (int)ms.Length);

                // Written is stored last; it is the only status Receive waits for.
                accessor.Write(0, (Byte)ChannelStatus.Written);
            } catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            } finally {
                // Released in finally so that a serialization or write failure cannot leave the
                // mutex held.
                mutex.ReleaseMutex();
            }
        }

        public object Receive() {
            return Receive(TimeSpan.MaxValue);
        }

        public object Receive(TimeSpan timeout) {
            /* This class handles waiting on its own, so we have to cap the Timeout at -1 */
            if (timeout.Equals(TimeSpan.MaxValue) ||
                timeout.TotalMilliseconds > Int32.MaxValue ||
                timeout.TotalMilliseconds < -1)
                timeout = TimeSpan.FromMilliseconds(-1);

            // Polling happens before the mutex is taken, so a waiting receiver does not block
            // senders.
            if (!WaitForStatus(timeout, ChannelStatus.Written)) {
                return null;
            }

            // The same timeout is applied again here, so the total wait can approach twice the
            // given span.
            if (!mutex.WaitOne(timeout)) {
                return null;
            }

            try {
                accessor.Write(0, (Byte)ChannelStatus.Reading);

                // This local shadows the size field; it holds the payload length the sender stored
                // at offset 4.
                Int32 size = accessor.ReadInt32(4);
                ensureSize(size);
                Byte[] bytes = new Byte[size];
                accessor.ReadArray(16, bytes, 0, size);

                // Read is set once the bytes are copied, so later Receive calls keep waiting until
                // another Send marks the region Written.
                accessor.Write(0, (Byte)ChannelStatus.Read);

                MemoryStream ms = new MemoryStream(bytes);
                BinaryFormatter formatter = new BinaryFormatter();
                return formatter.Deserialize(ms);
            } catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            } finally {
                mutex.ReleaseMutex();
            }

            // Reached only when reading or deserializing threw.
            return null;
        }

        bool WaitForStatus(TimeSpan timeout, ChannelStatus wait) {
            return WaitForStatus(timeout, new[] {wait});
        }
        /// <summary>
        /// Polls the status byte every 20 ms. A negative timeout, which is what both public methods
        /// pass for an unlimited wait, never breaks the loop. With a 100 ms timeout it checks about
        /// five times before returning false.
        /// </summary>
        bool WaitForStatus(TimeSpan timeout, ChannelStatus[] wait) {
            DateTime start = DateTime.Now;

            while (true) {
                ChannelStatus status = (ChannelStatus)accessor.ReadByte(0);
                if (wait.Contains(status))
                    return true;

                if (timeout.TotalMilliseconds >= 0 &&
                    start.Add(timeout).CompareTo(DateTime.Now) <= 0)
                    break;

                Thread.Sleep(20);
            }

            return false;
        }
    }
}
