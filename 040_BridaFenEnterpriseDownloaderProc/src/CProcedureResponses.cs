/*
 * Keeps procedure responses in a CDictionaryList keyed by each response's Name, mirroring
 * CProcedureRequests. The private helpers map a response to its Name and call the keyed base
 * members. The explicit IProcedureResponses and IList members cast their argument and delegate to
 * those helpers. Enumeration walks positions 0 to Count-1 through the int indexer.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using System.ComponentModel;
using System.Reflection;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CProcedureResponses 
        : CDictionaryList
        , IProcedureResponses
        , ICollection 
        , IEnumerable 
        , IList 
        , ITypedList
    {

        #region Constructors


        public CProcedureResponses()
            : base()
        {
        }


        #endregion

        #region Low level operations

        private void Add(IProcedureResponse value)
        {
            // Keyed by Name; a null response throws NullReferenceException before anything is
            // stored.
            Add(value.Name, value);
        }

        private bool Contains(IProcedureResponse value)
        {
            return ContainsKey(value.Name);
        }

        private int IndexOf(IProcedureResponse value)
        {
            return IndexOfKey(value.Name);
        }

        private void Remove(IProcedureResponse value)
        {
            int index = 0;

            // The position comes from InternalSortedList, and RemoveAt is called only when the
            // name was found, so an absent response is ignored.
            index = this.InternalSortedList.IndexOfKey(value.Name);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }


        #endregion

        #region IProcedureResponses Members

        IProcedureResponse IProcedureResponses.this[int index]
        {
            get { return (IProcedureResponse)this.GetByIndex(index); }
        }

        IProcedureResponse IProcedureResponses.this[string key]
        {
            get { return (IProcedureResponse)this[key];}
        }

        bool IProcedureResponses.Contains(IProcedureResponse value)
        {
            return Contains(value);
        }

        bool IProcedureResponses.Contains(string key)
        {
            // A string is not an IProcedureResponse, so this call resolves to an inherited
            // Contains member, not the private overload above.
            return Contains(key);
        }

        int IProcedureResponses.IndexOf(IProcedureResponse value)
        {
            return IndexOf(value);
        }

        #endregion

        #region IElementEnumerator Implementation


		/// <summary>
		/// Enumerator iterator for elements collection.
		/// </summary>
		protected class CProcedureResponseEnumerator : System.Collections.IEnumerator
		{
			private IProcedureResponses m_coll;
		

			/// <summary>
			/// A value of -1 means before the first item or after the last, and Current throws
			/// InvalidOperationException in that state.
			/// </summary>
			private int m_CurrentIndex = -1;
	    

			public CProcedureResponseEnumerator(IProcedureResponses coll)
			{
				this.m_coll = coll;

				this.m_CurrentIndex = -1;
			}



			public bool MoveNext()
			{
				this.m_CurrentIndex++;

				// Count is read on every step, so items added or removed during a walk change
				// where it ends rather than raising an error.
				if (this.m_CurrentIndex < this.m_coll.Count) {
					return true;
				}
				// Stepping past the end resets the index to -1, so a further MoveNext starts again
				// from the first item.
				this.m_CurrentIndex = -1;

				return false;
			}



			public object Current
			{
				get 
				{
					if ( this.m_CurrentIndex <= -1 ) {
						throw new InvalidOperationException();
					}
					return this.m_coll[this.m_CurrentIndex];
				}
			}

			public void Reset()
			{
				this.m_CurrentIndex = -1;
			}
		}

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new CProcedureResponseEnumerator(this);
        }

        #endregion

        #region IList Members


        int IList.Add(object value)
        {
            Add((IProcedureResponse)value);
            // Returns the position found by Name after the insert. A value that is not an
            // IProcedureResponse fails the cast first with InvalidCastException.
            return IndexOfKey(((IProcedureResponse)value).Name);
        }

        bool IList.Contains(object value)
        {
            return Contains((IProcedureResponse)value);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf((IProcedureResponse)value);
        }

        void IList.Remove(object value)
        {
            Remove((IProcedureResponse)value);
        }


        #endregion

        #region ITypedList Members

        PropertyDescriptorCollection 
            ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            // Creates a fresh CProcedureResponse only to read its properties, so every row is
            // described by the base response's properties, whatever subclass is stored.
            // listAccessors is ignored.
            return TypeDescriptor.GetProperties(new CProcedureResponse());
        }

        string 
            ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            // Returns the runtime type name, so a subclass reports its own name.
            return this.GetType().Name;
        }

        #endregion

    }
}
