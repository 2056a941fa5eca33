using System;
using System.IO;
using Ace.Utilities;

namespace Ace.Messages
{
    /// <summary>
    ///  Represents the run-time instance of a <c>union</c>.
    /// </summary>

    internal sealed class SerialDataUnion : SerialData
    {
        /// <summary>
        ///   Constructs a <see cref="SerialDataUnion"/> instance.
        /// </summary>
        /// <param name="factory">The serialization factory for which this instance is initialized.</param>
        /// <param name="type">Specifies the offset to the associated meta data.</param>

        internal SerialDataUnion(SerialMessageFactory factory, int type) : base(factory, type)
        {
        }

        /// <summary>
        ///   Initializes a newly created instance before any use.
        /// </summary>

        internal override void Initialize()
        {
            // Nothing to do here
        }

        /// <summary>
        ///   Loads this instance from the specified <see cref="Stream"/>.
        /// </summary>

        internal override void Load(Stream stream)
        {
            // The selector is read first as a decimal limited to 0..ulong.MaxValue; zero means no
            // member is selected and no member value follows in the stream.
            memberType = decimal.ToUInt64(ReadDecimal(stream, 0M, ulong.MaxValue));
            if (memberType > 0)
            {
                // A non-zero selector must name a member of this union; -1 means it does not, and
                // the stream cannot be decoded further.
                var fieldOffset = FindFieldDetailsByIdentifier(memberType);
                if (fieldOffset == -1)
                {
                    // The union type identifier must be located
                    throw new InternalErrorException(0xC30501);
                }

                // The member's value is read with the type taken from the member's own metadata,
                // so reading stays in step with what Store wrote.
                var fieldMeta = new SerialMetaUnionMember(Factory.Driver.GetReader(fieldOffset));
                memberValue = ValueOf(Factory, fieldMeta.TypeIdentifier, stream);
            }
        }

        /// <summary>
        ///   Stores this instance into the specified <see cref="Stream"/>.
        /// </summary>

        internal override void Store(Stream stream)
        {
            // The order is the same as in Load: the selector first, then the member value only
            // when the selector is non-zero.
            WriteDecimal(stream, memberType);
            if (memberType != 0)
            {
                memberValue.Store(stream);
            }
        }

        /// <summary>
        ///   Returns a value indicating whether a field (or property of the entire structure) with the given name and type is present in this instance.
        /// </summary>

        internal override bool IsPropertyAvailable(int nameIdentifier)
        {
            // An unknown name or a name outside the current context gives 0, which is reported as
            // unavailable.
            var fieldType = FindFieldIdentifier(nameIdentifier);
            if (fieldType == 0)
            {
                return false;
            }

            var fieldOffset = FindFieldDetailsByIdentifier(fieldType);
            return fieldOffset > 0;
        }

        /// <summary>
        ///   Returns a value indicating whether the specified property index is valid within this instance.
        /// </summary>

        internal override bool IsPropertyIndexValid(int nameIdentifier, int index)
        {
            if (nameIdentifier == 0)
            {
                return index == 0;
            }

            SerialData fieldData;
            AccessData(nameIdentifier, out fieldData);
            return fieldData.IsPropertyIndexValid(0, index);
        }

        /// <summary>
        ///   Returns a value indicating whether the specified auxiliary parameter is supported by the specified property.
        /// </summary>

        internal override bool IsPropertyAuxSupported(int nameIdentifier, object aux)
        {
            if (nameIdentifier == 0)
            {
                //
                // Only the identical type is supported here
                //

                if (aux == null || aux == typeof(IMessage))
                {
                    return true;
                }

                var other = aux as SerialDataUnion;
                if (other == null)
                {
                    return false;
                }

                if (!ReferenceEquals(Factory.Driver, other.Factory.Driver))
                {
                    return false;
                }

                if (other.Details.Offset != Details.Offset)
                {
                    return false;
                }

                return true;
            }
            else
            {
                SerialData fieldData;
                AccessData(nameIdentifier, out fieldData);
                return fieldData.IsPropertyAuxSupported(0, aux);
            }
        }

        /// <summary>
        ///   Gets the current value of a field (or property of the entire structure if <paramref name="nameIdentifier"/> is zero) within this instance.
        /// </summary>

        internal override object GetValue(int nameIdentifier, int index)
        {
            // The whole union is returned as a separate instance built by a Store/Load round trip,
            // so changes to it do not reach this instance.
            if (nameIdentifier == 0)
            {
                // The caller is requesting the entire union directly
                return Clone();
            }
            else
            {
                // The caller is requesting access to its member (field)
                var fieldType = FindFieldIdentifier(nameIdentifier);
                // A member that is not the selected one reads as null rather than as a default
                // value.
                if (memberType != fieldType)
                {
                    return null;
                }
                else
                {
                    if (memberType != fieldType)
                    {
                        return null;
                    }
                    return memberValue.GetValue(0, index);
                }
            }
        }

