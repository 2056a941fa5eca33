/*
 * Models per-capability permission flags for an object definition and a by-name proxy for object
 * definitions, plus the exceptions raised when such a proxy is used before it is bound.
 * CObjectDefinitionSecurity keeps seven scope properties and exposes them in two ways: as scopes
 * through IObjectSecurity and as raw property objects through IComponentObjectMgr. Scope reads and
 * writes are forwarded to the security of the object's children collection whenever that
 * collection is non-null. CObjectDefinitionRef gets a target name from LoadXml and is then bound
 * by ResolveReference to the matching entry of a definitions collection. Most of its forwarding
 * members check that binding first and throw UnresolvedObjectDefinitionRefException, so calls must
 * follow the order LoadXml, ResolveReference, then use.
 */
using System;
using System.Xml;
using System.Text;

namespace PanelDefinition
{
	// This class encapsulates a bit of security to allow developers to
	// expose only some aspects of an object. Specifically:
	//
	// Can the property be viewed / accessed?
	// Can the property be is read / edited?
	// Can the property be downloaded?
	// Can the property be uploaded?
	// Can the property be persisted?
	// Can dynamic descendents be created for this property?
	// Can this property be referenced as a database property without being a complex parent?
	
	internal class CObjectDefinitionSecurity : IObjectSecurity, IComponentObjectMgr, ICloneable
	{
		/// <summary>
		/// The owning object definition, dereferenced on every scope read and write; Clone shares
		/// it rather than copying it.
		/// </summary>
		protected IObjectDefinition				m_Object;
		/// <summary>
		/// Seven per-capability scope holders, used for scope reads and writes only when the object
		/// has no children collection; IComponentObjectMgr hands out these same instances.
		/// </summary>
		protected CComponentProperty			m_Editable;
		protected CComponentProperty			m_Viewable;
		protected CComponentProperty			m_Uploadable;
		protected CComponentProperty			m_Downloadable;
		protected CComponentProperty			m_Persistable;
		protected CComponentProperty			m_Componential;
		protected CComponentProperty			m_IsDatabasePropertyOnly;

		/// <summary>
		/// Pass null for security to start from default-constructed properties, or an existing
		/// manager to start from clones of its properties.
		/// </summary>
		public CObjectDefinitionSecurity( IObjectDefinition obj, IComponentObjectMgr security )
		{
			Init(obj,security);
		}

		/// <summary>
		/// Used by Clone: the object reference is shared, while each of the seven properties is
		/// replaced by its own Clone() result rather than being shared with the source.
		/// </summary>
		protected CObjectDefinitionSecurity( CObjectDefinitionSecurity security )
		{
			m_Object				= security.m_Object;

			m_Downloadable			= (CComponentProperty)security.m_Downloadable.Clone();
			m_Editable				= (CComponentProperty)security.m_Editable.Clone();
			m_Uploadable			= (CComponentProperty)security.m_Uploadable.Clone();
			m_Viewable				= (CComponentProperty)security.m_Viewable.Clone();
			m_Persistable			= (CComponentProperty)security.m_Persistable.Clone();
			m_Componential			= (CComponentProperty)security.m_Componential.Clone();
			m_IsDatabasePropertyOnly	= (CComponentProperty)security.m_IsDatabasePropertyOnly.Clone();
		}

		/// <summary>
		/// Both branches assign every property field, so none is left null after construction.
		/// </summary>
		protected void Init( IObjectDefinition obj, IComponentObjectMgr security )
		{
			m_Object				= obj;

			// With no manager to copy from, the starting scope of each property is whatever
			// CComponentProperty's default constructor sets.
			if (security == null)
			{
				m_Downloadable			= new CComponentProperty();
				m_Editable				= new CComponentProperty();
				m_Uploadable			= new CComponentProperty();
				m_Viewable				= new CComponentProperty();
				m_Persistable			= new CComponentProperty();
				m_Componential			= new CComponentProperty();
				m_IsDatabasePropertyOnly	= new CComponentProperty();
			}
			else
			{
				// The casts require the manager's properties to be CComponentProperty instances;
				// any other IComponentProperty implementation throws InvalidCastException here.
				m_Downloadable			= (CComponentProperty)((CComponentProperty)security.Downloadable).Clone();
				m_Editable				= (CComponentProperty)((CComponentProperty)security.Editable).Clone();
				m_Uploadable			= (CComponentProperty)((CComponentProperty)security.Uploadable).Clone();
				m_Viewable				= (CComponentProperty)((CComponentProperty)security.Viewable).Clone();
				m_Persistable			= (CComponentProperty)((CComponentProperty)security.Persistable).Clone();
				m_Componential			= (CComponentProperty)((CComponentProperty)security.Componential).Clone();
				m_IsDatabasePropertyOnly	= (CComponentProperty)((CComponentProperty)security.IsDatabasePropertyOnly).Clone();
			}
		}

