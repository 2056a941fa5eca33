/*
 * Keyed collection of CObjectGroup objects built from group definitions, either stand-alone or
 * under a parent instance. Keys are the definition's primary key, combined with the parent's
 * FullObjectID when a parent is supplied. ResolveGroupMembers then has each group look up its
 * members on a device, and IsResolved reports whether every group has done so. The IList view is
 * read-only, and enumeration walks the groups by index.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace PanelDefinition
{
	internal class CObjectGroups : CDictionaryList, IObjectGroups, IList, ITypedList
	{

		#region constructors

		public CObjectGroups():base()
		{
		}

		public CObjectGroups(IObjectDefGroups defGroups)
		{
			this.ResolveGroups(defGroups);
		}

		public CObjectGroups(IObjectDefGroups objDefGroups, IObjectInstance parent)
		{
			IObjectDefinition parentDef;
			foreach(IObjectDefGroup objGrp in objDefGroups)
			{
				parentDef = (IObjectDefinition)objGrp;

				CObjectGroup objGroup;
				if (parent != null)
				{
					objGroup = new CObjectGroup(parent, objGrp);
					// An empty parent ID gives the plain key. For example, parent "P" with key "G"
					// gives "P.G", while parent "" gives "G".
					if (parent.FullObjectID.Length > 0)
					{
						this.Add(parent.FullObjectID + "." + parentDef.Keys.PrimaryKey, objGroup);
					}
					else
					{
						this.Add(parentDef.Keys.PrimaryKey, objGroup);
					}
				}
				else
				{
					objGroup = new CObjectGroup(objGrp);
					this.Add(parentDef.Keys.PrimaryKey, objGroup);
				}
				
			}
		}

		#endregion
		#region private methods
		private bool Contains(IObjectGroup value)
		{

			return this.ContainsKey(value.Key);

		}

		private int IndexOf(IObjectGroup value)
		{
			return base.IndexOf(value.Key);
		}
		#endregion

		public void ResolveGroups(IObjectDefGroups objDefGroups)
		{
			IObjectDefinition parentDef;

			foreach(IObjectDefGroup objGrp in objDefGroups)
			{
				parentDef = (IObjectDefinition)objGrp;
				CObjectGroup objGroup = new CObjectGroup(objGrp);

				// A definition that has a Parent is keyed by the group's Key, which ResolveGroup
				// sets to the definition's FullObjectID.
				if (parentDef.Parent != null)
				{
					this.Add(objGroup.Key, objGroup);
				}
				else
				{
					this.Add(parentDef.Keys.PrimaryKey, objGroup);

				}
				
			}
		}

		/// <summary>
		/// Stops at the first group with a missing member, because ResolveMembers throws. Groups
		/// resolved before it stay resolved.
		/// </summary>
		public void ResolveGroupMembers(IDeviceInstance device)
		{
			foreach(CObjectGroup objGrp in this)
			{
				objGrp.ResolveMembers(device);
			}
		}

		/// <summary>
		/// An empty collection counts as resolved.
		/// </summary>
		internal bool IsResolved
		{
			get
			{
				foreach(CObjectGroup objGrp in this)
				{
					if (!objGrp.IsResolved)
						return false;
				}

				return true;
			}
		}
		#region IObjectGroups Members

		IObjectGroup IObjectGroups.this[int index]
		{
			get
			{
				return (IObjectGroup)base.GetByIndex(index);
			}
		}

		IObjectGroup IObjectGroups.this[string key]
		{
			get
			{
				return (IObjectGroup)base[key];
			}
		}

		bool IObjectGroups.Contains(IObjectGroup value)
		{
			return Contains(value);
		}

		bool IObjectGroups.Contains(string key)
		{
			return base.Contains(key);
		}

		int IObjectGroups.IndexOf(IObjectGroup value)
		{
			return IndexOf(value);
		}
		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new CObjGroupEnumerator(this);
		}
		#endregion

		#region IList Members
		object IList.this[int index]
		{
			get
			{
				return (IObjectGroup)base.GetByIndex(index);
			}
			set
			{
				// Writes by index are rejected, as are the other mutating IList members below.
				throw new NotSupportedException("Not Supported:" + base.GetType() +  " IList.this[set]");
			}
		}

		int IList.Add(object value)
		{
			throw new NotSupportedException("Not Supported:" + base.GetType() +  " IList.Add");
		}

		void IList.Clear()
		{
			throw new NotSupportedException("Not Supported:" + base.GetType() +  " IList.Clear");
		}

		bool IList.Contains(object value)
		{
			return Contains((IObjectGroup)value);
		}

		int IList.IndexOf(object value)
		{
			return IndexOf((IObjectGroup)value);
		}

		void IList.Insert(int index, object value)
		{
			throw new NotSupportedException("Not Supported:" + base.GetType() +  " IList.Insert");
		}

		bool IList.IsFixedSize
		{
			get
			{
				return base.IsFixedSize;
			}
		}

		bool IList.IsReadOnly
		{
			get
			{
				return base.IsReadOnly;
			}
		}

		void IList.Remove(object value)
		{
			throw new NotSupportedException("Not Supported:" + base.GetType() +  " IList.Remove");
		}

		void IList.RemoveAt(int index)
		{
			throw new NotSupportedException("Not Supported:" + base.GetType() +  " IList.RemoveAt");
		}

		#endregion

		#region ITypedList Members

		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// Descriptors come from a blank CObjectGroup, so the bound columns do not depend on
			// the collection's contents.
			return TypeDescriptor.GetProperties(new CObjectGroup());

		}

		string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
		{
			return this.GetType().Name;
		}

		#endregion

		#region CObjGroupEnumerator class

		/// <summary>
		/// Position-based enumerator like CObjDefEnumerator. It starts at -1, returns to -1 after
		/// the last item, and reads items through the IObjectGroups integer indexer.
		/// </summary>
		protected class CObjGroupEnumerator : IEnumerator
		{

			private IObjectGroups m_coll; 
			private int m_CurrentIndex = -1;
    
			public CObjGroupEnumerator(IObjectGroups coll) 
			{
				m_coll = coll; 
				m_CurrentIndex = -1;
			}
    
			#region IEnumerator Members
			public bool MoveNext() 
			{ 
				m_CurrentIndex++;
				if (m_CurrentIndex < m_coll.Count)
				{
					return(true); 
				}
				else
				{
					m_CurrentIndex = -1; 
					return(false); 
				}
			} 
    
			#endregion

			#region IEnumerator Members
			public object Current 
			{ 
				get 
				{ 
					if (m_CurrentIndex > -1)
					{
						return(m_coll[m_CurrentIndex]); 
					}
					else
					{ 
						throw new InvalidOperationException(); 
					}
				}
			} 
			public void Reset() 
			{ 
				m_CurrentIndex = -1; 
			}

			
    
			#endregion
		}

		#endregion ObjGroupEnumerator



	}
}
