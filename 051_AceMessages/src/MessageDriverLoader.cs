/*
 * Builds message drivers from a stream or a file path. The stream overload reads a 16-byte stub
 * and offers it first to the classic loader, then to the serial loader. The first loader whose
 * Probe gives a non-negative length reads the remaining bytes and builds the driver. The path
 * overload resolves bare file names against the assembly's folder. It keeps loaded drivers in a
 * case-insensitive cache of weak references, so a driver is reused while something else still
 * holds it and is loaded again after collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ace.Utilities;

namespace Ace.Messages
{
    public static class MessageDriverLoader
    {
        public static IMessageDriver LoadDriver(Stream inputStream)
        {
            byte[] stub = new byte[16];
            // When the 16-byte stub cannot be read, the stream fails with the same error as an
            // unrecognised stub.
            if (!DataStreamer.Read(inputStream, stub, 0, 16)) 
                throw new ArgumentException(Resources.UnknownMessageIdentifier);

            IMessageDriver driver;
            // Order matters: the serial loader is tried only when the classic loader declines the
            // stub.
            if (TryLoad(stub, inputStream, default(ClassicDriver.Loader), out driver)) return driver;
            if (TryLoad(stub, inputStream, default(SerialDriver.Loader), out driver)) return driver;
            throw new ArgumentException(Resources.UnknownMessageIdentifier);
        }

        public static IMessageDriver LoadDriver(string path, bool reload)
        {
            // A path equal to its own file name, such as "drv.bin", has no directory part, so it
            // is taken relative to the assembly's folder rather than the working directory; any
            // other path is made absolute.
            if (StringComparer.OrdinalIgnoreCase.Equals(path, Path.GetFileName(path)))
                path = Path.Combine(Path.GetDirectoryName(typeof(MessageDriverLoader).Assembly.Location), path);
            else
                path = Path.GetFullPath(path);

            IMessageDriver driver = null;
            WeakReference weakRef = null;
            // The cache lock guards only lookup and insertion; the slow file load runs outside it,
            // under a lock on that path's entry.
            lock (cache)
            {
                if (!cache.TryGetValue(path, out weakRef))
                    cache.Add(path, weakRef = new WeakReference(null));
            }
            // Checked once without a lock and again under the entry's lock, so concurrent callers
            // for one path load the file only once unless reload is set.
            if (reload || (driver = weakRef.Target as IMessageDriver) == null)
            {
                lock (weakRef)
                    if (reload || (driver = weakRef.Target as IMessageDriver) == null)
                    {
                        try
                        {
                            using (Stream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                                weakRef.Target = driver = LoadDriver(fs);
                        }
                        catch (Exception)
                        {
                            // A failed load drops the cache entry, so a later call starts from a
                            // fresh entry before the exception is rethrown.
                            lock (cache)
                                cache.Remove(path);
                            throw;
                        }
                    }
            }
            return driver;
        }

        private static bool TryLoad(byte[] stub, Stream inputStream, MessageDriver.ILoader loader, out IMessageDriver driver)
        {
            // A negative result means the loader rejects the stub; otherwise it is the full driver
            // length including the stub, e.g. 200 reads 184 more bytes.
            int length = loader.Probe(stub);
            if (length < 0)
            {
                driver = null;
                return false;
            }
            else
            {
                byte[] bytes = new byte[length];
                Buffer.BlockCopy(stub, 0, bytes, 0, stub.Length);
                if (!DataStreamer.Read(inputStream, bytes, stub.Length, length - stub.Length))
                    throw new ArgumentException(Resources.UnableToReadDriverFile);
                driver = loader.Load(bytes);
                return true;
            }
        }

        /// <summary>
        /// Keys compare case-insensitively; the values are weak, so the cache alone does not keep a
        /// driver alive.
        /// </summary>
        private static readonly IDictionary<string, WeakReference> cache = new Dictionary<string, WeakReference>(StringComparer.OrdinalIgnoreCase);
    }
}
