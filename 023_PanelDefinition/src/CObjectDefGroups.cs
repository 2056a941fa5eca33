/*
 * A keyed collection of group object definitions built on CDictionaryList, where each group is
 * stored under its primary key. LoadXml turns each ObjectDefinition child into a CObjectDefGroup.
 * ResolveWithTypes passes a type set to every member, and IsResolved reports whether all members
 * are resolved. The IList and IEnumerable views can only read: the mutating IList members throw
 * NotSupportedException, and enumeration walks the entries by index. ITypedList describes items
 * with CObjectDefGroup's properties for data binding, and Clone builds a new collection of cloned
 * groups.
 */
using System;
using System.Xml;
using System.Collections;
using System.ComponentModel;
namespace PanelDefinition
{
	#region CObjectDefGroups
	internal class CObjectDefGroups : CDictionaryList, IObjectDefGroups, ICollection, IEnumerable, IList, ITypedList, ICloneable
	{
		#region Constructors
		public CObjectDefGroups()
		{}

		/// <summary>
		/// Copies nothing from the source; Clone fills the new collection itself.
		/// </summary>
		public CObjectDefGroups(CObjectDefGroups groups)
		{
		}
		#endregion // Constructors
		
		#region Protected Functions
		/// <summary>
		/// Membership and position are looked up by the group's primary key, not by reference.
		/// </summary>
		private bool Contains(IObjectDefGroup value)
		{
			return ContainsKey(((IObjectDefinition)value).Keys.PrimaryKey);
		}
		private int IndexOf(IObjectDefGroup value)
		{
			return base.IndexOf(((IObjectDefinition)value).Keys.PrimaryKey);
		}

		#endregion // Protected Functions
		#region CObjectDefGroups XML
		public virtual void LoadXml(XmlTextReader xmlRdr)
		{
			LoadXmlObjectGroups(xmlRdr);
		}

		protected void LoadXmlObjectGroups(XmlTextReader xmlRdr)
		{
			// Reads children until the end element with the starting element's name; an empty
			// element has no children and the reader is left on it.
			string strEndElement = xmlRdr.Name;
			if(xmlRdr.IsEmptyElement)
				return;
			xmlRdr.Read();
			xmlRdr.MoveToContent();
			// Stops only at the end tag that has the starting element's name, so end tags of other
			// names are passed over.
			while((xmlRdr.NodeType != XmlNodeType.EndElement)||(xmlRdr.Name != strEndElement))
			{
				// This is the call back method when a object is discovered!
				switch(xmlRdr.Name)
				{
					case "ObjectDefinition":
						LoadXmlObjectGroup(xmlRdr);
						break;
					default:
						// Throw an Exception!
						throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlObjectGroups",xmlRdr);
				}
				xmlRdr.Read();
				xmlRdr.MoveToContent();
			}
		}

		protected void LoadXmlObjectGroup(XmlTextReader xmlRdr)
		{
			CObjectDefGroup defGroup = new CObjectDefGroup();
			defGroup.LoadXml(xmlRdr);
			// The key is read after LoadXml because the primary key comes from the loaded XML.
			Add(defGroup.Keys.PrimaryKey, defGroup);
		}
		#endregion // CObjectDefGroups XML
		#region Resolve With Types
		public void ResolveWithTypes(CObjectTypes objTypes)
		{
			foreach(CObjectDefGroup member in this)
			{
				member.ResolveWithTypes(objTypes);
			}
		}
		#endregion //ResolveWithTypes
		/// <summary>
		/// An empty collection reports true, because no member can fail the check.
		/// </summary>
		internal bool IsResolved
		{
			get
			{
				foreach(CObjectDefGroup member in this)
				{
					if(!member.IsResolved)
						return false;
				}
				return true;
			}
		}
		#region IObjectDefGroups
		IObjectDefGroup IObjectDefGroups.this[int index]
		{get{return (IObjectDefGroup)GetByIndex(index);}}
		IObjectDefGroup IObjectDefGroups.this[string key]
		{get{return (IObjectDefGroup)this[key];}}
		bool IObjectDefGroups.Contains(IObjectDefGroup value)
		{ return Contains(value);}
		bool IObjectDefGroups.Contains(string key)
		{ return base.Contains(key);}
		int IObjectDefGroups.IndexOf(IObjectDefGroup value)
		{ return IndexOf(value);}
		#endregion //IObjectDefGroups

