/*
 * Holds an enumeration as its raw unsigned 64-bit value and checks it against the items listed in
 * the enum metadata taken from Details. Names and numbers are mapped through the factory's driver.
 * TryConvertToNative turns an item name into its value. TryConvertToAux turns a value back into
 * its item name or into another integer type. SetValue refuses values that match no item. IsValid
 * also requires the matching item's When context to be active, so a stored value can exist but
 * still be invalid.
 */
using System;
using System.IO;

namespace Ace.Messages
{
    internal sealed class SerialDataEnum : SerialData
    {
        internal SerialDataEnum(SerialMessageFactory factory, int type)
            : base(factory, type)
        {
        }

        internal override void Initialize()
        {
        }

        internal override void Load(Stream stream)
        {
            // The stream value is bounded to the UInt64 range before narrowing, so ToUInt64 cannot
            // overflow here.
            value = Decimal.ToUInt64(ReadDecimal(stream, UInt64.MinValue,
                UInt64.MaxValue));
        }

        internal override void Store(Stream stream)
        {
            WriteDecimal(stream, value);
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
            // String is accepted alongside the integer types because TryConvertToAux can return
            // the item's name.
            return aux == null || typeof(UInt64).Equals(aux) || typeof(String).Equals(aux) ||
                typeof(Int64).Equals(aux) || typeof(Int32).Equals(aux) || typeof(Int16).Equals(aux) ||
                typeof(SByte).Equals(aux) || typeof(UInt32).Equals(aux) || typeof(UInt16).Equals(aux) ||
                typeof(Byte).Equals(aux);
        }

        internal override object GetValue(int nameIdentifier, int index)
        {
            return value;
        }

        internal override void SetValue(int nameIdentifier, int index, object value)
        {
            UInt64 rawValue = (UInt64)value;

            SerialMetaEnum meta = new SerialMetaEnum(Details);
            // A negative item position means no enum item carries this value, so the set is
            // rejected and the old value is kept.
            if (meta.FindItemByValue(Factory.Driver, rawValue) < 0)
                throw new ArgumentException(Resources.TheValueIsOutOfRange, "value");

            this.value = rawValue;
        }

        internal override bool TryConvertToAux(int nameIdentifier, object aux, ref object value)
        {
            // The value must already be native (UInt64), so the cast only unboxes it.
            UInt64 rawValue = (UInt64)value;

            if (aux == null || typeof(UInt64).Equals(aux))
                return true;

            if (typeof(String).Equals(aux))
            {
                SerialMetaEnum meta = new SerialMetaEnum(Details);
                int item = meta.FindItemByValue(Factory.Driver, rawValue);
                if (item < 0)
                    return false;

                // FindItemByValue returns a reader position for the item record. The item's name
                // is then read through a second reader at the item's name identifier.
                SerialMetaEnumItem metaItem =
                    new SerialMetaEnumItem(Factory.Driver.GetReader(item));

                value = Factory.Driver.GetReader(metaItem.NameIdentifier).ReadString();

                return true;
            }

            // A null result from the helper signals that the value does not fit the requested
            // type, and value is left unchanged.
            object converted = Tools.TryConvertToAux(rawValue, aux);
            if (converted != null)
            {
                value = converted;
                return true;
            }

            return false;
        }

        internal override bool TryConvertToNative(int nameIdentifier, ref object value)
        {
            String name = value as String;

            if (name != null)
            {
                SerialMetaEnum meta = new SerialMetaEnum(Details);
                UInt64 itemValue;
                // The name is first mapped to a text identifier, and the enum metadata then looks
                // for an item with that name. An unknown name fails instead of throwing.
                if (!meta.TryConvertNameToValue(Factory.Driver,
                    Factory.Driver.GetTextId(name), out itemValue))
                {
                    return false;
                }

                value = itemValue;
                return true;
            }

            // Non-string input goes to the numeric helper. It does not check that the number
            // matches an item; SetValue does that later.
            return Tools.TryConvertValueToUInt64(ref value);
        }

        internal override int GetPropertyTypeDescriptorOffset(int nameIdentifier)
        {
            throw new Utilities.InternalErrorException(12780807);
        }

        internal override bool IsValid()
        {
            SerialMetaEnum meta = new SerialMetaEnum(Details);
            SerialMessageFactory factory = Factory;
            SerialDriver driver = factory.Driver;
            int itemPosition = meta.FindItemByValue(driver, value);
            if (itemPosition < 0)
                return false;

            SerialMetaEnumItem metaItem = new SerialMetaEnumItem(driver.GetReader(itemPosition));

            // Validity needs both a matching item and an active context for that item's When
            // identifier.
            return factory.CheckContexts(metaItem.WhenIdentifier);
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
                    // Expressions see the enum as its numeric value.
                    return (Int64)value;
                case SerialDataFunction.Test:
                    return CallTest(expressionReader.ReadOffset(false));
                default:
                    throw new Utilities.InternalErrorException(12784387);
            }
        }

        private UInt64 value;
    }
}
