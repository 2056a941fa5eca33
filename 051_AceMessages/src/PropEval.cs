/*
 * Exposes a digit group of an integer property: the stored value is divided by mul and reduced
 * modulo mod, and writes replace only that group while keeping the digits below and above it.
 */
using Ace.Utilities;
// ReSharper disable CheckNamespace

namespace Ace.Messages
{
    internal sealed class PropEval : PropInt
    {
        private readonly long mul;
        private readonly long mod;

        internal PropEval(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type) : base(driver, decoder, type)
        {
            mul = type.ReadLong();
            mod = type.ReadLong();
        }

        protected internal override long GetValue(ClassicReader reader, int index)
        {
            return (GetLongValue(reader, index) / mul) % mod;
        }

        protected internal override void SetValue(ClassicReader reader, int index, long value)
        {
            // With mul 100 and mod 10, raw 12345 and value 7 give low 45 and high 123; 123 minus 3
            // plus 7 is 127, so 12745 is written. Reading from a clone leaves reader positioned
            // for SetLongValue.
            long raw = GetLongValue(reader.Clone(), index);
            long lowPart = raw % mul;
            long highPart = raw / mul;
            SetLongValue(reader, index, ((highPart - (highPart % mod) + value) * mul) + lowPart);
        }
    }
}
