/*
 * Passes one serialized object at a time between processes through a single file, named after the
 * channel, in the common application data folder. Send serializes into memory, then polls until it
 * can create the file exclusively, writes the bytes and closes it. Receive polls until the file
 * exists and can be opened exclusively, deserializes it and deletes it, which frees the name for
 * the next Send. The file's existence is the only shared state, so a second Send waits until the
 * previous item has been received.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.AccessControl;
using System.Threading;

namespace ProcessMessaging
{
    public class FileProcessChannel
    {
        private string _name = "";

        /// <summary>
        /// The name becomes part of the file name, so a null or empty name is rejected here rather
        /// than producing a bare suffix later.
        /// </summary>
        public FileProcessChannel(string name)
        {
            if (name == null || name.Length == 0)
            {
                throw new ArgumentException(
                   "Argument 'name' cannot be null or zero length string.",
                   "name");
            }
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }

        public void Send(object item)
        {
            // Both wait loops treat TimeSpan.MaxValue as no deadline, so this blocks until the
            // file can be created.
            Send(item, TimeSpan.MaxValue);
        }

        public void Send(object item, TimeSpan timeout)
        {
            // Serialized before the channel file is created, so an item that cannot be
            // serialized leaves no file behind.
            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(ms, item);

            // A null stream means the deadline passed while an earlier item's file still existed,
            // and the item is dropped without an error.
            FileStream fs = WaitForCreateFile(timeout);
            if (fs == null)
                return;

            try
            {
                ms.WriteTo(fs);
                fs.Flush();
            }
            finally
            {
                fs.Close();
            }
        }

        public object Receive()
        {
            return this.Receive(TimeSpan.MaxValue);
        }

        public object Receive(TimeSpan timeout)
        {
            // The path is taken before opening so the finally block can delete the file even when
            // deserialization throws.
            string fname = GetFileName();
            // The writer holds the file with FileShare.None until it closes, so this open only
            // succeeds once the item is complete.
            FileStream fs = WaitForOpenFile(timeout);
            if (fs == null)
                return null;

            BinaryFormatter bf = new BinaryFormatter();
            object item;
            try
            {
                item = bf.Deserialize(fs);
            }
            finally
            {
                fs.Close();
                fs = null;
                // Deleting after Close is required because the file cannot be removed while open,
                // and the deletion is what lets the next Send create the file.
                File.Delete(fname);
            }
            return item;
        }

        private string GetFileName()
        {
            string fname = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            fname = Path.Combine(fname, "Sample Vendor");
            if(!Directory.Exists(fname))
                Directory.CreateDirectory(fname);
            fname = Path.Combine(fname, _name + ".FileProcess.Channel");
            return fname;
        }

        private static string GetWindowsDirectory()
        {
            return Directory.GetParent(Environment.GetFolderPath(
                Environment.SpecialFolder.System)).FullName;
        }

        /// <summary>
        /// FileMode.CreateNew fails while the previous item's file still exists, and any exception
        /// is treated as a reason to retry.
        /// </summary>
        private FileStream WaitForCreateFile(TimeSpan timeout)
        {
            bool fileOpened = false;
            string fileName = GetFileName();
            DateTime timeoutAfter = DateTime.Now;
            int sleepTime = 50;
            // The sleep is clamped to the timeout, so a 20 ms timeout sleeps 20 ms instead of 50.
            if(timeout.TotalMilliseconds<sleepTime)
                sleepTime = (int)timeout.TotalMilliseconds;
            while (!fileOpened)
            {
                try
                {
                    FileStream fs = new FileStream(fileName, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None);
                    fileOpened = true;
                    return fs;
                }
                catch (Exception e)
                {
                }
                // The MaxValue case skips the deadline check because adding TimeSpan.MaxValue to
                // DateTime.Now would throw.
                if (timeout != TimeSpan.MaxValue &&
                    timeoutAfter.Add(timeout).CompareTo(DateTime.Now) <= 0)
                    break;
                Thread.Sleep(sleepTime);

            }
            return null;
        }

        private FileStream WaitForOpenFile(TimeSpan timeout)
        {
            bool fileOpened = false;
            string fileName = GetFileName();
            DateTime timeoutAfter = DateTime.Now;
            int sleepTime=50;
            if(timeout.TotalMilliseconds<sleepTime)
                sleepTime=(int)timeout.TotalMilliseconds;
            while (!fileOpened)
            {
                try
                {
                    // Between this check and the open, the writer may still hold the file, and the
                    // resulting exception just means another poll.
                    if (File.Exists(fileName))
                    {
                        FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                        fileOpened = true;
                        return fs;
                    }
                }
                catch (Exception e)
                {
                }
                if (timeout != TimeSpan.MaxValue)
                {
                    if (timeoutAfter.Add(timeout).CompareTo(DateTime.Now) <= 0)
                        break;
                }
                Thread.Sleep(sleepTime);
            }
            return null;
        }
    }
}
