/*
 * Validates strings against an XML pattern element whose attributes are read on every access.
 * Empty or null input is allowed only when nillable; otherwise minimum and maximum length are
 * checked before the regular expression. Clone wraps a copy of the underlying node.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;

namespace PanelDefinition2
{
//	class for holding and validating the restriction defined in the StringPattern node for strings

	public class CRestrictionPattern:	CRestriction
	{
		protected XmlNode m_StringPattern	= null;

		public CRestrictionPattern(XmlNode pattern)
		{
			m_StringPattern = pattern;
		}

		public override RESTRICTION_TYPE Type
		{
			get{return RESTRICTION_TYPE.RESTRICTION_STRINGPATTERN;}
		}
		public override Object DefaultValue
		{
			get { return m_StringPattern.GetAttribute("default"); }
		}

	public override Object NullValue
		{
			get
			{
				// The null attribute is used only when nillable is set; otherwise the default
				// attribute also serves as the null value.
				if (m_StringPattern.GetAttributeBool("nillable"))
					return m_StringPattern.GetAttribute("null");
				else
					return m_StringPattern.GetAttribute("default");
			}
		}
		public override Object CellValue(Object value)
		{
			return Convert.ToString(value);
		}

		public override bool Validate(Object val)
		{
			if (val == null)
			{
				return this.nillable;
			}
			else
			{

				// Non-null values must be strings; any other type makes this cast throw
				// InvalidCastException.
				var element = (string)val;

				if (element.Length == 0)
				{
					return this.nillable;
				}
				else if (element.Length < this.minLength)
				{
					return false;
				}
				else if (this.maxLength > 0 && element.Length > this.maxLength)
				{
					// A maxLength of 0, which is also what an absent attribute gives, means no
					// upper limit.
					return false;
				}
				// If no pattern is supplied, we can skip the regex
				else if (pattern == null)
				{
					return true;
				}

				// Regex.IsMatch succeeds on a match anywhere in the string unless the pattern
				// itself is anchored.
				return Regex.IsMatch(element, pattern);
			}
		}

		public bool ValidateChar(char c)
		{
			// Tests a single character against the characters attribute, used as a regular
			// expression.
			return Regex.IsMatch(c.ToString(), characters);
		}


		#region "public properties"

		// provides a list of "legal" characters. ValidateChar() is the helper function for this
		public string characters
		{
			get { return m_StringPattern.GetAttribute("characters"); }
		}
		// regular expressions
		public string pattern
		{
			get { return m_StringPattern.GetAttribute("pattern"); }
		}
		// things like date, time
		public string format
		{
			get { return m_StringPattern.GetAttribute("format"); }
		}

		public int maxLength
		{
			get { return m_StringPattern.GetAttributeInt("maxLength", 0); }
		}
		public int minLength
		{
			get { return m_StringPattern.GetAttributeInt("minLength", 0); }
		}
		public bool nillable
		{
			get { return m_StringPattern.GetAttributeBool("nillable"); }
		}
#endregion

		public override Object Clone()
		{
			return new CRestrictionPattern(m_StringPattern.Clone());
		}
	}

}