		/// <summary>
		/// Maps a property id to its current scope. For every id the children collection's security
		/// answers first, so the local property is read only when m_Object.Children is null; an id
		/// outside the seven handled cases throws ArgumentOutOfRangeException.
		/// </summary>
		protected virtual COMPONENT_SCOPE GetPropertyScope(COMPONENT_PROPERTY propID)
		{
			switch(propID)
			{
				case COMPONENT_PROPERTY.Download:
					// Example: Download on an object with a children collection returns
					// Children.Security.Downloadable, and m_Downloadable is ignored even if it was
					// locked earlier.
					if (m_Object.Children != null)
						return m_Object.Children.Security.Downloadable;

					return m_Downloadable.Scope;
				case COMPONENT_PROPERTY.Upload:
					if (m_Object.Children != null)
						return m_Object.Children.Security.Uploadable;

					return m_Uploadable.Scope;
				case COMPONENT_PROPERTY.Edit:
					if (m_Object.Children != null)
						return m_Object.Children.Security.Editable;

					return m_Editable.Scope;
				case COMPONENT_PROPERTY.View:
					if (m_Object.Children != null)
						return m_Object.Children.Security.Viewable;

					return m_Viewable.Scope;
				case COMPONENT_PROPERTY.Persist:
					if (m_Object.Children != null)
						return m_Object.Children.Security.Persistable;

					return m_Persistable.Scope;
				case COMPONENT_PROPERTY.Componential:
					if (m_Object.Children != null)
						return m_Object.Children.Security.Componential;

					return m_Componential.Scope;
				case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
					if (m_Object.Children != null)
						return m_Object.Children.Security.IsDatabasePropertyOnly;

					return m_IsDatabasePropertyOnly.Scope;
				default:
					throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit");
			}
		}

		/// <summary>
		/// Writes a scope using the same routing as GetPropertyScope: with a children collection
		/// the value goes to its security and the local fields stay untouched; without one, the
		/// local property is updated and may be locked.
		/// </summary>
		protected virtual void SetPropertyScope(COMPONENT_PROPERTY propID, COMPONENT_SCOPE scope)
		{
			// This check runs before the switch, so any scope other than NONE or FULL throws
			// before anything changes.
			if ((scope != COMPONENT_SCOPE.NONE) && (scope != COMPONENT_SCOPE.FULL))
				throw new ArgumentOutOfRangeException(string.Format("Can only set scope to FULL or NONE : arg = {0}",scope.ToString()));

			switch(propID)
			{
				case COMPONENT_PROPERTY.Download:
					if (m_Object.Children != null)
					{
						m_Object.Children.Security.Downloadable = scope;
					}
					else
					{
						m_Downloadable.Scope = scope;
			
						// Example: Download set to NONE on an object without children stores NONE
						// and then calls Lock; setting FULL stores the value and does not call
						// Lock.
						if (scope == COMPONENT_SCOPE.NONE)
							m_Downloadable.Lock();
					}
					break;
				case COMPONENT_PROPERTY.Upload:
					if (m_Object.Children != null)
					{
						m_Object.Children.Security.Uploadable = scope;
					}
					else
					{
						m_Uploadable.Scope = scope;
			
						if (scope == COMPONENT_SCOPE.NONE)
							m_Uploadable.Lock();
					}
					break;
				case COMPONENT_PROPERTY.Edit:
					if (m_Object.Children != null)
					{
						m_Object.Children.Security.Editable = scope;
					}
					else
					{
						m_Editable.Scope = scope;

						if (scope == COMPONENT_SCOPE.NONE)
							m_Editable.Lock();
					}
					break;
				case COMPONENT_PROPERTY.View:
					if (m_Object.Children != null)
					{
						m_Object.Children.Security.Viewable = scope;
					}
					else
					{
						m_Viewable.Scope = scope;
			
						if (scope == COMPONENT_SCOPE.NONE)
							m_Viewable.Lock();
					}
					break;
				case COMPONENT_PROPERTY.Persist:
					if (m_Object.Children != null)
					{
						m_Object.Children.Security.Persistable = scope;
					}
					else
					{
						m_Persistable.Scope = scope;
			
						if (scope == COMPONENT_SCOPE.NONE)
							m_Persistable.Lock();
					}
					break;
				case COMPONENT_PROPERTY.Componential:
					if (m_Object.Children != null)
					{
						m_Object.Children.Security.Componential = scope;
					}
					else
					{
						m_Componential.Scope = scope;
			
						// For Componential, Lock follows FULL instead of NONE, unlike the other
						// six properties.
						if (scope == COMPONENT_SCOPE.FULL)
							m_Componential.Lock();
					}
					break;
				case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
					if (m_Object.Children != null)
					{
						m_Object.Children.Security.IsDatabasePropertyOnly = scope;
					}
					else
					{
						m_IsDatabasePropertyOnly.Scope = scope;
			
						if (scope == COMPONENT_SCOPE.NONE)
							m_IsDatabasePropertyOnly.Lock();
					}
					break;
				default:
					throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View, Edit or Persist");
			}
		}

