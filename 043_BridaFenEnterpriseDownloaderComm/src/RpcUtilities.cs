using System;
using System.Collections.Generic;
using Ace;
using Ace.Ats;
using Ace.Utilities;

namespace BridaFen.Enterprise.Downloader.Communications.ATS_Protocol
{
	/// <summary>
	/// Common utilities used for ATS_Protocol and its derivatives.
	/// </summary>
	internal static class RpcUtilities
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
		/// This is a stub (part of an aggregate that) should appear to stay on top of
		/// incoming call aggregate messages.
		/// (Byte[] data...)
		/// </summary>
		internal static readonly byte[] CallAgregateStub = { 0xC0, 0xEE, 0xE0, 0xEE, 0xEE };

		/// <summary>
		/// This is a stub (part of an aggregate that) should appear to stay on top of
		/// incoming event (or broadcast) aggregate messages.
		/// (Byte[] data...)
		/// </summary>
		internal static readonly byte[] EventAgregateStub = { 0xE0, 0x01, 0x01, 0x00, 0x00 };


		/// <summary>
		/// This is a stub (part of an aggregate that) should appear to stay on top of
		/// incoming return aggregate messages.
		/// (Byte[] data...)
		/// </summary>
		internal static readonly byte[] ReturnAgregateStub = { 0xA0, 0xEE, 0xEE };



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
			// The CRC covers the data only and is stored high byte first in the two extra bytes.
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
			// At least one data byte plus two CRC bytes is needed.
			int len = data.Length;
			if( len < 3 ) return null;

			len -= 2;
			int calc_checksum = CalculateCrc( data, 0, len );
			// Received CRC is high byte first, matching FormatCommand.
			int recv_checksum = ((int)data[ len ] * 256) + (int)data[ len + 1 ];
			if( calc_checksum != recv_checksum ) return null;

			// Bit 0 of the first byte means the last data byte counts padding bytes to drop, e.g.
			// 10 data bytes ending in 3 leave 7.
			if( (data[ 0 ] & 1) != 0) 
			{
				len -= data[ len - 1 ];
				// A result of zero or less leaves no data and is rejected.
				if( len <= 0 ) return null;
			}
			
