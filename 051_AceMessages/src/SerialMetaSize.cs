/*
 * Walks a zero-terminated list of size alternatives. Each alternative points to a when context and
 * to a type whose range yields a size. GetMaximumSize returns the largest size over all
 * alternatives. GetActiveSize returns the size of the first alternative whose context the factory
 * reports as active.
 */
namespace Ace.Messages
{
  using Ace.Utilities;

  // Corresponds with the union members and array details
  internal struct SerialMetaSize
  {
    private readonly int when;
    private readonly int maxId;

    private SerialMetaSize(SerialReader reader)
    {
      this.when = reader.ReadOffset(true);
      this.maxId = reader.ReadOffset(false);
    }

    internal static int GetMaximumSize(SerialDriver driver, int sizes)
    {
      SerialReader reader = driver.GetReader(sizes);
      int maxSize = 0;
      // A zero byte ends the list. Each entry is an offset that ReadReader reads, moving the
      // cursor to the next entry.
      while (reader.IsNextValueZero() == false)
      {
        SerialMetaSize size = new SerialMetaSize(reader.ReadReader());
        // Alternatives giving sizes 4 and 10 yield 10; an empty list yields 0.
        int useSize = SerialMetaType.GetMaximumSize(driver, size.maxId);
        if (maxSize < useSize)
        {
          maxSize = useSize;
        }
      }
      return maxSize;
    }

    internal static int GetActiveSize(SerialMessageFactory factory, int sizes)
    {
      SerialReader reader = factory.Driver.GetReader(sizes);
      while (reader.IsNextValueZero() == false)
      {
        SerialMetaSize size = new SerialMetaSize(reader.ReadReader());
        // The first active alternative wins and later entries are not read. If none is active, the
        // result is 0.
        if (factory.CheckContexts(size.when))
        {
          return SerialMetaType.GetActiveSize(factory, size.maxId);
        }
      }
      return 0;
    }
  } // Union members and array details
}
