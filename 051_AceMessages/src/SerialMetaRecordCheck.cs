/*
 * Reads a record's check entries from metadata. Each check holds four offsets in a fixed order:
 * when, precondition, constraint and name. Only when and precondition may be zero.
 * GetChecksEnumerator lazily reads an entry count, then yields one check per table slot that
 * follows the count.
 */
namespace Ace.Messages
{
  using System.Collections.Generic;
  using Ace.Utilities;

  // Corresponds to a CHECK that the meta record contains
  internal struct SerialMetaRecordCheck
  {
    private readonly int when;
    private readonly int precondition;
    private readonly int constraint;
    private readonly int name;

    private SerialMetaRecordCheck(SerialReader reader)
    {
      this.when = reader.ReadOffset(true);
      this.precondition = reader.ReadOffset(true);
      this.constraint = reader.ReadOffset(false);
      this.name = reader.ReadOffset(false);
    }

    internal int WhenIdentifier
    {
      get { return this.when; }
    }

    internal int Precondition
    {
      get { return this.precondition; }
    }

    internal int Constraint
    {
      get { return this.constraint; }
    }

    internal static IEnumerator<SerialMetaRecordCheck> GetChecksEnumerator(SerialDriver driver, int checksIdentifier)
    {
      // A checks identifier of zero or less means there are no checks, so the enumerator yields
      // nothing.
      if (checksIdentifier > 0)
      {
        SerialReader reader = driver.GetReader(checksIdentifier);
        int count = reader.ReadPositive();
        if (count > 0)
        {
          for (int i = 0; i < count; i++)
          {
            // Slots are 3 bytes apart, starting after the count. Each slot holds an offset that
            // ReadReader follows to the check's body.
            SerialReader checkReader = reader.Clone(3, i).ReadReader();
            yield return new SerialMetaRecordCheck(checkReader);
          }
        }
      }
    }
  }
}
