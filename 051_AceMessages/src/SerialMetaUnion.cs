/*
 * Reads union metadata: a selector type offset, a member count and an offset to the member table.
 * Members are found by identifier through driver.FindOffset with MemberIdentifierComparer, or
 * enumerated in table order. Member names come from the selector enum, which GetSelector returns
 * after checking that the selector really is an enum type. As an attribute loader, a union reports
 * type "union", static multiplicity and no extra attributes.
 */
namespace Ace.Messages
{
  using System;
  using System.Collections.Generic;
  using Ace.Utilities;

  internal struct SerialMetaUnion : ISerialAttributesLoader
  {
    private readonly int selectorType;
    private readonly int numberOfMembers;
    private readonly int members;

    internal SerialMetaUnion(SerialReader reader)
    {
      // The selector and the member table offsets must be non-zero.
      this.selectorType = reader.ReadOffset(false);
      this.numberOfMembers = reader.ReadPositive();
      this.members = reader.ReadOffset(false);
    }

    public void LoadAttributes(SerialDriver driver, Attributes attributes)
    {
    }

    public string GetType(SerialDriver driver)
    {
      return "union";
    }

    public int GetMultiplicity(SerialDriver driver)
    {
      return 0;
    }

    internal SerialMetaEnum GetSelector(SerialDriver driver)
    {
      // The selector MUST be an enum type.
      SerialMetaType meta = new SerialMetaType(driver.GetReader(this.selectorType));
      // Any other kind throws, so callers can rely on getting enum details.
      if (meta.Kind != SerialTypeKind.Enum)
      {
        throw new InternalErrorException(12846084);
      }

      // Get the details, ignoring any details like enums and attributes
      return new SerialMetaEnum(driver.GetReader(meta.Details));
    }

    internal int FindMemberByIdentifier(SerialDriver driver, ulong serializationIdentifier)
    {
      // Searches the table of numberOfMembers entries by identifier. Callers treat a negative
      // result as not found.
      return driver.FindOffset(this.members, this.numberOfMembers, serializationIdentifier, new SerialDriver.IndexComparer<ulong>(MemberIdentifierComparer));
    }

    internal IEnumerator<SerialMetaUnionMember> GetMemberEnumerator(SerialDriver driver)
    {
      SerialReader indexReader = driver.GetReader(this.members);
      for (int i = 0; i < this.numberOfMembers; i++)
      {
        // Table slots are 3 bytes apart, and each holds an offset to a member body. A member count
        // of 0 yields nothing.
        yield return new SerialMetaUnionMember(indexReader.Clone(3, i).ReadReader());
      }
    }

    private static int MemberIdentifierComparer(SerialReader entry, ulong value)
    {
      SerialMetaUnionMember member = new SerialMetaUnionMember(entry.ReadReader());
      // ulong.CompareTo gives the sign of the entry's identifier against the sought value.
      return member.Identifier.CompareTo(value);
    }
  }
}
