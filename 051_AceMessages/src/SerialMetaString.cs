/*
 * Describes a string type, reported as "text" with static multiplicity. It keeps the position
 * where the string's size list starts, so GetActiveSize can return the size the factory's active
 * contexts select.
 */
namespace Ace.Messages
{
  using Ace.Utilities;

  // Corresponds to the size details
  internal struct SerialMetaString : ISerialAttributesLoader
  {
    private readonly int sizes;

    internal SerialMetaString(SerialReader reader)
    {
      this.sizes = reader.Offset;
    }

    public void LoadAttributes(SerialDriver driver, Attributes attributes)
    {
    }

    public string GetType(SerialDriver driver)
    {
      return "text";
    }

    public int GetMultiplicity(SerialDriver driver)
    {
      // Zero makes LoadMemberAttributes write "static".
      return 0;
    }

    internal int GetActiveSize(SerialMessageFactory factory)
    {
      return SerialMetaSize.GetActiveSize(factory, this.sizes);
    }
  } // Size details of a string
}
