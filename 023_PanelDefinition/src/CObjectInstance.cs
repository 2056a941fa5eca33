/*
 * Builds a runtime tree of object instances from object definitions. Each instance copies its
 * name, keys, type, attributes, culture and security from its definition, then creates its
 * children through the definitions' CreateObject and links them back with a parent pointer.
 * Besides the direct Children list, each node keeps flat Descendents, ComplexDescendents and
 * SimpleDescendents collections. BindDescendent fills these by climbing the parent chain, so an
 * ancestor can find an object below it by FullObjectID. Dynamic (conditional) children are created
 * or removed when a dynamic object manager that Resolve subscribed to raises its change event, and
 * Reset strips them out again. Simple objects hold a current Value and a SavedValue snapshot:
 * Clean copies one into the other and IsDirty compares them over the subtree.
 */
using System;

namespace PanelDefinition
{
	/// <summary>
	/// Implements the IResolver members explicitly by forwarding to the protected virtual Resolve
	/// and IsResolved, so subclasses can change resolution by overriding those two.
	/// </summary>
	internal class CObjectInstance : IObjectInstance,
	IObjectInstanceInfo,
	IObjectInfo,
	IResolver,
	IObjectInstanceManager
	{
		/// <summary>
		/// Name and description resources come straight from the definition in
		/// KludgeBindStringResources; Name throws if m_Name is still null.
		/// </summary>
		protected CStringResource m_Name;
		protected CStringResource m_Description;
	    /// <summary>
	    /// Created by CreateSecurity from the definition's security manager; Reset and BindChild
	    /// cast it to IObjectInternalSecurity.
	    /// </summary>
	    protected IObjectSecurity m_Security;
        /// <summary>
        /// Only meaningful for array elements; assigned through the Container setter, which checks
        /// that the array's element type matches.
        /// </summary>
        protected IObjectInstanceArray m_ContainingArray;
		protected IObjectInstance m_Parent;
		/// <summary>
		/// Created lazily by BindChild on the first child, so it stays null for objects without
		/// children and callers test for null before using it.
		/// </summary>
		protected IObjectInstances m_Children;
		/// <summary>
		/// Flat set of objects registered anywhere beneath this node by BindDescendent as it walks
		/// upward; DynamicObjectChanged looks objects up here by FullObjectID.
		/// </summary>
		protected IObjectInstances m_Descendents;
		/// <summary>
		/// Subsets of m_Descendents split by metatype; devices, arrays and object groups go into
		/// m_Descendents only.
		/// </summary>
		protected IObjectInstances m_ComplexDescendents;
		protected IObjectInstances m_SimpleDescendents;
		protected IDynamicObjectManagers m_DynamicChildGenerators;
		/// <summary>
		/// Dynamic children are held here and also in m_Children, so removal must take them out of
		/// both.
		/// </summary>
		protected IObjectInstances m_DynamicChildren;
        /// <summary>
        /// Filled during Resolve from the children's and dynamic generators' critical objects,
        /// without duplicates; null until one is found.
        /// </summary>
        protected IObjectInstances m_CriticalObjects;
		protected ICDDAttributes m_Attributes;
        protected String m_BaseObjectName;
        protected int m_BaseObjectID;
        /// <summary>
        /// Cloned from the definition; Name uses its ShouldAppendIndex and IndexOffset to number
        /// array elements.
        /// </summary>
        protected CElementNameFormat m_ElementNameFormat;
		protected INamedStringList m_ObjectKeys;
		protected IObjectType m_Type;
        /// <summary>
        /// Read through Indices, which replaces null with {-1}; a first entry of 0 or more marks an
        /// array element.
        /// </summary>
        internal int[] m_Indices;
		protected bool m_IsDynamic;
		protected IValueRestrictions m_Restrictions;
		protected String m_CultureCode;
		protected IStringResources m_StringResources;
        protected string m_CustomEditorID = null;
        protected string m_ExpandChildren = null;
		/// <summary>
		/// Value storage exists only for simple objects; for every other metatype both snapshots
		/// stay null.
		/// </summary>
		protected CSimpleValue m_Value;
		protected CSimpleValue m_SavedValue;

		///////////////////////////////////////////////////////////////////////////
		// construction, destruction and initialization
		///////////////////////////////////////////////////////////////////////////
		#region construction, destruction and intialization
        public CObjectInstance()
        {
            // Only resets fields; no definition is applied, so Type stays null until something
            // else sets it.
            Init();
        }

		/// <summary>
		/// Init runs first so every field starts from its empty state before the definition is
		/// copied in.
		/// </summary>
		internal CObjectInstance(IObjectDefinition objDef)
		{
			Init();
			CreateFromDefinition(objDef);
		}

        internal CObjectInstance(IObjectDefinition objDef,
            int[] indices)
        {
            Init();
            // The indices are stored as a copy before the definition is applied.
            Indices = indices; 
            CreateFromDefinition(objDef);
        }


		/// <summary>
		/// Returns every field to its empty state: ID -1, a fresh element name format, no parent,
		/// children or value storage.
		/// </summary>
		protected void Init()
		{
			m_Name = null;
			m_Description = null;
            m_Security = null;
			// At construction m_Indices is still null, so Indices yields {-1}, IsArrayElement is
			// false and the Container setter does nothing here.
			Container = null;
			Parent = null;
			m_Children = null;
			m_Descendents = null;
			m_ComplexDescendents = null;
			m_SimpleDescendents = null;
			m_DynamicChildGenerators = null;
			m_DynamicChildren = null;
            m_CriticalObjects = null;
			m_Attributes = null;
			m_BaseObjectName = null;
			m_BaseObjectID = -1;
			m_ElementNameFormat = new CElementNameFormat();
			m_Type = null;
			m_IsDynamic = false;
			m_Restrictions = null;
			m_CultureCode = null;
			m_StringResources = null;
            m_CustomEditorID = null;
            m_Value = null;
            m_SavedValue = null;
            // With no children and no value storage yet, Clean only sets m_SavedValue to null.
            this.Clean();
        }

        public void Reset()
        {
            // Passing true makes SetDefaultValues recurse through complex children; dynamic
            // objects are then stripped and the security state reset.
            SetDefaultValues(true);
            RemoveAndUnbindDynamicObjects();
            ((IObjectInternalSecurity)Security).Reset();
        }
        #endregion

        /// <summary>
        /// Place the object itself in the Clean state, including all children,
        /// saving Value into SavedValue.
        /// </summary>
        public virtual void  Clean()
        {
            // Children are cleaned first, then this object's own snapshot is taken.
            if (this.Children != null)
            {
                this.Children.Clean();
            }

            // save the value.
            if (m_Value != null)
            {
				// The clone keeps SavedValue separate from later assignments to m_Value, which
				// ValueHasChanged depends on.
				m_SavedValue = (CSimpleValue)m_Value.Clone();
            }
            else
            {
                m_SavedValue = null;
            }
        }



		public ICDDAttributes Attributes 
		{
			get 
			{
				// Created on first access, so this getter does not return null.
				if (m_Attributes == null) 
				{
					m_Attributes = new CDDAttributes();
				}
				return m_Attributes; 
			}
		}

		public IStringResources StringResources 
		{
			get {return m_StringResources;}
		}

		#region Object Hierarchy

        /// <summary>
        /// For an Array Element, the Container property returns a reference to the 
        /// containing array. Otherwise, Container and Parent are the same.
        /// </summary>
        public virtual IObjectInstance Container
        {
            get
            {
                // For array elements the containing array is returned instead of the parent, and a
                // missing array is reported with an exception rather than returned as null.
                if (IsArrayElement)
                {
                    if (this.m_ContainingArray == null)
                    {
                        throw new CTraceException(String.Format("Array element {0} has null container property", this.FullName));
                    }
                    return m_ContainingArray;
                }
                else
                {
                    return m_Parent; // here Parent and Container are the same thing.
                }
            }
			
            // For objects that are not array elements this setter ignores the value entirely;
            // their Parent has to be set on its own.
            set // Container
            {
				// if we are an array object setting our container to null should be replaced with 
				// a delete from the array.  Just cant set m_Container = null or we will get an exception
				// when we try to do obj.Container.

				if (IsArrayElement)
				{
					if (value == null) 
					{
						// must also delete value from its owning array
						throw new CTraceException(String.Format("Invalid assignment. Cannot set [{0}]'s Container to null.", this.FullName));
					}
                    else if (!value.IsArray) // must be an array
                    {
                        throw new CTraceException(String.Format("Invalid assignment. Cannot set an array element's [{0}]'s Container to a non-array.", this.FullName));
                    }
                    else if (((IArrayType)value.Type).ElementType.TypeName != this.Type.TypeName) // Element TypeName must of assignee must work.
					{
						throw new CTraceException(String.Format("Invalid assignment. [{0}]'s typedef does not match Container's element typedef.", this.FullName));
					}
					else  
					{
						m_ContainingArray = (IObjectInstanceArray)value;
					}
				} 
			}
		}

        public virtual IObjectInstance Parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                m_Parent = value;
            }
        }

		
        /// <summary>
        /// top of the device tree
        /// </summary>
        public IObjectInstance Root
        {
            get
            {
                // Climbs Parent links recursively until it reaches an object with no parent.
                if (this.Parent == null)
                    return this;
                else
                    return this.Parent.Root;
            }
        }

        /// <summary>
        /// Return the device we are contained by.
        /// </summary>
        public IDeviceInstance Device
        {
            get
            {
                // The first device found on the way up, this object included, is returned; null if
                // the root is reached without one.
                if (this.IsDevice)
                {
                    return (IDeviceInstance)this;
                }
                else if (this.Parent == null)
                {
                    return null;
                }
                else
                {
                    return Parent.Device;
                }
            }
        }

        /// <summary>
        ///	Complex/Array elements have getableIndexes while simple/device don't
        /// </summary>
        protected virtual String IndexPath
        {
            get
            {
                if (IsArrayElement)
                {
                    // Only the first index is used: Indices {3} gives "(3)", so with BaseObjectID
                    // 2 the ObjectID is "2(3)".
                    return "(" + Indices[0] + ")";
                }
                return "";
            }
        }
		
        /// <summary>
        /// true if this object is an array element
        /// </summary>
		public bool IsArrayElement
		{
			get 
			{
                // Indices never returns null, so this is safe to read before any indices are
                // assigned.
                return (Indices[0] >= 0);
			}
		}

		#endregion

		#region Dirty State

        /// <summary>
        /// Return true if the value of the object has changed.
        /// </summary>
        protected virtual bool ValueHasChanged
        {
            get
            {
                // Both snapshots are needed; non-simple objects have none, so they report no
                // change of their own.
                if (m_SavedValue != null && m_Value != null)
                {
                    // note - cant use m_SavedValue.Equals(m_Value) because
                    // value types are not actually checked for Equality, only supertypes.
                    if (m_SavedValue.Value == null)
                    {
                        // With the saved value null, this reports a change only when the current
                        // value is not null.
                        return (m_SavedValue.Value != null || m_Value.Value != null);
                    }
                    else
                    {
                        // Compares the underlying objects: a saved boxed 5 and a current boxed 5
                        // are Equal, so the value counts as unchanged.
                        return !this.m_SavedValue.Value.Equals(this.m_Value.Value);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true if the object OR any of its descendents are dirty.
        /// </summary>
        public virtual bool IsDirty
        {
            get
            {
                // This object's own value is checked first; Children.IsDirty then carries the
                // check down the subtree.
                if (this.ValueHasChanged)
                {
                    return true;
                }
                if (this.Children != null &&
                    this.Children.IsDirty) // recurse to children.
                {
                    return true;
                }
                return false;
            }
            
        }

		#endregion


        /// <summary>
        /// Basic toget an event when someone changes us.
        /// like save parameters to our file
        /// </summary>
        public virtual IObjectInstances CriticalObjects
        {
            get
            {
                // Stays null until Resolve finds critical objects among the children or dynamic
                // generators.
                return m_CriticalObjects;
            }
        }

        /// <summary>
        /// String ID specific to an editor control.
        /// </summary>
        public string CustomEditorID
        {
            get
            {
                return m_CustomEditorID;
            }
        }

        public string ExpandChildren
        {
            get
            {
                return m_ExpandChildren;
            }
        }

        /// <summary>
        /// CObjectInstance can bind to itself.
        /// </summary>
        public IObjectDefinition ObjectDefinition { get; private set; }

        /// <summary>
		/// Create this object from the definition.
		/// </summary>
		/// <param name="objDef"></param>
		protected virtual void CreateFromDefinition(IObjectDefinition objDef)
		{
            // Order matters below: the type must be set before CreateValueStorage, because
            // IsSimple and DataType read it.
            ObjectDefinition = objDef;
            // Throws NotSupportedException for any implementation other than CObjectDefinition;
            // several later lines cast objDef the same way.
            KludgeBindStringResources(objDef);
            m_BaseObjectName = objDef.BaseObjectName;
			m_BaseObjectID = objDef.BaseObjectID;
			m_ElementNameFormat = (CElementNameFormat)((CObjectDefinition)objDef).m_ElementNameFormat.Clone();
			// The keys are cloned and then pointed back at this instance as their owning object.
			m_ObjectKeys = (INamedStringList)((CObjectKeys)objDef.Keys).Clone();
			((CObjectKeys)m_ObjectKeys).Object = this;
			m_Type = objDef.Type;
            CreateValueStorage();
            // The 'as' cast yields null if the clone is not ICDDAttributes; the Attributes getter
            // would then create an empty set.
            m_Attributes = ((ICloneable)objDef.Attributes).Clone() as ICDDAttributes;
			// At this point Children and StringResources are still null, so the setter only stores
			// m_CultureCode.
			this.CultureCode = objDef.CultureCode;
			m_StringResources = objDef.StringResources;
            m_CustomEditorID = objDef.CustomEditorID;
            m_ExpandChildren = objDef.ExpandChildren;
            // Security is in place before any children are bound; BindChild reads the parent's
            // security when a dynamic child is added.
            CreateSecurity(this, (IComponentObjectMgr)((CObjectDefinition)objDef).m_Security);
            // Only simple objects keep the definition's restrictions. Complex objects add dynamic
            // generators only when there are some, devices always call the generator setup (which
            // ignores null), arrays bind no children here, and object groups bind nothing.
            switch (objDef.Type.MetaType)
			{
				case METATYPE.METATYPE_SIMPLE:
					BindRestrictions(objDef.Restrictions);
					CreateAndBindChildren(objDef.Children);
					break;
				case METATYPE.METATYPE_COMPLEX:
					BindRestrictions(null);
					CreateAndBindChildren(objDef.Children);
					IDynamicObjectDefs children = objDef.DynamicObjectGenerators;
					if (children != null)
					{
						CreateAndBindDynamicChildGenerators(children);
					}
					break;
				case METATYPE.METATYPE_DEVICE:
					BindRestrictions(null);
					CreateAndBindChildren(objDef.Children);
					CreateAndBindDynamicChildGenerators(objDef.DynamicObjectGenerators);
					break;
				case METATYPE.METATYPE_ARRAY:
					BindRestrictions(null);
					break;
				case METATYPE.METATYPE_OBJECT_GROUP:
					break;
				default:
					throw new CTraceException("Unknown MetaType in CObjectInstance.CreateFromDefinition()");
			}
			// Only this object's own default is applied here.
			SetDefaultValues(false); // do not set the Value of the children as we will do that as we recurse the children
		}

		internal virtual void SetDefaultValues(bool bSetSubValues)
		{
			// The default comes from the restriction. DateTime values are assigned directly; any
			// other default is turned into a string and parsed by the StringValue setter, so hex
			// restrictions also affect how it is read.
			if (IsSimple)
			{
				String stringVal = null;
				Object val = null;
				val = Restrictions.Restriction.DefaultValue;
				if (val != null)
				{
					stringVal = val.ToString();
				}
                if (val is System.DateTime)
                {
                    Value = val;
                }
                else
                {
				    StringValue = stringVal;
                }
				// The SavedValue setter copies the value back into Value as well, so the object
				// starts clean and ValueChangedEvent is raised again.
				SavedValue = Value;
			}
			else if (IsComplex && bSetSubValues)
			{
				// only traverse if complex and setSubValues true
				System.Diagnostics.Trace.Indent();
				// Recurses only when asked, and only for complex objects and devices.
				foreach (Object child in Children)
				{
					((CObjectInstance)child).SetDefaultValues(bSetSubValues);
				}
				System.Diagnostics.Trace.Unindent();
			}
		}

		protected void KludgeBindStringResources(IObjectDefinition objDef)
		{
			// kludge - only to support server spec refactoring
			if (objDef is CObjectDefinition)
			{
				// Copies the definition's name and description resources into this instance.
				CObjectDefinition kludge = (CObjectDefinition)objDef;
				m_Name = kludge.m_Name;
				m_Description = kludge.m_Description;
			}
			else
			{
				throw new NotSupportedException("invalid class implementing IObjectDefinition");
			}
		}

		protected void BindRestrictions(IValueRestrictions restrictions)
		{
			m_Restrictions = restrictions;
		}

		protected virtual void CreateSecurity(IObjectInstance obj, IComponentObjectMgr security)
		{
			// Virtual so subclasses can supply a different security object built from the same
			// manager.
			m_Security = new CObjectInstanceSecurity(obj, security);
		}
		
		protected void CreateValueStorage()
		{
			// Both snapshots are created with the same DataType; DataType throws if the type has
			// not been set.
			if (IsSimple)
			{
				m_Value = new CSimpleValue(this.DataType);
				m_SavedValue = new CSimpleValue(this.DataType);
			}
			else
			{
				m_Value = null;
				m_SavedValue = null;
			}
		}

		protected void CreateAndBindChildren(IObjectDefinitions childDefs)
		{
			// A null definition list means no children, and nothing happens.
			if (childDefs != null)
			{
				try
				{
					foreach (CObjectDefinition childDef in childDefs)
					{
						CreateAndBindChild(childDef, false);
					}
				}
				catch (Exception e)
				{
					// CreateAndBindChild already wraps its own failures, so an error from a child
					// arrives here wrapped once and is wrapped again with its stack trace in the
					// message.
					throw new CTraceException(String.Format("{0}\n{1}", e.Message, e.StackTrace));
				}
			}
		}

		protected void CreateAndBindChild(IObjectDefinition childDef, bool bIsDynamic)
		{
			try
			{
				// Creates the child and attaches it to this object. Only dynamic children register
				// their subtree in the ancestors' descendant sets here.
				IObjectInstance child = CreateChild(childDef, bIsDynamic);
				BindChild((CObjectInstance)child);
				if (child.IsDynamic)
				{
					((CObjectInstance)child).BindDescendents();
				}
			}
			catch (Exception e)
			{
				throw new CTraceException(String.Format("{0}\n{1}", e.Message, e.StackTrace));
			}
		}

		protected IObjectInstance CreateChild(IObjectDefinition childDef, bool bIsDynamic)
		{
			IObjectInstance child;
			// The definition builds the instance; the IsDynamic setter then marks the new child
			// and all of its existing children.
			child = childDef.CreateObject();
			((CObjectInstance)child).IsDynamic = bIsDynamic;
			return child;
		}

		protected void BindChild(IObjectInstance child)
		{
			((CObjectInstance)child).Parent = this;
			if (Children == null)
			{
				m_Children = new CChildInstances();
			}
			// A dynamic child goes into DynamicChildren and, at the end of this method, into
			// Children as well.
			if (child.IsDynamic)
			{
				if (DynamicChildren == null)
				{
					m_DynamicChildren = new CChildInstances();
				}

				((CObjectInstances)DynamicChildren).Add(child);

				if (child.Parent != null)
				{
					// Each scope is copied from the parent unless the parent's scope is PARTIAL: a
					// parent with Editable FULL makes the child FULL, while PARTIAL leaves the
					// child's own setting.
					IObjectInternalSecurity childParentSec = (IObjectInternalSecurity)child.Parent.Security;
					if (child.Parent.Security.Componential != COMPONENT_SCOPE.PARTIAL)
						child.Security.Componential = child.Parent.Security.Componential;

					if (childParentSec.Downloadable != COMPONENT_SCOPE.PARTIAL)
						child.Security.Downloadable = childParentSec.Downloadable;

					if (childParentSec.Editable != COMPONENT_SCOPE.PARTIAL)
						child.Security.Editable = childParentSec.Editable;

					if (childParentSec.Persistable != COMPONENT_SCOPE.PARTIAL)
						child.Security.Persistable = childParentSec.Persistable;

					if (childParentSec.Uploadable != COMPONENT_SCOPE.PARTIAL)
						child.Security.Uploadable = childParentSec.Uploadable;

					if (childParentSec.Viewable != COMPONENT_SCOPE.PARTIAL)
						child.Security.Viewable = childParentSec.Viewable;

					if (childParentSec.IsDatabasePropertyOnly != COMPONENT_SCOPE.PARTIAL)
						child.Security.IsDatabasePropertyOnly = childParentSec.IsDatabasePropertyOnly;
				}
			}
			((CObjectInstances)Children).Add(child);
		}

		protected void BindDescendents()
		{
			// Registers this object with its parent, which passes it further up, then recurses so
			// the whole subtree gets registered.
			if (Parent != null)
			{
				((CObjectInstance)Parent).BindDescendent(this);
			}
			if (IsArray)
			{
				IObjectInstanceArray array = (IObjectInstanceArray)this;
                // Array elements are walked only when the array is a CObjectInstanceArray.
                if (array is CObjectInstanceArray)
                {
                    foreach (CObjectInstance arrayObj in (CObjectInstanceArray)array)
					{
                        arrayObj.BindDescendents();
					}
                }
			}
			else if (IsComplex)
			{
				foreach (IObjectInstance childObj in Children)
				{
					((CObjectInstance)childObj).BindDescendents();
				}
			}
		}

		protected virtual void BindDescendent(IObjectInstance descendent)
		{
			// Adds the descendant here and to the matching typed set, then hands it to the parent,
			// so it climbs toward the root. A descendant already present stops the climb: it
			// throws for static objects and is only traced for dynamic ones.
			if (descendent.IsDynamic)
			{
				System.Diagnostics.Trace.WriteLine(String.Format("[BindDescendent]:[{0}] TO [{1}]", descendent.FullObjectName, this.FullObjectName));
			}
			if (m_Descendents == null) 
			{
				m_Descendents = new CObjectInstances();
			}
			if (!(Descendents.Contains(descendent)))
			{
				((CObjectInstances)Descendents).Add(descendent);

				switch (descendent.Type.MetaType)
				{
					case METATYPE.METATYPE_SIMPLE:
						BindSimpleDescendent(descendent);
						break;
					case METATYPE.METATYPE_COMPLEX:
						BindComplexDescendent(descendent);
						break;
					// Arrays are added to Descendents only, because BindArrayDescendent does
					// nothing.
					case METATYPE.METATYPE_ARRAY:
						BindArrayDescendent(descendent);
						break;
					case METATYPE.METATYPE_DEVICE:
					case METATYPE.METATYPE_OBJECT_GROUP:
						break;
					default:
						throw new CTraceException("Unknown MetaType in CObjectInstance.BindDescendent()");
				}
				if (this.Parent != null)
				{
					((CObjectInstance)Parent).BindDescendent(descendent);
				}
			}
			else
			{
				System.Diagnostics.Trace.WriteLine(String.Format("[BindDescendent]Descendent already exists: [{0}] in [{1}]", descendent.FullObjectName, this.FullObjectName));
				if (!descendent.IsDynamic)
				{
					throw new CTraceException(String.Format("[BindDescendent]Descendent already exists: [{0}] in [{1}]", descendent.FullObjectName, this.FullObjectName));
				}
			}
		}

		private void BindArrayDescendent(IObjectInstance descendent)
		{
		}
		
		private void BindComplexDescendent(IObjectInstance descendent)
		{
			if (m_ComplexDescendents == null)
			{
				m_ComplexDescendents = new CObjectInstances();
			}
			// Reached only after Descendents lacked the object, so this throw fires only when the
			// typed set and Descendents disagree.
			if (!(m_ComplexDescendents.Contains(descendent)))
			{
				((CObjectInstances)m_ComplexDescendents).Add(descendent);
			}
			else
			{
				throw new CTraceException(String.Format("ComplexDescendent already exists: [{0}] in [{1}]", descendent.FullObjectName, this.FullObjectName));
			}
		}

		private void BindSimpleDescendent(IObjectInstance descendent)
		{
			if (m_SimpleDescendents == null)
			{
				m_SimpleDescendents = new CObjectInstances();
			}
			if (!(m_SimpleDescendents.Contains(descendent)))
			{
				((CObjectInstances)m_SimpleDescendents).Add(descendent);
			}
			else
			{
				throw new CTraceException(String.Format("SimpleDescendent already exists: [{0}] in [{1}]", descendent.FullObjectName, this.FullObjectName));
			}
		}

		/// <summary>
		/// Wraps the definitions in managers and makes this object their parent; Resolve later
		/// subscribes to their change events.
		/// </summary>
		protected void CreateAndBindDynamicChildGenerators(IDynamicObjectDefs children)
		{
			if (children != null)
			{
				m_DynamicChildGenerators = new CDynamicObjectManagers(children);
				foreach (CDynamicObjectManager dynChild in DynamicChildGenerators)
				{
					dynChild.Parent = this;
				}
			}
		}

        internal virtual void RemoveAndUnbindDynamicObjects()
		{
			try
			{
                int i = 0;
				if (Children != null)
				{
                    CObjectInstances children = (CObjectInstances)this.Children;
                    i = 0;
					// Each child first cleans its own subtree, then is removed if dynamic. The
					// index advances only when nothing was removed, because Remove shifts later
					// items down: in [A(dyn), B], removing A puts B at index 0, where it is
					// checked next.
					while (i < children.Count)
					{
                        CObjectInstance child = (CObjectInstance)children[i];
                        child.RemoveAndUnbindDynamicObjects();
                        if (child.IsDynamic)
						{
                            children.Remove(child);
						}
						else
						{
                            i += 1;
						}
					}
				}

                // Every dynamic child was just removed from Children, so the dynamic list is
                // emptied outright.
                if (DynamicChildren != null)
				{
                    ((CObjectInstances)DynamicChildren).Clear();
				}

				// Each level filters its own descendant sets. The recursion above reaches every
				// static child, so each ancestor's sets are filtered without calling
				// UnbindDescendent.
				if (Descendents != null)
				{
                    CObjectInstances descendents = (CObjectInstances)this.Descendents;
                    i = 0;
                    while (i < descendents.Count)
					{
                        CObjectInstance descendent = (CObjectInstance)descendents[i];
                        if (descendent.IsDynamic)
						{
                            descendents.Remove(descendent);
						}
						else
						{
							i += 1;
						}
					}
				}

				if (ComplexDescendents != null)
				{
                    CObjectInstances complexDescendents = (CObjectInstances)this.ComplexDescendents;
                    i = 0;
					while (i < complexDescendents.Count)
					{
                        CObjectInstance descendent = (CObjectInstance)complexDescendents[i];
						if (descendent.IsDynamic)
						{
                            complexDescendents.Remove(descendent);
						}
						else
						{
							i += 1;
						}
					}
				}

                if (SimpleDescendents != null)
                {
                    CObjectInstances simpleDescendents = (CObjectInstances)this.SimpleDescendents;
                    i = 0;
                    while (i < simpleDescendents.Count)
                    {
                        CObjectInstance descendent = (CObjectInstance)simpleDescendents[i];
                        if (descendent.IsDynamic)
                        {
                            simpleDescendents.Remove(descendent);
                        }
                        else
                        {
                            i += 1;
                        }
                    }
                }
			}
			catch (Exception e)
			{
				// Any failure is rethrown as CTraceException carrying the original message and
				// stack trace.
				throw new CTraceException(String.Format("{0}\n{1}", e.Message, e.StackTrace));
			}
		}

		protected void UnbindDescendent(IObjectInstance descendent)
		{
			System.Diagnostics.Trace.Indent();
			// Mirrors BindDescendent: removes the object from this node and its typed set, then
			// repeats at the parent. An object not found here stops the walk upward.
			System.Diagnostics.Trace.WriteLine(String.Format("[UnbindDescendent]:[{0}] FROM [{1}]", descendent.FullObjectName, this.FullObjectName));
			if (Descendents != null)
			{
				if (Descendents.Contains(descendent))
				{
					((CObjectInstances)Descendents).Remove(descendent);
					switch (descendent.Type.MetaType)
					{
						case METATYPE.METATYPE_SIMPLE:
							UnbindSimpleDescendent(descendent);
							break;
						case METATYPE.METATYPE_COMPLEX:
							UnbindComplexDescendent(descendent);
							break;
						case METATYPE.METATYPE_DEVICE:
						// Arrays sit only in Descendents, so no typed set needs updating for them.
						case METATYPE.METATYPE_ARRAY:
						case METATYPE.METATYPE_OBJECT_GROUP:
							break;
						default:
							throw new CTraceException("Unknown MetaType in CObjectInstance.UnbindDescendent()");
					}
					if (Parent != null)
					{
						(Parent as CObjectInstance).UnbindDescendent(descendent);
					}
				}
			}
			System.Diagnostics.Trace.Unindent();
		}

		protected void UnbindDescendents(IObjectInstance obj)
		{
			// Unregisters only obj's direct children or array elements from this node and its
			// ancestors, not obj itself; UnbindChild handles obj.
			if (obj.IsArray)
			{
				IObjectInstanceArray array = (IObjectInstanceArray)obj;
                if (array is CObjectInstanceArray)
                {
                    foreach (CObjectInstance arrayObj in (CObjectInstanceArray)array)
					{
                        UnbindDescendent(arrayObj);
					}
                }
			}
			else if (obj.IsComplex)
			{
				foreach (IObjectInstance childObj in obj.Children)
				{
					UnbindDescendent(childObj);
				}
			}
		}

		private void UnbindComplexDescendent(IObjectInstance descendent)
		{
			// If no complex descendants were ever bound there is nothing to remove; otherwise a
			// missing entry throws.
			if (ComplexDescendents != null)
			{
				if (m_ComplexDescendents.Contains(descendent))
				{
					((CObjectInstances)m_ComplexDescendents).Remove(descendent);
				}
				else
				{
					throw new CTraceException(String.Format("ComplexDescendent doesn't exist: [{0}] in [{1}]", descendent.FullObjectName, this.FullObjectName));
				}
			}
		}

		private void UnbindSimpleDescendent(IObjectInstance descendent)
		{
			if (m_SimpleDescendents == null)
			{
				m_SimpleDescendents = new CObjectInstances();
			}
			if (m_SimpleDescendents != null)
			{
				if (m_SimpleDescendents.Contains(descendent))
				{
					((CObjectInstances)m_SimpleDescendents).Remove(descendent);
				}
				else
				{
					// A descendant missing from the simple set is an error.
					throw new CTraceException(String.Format("SimpleDescendent doesn't exist: [{0}] in [{1}]", descendent.FullObjectName, this.FullObjectName));
				}
			}
		}

		protected void RemoveAndUnbindChild(IObjectInstance child)
		{
			try
			{
				// For a dynamic child, its children are unregistered from the ancestors first. The
				// child itself is then unregistered and detached, and RemoveChild tears down its
				// subtree.
				if (child.IsDynamic)
				{
					UnbindDescendents(child);
				}
				UnbindChild((CObjectInstance)child);
				RemoveChild((CObjectInstance)child);
			}
			catch (Exception e)
			{
				throw new CTraceException(String.Format("{0}\n{1}", e.Message, e.StackTrace));
			}
		}

		protected void RemoveChild(IObjectInstance child)
		{
			System.Diagnostics.Trace.Indent();
			// UnbindChild has already cleared the child's Parent by this point, so the traced name
			// is the child's own name only.
			System.Diagnostics.Trace.WriteLine(String.Format("[RemoveChild]:[{0}] FROM [{1}]", child.FullObjectName, this.FullObjectName));
			if (Children != null)
			{
				TraceKeys(Children);
				if (Children.Contains(child))
				{
					if (child.IsComplex)
					{
						CObjectInstances childChildren = (CObjectInstances)child.Children;
						// Removes index 0 until the list is empty, because each
						// RemoveAndUnbindChild takes that entry out of the list.
						while (childChildren.Count > 0)
						{
							((CObjectInstance)child).RemoveAndUnbindChild((IObjectInstance)childChildren[0]);
						}
					}
					else if (child.IsArray)
					{
						// For an array, each element's children are removed the same way, then the
						// element is unregistered from the array's descendant sets.
						foreach (CObjectInstance arrayObj in (IObjectInstanceArray)child)
						{
							if (arrayObj.IsComplex)
							{
								CObjectInstances elementChildren = (CObjectInstances)arrayObj.Children;
								while (elementChildren.Count > 0)
								{
									arrayObj.RemoveAndUnbindChild((IObjectInstance)elementChildren[0]);
								}
							}
							((CObjectInstance)child).UnbindDescendent(arrayObj);
						}
					}
					((CObjectInstances)Children).Remove(child);
					if (child.IsDynamic && DynamicChildren != null)
					{
						((CObjectInstances)DynamicChildren).Remove(child);
					}
				}
				else
				{
					// Unindents before throwing so the trace indentation stays balanced.
					System.Diagnostics.Trace.Unindent();
					throw new CTraceException(String.Format("Child doesn't exist: [{0}] in [{1}]", child.FullObjectName, this.FullObjectName));
				}
			}
			System.Diagnostics.Trace.Unindent();
		}

		protected void UnbindChild(IObjectInstance child)
		{
			System.Diagnostics.Trace.Indent();
			System.Diagnostics.Trace.WriteLine(String.Format("[UnbindChild]:[{0}] FROM [{1}]", child.FullObjectName, this.FullObjectName));
			// Removes the child from this node's and the ancestors' descendant sets before
			// clearing its Parent.
			UnbindDescendent(child);
			((CObjectInstance)child).Parent = null;
			System.Diagnostics.Trace.Unindent();
		}

		protected void TraceKeys(IObjectInstances objs)
		{
			// Diagnostic output of each key and the full name of the object stored under it.
			foreach (String key in ((CObjectInstances)objs).GetKeyList())
			{
				IObjectInstance obj = objs[key];
				System.Diagnostics.Trace.WriteLine(String.Format("obj : {0}", obj.FullObjectName));
				System.Diagnostics.Trace.WriteLine(String.Format("key : {0}", key));
			}
		}

		#region Dynamic Object Handlers
		public event ValueChangedEventHandler ValueChangedEvent;

		public event DynamicObjectChangedEventHandler DyanmicObjectsChanged;

		protected void OnValueChanged()
		{
			// Raised after each successful Value assignment with this object as sender and changed
			// object.
			if (ValueChangedEvent != null)
				ValueChangedEvent(this, new ValueChangedEventArgs(this));
		}

		protected void OnDynamicObjectsChanged(IDynamicObjectChangedEventArgs e)
		{
			if (this.DyanmicObjectsChanged != null)
				DyanmicObjectsChanged(this, e);
		}

		protected virtual void DynamicObjectChanged(object sender, IDynamicObjectChangedEventArgs e)
		{
			// Conditional objects are created as dynamic children of this node when they should
			// exist and are not yet in Descendents under their FullObjectID. They are removed when
			// they exist but should not. Each change is reported through the root's
			// DyanmicObjectsChanged event, so a listener on the root sees changes anywhere in the
			// tree.
			switch (e.ChangedObject.Type)
			{
				case DEFTYPE.DEFTYPE_CONDITIONAL:
					if (e.ChangedObject.ShouldExist)
					{
						if (!this.Descendents.Contains(e.ChangedObject.FullObjectID))
						{
							System.Diagnostics.Trace.WriteLine(
								String.Format("DYN : Create Child {0}[{1}] \ndoes not exist in {2}",
								e.ChangedObject.FullObjectName, e.ChangedObject.FullObjectID, this.FullObjectName));
							this.CreateAndBindChild(e.ChangedObject.Definition, true);
							((CObjectInstance)this.Root).OnDynamicObjectsChanged(e);
						}
					}
					else
					{
						if (this.Descendents.Contains(e.ChangedObject.FullObjectID))
						{
							System.Diagnostics.Trace.WriteLine(
								String.Format("DYN : Remove child {0} \nfrom {1}",
								e.ChangedObject.FullObjectName, this.FullObjectName));
							// The object is looked up in the flat descendant set, but RemoveChild
							// throws unless it is also a direct child of this node.
							this.RemoveAndUnbindChild(this.Descendents[e.ChangedObject.FullObjectID]);
							((CObjectInstance)this.Root).OnDynamicObjectsChanged(e);
						}
					}
					break;
				// A device choice is handed to the containing device to rebuild its subtree; other
				// definition types are ignored.
				case DEFTYPE.DEFTYPE_DEVICECHOICE:
					// recreate entire subtree
					((CDeviceInstance)this.Device).DynamicObjectChanged(sender, e);
					break;
				default:
					return;
			}
		}
		#endregion
		#region IObjectInstance Members

		public object Value
		{
			get 
			{
				// Objects without value storage, meaning non-simple ones, read as null.
				if (m_Value == null)
				{
					return null;
				}
				return m_Value.Value;
			}
			set 
			{
				try 
				{
					if (m_Value == null) 
					{
						// Assigning to an object without storage is reported as a type mismatch
						// between the value's type and this object's DataType.
						throw new InCorrectInstanceDataTypeException(this, CSimpleDataType.GetValueDataType(value), this.DataType);
					}
					m_Value.Value = value;
					OnValueChanged();
				}
				catch (InCorrectDataTypeException e)
				{
					// Type errors from CSimpleValue are rewrapped with this object attached; the
					// event is not raised in that case.
					throw new InCorrectInstanceDataTypeException(this, e);
				} 
			}
		}

		public String StringValue
		{
			get
			{

				if (this.Value == null)
				{
					return null;
				}

			    // With a hex number range the value is shown as uppercase hex of its Int32 form,
			    // so 255 becomes "FF"; otherwise ToString is used.
			    if (this.Restrictions.Restriction is INumRange &&
			        ((INumRange)this.Restrictions.Restriction).hex)
			    {
			        return System.Convert.ToInt32(this.Value).ToString("X");
			    }
			    else
			    {
			        return this.Value.ToString();
			    }
			}
			set
			{
				// This check sits outside the try, so its exception reaches the caller unwrapped.
				if (m_Value == null)
				{
					throw new InCorrectInstanceDataTypeException(this, CSimpleDataType.GetValueDataType(value), this.DataType);
				}
				try 
				{
				    bool bIsHex = false;
				    if (this.Restrictions.Restriction is INumRange)
				    {
				        bIsHex = ((INumRange)this.Restrictions.Restriction).hex;
				    }
				    // The parse type is the DataType name with "Hex" appended when the restriction
				    // is hex. Any failure, including a type error from Value, becomes
				    // ObjectInstanceValueException.
				    this.Value = CSimpleDataType.Parse(value,
				                                       (this.m_Value.DataType + ((bIsHex) ? "Hex" : "")));
				}
				catch (Exception e)
				{
					throw new ObjectInstanceValueException(e.Message, this);
				}
			}
		}

		public object SavedValue
		{
			get 
			{
				if (m_SavedValue == null)
				{
					return null;
				}
				return m_SavedValue.Value;
			}
			set 
			{
				try 
				{
					if (m_SavedValue == null) 
					{
						throw new InCorrectInstanceDataTypeException(this, CSimpleDataType.GetValueDataType(value), this.DataType);
					}
					// After storing the saved value it is copied into Value, so both match and the
					// object is no longer dirty from its own value; ValueChangedEvent fires as
					// well.
					m_SavedValue.Value = value;
					// also set Value
					this.Value = m_SavedValue.Value;
				}
				catch (InCorrectDataTypeException e)
				{
					throw new InCorrectInstanceDataTypeException(this, e);
				} 
			}
		}

		public String StringSavedValue
		{
			get
			{
				if (this.SavedValue == null)
				{
					return null;
				}

			    // Uses the same hex or plain formatting as StringValue, applied to the saved
			    // value.
			    if (this.Restrictions.Restriction is INumRange &&
			        ((INumRange)this.Restrictions.Restriction).hex)
			    {
			        return System.Convert.ToInt32(this.SavedValue).ToString("X");
			    }
			    else 
			    {
			        return this.SavedValue.ToString();
			    }
			}
		}

		public IObjectSecurity Security 
		{
			get { return m_Security; }
		}

        IObjectInstance IObjectInstanceInfo.Parent
        {
            get
            {
                // Explicit interface member that forwards to the virtual Parent property.
                return this.Parent;
            }
        }

        public virtual IObjectInstances Children
        {
            get
            {
                return m_Children;
            }
        }
        public virtual IObjectInstances DynamicChildren
        {
            get
            {
                return m_DynamicChildren;
            }
        }

        public IObjectInstances Descendents
        {
            get
            {
                return m_Descendents;
            }
        }
        public IObjectInstances ComplexDescendents
        {
            get
            {
                return m_ComplexDescendents;
            }
        }
        public IObjectInstances SimpleDescendents
        {
            get
            {
                return m_SimpleDescendents;
            }
        }
        public IDynamicObjectManagers DynamicChildGenerators
        {
            get
            {
                return m_DynamicChildGenerators;
            }
        }
        public virtual bool Validate(Object val)
        {
            // Simple objects are checked against their restriction; every other metatype accepts
            // any value.
            if (IsSimple)
            {
                return this.Restrictions.Restriction.Validate(val);
            }
            return true;
        }

		public String BaseObjectName
		{
			get
			{
				return m_BaseObjectName;
			}
		}

		public int BaseObjectID
		{
			get
			{
				return m_BaseObjectID;
			}
		}

		public String ObjectName
		{
			get
			{
				// Display identifier with the array index appended, for example "freq" for element
				// 3 becomes "freq(3)".
				return BaseObjectName + IndexPath;
			}
		}

		/// <summary>
		/// its like "2" or "2(4)"
		/// </summary>
		public String ObjectID
		{
			get
			{
				return BaseObjectID + IndexPath;
			}
		}

        public String HelpID
        {
            get
            {
                // Uses BaseObjectName without the index, so all elements of one array share a help
                // ID.
                if (this.Parent != null) // we have a parent
                    return this.Parent.HelpID + "." + BaseObjectName;
                else // I am the root object - The Root commands object to be precise.
                    return BaseObjectName;
            }
        }

		/// <summary>
		/// used for printing programmer friendly names
		/// 
		/// its like "filter.frequency.low.value"
		/// </summary>
		public String FullObjectName
		{
			get
			{
				// Joins ObjectName parts from the root down with dots, including any "(index)"
				// suffixes.
				if (this.Parent != null) // we have a parent
                    return this.Parent.FullObjectName + "." + this.ObjectName;
				else // I am the root object
					return this.ObjectName;
			}
		}

		/// <summary>
		///  used for request and post definition requests as well as for getting
		///  data from the update objects.  It works on the received devices, 
		///  its like "4.7.3.1(3).4"
		/// </summary>
        public String FullObjectID
        {
            get
            {
                // Same scheme with numeric IDs: a parent ID "4.7" and ObjectID "3(1)" give
                // "4.7.3(1)". DynamicObjectChanged uses this string as the key into Descendents.
                if (this.Parent != null) // we have a parent
                    return this.Parent.FullObjectID + "." + this.ObjectID;
                else // I am the root object
                    return this.ObjectID;
            }
        }

		/// <summary>
		/// the indecies into all the arrays we are a member of
		/// my FullObjectID will be (Index[0]).(index[1]).etc
		/// </summary>
		int[] IObjectInfo.Indices
		{
			get
			{
				return Indices;
			}
		}
        
        /// <summary>
		/// the indecies into all the arrays we are a member of
		/// my FullObjectID will be (Index[0]).(index[1]).etc
		/// </summary>
		internal int[] Indices
		{
			get
			{
				// Lazily becomes {-1}, which marks an object that is not an array element.
				if (this.m_Indices == null)
				{
					this.m_Indices = new int[1];
					this.m_Indices[0] = -1;
				}
				return m_Indices;
			}
			set
			{
				if (value == null)
				{
					this.m_Indices = new int[1];
					this.m_Indices[0] = -1;
				}
				else
				{
					// The array is cloned, so later changes to the caller's array do not affect
					// this object.
					this.m_Indices = (int[])value.Clone();
				}
			}
		}

		public virtual bool IsArray
		{
			get
			{
				// Returns false in this class; the array handling elsewhere in this class runs
				// only when an override returns true.
				return false;
			}
		}

		public virtual bool IsComplex
		{
			get
			{
                // Devices count as complex, so they also take the complex paths in
                // SetDefaultValues, BindDescendents and RemoveChild.
                return (Type.MetaType == METATYPE.METATYPE_COMPLEX || Type.MetaType == METATYPE.METATYPE_DEVICE);
			}
		}

		public virtual bool IsDevice
		{
			get
			{
				return Type.MetaType == METATYPE.METATYPE_DEVICE;
			}
		}

		public virtual bool IsSimple
		{
			get
			{
				return Type.MetaType == METATYPE.METATYPE_SIMPLE;
			}
		}

		/// <summary>
		/// We are a Component if we are a ComponentMember and we are the
		/// root of the Component.
		/// </summary>
		public virtual bool IsComponent
		{
			get
			{
				// A component member is the component itself only when ComponentRoot climbs no
				// higher than this object.
				return (IsComponentMember && this.Equals(ComponentRoot));
			}
		}

		public virtual bool IsComponentMember
		{
			get
			{
				// Only FULL counts as membership; PARTIAL and NONE do not. The setter writes FULL
				// or NONE.
				return Security.Componential == COMPONENT_SCOPE.FULL;
			}
			set
			{
				Security.Componential = value ? COMPONENT_SCOPE.FULL : COMPONENT_SCOPE.NONE;
			}
		}

		/// <summary>
		/// Return the root of our containing Component. We are the root if we return
		/// a reference to ourselves.
		/// </summary>
		public IObjectInstance ComponentRoot
		{
			get
			{
				// Climbs through the container for array elements and through the parent
				// otherwise, while the next object up is also a member. If A, its child B and
				// grandchild C are all members, C's root is A; a non-member returns null.
				if (IsComponentMember)
				{
					if (IsArrayElement)
					{
						if (Container.IsComponentMember)
						{
							return Container.ComponentRoot;
						}
						else
						{
							return this;
						}
					}
					else
					{
						if (Parent != null && Parent.IsComponentMember)
						{
							return Parent.ComponentRoot;
						}
						else
						{
							return this;
						}
					}
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// set when an object is created dynamicly - ie conditional
		/// </summary>
		public virtual bool IsDynamic
		{
			get
			{
				return m_IsDynamic;
			}
			set
			{
				// The flag is pushed recursively to every existing child, so a whole subtree
				// created dynamically is marked at once.
				m_IsDynamic = value;
				if (Children != null)
				{
					foreach (CObjectInstance child in Children)
					{
						child.IsDynamic = value;
					}
				}
			}
		}

		public INamedStringList Keys
		{
			get
			{
				return m_ObjectKeys;
			}
		}

		public virtual int ObjectCount
		{
			get
			{
				// Each plain instance counts as one object.
				return 1;
			}
		}

        /// <summary>
        /// builds a fullname using [] instead of () for use in error messages.
        /// </summary>
        public String FullName
        {
            get
            {
                // Builds the name from display Names rather than IDs, for example
                // "[Device][Filter][Low 1]".
                if (this.Parent != null) // we have a parent
                    return this.Parent.FullName + "[" + this.Name + "]";
                else // I am the root object.
                    return "[" + Name + "]";
            }
        }

		public String Name
		{
			get
			{
				if (m_Name == null)
				{
					throw new NullReferenceException("CObjectInstance.m_Name is null. Name is required");
				}
                // An array element appends its 1-based position plus IndexOffset: "Channel" at
                // index 0 with offset 0 becomes "Channel 1". Trim drops the space if the base name
                // is empty.
                if (this.IsArrayElement &&
                    m_ElementNameFormat.ShouldAppendIndex)
                {
                    return string.Format("{0} {1}", m_Name.Value,
                        Indices[0] + 1 + m_ElementNameFormat.IndexOffset).Trim();
                }
                else
                {
                    return m_Name.Value;
                }
			}
		}

		public String Description
		{
			get
			{
				// Reads the resource with no null check, unlike Name.
				return m_Description.Value;
			}
		}

		public IObjectType Type
		{
			get
			{
				return m_Type;
			}
		}

		public String DataType
		{
			get
			{
				// Simple types report their own data type name, complex and array types fixed
				// names, and anything else throws.
				if (m_Type == null)
				{
					throw new UnresolvedObjectDefinitionException(FullObjectName);
				}
				if (m_Type is ISimpleType)
				{
					return ((ISimpleType)m_Type).DataType;
				}
				else if (m_Type is IComplexType)
				{
					return "complex";
				}
				else if (m_Type is IArrayType)
				{
					return "array";
				}
				else
				{
					throw new CTraceException(String.Format("Invalid/Unknown IXXXXType interface : in  {0}.DataType property", GetType()));
				}
			}
		}

		public IValueRestrictions Restrictions 
		{
			get
			{ 
				return m_Restrictions;
			}
			set
			{ 
				m_Restrictions = value;
			}
		}

		public virtual String CultureCode
		{
			get { return m_CultureCode; }
			set 
			{
				// The culture is pushed into the children collection and this object's string
				// resources.
				m_CultureCode = value;
				if (Children != null)
				{
					this.Children.CultureCode = value;
				}
				if (StringResources != null)
				{
					this.StringResources.CultureCode = this.CultureCode;
				}
			}
		}

		#endregion

		#region IResolver Members

		/// <summary>
		/// Runs through this node and ensures that all conditionals reference 
		/// an existing node, if they don't throws an exception that references 
		/// where the offending name is for.
		/// </summary>
		protected virtual Boolean Resolve()
		{
			// Children resolve first, then each generator not yet resolved. A generator that
			// resolves now gets this node's DynamicObjectChanged attached. Already resolved
			// generators are skipped, so repeated calls do not subscribe twice.
			if (Children != null)
			{
				((IResolver)Children).Resolve();
			}

			if (this.DynamicChildGenerators != null)
			{
				foreach (IResolver dynObjGen in this.DynamicChildGenerators)
				{
					if (!dynObjGen.IsResolved)
					{
						if (dynObjGen.Resolve())
						{
							((IDynamicObjectManager)dynObjGen).DynamicObjectChangedEvent += new
								DynamicObjectChangedEventHandler(this.DynamicObjectChanged);
						}
					}
				}
			}
			// Critical objects are collected only once everything below is resolved; an unresolved
			// call leaves them for a later Resolve.
			if (((IResolver)this).IsResolved)
			{
				// here we can bind up our critical objects from our
				// children & from our own dynamicChildGenerators.
				if (this.Children != null)
				{
					foreach (IObjectInstance child in this.Children)
					{
						if (child.CriticalObjects != null)
						{
							foreach (IObjectInstance critOwner in child.CriticalObjects)
							{
								if (this.m_CriticalObjects == null)
								{
									this.m_CriticalObjects = new CObjectInstances();
								}
								if (!this.m_CriticalObjects.Contains(critOwner))
								{
									((CObjectInstances)this.m_CriticalObjects).Add(critOwner);
								}
							}
						}
					}
				}
				if (this.DynamicChildGenerators != null)
				{
					foreach (IDynamicObjectManager dynObjGen in this.DynamicChildGenerators)
					{
						if (dynObjGen.CriticalObjects != null)
						{
							foreach (IObjectInstance critOwner in dynObjGen.CriticalObjects)
							{
								if (this.m_CriticalObjects == null)
								{
									this.m_CriticalObjects = new CObjectInstances();
								}
								if (!this.m_CriticalObjects.Contains(critOwner))
								{
									((CObjectInstances)this.m_CriticalObjects).Add(critOwner);
								}
							}
						}
					}
				}
			}
			return ((IResolver)this).IsResolved;
		}

		protected virtual Boolean IsResolved
		{
			get
			{
				// Resolved when both the children collection and the generator collection report
				// resolved; a missing collection counts as resolved.
				if (m_Children != null && !((IResolver)m_Children).IsResolved)
				{
					return false;
				}

				if (m_DynamicChildGenerators != null && !((IResolver)m_DynamicChildGenerators).IsResolved)
				{
					return false;
				}
				return true;
			}
		}

		Boolean IResolver.Resolve()
		{
			return Resolve();
		}

		Boolean IResolver.IsResolved
		{
			get
			{
				return IsResolved;
			}
		}

		#endregion

		void IObjectInstanceManager.Test(String val)
		{
			// Diagnostic hook keyed by command string; unknown strings do nothing.
			switch (val)
			{
				case "TraceDescendents":
					TraceDescendentIDs(this);
					break;
				case "TraceDynamicDescendents":
					TraceDynamicDescendents(this);
					break;
			}
		}

		/// <summary>
		/// For each descendant of obj, lists the dynamic children it currently holds.
		/// </summary>
		protected void TraceDynamicDescendents(IObjectInstance obj)
		{
			System.Diagnostics.Trace.WriteLine(obj.FullObjectName);
			System.Diagnostics.Trace.Indent();
			if (obj.Descendents != null)
			{
				System.Diagnostics.Trace.WriteLine("-----------------------------------------------------------------");
				foreach (IObjectInstance descendent in obj.Descendents)
				{
					if (descendent.DynamicChildren != null)
					{
						foreach (IObjectInstance dynChild in descendent.DynamicChildren)
						{
							System.Diagnostics.Trace.WriteLine(String.Format("DYN: {0}", dynChild.FullObjectName));
						}
					}
				}
				System.Diagnostics.Trace.WriteLine("-----------------------------------------------------------------");
			}
			System.Diagnostics.Trace.Unindent();
		}

		/// <summary>
		/// Recurses into every descendant. Since Descendents already holds every level, lower
		/// objects appear again under each of their ancestors in the output.
		/// </summary>
		protected void TraceDescendentIDs(IObjectInstance obj)
		{
			System.Diagnostics.Trace.WriteLine(obj.FullObjectName);
			System.Diagnostics.Trace.Indent();
			if (obj.Descendents != null)
			{
				System.Diagnostics.Trace.WriteLine("-----------------------------------------------------------------");
				TraceKeys(obj.Descendents);
				foreach (IObjectInstance descendent in obj.Descendents)
				{
					TraceDescendentIDs(descendent);
				}
				System.Diagnostics.Trace.WriteLine("-----------------------------------------------------------------");
			}
			System.Diagnostics.Trace.Unindent();
		}


        /// <summary>
        /// Event data naming the instance whose value changed; OnValueChanged passes the raising
        /// object.
        /// </summary>
        public class ValueChangedEventArgs : System.EventArgs,
            IValueChangedEventArgs
        {
			protected IObjectInstance m_ChangedObject;

            public ValueChangedEventArgs(IObjectInstance obj)
            {
				m_ChangedObject = obj;
            }

            /// <summary>
            /// the object whose value changed
            /// </summary>
			public IObjectInstance ChangedObject
            {
                get
                {
                    return m_ChangedObject;
                }
            }
        }
	}
}
