namespace PanelDefinition
{
   //
   // This range allows you to implement a floating point range in XML
   // ie, 0.0 to 1.0 in increments of 0.1
   // Note, this makes it possible to iterate over the range, if you detest that, use a normal range it does not suffer from floating point rounding errors
   // Loop again, copy the inner logic and replace any index values with:  FloatRange[i], so-called 
   //
   public interface INumFloatRange : INumFloatSequence, System.Collections.ICollection, System.Collections.IEnumerable
   {
      //
      // Get the first element of the float range
      //
      float first { get; }

      //
      // Get the final element of the float range
      //
      float last { get; }

      //
      // Float Range Step Between Items (start + step)
      //
      float step { get; }

      //
      // If this Range's Minimum is further limited by Range Restrictions
      //
      float min { get; }

      //
      // The Float Number Range's Maximum Value
      // The largest number in the range is less than or equal to this float
      //
      float max { get; }

      //
      // Float Range Precision
      //
      int precision { get; }
   }
}
