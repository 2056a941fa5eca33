/*
 * Reads one union member: an identifier, a type offset and an optional when offset, in that order.
 * CreatePropertyInfo names the member after the selector enum item whose value equals the
 * identifier. It then builds the attributes from the type and when offsets, the same way as for a
 * record field.
 */
namespace Ace.Messages
{
  using System;
  using Ace.Utilities;

  internal struct SerialMetaUnionMember
  {
    private readonly ulong identifier;
    private readonly int type;
    private readonly int when;

    internal SerialMetaUnionMember(SerialReader reader)
    {
      // Observe the ulong. Usually it is int but the range of valid values is larger than what a signed integer can hold
      this.identifier = decimal.ToUInt64(reader.ReadDecimal(1m, UInt64.MaxValue));
      this.type = reader.ReadOffset(false);
      this.when = reader.ReadOffset(true);
    }

    internal ulong Identifier
    {
      get { return this.identifier; }
    }

    internal int TypeIdentifier
    {
      get { return this.type; }
    }

    internal int WhenIdentifier
    {
      get { return this.when; }
    }

    internal IPropertyInfo CreatePropertyInfo(SerialDriver driver, SerialMetaUnion details)
    {
      SerialMetaEnum selector = details.GetSelector(driver);
      // The member's identifier is matched against selector item values. An identifier of 2 picks
      // the item whose value is 2.
      int offset = selector.FindItemByValue(driver, this.Identifier);
      SerialMetaEnumItem item = new SerialMetaEnumItem(driver.GetReader(offset));
      string name = driver.GetReader(item.NameIdentifier).ReadString();
      Attributes attributes = new Attributes();
      // A zero when offset makes the member report nullable "false".
      SerialMetaType.LoadMemberAttributes(driver, attributes, this.TypeIdentifier, this.WhenIdentifier);
      return new PropertyInfo(name, attributes);
    }
  }
}
