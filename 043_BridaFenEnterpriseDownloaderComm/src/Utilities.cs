using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Ace;
using Ace.Utilities;
using Ace.CA;

namespace BridaFen.Enterprise.Downloader.Communications.ATS_Protocol
{
	/// <summary>
	/// Common utilities used for ATS_Protocol and its derivatives.
	/// </summary>
	internal static class Utilities
	{
		internal const byte FirstByteInFault = 0xF0;
		
		internal const byte FirstByteInCall = 0xC0;

		internal const byte FirstByteInAsyncData = 0xE0;

		internal const byte FirstByteInAnswer = 0xA0;

		/// <summary>
		/// Request to regular ATS device to check it is online.
		/// </summary>
		internal static readonly byte[] PingRequest = FormatCommand(new Byte[] { FirstByteInCall, 6, 104, 0, 0 });

		/// <summary>
		/// Response if command was accepted and executed correctly.
		/// </summary>
		internal static readonly byte[] AckPositiveResponse = FormatCommand(new Byte[] { FirstByteInAnswer, 0, 1, 1 });

		/// <summary>
		/// Response if error occured while executing.
		/// </summary>
		internal static readonly byte[] AckNegativeResponse = FormatCommand(new Byte[] { FirstByteInAnswer, 0, 1, 0 });
		
		/// <summary>
		/// Formats a protocol Packet by appending CRC. 
		/// 
		/// Normally not needed for outgoing packets. However, common (and only) 
		/// place where CRC required - it is ping request
		/// </summary>
		/// <param name="Data">Pakcet to append a CRC</param>
		/// <returns>Formatted Packet</returns>
		internal static byte[] FormatCommand( Byte[] data )
		{
			Byte[] result = new Byte[data.Length + 2];
			Buffer.BlockCopy( data, 0, result, 0, data.Length );

			int checksum = CalculateCrc( result, 0, result.Length - 2 );
			result[ result.Length - 2 ] = (byte)((checksum >> 8) & 0xFF);
			result[ result.Length - 1 ] = (byte)((checksum >> 0) & 0xFF);

			return result;
		}
		
		/// <summary>
		/// Extracts a frame from data slip. Extraction is performing by received data as CRC
		/// and length bits are known. Return null if data is invalid.
		/// </summary>
		/// <param name="Data">Byte array of data that came via slip frame.</param>
		/// <returns>Byte array of Data or null if incorrect.</returns>
		internal static byte[] ExtractFrame( Byte[] data )
		{
			int len = data.Length;
			if( len < 3 ) return null;

			len -= 2;
			int calc_checksum = CalculateCrc( data, 0, len );
			int recv_checksum = ((int)data[ len ] * 256) + (int)data[ len + 1 ];
			if( calc_checksum != recv_checksum ) return null;

			// Bit 0 of the first byte means the last data byte tells how many padding bytes to
			// drop.
			if( (data[ 0 ] & 1) != 0) 
			{
				len -= data[ len - 1 ];
				if( len <= 0 ) return null;
			}
			
			Byte[] result = new Byte[ len ];
			// Clears the flag nibble so only the message type is left in the first byte.
			result[ 0 ] = (byte)(data[ 0 ] & 0xF0);
			Buffer.BlockCopy( data, 1, result, 1, len - 1 );
			return result;
		}
	
		internal static IMessage AnalyseResult( IMessageFactory messageFactory, byte[] response, bool throwFault )
		{
			IMessage message = AnalyseResult( messageFactory, response );

			// Unlike the RpcUtilities version, this throws NullReferenceException if the message
			// or its Info is null.
			if( throwFault && "fault".Equals( message.Info.Id ) )
			{
				int errorCode = (int)message.GetProperty( "code", 0, typeof( int ) );
				string errorDetails = (string)message.GetProperty( "text", 0, typeof( string ) );
				// An empty text falls back to the code read as a string.
				if( String.IsNullOrEmpty( errorDetails ) )
				{
                    // For some reason some of the messages from certain panels seem
                    // to send errors as strings, instead of as ints.
					errorDetails = (string)message.GetProperty( "code", 0, typeof( string ) );
				}
				throw new CAFaultException( errorCode, errorDetails );
			}
			return message;
		}
		
