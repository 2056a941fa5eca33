/*
 * Builds a device type from XML and indexes the object definitions bound beneath it by key.
 * LoadXml reads the typeName attribute, then hands each child element to a handler until it
 * reaches this element's end tag, and throws on any unknown child. As descendants are bound, their
 * key names are merged into an ordered, duplicate-free list, which KeyNames exposes as an array.
 * Each key is also recorded in a master list that rejects repeats. Object groups are loaded with
 * the XML but are matched to object types only when ResolveObjectGroups is called.
 */
using System;
using System.Collections;
using System.Xml;

namespace PanelDefinition
{

	/// <summary>
	/// Summary description for CDeviceType.
	/// </summary>
	internal class CDeviceType : CComplexType, IDeviceType
	{
		protected CObjectDefGroups	m_ObjectGroups;
		/// <summary>
		/// Created on the first BindDescendent call; maps every key of every bound descendant to
		/// that descendant.
		/// </summary>
		protected CObjectDefinitions m_MasterObjectList;
		/// <summary>
		/// Cached array copy of m_KeyNameList, built lazily by KeyNames.
		/// </summary>
		protected string[] m_KeyNames;
		/// <summary>
		/// Key names in first-seen order with no duplicates; BindKeyNames is the only code here
		/// that adds to it.
		/// </summary>
		protected ArrayList m_KeyNameList;
		protected CDDAttributes			m_Attributes;
		/// <summary>
		/// Stays null until SupportedSubDevices is first read, which creates it.
		/// </summary>
		private IDeviceDefinitions m_SupportedSubDevices;

	////////////////////////////////////////////////////////
	public CDeviceType()
	{
		m_ObjectGroups		= new CObjectDefGroups();
		m_KeyNameList		= new ArrayList();
		m_KeyNames			= null;
		m_Attributes		= new CDDAttributes();
		m_Children = new CObjectDefinitions();

		m_SupportedSubDevices = null;

	}

	/////////////////////////////////////////////////////////////////////
	public string[] KeyNames
	{
		get
		{
			// The cache is rebuilt only when its length differs from the list count, and the list
			// only grows here, so a matching length means no names were added. Example: 3 names
			// are cached and a 4th is bound; the count is 4, which is not 3, so the array is
			// rebuilt.
			if(m_KeyNames == null || m_KeyNames.Length != m_KeyNameList.Count)
			{
				m_KeyNames = null;
				m_KeyNames = new string[m_KeyNameList.Count];
				for(int c = 0; c < m_KeyNameList.Count; c++)
				{
					m_KeyNames[c] = (string)m_KeyNameList[c];
				}
			}
			return m_KeyNames;
		}
	}

		/////////////////////////////////////////////////////////////////////
		public override void LoadXml(XmlTextReader xmlRdr)
		{
			// The element name is saved so the loop below stops at this element's own end tag.
			string closingTag = xmlRdr.Name;

			LoadXmlDeviceTypeAttributes(xmlRdr);

			// Step past the start tag, then skip whitespace and comments to the first child or to
			// the closing tag.
			xmlRdr.Read();
			xmlRdr.MoveToContent();
			while(xmlRdr.NodeType != XmlNodeType.EndElement || xmlRdr.Name != closingTag)
			{
				string tagName = xmlRdr.Name;
				switch(tagName)
				{
					case "CDDAttribute":
						LoadXmlCDDAttribute(xmlRdr);
						break;
					case "SupportedSubDevices":
						LoadXmlSupportedSubDevices(xmlRdr);
						break;
					case "ObjectDefinition":
						LoadXmlObjectDefinition(xmlRdr);
						break;
					case "ObjectDefinitionGroups":
						LoadXmlObjectDefinitionGroups(xmlRdr);
						break;
					default:
						// Any other child element aborts the load, and the exception names this
						// type.
						throw new XmlNodeHandlerInvalidChildNodeException(string.Format("{0}.LoadXml", GetType()), xmlRdr);
				}
				// Move past the node the handler stopped on, to the next child or to the closing
				// tag.
				xmlRdr.Read();
				xmlRdr.MoveToContent();
			}
		}
		/////////////////////////////////////////////////////////////////////
		protected void LoadXmlDeviceTypeAttributes(XmlTextReader xmlRdr)
		{
			// GetAttribute returns null when the attribute is absent, so the type name can end up
			// null.
			m_TypeName = xmlRdr.GetAttribute("typeName");
		}

