namespace PanelDefinition
{
   //
   // Allow an integral NumRange to be specified when creating an object,
   // ie, the object may be between -500 and 0xFF inclusive.
   // This allows your application and GUI to 'loop' over the item and provide the developer
   // with choices, such as an 'enumeration' of number
   //
   public interface INumRange : INumSequence, System.Collections.ICollection, System.Collections.IEnumerable
   {
      //
      // Get the first element of the range
      //
      int first { get; }

      //
      // Get the final element of the range
      //
      int last { get; }

      //
      // NumRange Step Between Items (first + step)
      //
      int step { get; }

      //
      // If this Range's Minimum is further limited by Range Restrictions
      //
      int min { get; }

      //
      // The Number Range's Maximum Value
      // The largest number in the range is less than or equal to this integer
      //
      int max { get; }

      //
      // Hexadecimal Number Support
      //
      bool hex { get; }
   }
}
