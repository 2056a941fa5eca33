/*
 * Keeps a keyed, ordered collection of object instances and exposes it as a typed list for
 * binding. Instances are keyed by their primary key. The definitions constructor creates one
 * instance per definition through CreateObject and skips null results. Culture, dirty state,
 * cleaning, resolution and object counts are pushed to every member or gathered from them. The
 * collection also serves as its own security object: setting a permission writes it to every
 * member, and reading one folds the members' scopes into FULL, NONE or PARTIAL. IList's mutating
 * members throw NotSupportedException.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace PanelDefinition
{
	internal class CObjectInstances : CDictionaryList, IObjectInstances, IObjectSecurity, IResolver, IList, ITypedList
	{
		/// <summary>
		/// Culture last pushed to the members, kept so the getter can answer without asking any
		/// member.
		/// </summary>
		protected string m_CultureCode;

		public CObjectInstances() : base()
		{
		}
		public CObjectInstances(IObjectDefinitions iObjDefs) : base()
		{
			this.CreateFromDefinitions(iObjDefs);
		}

		/// <summary>
		/// Add, Contains and IndexOf must all agree on the key. That is why all three are virtual
		/// and are overridden together in CChildInstances.
		/// </summary>
		public virtual void Add(IObjectInstance value)
		{
			this.Add(value.Keys.PrimaryKey, value);
		}

		protected virtual bool Contains(IObjectInstance value)
		{
			return (ContainsKey(value.Keys.PrimaryKey));
		}

		protected virtual int IndexOf(IObjectInstance value)
		{
			return (IndexOfKey(value.Keys.PrimaryKey));
		}

		/// <summary>
		/// Each definition is cast to CObjectDefinition, so a definition of another type makes the
		/// loop throw. Results go through the virtual Add, so a derived class's key choice applies.
		/// </summary>
		protected virtual void CreateFromDefinitions(IObjectDefinitions iObjDefs)
		{
			IObjectInstance iObjInst;

			foreach (CObjectDefinition iObjDef in iObjDefs)
			{
				iObjInst = iObjDef.CreateObject();
				if (iObjInst != null)
					this.Add(iObjInst);
			}
		}

		#region IObjectInstances Members
		IObjectInstance IObjectInstances.this[int index]
		{
			get
			{
				return((IObjectInstance)GetByIndex(index));
			}
		}
		IObjectInstance IObjectInstances.this[string key]
		{
			get
			{
				return((IObjectInstance)this[key]);
			}
		}

		bool IObjectInstances.Contains(IObjectInstance value)
		{
			return (this.Contains(value));
		}
		/// <summary>
		/// Looks the key up directly in the base dictionary and bypasses the virtual instance-based
		/// Contains.
		/// </summary>
		bool IObjectInstances.Contains(string key)
		{
			return (base.Contains(key));
		}
		int IObjectInstances.IndexOf(IObjectInstance value)
		{
			return(this.IndexOf(value));
		}

		/// <summary>
		/// Returns the collection itself, so security reads and writes go through the aggregate
		/// members below.
		/// </summary>
		public IObjectSecurity Security
		{
			get
			{
				return(this);
			}
		}

		public string CultureCode
		{
			get
			{
				return(this.m_CultureCode);
			}
			// Stores the code and pushes it to the current members only. Instances added later do
			// not receive it here.
			set
			{
				this.m_CultureCode = value;
				foreach (IObjectInstance iObjInst in this)
				{
					iObjInst.CultureCode = value;
				}
			}
		}

		/// <summary>
		/// Sums each member's own ObjectCount rather than counting the members. For example,
		/// members reporting 1, 3 and 2 give 6. An empty collection gives 0.
		/// </summary>
		public int ObjectCount
		{
			get
			{
				int cnt = 0;
				foreach(IObjectInstance instance in this)
				{
					cnt += instance.ObjectCount;
				}
				return (cnt);
			}
		}
	
		/// <summary>
		/// Returns true at the first dirty member. An empty collection counts as clean.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				foreach(IObjectInstance instance in this)
				{
					if (instance.IsDirty == true)
						return (true);
				}
				return (false);
			}
		}
		public void Clean()
		{
			foreach(IObjectInstance instance in this)
			{
				instance.Clean();
			}
		}
		/// <summary>
		/// Builds a new CObjectGroup over this collection on every call; nothing is cached.
		/// </summary>
		public IObjectGroup Group(IObjectInstance parent, string grpType)
		{
			return (new CObjectGroup(parent, grpType, this));
		}

		#region IObjectSecurity Members
		public COMPONENT_SCOPE Viewable
		{
			get
			{
				return(GetPropertyScope(COMPONENT_PROPERTY.View));
			}
			// Writes the scope to each member's security. The getter recomputes from the members,
			// so it reports FULL or NONE only if every member ended up with that value.
			set
			{
				foreach(IObjectInstance instance in this)
				{
					instance.Security.Viewable = value;
				}
			}
		}
		COMPONENT_SCOPE IObjectSecurity.Editable
		{
			get
			{
				return(GetPropertyScope(COMPONENT_PROPERTY.Edit));
			}
			set
			{
				foreach(IObjectInstance instance in this)
				{
					instance.Security.Editable = value;
				}
			}
		}
		COMPONENT_SCOPE IObjectSecurity.Uploadable
		{
			get
			{
				return(GetPropertyScope(COMPONENT_PROPERTY.Upload));
			}
			set
			{
				foreach(IObjectInstance instance in this)
				{
					instance.Security.Uploadable = value;
				}
			}
		}
		COMPONENT_SCOPE IObjectSecurity.Downloadable
		{
			get
			{
				return(GetPropertyScope(COMPONENT_PROPERTY.Download));
			}
			set
			{
				foreach(IObjectInstance instance in this)
				{
					instance.Security.Downloadable = value;
				}
			}
		}
		COMPONENT_SCOPE IObjectSecurity.Persistable
		{
			get
			{
				return(GetPropertyScope(COMPONENT_PROPERTY.Persist));
			}
			set
			{
				foreach(IObjectInstance instance in this)
				{
					instance.Security.Persistable = value;
				}
			}
		}
		COMPONENT_SCOPE IObjectSecurity.Componential
		{
			get
			{
				return(GetPropertyScope(COMPONENT_PROPERTY.Componential));
			}
			set
			{
				foreach(IObjectInstance instance in this)
				{
					instance.Security.Componential = value;
				}
			}
		}
		COMPONENT_SCOPE IObjectSecurity.IsDatabasePropertyOnly
		{
			get
			{
				return(GetPropertyScope(COMPONENT_PROPERTY.IsDatabasePropertyOnly));
			}
			set
			{
				foreach(IObjectInstance instance in this)
				{
					instance.Security.IsDatabasePropertyOnly = value;
				}
			}
		}

		/// <summary>
		/// Folds one permission across the members. It returns PARTIAL at the first member that is
		/// PARTIAL or that disagrees with the members seen so far. Otherwise it returns FULL if all
		/// members were FULL and NONE if all were NONE. Example: FULL, FULL, NONE gives full=2 when
		/// NONE arrives, so the result is PARTIAL. An empty collection returns NONE.
		/// </summary>
		protected COMPONENT_SCOPE GetPropertyScope(COMPONENT_PROPERTY propID)
		{
			int full = 0;
			int none = 0;
			COMPONENT_SCOPE cs;

			foreach(IObjectInstance instance in this)
			{
				switch (propID)
				{
					case COMPONENT_PROPERTY.Download:
						cs = instance.Security.Downloadable;
						break;
					case COMPONENT_PROPERTY.Upload:
						cs = instance.Security.Uploadable;
						break;
					case COMPONENT_PROPERTY.Edit:
						cs = instance.Security.Editable;
						break;
					case COMPONENT_PROPERTY.View:
						cs = instance.Security.Viewable;
						break;
					case COMPONENT_PROPERTY.Persist:
						cs = instance.Security.Persistable;
						break;
					case COMPONENT_PROPERTY.Componential:
						cs = instance.Security.Componential;
						break;
					case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
						cs = instance.Security.IsDatabasePropertyOnly;
						break;
					default:
						throw(new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit"));
				}
				// A scope outside these three cases changes neither counter and does not end the
				// loop.
				switch (cs)
				{
					case COMPONENT_SCOPE.FULL:
						if (none == 0)
							full++;
						else
							return(COMPONENT_SCOPE.PARTIAL);
						break;
					case COMPONENT_SCOPE.NONE:
						if (full == 0)
							none++;
						else
							return(COMPONENT_SCOPE.PARTIAL);
						break;
					case COMPONENT_SCOPE.PARTIAL:
						return(COMPONENT_SCOPE.PARTIAL);
				}
			}
			if (full != 0)
				return(COMPONENT_SCOPE.FULL);
			return(COMPONENT_SCOPE.NONE);
		}
		#endregion

		#region IResolver Members
		/// <summary>
		/// Asks every member to resolve and ignores each member's result. It then reports success
		/// only if all members now report resolved.
		/// </summary>
		bool IResolver.Resolve()
		{
			foreach (IObjectInstance iObjInst in this)
			{
				((IResolver)iObjInst).Resolve();
			}
			return(((IResolver)this).IsResolved);
		}

		/// <summary>
		/// An empty collection counts as resolved.
		/// </summary>
		bool IResolver.IsResolved
		{
			get
			{
				foreach (IObjectInstance iObjInst in this)
				{
					if (((IResolver)iObjInst).IsResolved == false)
						return(false);
				}
				return(true);
			}
		}
		#endregion
		#endregion

		#region IEnumerable Members (COveride to provide a typed object reference vs an object reference
		/// <summary>
		/// Explicit IEnumerable implementation that walks members by position through the
		/// IObjectInstances indexer, so Current is the instance itself.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return (new CObjInstanceEnumerator(this));
		}

		/// <summary>
		/// Index-based enumerator that starts at -1. When MoveNext runs past the end it resets to
		/// -1, so Current then throws and a further MoveNext starts again from the first item.
		/// </summary>
		protected class CObjInstanceEnumerator : IEnumerator
		{
			private IObjectInstances m_coll;
			private int m_CurrentIndex = -1;
			public CObjInstanceEnumerator(IObjectInstances coll)
			{
				m_coll = coll;
				m_CurrentIndex = -1;
			}
			public bool MoveNext()
			{
				++m_CurrentIndex;
				if (m_CurrentIndex < m_coll.Count)
					return true;
				else
				{
					m_CurrentIndex = -1;
					return false;
				}
			}
			public object Current
			{
				get 
				{
					if (m_CurrentIndex <= -1) // Jump out if beyond the edges
					{
						throw new InvalidOperationException();
					}
					return m_coll[m_CurrentIndex]; // Return the current object
				}
			}
			public void Reset()
			{
				m_CurrentIndex = -1;
			}
		}
		#endregion

		#region ICollection Signature Overrides
		/// <summary>
		/// Read-only positional indexer for IList consumers, using the same lookup as the
		/// IObjectInstances indexer.
		/// </summary>
		object IList.this[int index]
		{
			get
			{
				return((IObjectInstance)GetByIndex(index));
			}
			set
			{
				throw(new NotSupportedException("Not Supported:" + GetType().ToString() + " IList.this[set]"));
			}
		}

		int IList.Add(object value)
		{
			throw(new NotSupportedException("Not Supported:" + GetType().ToString() + " IList.Add"));
		}

		void IList.Clear()
		{
			throw(new NotSupportedException("Not Supported:" + GetType().ToString() + " IList.Clear"));
		}

		/// <summary>
		/// The argument is cast to IObjectInstance, so a non-instance object throws
		/// InvalidCastException instead of returning false.
		/// </summary>
		bool IList.Contains(object value)
		{
			return(this.Contains((IObjectInstance)value));
		}

		int IList.IndexOf(object value)
		{
			return(this.IndexOf((IObjectInstance)value));
		}

		void IList.Insert(int index, object value)
		{
			throw(new NotSupportedException("Not Supported:" + GetType().ToString() + " IList.Insert"));
		}

		bool IList.IsFixedSize
		{
			get
			{
				return(this.IsFixedSize);
			}
		}
		bool IList.IsReadOnly
		{
			get
			{
				return(this.IsReadOnly);
			}
		}

		void IList.Remove(object value)
		{
			throw(new NotSupportedException("Not Supported:" + GetType().ToString() + " IList.Remove"));
		}

		void IList.RemoveAt(int index)
		{
			throw(new NotSupportedException("Not Supported:" + GetType().ToString() + " IList.RemoveAt"));
		}
		#endregion

		#region ITypedList Members
		/// <summary>
		/// Describes the list's columns from a freshly created CObjectInstance, so binding sees
		/// that class's properties whatever the list holds or the accessors ask for.
		/// </summary>
		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			return(System.ComponentModel.TypeDescriptor.GetProperties(new CObjectInstance()));
		}

		string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
		{
			return(this.GetType().Name);
		}
		#endregion
	}
}