		protected IObjectDefinition Obj { get{ return m_Object; } }

#region IObjectSecurity implementation

		/// <summary>
		/// Each getter and setter goes through GetPropertyScope or SetPropertyScope, so these
		/// properties inherit the children forwarding and the FULL/NONE rule.
		/// </summary>
		COMPONENT_SCOPE IObjectSecurity.Editable 
		{ 
			get{ return GetPropertyScope(COMPONENT_PROPERTY.Edit); }
			set{ SetPropertyScope(COMPONENT_PROPERTY.Edit,value); }
		}

		COMPONENT_SCOPE IObjectSecurity.Viewable 
		{ 
			get{ return GetPropertyScope(COMPONENT_PROPERTY.View); }
			set{ SetPropertyScope(COMPONENT_PROPERTY.View,value); }
		}

		COMPONENT_SCOPE IObjectSecurity.Uploadable 
		{ 
			get{ return GetPropertyScope(COMPONENT_PROPERTY.Upload); }
			set{ SetPropertyScope(COMPONENT_PROPERTY.Upload,value); }
		}

		COMPONENT_SCOPE IObjectSecurity.Downloadable 
		{ 
			get{ return GetPropertyScope(COMPONENT_PROPERTY.Download); }
			set{ SetPropertyScope(COMPONENT_PROPERTY.Download,value); }
		}

		COMPONENT_SCOPE IObjectSecurity.Persistable 
		{ 
			get{ return GetPropertyScope(COMPONENT_PROPERTY.Persist); }
			set{ SetPropertyScope(COMPONENT_PROPERTY.Persist,value); }
		}

		COMPONENT_SCOPE IObjectSecurity.Componential 
		{ 
			get{ return GetPropertyScope(COMPONENT_PROPERTY.Componential); }
			set{ SetPropertyScope(COMPONENT_PROPERTY.Componential,value); }
		}

		COMPONENT_SCOPE IObjectSecurity.IsDatabasePropertyOnly 
		{ 
			get{ return GetPropertyScope(COMPONENT_PROPERTY.IsDatabasePropertyOnly); }
			set{ SetPropertyScope(COMPONENT_PROPERTY.IsDatabasePropertyOnly,value); }
		}

#endregion

#region IComponentObjectMgr implementation

		/// <summary>
		/// These return the local property objects themselves, even when a children collection
		/// answers the IObjectSecurity scopes; Init reads these getters to clone another manager's
		/// settings.
		/// </summary>
		IComponentProperty IComponentObjectMgr.Viewable
		{
			get { return m_Viewable; }
		}

		IComponentProperty IComponentObjectMgr.Editable
		{
			get { return m_Editable; }
		}

		IComponentProperty IComponentObjectMgr.Uploadable
		{
			get { return m_Uploadable; }
		}

		IComponentProperty IComponentObjectMgr.Downloadable
		{
			get { return m_Downloadable; }
		}

		IComponentProperty IComponentObjectMgr.Persistable
		{
			get { return m_Persistable; }
		}

		IComponentProperty IComponentObjectMgr.Componential
		{
			get { return m_Componential; }
		}

		IComponentProperty IComponentObjectMgr.IsDatabasePropertyOnly
		{
			get { return m_IsDatabasePropertyOnly; }
		}

#endregion

		/// <summary>
		/// The copy is tied to the same object definition but holds its own cloned properties.
		/// </summary>
		public object Clone()
		{
			return new CObjectDefinitionSecurity(this);
		}
	}

	#region CObjectDefinitionRef

