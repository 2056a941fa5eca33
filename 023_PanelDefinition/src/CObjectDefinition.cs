/*
 * Holds one node of a tree of object definitions read from XML: its base name and numeric ID, an
 * optional array index, display name and description resources, security flags, and links to its
 * parent, its children and flattened lists of its descendents. LoadXml reads attributes and keys
 * but leaves the type as a bare name. ResolveWithTypes looks that name up, binds the type, clones
 * the type's children and dynamic generators under this node and flattens the subtree into simple
 * and complex descendent maps. FinalizeResolve then re-applies the loaded security flags and
 * gathers string resources. Reads and writes of security flags go to the children collection when
 * children exist, and otherwise to this node's own m_Security.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Text;

namespace PanelDefinition
{
	/// <summary>
	/// Summary description for CObjectDefinition.
	/// </summary>
	class CObjectDefinition : IObjectDefinition, IObjectInfo, ICloneable, IObjectSecurity
	{
		#region data
		/// <summary>
		/// Identifier read from the objectName attribute; ObjectName, FullObjectName, HelpID and
		/// the string resource keys are all built from it.
		/// </summary>
		protected internal string m_BaseObjectName;
		protected int m_BaseID;

		/// <summary>
		/// Always one slot once set through Indices or SetIndicesValue; slot 0 holds the element
		/// index, and -1 means the node is not an array element.
		/// </summary>
		internal int[] m_Indices = null;

		/// <summary>
		/// Stays null until ResolveWithType binds a resolved type; the Type property throws while
		/// it is null.
		/// </summary>
		protected IObjectType m_Type;

		internal CStringResource m_Name;
		internal CStringResource m_Description;

		internal CElementNameFormat m_ElementNameFormat;
	
		protected int m_MinElements;
		protected int m_MaxElements;

		/// <summary>
		/// Used only when this node is an array element; for other nodes Container falls back to
		/// m_Parent.
		/// </summary>
		protected IObjectDefinitionArray m_ContainingArray;

		/// <summary>
		/// Lazily created by the Attributes getter, and replaced by a clone of the device type's
		/// attributes when a device type is resolved.
		/// </summary>
		protected ICDDAttributes m_Attributes;

		protected IObjectDefinition m_Parent;
		/// <summary>
		/// Cloned from the type's children during resolution, with each clone's Parent pointed at
		/// this node.
		/// </summary>
		protected IObjectDefinitions m_Children;
		/// <summary>
		/// Flattened map of the whole bound subtree, keyed by each descendent's primary key; the
		/// simple and complex maps are filled alongside it.
		/// </summary>
		protected IObjectDefinitions m_Descendents;
		protected IObjectDefinitions m_SimpleDescendents;
		protected IObjectDefinitions m_ComplexDescendents;
		
		protected IDynamicObjectDefs m_DynamicObjectGenerators;

		protected INamedStringList m_ObjectKeys;

		/// <summary>
		/// Holds the flags loaded from XML; the public Security property returns this object
		/// instead, so outside access goes through GetPropertyScope and SetPropertyScope.
		/// </summary>
		internal IObjectSecurity m_Security;

		protected IValueRestrictions m_Restrictions;

		protected string m_CultureCode;
		internal IStringResources m_StringResources;

		/// <summary>
		/// Type name from the objectTypeName attribute, matched against the type collection in
		/// ResolveWithTypes.
		/// </summary>
		protected string m_UnresolvedTypeName;
		protected bool	m_Resolved;

		protected string m_CustomEditorID = null;
		protected string m_ExpandChildren = null;
		#endregion

		//
		// public members
		//

		#region constructor(s)
		//
		// constructor(s)
		public CObjectDefinition()
		{
			m_BaseObjectName	= null;
			m_BaseID			= -1;
			// Assigned through the property so that a null value becomes the single-slot array
			// holding -1, which marks the node as not an array element.
			Indices				=  null;
			m_Type				= null;
			m_Name				= null;
			m_Description		= null;
			m_MinElements		= 0;
			m_MaxElements		= 0;
			m_ElementNameFormat	= new CElementNameFormat();
			// Adds the default ID and Name keys; this must run in the constructor because the copy
			// constructor does not call it and instead clones the source's keys.
			CreateObjectKeysCollection();
			
			m_Attributes		= null;

			Parent				= null;
			m_Children			= null;
			m_Descendents		= null;
			m_SimpleDescendents = null;
			m_ComplexDescendents= null;

			m_DynamicObjectGenerators = null;

			// A no-op here: the setter acts only on array elements, and this node's index is
			// already -1.
			Container			= null;
			
			m_Security			= new CObjectSecurity();
			m_Restrictions		= null;
			m_CultureCode		= null;
			m_StringResources	= null;
			m_Resolved		    = false;
			
			m_CustomEditorID    = null;
		}

		//
		// constructor(s)
		protected CObjectDefinition(CObjectDefinition cObjDef)
		{
			// Builds a copy that shares type, name, description, restrictions, string resources
			// and parent with the source, but gets its own indices, name format, keys, attributes,
			// security, children and generators.
			m_BaseObjectName	= cObjDef.BaseObjectName;
			m_BaseID  			= cObjDef.BaseObjectID;
			// Must come before the Container assignment further down, because the Container setter
			// checks IsArrayElement, which reads these indices.
			Indices				= cObjDef.Indices;   //deep copies array
			// Reads through the Type property, so copying a definition whose type is not yet bound
			// throws UnresolvedObjectDefinitionException.
			m_Type				= cObjDef.Type;
			m_Name				= cObjDef.m_Name;
			m_Description		= cObjDef.m_Description;
			m_MinElements		= cObjDef.m_MinElements;
			m_MaxElements		= cObjDef.m_MaxElements;

			m_ElementNameFormat	= (CElementNameFormat)cObjDef.m_ElementNameFormat.Clone();

			//clone object keys and assign to new object
			m_ObjectKeys		= (INamedStringList)((CObjectKeys)cObjDef.m_ObjectKeys).Clone();

			// keys need to point to this, not to cObjDef
			((CObjectKeys)m_ObjectKeys).Object = this;

			// Reads through the Attributes getter, so a source that has no attributes yet gets an
			// empty set created, which is then cloned.
			m_Attributes		= ((ICloneable)cObjDef.Attributes).Clone() as ICDDAttributes;

			Parent				= cObjDef.m_Parent;
			m_Children			= null;
			m_Descendents		= null;
			m_SimpleDescendents = null;
			m_ComplexDescendents= null;

			// Clones the source's children only when that collection is resolved, sets their
			// Parent to this copy and rebuilds the descendent maps of this copy.
			CopyAndBindChildren(cObjDef.m_Children);

			if(cObjDef.DynamicObjectGenerators != null)
			{
				ICloneable cloneable = cObjDef.DynamicObjectGenerators as ICloneable;
 				m_DynamicObjectGenerators = (IDynamicObjectDefs)cloneable.Clone();
			}

			// For an array element this validates that the container is an array whose element
			// type name matches this node's type name.
			Container			= cObjDef.Container;
			
			m_Security			= (CObjectSecurity)((ICloneable)cObjDef.m_Security).Clone();
			m_Restrictions		= cObjDef.Restrictions;
			// Goes through the setter, which passes the code on to the children just copied and to
			// StringResources; that getter creates a fresh collection here, which the next line
			// replaces with the source's shared one.
			CultureCode			= cObjDef.CultureCode;
			m_StringResources	= cObjDef.m_StringResources;
			m_Resolved			= cObjDef.IsResolved;
			
			m_CustomEditorID    = cObjDef.CustomEditorID;
			m_ExpandChildren    = cObjDef.ExpandChildren;
		}
		#endregion

		/// <summary>
		/// Never returns null: the first read creates an empty attribute set.
		/// </summary>
		public ICDDAttributes Attributes
		{
			get	//always get, no need for set
			{
				//per bug # 2611.
				//create the attribute instance when needed only to avoid crash on resource panel download. 
				if (m_Attributes == null)
				{
					m_Attributes = new CDDAttributes();
				}
				return m_Attributes;
			}
		}

		public bool IsResolved
		{
			get
			{
				return m_Resolved;
			}
		}

		/// <summary>
		/// Recomputes resolution from scratch: false when there is no type, the type is unresolved,
		/// or the children or dynamic generators that are present are unresolved; missing children
		/// or generators do not count against it.
		/// </summary>
		internal virtual bool CalculateIfResolved()
		{
			if(m_Type != null)
			{
				if(!m_Type.IsResolved)
					return false;
			}
			else
				return false;

			if(m_Children != null)
			{
				if(!m_Children.IsResolved)
					return false;
			}

			if(m_DynamicObjectGenerators != null)
			{
				if(!m_DynamicObjectGenerators.IsResolved)
					return false;
			}

			return true;
		}

		#region Type convenience properties
		virtual public bool IsArray
		{ get{ return false; } }

		/// <summary>
		/// Reads slot 0 directly, so it relies on Indices having been set, which both constructors
		/// do.
		/// </summary>
		public bool IsArrayElement
		{ get{ return (Indices[0] >= 0); } }

		/// <summary>
		/// Device types count as complex, so a device also answers true to IsComplex.
		/// </summary>
		virtual public bool IsComplex
		{ 
			get
			{ 
				return Type.MetaType == METATYPE.METATYPE_COMPLEX || Type.MetaType == METATYPE.METATYPE_DEVICE;
			}
		}

		virtual public bool IsDevice
		{ get{ return Type.MetaType == METATYPE.METATYPE_DEVICE; } }

		virtual public bool IsSimple
		{ get{ return Type.MetaType == METATYPE.METATYPE_SIMPLE; } }
		#endregion

		#region Changeable Metadata
		public bool IsComponent
		{
			// True only for the topmost member of a chain of component members, the node that
			// ComponentRoot resolves to.
			get { return IsComponentMember && Equals(ComponentRoot); }
		}
		public virtual bool IsComponentMember
		{
			get { return Security.Componential == COMPONENT_SCOPE.FULL; }
			set { Security.Componential = value ? COMPONENT_SCOPE.FULL : COMPONENT_SCOPE.NONE; }
		}
		/// <summary>
		/// Climbs Container links while each container is also a component member and returns the
		/// highest such node; returns null when this node is not a component member.
		/// </summary>
		public IObjectDefinition ComponentRoot
		{
			get	
			{ 
				if (IsComponentMember)
				{
					if (Container != null && Container.IsComponentMember)
						return Container.ComponentRoot;
					else
						return this;
				}
				
				return null;
			}
		}
		#endregion

		#region Item access
		/// <summary>
		/// Only rank 0 is supported; any other rank throws. An unset array is allocated with one
		/// slot first.
		/// </summary>
		internal bool SetIndicesValue(int rank, int value)
		{
			if(m_Indices == null)
				m_Indices = new int[1];
			if(rank == 0)
			{
				m_Indices[rank] = value;
				return true;
			}
			else
				throw new CTraceException(string.Format("invalid rank ({0}) in SetIndicesValue for {1}", 
												rank, this.FullObjectName));
		}
		/// <summary>
		/// The setter stores a copy of the array rather than the caller's instance, and turns null
		/// into the single-slot array holding -1.
		/// </summary>
		internal int[] Indices
		{
			get
			{
				return m_Indices;
			}
			set
			{
				if(value == null)
				{
					m_Indices = new int[1];
					m_Indices[0] = -1;
				}
				else
				{
					m_Indices = (int[])value.Clone();
				}
			}
		}


		/// <summary>
		/// Arrays must override this; the base version throws for them. For an element at index 3
		/// the result is "(3)", and for a non-element it is empty.
		/// </summary>
		protected virtual string IndexPath
		{
			get
			{
				
				if (IsArray)
				{
					throw new CTraceException("CObjectDefinitionArray Virtual override for CObjectDefinition.IndexPath   not called.");
				}
			
				if(this.Indices[0] == -1)
					return "";
				else
					return "("+this.Indices[0]+")";
			}
		}
		#endregion

		public string CustomEditorID
		{
			get{return m_CustomEditorID;}
		}

		public string ExpandChildren
		{
			get{return m_ExpandChildren;}
		}

		/// <summary>
		/// Updates the BaseObjectName to reflect a name change to a panel instance
		/// </summary>
		/// <param name="newName">The new name to set the object to</param>
		internal virtual void RenameObject(string newName)
		{
			// Only the base name changes; ObjectName and FullObjectName follow because they are
			// derived from it, but the string resource keys already built by
			// LoadXmlStringResources keep the old name.
			m_BaseObjectName =  newName ;
		}

		#region security
		/// <summary>
		/// Replaces the security flags loaded from XML with an object bound to this definition and
		/// the given manager.
		/// </summary>
		protected virtual void CreateSecurity(IComponentObjectMgr security)
		{
			m_Security = new CObjectDefinitionSecurity(this,security);	
		}

		#endregion

		#region keys
		/// <summary>
		/// Creates the keys only when none exist; the ID key is marked primary, and that primary
		/// key is what the descendent maps are keyed by.
		/// </summary>
		protected void CreateObjectKeysCollection()
		{
			if (m_ObjectKeys == null)
			{
				CObjectKeys keys = new CObjectKeys();
			
				// bind default keys to this object
				keys.PrimaryKeyName = "ID";
				keys.Add("ID", new CObjectKey("ID", null, "FullObjectID"));
				keys.Add("Name", new CObjectKey("Name", null, "FullObjectName"));

				keys.Object = this;
				m_ObjectKeys = keys;
			}
		}
		#endregion

		#region culture/locale
		protected virtual void CreateStringResources()
		{
			m_StringResources = new CStringResources();
		}

		public event CultureCodeChangedEventHandler CultureCodeChangedEvent;
		/// <summary>
		/// Raised by the CultureCode setter only after the whole subtree and the string resources
		/// have been updated, with the previous code in the arguments.
		/// </summary>
		protected virtual void OnCultureCodeChanged(string sOldCultureCode)
		{
			if (CultureCodeChangedEvent != null)
				CultureCodeChangedEvent(this, new CultureCodeChangedEventArgs(this, sOldCultureCode));
	
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// Walks the subtree depth first, raising Debug.IndentLevel around each child; each child
		/// is cast to CObjectDefinition, so other implementations in Children throw
		/// InvalidCastException.
		/// </summary>
		protected void TraceObjectTree()
		{
			string baseName = this.BaseObjectName;
			
			if(this.IsArray)
				baseName = String.Format("{0}[{1}]",baseName,MinElements);

			if(this.Children != null)
			{
				foreach(CObjectDefinition child in Children)
				{
					Debug.IndentLevel++;
					child.TraceObjectTree();
					Debug.IndentLevel--;
				}
			}
		}

		/// <summary>
		/// Unlike TraceObjectTree, an array visits its children once per element, MinElements
		/// times, through TraceObjectArrayElement.
		/// </summary>
		protected void TraceObjectInstanceTree()
		{
			string baseName = this.BaseObjectName;
			
			if(this.IsArray)
			{
				for(int i=0; i< MinElements; i++)
				{
					TraceObjectArrayElement(i);
				}
			}
			else
			{
				if(this.Children != null)
				{
					foreach(CObjectDefinition child in Children)
					{
						Debug.IndentLevel++;
						child.TraceObjectInstanceTree();
						Debug.IndentLevel--;
					}
				}
			}
		}

		protected void TraceObjectArrayElement(int index)
		{
			string baseName = string.Format("{0}[{1}]",this.BaseObjectName,index);
			
			if(this.Children != null)
			{
				foreach(CObjectDefinition child in Children)
				{
					Debug.IndentLevel++;
					child.TraceObjectInstanceTree();
					Debug.IndentLevel--;
				}
			}
		}

		/// <summary>
		/// Assigns each simple descendent a run of consecutive numbers sized by its FullCount; for
		/// counts 2 and 3 the ranges come out as 0..1 and 2..4. It needs m_SimpleDescendents to be
		/// bound, or the loop throws NullReferenceException.
		/// </summary>
		protected void TraceSimpleChildren()
		{
			int nBegin = 0;
			int count;

			CNumericRange range = new CNumericRange();

			foreach(IObjectDefinition simp in m_SimpleDescendents)
			{
				count = simp.FullCount;
				range.SetRange(nBegin, nBegin+count-1); 
				nBegin+=count;
			}
		}
		#endregion

		//
		// IObjectDefinition Public Properties
		//
		#region Public Interface Properties
		public IStringResources StringResources
		{
			// Lazily creates the collection, so callers never see null.
			get
			{
				if(m_StringResources == null)
					CreateStringResources();
				return m_StringResources;
			}
		  
		}

		public IObjectSecurity Security
		{
			get
			{
				//never create new Security here, infinite loop could result
				//because CObjectDefinitionSecurity might access Security
				return this;		//always return internal security
			}
		}

		public int BaseObjectID
		{
			get
			{
				return m_BaseID;
			}
		}

		public string BaseObjectName
		{
			get
			{
				return m_BaseObjectName;	
			}
		}

		/// <summary>
		/// Joins the ObjectIDs of the Parent chain with dots: base IDs 5, then 7 at index 2, give
		/// "5.7(2)".
		/// </summary>
		public string FullObjectID
		{
			get
			{
				if(this.Parent != null)
					return Parent.FullObjectID + "." + ObjectID;
				else
					return ObjectID;
			}
		}

		public string FullObjectName
		{
			get
			{
				if(this.Parent != null)
					return this.Parent.FullObjectName + "." + this.ObjectName;
				else
					return ObjectName;
			}
		}

		/// <summary>
		/// Uses base names without index suffixes, so every element of one array shares a help ID.
		/// </summary>
		public string HelpID
		{
			get
			{
				if(this.Parent != null)
					return this.Parent.HelpID + "." + this.BaseObjectName;
				else
					return BaseObjectName;
			}
		}

		public INamedStringList Keys
		{
			get
			{
				return m_ObjectKeys;
			}
		}

		public virtual IObjectInstance CreateObject()
		{
			return new CObjectInstance(this);
		}
		
		/// <summary>
		/// Concatenates the integer ID with IndexPath, so base ID 7 at index 2 gives "7(2)".
		/// </summary>
		public string ObjectID
		{
			get
			{
				return BaseObjectID + IndexPath;
			}
		}

		public string ObjectName
		{
			get
			{
				return ((BaseObjectName) + IndexPath);
			}
		}

		public virtual int LowerBound
		{
			get { return -1; }
		}

		public virtual int UpperBound
		{
			get { return -1; }
		}

		public virtual int ObjectCount
		{
			get{ return 1; }
		}

		/// <summary>
		/// Multiplies ObjectCount down the Parent chain; in the base class ObjectCount is 1, so the
		/// result changes only where an ancestor's ObjectCount is overridden.
		/// </summary>
		public virtual int FullCount
		{
			get{ return Parent != null ? Parent.FullCount * ObjectCount : ObjectCount; } 
		}

		public IObjectType Type
		{
			get
			{
				if(m_Type == null)
					throw new UnresolvedObjectDefinitionException(this.BaseObjectName);
				return m_Type;
			}
		}

		/// <summary>
		/// Uses display names, not object names, outermost first: a leaf named B under a root named
		/// A gives "[A][B]".
		/// </summary>
		public string FullName
		{
			get
			{
				IObjectDefinition def = this;
				StringBuilder sb = new StringBuilder("[");
				sb.Append(this.Name);
				sb.Append("]");
				while(def.Parent != null)
				{
					sb.Insert(0,"]");
					sb.Insert(0,def.Parent.Name);
					sb.Insert(0,"[");
					def = def.Parent;
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Sets or gets the name to use for display to the Operator on GUI
		/// </summary>
		/// <value>The name to be displayed in the GUi</value>
		public string Name
		{
			// Throws when no name resource is bound. For an array element whose format asks for
			// it, the number is index + 1 + IndexOffset, so index 0 with offset 0 turns "Foo" into
			// "Foo 1".
			get
			{
				StringBuilder sbName = new StringBuilder("");
				if(m_Name == null)
					throw new System.NullReferenceException("CObjectDefinition.Name is null. Name is required");
				sbName.Append(m_Name.Value);
				if(this.IsArrayElement && m_ElementNameFormat.ShouldAppendIndex)
				{
					sbName.Append(" ");
					sbName.Append((this.Indices[0] + 1 + m_ElementNameFormat.IndexOffset).ToString());
				}
				return sbName.ToString();
			}
		}

		/// <summary>
		/// Sets or gets the name of hte data type (eg. INT, FLOAT or STRING)
		/// </summary>
		/// <value>The data type name.</value>
		public string DataType
		{
			// Simple types report their own data type name; complex and array types return fixed
			// words; any other type throws CTraceException.
			get
			{
				if(m_Type == null)
					throw new UnresolvedObjectDefinitionException(this.BaseObjectName);

				if(m_Type is ISimpleType)
					return ((ISimpleType)m_Type).DataType;
				else if(m_Type is IComplexType)
					return "complex";
				else if(m_Type is IArrayType)
					return "array";
				else
					throw new CTraceException(string.Format(@"Invalid/Unknown IXXXXType interface : in  {0}.DataType property",this.GetType()));
			}
		}

		/// <summary>
		/// Gets the description
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get
			{
				if(m_Description == null)
					throw new System.NullReferenceException("CObjectDefinition.Description is null. Description is required");
				return m_Description.Value;
			}
		}

		/// <summary>
		/// The base class reports 1 for both limits, separately from the m_MinElements and
		/// m_MaxElements fields; subclasses may override.
		/// </summary>
		protected virtual int MinElements
		{ get{ return 1; } }

		protected virtual int MaxElements
		{ get{ return 1; } }

		/// <summary>
		/// For array elements the container is the owning array and must be set; for any other node
		/// it is the Parent.
		/// </summary>
		internal virtual IObjectDefinition Container
		{
			get
			{
				if(IsArrayElement && m_ContainingArray == null)
				{
					throw new CTraceException(string.Format("Array element {0} has null container property",this.FullName));
				}
				return IsArrayElement
					? m_ContainingArray
					: m_Parent;
			}
			// Ignored unless this node is an array element. For elements the value must be a
			// non-null array whose element type name equals this node's type name; both checks
			// read Type, so the node must be resolved first.
			set
			{
				if(IsArrayElement)
				{
					if(value != null)
					{
						if( !value.IsArray)
							throw new CTraceException(string.Format("Invalid assignment. Cannot set an array element's [{0}]'s Container to a non-array.", FullName));
	
						if(((IArrayType) value.Type).ElementType.TypeName != Type.TypeName)
							throw new CTraceException(string.Format("Invalid assignment. [{0}]'s typedef does not match Container's element typedef.",FullName));

						m_ContainingArray = (IObjectDefinitionArray) value;
					}
					else
						throw new CTraceException(string.Format("Invalid assignment. Cannot set [{0}]'s Container to null.",this.FullName));
				}
			}
		}
		
		/// <summary>
		/// Sets or gets the parent object in the context of the parent-child hierarchy.
		/// </summary>
		/// <value>The parent ObjectDefinition.</value>
		internal virtual IObjectDefinition Parent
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
		/// If this is a device, return this.  Otherwise search the Parent's and then the container's.
		/// </summary>
		/// <value>The Device ObjectDefinition for this.</value>
		public IDeviceDefinition Device
		{
			// Searches only the Parent chain; a node with no device above it returns null.
			get
			{
				if(this.IsDevice)
					return (IDeviceDefinition) this;
				else
					return Parent == null ? null : Parent.Device;
			}
		}

		/// <summary>
		/// Sets or gets the root object in the context of the parent-child hierarchy.
		/// </summary>
		/// <value>The root ObjectDefinition.</value>
		internal IObjectDefinition Root
		{	
			// Recursive walk up Parent; a node with no parent is its own root.
			get
			{
				return Parent == null ? this : Parent.Root;
			}
		}

		/// <summary>
		/// Sets or gets the children in the context of the parent-child hierarchy.
		/// </summary>
		/// <value>The children.</value>
		virtual public IObjectDefinitions Children
		{
			get
			{
				return m_Children;
			}
		}
		
		/// <summary>
		/// Sets or gets the descendents in the context of the parent-child hierarchy.
		/// </summary>
		/// <value>The descendents.</value>
		public virtual IObjectDefinitions Descendents
		{
			get
			{
				return m_Descendents;
			}
		}

		/// <summary>
		/// Sets or gets the complex descendents in the context of the parent-child hierarchy.
		/// </summary>
		/// <value>The complex descendents.</value>
		virtual public IObjectDefinitions ComplexDescendents
		{
			get 
			{ 
				return m_ComplexDescendents; 
			}
		}

		/// <summary>
		/// Sets or gets the simple descendents in the context of the parent-child hierarchy.
		/// </summary>
		/// <value>The simple descendents.</value>
		virtual public IObjectDefinitions SimpleDescendents
		{
			get 
			{ 
				return m_SimpleDescendents; 
			}
		}
		
		/// <summary>
		/// Sets or gets the dynamic object generator defs as defined in object definition file(odf/dif/cdf)
		/// </summary>
		/// <value>The dynamic object generators.</value>
		public IDynamicObjectDefs DynamicObjectGenerators
		{
			get 
			{ 
				return m_DynamicObjectGenerators; 
			}
		}

		/// <value>Implementation of restrictions interface.</value>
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

		/// <summary>
		/// Sets or gets the Culture code
		/// </summary>
		/// <value>The culture code.</value>
		virtual public string CultureCode
		{
			// The setter stores the new code, pushes it to the children collection and to the
			// string resources, then raises CultureCodeChangedEvent.
			get
			{
				return m_CultureCode;
			}
			set
			{
				string sOldCultureCode = m_CultureCode;

				m_CultureCode = value;
				
				if (Children != null)
					Children.CultureCode = value;
				if (StringResources != null)
					StringResources.CultureCode = CultureCode;
				
				//trigger even after updating all of the culture code for the tree
				OnCultureCodeChanged(sOldCultureCode);
			}
		}
		#endregion

		#region Private Security Properties

		/// <summary>
		/// When children exist, every flag is read from the children collection's security instead
		/// of this node's own m_Security. Any other property value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		protected virtual COMPONENT_SCOPE GetPropertyScope(COMPONENT_PROPERTY propID)
		{
			switch(propID)
			{
				case COMPONENT_PROPERTY.Download:
					// editable has external interface means:
					// You can download me , but you cannot edit me.
                    // editable at the top level says this property is keyable, which means we can 
                    // modify the value via a run command.  a composite property keyable::editable
					if (m_Children != null)
						return m_Children.Security.Downloadable;
					else
						return m_Security.Downloadable;

				case COMPONENT_PROPERTY.Upload:
					if (m_Children != null)
						return m_Children.Security.Uploadable;
					else
						return m_Security.Uploadable;

				case COMPONENT_PROPERTY.Edit:
					if (m_Children != null)
						return m_Children.Security.Editable;
					else
						return m_Security.Editable;

				case COMPONENT_PROPERTY.View:
					if (m_Children != null)
						return m_Children.Security.Viewable;
					else
						return m_Security.Viewable;
					
				case COMPONENT_PROPERTY.Persist:
					if (m_Children != null)
						return m_Children.Security.Persistable;
					else
						return m_Security.Persistable;

				case COMPONENT_PROPERTY.Componential:
					if (m_Children != null)
						return m_Children.Security.Componential;
					else
						return m_Security.Componential;
					
				case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
					if (m_Children != null)
						return m_Children.Security.IsDatabasePropertyOnly;
					else
						return m_Security.IsDatabasePropertyOnly;

				default:	
					throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit");
			}
		}

		/// <summary>
		/// Accepts only NONE or FULL. With children, the value goes to the children collection and
		/// nothing is locked; without children, it goes to m_Security, and the matching entry is
		/// locked when set to NONE, or for Componential when set to FULL.
		/// </summary>
		protected virtual void SetPropertyScope(COMPONENT_PROPERTY propID, COMPONENT_SCOPE scope)
		{
			if ((scope != COMPONENT_SCOPE.NONE) && (scope != COMPONENT_SCOPE.FULL))
			{
				throw new ArgumentOutOfRangeException(string.Format("Can only set scope to FULL or NONE : arg = {0}", scope.ToString()));
			}
			else
			{
				switch(propID)
				{
					case COMPONENT_PROPERTY.Download:
						// editable has external interface means:
						// You can download me , but you cannot edit me.
                        // editable at the top level says this property is keyable, which means we can 
                        // modify the value via a run command.  a composite property keyable::editable
                        if (m_Children != null)
						{
							m_Children.Security.Downloadable = scope;
						}
						else
						{
							m_Security.Downloadable = scope;

							// The cast needs m_Security to also implement IComponentObjectMgr;
							// otherwise it throws InvalidCastException.
							if (scope == COMPONENT_SCOPE.NONE)
								((IComponentObjectMgr)m_Security).Downloadable.Lock();
		
							return;
						}
						break;

					case COMPONENT_PROPERTY.Upload:
						if (m_Children != null)
						{
							m_Children.Security.Uploadable = scope;
						}
						else
						{
							m_Security.Uploadable = scope;
						
							if (scope == COMPONENT_SCOPE.NONE)
								((IComponentObjectMgr)m_Security).Uploadable.Lock();

							return;
						}
						break;

					case COMPONENT_PROPERTY.Edit:
						if (m_Children != null)
						{
							m_Children.Security.Editable = scope;
						}
						else
						{
							m_Security.Editable = scope;
						
							if (scope == COMPONENT_SCOPE.NONE)
								((IComponentObjectMgr)m_Security).Editable.Lock();

							return;
						}
						break;

					case COMPONENT_PROPERTY.View:	
						if (m_Children != null)
						{
							m_Children.Security.Viewable = scope;
						}
						else
						{
							m_Security.Viewable = scope;
						
							if (scope == COMPONENT_SCOPE.NONE)
								((IComponentObjectMgr)m_Security).Viewable.Lock();

							return;
						}
						break;

					case COMPONENT_PROPERTY.Persist:
						if (m_Children != null)
						{
							m_Children.Security.Persistable = scope;
						}
						else
						{
							m_Security.Persistable = scope;
						
							if (scope == COMPONENT_SCOPE.NONE)
								((IComponentObjectMgr)m_Security).Persistable.Lock();

							return;
						}
						break;

					case COMPONENT_PROPERTY.Componential:
						if (m_Children != null)
						{
							m_Children.Security.Componential = scope;
						}
						else
						{
							m_Security.Componential = scope;
						
							// Componential is locked on FULL, the opposite of the other flags,
							// which are locked on NONE.
							if (scope == COMPONENT_SCOPE.FULL)
								((IComponentObjectMgr)m_Security).Componential.Lock();

							return;
						}
						break;

					case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
						if (m_Children != null)
						{
							m_Children.Security.IsDatabasePropertyOnly = scope;
						}
						else
						{
							m_Security.IsDatabasePropertyOnly = scope;
						
							if (scope == COMPONENT_SCOPE.NONE)
								((IComponentObjectMgr)m_Security).IsDatabasePropertyOnly.Lock();

							return;
						}
						break;
					
					default:	
						throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View, Edit or Persist");
				}
			}
		}
		#endregion

		#region IObjectSecurity interface
		/// <summary>
		/// The explicit interface members below route every flag through GetPropertyScope and
		/// SetPropertyScope, which is how the Security property, returning this object, reaches
		/// them.
		/// </summary>
		COMPONENT_SCOPE IObjectSecurity.Editable
		{
			get
			{ 
				return GetPropertyScope(COMPONENT_PROPERTY.Edit);
			}
			set
			{
				SetPropertyScope(COMPONENT_PROPERTY.Edit,value);
			} 
		}       
		COMPONENT_SCOPE IObjectSecurity.Viewable
		{
			get
			{ 
				return GetPropertyScope(COMPONENT_PROPERTY.View);
			}
			set
			{
				SetPropertyScope(COMPONENT_PROPERTY.View,value);
			} 
		}
		COMPONENT_SCOPE IObjectSecurity.Uploadable
		{
			get
			{ 
				return GetPropertyScope(COMPONENT_PROPERTY.Upload);
			}
			set
			{
				SetPropertyScope(COMPONENT_PROPERTY.Upload,value);
			} 
		}                
		COMPONENT_SCOPE IObjectSecurity.Downloadable
		{
			get
			{ 
				return GetPropertyScope(COMPONENT_PROPERTY.Download);
			}
			set
			{
				SetPropertyScope(COMPONENT_PROPERTY.Download,value);
			} 
		}
		COMPONENT_SCOPE IObjectSecurity.Persistable
		{
			get
			{ 
				return GetPropertyScope(COMPONENT_PROPERTY.Persist);
			}
			set
			{
				SetPropertyScope(COMPONENT_PROPERTY.Persist,value);
			} 
		}	
		COMPONENT_SCOPE IObjectSecurity.Componential
		{
			get
			{ 
				return GetPropertyScope(COMPONENT_PROPERTY.Componential);
			}
			set
			{
				SetPropertyScope(COMPONENT_PROPERTY.Componential,value);
			} 
		}
		COMPONENT_SCOPE IObjectSecurity.IsDatabasePropertyOnly
		{
			get
			{ 
				return GetPropertyScope(COMPONENT_PROPERTY.IsDatabasePropertyOnly);
			}
			set
			{
				SetPropertyScope(COMPONENT_PROPERTY.IsDatabasePropertyOnly,value);
			} 
		}
		#endregion
		
		//
		// Xml support
		//
		#region Xml Loading
		virtual public void LoadXml(XmlTextReader xmlRdr)
		{
			this.LoadXmlObjectDefinition(xmlRdr);
		}

		/// <summary>
		/// Expects the reader to be positioned on this definition's start element, and leaves it on
		/// the matching end element, or on the start element itself when that element is empty.
		/// </summary>
		virtual protected void LoadXmlObjectDefinition(XmlTextReader xmlRdr)
		{
			// Saved so the loop below stops at this element's own end tag rather than at a nested
			// one.
			string strNodeName = xmlRdr.Name;

			// Must run before LoadXmlStringResources, because the resource keys are built from
			// ObjectName, which needs the base name read here.
			LoadXmlAttributes(xmlRdr);

			LoadXmlStringResources(xmlRdr);

			if(xmlRdr.IsEmptyElement)
				return;
			
			//
			// element-level idempotence read ahead
			xmlRdr.Read();
			xmlRdr.MoveToContent();

			// Each pass handles one child element; only ObjectKeys is accepted here, and any other
			// child throws. Overrides may accept more.
			while(!(xmlRdr.NodeType == XmlNodeType.EndElement
					&& xmlRdr.Name == strNodeName))
			{
				string strName = xmlRdr.Name;
				switch(strName)
				{
					case "ObjectKeys":
					{
						LoadXmlObjectKeys(xmlRdr);
						break;
					}
					default:
					{
						throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlObjectDefinition",xmlRdr);
					}
				}

				//
				// element-level idempotence read ahead
				xmlRdr.Read();
				xmlRdr.MoveToContent();
			}
			
		}

		virtual protected void LoadXmlAttributes(XmlTextReader xmlRdr)
		{
			string strTemp = null;

			// baseID is required, and Int32.Parse throws on text that is not an integer or does
			// not fit in an int.
			m_BaseObjectName = xmlRdr.GetAttribute("objectName");
			strTemp		= xmlRdr.GetAttribute("baseID");
			if(strTemp == null)
				throw new InvalidAttributeValueException("CObjectDefinition.baseID = null");
			m_BaseID = Int32.Parse(strTemp);

			m_UnresolvedTypeName= xmlRdr.GetAttribute("objectTypeName");
			m_CustomEditorID	= xmlRdr.GetAttribute("customEditorID");
			m_ExpandChildren	= xmlRdr.GetAttribute("expandChildren");

			// Set Downloadable, Editable and Uploadable
			strTemp = xmlRdr.GetAttribute("isReadOnly");
			// Flags compare exactly against "true" or "false", so other casing or a missing
			// attribute falls back to the default. isReadOnly turns off both editing and download.
			bool bReadOnly = (strTemp=="true")? true : false;
			strTemp = xmlRdr.GetAttribute("isEditable");
			// isReadOnly="true" with no other flags gives Download NONE, Upload FULL, Edit NONE
			// and IsDatabasePropertyOnly FULL.
			bool bEditable = (strTemp=="false"||bReadOnly)? false : true;
			bool bDownloadable = (!bReadOnly)? true : false;
			
			strTemp = xmlRdr.GetAttribute("isUploadable");
			bool bUploadable = (strTemp =="false")? false : true;

			strTemp = xmlRdr.GetAttribute("isDatabasePropertyOnly");
			bool bIsDatabasePropertyOnly = (strTemp=="true")? true : false;
			
			// A database-only property is neither downloaded nor uploaded, whatever the other
			// attributes say.
			if(bIsDatabasePropertyOnly)
			{
				bDownloadable = false;
				bUploadable = false;
			}
			((CObjectSecurity)m_Security).Downloadable = bDownloadable ? COMPONENT_SCOPE.FULL : COMPONENT_SCOPE.NONE;
			((CObjectSecurity)m_Security).Uploadable = bUploadable ? COMPONENT_SCOPE.FULL : COMPONENT_SCOPE.NONE;
			((CObjectSecurity)m_Security).Editable = bEditable ? COMPONENT_SCOPE.FULL : COMPONENT_SCOPE.NONE;
			((CObjectSecurity)m_Security).IsDatabasePropertyOnly = bIsDatabasePropertyOnly ? COMPONENT_SCOPE.NONE : COMPONENT_SCOPE.FULL;

			// These writes go straight into m_Security, bypassing SetPropertyScope, so nothing is
			// locked or passed to children until FinalizeResolve re-applies them. Viewable and
			// Persistable are not read from XML here.
			strTemp = xmlRdr.GetAttribute("isComponent");
			((CObjectSecurity)m_Security).Componential = strTemp == "true" ? COMPONENT_SCOPE.FULL : COMPONENT_SCOPE.NONE;
	
			m_ElementNameFormat.LoadXml(xmlRdr);

			// The element count fields always come out as 1 for a plain definition.
			this.m_MinElements = 1;
			this.m_MaxElements = 1;
		}

		virtual protected void LoadXmlStringResources(XmlTextReader xmlRdr)
		{
			// Keys take the form ObjectName plus "_NAME" or "_DESC", and the resource IDs come
			// from the resName and resDescription attributes.
			m_Name = new CStringResource(StringKey("name"),xmlRdr.GetAttribute("resName"),true);
			m_Description = new CStringResource(StringKey("description"),xmlRdr.GetAttribute("resDescription"),true);
		}

		protected void LoadXmlObjectKeys(XmlTextReader xmlRdr)
		{
			((CObjectKeys)m_ObjectKeys).LoadXml(xmlRdr);
		}
		#endregion

		/// <summary>
		/// Re-applies the flags loaded into m_Security through SetPropertyScope, so that once
		/// children exist the flags reach them, and single nodes get their NONE entries locked. It
		/// then adds this node's name and description to its own string resources.
		/// </summary>
		protected virtual void FinalizeResolve()
		{
			Security.Downloadable = m_Security.Downloadable;
			Security.Editable = m_Security.Editable;
			Security.Uploadable = m_Security.Uploadable;
			Security.Viewable = m_Security.Viewable;
			Security.Persistable = m_Security.Persistable;
			Security.Componential = m_Security.Componential;
			Security.IsDatabasePropertyOnly = m_Security.IsDatabasePropertyOnly;
			//set all the binds here in finalize and also the resolves.
			BindStringResources(this);
		}
		//
		// IObjectDefinitionBuilding(defered binding) Interface


		#region IObjectDefinitionBuilding
		public bool ResolveWithTypes(CObjectTypes objTypes)
		{
			Trace.Indent();
			// A node that is already resolved returns true without looking anything up.
			if(!IsResolved)
			{
				IObjectTypes objectTypes = objTypes;

				IObjectType type = null;
				// A type name missing from the collection throws rather than returning false.
				if(objectTypes.Contains(m_UnresolvedTypeName))
					type = objectTypes[m_UnresolvedTypeName];
				else
					throw new CTraceException("ObjectType not found in collection : " + m_UnresolvedTypeName);
				// FinalizeResolve runs only when resolution fully succeeds; a false result leaves
				// the node to be retried on a later call.
				m_Resolved = ResolveWithType(type);
				if(IsResolved)
					FinalizeResolve();
			}
			Trace.Unindent();
			return IsResolved;
		}

		protected virtual bool ResolveWithType(IObjectType iObjectType)
		{
			// The type passed in must carry the same name the XML gave this node.
			if(m_UnresolvedTypeName != iObjectType.TypeName)
				throw new CTraceException("ERROR ResolveWithType : ObjectType does not match ObjDef.TypeName");
			
			// An unresolved type binds nothing and returns false, so the caller can retry once the
			// type has been resolved.
			if(iObjectType.IsResolved)
			{
				if(!IsResolved)
				{
					Trace.Indent();
					m_Type = iObjectType;
					// Simple types bring default restrictions and no children. Complex and device
					// types bring cloned children and dynamic generators, and devices also bring a
					// clone of their attributes. Object groups bind only the type.
					switch(iObjectType.MetaType)
					{
						case METATYPE.METATYPE_SIMPLE:
						{
							BindRestrictions(((ISimpleType)iObjectType).DefaultRestrictions);
							ResolveChildren(null);
							break;
						}
						case METATYPE.METATYPE_COMPLEX:
						{
							BindRestrictions(null);
							ResolveChildren(((IComplexType)iObjectType).Children);
							ResolveDynamicObjectGenerators(((IComplexType)iObjectType).DynamicObjectGenerators);
							break;
						}
						case METATYPE.METATYPE_DEVICE:
						{
							BindRestrictions(null);
							ResolveChildren(((IDeviceType)iObjectType).Children);
							ResolveDynamicObjectGenerators(((IDeviceType)iObjectType).DynamicObjectGenerators);
							m_Attributes = ((ICloneable)((IDeviceType)iObjectType).Attributes).Clone() as ICDDAttributes;
							break;
						}
						case METATYPE.METATYPE_OBJECT_GROUP:
						{
							break;
						}
						default :
						{
							throw new CTraceException("Unknown MetaType in CObjectDefinition.ResolveWithType()");
						}
					}
					Trace.Unindent();
				}
				// Resolution is judged afresh from what is now bound, so unresolved children or
				// generators make the result false even though m_Type is set.
				return CalculateIfResolved();
			}
			return false;	
		}
		/// <summary>
		/// A null generator set counts as resolved; an unresolved set is not copied and returns
		/// false.
		/// </summary>
		protected bool ResolveDynamicObjectGenerators(IDynamicObjectDefs children)
		{
			if(children != null)
			{
				if(children.IsResolved)
				{
					ICloneable cloneable = children as ICloneable;
					m_DynamicObjectGenerators = (IDynamicObjectDefs)cloneable.Clone();
					return true;
				}
				else
					return false;
			}
			else
				return true;
		}
		/// <summary>
		/// Null means the type has no children and counts as resolved. Resolved children are copied
		/// only when this node has none yet, and otherwise it throws.
		/// </summary>
		virtual protected bool ResolveChildren(IObjectDefinitions children)
		{
			if(children != null)
			{
				if(children.IsResolved)
				{
					if(Children != null)
						throw new CTraceException("Only Arrays are allowed to contain unresolved children (for now)");

					return CopyAndBindChildren(children);
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}
		/// <summary>
		/// Returns true when the source is null or unresolved, leaving this node's children
		/// untouched. Otherwise it clones the children, sets their Parent, then rebuilds the
		/// descendent maps; the parents come first because keys use FullObjectID and
		/// FullObjectName, which are built from the Parent chain.
		/// </summary>
		protected bool CopyAndBindChildren(IObjectDefinitions children)
		{
			bool bChildrenResolved = true;
			if(children != null && children.IsResolved)
				if(CopyChildren(children))
				{
					BindChildren();
					BindDescendents(this);
				}
				else
					bChildrenResolved = false;
			return bChildrenResolved;
		}
		/// <summary>
		/// Device and object-group children are left out of every descendent map, and their
		/// subtrees are not visited.
		/// </summary>
		protected void BindDescendents(IObjectDefinition iObjectDef)
		{
			if(iObjectDef.Children != null)
			{
				foreach(IObjectDefinition object_def in iObjectDef.Children)
				{
					switch(object_def.Type.MetaType)
					{
						case METATYPE.METATYPE_SIMPLE:
						{
							BindSimpleDescendent(object_def);
							break;
						}
						case METATYPE.METATYPE_COMPLEX:
						{
							BindComplexDescendent(object_def);
							break;
						}
						case METATYPE.METATYPE_ARRAY:
						{
							BindArrayDescendent(object_def);
							break;
						}
						case METATYPE.METATYPE_DEVICE:
						case METATYPE.METATYPE_OBJECT_GROUP:
						{
							break;
						}
						default:
						{
							throw new CTraceException("Unknown MetaType in CObjectDefinition.BindDescendents()");
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Adds the node to this node's map and then recurses into it, so the whole subtree ends up
		/// flattened here. A repeated primary key throws.
		/// </summary>
		protected virtual void BindDescendent(IObjectDefinition descendent)
		{
			Trace.Indent();

			if( m_Descendents == null )
			{
				m_Descendents   = new CObjectDefinitions();
			}

			if (!m_Descendents.Contains(descendent.Keys.PrimaryKey))
			{
				((CObjectDefinitions)m_Descendents).Add(descendent.Keys.PrimaryKey,descendent);

				// Pulls the descendent's name and description into this node's string resources;
				// keys already present are kept.
				BindStringResources(descendent);
				BindDescendents(descendent);
			}
			else
			{
				throw new CTraceException(string.Format("Descendent already exists: {0} IN {1}",
													     descendent.FullObjectName,FullObjectName));
			}
			Trace.Unindent();
		}
		
		/// <summary>
		/// The general map is filled first, so a duplicate key throws there before the simple map
		/// is checked.
		/// </summary>
		protected void BindSimpleDescendent(IObjectDefinition descendent)
		{   
			BindDescendent(descendent);

			if( m_SimpleDescendents == null )
				m_SimpleDescendents   = new CObjectDefinitions();
			if (!m_SimpleDescendents.Contains(descendent.Keys.PrimaryKey))
			{
				((CObjectDefinitions)m_SimpleDescendents).Add(descendent.Keys.PrimaryKey,descendent);
			}
			else
			{
				throw new CTraceException(string.Format("Simple Descendent already exists: [{0}] in [{1}]",
					descendent.FullObjectName,FullObjectName));
			}
				

		}
		
		protected void BindComplexDescendent(IObjectDefinition descendent)
		{
			BindDescendent(descendent);

			if( m_ComplexDescendents == null )
				m_ComplexDescendents   = new CObjectDefinitions();
			
			if (!m_ComplexDescendents.Contains(descendent.Keys.PrimaryKey))
			{
				((CObjectDefinitions)m_ComplexDescendents).Add(descendent.Keys.PrimaryKey,descendent);
			}
			else
			{
				throw new CTraceException(string.Format("Complex Descendent already exists: [{0}] in [{1}]",
					descendent.FullObjectName,FullObjectName));
			} 
		}
		
		/// <summary>
		/// Arrays are filed by their element type: simple or complex elements go to those maps,
		/// nested arrays only to the general map, and device or group elements to no map at all.
		/// </summary>
		protected void BindArrayDescendent(IObjectDefinition descendent)
		{
			// String resources are added here even for elements the switch then skips; repeated
			// keys from the later bind calls are ignored.
			BindStringResources(descendent);

			switch(((IArrayType)descendent.Type).ElementType.MetaType)
			{
				case METATYPE.METATYPE_SIMPLE:
				{
					BindSimpleDescendent(descendent);
					break;
				}
				case METATYPE.METATYPE_COMPLEX:
				{
					BindComplexDescendent(descendent);
					break;
				}
				case METATYPE.METATYPE_ARRAY:
				{
					BindDescendent(descendent);
					break;
				}
				case METATYPE.METATYPE_DEVICE:
				case METATYPE.METATYPE_OBJECT_GROUP:
				{
					break;
				}
				default:
				{
					throw new CTraceException("Unknown MetaType in CObjectDefinition.BindArrayDescendent()");
				}
			}
		}

		internal virtual void AddStringResources(IStringResources resources)
		{
			AddStringResource(resources,m_Name);
			AddStringResource(resources,m_Description);
		}

		/// <summary>
		/// The first resource stored under a key wins; later ones with the same key are dropped. A
		/// null resource throws when its key is read.
		/// </summary>
		protected static void AddStringResource(IStringResources resources, IStringResource resString)
		{
			if(!resources.Contains(resString.Key))
			{
				((CStringResources)resources).Add(resString.Key,resString);
			}
		}

		protected void BindStringResources(IObjectDefinition iDef)
		{
			// Casts to CObjectDefinition, so other implementations throw InvalidCastException. The
			// resources go into this node's collection, which is created if needed.
			ObjectDefinition(iDef).AddStringResources(this.StringResources);
		}

		/// <summary>
		/// Returns null for any name other than "name" or "description".
		/// </summary>
		protected virtual string StringKey(string stringName)
		{
			switch(stringName)
			{
				case "name":
				return ObjectName + "_NAME";
				case "description":
				return ObjectName + "_DESC";
				default:
				return null;
			}
		}

		protected void BindRestrictions(IValueRestrictions restrictions)
		{
			m_Restrictions = restrictions;
		}

		/// <summary>
		/// Casts to CObjectDefinition before setting Parent, so other implementations throw
		/// InvalidCastException.
		/// </summary>
		protected void BindChild(IObjectDefinition childObject)
		{
			ObjectDefinition(childObject).Parent = this;
		}

		protected void BindChildren()
		{
			foreach(IObjectDefinition obj in Children)
			{
				BindChild(obj);
			}
		}

		/// <summary>
		/// Returns false only for a non-null source that is unresolved. A resolved source is
		/// cloned, and either becomes the children or is appended one by one under each clone's
		/// primary key.
		/// </summary>
		protected bool CopyChildren(IObjectDefinitions children)
		{
			bool bChildrenResolved = false;
			if(children != null)
			{
				if(((CObjectDefinitions)children).IsResolved)
				{
					IObjectDefinitions newChildren = 
						(IObjectDefinitions)((ICloneable)children).Clone();
					if(Children == null)
					{
						this.m_Children = newChildren;
					}
					else
					{
						foreach(CObjectDefinition def in newChildren)
						{
							((CObjectDefinitions)Children).Add(def.Keys.PrimaryKey,def);
						}
					}
					bChildrenResolved = true;
				}
			}
			else
			{
				bChildrenResolved = true;
			}
			return bChildrenResolved;
		}

		/// <summary>
		/// The argument must be an array whose contents are resolved, or this throws. The element
		/// starts as a copy of the array definition and is then changed into a single element at
		/// index 0.
		/// </summary>
		internal static IObjectDefinition CreateElementDefinition(IObjectDefinition arrayDefinition)
		{
			if(arrayDefinition.IsArray && ((CObjectDefinition)arrayDefinition).CalculateIfResolved())
			{
				CObjectDefinition element = new CObjectDefinition( ((CObjectDefinition)arrayDefinition) );
				// The display name comes from the array's element name format default, not from
				// the array's own name.
				element.m_Name = ((CObjectDefinitionArray)arrayDefinition).m_ElementNameFormat.DefaultName;
				element.m_MinElements = 1;
				element.m_MaxElements = 1;
				// The element takes the array's parent, so its full names and IDs sit beside the
				// array rather than under it.
				element.Parent = arrayDefinition.Parent;
				element.m_Type = ((IArrayType)arrayDefinition.Type).ElementType;
				element.m_Resolved = ((CObjectDefinition)arrayDefinition).CalculateIfResolved();
				// Only simple element types carry default restrictions; every other kind gets
				// none.
				switch(((IArrayType)arrayDefinition.Type).ElementType.MetaType)
				{
					case METATYPE.METATYPE_SIMPLE:
						element.m_Restrictions = ((ISimpleType)((IArrayType)arrayDefinition.Type).ElementType).DefaultRestrictions;
						break;
					case METATYPE.METATYPE_COMPLEX:
					default:
						element.m_Restrictions = null;
						break;
				}
				// The index must be set before Container, because the Container setter validates
				// only array elements; with index 0 it checks the array's element type name
				// against the element type just assigned.
				element.SetIndicesValue(0,0);
				element.Container = arrayDefinition;
				return element;
			}
			else
				throw new CTraceException("CreateElementDefinition:Object is not array");
		}

		#region Interface mapping
		/// <summary>
		/// The explicit interface members below expose the internal Container, Parent, Root and
		/// Indices members through the public interfaces.
		/// </summary>
		IObjectDefinition IObjectDefinition.Container	
		{ 
			get{ return Container; } 

		}

		IObjectDefinition IObjectDefinition.Parent	
		{ 
			get{ return Parent; } 

		}

		
		IObjectDefinition IObjectDefinition.Root
		{
			get { return Root; }
		}
		
		int[] IObjectInfo.Indices
		{
			get{ return Indices; }
		}
		#endregion

		#region Misc Static  helper methods
		/// <summary>
		/// Direct cast, so any IObjectDefinition not derived from this class throws
		/// InvalidCastException.
		/// </summary>
		protected static CObjectDefinition ObjectDefinition(IObjectDefinition iDef)
		{
			return (CObjectDefinition) iDef;
		}
		#endregion


		#region ICloneable clone method and members(shallow copy)
		/// <summary>
		/// Goes through the copy constructor, so the copy gets its own children, keys and security
		/// but shares type, restrictions and string resources with this node.
		/// </summary>
		virtual public object Clone()
		{
			return new CObjectDefinition(this);
		}

		object ICloneable.Clone()
		{
			return Clone();
		}
		#endregion
		#endregion
	}
}