		/////////////////////////////////////////////////////////////////////
		protected void LoadXmlCDDAttribute(XmlTextReader xmlRdr)
		{
			// The attribute is stored under its own Name.
			ICDDAttribute cdd = new CDDAttribute(xmlRdr);
			((CDDAttributes)Attributes).Add(cdd.Name, cdd);
		}

		/////////////////////////////////////////////////////////////////////
		protected void LoadXmlSupportedSubDevices(XmlTextReader xmlRdr)
		{
			// Uses the same loop pattern as LoadXml, but CDDAttribute is the only child element
			// allowed.
			string closingTag = xmlRdr.Name;
			xmlRdr.Read();
			xmlRdr.MoveToContent();
			while(xmlRdr.NodeType != XmlNodeType.EndElement || xmlRdr.Name != closingTag)
			{
				string tagName = xmlRdr.Name;
				switch(tagName)
				{
					case "CDDAttribute":
						// Reading SupportedSubDevices creates the collection on first use, so the
						// attribute goes into the same instance the property later returns.
						ICDDAttribute attribute = new CDDAttribute(xmlRdr);
						((CDDAttributes)SupportedSubDevices.Attributes).Add(attribute.Name, attribute);
						break;
					default:
						throw new XmlNodeHandlerInvalidChildNodeException(string.Format("{0}.LoadXml", GetType()), xmlRdr);
				}
				xmlRdr.Read();
				xmlRdr.MoveToContent();
			}
		}
		/////////////////////////////////////////////////////////////////////
		protected void LoadXmlObjectDefinitions(XmlTextReader xmlRdr)
		{
			m_Children.LoadXml(xmlRdr);
		}

		/////////////////////////////////////////////////////////////////////
		protected void LoadXmlObjectDefinitionGroups(XmlTextReader xmlRdr)
		{
			m_ObjectGroups.LoadXml(xmlRdr);
		}

		/////////////////////////////////////////////////////
		public bool ResolveObjectGroups(CObjectTypes objTypes)
		{
			m_ObjectGroups.ResolveWithTypes(objTypes);

			// Returns true whatever the group resolution did.
			return true;
		}

		/////////////////////////////////////////////////////////
		protected int BindKeyNames(string[] keyNames)
		{
			// Keeps first-seen order and skips names already present. Example: with [A,B] stored
			// and [B,C] passed in, the list becomes [A,B,C] and the method returns 3.
			foreach(string str in keyNames)
			{
				if(!m_KeyNameList.Contains(str))
				{
					m_KeyNameList.Add(str);
				}
			}

			return m_KeyNameList.Count;
		}

		public override METATYPE MetaType { get { return METATYPE.METATYPE_DEVICE; } }

		//////////////////////////////////////////////////////
		IObjectDefinitions IComplexType.Children { get { return Children; } }

		////////////////////////////////////////////////////////
		protected override void BindDescendent(IObjectDefinition descendent)
		{
			// The base binding and the key-name merge run before the master-list check, so if a
			// duplicate key throws, those two steps have already been applied.
			base.BindDescendent(descendent);
			BindKeyNames(descendent.Keys.KeyNames);

			if(m_MasterObjectList == null)
			{
				m_MasterObjectList = new CObjectDefinitions();
			}
			// Every key of the descendant must be non-null and new to the master list. Example: if
			// two descendants both carry key "X", binding the second one throws CTraceException.
			for(int index = 0; index < descendent.Keys.Count; index++)
			{
				string key = descendent.Keys[index];
				if(key != null && !((IDefinitions)m_MasterObjectList).Contains(key))
				{
					m_MasterObjectList.Add(key, descendent);
				}
				else
				{
					throw new CTraceException(string.Format("Object key already exists in Master List: key:{0} [{1} ({2})]",
						key, descendent.FullObjectName, descendent.FullObjectID));
				}
			}
		}

		///////////////////////////////////////////////////////
		IObjectDefGroups IDeviceType.ObjectGroups { get { return m_ObjectGroups; } }

		public ICDDAttributes Attributes { get { return m_Attributes; } }
		public IDeviceDefinitions SupportedSubDevices
		{
			get
			{
				// Created lazily so the loader and later readers share one instance.
				if(m_SupportedSubDevices == null)
				{
					m_SupportedSubDevices = new CDeviceDefinitions();
				}
				return m_SupportedSubDevices;
			}
		}

	}
}
