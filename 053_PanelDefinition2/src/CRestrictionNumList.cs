/*
 RestrictionNumSequence:
 * <xs:restriction base="xs:unsignedByte">
 *   <xs:choice>
 *     <xs:element name="RestrictionNumRange" type="TNumRange"/>
 *     <xs:element ref="RestrictionNumSequence"/>
 *   </xs:choice>
 *   <xs:attribute ref="restrict"/>
 *   <xs:attribute ref="default"/>
 *   <xs:attribute ref="null"/>
 *   <xs:attribute ref="override"/>
 *   <xs:attribute ref="repeat"/>
 * </xs:restriction>
 * 
 * basically we have a list of individual numbers, or numeric ranges
 * and we get a collection community of these.
 * 
     <RestrictionNumSequence base="unsignedByte" default="64">
       <RestrictionNumRange min="12" max="15" step="1"/>
       <RestrictionNumSequence base="unsignedByte" repeat="4">
         <NumericValue>$(UTC-7)</NumericValue>
       </RestrictionNumSequence>
       <RestrictionNumSequence base="unsignedByte">
         <RestrictionNumRange min="19" max="22" step="1"/>
         <RestrictionNumSequence base="unsignedByte" repeat="4">
           <NumericValue>$(UTC-7)</NumericValue>
         </RestrictionNumSequence>
       </RestrictionNumSequence>
       <RestrictionNumRange min="52" max="59" step="1"/>
     </RestrictionNumSequence>
 */

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PanelDefinition2
{
	//Restriction:
	//	Key values as in restricted list of numbers (numeric list)
	//			12 - 15: Light outputs 1-4
	//			16 - 17: Exhaust fan speeds
	//			19 - 22: Light outputs 5-8
	//			24 - 27: UTC-6 tube 1-4
	//			28 - 35: UTC-7 tube 1-4
	//			36 - 43: UTC-8 tube 1-4
	//			44 - 51: UTC-9 tube 1-4
	//			52 - 59: Backlight time

	// this is for <xs:element NumericList>
	public class CRestrictionNumList : CRestriction
	{
		/// <summary>
		/// Holds the allowed integers as the union of numeric ranges and sequence values, kept
		/// sorted by value.
		/// </summary>
		protected XmlNode m_Restriction = null;
		// keep a list of the numbers, and keep them in order
		protected SortedList<int, string> m_NumList = new SortedList<int, string>();
		protected int	m_DefaultValue;
		protected int	m_NullValue;

		public CRestrictionNumList(XmlNode restriction)
		{
			m_Restriction = restriction;

			foreach (XmlNode numRange in m_Restriction.SelectNodes(".//RestrictionNumRange"))
			{
				CRestrictionNumRange range = new CRestrictionNumRange(numRange, "int");

				// Each range is expanded into its individual numbers. Bounds are truncated to int.
				for (int i = (int)Math.Min(range.First, range.Last); i <= Math.Max(range.First, range.Last); i += Math.Abs(range.Step))
					m_NumList.Add(i, i.ToString());
			}

			// this is has a list of numbers NumericValue
			foreach (XmlNode numSeq in m_Restriction.SelectNodes("RestrictionNumSequence//NumericValue"))
			{
				// SortedList.Add throws if the same number appears twice across ranges or
				// sequences.
				m_NumList.Add(Int32.Parse(numSeq.InnerText), numSeq.InnerText);
			}

			// pick the first as the default.
			m_DefaultValue = this[0];
			m_NullValue = this[0];

			// if we have actual defaults, use them instead
			m_DefaultValue = m_Restriction.GetAttributeInt("default", m_DefaultValue);
			m_NullValue = m_Restriction.GetAttributeInt("null", m_NullValue);
		}

		public override RESTRICTION_TYPE Type
		{
			get { return RESTRICTION_TYPE.RESTRICTION_NUM_SEQUENCE; }
		}

		#region "properties"

		public override Object DefaultValue
		{
			get
			{
				return m_DefaultValue;
			}
		}

		public override Object NullValue
		{
			get
			{
				return m_NullValue;
			}
		}

		#endregion

		public override Object BaseValue(Object value)
		{
			// Returns an int for a valid value. Otherwise it fails in debug builds and returns
			// null.
			if (Validate(value))
				return Int32.Parse(Convert.ToString(value));
			else
			{
				System.Diagnostics.Debug.Fail(String.Format("Argument out of range '{0}'", (value == null ? "<Nothing>" : Convert.ToString(value))));
				return null;
			}
		}

		public override Object CellValue(Object value)
		{
			if (Validate(value))
				return Int32.Parse(Convert.ToString(value));
			else
			{
				System.Diagnostics.Debug.Fail(String.Format("Argument out of range '{0}'", (value == null ? "<Nothing>" : Convert.ToString(value))));
				return null;
			}
		}

		public override bool Validate(Object val)
		{
			if (CDotNetDataType.IsIntegral(val))
			{
				int intVal = Int32.Parse(val.ToString());
				return Contains(intVal);
			}

			return false;
		}

		/// <summary>
		/// Looks up by sorted position, not by value.
		/// </summary>
		public int this[int index]
		{
			get
			{
				if (index < 0 || index >= m_NumList.Count)
					throw new ArgumentOutOfRangeException();

				return m_NumList.Keys[index];
			}
		}

		public bool Contains(int value)
		{
			return m_NumList.ContainsKey(value);
		}

		public int[] Values
		{
			get
			{
				int[] result = new int[m_NumList.Count];
				m_NumList.Keys.CopyTo(result, 0);
				return result;
			}
		}

	}
}
