/*
 * Holds a string stored on the stream as a UTF-8 byte count followed by the bytes. Load reads the
 * bytes in chunks and decodes them, and Store writes them back in the same layout. Validity
 * compares the encoded size against the active size limit from the string metadata. Calculate
 * supports a whole-string regular expression match in addition to the shared test function.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Ace.Messages
{
    internal sealed class SerialDataText : SerialData
    {
        internal SerialDataText(SerialMessageFactory factory, int type)
            : base(factory, type)
        {
        }

        internal override void Initialize()
        {
            // A fresh instance starts empty rather than null.
            value = String.Empty;
        }

        internal override void Load(Stream stream)
        {
            // A count of 0 means the empty string, and no bytes follow it.
            int count = Decimal.ToInt32(ReadDecimal(stream, 0, Int32.MaxValue));
            if (count <= 0)
            {
                value = String.Empty;
                return;
            }

            // The buffer is capped at 81920 bytes, so a large count does not allocate one huge
            // array, and a short string allocates only what it needs.
            byte[] buffer = new byte[Math.Min(count, 81920)];

            using (MemoryStream content = new MemoryStream())
            {
                int remaining = count;
                // Reading proceeds in chunks. For example, a count of 200000 is read as 81920,
                // then 81920, then 36160 bytes.
                while (remaining > 0)
                {
                    int chunk = Math.Min(remaining, buffer.Length);
                    ReadBytes(stream, buffer, 0, chunk);
                    content.Write(buffer, 0, chunk);
                    remaining -= chunk;
                }

                try
                {
                    // GetBuffer returns the stream's internal array, which can be longer than the
                    // data written, so the decoder is limited to Length.
                    value = Encoding.UTF8.GetString(content.GetBuffer(), 0, (int)content.Length);
                }
                catch (DecoderFallbackException e)
                {
                    // A decoding failure is reported as an internal error that wraps the original
                    // exception.
                    throw new Utilities.InternalErrorException(12723976, e);
                }
            }
        }

        internal override void Store(Stream stream)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);

            // The length written is the number of UTF-8 bytes, not characters, which matches what
            // Load expects to read.
            WriteDecimal(stream, bytes.Length);

            if (bytes.Length > 0)
                WriteBytes(stream, bytes, 0, bytes.Length);
        }

        internal override bool IsPropertyAvailable(int nameIdentifier)
        {
            return nameIdentifier == 0;
        }

        internal override bool IsPropertyIndexValid(int nameIdentifier, int index)
        {
            return index == 0;
        }

        internal override bool IsPropertyAuxSupported(int nameIdentifier, object aux)
        {
            return aux == null || typeof(String).Equals(aux);
        }

        internal override object GetValue(int nameIdentifier, int index)
        {
            return value;
        }

        internal override void SetValue(int nameIdentifier, int index, object value)
        {
            this.value = (String)value;
        }

        internal override bool TryConvertToAux(int nameIdentifier, object aux, ref object value)
        {
            return aux == null || typeof(String).Equals(aux);
        }

        internal override bool TryConvertToNative(int nameIdentifier, ref object value)
        {
            return value is String;
        }

        internal override int GetPropertyTypeDescriptorOffset(int nameIdentifier)
        {
            throw new Utilities.InternalErrorException(12780809);
        }

        internal override bool IsValid()
        {
            // A null value can arrive through SetValue, and it is treated as invalid rather than
            // throwing.
            if (value == null)
                return false;

            SerialMetaString meta = new SerialMetaString(Details);
            // The limit depends on the factory's active contexts. A size of 0 marks the string as
            // invalid even when it is empty.
            int size = meta.GetActiveSize(Factory);
            if (size == 0)
                return false;

            // The limit is measured in UTF-8 bytes. For example, "é" is one character but two
            // bytes, so it fails a limit of 1.
            return (Encoding.UTF8.GetByteCount(value) <= size);
        }

        internal override bool IsValid(int nameIdentifier, int index)
        {
            return IsValid();
        }

        internal override decimal Calculate(SerialDataFunction function, SerialReader expressionReader)
        {
            switch (function)
            {
                case SerialDataFunction.Test:
                    return CallTest(expressionReader.ReadOffset(false));
                case SerialDataFunction.Regex:
                    {
                        if (value == null)
                            return 0M;

                        // The pattern is loaded through the driver from the offset read from the
                        // expression.
                        Match match = Factory.Driver.LoadRegex(
                            expressionReader.ReadOffset(false)).Match(value);
                        if (!match.Success)
                            return 0M;

                        // Only a match that covers the whole string counts. For example, the
                        // pattern \d+ on "12a" matches "12", whose length of 2 differs from 3, so
                        // the result is 0.
                        if (match.Length != value.Length)
                            return 0M;

                        return 1M;
                    }
                default:
                    throw new Utilities.InternalErrorException(12784390);
            }
        }

        private String value;
    }
}
