/*
 * Holds the settings used when building element names: an index offset, whether an index is
 * appended, and a default name resource. Both constructors start from the values set by Init
 * (offset 0, append on, no name). LoadXml can then replace the offset and the append flag from
 * attributes. Clone carries all three fields into a new instance through the protected copy
 * constructor.
 */
using System;
using System.Xml;
namespace PanelDefinition
{
	internal class CElementNameFormat : ICloneable
	{
		protected int m_nIndexOffset;
		protected bool m_bShouldAppendIndex;
		protected CStringResource m_DefaultName;
		public CElementNameFormat()
		{
			Init();
		}
		protected CElementNameFormat(CElementNameFormat format)
		{
			Init();
			m_nIndexOffset = format.m_nIndexOffset;
			m_bShouldAppendIndex = format.m_bShouldAppendIndex;
			m_DefaultName = format.m_DefaultName;
		}

		protected void Init()
		{
			m_nIndexOffset = 0;
			m_bShouldAppendIndex = true;
			m_DefaultName = null;
		}

		public int IndexOffset
		{ get { return m_nIndexOffset;}}
		public bool ShouldAppendIndex
		{ get {return m_bShouldAppendIndex;}}
		//Gets/Sets the default name associated with creating element names
		public CStringResource DefaultName
		{
			get{return m_DefaultName;}
			set	{m_DefaultName = value;}
		}

		//Loads the object from the xml reader
		public void LoadXml(XmlTextReader xmlRdr)
		{
			string strInstanceStartIndex = xmlRdr.GetAttribute("elementNameIndexOffset");
			// A missing attribute keeps offset 0; text that is not an integer makes int.Parse
			// throw a FormatException.
			m_nIndexOffset = (strInstanceStartIndex == null)? 0 :
				int.Parse(strInstanceStartIndex);

			string strAppendIndex = xmlRdr.GetAttribute("elementNameAppendIndex");
			// A missing attribute means the index is appended; bool.Parse accepts only "true" or
			// "false" in any letter case and throws on other text.
			m_bShouldAppendIndex = (strAppendIndex == null)? true :
				bool.Parse(strAppendIndex);
		}

		//Creates and returns a deep copy of the object
		public object Clone()
		{
			return new CElementNameFormat(this);
		}
	}
}
