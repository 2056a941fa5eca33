/*
 * Reads and edits a binary message packet whose layout is described by metadata. Every lookup goes
 * through the factory's ClassicDriver as zero-terminated lists of ints and nested readers.
 * ClassicDecoder keeps the packet bytes together with a header/footer/item-size descriptor and a
 * dynamic item count. Property access resolves a name to metadata, checks enable/nullif/valid
 * expressions (postfix programs run by Expression), then hands the raw bytes to a type handler.
 * That handler reads or writes bit fields or byte runs through this class. Writes that change
 * layout or values can trigger actions, which evaluate expressions and write the results back into
 * fields. MessageDriver is an abstract base that builds its info collections on demand and holds
 * them only weakly.
 */
using System;
using System.Globalization;
using System.IO;

using Ace.Utilities;

namespace Ace.Messages
{
    /// <summary>
    /// Owns one packet buffer and its item count, and rewrites both in place; GetPacket hands out a
    /// copy, so callers never share the live buffer.
    /// </summary>
    internal sealed class ClassicDecoder
    {

        /// <summary>
        /// Opcodes of the postfix expression language run by Expression; each value is read as an
        /// int from the expression reader.
        /// </summary>
        private enum Function
        {
            DONE    = 0,
            DATA    = 1,
            CONST   = 2,
            SIZE    = 3,
            COUNT   = 4,
            NOT     = 5,
            OR      = 6,
            AND     = 7,
            EQUAL   = 8,
            NOT_EQUAL   = 9,
            LOWER_EQUAL = 10,
            GREATER_EQUAL   = 11,
            LOWER       = 12,
            GREATER     = 13,
            RANGE       = 14,
            CONTEXT     = 15,
        }

        /// <summary>
        /// Returned by the Map* helpers when a mapped field lies outside the current packet, so
        /// callers can tell "no data here" apart from a width.
        /// </summary>
        internal const int OutOfData            = -1;

        /// <summary>
        /// The factory supplies the ClassicDriver for all metadata lookups, and its Context decoder
        /// for CONTEXT opcodes and the read-only check in SetProperty.
        /// </summary>
        internal readonly ClassicMessageFactory Factory;

        /// <summary>
        /// Zero means an unknown message: metaMessage stays null, Info returns a fake, Valid is
        /// false and FindProperty rejects every name.
        /// </summary>
        private readonly int            messageId;
        private readonly MetaMessage    metaMessage;
        /// <summary>
        /// First packet descriptor of the message: HLen header bytes, then repeated items of DLen
        /// bytes each, then FLen footer bytes.
        /// </summary>
        private readonly MetaPacket     metaPacket0;
        /// <summary>
        /// Replaced, not resized, whenever the item count or the dynamic tail changes length, so
        /// any earlier reference to the array goes stale.
        /// </summary>
        private byte[]  packet;
        /// <summary>
        /// Number of dynamic items, addressed through property indices 1..count; index 0 is
        /// reserved for static fields.
        /// </summary>
        private int     count;

        /// <summary>
        /// Does not check packet against the descriptor; it only derives how many whole items the
        /// bytes between header and footer hold.
        /// </summary>
        internal ClassicDecoder(ClassicMessageFactory factory, int messageId, byte[] packet)
        {
            ClassicDriver   md      = factory.MessageDriver;
            this.Factory    = factory;
            this.packet     = packet;
            MetaMessage     mm  = null;
            int             itemCount = 0;
            // Check messageId
            if (messageId != 0)
            {
                mm          = md.GetMetaMessage(messageId);
                ClassicReader   reader  = md.GetReader(mm.PacketsId);
                // A zero first entry in the packets list means no descriptor is read, and the item
                // count stays 0.
                int cid = reader.ReadInt();
                if (cid != 0)
                {
                    this.metaPacket0    = new MetaPacket(reader);
                    if (metaPacket0.DLen > 0)
                    {
                        // Example: a 20-byte packet with HLen 4, FLen 2 and DLen 3 leaves 14 item
                        // bytes, so 14 / 3 gives 4 items; the 2 leftover bytes are ignored.
                        int itemPartSize    = packet.Length - metaPacket0.HLen - metaPacket0.FLen;
                        if (0 < itemPartSize)
                            itemCount = itemPartSize / metaPacket0.DLen;
                    }
                }
            }
            this.messageId      = messageId;
            this.metaMessage    = mm;
            this.count          = itemCount;
        }

        // Dynamic message portion support

