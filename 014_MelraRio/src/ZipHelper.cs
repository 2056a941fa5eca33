/*
 * Wraps GZipStream to compress and decompress byte arrays, strings and streams into new
 * MemoryStreams, and every copy goes through CopyStream. Each method rewinds seekable inputs
 * before and after, and returns output positioned at zero, ready to read.
 */
using System.Text;
using System.IO;
using System.IO.Compression;

namespace MelraRio
{
	public class ZipHelper
	{
		public static MemoryStream Compress(byte [] buffer, int offset, int length)
		{
			return Compress(new MemoryStream( buffer, offset, length));
		}

		public static MemoryStream Compress(string text, Encoding encoding)
		{
			byte[] buffer = encoding.GetBytes( text );
			return Compress( buffer, 0, buffer.Length );
		}

		public static MemoryStream Compress(Stream input)
		{
			MemoryStream output = new MemoryStream();

			// Ensure we pickup from the beginning
			if ( input.CanSeek ) input.Seek( 0L, SeekOrigin.Begin );

			// Create a compression stream pointing to our output stream
			using ( GZipStream stream = new GZipStream( output, CompressionMode.Compress, true ) )
			{
				// Copy everything from the input to the compressed output
				CopyStream( input, stream );
			}

			// The GZipStream must be disposed before this point, because disposing writes its
			// remaining data and trailer; leaveOpen true keeps output usable after that.
			if ( input.CanSeek ) input.Seek( 0L, SeekOrigin.Begin );
			output.Seek( 0L, SeekOrigin.Begin );
			return output;
		}

		public static MemoryStream Decompress(byte [] buffer, int offset, int length)
		{
			return Decompress( new MemoryStream( buffer, offset, length ) );
		}
		public static MemoryStream Decompress(Stream input)
		{
			MemoryStream output = new MemoryStream();

			// Seek to begin
			if ( input.CanSeek ) input.Seek( 0L, SeekOrigin.Begin );

			using ( GZipStream stream = new GZipStream( input, CompressionMode.Decompress, true ) )
			{
				// Read from the compressed input and write to the decompressed output
				CopyStream( stream, output );
			}

			if ( input.CanSeek ) input.Seek( 0L, SeekOrigin.Begin );
			output.Seek( 0L, SeekOrigin.Begin );
			return output;
		}
		public static string ConvertMemoryStreamToString( MemoryStream ms, Encoding encoding )
		{
			ms.Seek( 0L, SeekOrigin.Begin );
			// ToArray returns the whole buffer whatever the position; the Seek only leaves ms
			// rewound for later reads.
			return encoding.GetString( ms.ToArray() );
		}
		public static void CopyStream(Stream source, Stream destination)
		{
			byte[] buffer = new byte[4096];
			// Copies in 4096-byte chunks from the source's current position until Read returns 0.
			int read = source.Read(buffer, 0, buffer.Length);
			while (read > 0)
			{
				destination.Write(buffer, 0, read);
				read = source.Read(buffer, 0, buffer.Length);
			}
		}

		public static void WriteToFile(Stream s, string filename)
		{
			// FileMode.Create overwrites an existing file; copying starts at s's current position,
			// and s is rewound afterwards when it can seek.
			using ( FileStream fs = new FileStream( filename, FileMode.Create ) )
			{
				CopyStream( s, fs );
			}
			if (s.CanSeek) s.Seek( 0L, SeekOrigin.Begin );
		}
	}
}
