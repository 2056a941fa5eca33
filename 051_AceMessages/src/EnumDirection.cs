/*
 * Maps a direction code read from metadata to one of four shared instances: none, input, output
 * and both. Each instance carries a code in the classic numbering, a code in the serialized
 * numbering, a label and input/output flags. The two lookups each compare against one numbering
 * only, so a code can mean different things in each. For example, 2 is both in the classic
 * numbering but input in the serialized one, while 1 is output in either.
 */
namespace Ace.Messages
{
  using System;
  using Ace.Utilities;

  // Describes how direction appears in the meta data
  internal sealed class EnumDirection
  {
    private static readonly EnumDirection none = new EnumDirection(-1, 0, "none", InternalFlags.None);
    private static readonly EnumDirection input = new EnumDirection(0, 2, "input", InternalFlags.Input);
    private static readonly EnumDirection output = new EnumDirection(1, 1, "output", InternalFlags.Output);
    private static readonly EnumDirection both = new EnumDirection(2, 3, "both", InternalFlags.Input | InternalFlags.Output);
    /// <summary>
    /// Label text such as "input" or "both".
    /// </summary>
    internal readonly string Info;
    private readonly int classicType;
    private readonly int serializedType;
    private readonly InternalFlags flags;

    private EnumDirection(int classicType, int serializedType, string info, InternalFlags flags)
    {
      this.classicType = classicType;
      this.serializedType = serializedType;
      this.Info = info;
      this.flags = flags;
    }

    internal bool IsTransmittable
    {
      // True for input, output and both; false only for none, whose flags are zero.
      get { return (this.flags & (InternalFlags.Input | InternalFlags.Output)) != 0; }
    }

    internal static EnumDirection ClassicValueOf(int type)
    {
      if (type == input.classicType)
      {
        return input;
      }
      if (type == output.classicType)
      {
        return output;
      }
      if (type == both.classicType)
      {
        return both;
      }
      if (type == none.classicType)
      {
        return none;
      }
      // Any classic code outside -1..2 reaches this throw.
      throw new InternalErrorException(9569808); // How could you ever get here?
    }

    internal static EnumDirection SerialValueOf(int type)
    {
      if (type == input.serializedType)
      {
        return input;
      }
      if (type == output.serializedType)
      {
        return output;
      }
      if (type == both.serializedType)
      {
        return both;
      }
      if (type == none.serializedType)
      {
        return none;
      }
      // Any serialized code outside 0..3 reaches this throw.
      throw new InternalErrorException(12846336);
    }

    /// <summary>
    /// The Flags attribute lets both be expressed as Input | Output, which equals 3.
    /// </summary>
    [Flags]
    private enum InternalFlags
    {
      None = 0,
      Input = 1,
      Output = 2,
    }
  }
}
