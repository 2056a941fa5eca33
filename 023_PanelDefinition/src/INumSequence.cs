namespace PanelDefinition
{
   //
   // This interface gives access to a collection type interface
   //
   public interface INumSequence : System.Collections.ICollection, System.Collections.IEnumerable
   {
      //
      // Item Access-- sorted element(n)
      //
      int this[int index] { get; }

      //
      // This Sequence Contains a Number
      //
      bool Contains(int value);

      //
      // If this sequence contains the number, returns the sequence number, otherwise -1
      //
      int IndexOf(int value);
   }
}