		internal static IMessage AnalyseResult( byte[] response, bool throwFault )
		{
			return AnalyseResult( GetInternalMessageFactory(), response, throwFault );
		}

		internal static void Free<T>(ref T location) where T : class, IDisposable
		{
			// Exchange clears the field before disposing, so two threads cannot dispose the same
			// instance twice.
			Utilities.Free( Interlocked.Exchange( ref location, null ) );
		}

		internal static void Free(IDisposable instance)
		{
			if( instance != null )
				instance.Dispose();
		}

		internal static byte[] GetPacket( IMessage message )
		{
			// This function is highly incompatible, works
			// directly with messages providing horizontal coupling
			// between messages, factories and library started again.
			
			using( MemoryStream stream = new MemoryStream() )
			{
				// Store and Load turn the message into the raw bytes of the driver's protocol
				// type.
				message.Factory.StoreMessage( stream, message );
				stream.Seek( 0, SeekOrigin.Begin );
				return DataStreamer.Load( stream, message.Factory.Driver.ProtocolType );
			}
		}

		internal static IMessage AnalyseResult( IMessageFactory messageFactory, byte[] response )
		{
			using( MemoryStream stream = new MemoryStream() )
			{
				DataStreamer.Store( stream, messageFactory.Driver.ProtocolType, response );
				stream.Seek( 0, SeekOrigin.Begin );
				return messageFactory.LoadMessage( stream );
			}
		}

		internal static IMessage AnalyseResult( byte[] response )
		{
			return AnalyseResult( GetInternalMessageFactory(), response );
		}

		internal static IMessage CreateMessage( string id )
		{
			return GetInternalMessageFactory().CreateMessage( id );
		}
		
		internal static void FillRandomBytes(byte[] buffer)
		{
			randomGenerator.GetBytes( buffer );
		}
		
		/// <summary>
		/// Lazy creation without a lock: racing threads may each build a factory, but
		/// CompareExchange keeps only the first one and every caller gets that one.
		/// </summary>
		private static IMessageFactory GetInternalMessageFactory()
		{
			IMessageFactory factory = internalMessages;
			if( factory == null )
			{
				factory = NAceDrivers.Drivers.LoadDriver( "ca.internal.drv" ).CreateFactory();
				factory.Encoding = Encoding.UTF8;
				IMessageFactory expected = Interlocked.CompareExchange( ref internalMessages, factory, null );
				if( expected != null )
					factory = internalMessages;
			}
			return factory;
		}
		
		private static int CalculateCrc( byte[] buffer, int offset, int count )
		{
			return CrcCalc.Calculate( 0xA001, buffer, offset, count );
		}

		/// <summary>
		/// Returns the first complete SLIP frame and ignores any bytes after it; returns null if no
		/// frame ends in the buffer.
		/// </summary>
		internal static byte[] RemoveFormat( byte[] buffer )
		{
			SlipFrame slipFrame = new SlipFrame(buffer.Length);
			for( int i = 0; i < buffer.Length; ++i )
			{
				slipFrame.PutByte(buffer[i]);
				if( slipFrame.Completed )
					return slipFrame.ToArray();
			}
			return null;
		}

		internal static IMessage GetMessage( IMessageFactory factory, byte[] buffer )
		{
			byte[] packet = RemoveFormat( buffer );
			if( packet == null )
				return null;
			// Tried with CRC checking first; if that fails, the de-SLIPped bytes are decoded as
			// they are.
			byte[] frame = ExtractFrame ( packet );
			if( frame != null )
				return AnalyseResult( factory, frame, false );
			else
				return AnalyseResult( factory, packet, false );
		}

		private static readonly RandomNumberGenerator randomGenerator = RandomNumberGenerator.Create();
		private static IMessageFactory internalMessages;
	}
}
