/*
 * Frames packets on a stream with an 8-byte big-endian header: the fixed bytes 0xAC 0xE2, a 32-bit
 * protocol number and a 16-bit payload length, followed by the payload. Load checks the marker and
 * protocol, and throws InternalErrorException with a different code for a short header, a mismatch
 * or a short payload.
 */
using System.IO; 

namespace Ace.Utilities {  
  public static class DataStreamer {
    public static byte[] Load(Stream inputStream, int protocol) {
      byte[] header = new byte[8]; 
      if (!Read(inputStream, header, 0, header.Length)) { 
        throw new InternalErrorException(0xC62900); 
      }
      if (((header[0] << 8) | header[1]) != 0xACE2 || 
          ((header[2] << 24) | (header[3] << 16) | (header[4] << 8) | header[5]) != protocol) {
        throw new InternalErrorException(0xC62901);  
      } 
      // The length field is 16 bits, so a payload is at most 65535 bytes, the same limit Store
      // enforces.
      int length = (header[6] << 8) | header[7];
      byte[] packet = new byte[length];
      if (length > 0 && !Read(inputStream, packet, 0, length)) { 
        throw new InternalErrorException(0xC62902);  
      }
      return packet;  
    }
    public static void Store(Stream os, int protocol, byte[] packet) { 
      int length = packet.Length;   
      if (length > 65535) {
        throw new InternalErrorException(0xC62903);  
      }
      byte[] header = new byte[] {
        0xAC, 0xE2, 
        (byte)(protocol >> 24), (byte)(protocol >> 16), (byte)(protocol >> 8), (byte)protocol, 
        (byte)(length >> 8), (byte)length 
      };
      os.Write(header, 0, header.Length); 
      os.Write(packet, 0, packet.Length); 
    }
    public static bool Read(Stream inputStream, byte[] buffer, int offset, int length) {
      while (length > 0) { 
        // Stream.Read may return fewer bytes than asked for, so the loop continues until the
        // buffer is filled; a return of 0 means end of stream, and false is returned.
        int bytesRead = inputStream.Read(buffer, offset, length); 
        if (bytesRead == 0) { 
          return false;
        }
        offset += bytesRead; 
        length -= bytesRead;
      }
      return true; 
    }
  }
}
