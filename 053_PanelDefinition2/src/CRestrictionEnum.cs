/*
 * Builds an enumeration restriction from an XML element: each EnumeratedPair child, and each
 * number generated from EnumeratedNumList ranges, becomes an EnumPair in one list. That list
 * drives validation, ID lookup and display-name lookup. Display names come from m_Res under the
 * key Name + "_" + entry name. Validate only accepts viewable entries, so hidden entries fail it
 * but can still be reached through GetValueFromID or GetValueFromName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace PanelDefinition2
{

	public class CRestrictionEnum: CRestriction
	{
		protected String	m_EnumerationName;
		protected CSimpleDataType m_DataType;
		protected String	m_DefaultID;
		protected String	m_NullID;
		protected XmlNode	m_Restriction = null;
		protected EnumList	m_List;
		protected CResourceStrings m_Res;


#region "constructors"

		protected CRestrictionEnum()
		{
		}

		/// <summary>
		/// The data type is set before any entry is parsed, since EnumList and every EnumPair take
		/// it. The default and null IDs stay as strings and are resolved only when DefaultValue or
		/// NullValue is read.
		/// </summary>
		public CRestrictionEnum(String typeName, String dataType, XmlNode restriction, CResourceStrings res)
		{

			m_Res = res;
			m_EnumerationName	= typeName;
			DataType			= dataType;
			m_DefaultID			= restriction.GetAttribute("default");
			m_NullID			= restriction.GetAttribute("null");
			m_Restriction		= restriction;
			
			m_List = new EnumList(dataType);
			
			foreach(XmlNode node in restriction.ChildNodes)
			{
				if(node.Name == "EnumeratedPair")
				{
					m_List.Add(new EnumPair(node, dataType));
				}
				else if(node.Name == "EnumeratedNumList")
				{
					foreach(XmlNode rangeNode in node.SelectNodes("RestrictionNumRange"))
					{
						// A missing max defaults to -1, below the default min of 0, so such a
						// range adds nothing. For example, min=1, max=5, step=2 adds entries 1, 3
						// and 5, each with the number as both ID and value.
						int min  = rangeNode.GetAttributeInt("min",0);
						int max  = rangeNode.GetAttributeInt("max",-1);
						int step = rangeNode.GetAttributeInt("step",1);

						for(int val = min; val <= max; val += step)
						{
							m_List.Add(new EnumPair(val.ToString(), val.ToString(), dataType));
						}
					}
				}
				else if(node.Name != "#comment")
				{
					System.Diagnostics.Debug.Fail( "Unhandled child node for CRestrictionEnum(): " + node.Name);
				}
			}

			// Debug.Fail only reports in debug builds, so an empty list still constructs;
			// DefaultValue and NullValue then fail when indexing m_List[0].
			if(m_List.Count == 0)
			{
				System.Diagnostics.Debug.Fail("No values found.");
			}
		}

#endregion

#region "properties"
		public override RESTRICTION_TYPE Type
		{
			get{ return RESTRICTION_TYPE.RESTRICTION_ENUM;}
		}

		public override Object DefaultValue
		{
			// Resolves the default ID through GetValueFromID and throws if that gives null. With
			// no default ID, the first entry's value is parsed instead.
			get
			{
				// remember EnumList returns a Type version of ID
				if(!String.IsNullOrEmpty(DefaultID))
				{
					// Reading the default has a side effect here: for the SysRegion enumeration
					// with default ID 1_US, it also sets RegionProperty.RegionPropertyByte to 1.
					if (this.Name.Equals("SysRegion") && DefaultID.Equals("1_US"))
					{
						RegionProperty.RegionPropertyByte = 1;
					}
					var val = GetValueFromID(DefaultID);
					if (val == null)
						throw new System.Exception(String.Format("Invalid default Enum value for {0} : {1} ", Name, DefaultID));

					return val;
				}
				else
					return m_DataType.Parse(m_List[0].value);
			}
		}

		public override Object NullValue
		{
			get
			{
				// remember EnumList returns a Type version of ID
				if(!String.IsNullOrEmpty(NullID))
				{
					var val = GetValueFromID(NullID);
					if (val == null)
						throw new System.Exception(String.Format("Invalid default Enum value for {0} : {1} ", Name, DefaultID));

					return val;
				}
				else
					return m_DataType.Parse(m_List[0].value);
			}
		}

#endregion

#region "public methods"

		/// <summary>
		/// A value passes only if it is non-null, accepted by the data type, present in the list
		/// and marked viewable. GetID and GetName rely on this check, so hidden entries get no ID
		/// or name through them.
		/// </summary>
		public override bool Validate(Object val)
		{
			if(val != null)
			{
				if(m_DataType.Validate(val))
					if(this.ContainsValue(val))
						return m_List[m_List.IndexOfValue(val)].viewable;
			}
			return false; 
		}

		public override String DisplayValue(Object value)
		{
			return GetName(value);
		}

		/// <summary>
		/// Inverts DisplayValue by matching the text against each entry's resource display name;
		/// text that matches none gives null.
		/// </summary>
		public override Object BaseValue(Object value)
		{
			return GetValueFromName(Convert.ToString(value));
		}

		public override Object CellValue(Object value)
		{
			return GetName(value);
		}

		protected bool ContainsValue(Object val)
		{
			return m_List.ContainsValue(val);
		}

		/// <summary>
		/// The getter throws when no data type has been set. The setter renames an existing
		/// CSimpleDataType rather than replacing it.
		/// </summary>
		public string DataType
		{
			get
			{
				if (m_DataType == null)
					throw new System.Exception(String.Format("{0} DataType is not set", GetType().ToString()));

				return m_DataType.Name;
			}

			set
			{
				if (m_DataType == null)
					m_DataType = new CSimpleDataType(value);
				else
					m_DataType.Name = value;
			}
		}

		public string DefaultID
		{
			get
			{
				return m_DefaultID;
			}
		}

		public string NullID
		{
			get
			{
				return m_NullID;
			}
		}

		public String GetID(Object value)
		{
			if(value != null && Validate(value))
			{
				return m_List[m_List.IndexOfValue(value)].name;
			}
			return null;
		}

		public String[]	GetIDs()
		{
			List<String> owner = new List<String>();
			for(int i = 0; i < m_List.Count; ++i)
			{
				if(m_List[i].viewable)
					owner.Add(m_List[i].name);
			}
			return owner.ToArray();
		}

		public String GetName(Object value)
		{
			if(value != null && Validate(value))
			{
				EnumPair enumVal = m_List[m_List.IndexOfValue(value)];
				return m_Res.GetString(Name + "_" + enumVal.name, "resName", enumVal.resName);
			}
			else if (value != null && !Validate(value))
			{
				EnumPair enumVal = m_List[m_List.IndexOfValue(this.DefaultValue)];
				return m_Res.GetString(Name + "_" + enumVal.name, "resName", enumVal.resName);
			}
			return Convert.ToString(value);
		}

		public String[] GetNames()
		{
			List<String> owner = new List<String>();
			for(int i = 0; i < m_List.Count; ++i)
			{
				if(m_List[i].viewable)
					owner.Add(m_Res.GetString(Name + "_" + m_List[i].name, "resName", m_List[i].resName));
			}
			return owner.ToArray();
		}

		public Object[] GetValues()
		{
			List<Object> owner = new List<Object>();
			for(int i = 0; i < m_List.Count; ++i)
			{
				if(m_List[i].viewable)
					owner.Add(m_List[i].value);
			}
			return owner.ToArray();
		}

		/// <summary>
		/// Keys are display names, so two viewable entries with the same display name make
		/// Dictionary.Add throw ArgumentException.
		/// </summary>
		public Dictionary<String, Object> GetKeyValuePairs()
		{
			Dictionary<String, Object> owner = new Dictionary<String, Object>();
			for(int i = 0; i < m_List.Count; ++i)
			{
				if(m_List[i].viewable)
					owner.Add(m_Res.GetString(Name + "_" + m_List[i].name, "resName", m_List[i].resName), m_DataType.Parse(m_List[i].value));
			}
			return owner;
		}

		/// <summary>
		/// Finds the entry whose key matches id through IndexOfKey and parses its stored value with
		/// the data type. A missing key gives null, which DefaultValue and NullValue turn into an
		/// exception.
		/// </summary>
		public Object GetValueFromID(String id)
		{
			int index = m_List.IndexOfKey(id);
			if(index >= 0)
				return m_DataType.Parse(m_List[index].value);
			
			return null;
		}

		// notice that we are looking at the display name of the list item
		public Object GetValueFromName(String name)
		{
			// Scans every entry, viewable or not, in list order and returns the first whose
			// display name matches.
			for(int i = 0; i < m_List.Count; ++i)
			{
				if(m_Res.GetString(Name + "_" + m_List[i].name, "resName", m_List[i].resName) == name)
					return m_DataType.Parse(m_List[i].value);
			}

			return null;
		}

		public int IndexOf(String key)
		{
			return m_List.IndexOfKey(key);
		}

		public bool Contains(String key)
		{
			return IndexOf(key) >= 0;
		}

		public String Name
		{
			get{return m_EnumerationName;}
		}

#endregion
	}

}
