/*
 * Keeps procedure requests in a CDictionaryList keyed by each request's Name and exposes them
 * through IProcedureRequests, IList and ITypedList. The private helpers turn a request into its
 * Name and call the keyed base members. The explicit interface members cast their argument and
 * delegate to those helpers. Enumeration walks positions 0 to Count-1 through the int indexer.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using System.ComponentModel;
using System.Reflection;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CProcedureRequests 
        : CDictionaryList
        , IProcedureRequests
        , IList 
        , ITypedList
    {

        #region Constructors


        public CProcedureRequests()
            : base()
        {
        }


        #endregion

        #region Low level operations

        private void Add(IProcedureRequest value)
        {
            // The key is the request's Name; a null value throws NullReferenceException here
            // before anything is stored.
            Add(value.Name, value);
        }

        private bool Contains(IProcedureRequest value)
        {
            return ContainsKey(value.Name);
        }

        private int IndexOf(IProcedureRequest value)
        {
            return IndexOfKey(value.Name);
        }

        private void Remove(IProcedureRequest value)
        {
            int index = 0;

            // Looks up the position in InternalSortedList and removes only when the key was found,
            // so removing a request that is absent does nothing.
            index = this.InternalSortedList.IndexOfKey(value.Name);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }


        #endregion

        #region IProcedureRequests Members

        IProcedureRequest IProcedureRequests.this[int index]
        {
            get { return (IProcedureRequest)this.GetByIndex(index); }
        }

        IProcedureRequest IProcedureRequests.this[string key]
        {
            get { return (IProcedureRequest)this[key];}
        }

        bool IProcedureRequests.Contains(IProcedureRequest value)
        {
            return Contains(value);
        }

        bool IProcedureRequests.Contains(string key)
        {
            // A string is not an IProcedureRequest, so this call resolves to an inherited Contains
            // member, not the private overload above.
            return Contains(key);
        }

        int IProcedureRequests.IndexOf(IProcedureRequest value)
        {
            return IndexOf(value);
        }

        #endregion

        #region IElementEnumerator Implementation


		/// <summary>
		/// Enumerator iterator for elements collection.
		/// </summary>
		protected class CProcedureRequestEnumerator : System.Collections.IEnumerator
		{
			private IProcedureRequests m_coll;
		

			/// <summary>
			/// A value of -1 means before the first item or after the last, and Current throws
			/// InvalidOperationException in that state.
			/// </summary>
			private int m_CurrentIndex = -1;
	    

			public CProcedureRequestEnumerator(IProcedureRequests coll)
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
            return new CProcedureRequestEnumerator(this);
        }

        #endregion

        #region IList Members


        int IList.Add(object value)
        {
            Add((IProcedureRequest)value);
            // Returns the position found by Name after the insert. A value that is not an
            // IProcedureRequest fails the cast first with InvalidCastException.
            return IndexOfKey(((IProcedureRequest)value).Name);
        }

        bool IList.Contains(object value)
        {
            return Contains((IProcedureRequest)value);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf((IProcedureRequest)value);
        }

        void IList.Remove(object value)
        {
            Remove((IProcedureRequest)value);
        }


        #endregion

        #region ITypedList Members

        PropertyDescriptorCollection 
            ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            // Creates a fresh CProcedureRequest only to read its properties, so every row is
            // described by the base request's properties, whatever subclass is stored.
            // listAccessors is ignored.
            return TypeDescriptor.GetProperties(new CProcedureRequest());
        }

        string 
            ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return this.GetType().Name;
        }

        #endregion

    }
}
