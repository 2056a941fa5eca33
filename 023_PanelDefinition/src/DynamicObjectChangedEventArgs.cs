/*
 * Declares two event shapes: a culture-code change that carries the changed object and its
 * previous culture code, and a dynamic-object change that carries that object's manager.
 */
using System;

namespace PanelDefinition
{
   public delegate void CultureCodeChangedEventHandler(object sender, ICultureCodeChangedEventArgs e);

   public interface ICultureCodeChangedEventArgs
   {
      IObjectInfo ChangedObject { get; }
      string OldCultureCode { get; }
   }

   public delegate void DynamicObjectChangedEventHandler(object sender, IDynamicObjectChangedEventArgs e);

   //
   // A Dynamic Object has changed its internal composition
   //
   public interface IDynamicObjectChangedEventArgs
   {
      IDynamicObjectManager ChangedObject { get; }
   }
}
