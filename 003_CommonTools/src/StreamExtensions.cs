/*
 * Byte-level helpers for streams: writing a whole array or an encoded string, and finding the
 * first offset of a byte pattern.
 */
using System;
using System.IO;

namespace CommonTools
{
    public static class StreamExtensions
    {
        public static void Write(this Stream s, byte[] buffer)
        {
            s.Write(buffer, 0, buffer.Length);
        }
        public static void Write(this Stream s, string data, System.Text.Encoding encoding)
        {
            StreamExtensions.Write(s, encoding.GetBytes(data));
        }
        /// <summary>
        /// Needs a seekable stream. It reads the pattern length at each offset and leaves the
        /// position where the last read ended. A short read counts as no match, an empty pattern
        /// matches at 0 in a non-empty stream, and -1 means not found.
        /// </summary>
        public static Int32 IndexOf(this Stream s, Byte[] buffer)
        { 
            byte[] buff = new byte[buffer.Length];
            for (Int64 offset = 0; offset < s.Length; offset++)
            { 
                s.Seek(offset, SeekOrigin.Begin); 
                bool found = s.Read(buff, 0, buff.Length) == buff.Length; 
                for (int i = 0; found && i < buff.Length; i++)
                { 
                    if (buff[i] != buffer[i])
                    { 
                        found = false; 
                        break; 
                    }
                } 
                if (found)
                    return (int)offset; 
            } 
            return -1; 
        }
    }
}
