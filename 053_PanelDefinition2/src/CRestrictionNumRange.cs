/*
 * Represents an integer range read from XML min, max and optional step attributes. Construction
 * checks that the step lands exactly on both ends and that the default and null values fall on the
 * range. Membership tests, counting and display all work from First, Last and Step. Cast converts
 * the stored longs to the configured data type, and display and parsing switch between
 * hexadecimal, TimeSpanFormatProvider time formats and plain text.
 */
using System;
using System.Xml;

namespace PanelDefinition2
{
	// this is for <xs:element NumericRange>
	public class CRestrictionNumRange: CRestriction
	{
		protected XmlNode	m_Restriction	= null;
		protected long		m_First;
		protected long		m_Last;
		protected int		m_Step;
		protected long		m_DefaultValue;
		protected long		m_NullValue;
		protected bool		m_hex = false;
		protected string	m_datatype;
		
		public CRestrictionNumRange(XmlNode restriction, String dataType)
		{
			m_Restriction = restriction;

			long first, last;
			int step = 1;

			first = Convert.ToInt64(m_Restriction.GetAttribute("min"));
			last = Convert.ToInt64(m_Restriction.GetAttribute("max"));
			if (!String.IsNullOrEmpty(m_Restriction.GetAttribute("step")))
				step = Convert.ToInt32(m_Restriction.GetAttribute("step"));
			m_hex = m_Restriction.GetAttributeBool("hex");

			// Note, can now have a negative step
			if (step >= 0)
			{
				// A negative step swaps the ends: min=0, max=10, step=-2 gives First=10 and
				// Last=0, so the range is walked downward.
				SetRange(first, last, step);
			}
			else
			{
				SetRange(last, first, step);
			}

			// Default and null start at First and are replaced by the XML attributes when present.
			// A value outside the range, or between steps, throws.
			long defVal = First;
			if (!String.IsNullOrEmpty(m_Restriction.GetAttribute("default")))
				defVal = Convert.ToInt64(m_Restriction.GetAttribute("default"));

			if (Validate(defVal))
				m_DefaultValue = defVal;
			else
				throw new System.Exception(String.Format("Invalid default value found in {0}", GetType().ToString()));

			long nullVal = First;
			if (!String.IsNullOrEmpty(m_Restriction.GetAttribute("null")))
				nullVal = Convert.ToInt64(m_Restriction.GetAttribute("null"));

			if (Validate(nullVal))
				m_NullValue = nullVal;
			else
				throw new System.Exception(String.Format("Invalid null value found in {0}", GetType().ToString()));

			m_datatype = dataType;
		}

		// Note that we don't care about range checking for numbers.
		protected object Cast(Object value)
		{
			// Conversion failures such as overflow are logged and the original value is returned
			// unconverted. Values for data types other than int, long and unsignedByte are also
			// returned unchanged.
			try
			{
				if (m_datatype == "int")
					return Convert.ToInt32(value);
				else if (m_datatype == "long")
					return Convert.ToInt64(value);
				else if (m_datatype == "unsignedByte")
					return Convert.ToByte(value);
			}
			catch (Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.Message.ToString());
				return value;
			}
			
			return value;		// don't know about any other data type, play it safe
		}

		#region "properties"
		public override RESTRICTION_TYPE Type
		{
			get { return RESTRICTION_TYPE.RESTRICTION_NUMRANGE; }
		}

		public override Object DefaultValue
		{
			get { return Cast(m_DefaultValue); }
		}

		public override Object NullValue
		{
			get { return Cast(m_NullValue); }
		}

		#endregion

		public override bool Validate(Object val)
		{
			if (CDotNetDataType.IsIntegral(val))
			{
				long intVal = Int64.Parse(val.ToString());
				return Contains(intVal);
			}

			return false;
		}

		public override String DisplayValue(Object value)
		{
			// Hex shows the value as uppercase hexadecimal, for example 255 as FF.
			if (Hex)
				return Convert.ToInt32(value).ToString("X");
			else if (TimeSpanFormatProvider.IsFormatSupported(format))
			{
				TimeSpanFormatProvider tsf = new TimeSpanFormatProvider();
				// When format is MMSS and Last is 3600 or more, HHMMSS is used instead. BaseValue
				// applies the same switch, so parsed text matches what was displayed.
				if (format == "MMSS" && Last >= 3600)
					return tsf.Format("HHMMSS", value, tsf);
				else
					return tsf.Format(format, value, tsf);
			}
			else
				return Convert.ToString(value);
		}

		public override Object BaseValue(Object value)
		{
			if (value is string && TimeSpanFormatProvider.IsFormatSupported(format))
			{
				TimeSpanFormatProvider tsf = new TimeSpanFormatProvider();
				if (format == "MMSS" && Last >= 3600)
					return Cast(tsf.Parse("HHMMSS", value));
				else
					return Cast(tsf.Parse(format, value));
			}
			else
				return base.BaseValue(value);
		}

		public long First
		{
			get { return m_First; }
		}

		public long Last
		{
			get { return m_Last; }
		}

		public int Step
		{
			get { return m_Step; }
		}

		public long Count
		{
			// For First=10, Last=0, Step=-2: (0 - 10) / 2 = -5, absolute value 5, plus 1 gives 6
			// values.
			get { return Math.Abs((Last - First) / Math.Abs(Step)) + 1; }
		}

		public bool Hex
		{
			get { return m_hex; }
		}

		public string format
		{
			get { return m_Restriction.GetAttribute("format"); }
		}


		public bool Contains(long value)
		{
			if (value == First || value == Last)
				return true;

			if (value < Math.Min(First, Last) || value > Math.Max(First, Last))
				return false;

			// Distance is measured from Last. TestRange guarantees that Last - First divides by
			// the step, so this matches stepping from First. With 0..10 step 2, value 4 gives 6 %
			// 2 = 0 (a member) and 5 gives 1 (not a member).
			long mod = Math.Abs(Last - value) % Math.Abs(Step);

			return mod == 0;
		}

		protected void SetRange(long first, long last)
		{
			if(TestRange(first, last, Step))
			{
				m_First = first;
				m_Last	= last;
				m_DefaultValue = m_First;
				m_NullValue = m_First;
			}
		}

		protected void SetRange(long first, long last, int step)
		{
			if(TestRange(first, last, step))
			{
				// m_Step is stored before the two-argument overload runs, because that overload
				// re-tests using the Step property.
				m_Step = step;
				SetRange(first, last);
			}
		}

		protected bool TestRange(long first, long last, int step)
		{
			// Every failing check throws, so this only ever returns true, and the callers' if
			// always passes when it returns.
			if(step == 0)
			{
				throw new ArgumentException("CNumericRange(): step cannot be 0", "step");
			}
			if(step > 0)
			{
				if(first > last)
				{
					throw new ArgumentException("CNumericRange(): first must be >= last if step > 0", "first");
				}
			}
			if(step < 0)
			{
				if(first < last)
				{
					throw new ArgumentException("CNumericRange(): first must be <= last if step < 0", "first");
				}
			}

			long mod = Math.Abs(last - first) % Math.Abs(step);
			if(mod != 0)
			{
				throw new ArgumentException(String.Format("CNumericRange(): first({0}) and last({1}) values will not fall within range with step of {2}", first, last,step));
			}

			return true;
		}
	}

}
