/*
 * Describes a set type, reported as "bool[]". Its length comes from the index type whose metadata
 * starts at the reader's position. The maximum and active lengths are delegated to the
 * SerialMetaType size helpers.
 */
namespace Ace.Messages
{
  using Ace.Utilities;

  // Corresponds to the details of a set
  internal struct SerialMetaBitSet : ISerialAttributesLoader
  {
    private readonly int indexType;

    internal SerialMetaBitSet(SerialReader reader)
    {
      // Only the position is kept; nothing is read here.
      this.indexType = reader.Offset;
    }

    public void LoadAttributes(SerialDriver driver, Attributes attributes)
    {
    }

    public string GetType(SerialDriver driver)
    {
      return "bool[]";
    }

    public int GetMultiplicity(SerialDriver driver)
    {
      // The result is the highest index. A maximum length of 8 gives 7, which LoadMemberAttributes
      // writes as "0:7".
      return this.GetMaximumLength(driver) - 1;
    }

    internal int GetMaximumLength(SerialDriver driver)
    {
      return SerialMetaType.GetMaximumSize(driver, this.indexType);
    }

    internal int GetActiveLength(SerialMessageFactory factory)
    {
      return SerialMetaType.GetActiveSize(factory, this.indexType);
    }
  }
}
