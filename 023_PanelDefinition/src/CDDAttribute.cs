/*
 * Holds one named, typed value read from the name, type and value attributes of an XML element.
 * The value text is converted by CSimpleDataType.Parse according to the type attribute. Clone
 * copies the name and clones the held CSimpleValue.
 */
using System;
using System.Xml;

namespace PanelDefinition
{
	public class CDDAttribute : ICDDAttribute, ICloneable
	{
		public CDDAttribute()
		{
			Init();
		}

		public CDDAttribute(XmlTextReader xmlRdr)
		{
			Init();
			LoadXml(xmlRdr);
		}

		public CDDAttribute(string sName, object oValue, string dataType)
		{
			Init();
			this.m_Name = sName;
			this.m_SimpleValue = new CSimpleValue(oValue, dataType);
		}
		
		protected CDDAttribute(CDDAttribute attr)
		{
			Init();
			this.m_Name = attr.m_Name;
			// The value is cloned rather than shared with attr.
			this.m_SimpleValue = (CSimpleValue)attr.m_SimpleValue.Clone();
		}
		
		// Constructor helper
		protected virtual void Init()
		{
			this.m_Name = null;
			this.m_SimpleValue = null;
		}

		public string Name
		{
			get{return m_Name;}
		}

		public object Value
		{
			// Needs a value set by LoadXml or by the value constructors; after the parameterless
			// constructor m_SimpleValue is null.
			get{return m_SimpleValue.Value;}
		}
		
		#region XML SECTION

		// LoadXml function
		public virtual void LoadXml(XmlTextReader xmlRdr)
		{
			LoadXmlAttributes(xmlRdr);
		}


		/// <summary>
		/// Reads attributes only, so the reader stays on the same element.
		/// </summary>
		protected void LoadXmlAttributes(XmlTextReader xmlRdr)
		{
			string sName;

			sName=xmlRdr.GetAttribute("name");
			this.m_Name = sName;

			string sType;
			object oVal;

			sType			= xmlRdr.GetAttribute("type");
			oVal			= CSimpleDataType.Parse(xmlRdr.GetAttribute("value"), sType);


			m_SimpleValue = new CSimpleValue(oVal,sType);
		}
#endregion

		public virtual object Clone()
		{
			return new CDDAttribute(this);
		}

		protected string m_Name;
		protected CSimpleValue m_SimpleValue;
	}
}
