/*
 * Stores object definitions keyed by their primary key and exposes them through the definitions,
 * security, list and typed-list interfaces. Definitions arrive from XML through
 * CObjectDefinitionLoader, or through the copy constructor, which clones each definition and
 * copies the culture code. Aggregate properties such as IsResolved, FullCount and ObjectCount, and
 * every security setter, reach each contained definition. The security getters fold the
 * per-definition scopes into one FULL, NONE or PARTIAL value. The IList view is read-only, because
 * its mutating members throw NotSupportedException. Enumeration goes through CObjDefEnumerator,
 * which walks the items by index.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;

namespace PanelDefinition
{
	public class CObjectDefinitions : CDictionaryList, IObjectDefinitions, IObjectSecurity, IList, ITypedList, ICloneable
	{
		#region data
		protected string m_CultureCode  = null;
		#endregion
		#region constructors


		public CObjectDefinitions()
		{
			// The collection is still empty here, so the setter only stores null and its loop does
			// nothing.
			CultureCode = null;
		}

		protected CObjectDefinitions(CObjectDefinitions cObjDefs)
		{
			CObjectDefinition objDef;

			foreach(CObjectDefinition obj in cObjDefs)
			{
				objDef = (CObjectDefinition)obj.Clone();
				this.Add(objDef.Keys.PrimaryKey, objDef);
			}

			// Assigned after the clones are added, so the setter also pushes the culture code onto
			// each cloned definition.
			this.CultureCode = cObjDefs.CultureCode;
			
		}
		#endregion
		#region private methods

		private bool Contains(IObjectDefinition value)
		{
			return this.ContainsKey(value.Keys.PrimaryKey);

		}

		private int IndexOf(IObjectDefinition value)
		{
			return this.IndexOfKey(value.Keys.PrimaryKey);
		}
		#endregion

		#region xml processing


		/// <summary>
		/// The reader must sit on the container element. Each pass loads one ObjectDefinition child
		/// and then advances past it, so the loop stops on the container's matching end tag. An
		/// unexpected child name throws XmlNodeHandlerInvalidChildNodeException.
		/// </summary>
		public virtual void LoadXml(XmlTextReader xmlRdr)
		{
			string parentName = xmlRdr.Name;
			
			xmlRdr.Read();
			xmlRdr.MoveToContent();

			while ( !(xmlRdr.NodeType == XmlNodeType.EndElement && xmlRdr.Name == parentName) )
			{
				switch ( xmlRdr.Name )
				{

					case "ObjectDefinition":
						LoadXmlObjectDefinition(xmlRdr);
						break;

					default:
						throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlObjectDefinitions", xmlRdr);

				}

				xmlRdr.Read();
				xmlRdr.MoveToContent();
			};

		}

		protected void LoadXmlObjectDefinition(XmlTextReader xmlRdr)
		{
			IObjectDefinition objDef;
			objDef = CObjectDefinitionLoader.LoadObjectDefinition(xmlRdr);
			// The definition's primary key is the dictionary key. The private Contains and IndexOf
			// look definitions up by the same key.
			this.Add(objDef.Keys.PrimaryKey, objDef);
		}


		#endregion

		#region IDefinitions Members
		IObjectDefinition IDefinitions.this[int index]
		{
			get
			{
				return (IObjectDefinition)base.GetByIndex(index);
			}
		}

		IObjectDefinition IDefinitions.this[string key]
		{
			get
			{
				return (IObjectDefinition)base[key];
			}
		}

		bool IDefinitions.Contains(IObjectDefinition value)
		{
			return Contains(value);
		}

		bool IDefinitions.Contains(string key)
		{
			return base.Contains(key);
		}

		int IDefinitions.IndexOf(IObjectDefinition value)
		{
			return IndexOf(value);
		}

		/// <summary>
		/// Collects each definition's localized Name, throws ArgumentException as soon as a name
		/// repeats, and returns the array sorted with the default string comparer. The duplicate
		/// check scans the array filled so far, so its cost grows with the square of Count.
		/// </summary>
		string[] IDefinitions.GetNames()
		{
			string[] names = new string[this.Count];
			int index = 0;

			foreach (IObjectDefinition objDef in this)
			{
				if (((IList)names).Contains(objDef.Name))
				{
					throw new ArgumentException("Duplicate name found.\nAll ObjectDefinitions must have a unique localized name.", "name");
				}

				names[index] = objDef.Name;
				index++;
			}

			Array.Sort<string>(names);
			return names;
		}

		/// <summary>
		/// Linear search on the exact localized Name. The first match wins, and the method returns
		/// null when no definition matches.
		/// </summary>
		IObjectDefinition IDefinitions.GetDefinitionFromName(string name)
		{
			foreach (IObjectDefinition objDef in this)
			{
				if (objDef.Name == name)
					return objDef;
			}

			return null;
		}
		#endregion

		/// <summary>
		/// An empty collection counts as resolved.
		/// </summary>
		public virtual bool IsResolved
		{
			get
			{
				foreach(IObjectDefinition objDef in this)
				{
					if (!objDef.IsResolved)
						return false;
				}

				return true;
			}
		}

		#region IObjectSecurity Members

		/// <summary>
		/// Returns the collection itself, so security reads and writes go to the explicit
		/// IObjectSecurity members below.
		/// </summary>
		public IObjectSecurity Security 
		{
			get
			{
				return this;
			}
		}	

		/// <summary>
		/// The setter pushes the value only onto definitions present at that moment. Definitions
		/// added later keep their own culture code.
		/// </summary>
		public virtual string CultureCode 
		{ 
			get 
			{
				return m_CultureCode;
			}

			set
			{
				m_CultureCode = value;
				foreach(IObjectDefinition obj in this)
				{
					obj.CultureCode = value;
				}
			}
		}

		/// <summary>
		/// Sums each definition's FullCount; an empty collection gives 0.
		/// </summary>
		public int FullCount
		{
			get
			{
				int count = 0;

				foreach(IObjectDefinition obj in this)
				{
					count += obj.FullCount;
				}

				return count;
			}
		}

		public int ObjectCount
		{
			get
			{
				int count = 0;

				foreach(IObjectDefinition obj in this)
				{
					count += obj.ObjectCount;
				}

				return count;
			}

		}

		#endregion

		public virtual IObjectInstances CreateObjects()
		{
			return new CObjectInstances(this);
		}


		/// <summary>
		/// The argument must be a CEnumeratedDefinitions. One CEnumeratedPair per definition is
		/// appended to it, using the enumeration's Name and DataType, and the same object is
		/// returned.
		/// </summary>
		public virtual IEnumeratedType Enumerate(IEnumeratedType iEnumeration)
		{
			CEnumeratedDefinitions enumDefs;

			enumDefs = iEnumeration as CEnumeratedDefinitions;

			foreach (IObjectDefinition objDef in this)
			{
				enumDefs.Add(new CEnumeratedPair(enumDefs.Name, objDef.ObjectName, objDef.Name, false, 
							objDef.FullObjectID, enumDefs.DataType));
			}
			return enumDefs;
		}





		#region IObjectSecurity Members

		/// <summary>
		/// The getter folds all definitions' Editable scopes through GetActionAccess. The setter
		/// assigns the value to each definition. The other security properties below follow the
		/// same pattern.
		/// </summary>
		COMPONENT_SCOPE IObjectSecurity.Editable
		{
			get
			{
				return GetActionAccess(COMPONENT_PROPERTY.Edit);
			}
			set
			{
				foreach (IObjectDefinition obj in this)
				{
					obj.Security.Editable = value;
				}
			}
		}

		COMPONENT_SCOPE IObjectSecurity.Viewable
		{
			get
			{
				return GetActionAccess(COMPONENT_PROPERTY.View);
			}
			set
			{
				foreach (IObjectDefinition obj in this)
				{
					obj.Security.Viewable = value;
				}
			}
		}
		COMPONENT_SCOPE IObjectSecurity.Uploadable
		{
			get
			{
				return GetActionAccess(COMPONENT_PROPERTY.Upload);
			}
			set
			{
				foreach (IObjectDefinition obj in this)
				{
					obj.Security.Uploadable = value;
				}
			}
		}
		COMPONENT_SCOPE IObjectSecurity.Downloadable
		{
			get
			{
				return GetActionAccess(COMPONENT_PROPERTY.Download);
			}
			set
			{
				foreach (IObjectDefinition obj in this)
				{
					obj.Security.Downloadable = value;
				}
			}
		}

		COMPONENT_SCOPE IObjectSecurity.Persistable
		{
			get
			{
				return GetActionAccess(COMPONENT_PROPERTY.Persist);
			}
			set
			{
				foreach (IObjectDefinition obj in this)
				{
					obj.Security.Persistable = value;
				}
			}
		}

		COMPONENT_SCOPE IObjectSecurity.Componential
		{
			get
			{
				return GetActionAccess(COMPONENT_PROPERTY.Componential); 
			}
			set
			{
				foreach (IObjectDefinition obj in this)
				{
					obj.Security.Componential = value;
				}

			}
		}
		COMPONENT_SCOPE IObjectSecurity.IsDatabasePropertyOnly
		{
			get
			{
				return GetActionAccess(COMPONENT_PROPERTY.IsDatabasePropertyOnly);
			}
			set
			{
				foreach (IObjectDefinition obj in this)
				{
					obj.Security.IsDatabasePropertyOnly = value;
				}
			}
		}

		#endregion


		#region protected members
		
		/// <summary>
		/// Folds one security action across all definitions. All FULL gives FULL, all NONE gives
		/// NONE, and an empty collection gives NONE. Any PARTIAL, or a mix, returns PARTIAL at
		/// once. For example, with FULL then NONE, fullCount is 1 when NONE arrives, so the method
		/// returns PARTIAL on the second item.
		/// </summary>
		protected COMPONENT_SCOPE GetActionAccess(COMPONENT_PROPERTY action)
		{
			int noneCount = 0;
			int fullCount = 0;
			COMPONENT_SCOPE access;

			foreach (IObjectDefinition obj in this)
			{
				switch(action)
				{
					case COMPONENT_PROPERTY.Download: access = obj.Security.Downloadable; break;
					case COMPONENT_PROPERTY.Upload: access = obj.Security.Uploadable;  break;
					case COMPONENT_PROPERTY.Edit: access = obj.Security.Editable; break;
					case COMPONENT_PROPERTY.View: access = obj.Security.Viewable; break;
					case COMPONENT_PROPERTY.Persist: access = obj.Security.Persistable; break;
					case COMPONENT_PROPERTY.Componential: access = obj.Security.Componential; break;
					case COMPONENT_PROPERTY.IsDatabasePropertyOnly: access = obj.Security.IsDatabasePropertyOnly; break;
					// Any action value not listed above throws before a scope is read.
					default: throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit");
				}

				switch(access)
				{
					case COMPONENT_SCOPE.FULL:
						if (noneCount == 0)
							fullCount++;
						else
							return COMPONENT_SCOPE.PARTIAL;
						break;

					case COMPONENT_SCOPE.NONE:
						if (fullCount == 0)
							noneCount++;
						else
							return COMPONENT_SCOPE.PARTIAL;
						break;

					case COMPONENT_SCOPE.PARTIAL:
						return COMPONENT_SCOPE.PARTIAL;
				}
			}
			return fullCount == 0 ? COMPONENT_SCOPE.NONE : COMPONENT_SCOPE.FULL;
		}

		#endregion
		// IList
		#region IList Members
		object IList.this[int index]
		{
			get
			{
				return (IObjectDefinition)base.GetByIndex(index);
			}
			set
			{
				// Writes by index are rejected; the collection changes only through its typed Add
				// calls.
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
			// The cast throws for an object that is not an IObjectDefinition, and the lookup goes
			// by the definition's primary key.
			return Contains((IObjectDefinition)value);
		}

		int IList.IndexOf(object value)
		{
			return IndexOf((IObjectDefinition)value);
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

		/// <summary>
		/// Property descriptors come from a new blank CObjectDefinition, so data binding sees the
		/// same columns whatever the collection holds, even when it is empty.
		/// </summary>
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			return TypeDescriptor.GetProperties(new CObjectDefinition());
		}

		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return this.GetType().Name;
		}


		#region ICloneable Members

		/// <summary>
		/// Always produces a CObjectDefinitions through the copy constructor, with each definition
		/// cloned.
		/// </summary>
		object ICloneable.Clone()
		{
			// our clone constructor
			return new CObjectDefinitions(this);
		}
		#endregion



		#region CObjDefEnumerator class

		/// <summary>
		/// Walks the collection by position, starting at -1 before the first item. Count is read on
		/// each step, not captured up front.
		/// </summary>
		protected class CObjDefEnumerator : IEnumerator
		{

			private IObjectDefinitions m_coll; 
			private int m_CurrentIndex = -1;
    
			public CObjDefEnumerator(IObjectDefinitions coll) 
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
					// Returns to the start position after the end, so Current then throws and a
					// further MoveNext begins again at the first item.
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
						// Goes through the IDefinitions integer indexer, which reads the item by
						// position with GetByIndex.
						return(((IDefinitions)m_coll)[m_CurrentIndex]); 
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

		#endregion ObjDefEnumerator


		#region IEnumerable Members
		
		IEnumerator IEnumerable.GetEnumerator()
		{
			return new CObjDefEnumerator(this);
		}
		#endregion


	}

}
