using System.IO;
using System.Text;
using System.IO.Compression;


namespace EnterpriseInstaller
{
    /// <summary>
    /// This is a helpert class that helps compressing 
    /// and decompressing a Stream into a GZipStream
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// This method is used to Compress the Stream
        /// </summary>
        /// <param name="buffer">The input buffer</param>
        /// <param name="offset">The offset into the buffer</param>
        /// <param name="length">The length</param>
        /// <returns>A Stream object</returns>
        public static MemoryStream Compress(byte[] buffer, int offset, int length)
        {
            // The stream wraps only the slice, so its position 0 is buffer[offset]. For example,
            // offset 2 and length 5 compresses buffer[2] to buffer[6].
            return Compress(new MemoryStream(buffer, offset, length));
        }

        /// <summary>
        /// This method is used to Compress a string into a Stream
        /// </summary>
        /// <param name="text">The input string</param>
        /// <param name="encoding">The encoding used to convert the string</param>
        /// <returns>A Stream object</returns>
        public static MemoryStream Compress(string text, Encoding encoding)
        {
            byte[] buffer = encoding.GetBytes(text);
            return Compress(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// This method is used to Compress the Stream
        /// using the GZip methodology
        /// </summary>
        /// <param name="input">The input stream</param>
        /// <returns>A Stream object</returns>
        public static MemoryStream Compress(Stream input)
        {
            MemoryStream output = new MemoryStream();
            // A seekable input is compressed from its start whatever its current position. A
            // non-seekable one is read from where it stands.
            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);
            // leaveOpen keeps output usable after gzip is disposed. Disposing writes the final
            // block and footer, so output is complete only after this block.
            using (GZipStream gzip = new GZipStream(output,
                                    CompressionMode.Compress, true))
            {
                input.CopyTo(gzip);
            }
            // The input is rewound afterwards so the caller can read it again.
            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);
            //reset output position before return
            output.Seek(0, SeekOrigin.Begin);
            return output;
        }

        /// <summary>
        /// This method is used to Decompress the Stream
        /// </summary>
        /// <param name="buffer">The input buffer</param>
        /// <param name="offset">The offset into the buffer</param>
        /// <param name="length">The length</param>
        /// <returns>A Stream object</returns>
        public static MemoryStream Decompress(byte[] buffer, int offset, int length)
        {
            return Decompress(new MemoryStream(buffer, offset, length));
        }

        /// <summary>
        /// This method is used to Decompress the Stream
        /// using the GZip methodology
        /// </summary>
        /// <param name="input">The input stream</param>
        /// <returns>A Stream object</returns>
        public static MemoryStream Decompress(Stream input)
        {
            MemoryStream output = new MemoryStream();
            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);
            // leaveOpen keeps the caller's input stream open after gzip is disposed.
            using (GZipStream gzip = new GZipStream(input,
                                    CompressionMode.Decompress, true))
            {
                gzip.CopyTo(output);
            }
            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);
            //reset output position before return
            output.Seek(0, SeekOrigin.Begin);
            return output;
        }

        /// <summary>
        /// This method converts the MemoryStream object
        /// into a string 
        /// </summary>
        /// <param name="ms">A MemoryStream object</param>
        /// <param name="encoding">The encoding used for decompressing</param>
        /// <returns>Decompressed string</returns>
        public static string ConvertMemoryStreamToString(MemoryStream ms, Encoding encoding)
        {
            ms.Seek(0, SeekOrigin.Begin);
            // ToArray returns the full contents regardless of Position. The Seek only leaves the
            // stream rewound for the caller.
            byte[] buffer = ms.ToArray();
            return encoding.GetString(buffer);
        }

        /// <summary>
        /// This method is used to write the Stream into a File
        /// </summary>
        /// <param name="s">A Stream object</param>
        /// <param name="filename">The File name where the file needs to be saved</param>
        public static void WriteToFile(Stream s, string filename)
        {
            // FileMode.Create overwrites an existing file. Copying starts at the stream's current
            // position, so callers pass a rewound stream.
            using (FileStream file = new FileStream(filename, FileMode.Create))
            {
                s.CopyTo(file);
            }
            //reset output position before return
            if (s.CanSeek)
                s.Seek(0, SeekOrigin.Begin);
        }

    }
}