        /// <summary>
        ///   Sets a value of a field (or property of the entire structure if <paramref name="nameIdentifier"/> is zero) in this instance.
        /// </summary>

        internal override void SetValue(int nameIdentifier, int index, object value)
        {
            if (nameIdentifier == 0)
            {
                // This is the union itself
                var oldvalue = value as SerialDataUnion;
                if (oldvalue == null)
                {
                    // Write-replacement of the entire value is required
                    throw new ArgumentException(Ace.Messages.Resources.TheValueIsNotSupported, "value");
                }

                // Only a union from the same driver and with the same union metadata offset can be
                // assigned; any other value is rejected.
                if (!ReferenceEquals(Factory.Driver, oldvalue.Factory.Driver) || oldvalue.Details.Offset != Details.Offset)
                {
                    // Others are not supported
                    throw new ArgumentException(Ace.Messages.Resources.TheValueIsNotSupported, "value");
                }

                // Assigning an instance to itself changes nothing, so the copy is skipped.
                if (!ReferenceEquals(oldvalue, this))
                {
                    // Is it a value-assignment?
                    ReadFrom(oldvalue);
                }
            }
            else
            {
                // This is field (member) of the union being referrenced individually
                var oldtype = FindFieldIdentifier(nameIdentifier);
                // A null value clears the selection and no member is written.
                if (value == null)
                {
                    // Explicitly sets NULL
                    memberType = 0;
                    memberValue = null;
                    return;
                }

                SerialData fieldData;
                // True means the selected member's own instance was returned and is written in
                // place; false means a fresh instance, which then becomes the selection and
                // switches the union to this member.
                var defaulted = AccessData(nameIdentifier, out fieldData);
                fieldData.SetValue(0, index, value);
                if (!defaulted)
                {
                    memberType = oldtype;
                    memberValue = fieldData;
                }
            }
        }

        /// <summary>
        ///   Returns true if an auxiliary value can be written into a property; otherwise returns false.
        /// </summary>

        internal override bool TryConvertToAux(int nameIdentifier, object aux, ref object value)
        {
            //
            // NOTE: A union is a special type which does not support to be converted automatically.
            //

            if (nameIdentifier == 0)
            {
                // The union as a whole never takes part in automatic conversion; only its members
                // do.
                return false;    // For the union itself
            }
            else
            {
                // This is field (member) of the union being referrenced individually
                SerialData fieldData;
                AccessData(nameIdentifier, out fieldData);
                return fieldData.TryConvertToAux(0, aux, ref value);
            }
        }

        /// <summary>
        ///   Returns true if a native value can be written into a property; otherwise returns false.
        /// </summary>

        internal override bool TryConvertToNative(int nameIdentifier, ref object value)
        {
            if (nameIdentifier == 0)
            {
                return false;    // For the union itself
            }
            else
            {
                // This is field (member) of the union being referrenced individually
                SerialData fieldData;
                AccessData(nameIdentifier, out fieldData);
                return fieldData.TryConvertToNative(0, ref value);
            }
        }

        /// <summary>
        ///   Returns the type descriptor offset of the specified property.
        /// </summary>

        internal override int GetPropertyTypeDescriptorOffset(int nameIdentifier)
        {
            var fieldType = FindFieldIdentifier(nameIdentifier);
            var fieldOffset = FindFieldDetailsByIdentifier(fieldType);
            var fieldMeta = new SerialMetaUnionMember(Factory.Driver.GetReader(fieldOffset));
            return fieldMeta.TypeIdentifier;
        }

        /// <summary>
        ///   Returns a value indicating whether this instance holds valid data.
        /// </summary>

        internal override bool IsValid()
        {
            // With no selection there is no member value to check.
            if (memberType == 0)
            {
                //
                // An empty union is always valid
                //

                return true;
            }

            var fieldOffset = FindFieldDetailsByIdentifier(memberType);
            var fieldMeta = new SerialMetaUnionMember(Factory.Driver.GetReader(fieldOffset));

            // A selected member is valid only if its when-context holds; the member value is
            // checked only after that.
            if (!Factory.CheckContexts(fieldMeta.WhenIdentifier))
            {
                return false;
            }

            return memberValue.IsValid();
        }

        /// <summary>
        ///   Returns a value indicating whether a member with the given index within this instance holds valid data.
        /// </summary>

        internal override bool IsValid(int nameIdentifier, int index)
        {
            if (nameIdentifier == 0)
            {
                return IsValid();        // For the entire union
            }
            else
            {
                // This is member (field) of the union.
                var fieldType = FindFieldIdentifier(nameIdentifier);
                // The index is not used; a member that is not selected has nothing to check.
                if (memberType != fieldType)
                {
                    return true;            // Not selected, always valid
                }

                return memberValue.IsValid();
            }
        }

