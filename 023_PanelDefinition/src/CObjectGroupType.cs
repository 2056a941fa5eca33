/*
 * Describes an object group type read from an ObjectGroupType XML element: its typeName and
 * groupType attributes plus the definition references nested inside it. The constructor marks the
 * type resolved and creates the empty reference collection that LoadXml then fills.
 */
using System.Xml;

namespace PanelDefinition
{
	internal class CObjectGroupType : CObjectType, IObjectGroupType
	{
		#region data
		protected string m_GroupType;
		protected CObjectDefinitionRefs m_Members;

		#endregion
		#region constructors

		public CObjectGroupType(): base()
		{
			m_Resolved = true;
			m_Members = new CObjectDefinitionRefs();
		}
		#endregion
		#region properties

		public string GroupType
		{
			get
			{
				return m_GroupType;
			}
		}

		public IObjectDefinitions Members
		{
			get
			{
				return m_Members;
			}
		}

		public override METATYPE MetaType
		{
			get
			{
				return METATYPE.METATYPE_OBJECT_GROUP;
			}
		}


		#endregion
		#region xml methods

		public virtual void LoadXml(XmlTextReader xmlRdr)
		{
			LoadXmlObjectGroupType(xmlRdr);
		}

		protected virtual void LoadXmlObjectGroupType(XmlTextReader xmlRdr)
		{
			// The reader must sit on the start of an ObjectGroupType element. The attributes are
			// read before the nested references, because loading the references moves the reader
			// off the element.
			if (xmlRdr.NodeType != XmlNodeType.Element || xmlRdr.Name != "ObjectGroupType")
			{
				throw new XmlNodeHandlerArgumentException("LoadXmlObjectGroupType", xmlRdr);
			}

			LoadXmlAttributes(xmlRdr);
			LoadXmlObjectDefinitionRefs(xmlRdr);

		}

		protected void LoadXmlAttributes(XmlTextReader xmlRdr)
		{
			m_TypeName = xmlRdr.GetAttribute("typeName");
			m_GroupType = xmlRdr.GetAttribute("groupType");
		}

		protected void LoadXmlObjectDefinitionRefs(XmlTextReader xmlRdr)
		{
			// Leaves the reader on this element's end tag.
			m_Members.LoadXml(xmlRdr);
		}

		#endregion

	}
}
