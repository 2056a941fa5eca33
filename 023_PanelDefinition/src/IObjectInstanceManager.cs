using System.Xml.Serialization;

namespace PanelDefinition
{
   //
   // The Minimum Interface for all ObjectInstances
   //
   public interface IObjectInstanceManager
   {
      /// <summary>
      /// The minimum contract: a settable parent and a Test entry that takes a string value.
      /// </summary>
      IObjectInstance Parent { get; set; }

      //
      // Can we test it?
      //
      void Test(string val);
   }
}