	/// <summary>
	/// Behaves as an IObjectDefinition by forwarding to the definition named in XML once
	/// ResolveReference has bound it.
	/// </summary>
	internal class CObjectDefinitionRef : IObjectDefinition, IObjectInfo, ICloneable
	{
		/// <summary>
		/// Null until ResolveReference finds the target; IsResolved depends on this field alone.
		/// </summary>
		protected IObjectDefinition m_iObjectDefinition;
		/// <summary>
		/// Target name from the objectName attribute; LoadXmlAttributes rejects null or empty
		/// values.
		/// </summary>
		protected string m_RefName;

		public CObjectDefinitionRef()
		{
			m_RefName = null;
			m_iObjectDefinition = null;
		}

		/// <summary>
		/// Copies both the name and the bound target reference, so a resolved reference clones as
		/// resolved to the same definition.
		/// </summary>
		protected CObjectDefinitionRef(CObjectDefinitionRef objRef)
		{
			m_RefName = objRef.m_RefName;
			m_iObjectDefinition = objRef.m_iObjectDefinition;
		}

		internal bool IsResolved { get{ return null != m_iObjectDefinition; } }
		public string RefName { get{ return m_RefName; } }

		#region IObjectDefinition

		/// <summary>
		/// Forwarding members call TestIfReferenceIsResolved first, so use before binding raises
		/// UnresolvedObjectDefinitionRefException carrying the ref name.
		/// </summary>
		public ICDDAttributes Attributes
		{
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Attributes;
			}
		}

		public IStringResources StringResources
		{
			get 
			{ 
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.StringResources; 
			}
		}

		public IObjectInstance CreateObject()
		{
			TestIfReferenceIsResolved();
			return m_iObjectDefinition.CreateObject();
		}

