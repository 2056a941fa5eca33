/*
 * Presents an array-valued object instance whose elements are built from an array definition and
 * addressed by that definition's own bounds rather than from zero. Elements sit in an ArrayList
 * where bounded index i maps to slot i - LowerBound. The bounded indexer, the enumerator and the
 * zero-based IList view all go through that mapping. Culture, the dynamic flag, parent and default
 * values are pushed down to every element, while dirtiness, resolution and critical objects are
 * gathered up from them. CObjectInstanceArraySecurity folds the elements' scopes into one FULL,
 * NONE or PARTIAL answer and writes scope changes to each element.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace PanelDefinition
{
	// In the case of CObjectInstanceArray the CObjectDefintionArray.Lowerbound and CObjectDefinitionArray.Upperbound define the extent of the array
	// E.g. CObjectDefinitionArray LowerBound = 1, upperbound = 5 gives an array of 5 elements with LowerBound = 1, Upper =5 & Count = 5 
	// This differs from the nurmal sense of a lowerbound being zero

	/// <summary>
	/// Summary description for CObjectInstanceArray.
	/// </summary>
    internal class CObjectInstanceArray : CObjectInstance, IObjectInstanceArray, System.Collections.IList, System.ComponentModel.ITypedList
	{
		/// <summary>
		/// Element slots in bounded order. This stays null until CreateArrayElements fills it, so
		/// members that read Count or enumerate assume a definition has been applied.
		/// </summary>
		protected System.Collections.ArrayList  m_Elements;
		/// <summary>
		/// First valid index, taken from the array definition. It may be non-zero, e.g. 1.
		/// </summary>
		protected int							m_LowerBound;
		/// <summary>
		/// Template instance built from the definition's element definition. Parent and IsDynamic
		/// are kept in step on it as well as on the elements.
		/// </summary>
		protected IObjectInstance				m_ElementDescription;
		/// <summary>
		/// Copied from the definition. It is passed to each created element as IsComponentMember
		/// and read by the security class when aggregating Componential.
		/// </summary>
		internal bool							m_ElementsAreComponents;
        /// <summary>
        /// Builds an array with a lower bound of -1 and no element list; the list stays null until
        /// a definition is applied.
        /// </summary>
        public CObjectInstanceArray()
		{
			Init();
			Elements = null;
			m_LowerBound = -1;
			m_ElementsAreComponents = false;
		}
		/// <summary>
		/// Builds the array and all its elements from an array definition in one step.
		/// </summary>
		internal CObjectInstanceArray(IObjectDefinition objDef)
		{
			Init();
			Elements = null;
			CreateFromDefinition(objDef);
		}
		protected System.Collections.ArrayList	Elements					    {get {return m_Elements;} 
															                    set {m_Elements = value;}}

		/// <summary>
		/// Setting pushes the culture to every element before storing it on the array itself;
		/// getting returns the array's own value.
		/// </summary>
		public override string CultureCode
		{
			get
			{
				return base.CultureCode;
			}
			set
			{
				if(Elements != null)
				{
					foreach(CObjectInstance elem in Elements)
					{
						elem.CultureCode = value;
					}
				}
				base.CultureCode = value;
			}
		}
        public override bool IsComponentMember
        {
            get { return base.IsComponentMember; } set { base.IsComponentMember = value; } 
        }
		public override bool 			IsArray													{get {return true;}}
		/// <summary>
		/// True as soon as any element is dirty. An array with no element list, or with only clean
		/// elements, reports false, and the array's own base state is not consulted.
		/// </summary>
		public override bool 			IsDirty
		{
			get
			{
				if(Elements != null)
				{
					foreach(CObjectInstance propInstance in Elements)
					{
						if(propInstance.IsDirty)
						{
							return true;
						}
					}
				}
				return false;
			}
		}
        /// <summary>
        /// Setting updates the element template and every element so they all agree. The cast
        /// assumes the template was already created from a definition.
        /// </summary>
        public override bool            IsDynamic
		{
			get {return m_IsDynamic;}
			set 
            {
                m_IsDynamic = value; 
                ((CObjectInstance)m_ElementDescription).IsDynamic = value;
				if(Elements != null)
				{
					foreach(CObjectInstance propInstance in Elements)
					{
						propInstance.IsDynamic = value;
					}
				}
			}
		}
		/// <summary>
		/// Number of element slots, which also fixes UpperBound.
		/// </summary>
		public override int				ObjectCount				    {get{return(Elements.Count);}}
		/// <summary>
		/// Elements get the array's own Parent rather than the array itself, so setting it here
		/// rebinds the template and every element.
		/// </summary>
		public override IObjectInstance	Parent
		{
			get {return m_Parent;}
			set
			{
				m_Parent = value;
				if(ElementDescription != null)
				{
					((CObjectInstance)ElementDescription).Parent = value;
				}
				BindArrayElements();
			}
		}
		/// <summary>
		/// A non-zero lower bound is written as the numeric range of the bounds; a zero lower bound
		/// gives "()".
		/// </summary>
		protected override string IndexPath
		{
			get 
			{
				if(LowerBound != 0)
				{
					return (new CNumericRange(LowerBound,UpperBound)).ToString();
				}
				else
				{
					return "()";
				}
			}
		}
		/// <summary>
		/// Cleans each element; nothing on the array itself is touched.
		/// </summary>
		public override void Clean()
		{
			if(Elements != null)
			{
				foreach(CObjectInstance propInstance in Elements)
				{
					propInstance.Clean();
				}
			}
		}
        /// <summary>
        /// Elements are unbound first, then the base removes the array's own dynamic objects.
        /// </summary>
        internal override void RemoveAndUnbindDynamicObjects()
        {
            foreach(CObjectInstance obj in this)
            {
                obj.RemoveAndUnbindDynamicObjects();
            }

            base.RemoveAndUnbindDynamicObjects();
        }
        /// <summary>
        /// Only acts when sub-values are requested. Each element gets its defaults with the trace
        /// output indented one level for the nested calls; when bSetSubValues is false nothing
        /// happens.
        /// </summary>
        internal override void  SetDefaultValues(bool bSetSubValues)
        {
            if(bSetSubValues == true)
            {
                System.Diagnostics.Trace.Indent();
                foreach(CObjectInstance obj in this)
                {
                    obj.SetDefaultValues(bSetSubValues);
                }
                System.Diagnostics.Trace.Unindent();
            }
        }

        #region Overrides

        /// <summary>
        /// Uses the array-specific security, so scope reads and writes go through the elements.
        /// </summary>
        protected override void CreateSecurity(IObjectInstance obj, IComponentObjectMgr security)
        {
            m_Security = new CObjectInstanceArraySecurity(obj,security);
        }

		/// <summary>
		/// The lower bound must be stored before the elements are created, since
		/// CreateArrayElements places each element at i - LowerBound.
		/// </summary>
		protected override void CreateFromDefinition(IObjectDefinition objDef)
		{
			base.CreateFromDefinition(objDef);
			m_LowerBound               = ((IObjectDefinitionArray)objDef).LowerBound;
			m_ElementsAreComponents    = ((CObjectDefinitionArray)objDef).m_ElementsAreComponents;
			CreateAndBindArrayElements((IObjectDefinitionArray)objDef);
		}

        /// <summary>
        /// The template is created first, then the elements, then the binding, so binding sees the
        /// full element list.
        /// </summary>
        protected void CreateAndBindArrayElements(IObjectDefinitionArray objDef)
		{
			// only interested if objDef is not null
			if(objDef != null)
			{        
				// make an element of the correct type 
				m_ElementDescription = objDef.ElementDefinition.CreateObject();
				CreateArrayElements(objDef);
				BindArrayElements();
			}
		}

		/// <summary>
		/// create the elements
		/// </summary>
		protected void CreateArrayElements(IObjectDefinitionArray definedElements)
		{
			// Fills only empty slots, so a repeated call keeps existing elements. For bounds 1 to
			// 5 the list gets 5 null slots: definition index 1 lands in slot 0 and index 5 in slot
			// 4. A null result from CreateArrayElement leaves its slot null. Any failure is
			// rethrown as a CTraceException carrying the original message and stack trace.
			try
			{
				//integrate the new elements with those currently present in the array
				if(Elements == null)
				{
					// One null slot per defined element, so slots can be addressed by position
					// before they are filled.
					Elements = new ArrayList();
					for(int i = 0; i < definedElements.Count; i++)
					{
						Elements.Add(null);
					}
				}
			
				for(int i = definedElements.LowerBound; i <= definedElements.UpperBound; i++)
				{
					if(Elements[i-LowerBound] == null)
					{
						// Each element records its own bounded index as a one-item index array.
						int [] indices = {i};
						IObjectInstance obj = CreateArrayElement(definedElements[i],indices);
						if (obj != null)
						{
							Elements[i - LowerBound] = obj;
						}
					}
				}
			}
			catch(Exception ex)
			{
				throw new CTraceException(string.Format("{0}\n{1}",ex.Message,ex.StackTrace));
			}
		}
			
		/// <summary>
		/// Elements are plain object instances, flagged as component members when the definition
		/// says the elements are components.
		/// </summary>
		protected IObjectInstance CreateArrayElement(IObjectDefinition objDef, int [] indices)
		{
			return new CObjectInstance(objDef,indices) {IsComponentMember = m_ElementsAreComponents};
		}

		/// <summary>
		/// Links each element to the array's parent and marks the array as its container. Nothing
		/// happens before elements exist.
		/// </summary>
		protected void BindArrayElements()
		{
			if(Elements != null)
			{
				foreach(CObjectInstance elem in Elements)
				{
					elem.Parent = Parent;
					elem.Container = this;
				}
			}
		}

		/// <summary>
		/// An array never keeps a child collection. If one has been set, it is cleared and an
		/// exception is raised; otherwise null is returned, so the base security class sees no
		/// children for an array.
		/// </summary>
		public override IObjectInstances Children
		{
			get 
			{
				if(m_Children != null)
				{
					m_Children = null;
					throw new CTraceException(string.Format("InstanceArray child collection != null for {0}",FullObjectName));
				}
				return m_Children;
			}
		}

        /// <summary>
        /// Every element is asked to resolve, even after one fails, before the array checks whether
        /// all of them are now resolved.
        /// </summary>
        protected override bool Resolve()
        {
			///
			/// When a CObjectInstanceArray resolves it should resolve
			/// all it's elements 
			///
			foreach(IResolver elem in this)
			{
				elem.Resolve();
			}

			///
			/// Only if an object is resolved does it contribute to CriticalObjects
			///
			/// What do we mean by critical objects, these are objects that when their QueryString value
			/// changes cause this object to also change state.
			/// 
			if(((IResolver)this).IsResolved)
			{
                // Critical objects of all elements are merged into one lazily created collection,
                // skipping duplicates, so each appears once even when several elements share it.
                foreach(IObjectInstance elem in this)
                {
					if(elem.CriticalObjects != null)
					{
						foreach(IObjectInstance critObj in elem.CriticalObjects)
						{
							if(m_CriticalObjects == null)
							{
								m_CriticalObjects = new CObjectInstances();
							}
							if(!(m_CriticalObjects.Contains(critObj)))
							{
								((CObjectInstances)m_CriticalObjects).Add(critObj);
							}
						}
					}
				}
			}
			return ((IResolver)this).IsResolved;
        }
        /// <summary>
        /// Resolved only when every element is resolved; an array with no elements counts as
        /// resolved.
        /// </summary>
        protected override bool IsResolved
        {
            get
            {
                foreach(IResolver elem in this)
                {
                    if(elem.IsResolved == false)
                    {
                        return false;
					}
				}
				return true;
			}
		}
		#endregion

		/// <summary>
		/// Takes a bounded index. With bounds 1 to 5, index 3 reads slot 2, while index 0 or 6
		/// throws ArgumentOutOfRangeException naming both bounds, the index and the object.
		/// </summary>
		public IObjectInstance this[int index]
		{
			get 
			{
				if(index < LowerBound || index > UpperBound)
				{
					object [] objs = {LowerBound.ToString(),UpperBound.ToString(),index.ToString(),FullObjectName};
					throw new ArgumentOutOfRangeException(string.Format("IObjectInstanceArray {3} : index must be between {0} and {1} : {2}",objs));
				}
				return (IObjectInstance)Elements[index - LowerBound];
			}
		}
		public bool Contains(IObjectInstance value)
		{
			return Elements.Contains(value);
		}
		/// <summary>
		/// Returns the zero-based slot, not the bounded index. With a lower bound of 1, the element
		/// at index 3 gives 2, and an absent element gives -1.
		/// </summary>
		public int IndexOf(IObjectInstance value)
		{
			return Elements.IndexOf(value);
		}
		public  int			LowerBound	{get{return m_LowerBound;}}
		/// <summary>
		/// Derived from the count: a lower bound of 1 with 5 elements gives 5. With no elements it
		/// is one below the lower bound, so enumeration yields nothing.
		/// </summary>
		public	int			UpperBound	{get{return LowerBound + ObjectCount -1;} }
        public IObjectInstance ElementDescription { get { return m_ElementDescription; } }
		
		#region ICollection Members
		public bool	IsSynchronized	{get{return Elements.IsSynchronized;}}
		public int	Count			{get{return Elements.Count;}}

		public void CopyTo(Array array, int index)
		{
			Elements.CopyTo(array,index);
		}
		public object	SyncRoot		{get {return Elements.SyncRoot;}}
		#endregion
		#region IEnumerable Members
		
		/// <summary>
		/// Enumerates by bounded index through this class's indexer.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new CObjInstanceArrayEnumerator(this);
		}
		#endregion
		#region IList Members
		/// <summary>
		/// The non-generic view is zero-based: index 0 maps to this[LowerBound], and any index past
		/// Count - 1 fails the bounds check.
		/// </summary>
		object System.Collections.IList.this[int index]
		{
			get 
			{
				return this[index+LowerBound];
			}
			// The element set is fixed, so item assignment and every other mutating IList member
			// throw NotSupportedException.
			set 
			{
				throw new System.NotSupportedException("Not Supported:"+this.GetType()+" IList.this[set]");
			}
		}
		int System.Collections.IList.Add(object value)
		{
			throw new System.NotSupportedException("Not Supported:"+this.GetType()+" IList.Add");
		}
		void System.Collections.IList.Clear()
		{
			throw new System.NotSupportedException("Not Supported:"+this.GetType()+" IList.Clear");
		}
		bool System.Collections.IList.Contains(object value)
		{
			return Contains((IObjectInstance)value);
		}
		int System.Collections.IList.IndexOf(object value)
		{
			return IndexOf((IObjectInstance)value);
		}
		void System.Collections.IList.Insert(int index, object value)
		{
			throw new System.NotSupportedException("Not Supported:"+this.GetType()+" IList.Insert");
		}
		bool System.Collections.IList.IsFixedSize
		{
			get {return true;}
		}
		bool System.Collections.IList.IsReadOnly
		{
			get {return true;}
		}
		void System.Collections.IList.Remove(object value)
		{
			throw new System.NotSupportedException("Not Supported:"+this.GetType()+" IList.Remove");
		}
		void System.Collections.IList.RemoveAt(int index)
		{
			throw new System.NotSupportedException("Not Supported:"+this.GetType()+" IList.RemoveAt");
		}
		/// <summary>
		/// Binding columns come from the properties of a fresh CObjectInstance, whatever accessors
		/// are passed.
		/// </summary>
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			return TypeDescriptor.GetProperties(new CObjectInstance());
		}
		/// <summary>
		/// The list name is the runtime type name.
		/// </summary>
		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return this.GetType().Name;
		}
		#endregion IList Members
		#region Inner Classes

		/// <summary>
		/// Walks bounded indices from LowerBound to UpperBound, reading the bounds from the
		/// collection on each step.
		/// </summary>
		internal class CObjInstanceArrayEnumerator:System.Collections.IEnumerator
		{
			
			private	IObjectInstanceArray m_coll;
			/// <summary>
			/// Overwritten with LowerBound - 1 by Reset in the constructor.
			/// </summary>
			private	int					 m_CurrentIndex = -1;
			
			public CObjInstanceArrayEnumerator(IObjectInstanceArray coll)
			{
				m_coll = coll;
				Reset();
			}
			#region IEnumerator Members
			
			/// <summary>
			/// Past the last element it resets before returning false, so a further MoveNext starts
			/// again at the first element.
			/// </summary>
			public bool MoveNext()
			{
				m_CurrentIndex++;
				if(m_CurrentIndex <= m_coll.UpperBound)
				{
					return true;
				}
				else
				{
					this.Reset();
					return false;
				}
			}

			/// <summary>
			/// Throws before the first MoveNext, and reads through the collection's bounds-checked
			/// indexer.
			/// </summary>
			public object Current
			{
				get
				{
					if(m_CurrentIndex <= m_coll.LowerBound - 1)
					{
						throw new System.InvalidOperationException();
					}
					
					return m_coll[m_CurrentIndex];
				}
			}
			/// <summary>
			/// Positions one before the first element, e.g. 0 for a lower bound of 1.
			/// </summary>
			public void Reset()
			{
				m_CurrentIndex = m_coll.LowerBound - 1;
			}
			#endregion
		}
		#endregion Inner Classes
	}

    /// <summary>
    /// Security for an array, read from and written to its elements' own security rather than the
    /// array's stored properties.
    /// </summary>
    internal class CObjectInstanceArraySecurity : CObjectInstanceSecurity
    {
        public CObjectInstanceArraySecurity(IObjectInstance obj, IComponentObjectMgr security)
            : base(obj, security)
        {
        }

        protected CObjectInstanceArraySecurity(CObjectInstanceSecurity security) : base(security)
        {
        }

        /// <summary>
        /// Folds element scopes into one result. All FULL gives FULL; all NONE, or no elements,
        /// gives NONE; any PARTIAL or any mix returns PARTIAL at once. For FULL, FULL, NONE, the
        /// third element finds fullCount at 2 and returns PARTIAL. Obj must be an array instance.
        /// </summary>
        protected override COMPONENT_SCOPE GetPropertyScope(COMPONENT_PROPERTY propID)
        {
            int fullCount = 0;
            int noneCount = 0;
            foreach(IObjectInstance obj in(IObjectInstanceArray)Obj)
            {
                COMPONENT_SCOPE elemScope;

                switch(propID)
                {
                    case COMPONENT_PROPERTY.Download:
                        elemScope = obj.Security.Downloadable;
                        break;
                    case COMPONENT_PROPERTY.Upload:
                        elemScope = obj.Security.Uploadable;
                        break;
                    case COMPONENT_PROPERTY.Edit:
                        elemScope = obj.Security.Editable;
                        break;
                    case COMPONENT_PROPERTY.View:
                        elemScope = obj.Security.Viewable;
                        break;
                    case COMPONENT_PROPERTY.Persist:
                        elemScope = obj.Security.Persistable;
                        break;
                    case COMPONENT_PROPERTY.Componential:
                        elemScope = obj.Security.Componential;
                        break;
                    case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
                        elemScope = obj.Security.IsDatabasePropertyOnly;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit");
                }
                switch(elemScope)
                {
                    case COMPONENT_SCOPE.FULL:
                        if(noneCount != 0)
                        {
                            return COMPONENT_SCOPE.PARTIAL;
                        }
                        else
                        {
                            fullCount++;
                        }
                        break;
                    case COMPONENT_SCOPE.NONE:
                        if(fullCount != 0)
                        {
                            return COMPONENT_SCOPE.PARTIAL;
                        }
                        else
                        {
                            noneCount++;
                        }
                        break;
                    case COMPONENT_SCOPE.PARTIAL:
                        return COMPONENT_SCOPE.PARTIAL;
                }
            }
            // Even when every element is fully Componential, an array of component elements
            // reports PARTIAL.
            if(fullCount != 0)
            {
                if(propID == COMPONENT_PROPERTY.Componential && ((CObjectInstanceArray)Obj).m_ElementsAreComponents)
                {
                    return COMPONENT_SCOPE.PARTIAL;
                }
                else
                {
                    return COMPONENT_SCOPE.FULL;
                }
            }
            else
            {
                return COMPONENT_SCOPE.NONE;
            }
        }
        /// <summary>
        /// Accepts only FULL or NONE and writes it to the matching property of each element's
        /// security. The array's own stored properties are not changed here.
        /// </summary>
        protected override void SetPropertyScope(COMPONENT_PROPERTY propID, COMPONENT_SCOPE scope)
        {
            if(scope != COMPONENT_SCOPE.NONE && scope != COMPONENT_SCOPE.FULL)
            {
                throw new ArgumentOutOfRangeException(
                    string.Format("Can only set scope to FULL or NONE : arg = {0}", scope.ToString()));
            }

            foreach(IObjectInstance obj in(IObjectInstanceArray)Obj)
            {
                switch(propID)
                {
                    case COMPONENT_PROPERTY.Download:
                        obj.Security.Downloadable = scope;
                        break;
                    case COMPONENT_PROPERTY.Upload:
                        obj.Security.Uploadable = scope;
                        break;
                    case COMPONENT_PROPERTY.Edit:
                        obj.Security.Editable = scope;
                        break;
                    case COMPONENT_PROPERTY.View:
                        obj.Security.Viewable = scope;
                        break;
                    case COMPONENT_PROPERTY.Persist:
                        obj.Security.Persistable = scope;
                        break;
                    case COMPONENT_PROPERTY.Componential:
                        obj.Security.Componential = scope;
                        break;
                    case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
                        obj.Security.IsDatabasePropertyOnly = scope;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit");
                }
            }
        }

    }
}
