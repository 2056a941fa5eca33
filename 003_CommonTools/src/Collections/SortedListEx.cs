using System;
using System.Diagnostics;
using System.Collections;

namespace CommonTools.Collections
{
   /// <summary>
   /// SortedList whose read-only and fixed-size flags can be switched at run time; the mutators
   /// check them before calling the base.
   /// </summary>
   public class SortedListEx : SortedList, IDictionary
   {
      protected bool m_IsFixedSize;
      protected bool m_IsReadOnly;

      public SortedListEx()
         : base()
      {
         Init();
      }

      public SortedListEx(IDictionary iDictionary)
         : base(iDictionary)
      {
         Init();
      }

      /// <summary>
      /// Copies the effective flags, so a base-level fixed or read-only state becomes this list's
      /// own flag.
      /// </summary>
      public SortedListEx(SortedListEx sortedList): base(sortedList)
      {
         this.m_IsFixedSize = sortedList.IsFixedSize;
         this.m_IsReadOnly = sortedList.IsReadOnly;
      }

      protected void Init()
      {
         m_IsFixedSize = false;
         m_IsReadOnly = false;
      }

      public void SetFixedSize(bool bIsFixedSize)
      {
         m_IsFixedSize = bIsFixedSize;
      }

      public void SetReadOnly(bool bIsReadOnly)
      {
         m_IsReadOnly = bIsReadOnly;
      }

      /// <summary>
      /// Read-only implies fixed size, so setting only the read-only flag blocks size changes too.
      /// </summary>
      public override bool IsFixedSize
      {
         get
         {
            if (m_IsFixedSize || m_IsReadOnly)
               return true;
            else
               return base.IsFixedSize;
         }
      }

      public override bool IsReadOnly
      {
         get
         {
            if (m_IsReadOnly)
               return true;
            else
               return base.IsReadOnly;
         }
      }

      public override ICollection Keys
      {
         get { return base.Keys; }
      }

      public override ICollection Values
      {
         get { return base.Values; }
      }

      /// <summary>
      /// The setter checks only read-only, so a fixed-size list can still replace a value, or add
      /// one when the key is new.
      /// </summary>
      public override object this[object key]
      {
         get
         {
            return base[key];
         }

         set
         {
            if (this.IsReadOnly)
               throw new NotSupportedException("NotSupported_ReadOnlyCollection");

            base[key] = value;
         }
      }

      /// <summary>
      /// Read-only is checked before fixed size, so a list with both flags reports the read-only
      /// message.
      /// </summary>
      public override void Add(object key, object value)
      {
         if (this.IsReadOnly)
            throw new NotSupportedException("NotSupported_ReadOnlyCollection");

         if (this.IsFixedSize)
            throw new NotSupportedException("NotSupported_FixedSizeCollection");

         // Both exceptions are traced with the concrete type, then thrown on; the null case must
         // come first because it derives from ArgumentException.
         try
         {
            base.Add(key, value);
         }
         catch (ArgumentNullException aeX)
         {
            Trace.WriteLine(string.Format("{0}:{1}", aeX.Message, this.GetType()));
            throw aeX;
         }
         catch (ArgumentException aeX)
         {
            Trace.WriteLine(string.Format("{0}:{1}", aeX.Message, this.GetType()));
            throw aeX;
         }
      }

      public override void Clear()
      {
         if (this.IsReadOnly)
            throw new NotSupportedException("NotSupported_ReadOnlyCollection");

         if (this.IsFixedSize)
            throw new NotSupportedException("NotSupported_FixedSizeCollection");

         base.Clear();
      }

      public override bool Contains(object key)
      {
         return base.Contains(key);
      }

      public override void Remove(object key)
      {
         if (this.IsReadOnly)
            throw new NotSupportedException("NotSupported_ReadOnlyCollection");

         if (this.IsFixedSize)
            throw new NotSupportedException("NotSupported_FixedSizeCollection");

         base.Remove(key);
      }

      public override int Capacity
      {
         get
         {
            return base.Capacity;
         }
         set
         {
            if (this.IsReadOnly)
               throw new NotSupportedException("NotSupported_ReadOnlyCollection");

            if (this.IsFixedSize)
               throw new NotSupportedException("NotSupported_FixedSizeCollection");

            base.Capacity = value;
         }
      }

      public override void RemoveAt(int index)
      {
         if (this.IsReadOnly)
            throw new NotSupportedException("NotSupported_ReadOnlyCollection");

         if (this.IsFixedSize)
            throw new NotSupportedException("NotSupported_FixedSizeCollection");

         base.RemoveAt(index);
      }

      /// <summary>
      /// Replacing a value keeps the count unchanged, yet it is still blocked when the size is
      /// fixed.
      /// </summary>
      public override void SetByIndex(int index, object value)
      {
         if (this.IsReadOnly)
            throw new NotSupportedException("NotSupported_ReadOnlyCollection");

         if (this.IsFixedSize)
            throw new NotSupportedException("NotSupported_FixedSizeCollection");

         base.SetByIndex(index, value);
      }

      public override void TrimToSize()
      {
         if (this.IsReadOnly)
            throw new NotSupportedException("NotSupported_ReadOnlyCollection");

         if (this.IsFixedSize)
            throw new NotSupportedException("NotSupported_FixedSizeCollection");

         base.TrimToSize();
      }

      #region IDictionary Members

      /// <summary>
      /// The explicit IDictionary members forward to the overrides so callers through the interface
      /// get the same checks.
      /// </summary>
      bool IDictionary.IsFixedSize
      {
         get { return this.IsFixedSize; }
      }

      bool IDictionary.IsReadOnly
      {
         get { return this.IsReadOnly; }
      }

      ICollection IDictionary.Keys
      {
         get { return this.Keys; }
      }

      ICollection IDictionary.Values
      {
         get { return this.Values; }
      }

      object IDictionary.this[object key]
      {
         get
         {
            return this[key];
         }
         set
         {
            this[key] = value;
         }
      }

      void IDictionary.Add(object key, object value)
      {
         Add(key, value);
      }

      void IDictionary.Clear()
      {
         Clear();
      }

      bool IDictionary.Contains(object key)
      {
         return Contains(key);
      }

      void IDictionary.Remove(object key)
      {
         Remove(key);
      }

      #endregion
   }
}

namespace CommonTools.Collections
{
   /// <summary>
   /// Name CDictionaryNumberList uses for SortedListEx.
   /// </summary>
   public class CSortedListEx_Old : SortedListEx
   {
   }
}
