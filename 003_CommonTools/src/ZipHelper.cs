/*
 * In-memory GZip compression and decompression, with helpers to turn a result into a string or
 * write it to a file. Compress and Decompress return a new MemoryStream rewound to 0, and they
 * rewind seekable inputs before and after use, so the input can be read again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace CommonTools
{
	public static class ZipHelper
	{
		public static MemoryStream Compress(byte[] buffer, int offset, int length)
		{
			// The MemoryStream is a view over the given range, so its position 0 is
			// buffer[offset].
			return Compress(new MemoryStream(buffer, offset, length));
		}
		public static MemoryStream Compress(string text, System.Text.Encoding encoding)
		{
			byte[] buffer = encoding.GetBytes(text);
			return Compress(buffer, 0, buffer.Length);
		}
		public static MemoryStream Compress(Stream input)
		{
			MemoryStream ms = new MemoryStream();
			if (input.CanSeek)
				input.Seek(0, SeekOrigin.Begin);
			// leaveOpen keeps ms usable, and the GZip footer is written when gzip is disposed, so
			// ms is complete only after the using block.
			using (GZipStream gzip = new GZipStream(ms, CompressionMode.Compress, true))
				input.CopyTo(gzip);
			if (input.CanSeek)
				input.Seek(0, SeekOrigin.Begin);
			ms.Seek(0, SeekOrigin.Begin);
			return ms;
		}

		public static MemoryStream Decompress(byte[] buffer, int offset, int length)
		{
			return Decompress(new MemoryStream(buffer, offset, length));
		}
		public static MemoryStream Decompress(Stream input)
		{
			MemoryStream ms = new MemoryStream();
			if (input.CanSeek)
				input.Seek(0, SeekOrigin.Begin);
			using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress, true))
				gzip.CopyTo(ms);
			if (input.CanSeek)
				input.Seek(0, SeekOrigin.Begin);
			ms.Seek(0, SeekOrigin.Begin);
			return ms;
		}

		public static string ConvertMemoryStreamToString(MemoryStream ms, System.Text.Encoding encoding)
		{
			// ToArray returns the whole contents regardless of position, so the rewind does not
			// change the result.
			ms.Seek(0, SeekOrigin.Begin);
			return encoding.GetString(ms.ToArray());
		}

		/// <summary>
		/// For debug purposes we write the (de-)compressed Stream to a file
		/// </summary>
		/// <param name="s"></param>
		/// <param name="filename"></param>
		public static void WriteToFile(Stream s, string filename)
		{
			// FileMode.Create overwrites an existing file, and copying starts at the current
			// position of s.
			using (FileStream fs = new FileStream(filename, FileMode.Create))
			   s.CopyTo(fs);
			if (s.CanSeek)
				s.Seek(0, SeekOrigin.Begin);
		}
	}
}