		#region Collection Functions
		#region IEnumerable
		IEnumerator IEnumerable.GetEnumerator()
		{	return new CObjDefGroupEnumerator(this);}
		#endregion // IEnumerable

		/// <summary>
		/// Enumerates by index through the IObjectDefGroups indexer, so every item comes from
		/// GetByIndex.
		/// </summary>
		protected class CObjDefGroupEnumerator : IEnumerator
		{
			private IObjectDefGroups m_coll;
			private int m_CurrentIndex = -1;

			public CObjDefGroupEnumerator(IObjectDefGroups coll)
			{m_coll = coll; m_CurrentIndex = -1;}

			public bool MoveNext()
			{
				// Example with two groups: MoveNext returns true at index 0, true at 1, then false
				// and sets the index back to -1, so Current throws and a further MoveNext starts
				// again at 0.
				m_CurrentIndex++;
				if(m_CurrentIndex < m_coll.Count)
					return true;
				m_CurrentIndex = -1;
				return false;
			}
			public object Current
			{
				get 
				{	
					if(m_CurrentIndex <= -1)
						throw new System.InvalidOperationException();
					return m_coll[m_CurrentIndex];
				}
			}
			public void Reset()
			{m_CurrentIndex = -1;}
		}

		#region IList
		object IList.this[int index]
		{
			get{return (IObjectDefGroup)GetByIndex(index);}
			// Items cannot be replaced through IList; the setter always throws.
			set { throw new
					  NotSupportedException("Not Supported:"+this.GetType()+" IList.this[set]");}
		}
		int IList.Add(object value)
		{throw new
				NotSupportedException("Not Supported:"+this.GetType()+" IList.Add");}
		void IList.Clear()
		{throw new
				NotSupportedException("Not Supported:"+this.GetType()+" IList.Clear");}
		bool IList.Contains(object value)
		{return Contains((IObjectDefGroup)value);}
		int IList.IndexOf(object value)
		{return IndexOf((IObjectDefGroup)value);}
		void IList.Insert(int index, object value)
		{throw new
				NotSupportedException("Not Supported:"+this.GetType()+" IList.Insert");}
		bool IList.IsFixedSize
		{get{return IsFixedSize;}}
		bool  IList.IsReadOnly
		{get {return IsReadOnly;}}
		void  IList.Remove(object value)
		{throw new
				NotSupportedException("Not Supported:"+this.GetType()+" IList.Remove");}
		void  IList.RemoveAt(int index)
		{throw new
				NotSupportedException("Not Supported:"+this.GetType()+" IList.RemoveAt");}
		#endregion

		#region ITypedList
		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// Properties are taken from a new empty CObjectDefGroup, whatever listAccessors holds,
			// so every binding sees the same columns.
			return TypeDescriptor.GetProperties(new CObjectDefGroup());
		}
		string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
		{return GetType().Name; }
		#endregion
		#endregion // Collection Functions
		#region ICloneable
		public object Clone()
		{
			CObjectDefGroups objDefGroups = new CObjectDefGroups(this);
			// Clearing the new collection before copying means it holds only the clones added
			// below.
			objDefGroups.Clear();
		
			CObjectDefGroup objDefGroup;
			foreach(CObjectDefGroup obj in this)
			{
				objDefGroup = (CObjectDefGroup)obj.Clone();
				// Each clone is added under its own primary key, so the copy keeps the original
				// keys and order.
				objDefGroups.Add(objDefGroup.Keys.PrimaryKey, objDefGroup); 
			}

			return objDefGroups;
		}
		#endregion
	} // end class CObjectDefGroups
	#endregion
}