        internal int Count
        {
            get
            {
                return count;
            }
            // Resizing builds a new buffer of HLen + FLen + DLen*value bytes, keeps the header and
            // as many leading item bytes as fit, and moves the footer to the new end.
            set
            {
                // Only messages whose descriptor has a data id and a positive item size accept a
                // new count; all others get an ArgumentException.
                if (metaPacket0.DataId != 0 && 0 < metaPacket0.DLen)
                {
                    ClassicDriver md        = this.Factory.MessageDriver;

                    byte[] oldPacket        = packet;
                    int itemsPartSize       = metaPacket0.DLen * value;
                    int packetSize          = metaPacket0.HLen + metaPacket0.FLen + itemsPartSize;
                    // The size limit is enforced before any allocation, so a rejected value leaves
                    // packet and count unchanged.
                    if (packetSize > md.MaxPacketSize)
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.TheSpecifiedNumberOfDynamicItemsIsTooLarge, value));
                    byte[] newPacket        = new byte[packetSize];
                    int oldHeadSize         = oldPacket.Length;
                    // h and f are clamped to what the old packet really holds, so a short old
                    // packet copies only the bytes it has.
                    int h           = Math.Min(metaPacket0.HLen, oldHeadSize);

                    oldHeadSize     -= h;
                    int f           = Math.Min(metaPacket0.FLen, oldHeadSize);
                    oldHeadSize     -= f;
                    // Example: old 20 bytes, HLen 4, FLen 2, DLen 3, new count 2 gives packetSize
                    // 12; h = 4, f = 2, 14 bytes remain, h += min(6, 14) = 10, so bytes 0..9 are
                    // copied and the footer goes to 10..11.
                    h              += Math.Min(metaPacket0.DLen * value, oldHeadSize);
                    if (0 < h)
                        System.Buffer.BlockCopy(oldPacket, 0, newPacket, 0, h);
                    // Bytes between the copied prefix and the footer stay zero, so new items start
                    // out zero-filled.
                    if (0 < f)
                        System.Buffer.BlockCopy(oldPacket, oldPacket.Length - f, newPacket, packetSize - f, f);
                    count           = value;
                    packet          = newPacket;

                    // Message-level actions run at index 0 after the new buffer is in place, so
                    // they can recompute static fields such as lengths or counts from the new
                    // size.
                    if (metaMessage.ActionsId != 0)
                        this.CallActions(md.GetReader(metaMessage.ActionsId), 0);
                }
                else
                    throw new ArgumentException(Resources.TheValueIsNotSupported);
            }
        }

        // Messsage information support

        internal IMessageInfo Info
        {
            get
            {
                // An unknown message gets a default FakeMessageInfo rather than null; a known one
                // gets a fresh info object on each call.
                if (messageId == 0)
                    return default(FakeMessageInfo);
                else
                    return new ClassicMessageInfo(Factory.MessageDriver, messageId);
            }
        }

        // Packet validation support

        internal bool Valid
        {
            get
            {
                ClassicDriver md        = this.Factory.MessageDriver;
                if (this.messageId == 0)
                    return false;
                // The message-level valid expression runs before any property check, so it can
                // fail the packet on its own.
                if (metaMessage.ValidId != 0 && !CheckExpression(md.GetReader(metaMessage.ValidId), 0))
                    return false;
                if (metaMessage.PropsId != 0)
                {
                    ClassicReader   list    = md.GetReader(metaMessage.PropsId);
                    // The property list starts with its entry count, then holds two ints per
                    // entry: the first is skipped here and the second is the property's metadata
                    // offset.
                    for (int i = list.ReadInt(); 0 < i--;)
                    {
                        list.ReadInt();
                        MetaProperty    mp  = md.GetMetaProperty(list.ReadInt());
                        int start           = 0;
                        int end             = 0;
                        // Dynamic properties are checked once per item, indices 1..count; static
                        // ones only at index 0. With count 0 a dynamic property is not checked at
                        // all.
                        if (new MetaData(md.GetReader(mp.DataId).ReadInt()).Dynamic)
                        {
                            start   = 1;
                            end     = count;
                        }
                        for (int index = start; index <= end; index++)
                            switch (GetPropertyStatus(mp, index))
                            {
                            // A status of 0 means usable and NotEnabled is accepted; NotValid
                            // fails the packet, and any other status the type handler reports is
                            // treated as an internal error.
                            case 0: case(PropertyStatus.NotEnabled): break;
                            case(PropertyStatus.NotValid): return false;
                            default:
                                throw new InternalErrorException(0x920901);
                            }
                    }
                }
                return true;
            }
        }

        // Properties support

        internal object GetProperty(string name, int index, object aux)
        {
            ClassicDriver   md  = Factory.MessageDriver;
            MetaProperty    mp  = FindProperty(name, index);
            // Reading a disabled property is an internal error; callers are expected to check
            // GetPropertyStatus before asking for a value.
            if (mp.EnableId != 0 && !CheckExpression(md.GetReader(mp.EnableId), index))
                throw new InternalErrorException(0xc70250);
            // A true nullif expression makes the property read as null without touching the packet
            // bytes.
            if (mp.NullifId != 0 && CheckExpression(md.GetReader(mp.NullifId), index))
                return null;
            // The type handler decodes the value by calling back into this decoder, for example
            // GetLongValue or GetDataBytes, through the data reader.
            return md.GetProp(mp.TypeId, this).GetValue(md.GetReader(mp.DataId), index, aux);
        }

        internal void SetProperty(string name, int index, object value)
        {
            ClassicDriver   md  = Factory.MessageDriver;
            MetaProperty    mp  = FindProperty(name, index);
            // A property marked Obsolete cannot be written on the decoder the factory uses as its
            // context.
            if (object.Equals(Factory.Context, this) && mp.Obsolete)
                throw new InvalidOperationException(Resources.ThePropertyIsReadOnly);
            if (mp.EnableId != 0 && !CheckExpression(md.GetReader(mp.EnableId), index))
                throw new InternalErrorException(0xc70251);
            md.GetProp(mp.TypeId, this).SetValue(md.GetReader(mp.DataId), index, value);
            // Property actions run after the value is stored, using the same index, so their
            // expressions see the new value.
            if (mp.ActionsId != 0)
                this.CallActions(md.GetReader(mp.ActionsId), index);
        }

        internal PropertyStatus GetPropertyStatus(string name, int index)
        {
            MetaProperty    mp  = FindProperty(name, index);
            return GetPropertyStatus(mp, index);
        }

        internal byte[] GetPacket()
        {
            // The clone keeps callers from changing the packet behind the decoder's back.
            return this.packet.Clone() as byte[];
        }

        // Long values support

        internal void SetLongValue(ClassicReader reader, int index, long value)
        {               
            // Index 0 selects fields at fixed packet offsets; any other index selects that item's
            // copy of a field inside the dynamic region.
            if (index == 0)
                SetLongValueStatic(reader, value);
            else
                SetLongValueDynamic(reader, index, value);
        }

        internal long GetLongValue(ClassicReader reader, int index)
        {               
            if (index == 0)
                return GetLongValueStatic(reader);
            else
                return GetLongValueDynamic(reader, index);
        }

        // Array<byte> values support

        internal void SetDataBytes(ClassicReader reader, int index, byte[] value)
        {               
            // value must hold at least as many bytes as the mapped fields' lengths add up to; they
            // are consumed in order.
            if (index == 0)
                SetDataBytesStatic(reader, value);
            else
                SetDataBytesDynamic(reader, index, value);
        }

        internal byte[] GetDataBytes(ClassicReader reader, int index)
        {               
            if (index == 0)
                return GetDataBytesStatic(reader);
            else
                return GetDataBytesDynamic(reader, index);
        }

        /// <summary>
        /// The dynamic tail runs from the mapping's offset to the end of the packet; writing it may
        /// change the packet length.
        /// </summary>
        internal void SetDynamicData(ClassicReader reader, byte[] value)
        {
            DynamicMappingData  data    = new DynamicMappingData(reader);
            byte[]              oldPacket   = packet;
            // oldLength is the current tail size; the packet must reach the offset and the tail
            // must not exceed the mapped maximum.
            int oldLength       = oldPacket.Length - data.Offset;
            if (oldLength < 0)
                throw new InternalErrorException(0x920915);
            if (data.Length < oldLength)
                throw new InternalErrorException(0x920914);

            // The buffer is reallocated only when the length changes; equal-length writes
            // overwrite the tail in place and skip the actions.
            bool    actions = (oldLength != value.Length);
            if (actions)
            {
                packet          = new byte[data.Offset + value.Length];
                System.Buffer.BlockCopy(oldPacket, 0, packet, 0, data.Offset);
                // oldPacket now names the new buffer, so the copy below writes into the packet
                // that was just allocated.
                oldPacket       = packet;
            }
            if (0 < value.Length)
                System.Buffer.BlockCopy(value, 0, oldPacket, data.Offset, value.Length);
            // Message actions run only after a length change, so length-dependent fields are
            // updated.
            if (actions && metaMessage.ActionsId != 0)
                this.CallActions(Factory.MessageDriver.GetReader(this.metaMessage.ActionsId), 0);
        }

        /// <summary>
        /// Returns a copy of the tail from the mapping's offset to the end, or an empty array when
        /// the packet ends at or before the offset.
        /// </summary>
        internal byte[] GetDynamicBytes(ClassicReader reader)
        {
            DynamicMappingData  data    = new DynamicMappingData(reader);
            byte[]              src     = packet;
            int length      = src.Length - data.Offset;
            if (length <= 0)
                return new byte[0];
            if (data.Length < length)
                throw new InternalErrorException(0x92091c);
            byte[]              result  = new byte[length];
            System.Buffer.BlockCopy(src, data.Offset, result, 0, length);
            return result;
        }

        // Misc services

        private MetaProperty FindProperty(string name, int index)
        {
            ClassicDriver   md  = this.Factory.MessageDriver;
            if (name == null)
                throw new ArgumentNullException("name", Resources.MissingNameOfTheProperty);
            if (metaMessage == null)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ThereIsNoSuchProperty, name), "name");
            // A zero text id means the name is unknown to the driver, and it is reported the same
            // way as a missing property.
            int         nid     = md.GetTextId(name);
            if (nid == 0)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ThereIsNoSuchProperty, name), "name");
            int         lid     = this.metaMessage.PropsId;
            if (lid == 0)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ThereIsNoSuchProperty, name));
            int         mpoff   = md.FindProperty(lid, nid);
            if (mpoff == 0)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ThereIsNoSuchProperty, name), "name");
            MetaProperty    mp  = new MetaProperty(md.GetReader(mpoff));

            // Dynamic properties need 1 <= index <= count; with count 0 every index is rejected.
            // Static properties accept only index 0.
            if (new MetaData(md.GetReader(mp.DataId).ReadInt()).Dynamic)
            {
                if (index < 1 || index > count)
                    throw new ArgumentOutOfRangeException("index", index, string.Format(CultureInfo.CurrentCulture, Resources.ThePropertyIndexValueIsOutOfRange, name, index));
            }
            else
            {
                if (index != 0)
                    throw new ArgumentOutOfRangeException("index", index, string.Format(CultureInfo.CurrentCulture, Resources.ThePropertyIndexValueIsOutOfRange, name, index));
            }
            return mp;
        }

        private bool CheckExpression(ClassicReader reader, int index)
		{
			// Any non-zero result counts as true, matching the 1/0 results the comparison opcodes
			// push.
			return (0 != Expression(reader, index));
		}

		/// <summary>
		/// The reader yields zero-terminated field ids; each one selects bits of a single byte, and
		/// the fields are concatenated starting at the lowest bits.
		/// </summary>
		private long GetLongValueStatic(ClassicReader reader)
		{               
            int     bitShift  = 0;
            long    result  = 0L;
            for (int id = reader.ReadInt(); id != 0; id = reader.ReadInt())
			{
				MetaData	md  = new MetaData(id);
                if (md.Dynamic)
                    throw new InternalErrorException(0x92091d);
                if (md.Segment >= 1)
                    throw new InternalErrorException(0x92091e);
				byte[]		src = this.packet;
				int			off = md.Offset;
				// A negative offset counts from the end of the packet; for a 10-byte packet, -1
				// selects byte 9.
				if (off < 0) off += src.Length;
				if (off < 0 || off >= src.Length)
                    throw new InternalErrorException(0x92091f);
				int			data    = src[off];
				int			mask    = md.Mask;
				// Example: mask 0x3C, byte 0xA4 gives (0xA4 & 0x3C) >> 2 = 9, placed at bit bitShift;
				// the next field starts at bitShift + 4.
				result |= (long)((data & mask) >> IntegerTools.NumberOfTrailingZeros(mask)) << bitShift;
				bitShift += IntegerTools.BitCount(mask);
			}
			return result;
		}

        /// <summary>
        /// Same bit-field concatenation as the static case, but the offsets are relative to one
        /// item of DLen bytes.
        /// </summary>
        private long GetLongValueDynamic(ClassicReader reader, int index)
        {
            int     bitShift  = 0;
            long    result  = 0L;
            for (int id = reader.ReadInt(); id != 0; id = reader.ReadInt())
            {
                MetaData	md  = new MetaData(id);
                if (md.Static)
                    throw new InternalErrorException(0x920920);
                int		off = md.Offset;
                // A negative offset counts back from the end of the item; with DLen 3, -1 becomes
                // 2.
                if (off < 0)                off += metaPacket0.DLen;
                if (off < 0 || off >= metaPacket0.DLen)
                    throw new InternalErrorException(0x920921);
                // Example: HLen 4, DLen 3, index 2, offset 1 gives 4 + 3*1 + 1 = 8.
                off    += metaPacket0.DLen * (index - 1) + metaPacket0.HLen;
                int		data= packet[off];
                int		mask= md.Mask;
                result |= (long)((data & mask) >> IntegerTools.NumberOfTrailingZeros(mask)) << bitShift;
                bitShift += IntegerTools.BitCount(mask);
            }
            return result;
        }

		/// <summary>
		/// Writes value across the mapped fields, lowest bits first; bits beyond the total field
		/// width are dropped.
		/// </summary>
		private void SetLongValueStatic(ClassicReader reader, long value)
		{               
            int     bitShift  = 0;
            for (int id = reader.ReadInt(); id != 0; id = reader.ReadInt())
			{
				MetaData		md  = new MetaData(id);
                if (md.Dynamic)
                    throw new InternalErrorException(0x920922);
                if (md.Segment >= 1)
                    throw new InternalErrorException(0x920923);
				byte[]			dst = this.packet;
				int				off = md.Offset;
				if (off < 0) off+= dst.Length;
				if (off < 0 || off >= dst.Length)
                    throw new InternalErrorException(0x920924);
				int				mask= md.Mask;
				// Example: mask 0x3C, value 9, shift 0: 9 << 2 = 0x24, and 0x24 & 0x3C = 0x24; a
				// byte of 0xFF becomes (0xFF & 0xC3) | 0x24 = 0xE7.
				int				add = (int)(value >> bitShift << IntegerTools.NumberOfTrailingZeros(mask)) & mask;
				dst[off] = (byte)((dst[off] & ~mask) | add);
				// The next field takes the value bits that follow, so a 4-bit field moves the
				// shift from 0 to 4.
				bitShift += IntegerTools.BitCount(mask);
			}
		}

        /// <summary>
        /// Mirrors SetLongValueStatic inside one item, with the same offset rules as
        /// GetLongValueDynamic.
        /// </summary>
        private void SetLongValueDynamic(ClassicReader reader, int index, long value)
        {
            int     bitShift  = 0;
            for (int id = reader.ReadInt(); id != 0; id = reader.ReadInt())
            {
                MetaData		md  = new MetaData(id);
                if (md.Static)
                    throw new InternalErrorException(0x920925);
                int		off = md.Offset;
                if (off < 0)                off += metaPacket0.DLen;
                if (off < 0 || off >= metaPacket0.DLen)
                    throw new InternalErrorException(0x920926);
                off    += metaPacket0.DLen * (index - 1) + metaPacket0.HLen;
                byte[]			dst = this.packet;
                int				mask= md.Mask;
                int				add = (int)(value >> bitShift << IntegerTools.NumberOfTrailingZeros(mask)) & mask;
                dst[off] = (byte)((dst[off] & ~mask) | add);
                bitShift += IntegerTools.BitCount(mask);
            }
        }

        /// <summary>
        /// Joins Param bytes from each mapped static field, in list order, into one array.
        /// </summary>
        private byte[] GetDataBytesStatic(ClassicReader reader)
		{
            MemoryStream    result  = new MemoryStream();

            for (int id = reader.ReadInt(); id != 0; id = reader.ReadInt())
            {
                MetaData		md  = new MetaData(id);
                if (!md.Static)
                    throw new InternalErrorException(0x920927);
                int				len = md.Param;
                if (len <= 0)
                    throw new InternalErrorException(0x920928);
                if (md.Segment >= 1)
                    throw new InternalErrorException(0x920929);
                byte[]			src = this.packet;
                int				off = md.Offset;
                if (off < 0)
                    off+= src.Length;
                // The whole run of len bytes must fit; offset 8 with len 4 needs a packet of at
                // least 12 bytes.
                if (off < 0 || off + len > src.Length)
                    throw new InternalErrorException(0x92092a);
                for (int i = 0; i < len; i++)
                    result.WriteByte(src[off + i]);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Each field's run must lie within one item; the item's base HLen + DLen*(index-1) is
        /// added only after that check.
        /// </summary>
        private byte[] GetDataBytesDynamic(ClassicReader reader, int index)
        {
            MemoryStream    result  = new MemoryStream();

            for (int id = reader.ReadInt(); id != 0; id = reader.ReadInt())
            {
                MetaData		md  = new MetaData(id);
                if (!md.Dynamic)
                    throw new InternalErrorException(0x92092b);
                int				len = md.Param;
                if (len <= 0)
                    throw new InternalErrorException(0x92092c);
                int				off = md.Offset;
                if (off < 0)
                    off += metaPacket0.DLen;
                if (off < 0 || off + len > metaPacket0.DLen)
                    throw new InternalErrorException(0x92092d);
                off += metaPacket0.DLen * (index - 1) + metaPacket0.HLen;
                byte[]			src = this.packet;
                for (int i = 0; i < len; i++)
                    result.WriteByte(src[off + i]);
            }
            return result.ToArray();
        }

        /// <summary>
        /// v walks through value, so a second field of length 2 after a first of length 3 takes
        /// value[3..4].
        /// </summary>
        private void SetDataBytesStatic(ClassicReader reader, byte[] value)
		{
            int     v   = 0;
            for (int id = reader.ReadInt(); id != 0; id = reader.ReadInt())
            {
                MetaData		md  = new MetaData(id);
                if (!md.Static)
                    throw new InternalErrorException(0x92092e);
                int				len = md.Param;
                if (len <= 0)
                    throw new InternalErrorException(0x92092f);
                if (md.Segment >= 1)
                    throw new InternalErrorException(0x920930);
                byte[]			dst = this.packet;
                int				off = md.Offset;
                if (off < 0) off+= dst.Length;
                if (off < 0 || off + len > dst.Length)
                    throw new InternalErrorException(0x920931);
                for (int i = 0; i < len; i++)
                    dst[off + i] = value[v + i];
                v      += len;
            }
        }

        /// <summary>
        /// Same ordered copy as the static case, placed inside the indexed item.
        /// </summary>
        private void SetDataBytesDynamic(ClassicReader reader, int index, byte[] value)
        {
            int     v   = 0;
            for (int id = reader.ReadInt(); id != 0; id = reader.ReadInt())
            {
                MetaData		md  = new MetaData(id);
                if (!md.Dynamic)
                    throw new InternalErrorException(0x920932);
                int				len = md.Param;
                if (len <= 0)
                    throw new InternalErrorException(0x920933);
                int				off = md.Offset;
                if (off < 0)
                    off += metaPacket0.DLen;
                if (off < 0 || off + len >  metaPacket0.DLen)
                    throw new InternalErrorException(0x920934);
                off += metaPacket0.DLen * (index - 1) + metaPacket0.HLen;
                byte[]			dst = this.packet;
                for (int i = 0; i < len; i++)
                    dst[off + i] = value[v + i];
                v += len;
            }
        }

        /// <summary>
        /// Checks run in a fixed order: enable, then the type handler's own status, then the valid
        /// expression; the first failure is returned and 0 means usable.
        /// </summary>
        private PropertyStatus GetPropertyStatus(MetaProperty mp, int index)
        {
            ClassicDriver   md  = Factory.MessageDriver;
            if (mp.EnableId != 0 && !CheckExpression(md.GetReader(mp.EnableId), index))
                return PropertyStatus.NotEnabled;
            PropertyStatus  supp  = md.GetProp(mp.TypeId, this).GetStatus(md.GetReader(mp.DataId), index);
            if (0 != supp)
                return supp;
            if (mp.ValidId != 0 && !CheckExpression(md.GetReader(mp.ValidId), index))
                return PropertyStatus.NotValid;
            return 0;
        }

        // Actions support

        private void CallActions(ClassicReader actions, int index)
        {
            ClassicDriver   md  = Factory.MessageDriver;
            for (int cnd = actions.ReadInt(); cnd != 0; cnd = actions.ReadInt())
            {
                int     list = actions.ReadInt();
                if (CheckExpression(md.GetReader(cnd), index))
                {
                    ClassicReader   item    = md.GetReader(list);
                    for (int i = item.ReadInt(); i != 0; i = item.ReadInt())
                    {
                        ClassicReader   entry   = md.GetReader(i);
                        // Each entry holds a value expression followed by a destination field map;
                        // the result is written with SetLongValue at the caller's index.
                        ClassicReader   expr    = entry.ReadReader();
                        ClassicReader   dst     = entry.ReadReader();
                        this.SetLongValue(dst, index, this.Expression(expr, index));
                    }
                }
            }
        }

        private long Expression(ClassicReader reader, int index)
        {
            // Uses the factory's Context as the source for CONTEXT opcodes.
            return Expression(this, Factory.Context, reader, index);
        }

        // Expression maper
        internal static long Expression(ClassicDecoder decoder, ClassicDecoder context, ClassicReader reader, int index)
        {
            long[]	stk = new long [128];
            int     top = -1;
            for (;;)
            {
                switch ((Function)reader.ReadInt())
                {
                case(Function.DONE):
                    // A well-formed program leaves exactly one value, at stk[0].
                    if (top != 0)
                        throw new InternalErrorException(0x920935);
                    return stk[0];
                case (Function.DATA):
                    if (decoder == null)
                        throw new InternalErrorException(0x940801);
                    // The nested reader maps the field; index picks the item when the expression
                    // runs for a dynamic property.
                    stk[++top]  = decoder.GetLongValue(reader.ReadReader(), index);
                    continue;
                case (Function.CONST):
                        stk[++top]  = reader.ReadLong();
                    continue;
                case (Function.SIZE):
                        if (decoder == null)
                        throw new InternalErrorException(0x940802);
                    {
                        // SIZE carries an operand that must be 0; the pushed value is the whole
                        // packet length.
                        int cid = reader.ReadInt();
                        if (cid != 0)
                            throw new InternalErrorException(0xa71a00);
                    }
                    stk[++top]  = decoder.packet.Length;
                    continue;
                case (Function.COUNT):
                    if (decoder == null)
                        throw new InternalErrorException(0x940803);
                    stk[++top]  = decoder.count;
                    continue;
                case (Function.NOT):
                    // Logical not: 0 becomes 1 and any non-zero value becomes 0.
                    stk[top]    = (stk[top] == 0L) ? 1L : 0L;
                    continue;
                case (Function.OR):
                    {
                        long    arg1 = stk[top--];
                        long    arg0 = stk[top];
                        stk[top]    = (arg0 != 0L || arg1 != 0L) ? 1L : 0L;
                        continue;
                    }
                case (Function.AND):
                    {
                        long    arg1 = stk[top--];
                        long    arg0 = stk[top];
                        stk[top]    = (arg0 != 0L && arg1 != 0L) ? 1L : 0L;
                        continue;
                    }
                case (Function.EQUAL):
                    {
                        long    arg1 = stk[top--];
                        long    arg0 = stk[top];
                        stk[top]    = (arg0 == arg1) ? 1L : 0L;
                        continue;
                    }
                case (Function.NOT_EQUAL):
                    {
                        long    arg1 = stk[top--];
                        long    arg0 = stk[top];
                        stk[top]    = (arg0 != arg1) ? 1L : 0L;
                        continue;
                    }
                case (Function.LOWER_EQUAL):
                    {
                        long    arg1 = stk[top--];
                        long    arg0 = stk[top];
                        stk[top]    = (arg0 <= arg1) ? 1L : 0L;
                        continue;
                    }
                case (Function.GREATER_EQUAL):
                    {
                        long    arg1 = stk[top--];
                        long    arg0 = stk[top];
                        stk[top]    = (arg0 >= arg1) ? 1L : 0L;
                        continue;
                    }
                case (Function.LOWER):
                    {
                        long    arg1 = stk[top--];
                        long    arg0 = stk[top];
                        stk[top]    = (arg0 < arg1) ? 1L : 0L;
                        continue;
                    }
                case (Function.GREATER):
                    {
                        long    arg1 = stk[top--];
                        long    arg0 = stk[top];
                        stk[top]    = (arg0 > arg1) ? 1L : 0L;
                        continue;
                    }
                case (Function.RANGE):
                    {
                        long    arg1 = stk[top--];
                        long    arg0 = stk[top];
                        // Pushes the inclusive span: arg0 3 and arg1 7 give 7 - 3 + 1 = 5.
                        stk[top]    = arg1 - arg0 + 1L;
                        continue;
                    }
                case (Function.CONTEXT):
                    if (context == null)
                        throw new InternalErrorException(0x940700);
                    // Context fields are always read at index 0, that is, as static fields of the
                    // context decoder.
                    stk[++top]  = context.GetLongValue(reader.ReadReader(), 0);
                    continue;
                default:
                    throw new InternalErrorException(0x920936);
                }
            }
        }

        /// <summary>
        /// Adds up the bit widths of the field masks; masks 0x0F and 0xF0 give 8. With a decoder, a
        /// static field outside the packet returns OutOfData; an empty map throws.
        /// </summary>
        internal static int MapLong(ClassicReader reader, ClassicDecoder decoder)
        {
            int sum = 0;
            for (;;)
            {
                int         did = reader.ReadInt();
                if (did == 0)
                {
                    if (sum == 0)
                        throw new InternalErrorException(0x920902);
                    return sum;
                }
                MetaData    md  = new MetaData(did);
                if (decoder != null && md.Static)
                {
                    if (md.Segment >= 1)
                        throw new InternalErrorException(0x920903);
                    byte[]      src = decoder.packet;
                    int         off = md.Offset;
                    if (off < 0) off += src.Length;
                    if (off < 0 || off >= src.Length)
                        return OutOfData;
                }
                sum += IntegerTools.BitCount(md.Mask);
            }
        }

        /// <summary>
        /// Adds up the byte lengths of the fields; with a decoder, a static run must end inside the
        /// packet: offset 8 with Param 4 needs 8 + 4 - 1 &lt; length.
        /// </summary>
        internal static int MapBytes(ClassicReader reader, ClassicDecoder decoder)
        {
            int sum = 0;
            for (;;)
            {
                int         did = reader.ReadInt();
                if (did == 0)
                {
                    if (sum == 0)
                        throw new InternalErrorException(0x920904);
                    return sum;
                }
                MetaData    md  = new MetaData(did);
                int         par = md.Param;
                if (par <= 0)
                    throw new InternalErrorException(0x920905);
                if (decoder != null && md.Static)
                {
                    if (md.Segment >= 1)
                        throw new InternalErrorException(0x920906);
                    byte[]md_src    = decoder.packet;
                    int md_off      = md.Offset;
                    if (md_off < 0) md_off += md_src.Length;
                    if (md_off < 0 || md_off + par - 1 >= md_src.Length)
                        return OutOfData;
                }
                sum += par;
            }
        }

        /// <summary>
        /// Returns the maximum tail length; with a decoder, a packet that ends before the tail
        /// offset yields OutOfData, and a tail longer than the maximum throws.
        /// </summary>
        internal static int MapDynamic(ClassicReader reader, ClassicDecoder decoder)
        {
            DynamicMappingData  data    = new DynamicMappingData(reader);
            if (decoder != null)
            {
                byte[]      src = decoder.packet;
                int level       = src.Length - data.Offset;
                if (level < 0)
                    return OutOfData;
                if (data.Length < level)
                    throw new InternalErrorException(0x92090d);
            }
            return data.Length;
        }

        /// <summary>
        /// Describes the dynamic tail as one contiguous run: the start offset and the total mapped
        /// length.
        /// </summary>
        private struct DynamicMappingData
        {

            internal readonly int Offset;
            internal readonly int Length;

            internal DynamicMappingData(ClassicReader reader)
            {
                int         did     = reader.ReadInt();
                int     start   = 0;
                int     sum     = -1;
                if (did == 0)
                    throw new InternalErrorException(0x920916);
                // Fields must be static, in segment 0, with non-negative offsets and positive
                // lengths, each starting where the previous one ended; 10 for 4 then 14 for 2
                // gives Offset 10 and Length 6.
                do
                {
                    MetaData    md  = new MetaData(did);
                    if (md.Dynamic)
                        throw new InternalErrorException(0x920918);
                    if (md.Segment != 0)
                        throw new InternalErrorException(0x920919);
                    int off = md.Offset;
                    if (off < 0)
                        throw new InternalErrorException(0x92091a);
                    int par = md.Param;
                    if (par <= 0)
                        throw new InternalErrorException(0x92091b);
                    if (sum == -1)
                    {
                        sum     = par;
                        start   = off;
                    }
                    else
                    {
                        if (off != start + sum)
                            throw new InternalErrorException(0xc32700);
                        sum += par;
                    }
                    did     = reader.ReadInt();
                }
                while (did != 0);
                if (sum == -1)
                    throw new InternalErrorException(0x920916);
                this.Offset = start;
                this.Length = sum;
            }

        }

    }

    // messages

    internal abstract class MessageDriver : IMessageDriver
    {

        /// <summary>
        /// Probe receives a byte array and Load builds a driver from a byte array.
        /// </summary>
        internal interface ILoader
        {

            int Probe(byte[] stub);

            IMessageDriver Load(byte[] data);

        }

        internal const int  StubSize        = 16;

        /// <summary>
        /// Each collection is held by a WeakReference, so it can be reclaimed when unused and is
        /// rebuilt on the next access.
        /// </summary>
        private readonly WeakReference  attributes      = new WeakReference(null);
        private readonly WeakReference  messagesInfo    = new WeakReference(null);
        private readonly WeakReference  properties      = new WeakReference(null);

        protected abstract int GetProtocol();

        protected abstract IAttributeCollection CreateFactoryAttributes();

        protected abstract IMessageInfoCollection CreateMessagesInfo();

        protected abstract IPropertyInfoCollection CreatePropertiesInfo();

        protected abstract IMessageFactory CreateMessageFactory();

        protected MessageDriver(){}

        public int ProtocolType
        {
            get
            {
                return GetProtocol();
            }
        }

        public IAttributeCollection Attributes
        {
            get
            {
                // Locking on the WeakReference object lets concurrent callers share one built
                // collection instead of each creating its own.
                lock (attributes)
                {
                    IAttributeCollection    result  = this.attributes.Target as IAttributeCollection;
                    if (result == null)
                    {
                        result  = CreateFactoryAttributes();
                        this.attributes.Target  = result;
                    }
                    return result;
                }
            }
        }

        public IMessageInfoCollection Messages
        {
            get
            {
                lock (messagesInfo)
                {
                    IMessageInfoCollection   result  = this.messagesInfo.Target as IMessageInfoCollection;
                    if (result == null)
                    {
                        result  = CreateMessagesInfo();
                        this.messagesInfo.Target  = result;
                    }
                    return result;
                }
            }
        }

        public IPropertyInfoCollection Properties
        {
            get
            {
                lock (properties)
                {
                    IPropertyInfoCollection result  = properties.Target as IPropertyInfoCollection;
                    if (result == null)
                    {
                        result      = CreatePropertiesInfo();
                        properties.Target  = result;
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Unlike the collections, a new factory is created on every call.
        /// </summary>
        public IMessageFactory CreateFactory()
        {
            return CreateMessageFactory();
        }

    }

}
