using System.Diagnostics;
using Ace.Messages;
using Ace.Utilities;

namespace Ace.Messages
{
  /// <remarks>
  /// <para>Instances of class <c>ClassicPacketsDecoder</c> represent
  /// classic packet decoder configuration used by the reader.</para>
  /// </remarks>
  class ClassicPacketsDecoder
  {
    const int PacketAny = -1;
    const int PacketDecoder = -2;

    readonly int messageId;

    /// <summary>
    /// Instantiates <c>ClassicPacketsDecoder</c>.
    /// </summary>
    /// <param name="messageId">
    /// Message type identifier.
    /// </param>
    private ClassicPacketsDecoder(int messageId)
    {
      this.messageId = messageId;
    }

    /// <summary>
    /// Decodes the classic packet and produces
    /// the message type identifier using the reader definitions.
    /// </summary>
    /// <param name="driver">
    /// Driver containing the reader.
    /// </param>
    /// <param name="packet">
    /// The packet to decode.
    /// </param>
    /// <returns>
    /// The message type identifier.
    /// </returns>
    internal static int Decode(ClassicDriver driver, byte[] packet)
    {
      ClassicPacketsDecoder d = DecodePacket(driver.GetDecoders(), packet);

      if (d == null)
        return 0;
      else
        return d.messageId;
    }

    [Conditional("DEBUG")]
    static void DebugVerifyPacketSize(ClassicDriver driver, int messageId, int packetLength)
    {
    }

    static ClassicPacketsDecoder DecodePacket(ClassicReader decoder, byte[] data)
    {
      for (; decoder != null;) {
        // variadic encoder
        ClassicReader variadicDecoder = decoder.ReadReader();
        // fixed-size encoder
        ClassicReader fixedDecoder = decoder.ReadReader();
        // fixed-size message identifier
        int fixedIdentifier = fixedDecoder != null? decoder.ReadInt(): 0;

        // iterate through variadic encoders
        long identifierValue;
        int iused;
        if (variadicDecoder != null) {
          iused = 0;
          identifierValue = 0;
          for (;;) {
            int imeta = variadicDecoder.ReadInt();
            if (imeta == 0)
              break;
            MetaData md = new MetaData(imeta);
            if (md.Dynamic)
              throw new InternalErrorException(9570816);

            // determine data value
            int iidx = md.Offset;
            // A negative offset counts from the end, so -1 is the last byte.
            if (iidx < 0)
              iidx += data.Length;
            if (iidx < 0 || iidx >= data.Length) {
              // An offset outside the packet discards the key, skipping the table and falling back
              // to the fixed decoder.
              iused = 0;
              break;
            }

            // extract portion of data
            int imask = md.Mask;
            // Masked bits are packed low-first; e.g. mask 0x30 on byte 0xB4 gives 3, and iused
            // grows by 2.
            identifierValue |=
              (long)((data[iidx]&imask) >> IntegerTools.NumberOfTrailingZeros(imask)) << iused;
            iused += IntegerTools.BitCount(imask);
          }
        } else {
          // With no variadic decoder the packet length is the key; PacketAny is nonzero so the
          // table is still searched.
          iused = PacketAny;
          identifierValue = data.Length;
        }

        ClassicReader subDecoder = null;
        if (iused != 0) {
          // select proper subDecoder
          int icount = decoder.ReadInt();
          for (int idx = 0; idx < icount; idx++) {
            long ik = decoder.ReadLong();
            ClassicReader sub = decoder.ReadReader();
            int iident = decoder.ReadInt();
            // Keys are expected in ascending order, so a larger key ends the search.
            if (identifierValue < ik)
              break;
            if (identifierValue == ik) {
              if (iident != PacketDecoder)
                return new ClassicPacketsDecoder(sub.Offset);
              subDecoder = sub;
              break;
            }
          }
        }

        // if still not determined check fixed value; current decoder should always have one
        if (subDecoder == null && fixedDecoder != null) {
          if (fixedIdentifier != PacketDecoder)
            return new ClassicPacketsDecoder(fixedDecoder.Offset);
          subDecoder = fixedDecoder;
        }

        // move to the next decoder
        decoder = subDecoder;
      }

      // Reached when no key or fixed decoder matches; Decode then returns 0.
      return null;
    }
  }
}
