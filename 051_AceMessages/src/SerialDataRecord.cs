/*
 * Holds a record as a map from field serialization identifiers to member values, with one member
 * per field whose context condition passes. Initialize creates default members. Load reads a count
 * followed by identifier/value pairs, and Store writes them back. Property name 0 is the whole
 * record: reading it returns a copy made by a Store/Load round trip, and setting it copies members
 * from another record of the same driver and type. Every other name is resolved through the field
 * metadata to a member, which handles the call with name 0. Validation checks each field against
 * its context and then runs the record's declared checks.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Ace.Messages
{
    internal sealed class SerialDataRecord : SerialData
    {
        /// <summary>
        /// Keyed by serialization identifier, not by property name; names are mapped to identifiers
        /// through the field metadata.
        /// </summary>
        private readonly IDictionary<ulong, SerialData> members = new Dictionary<ulong, SerialData>();

        internal SerialDataRecord(SerialMessageFactory factory, int type)
            : base(factory, type)
        {
        }

        internal override void Initialize()
        {
            SerialMetaRecord information = new SerialMetaRecord(Details);
            IEnumerator<SerialMetaRecordField> iterator = information.GetFieldEnumerator(Factory.Driver);
            
            while (iterator.MoveNext())
            {
                SerialMetaRecordField field = iterator.Current;

                // A field whose context condition fails gets no member, and IsMemberValid then
                // requires it to stay absent.
                if (Factory.CheckContexts(field.WhenIdentifier))
                {
                    SerialData member = SerialData.ValueOf(Factory, field.TypeIdentifier);
                    members.Add(field.SerializationIdentifier, member);
                }
            }
        }

        internal override void Load(Stream stream)
        {
            SerialDriver driver = Factory.Driver;
            SerialMetaRecord information = new SerialMetaRecord(Details);
            // Members are added without clearing, so Load expects an empty record, as Clone
            // supplies. An identifier already held, whether repeated in the stream or present
            // before loading, throws.
            int fieldCount = decimal.ToInt32(SerialData.ReadDecimal(stream, 0, System.Int32.MaxValue));

            while (fieldCount-- > 0)
            {
                ulong fieldIdentifier = decimal.ToUInt64(SerialData.ReadDecimal(stream, 0, System.UInt64.MaxValue));

                if (members.ContainsKey(fieldIdentifier))
                {
                    throw new Ace.Utilities.InternalErrorException(12723982);
                }

                // An identifier that is not among this record type's fields cannot be decoded and
                // throws.
                int fieldOffset = information.FindFieldDetailsByIdentifier(driver, fieldIdentifier);

                if (fieldOffset < 0)
                {
                    throw new Ace.Utilities.InternalErrorException(12723979);
                }

                SerialMetaRecordField fieldData = new SerialMetaRecordField(driver.GetReader(fieldOffset));
                SerialData member = SerialData.ValueOf(Factory, fieldData.TypeIdentifier, stream);

                members.Add(fieldIdentifier, member);
            }
        }

        internal override void Store(Stream stream)
        {
            // Pairs are written in dictionary enumeration order; Load accepts them in any order.
            SerialData.WriteDecimal(stream, members.Count);

            foreach (KeyValuePair<ulong, SerialData> pair in members)
            {
                SerialData.WriteDecimal(stream, pair.Key);
                pair.Value.Store(stream);
            }
        }

        internal override bool IsPropertyAvailable(int nameIdentifier)
        {
            // Name 0 is the record itself; any other name must be a field in the metadata.
            return nameIdentifier == 0 || new SerialMetaRecord(Details).FindFieldDetailsByName(Factory.Driver, nameIdentifier) >= 0;
        }

        internal override bool IsPropertyIndexValid(int nameIdentifier, int index)
        {
            if (nameIdentifier == 0)
            {
                return index == 0;
            }
            else
            {
                // For a field that has no member yet, the check runs against a fresh default
                // member of the field's type.
                SerialData member = AccessDataByName(nameIdentifier);
                return member.IsPropertyIndexValid(0, index);
            }
        }

        internal override bool IsPropertyAuxSupported(int nameIdentifier, object aux)
        {
            if (nameIdentifier == 0)
            {
                // A record can take null, the IMessage type, or another record that shares the
                // same driver instance and type offset.
                if (aux == null || aux == typeof(IMessage))
                {
                    return true;
                }

                if (aux is SerialDataRecord == false)
                {
                    return false;
                }

                SerialDataRecord value = aux as SerialDataRecord;

                if (object.ReferenceEquals(Factory.Driver, value.Factory.Driver) == false)
                {
                    return false;
                }

                return value.Details.Offset == Details.Offset;
            }
            else
            {
                SerialData member = AccessDataByName(nameIdentifier);
                return member.IsPropertyAuxSupported(0, aux);
            }
        }

        internal override object GetValue(int nameIdentifier, int index)
        {
            if (nameIdentifier == 0)
            {
                // Returns an independent copy, so changes to the result do not reach this record.
                return Clone();
            }
            else
            {
                SerialMetaRecord information = new SerialMetaRecord(Details);
                int byteOffset = information.FindFieldDetailsByName(Factory.Driver, nameIdentifier);
                SerialMetaRecordField fieldData = new SerialMetaRecordField(Factory.Driver.GetReader(byteOffset));
                SerialData member;

                if (!members.TryGetValue(fieldData.SerializationIdentifier, out member))
                {
                    // An absent member reads as null, for instance a field whose context excluded
                    // it.
                    return null;
                }

                return member.GetValue(0, index);
            }
        }

        internal override void SetValue(int nameIdentifier, int index, object value)
        {
            if (nameIdentifier == 0)
            {
                SerialDataRecord newDataValue = value as SerialDataRecord;

                if (newDataValue == null)
                {
                    throw new ArgumentException(Resources.TheValueIsNotSupported, "value");
                }

                if (!object.ReferenceEquals(Factory.Driver, newDataValue.Factory.Driver) || newDataValue.Details.Offset != Details.Offset)
                {
                    throw new ArgumentException(Resources.TheValueIsNotSupported, "value");
                }

                // Copying is skipped when the record is assigned to itself.
                if (!object.ReferenceEquals(newDataValue, this))
                {
                    ReadFrom(newDataValue);
                }
            }
            else
            {
                SerialMetaRecord information = new SerialMetaRecord(Details);
                int byteOffset = information.FindFieldDetailsByName(Factory.Driver, nameIdentifier);
                SerialMetaRecordField fieldData = new SerialMetaRecordField(Factory.Driver.GetReader(byteOffset));
                ulong fieldIdentifier = fieldData.SerializationIdentifier;

                // A null value removes the field's member, leaving it absent.
                if (value == null)
                {
                    members.Remove(fieldIdentifier);
                }
                else
                {
                    // Checked before AccessDataByName, which returns an unattached default when no
                    // member exists; that new member is stored only after its value is set.
                    bool created = !members.ContainsKey(fieldIdentifier);
                    SerialData memcontainsKeyber = AccessDataByName(nameIdentifier);

                    memcontainsKeyber.SetValue(0, index, value);

                    if (created)
                    {
                        members.Add(fieldIdentifier, memcontainsKeyber);
                    }
                }
            }
        }

        internal override bool TryConvertToAux(int nameIdentifier, object aux, ref object value)
        {
            if (nameIdentifier == 0)
            {
                // The whole record has no conversion, so only named fields delegate.
                return false;
            }
            else
            {
                SerialData member = AccessDataByName(nameIdentifier);
                return member.TryConvertToAux(0, aux, ref value);
            }
        }

        internal override bool TryConvertToNative(int nameIdentifier, ref object value)
        {
            if (nameIdentifier == 0)
            {
                return false;
            }
            else
            {
                SerialData member = AccessDataByName(nameIdentifier);
                return member.TryConvertToNative(0, ref value);
            }
        }

        internal override int GetPropertyTypeDescriptorOffset(int nameIdentifier)
        {
            int byteOffset = FindFieldDetailsByName(nameIdentifier);
            SerialMetaRecordField fieldData = new SerialMetaRecordField(Factory.Driver.GetReader(byteOffset));
            return fieldData.TypeIdentifier;
        }

        internal override bool IsValid()
        {
            SerialMetaRecord information = new SerialMetaRecord(Details);
            IEnumerator<SerialMetaRecordField> fields = information.GetFieldEnumerator(Factory.Driver);

            while (fields.MoveNext())
            {
                // An index of -1 asks each member for whole validation rather than a single
                // element.
                if (!IsMemberValid(fields.Current, -1))
                {
                    return false;
                }
            }

            IEnumerator<SerialMetaRecordCheck> checks = SerialMetaRecordCheck.GetChecksEnumerator(Factory.Driver, information.Checks);

            while (checks.MoveNext())
            {
                SerialMetaRecordCheck check = checks.Current;

                // Only checks whose context passes are run. A precondition offset of 0 means the
                // check always applies, and a constraint result of 0 fails the record.
                if (Factory.CheckContexts(check.WhenIdentifier))
                {
                    if (check.Precondition == 0 || CallTest(check.Precondition) != 0)
                    {
                        if (CallTest(check.Constraint) == 0)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        internal override bool IsValid(int nameIdentifier, int index)
        {
            if (nameIdentifier == 0)
            {
                return IsValid();
            }
            else
            {
                int byteOffset = FindFieldDetailsByName(nameIdentifier);
                SerialMetaRecordField fieldData = new SerialMetaRecordField(Factory.Driver.GetReader(byteOffset));
                return IsMemberValid(fieldData, index);
            }
        }

        internal override decimal Calculate(SerialDataFunction function, SerialReader expressionReader)
        {
            switch (function)
            {
                case SerialDataFunction.ValueFrom:
                {
                    // Each From variant reads a field identifier and passes the rest of the
                    // expression to that member under the matching function; for example,
                    // ValueFromAt becomes ValueAt on the member.
                    ulong fieldIdentifier = decimal.ToUInt64(expressionReader.ReadDecimal(1, System.UInt64.MaxValue));
                    
                    return AccessDataById(fieldIdentifier).Calculate(SerialDataFunction.Value, expressionReader);
                }
                case SerialDataFunction.ValueFromAt:
                {
                    ulong fieldIdentifier = decimal.ToUInt64(expressionReader.ReadDecimal(1, System.UInt64.MaxValue));

                    return AccessDataById(fieldIdentifier).Calculate(SerialDataFunction.ValueAt, expressionReader);
                }
                case SerialDataFunction.TestFrom:
                {
                    ulong fieldIdentifier = decimal.ToUInt64(expressionReader.ReadDecimal(1, System.UInt64.MaxValue));

                    return AccessDataById(fieldIdentifier).Calculate(SerialDataFunction.Test, expressionReader);
                }
                case SerialDataFunction.TestFromAt:
                {
                    ulong fieldIdentifier = decimal.ToUInt64(expressionReader.ReadDecimal(1, System.UInt64.MaxValue));

                    return AccessDataById(fieldIdentifier).Calculate(SerialDataFunction.TestAt, expressionReader);
                }
                case SerialDataFunction.Test:
                {
                    return CallTest(expressionReader.ReadOffset(false));
                }
            }

            // Other functions are not supported for records.
            throw new Ace.Utilities.InternalErrorException(12784388);
        }

        private bool IsMemberValid(SerialMetaRecordField info, int index)
        {
            // When the field's context fails, the field is valid only if no member exists for it.
            if (!Factory.CheckContexts(info.WhenIdentifier))
            {
                return members.ContainsKey(info.SerializationIdentifier) == false;
            }
            else
            {
                SerialData member;

                if (!members.TryGetValue(info.SerializationIdentifier, out member))
                {
                    // When the context applies, a missing member makes the record invalid.
                    return false;
                }
                else if (index != -1)
                {
                    return member.IsValid(0, index);
                }
                else
                {
                    return member.IsValid();
                }
            }
        }

        private int FindFieldDetailsByName(int nameIdentifier)
        {
            SerialMetaRecord information = new SerialMetaRecord(Details);
            return information.FindFieldDetailsByName(Factory.Driver, nameIdentifier);
        }

        private SerialDataRecord Clone()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The copy is built for the same type offset and filled by serializing this record
                // and loading the bytes back.
                SerialDataRecord result = new SerialDataRecord(Factory, Details.Offset);

                Store(stream);
                stream.Seek(0, SeekOrigin.Begin);
                result.Load(stream);

                return result;
            }
        }

        private void ReadFrom(SerialDataRecord value)
        {
            // New members are gathered first and swapped in at the end, so an exception while
            // copying leaves the current members unchanged.
            Dictionary<ulong, SerialData> newMembers = new Dictionary<ulong, SerialData>();
            SerialMessageFactory factory = Factory;

            using (MemoryStream stream = new MemoryStream())
            {
                SerialMetaRecord information = new SerialMetaRecord(Details);
                IEnumerator<SerialMetaRecordField> fields = information.GetFieldEnumerator(Factory.Driver);

                while (fields.MoveNext())
                {
                    SerialMetaRecordField field = fields.Current;
                    SerialData existing;

                    // Only fields from this record's own metadata are copied; any other members of
                    // the source are dropped.
                    if (value.members.TryGetValue(field.SerializationIdentifier, out existing))
                    {
                        stream.Seek(0, SeekOrigin.Begin);
                        // The stream is reset and truncated for each field so each member is
                        // decoded from its own bytes alone.
                        stream.SetLength(0);

                        existing.Store(stream);

                        stream.Seek(0, SeekOrigin.Begin);

                        newMembers.Add(field.SerializationIdentifier, SerialData.ValueOf(factory, field.TypeIdentifier, stream));
                    }
                }

                members.Clear();

                foreach (KeyValuePair<ulong, SerialData> pair in newMembers)
                {
                    members.Add(pair);
                }
            }
        }

        private SerialData AccessDataByName(int nameIdentifier)
        {
            int byteOffset = FindFieldDetailsByName(nameIdentifier);
            SerialMessageFactory factory = Factory;
            SerialMetaRecordField fieldData = new SerialMetaRecordField(factory.Driver.GetReader(byteOffset));
            SerialData result;

            if (!members.TryGetValue(fieldData.SerializationIdentifier, out result))
            {
                // A missing member is created with default content but not stored, so changes to
                // it are lost unless the caller adds it, as SetValue does.
                result = SerialData.ValueOf(factory, fieldData.TypeIdentifier);
            }

            return result;
        }

        private SerialData AccessDataById(ulong fieldIdentifier)
        {
            SerialData result;

            // An existing member is returned directly. Otherwise a default member is made for a
            // known identifier, and an unknown identifier throws.
            if (members.TryGetValue(fieldIdentifier, out result))
            {
                return result;
            }

            SerialMessageFactory factory = Factory;
            SerialDriver driver = factory.Driver;
            SerialMetaRecord information = new SerialMetaRecord(Details);
            int byteOffset = information.FindFieldDetailsByIdentifier(driver, fieldIdentifier);

            if (byteOffset < 0)
            {
                throw new Ace.Utilities.InternalErrorException(12784642);
            }

            SerialMetaRecordField fieldData = new SerialMetaRecordField(driver.GetReader(byteOffset));

            return SerialData.ValueOf(factory, fieldData.TypeIdentifier);
        }
    }
}
