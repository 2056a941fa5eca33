namespace PanelDefinition
{
   //
   // This interface gives access to a collection type interface for floating point numbers
   //
   public interface INumFloatSequence : System.Collections.ICollection, System.Collections.IEnumerable
   {
      //
      // Item Access-- sorted element(n)
      //
      float this[int index] { get; }

      //
      // This Sequence Contains a Number
      //
      bool Contains(float value);

      //
      // If this sequence contains the number, returns the sequence number, otherwise -1
      int IndexOf(float value);
   }
}
