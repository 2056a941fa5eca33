/*
 * Reads one record field's metadata: a serialization identifier, a name offset, a type offset and
 * an optional when offset, in that order. CreatePropertyInfo turns the field into a public
 * property description. It takes the name text from the name offset and builds the attributes from
 * the type and when offsets.
 */
namespace Ace.Messages
{
  using System;
  using Ace.Utilities;

  // Corresponds to a FIELD in a meta record
  internal struct SerialMetaRecordField
  {
    private readonly ulong serializationIdentifier;
    private readonly int name;
    private readonly int type;
    private readonly int when;

    internal SerialMetaRecordField(SerialReader reader)
    {
      // ReadDecimal rejects anything outside 1..UInt64.MaxValue, so the conversion to ulong cannot
      // overflow.
      this.serializationIdentifier = decimal.ToUInt64(reader.ReadDecimal(1m, UInt64.MaxValue));
      this.name = reader.ReadOffset(false);
      this.type = reader.ReadOffset(false);
      // A zero when offset is allowed. LoadMemberAttributes then reports the field as nullable
      // "false".
      this.when = reader.ReadOffset(true);
    }

    internal ulong SerializationIdentifier
    {
      get { return this.serializationIdentifier; }
    }

    internal int NameIdentifier
    {
      get { return this.name; }
    }

    internal int TypeIdentifier
    {
      get { return this.type; }
    }

    internal int WhenIdentifier
    {
      get { return this.when; }
    }

    internal IPropertyInfo CreatePropertyInfo(SerialDriver driver)
    {
      // Every call reads the name text again from the metadata.
      string name = driver.GetReader(this.name).ReadString();
      Attributes attributes = new Attributes();
      SerialMetaType.LoadMemberAttributes(driver, attributes, this.type, this.when);
      return new PropertyInfo(name, attributes);
    }
  }
}
