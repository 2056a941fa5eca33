/*
 * Holds a single boolean field value and exposes it as property 0, index 0. Load and Store move it
 * through the base class's boolean read and write helpers. Conversions accept only bool in both
 * directions. Validity depends only on whether the context named by the metadata's When identifier
 * is active, never on the value itself.
 */
using System;
using System.IO;

namespace Ace.Messages
{
    internal sealed class SerialDataBool : SerialData
    {
        internal SerialDataBool(SerialMessageFactory factory, int type)
            : base(factory, type)
        {
        }

        internal override void Initialize()
        {
        }

        internal override void Load(Stream stream)
        {
            value = ReadBool(stream);
        }

        internal override void Store(Stream stream)
        {
            WriteBool(stream, value);
        }

        /// <summary>
        /// Only property 0 exists, so callers that check availability first never reach GetValue or
        /// SetValue with another identifier.
        /// </summary>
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
            // Asking for no particular type or for bool is accepted, and value is left untouched
            // because it is already native.
            return aux == null || typeof(bool).Equals(aux);
        }

        internal override object GetValue(int nameIdentifier, int index)
        {
            return value;
        }

        internal override void SetValue(int nameIdentifier, int index, object value)
        {
            // The cast throws for anything other than a boxed bool, so callers are expected to
            // pass the result of TryConvertToNative.
            this.value = (bool)value;
        }

        internal override bool TryConvertToAux(int nameIdentifier, object aux, ref object value)
        {
            return aux == null || typeof(bool).Equals(aux);
        }

        internal override bool TryConvertToNative(int nameIdentifier, ref object value)
        {
            return value is bool;
        }

        internal override int GetPropertyTypeDescriptorOffset(int nameIdentifier)
        {
            throw new Utilities.InternalErrorException(12780806);
        }

        internal override bool IsValid()
        {
            SerialMetaBool meta = new SerialMetaBool(Details);
            // The metadata is rebuilt from Details on each call, so a change to the active
            // contexts is seen at once.
            return Factory.CheckContexts(meta.WhenIdentifier);
        }

        internal override bool IsValid(int nameIdentifier, int index)
        {
            return IsValid();
        }

        internal override decimal Calculate(SerialDataFunction function, SerialReader expressionReader)
        {
            switch (function)
            {
                case SerialDataFunction.Value:
                    // Expressions use the boolean as a number: true gives 1 and false gives 0.
                    return value ? 1M : 0M;
                case SerialDataFunction.Test:
                    // The test to run is named by the next offset read from the expression.
                    return CallTest(expressionReader.ReadOffset(false));
                default:
                    throw new Utilities.InternalErrorException(12784386);
            }
        }

        private bool value;
    }
}