		public int[] Indices
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Indices;
			}
		}

		public string ObjectName 
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.ObjectName; 
			}
		}

		public string ObjectID
		{
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.ObjectID; 
			}
		}


		public string FullObjectName
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.FullObjectName; 
			}
		}
		
		public string HelpID
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.HelpID; 
			}
		}
		
		public INamedStringList Keys
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Keys; 
			}
		}

		public string FullObjectID 
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.FullObjectID; 
			}
		}
		
		public IObjectSecurity Security 
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Security; 
			}
		}
		
		public string BaseObjectName 
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.BaseObjectName; 
			}
		}
		
		public int BaseObjectID
		{
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.BaseObjectID; 
			}
		}
		
		public int ObjectCount 
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.ObjectCount; 
			}
		}
		
		public int FullCount 
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.FullCount; 
			}
		}
		
		public IObjectType Type 
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Type; 
			}
		}
		
		public bool IsArray		
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.IsArray; 
			}
		}
		
		public bool IsArrayElement		
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.IsArrayElement; 
			}
		}

		public bool IsComplex		
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.IsComplex; 
			}
		}
		
		public bool IsDevice		
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.IsDevice; 
			}
		}
		
		public bool IsSimple		
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.IsSimple; 
			}
		}
		
		public bool IsComponent		
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.IsComponent; 
			}
		}
		
		public bool IsComponentMember		
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.IsComponentMember; 
			}
		}
		
		public IObjectDefinition ComponentRoot
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.ComponentRoot; 
			}
		}
		
		public string FullName
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.FullName; 
			}
		}
		
		public string Name
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Name; 
			}
		}
		
		public string DataType 
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.DataType; 
			}
		}    
       
		public string Description
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Description; 
			}
		}
		
		/// <summary>
		/// Reports the target's own IsResolved value; for an unbound reference the guard throws
		/// before any value is returned.
		/// </summary>
		bool
			IObjectDefinition.IsResolved 
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.IsResolved; 
			}
		}
		
		public IObjectDefinition Container
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Container; 
			}
		}
		
		public IDeviceDefinition Device
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Device; 
			}
		}
		
		public IObjectDefinition Root
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Root; 
			}
		}
		
		public IObjectDefinition Parent
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Parent; 
			}
		}
		
		public IObjectDefinitions Children
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Children; 
			}
		}

		public IObjectDefinitions Descendents
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Descendents; 
			}
		}
		
		public IObjectDefinitions SimpleDescendents
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.SimpleDescendents; 
			}
		}

		public IObjectDefinitions ComplexDescendents
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.ComplexDescendents; 
			}
		}

		public IDynamicObjectDefs DynamicObjectGenerators
		{
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.DynamicObjectGenerators;
			}
		}
		
		public IValueRestrictions Restrictions
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.Restrictions; 
			}
			set
			{
			}
		}
		
		public string CultureCode
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.CultureCode;
			}
			// The setter writes through to the bound target, so every holder of that same
			// definition sees the new culture.
			set
			{
				TestIfReferenceIsResolved();
				m_iObjectDefinition.CultureCode = value;
			}
		}
		
		public string CustomEditorID
		{ 
			get
			{
				TestIfReferenceIsResolved();
				return m_iObjectDefinition.CustomEditorID; 
			}
		}
		
		public string ExpandChildren
		{ 
			get
			{
				return m_iObjectDefinition.ExpandChildren; 
			}
		}

		#endregion

		/// <summary>
		/// The reader must be on an ObjectDefinitionRef element; anything else raises
		/// XmlNodeHandlerArgumentException naming this type's LoadXml. Only attributes are read,
		/// which does not advance the reader.
		/// </summary>
		public virtual void LoadXml( XmlTextReader xmlRdr )
		{
			string localName = xmlRdr.Name;
			if (xmlRdr.NodeType != XmlNodeType.Element || localName != "ObjectDefinitionRef")
				throw new XmlNodeHandlerArgumentException(string.Format("{0}.LoadXml",GetType()),xmlRdr);

			LoadXmlAttributes(xmlRdr);
		}

		/// <summary>
		/// GetAttribute gives null for a missing attribute and an empty string for an empty one;
		/// both throw CTraceException, so after a successful load the name is non-empty.
		/// </summary>
		protected void LoadXmlAttributes( XmlTextReader xmlRdr )
		{
			m_RefName = xmlRdr.GetAttribute("objectName");
			if (m_RefName == null || m_RefName.Length <= 0)
				throw new CTraceException("Empty objectName in ObjectDefinitionRef");
		}

		/// <summary>
		/// The exception carries m_RefName so the failing reference can be identified.
		/// </summary>
		public void TestIfReferenceIsResolved()
		{
			if (!IsResolved)
				throw new UnresolvedObjectDefinitionRefException(m_RefName);
		}

		/// <summary>
		/// Binds the reference by looking up m_RefName through the collection's IObjectDefinitions
		/// interface. An already bound reference or a null collection is left as is, and the method
		/// only reports IsResolved, so repeated calls are harmless. A name missing from the
		/// collection throws CTraceException rather than returning false.
		/// </summary>
		public bool ResolveReference( CObjectDefinitions objectDefinitions )
		{
			if (!IsResolved && objectDefinitions != null)
			{
				IObjectDefinitions obj = objectDefinitions as IObjectDefinitions;
				IObjectDefinition toObject = null;

				// Example: with RefName "Motor" and a collection holding "Motor", the indexer
				// result is stored and true is returned; with no such entry nothing is stored and
				// the exception is thrown.
				if (obj.Contains(m_RefName))
					toObject = obj[m_RefName];
				else
					throw new CTraceException("ObjectDefinition not found while resolving reference : " + RefName);

				m_iObjectDefinition = toObject;
			}

			return IsResolved;
		}

		#region ICloneable Implementation

		public object Clone()
		{	
			CObjectDefinitionRef retvalue = new CObjectDefinitionRef(this);

			return retvalue;
		}

		#endregion

	}
	#endregion

	#region Exception Classes

	/// <summary>
	/// The name constructor passes the bare name to the base and also builds a one-line message
	/// ending in a newline, which it stores in the base class's m_MessageOverride.
	/// </summary>
	internal class UnresolvedObjectDefinitionException : CTraceException
	{
		public UnresolvedObjectDefinitionException() : base() {}

		public UnresolvedObjectDefinitionException( string sObjectName ) : base(sObjectName) 
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Unresolved ObjectDefinition : ");
			sb.Append(sObjectName);
			sb.Append("\n");

			m_MessageOverride = sb.ToString();
		}

		public UnresolvedObjectDefinitionException(string message, System.Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Thrown by TestIfReferenceIsResolved. For example, the name "Motor" yields "Unresolved
	/// ObjectDefinitionRef : Motor" followed by a newline.
	/// </summary>
	internal class UnresolvedObjectDefinitionRefException : CTraceException
	{
		public UnresolvedObjectDefinitionRefException() : base() {}

		public UnresolvedObjectDefinitionRefException( string sRefName ) : base(sRefName) 
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Unresolved ObjectDefinitionRef : ");
			sb.Append(sRefName);
			sb.Append("\n");

			m_MessageOverride = sb.ToString();
		}
		/// <summary>
		/// Passes the message and inner exception straight to the base without setting
		/// m_MessageOverride.
		/// </summary>
		public UnresolvedObjectDefinitionRefException(string message, System.Exception inner)
			: base(message, inner)
		{
		}
	}

	#endregion
}
