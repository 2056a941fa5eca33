/*
 * A group object definition whose member list comes from its object type. LoadXml only runs the
 * base definition loading, so no members are read from XML. ResolveWithType takes a resolved group
 * type with a matching type name, stores it as this definition's type and clones its member
 * references. ResolveReferences then resolves those members against a set of definitions. Until
 * that first step, Children and Members return null unless the group was copied from one that had
 * members.
 */
using System;
using System.Xml;
namespace PanelDefinition
{
	internal class CObjectDefGroup: CObjectDefinition, IObjectDefGroup
	{
		protected CObjectDefinitionRefs m_Members;

		#region Constructors
		public CObjectDefGroup()
		{
		}
		public CObjectDefGroup(CObjectDefGroup group) : base(group)
		{
			// A source with no members leaves this copy's member list null.
			if(group.m_Members != null)
				m_Members = (CObjectDefinitionRefs)group.m_Members.Clone();
		}
		#endregion Constructors
		#region CObjectDefinition
		public string GroupType
		{
			// Type must implement IObjectGroupType, or the cast throws.
			get{return ((IObjectGroupType)Type).GroupType;}
		}
		public IObjectDefinitions Members
		{
			get{return Children;}
		}
		public override IObjectDefinitions Children
		{
			get {return m_Members;}
		}
		public override string CultureCode
		{
			get { return m_CultureCode;}
			set	{m_CultureCode = value;}
		}
		#endregion // CObjectDefinition
		#region CObjectDefGroup XML
		public override void LoadXml(XmlTextReader xmlRdr)
		{
			LoadXmlObjectGroup(xmlRdr);
		}

		protected void LoadXmlObjectGroup(XmlTextReader xmlRdr)
		{
			base.LoadXml(xmlRdr);
		}
		#endregion // CObjectDefGroup XML

		
		#region CObjectDefinition

		protected override bool ResolveWithType(IObjectType iObjectType)
		{
			// The type must have the name recorded while loading; a mismatch throws instead of
			// returning false.
			if(m_UnresolvedTypeName != iObjectType.TypeName)
				throw new CTraceException("ERROR ResolveWithType : ObjectType does not match ObjDef.TypeName");
			
			// If the type itself is not yet resolved, nothing changes and false is returned, so
			// the caller can try again later.
			if(iObjectType.IsResolved)
			{
				// only do it once! no need to do it again...
				if(!IsResolved)
				{
					m_Type = iObjectType;
					METATYPE metatype = iObjectType.MetaType;
					switch (metatype)
					{
						case METATYPE.METATYPE_OBJECT_GROUP:
							{
								CObjectDefinitionRefs iMembers = (CObjectDefinitionRefs)((IObjectGroupType)iObjectType).Members;
								// Takes a clone of the type's member references rather than
								// holding the type's own collection.
								m_Members = (CObjectDefinitionRefs)iMembers.Clone();
							}
							break;
						// Any metatype other than object group throws.
						default:
							throw new CTraceException("Unknown MetaType in CObjectDefinition.ResolveWithType()");
					}
				}
				return CalculateIfResolved();
			}
			return false;
		}
		public bool ResolveReferences(CObjectDefinitions objectDefinitions)
		{
			// Members are resolved only while the group is unresolved; afterwards the stored state
			// is returned unchanged.
			if(!IsResolved)
				m_Resolved = m_Members.ResolveReferences(objectDefinitions);
			return IsResolved;
		}

        #endregion // CObjectDefinition

		#region CDictionaryList
		internal override bool CalculateIfResolved()
		{
			// A null member list does not stop the group from counting as resolved.
			return (base.CalculateIfResolved() && (m_Members == null || m_Members.IsResolved));
		}
		#endregion // CDictonaryList
		#region ICloneable
		public override object Clone()
		{
			return new CObjectDefGroup(this);
		}
		#endregion
	}
}