        /// <summary>
        ///   Calculates the given serial expression function for the specified reader based on the values within this instance.
        /// </summary>

        internal override decimal Calculate(SerialDataFunction function, SerialReader expressionReader)
        {
            switch (function)
            {
                // The From forms read a member name offset from the expression, then pass the
                // plain function and the same reader to that member, which reads its own operands
                // from there.
                case SerialDataFunction.ValueFrom:
                {
                    SerialData fieldData;
                    AccessData(expressionReader.ReadOffset(false), out fieldData);
                    return fieldData.Calculate(SerialDataFunction.Value, expressionReader);
                }

                case SerialDataFunction.ValueFromAt:
                {
                    SerialData fieldData;
                    AccessData(expressionReader.ReadOffset(false), out fieldData);
                    return fieldData.Calculate(SerialDataFunction.ValueAt, expressionReader);
                }

                case SerialDataFunction.TestFrom:
                {
                    SerialData fieldData;
                    AccessData(expressionReader.ReadOffset(false), out fieldData);
                    return fieldData.Calculate(SerialDataFunction.Test, expressionReader);
                }

                case SerialDataFunction.TestFromAt:
                {
                    SerialData fieldData;
                    AccessData(expressionReader.ReadOffset(false), out fieldData);
                    return fieldData.Calculate(SerialDataFunction.TestAt, expressionReader);
                }

                // The selector identifier itself is returned; 0 when the union is empty.
                case SerialDataFunction.Variant:
                {
                    return memberType;
                }

                case SerialDataFunction.Test:
                {
                    return CallTest(expressionReader.ReadOffset(false));
                }

                default:
                    throw new InternalErrorException(0xC31307);
            }
        }

        // PRIVATE IMPLEMENTATION

        private int FindFieldDetailsByIdentifier(ulong identifier)
        {
            var metaUnion = new SerialMetaUnion(Details);
            var driver = Factory.Driver;

            return metaUnion.FindMemberByIdentifier(driver, identifier);
        }

        private ulong FindFieldIdentifier(int nameIdentifier)
        {
            var metaUnion = new SerialMetaUnion(Details);
            var driver = Factory.Driver;
            ulong targetIdentifier;

            // The selector maps property names to member identifiers; 0 is returned when the
            // mapping fails, the same value that marks an empty selection.
            if (!metaUnion.GetSelector(driver).TryConvertNameToValue(driver, nameIdentifier, out targetIdentifier))
            {
                return 0UL;     // Either the wrong if-context or unrecognized property name
            }
            else
            {
                return targetIdentifier;
            }
        }

        /// <summary>
        /// Returns the live selected member, or else a new default value of the named member's type
        /// that is not attached to this union until a caller stores it.
        /// </summary>
        private bool AccessData(int nameIdentifier, out SerialData data)
        {
            var fieldType = FindFieldIdentifier(nameIdentifier);
            if (fieldType == memberType)
            {
                data = memberValue;
                return true;
            }
            else
            {
                var fieldOffset = FindFieldDetailsByIdentifier(fieldType);
                var fieldMeta = new SerialMetaUnionMember(Factory.Driver.GetReader(fieldOffset));
                data = ValueOf(Factory, fieldMeta.TypeIdentifier);
                return false;
            }
        }

        private SerialDataUnion Clone()
        {
            using (var cloned = new MemoryStream())
            {
                var value = new SerialDataUnion(Factory, Details.Offset);
                Store(cloned);
                // Store leaves the stream at its end, so it is rewound before Load reads it back.
                cloned.Seek(0, SeekOrigin.Begin);
                value.Load(cloned);
                return value;
            }
        }

        /// <summary>
        /// A deep copy: the source's member value is serialized and read back into a new instance,
        /// so the two unions share no member data.
        /// </summary>
        private void ReadFrom(SerialDataUnion value)
        {
            memberType = value.memberType;
            if (memberType == 0)
            {
                memberValue = null;
            }
            else
            {
                // The member is looked up in this instance's metadata; SetValue only calls this
                // after checking that both unions use the same metadata offset.
                var fieldOffset = FindFieldDetailsByIdentifier(memberType);
                var fieldMeta = new SerialMetaUnionMember(Factory.Driver.GetReader(fieldOffset));
                using (var cloned = new MemoryStream())
                {
                    value.memberValue.Store(cloned);
                    cloned.Seek(0, SeekOrigin.Begin);
                    memberValue = ValueOf(Factory, fieldMeta.TypeIdentifier, cloned);
                }
            }
        }

        /// <summary>
        /// Zero means no member is selected; memberValue is then null or unused.
        /// </summary>
        private ulong memberType;
        private SerialData memberValue;
    }
}
