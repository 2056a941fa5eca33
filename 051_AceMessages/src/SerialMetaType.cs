/*
 * Reads the common header of a metadata type. The header is a kind and, for any kind other than
 * None, offsets to the kind's details, an optional name and optional predicates.
 * LoadMemberAttributes builds a member's nullable, type and multiplicity attributes by asking a
 * kind-specific ISerialAttributesLoader, which then adds its own attributes. GetMaximumSize and
 * GetActiveSize turn a None, Integer or Enum type into a count of values. For None that count is a
 * literal size; for the others it is the largest value plus one.
 */
namespace Ace.Messages
{
  using System.Globalization;
  using Ace.Utilities;

  // Corresponds to a type identified by a type identifier
  internal struct SerialMetaType
  {
    private readonly SerialTypeKind kind;
    private readonly int details;
    private readonly int nameIdentifier; // This is used to retrieve the extra details (like enums and infos) that are not needed at runtime
    private readonly int predicates;

    internal SerialMetaType(SerialReader reader)
    {
      // The cast does not validate the number, so an unknown kind reaches the default branches
      // below.
      this.kind = (SerialTypeKind)reader.ReadPositive();
      // A None header holds no offsets. The reader stays just after the kind, where the size
      // helpers read a literal size next.
      if (this.kind == SerialTypeKind.None)
      {
        this.details = 0;
        this.nameIdentifier = 0;
        this.predicates = 0;
      }
      else
      {
        // Details must be non-zero; name and predicates may be zero.
        this.details = reader.ReadOffset(false);
        this.nameIdentifier = reader.ReadOffset(true);
        this.predicates = reader.ReadOffset(true);
      }
    }

    internal SerialTypeKind Kind
    {
      get { return this.kind; }
    }

    internal int Details
    {
      get { return this.details; }
    }

    internal int NameIdentifier
    {
      get { return this.nameIdentifier; }
    }

    internal int Predicates
    {
      get { return this.predicates; }
    }

    internal static void LoadMemberAttributes(SerialDriver driver, Attributes attributes, int typeIdentifier, int whenIdentifier)
    {
      // Add "nullable" attribute - always exists
      attributes.SetNullable(whenIdentifier != 0 ? "true" : "false");

      // Add "type" attribute
      SerialReader reader = driver.GetReader(typeIdentifier);
      // The reader is positioned at the type header named by typeIdentifier.
      SerialMetaType meta = new SerialMetaType(reader);
      // Tags are added in the order nullable, type, multiplicity, then the loader's own. Because
      // Attributes.Add rejects duplicates, a loader must not add these three tags again.
      ISerialAttributesLoader loader = meta.GetAttributeLoader(driver);
      string type = loader.GetType(driver);
      attributes.SetType(type);

      // Add "multiplicity" attribute
      int multiplicity = loader.GetMultiplicity(driver);
      // A multiplicity of 7 is written as "0:7" and 0 as "static". The invariant culture keeps the
      // digits plain.
      attributes.SetMultiplicity(multiplicity == 0 ? "static" : string.Format(CultureInfo.InvariantCulture, "0:{0}", multiplicity));

      // Add any type-specific attributes and content
      loader.LoadAttributes(driver, attributes);
    }

    internal static int GetMaximumSize(SerialDriver driver, int typeIdentifier)
    {
      SerialReader reader = driver.GetReader(typeIdentifier);
      SerialMetaType meta = new SerialMetaType(reader);
      int maximum;
      switch (meta.Kind)
      {
        case SerialTypeKind.None:
          // For None, the stored size is returned as is, without adding one. A stored 5 gives 5.
          return reader.ReadPositive(); // Read the size
        case SerialTypeKind.Integer:
          maximum = new SerialMetaInteger(driver.GetReader(meta.details)).GetMaximumInt(driver);
          break;
        case SerialTypeKind.Enum:
          maximum = new SerialMetaEnum(driver.GetReader(meta.details)).GetMaximumInt(driver);
          break;
        default:
          throw new InternalErrorException(12779778);
      }
      // A negative maximum is rejected, as is int.MaxValue, because adding one to it would
      // overflow int.
      if ((maximum < 0) || (maximum == int.MaxValue))
      {
        throw new InternalErrorException(12846337);
      }
      // Values 0..maximum make maximum + 1 entries, so an enum whose largest value is 3 gives 4.
      maximum++;
      return maximum;
    }

    internal static int GetActiveSize(SerialMessageFactory factory, int typeIdentifier)
    {
      SerialDriver driver = factory.Driver;
      SerialReader reader = driver.GetReader(typeIdentifier);
      SerialMetaType meta = new SerialMetaType(reader);
      int maximum;
      switch (meta.Kind)
      {
        case SerialTypeKind.None:
          return reader.ReadPositive(); // Read the size
        case SerialTypeKind.Integer:
          // Unlike GetMaximumSize, this asks the integer or enum details for their maximum under
          // the factory's current contexts.
          maximum = new SerialMetaInteger(driver.GetReader(meta.details)).GetActiveMaximum(factory);
          break;
        case SerialTypeKind.Enum:
          maximum = new SerialMetaEnum(driver.GetReader(meta.details)).GetActiveMaximum(factory);
          break;
        default:
          throw new InternalErrorException(12847617);
      }
      if ((maximum < 0) || (maximum == int.MaxValue))
      {
        throw new InternalErrorException(12847618);
      }
      maximum++;
      return maximum;
    }

    internal ISerialAttributesLoader GetAttributeLoader(SerialDriver driver)
    {
      // The reader is made before the switch. For None, details is 0, and the SerialReader
      // constructor throws on any offset that is not positive.
      SerialReader reader = driver.GetReader(this.details);
      switch (this.kind)
      {
        case SerialTypeKind.Array:
          return new SerialMetaArray(reader);
        case SerialTypeKind.Bool:
          return new SerialMetaBool(reader);
        case SerialTypeKind.Set:
          return new SerialMetaBitSet(reader);
        case SerialTypeKind.Enum:
          return new SerialMetaEnum(reader);
        case SerialTypeKind.Integer:
          return new SerialMetaInteger(reader);
        case SerialTypeKind.Record:
          return new SerialMetaRecord(reader);
        case SerialTypeKind.String:
          return new SerialMetaString(reader);
        case SerialTypeKind.Union:
          return new SerialMetaUnion(reader);
      }
      // Kinds with no loader, None included, end here.
      throw new InternalErrorException(12846082);
    }
  }
}
