/*
 * Represents one member of an enumeration: an ID, a display name held as a string resource, and a
 * typed value. A pair is built from explicit arguments, from an integer, or from the attributes of
 * an XML element; integer pairs are numeric, never localizable, and get generated IDs. The name's
 * resource key is built from the enumeration name and the ID, so the ID must be set before the
 * resource is created.
 */
using System;
using System.Text;
using System.Xml;

namespace PanelDefinition
{
	/// <summary>
	/// CEnumeratedPair (suprisingly)
	/// </summary>
	internal class CEnumeratedPair : IEnumeratedPair
	{
		#region data members
		protected bool			m_IsNumeric;
		protected bool			m_IsLocalizable;
		protected string		m_EnumerationName;
		protected string		m_EnumID;
		internal CStringResource m_ResourceName;
		protected CSimpleValue	m_Value;
		#endregion

		#region Constructors
	
		/// <summary>
		/// m_EnumID is assigned before StringKey runs because the key is built from it.
		/// </summary>
		public CEnumeratedPair(string typeName, string enumID, string enumName, bool bIsLocalizable, object val, string dataType)
		{
			m_EnumerationName = typeName;
			m_IsNumeric	=	false;
			m_IsLocalizable = bIsLocalizable;
			m_EnumID =	enumID;
			m_ResourceName	=	new CStringResource(StringKey("name"), enumName, bIsLocalizable);
			m_Value = new CSimpleValue(val, dataType);
		}

		/// <summary>
		/// Only unsignedByte and int are handled; any other dataType leaves the ID, name and value
		/// null, so Name and Value then return null.
		/// </summary>
		public CEnumeratedPair(int val, string typeName, string dataType)
		{ 
			
			m_EnumerationName = typeName;
			m_IsNumeric	=	true; 
			m_IsLocalizable = false;
		
			switch (dataType)
			{
				case "unsignedByte":
					byte	b = (byte)val;
					m_EnumID				=	FormatNumericEnumID(val, dataType);
					m_ResourceName			=	new CStringResource(FormatNumericEnumID(val, dataType), b.ToString(), false);
					m_Value					=	new CSimpleValue(b, dataType);
					break;
				case "int":
					m_EnumID				=	FormatNumericEnumID(val, dataType);
					m_ResourceName			=	new CStringResource(FormatNumericEnumID(val, dataType), val.ToString(), false);
					m_Value					=	new CSimpleValue(val, dataType);
					break;
				default:
					break;
			}
		}

		public CEnumeratedPair(XmlTextReader xmlRdr, string typeName, string dataType)
		{ 
			m_IsNumeric	=	false; 
			m_EnumerationName = typeName;
			m_ResourceName	=	null;
			m_Value			=	new CSimpleValue(dataType);
			LoadXml(xmlRdr); 
		}

		#endregion

		#region Properties
		public bool IsNumeric
		{get{return m_IsNumeric;}}

		public bool IsLocalizable
		{get{return m_IsLocalizable;}}

		public string Name
		{get
				{
					if (m_ResourceName == null)
						return null;
					return m_ResourceName.Value;
				}
		}

		public string ID
		{get
			{
				return m_EnumID;
			}
		}

		public object Value
		{get
		{
			if (m_Value == null)
				return null;
			return m_Value.Value;
		}
		set
		{
			if (m_Value == null)
				m_Value = new CSimpleValue();
			m_Value.Value = value;
		}
		}
		#endregion

		#region Methods that do something

		/// <summary>
		/// Zero-pads the number to a fixed width for each type: 7 as unsignedByte gives zznum007,
		/// and 42 as int gives zznum0000000042. Any other dataType throws CTraceException.
		/// </summary>
		internal static string FormatNumericEnumID(int val, string dataType)
		{
			switch (dataType)
			{
				case "unsignedByte":
					return String.Format("zznum{0:D3}", (byte)val);
				case "int":
					return String.Format("zznum{0:D10}", val);
			}
			throw new CTraceException(String.Format("Invalid dataType : {0}", dataType));
		}

		/// <summary>
		/// Only "name" is supported. It joins the enumeration name, the ID and a suffix with
		/// underscores, so Color and RED give Color_RED_NAME; any other name returns null.
		/// </summary>
		protected string StringKey(string stringName)
		{
			StringBuilder sb = new StringBuilder("");
			if (stringName == "name")
			{
				sb.Append(m_EnumerationName);
				sb.Append("_");
				sb.Append(m_EnumID);
				sb.Append("_NAME");
			}
			else
				return null;
			return sb.ToString();
		}
		#endregion

		#region IEnumeratedPair Members

		string IEnumeratedPair.Name
		{
			get
			{ return Name; }
		}

		object IEnumeratedPair.Value
		{
			get
			{ return Value; }
		}
		#endregion

		#region Xml Stuff
		public void LoadXml(XmlTextReader xmlRdr)
		{
			LoadXmlAttributes(xmlRdr);
		}

		/// <summary>
		/// m_Value must already exist, which the XML constructor ensures by creating it first.
		/// Numeric pairs are never localizable. Otherwise a missing localizable attribute means
		/// true, and any text bool.Parse cannot read throws FormatException.
		/// </summary>
		protected void LoadXmlAttributes(XmlTextReader xmlRdr)
		{
			string name = xmlRdr.GetAttribute("name");
			string resName = xmlRdr.GetAttribute("resName");
			string val = xmlRdr.GetAttribute("value");
			string localizable = xmlRdr.GetAttribute("localizable");

			m_EnumID	=	name;
			m_Value.StringValue	=	val;
			if (IsNumeric)
				m_IsLocalizable	= false;
			else
				m_IsLocalizable	= localizable == null || bool.Parse(localizable);
			m_ResourceName = new CStringResource(StringKey("name"), resName, m_IsLocalizable);
		}
		#endregion
	}
}
