using System;
using System.IO;
using Ace.Utilities;

namespace Ace.Messages
{
    /// <summary>
    /// Run-time value of a serial type. Numbers travel in the same variable-length form the driver
    /// file uses (see <see cref="SerialReader.ReadDecimal"/>): the first byte holds the sign bit
    /// 0x40 and 6 value bits, each following byte 7 bits, and 0x80 marks that another byte follows.
    /// </summary>
    internal abstract class SerialData
    {
        private readonly SerialMessageFactory factory;
        private readonly int details;

        /// <summary>
        /// The details offset is the one the type descriptor points at, so two values of the same
        /// type share it.
        /// </summary>
        protected SerialData(SerialMessageFactory factory, int details)
        {
            this.factory = factory;
            this.details = details;
        }

        internal SerialMessageFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// A fresh reader on each call, as the meta structures consume what they read.
        /// </summary>
        internal SerialReader Details
        {
            get { return factory.Driver.GetReader(details); }
        }

        internal abstract void Initialize();

        internal abstract void Load(Stream stream);

        internal abstract void Store(Stream stream);

        internal abstract bool IsPropertyAvailable(int nameIdentifier);

        internal abstract bool IsPropertyIndexValid(int nameIdentifier, int index);

        internal abstract bool IsPropertyAuxSupported(int nameIdentifier, object aux);

        internal abstract object GetValue(int nameIdentifier, int index);

        internal abstract void SetValue(int nameIdentifier, int index, object value);

        internal abstract bool TryConvertToAux(int nameIdentifier, object aux, ref object value);

        internal abstract bool TryConvertToNative(int nameIdentifier, ref object value);

        internal abstract int GetPropertyTypeDescriptorOffset(int nameIdentifier);

        internal abstract bool IsValid();

        internal abstract bool IsValid(int nameIdentifier, int index);

        internal abstract decimal Calculate(SerialDataFunction function, SerialReader expressionReader);

        /// <summary>
        /// Evaluates the test expression at the given offset against this value.
        /// </summary>
        internal decimal CallTest(int test)
        {
            return factory.CallTest(test, this);
        }

        /// <summary>
        /// Creates the default value of the type at the given type identifier.
        /// </summary>
        internal static SerialData ValueOf(SerialMessageFactory factory, int typeIdentifier)
        {
            SerialData result = Create(factory, typeIdentifier);
            result.Initialize();
            return result;
        }

        /// <summary>
        /// Creates a value of the type at the given type identifier and loads it from the stream.
        /// </summary>
        internal static SerialData ValueOf(SerialMessageFactory factory, int typeIdentifier, Stream stream)
        {
            SerialData result = Create(factory, typeIdentifier);
            result.Load(stream);
            return result;
        }

        private static SerialData Create(SerialMessageFactory factory, int typeIdentifier)
        {
            var type = new SerialMetaType(factory.Driver.GetReader(typeIdentifier));
            switch (type.Kind)
            {
                case SerialTypeKind.Bool:
                    return new SerialDataBool(factory, type.Details);
                case SerialTypeKind.String:
                    return new SerialDataText(factory, type.Details);
                case SerialTypeKind.Enum:
                    return new SerialDataEnum(factory, type.Details);
                case SerialTypeKind.Integer:
                    return new SerialDataInteger(factory, type.Details);
                case SerialTypeKind.Set:
                    return new SerialDataBitSet(factory, type.Details);
                case SerialTypeKind.Union:
                    return new SerialDataUnion(factory, type.Details);
                case SerialTypeKind.Record:
                    return new SerialDataRecord(factory, type.Details);
                default:
                    // No run-time value exists for this kind.
                    throw new NotSupportedException(Resources.TheValueIsNotSupported);
            }
        }

        /// <summary>
        /// The root variant is the serialization identifier of the message that heads the packet.
        /// </summary>
        internal static ulong DecodeRootVariant(Stream stream)
        {
            return decimal.ToUInt64(ReadDecimal(stream, 0, UInt64.MaxValue));
        }

        internal static void StoreRootVariant(Stream stream, ulong identifier)
        {
            WriteDecimal(stream, identifier);
        }

        internal static decimal ReadDecimal(Stream stream, decimal min, decimal max)
        {
            int b = ReadByte(stream);
            decimal value = (b & 0x40) != 0 ? -64 : 0;
            value += b & 0x3F;
            // 10 bytes carry 70 bits, enough for every value from Int64.MinValue to UInt64.MaxValue.
            for (int count = 1; (b & 0x80) != 0; count++)
            {
                if (count >= 10)
                    throw new InvalidDataException(Resources.TheValueIsOutOfRange);
                b = ReadByte(stream);
                value = value * 128 + (b & 0x7F);
            }
            if (value < min || value > max)
                throw new InvalidDataException(Resources.TheValueIsOutOfRange);
            return value;
        }

        internal static void WriteDecimal(Stream stream, decimal value)
        {
            // Find the fewest bytes whose 7-bit groups hold the value in two's complement.
            int count = 1;
            decimal limit = 64;
            while (value >= limit || value < -limit)
            {
                limit *= 128;
                count++;
            }
            decimal unsigned = value < 0 ? value + limit * 2 : value;
            var bytes = new byte[count];
            for (int i = count - 1; i >= 0; i--)
            {
                decimal group = unsigned % 128;
                bytes[i] = (byte)((int)group | (i < count - 1 ? 0x80 : 0));
                unsigned = (unsigned - group) / 128;
            }
            stream.Write(bytes, 0, count);
        }

        internal static bool ReadBool(Stream stream)
        {
            return ReadDecimal(stream, 0, 1) != 0;
        }

        internal static void WriteBool(Stream stream, bool value)
        {
            WriteDecimal(stream, value ? 1 : 0);
        }

        internal static void ReadBytes(Stream stream, byte[] buffer, int offset, int count)
        {
            if (!DataStreamer.Read(stream, buffer, offset, count))
                throw new EndOfStreamException(Resources.OutOfData);
        }

        internal static void WriteBytes(Stream stream, byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
        }

        private static int ReadByte(Stream stream)
        {
            int b = stream.ReadByte();
            if (b < 0)
                throw new EndOfStreamException(Resources.OutOfData);
            return b;
        }
    }
}