			Byte[] result = new Byte[ len ];
			// The low nibble of the first byte carries flags and is cleared so only the type
			// (0xA0, 0xC0, ...) is kept.
			result[ 0 ] = (byte)(data[ 0 ] & 0xF0);
			Buffer.BlockCopy( data, 1, result, 1, len - 1 );
			return result;
		}

		internal static byte[] GetSendPackets( IMessage message )
		{
			byte[] packet = Utilities.GetPacket( message );
			if( packet[ 0 ] != FirstByteInCall )
				throw new ArgumentException( Resources.OutputMessageRequired );
			return packet;
		}

		internal static IMessage AnalyseResult( IMessageFactory messageFactory, byte[] response, bool throwFault )
		{
			IMessage message = Utilities.AnalyseResult( messageFactory, response );
			if( message == null )
				return message;
			if( message.Info == null )
				return message;

			// The code and the details are both read from faultCode, one as int and one as string.
			if( throwFault && StringComparer.Ordinal.Equals( "fault", message.Info.Id ) )
			{
				int errorCode = (int)message.GetProperty( "faultCode", 0, typeof( int ) );
				string errorDetails = (string)message.GetProperty( "faultCode", 0, typeof( string ) );
				throw new AtsFaultException( errorCode, errorDetails );
			}
			return message;
		}
		
		/// <summary>
		/// If an message array contain multiply messages - split them starting from a second.
		/// </summary>
		/// <param name="messageFactory">Factory for analysing</param>
		/// <param name="data">A data with directly aggregated messages</param>
		/// <param name="messages">Output collection to place partial messages</param>
		internal static void Split(IMessageFactory factory, byte[] data, ICollection<IMessage> messages)
		{
			// Too short to carry any stub, so it is decoded as one message.
			if( data.Length < 3 )
			{
				messages.Add( Utilities.AnalyseResult( factory, data ) );
				return;
			}
			byte firstByte;
			int offset;
			if( CheckIfPacketStartsWith( data, CallAgregateStub, CallAgregateStub.Length ) )
			{
				firstByte = FirstByteInCall;
				offset = 5;
			}
			else if( CheckIfPacketStartsWith( data, EventAgregateStub, EventAgregateStub.Length ) )
			{
				firstByte = FirstByteInAsyncData;
				offset = 5;
			}
			else if( CheckIfPacketStartsWith( data, ReturnAgregateStub, ReturnAgregateStub.Length ) )
			{
				firstByte = FirstByteInAnswer;
				offset = 3;
			}
			else
			{
				messages.Add( Utilities.AnalyseResult( factory, data ) );
				return;
			}

			// Each entry is a length then that many bytes. Each 0xFF byte adds 255 and the first
			// other byte adds itself: FF FF 05 means 515.
			while(offset < data.Length)
			{
				// Load a packet size
				int len = 0;
				while( data[ offset ] == 0xFF )
				{
					++offset;
					len += 0xFF;
					// Truncated length prefix: stop quietly and keep the messages decoded so far.
					if( offset >= data.Length ) return;
				}
				len += data[ offset++ ];
				
				// Extracts payload of a packet. It is known.
				byte[] payload;
				// Length zero stands for a fault with a fixed four byte body, tagged 0xF0.
				if ( len == 0 )
				{
					len = 4;
					payload = new byte[ len + 1 ];
					payload[ 0 ] = FirstByteInFault;
				}
				else
				{
					// One extra byte in front holds the type byte that the aggregate leaves out of
					// each entry.
					payload = new byte[ len + 1 ];
					payload[ 0 ] = firstByte;
				}
				// Truncated entry: stop without adding it.
				if( (data.Length - offset) < len ) return;
				Buffer.BlockCopy( data, offset, payload, 1, len );
				offset += len;

				// Process it
				messages.Add( Utilities.AnalyseResult( factory, payload ) );
			}
		}

		/// <summary>
		/// Strips the gateway wrapping from a reply to a gateway command; fault replies are turned
		/// into exceptions and other type bytes are rejected.
		/// </summary>
		internal static byte[] AnalyzeShellResponsePacket( int deviceId, byte[] packet )
		{
			switch( packet[ 0 ] )
			{
				case FirstByteInAnswer: 
					return AnalyzeShellResponseAnswer( deviceId, packet );

				case FirstByteInFault:
					throw AnalyzeShellResponseFault( packet );
				
				default:
					throw new InternalErrorException( 0x08100900 );
			}
		}
		
		internal static bool IsProtocolValid( int protocol )
		{
			return protocol == 0x41545335;
		}

		/// <summary>
		/// Compares the first few elements of 2 arrays.
		/// </summary>
		/// <param name="packet">The bytes being analysed.</param>
		/// <param name="data">The search string.</param>
		/// <param name="length">The number of bytes to be searched.</param>
		/// <returns></returns>
		internal static bool CheckIfPacketStartsWith( byte[] packet, byte[] data, int length )
		{
			// Checks that the packet holds enough bytes; data must hold at least length bytes as
			// well.
			if( packet.Length < length )
				return false;

			for( int index = 0; index < length; ++index )
				if( packet[ index ] != data[ index ] )
					return false;

			return true;
		}

		private static int CalculateCrc( byte[] buffer, int offset, int count )
		{
			return CrcCalc.Calculate( 0xA001, buffer, offset, count );
		}

		/// <summary>
		/// Creates message aggregation for Shell.Send method.
		/// (Gateway command, Panel command, data...)
		/// </summary>
		/// <param name="shellCommand">Gateway command</param>
		/// <param name="deviceId">Panel command</param>
		/// <param name="packet">Data</param>
		/// <returns>The new aggregation packet.</returns>
		private static byte[] FormatShellCommand( int shellCommand, int deviceId, byte[] packet )
		{
			// Layout: 0xC0, command high and low, 0xE0, 0, device high and low, payload, CRC high
			// and low. That is seven header bytes plus two CRC bytes, hence the 9.
			Byte[] result = new Byte[packet.Length + 9];
			result[ 0 ] = FirstByteInCall;
			result[ 1 ] = (byte)(shellCommand >> 8);
			result[ 2 ] = (byte)shellCommand;
			result[ 3 ] = FirstByteInAsyncData;
			result[ 4 ] = 0;
			result[ 5 ] = (byte)(deviceId >> 8);
			result[ 6 ] = (byte)deviceId;

			Buffer.BlockCopy( packet, 0, result, 7, packet.Length );

			int checksum = CalculateCrc( result, 0, result.Length - 2 );

			result[ result.Length - 2 ] = (byte)((checksum >> 8) & 0xFF);
			result[ result.Length - 1 ] = (byte)((checksum >> 0) & 0xFF);

			return result;
		}

		private static byte[] AnalyzeShellResponseAnswer( int deviceId, byte[] packet )
		{
			if( packet.Length < 5 )
				throw new InternalErrorException( 0x08100901 );

			// Bytes 1 to 4 must echo E0 00 and the device id that was sent.
			if( ((int)packet[ 1 ] * 256) + packet[ 2 ] != (int)FirstByteInAsyncData * 256 )
				throw new InternalErrorException( 0x08100902 );
			
			if( ((int)packet[ 3 ] * 256) + packet[ 4 ] != deviceId )
				throw new InternalErrorException( 0x08100903 );

			byte[] result = new Byte[ packet.Length - 5 ];
			Buffer.BlockCopy( packet, 5, result, 0, result.Length );
			return result;
		}

		private static Exception AnalyzeShellResponseFault( byte[] packet )
		{
			if( packet.Length < 5 )
				return new InternalErrorException( 0x08101000 );

			// The fault code is four bytes, high byte first.
			int errorCode = ((int)packet[ 1 ] * 0x1000000) + ((int)packet[ 2 ] * 0x10000) + ((int)packet[ 3 ] * 0x100) + (int)packet[ 4 ];

			switch( errorCode )
			{
				case 2:
					return new AtsFaultException( Resources.RpcPanelAccessDenied, errorCode );

				case 3:
					return new AtsFaultException( Resources.RpcPanelNoSuchDevice, errorCode );

				case 21:
					return new AtsFaultException( Resources.RpcPanelDeviceOffline, errorCode );

				default:
					return new AtsFaultException( errorCode, (string)null );
			}
		}

	}
}
