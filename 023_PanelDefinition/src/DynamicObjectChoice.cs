/*
 * Defines two numeric range restrictions, one over int and one over float. Each holds a first
 * value, a last value and a non-zero step, and treats the range as the sequence First + i*Step up
 * to Last. TestRange rejects a zero step, a step that points away from Last, and a span that is
 * not a whole number of steps. SetRange resets the default and null values to First. LoadXml reads
 * min, max and step, swaps the ends when the step is negative, and then checks the default and
 * null attributes with Validate, which calls Contains. The float range rounds its values to a
 * precision taken from the step's decimal digits, capped at three.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
#region CNumericRange
namespace PanelDefinition
{
	internal class CNumericRange : CRestriction, INumRange, INumSequence, System.Collections.ICollection, System.Collections.IEnumerable
	{
		protected int m_First;
		protected int m_Last;
		protected int m_Step; // step can be neg or pos but not 0
		protected int m_DefaultValue;
		protected int m_NullValue;
		protected bool m_Hex; // should be displayed in hex
		
		public CNumericRange()
		{
			m_Step = 1;
			// Range (0,0) with step 1 passes TestRange and holds the single value 0.
			SetRange(0,0);
		}

		public CNumericRange(int first, int last)
		{
			m_Step = 1;
			SetRange(first, last);
		}

		public CNumericRange(int first, int last, int step)
		{
			// The step is stored before it is tested; a zero or mismatched step makes SetRange
			// throw, so the constructor fails.
			m_Step = step;
			SetRange(first, last);
		}

		#region Collection
		// Collection Properties
		public int First
		{
			get { return m_First; }
		}
		public int Last
		{
			get { return m_Last; }
		}
		public int Step
		{
			get { return m_Step; }
		}
		public int Count
		{
			// Example: First 10, Last 0, Step -2 gives 10/2+1 = 6 values: 10, 8, 6, 4, 2, 0.
			get { return Math.Abs(Last-First)/Math.Abs(Step)+1; }
		}
		
		public void SetRange(int first, int last)
		{
			// TestRange either returns true or throws, so invalid input never reaches the
			// assignments and the old range is kept.
			if(TestRange(first, last, Step))
			{
				m_First = first;
				m_Last = last;
				m_DefaultValue = m_First;
				m_NullValue = m_First;
			}
			
		}
		
		public void SetRange(int first, int last, int step)
		{
			// The new step is tested before it is stored; the inner SetRange then checks again
			// with the stored step.
			if(TestRange(first, last, step))
			{
				m_Step = step;
				this.SetRange(first, last);
			}
		}
		public override string ToString()
		{
			// return string whether they are not the same
			if(First == Last)
				return string.Format("({0})",Last);

			return string.Format("({0}-{1})",First,Last);
		}
		protected bool TestRange(int first, int last, int step)
		{
			if(step == 0)
				throw new CTraceException("CNumericRange(): step cannot be 0");
			if(step > 0 && first > last)
				throw new CTraceException("CNumericRange(): first must be >= last if step > 0");
			if(step < 0 && first < last)
				throw new CTraceException("CNumericRange(): first must be <= last if step < 0");
			// Example: 0 to 10 with step 3 leaves 10%3 = 1 and throws; step 5 passes, giving 0, 5,
			// 10.
			if(Math.Abs(last-first)%Math.Abs(step) != 0)
				throw new CTraceException(
					string.Format("CNumericRange(): first({0}) and last({1}) values will not fall within range with step of {2}",first,last,step));
			return true;
        }
		#endregion // Collection

		#region XML
		// XML
		public void LoadXml(XmlTextReader xmlRdr)
		{
			LoadXmlNumericRange(xmlRdr);
		}
		protected void LoadXmlNumericRange(XmlTextReader xmlRdr)
		{
			LoadXmlAttributes(xmlRdr);
		}

		protected void LoadXmlAttributes(XmlTextReader xmlRdr)
		{
			string strTemp = null;
			string attName = null;

			// min
			attName = "min";
			strTemp = xmlRdr.GetAttribute(attName);
			// Each missing min, max or step attribute defaults to 1, so with none present the
			// range is just (1).
			int first = (strTemp == null)? 1 : Int32.Parse(strTemp);
			// max
			attName = "max";
			strTemp = xmlRdr.GetAttribute(attName);
			int last = (strTemp == null)? 1 : Int32.Parse(strTemp);
			// step
			attName = "step";
			strTemp = xmlRdr.GetAttribute(attName);
			int step = (strTemp == null)? 1 : Int32.Parse(strTemp);
			// hex?
			attName = "hex";
			strTemp = xmlRdr.GetAttribute(attName);
			m_Hex = (strTemp == null)? false : Boolean.Parse(strTemp);

			// With a negative step the ends are swapped so the range runs from max down to min.
			// Example: min 0, max 10, step -2 gives First 10 and Last 0.
			if(step >= 0)
				SetRange(first, last, step);
			else
				SetRange(last, first, step);

			// default
			attName = "default";
			strTemp = xmlRdr.GetAttribute(attName);
			// A missing default falls back to First; any value outside the sequence throws.
			int i = (strTemp == null)? First : Int32.Parse(strTemp);
			if(Validate(i))
				m_DefaultValue = i;
			else
				throw new CTraceException(string.Format("Invalid default value found in {0}.LoadXmlAttributes",GetType()));
			// null
			attName = "null";
			strTemp = xmlRdr.GetAttribute(attName);
			i = (strTemp == null)? First : Int32.Parse(strTemp);
			if(Validate(i))
				m_NullValue = i;
			else
				throw new CTraceException(string.Format("Invalid default value found in {0}.LoadXmlAttributes",GetType()));
		}
		#endregion // XML

		#region INumRange
		int  INumRange.first
		{
			get { return First; }
		}
		int INumRange.last
		{
			get {return Last; }
		}
		int INumRange.step
		{
			get { return Step; }
		}
		int INumRange.min
		{
			// Min and max do not depend on direction: the range 10 down to 0 gives min 0 and max
			// 10.
			get { return Math.Min(First, Last); }
		}
		int INumRange.max
		{
			get { return Math.Max(First,Last); }
		}
		bool INumRange.hex
		{
			get { return m_Hex;}
		}
		#endregion //INumRange

		#region INumSequence
		public int this[int index]
		{
			get
			{
				if((index < 0)||(index >= Count))
					throw new ArgumentOutOfRangeException(string.Format("index '{0}' is out of range.",index));
				// Example: First 10, Step -2, index 3 gives 10 - 6 = 4.
				return First + index*Step;
			}
		}
		public bool Contains(int value)
		{
			if(value == First || value == Last)
				return true;
			if(value < Math.Min(First, Last) || value > Math.Max(First, Last))
				return false;
			// The distance from Last must be a multiple of the step. Example: 0 to 10 with step 5:
			// 7 gives 3%5 = 3, so it is not in the range.
			return (Math.Abs(Last-value)%Math.Abs(Step) == 0);
		}

		public int IndexOf(int value)
		{
			if(Contains(value))
				return (Math.Abs((value-First)/Step));
			return -1;
		}
		#endregion // ISequence

		#region CollectionBase
		public bool IsSynchronized
		{
			get { return false; }
		}
		int  System.Collections.ICollection.Count
		{
			get { return Count; }
		}
		public void CopyTo(Array array, int index)
		{
			// Not currently implemented
		}
		public object SyncRoot
		{
			get { return null; }
		}
		
		public System.Collections.IEnumerator GetEnumerator()
		{ return new CNumRangeEnumerator(this); }
		
		protected class CNumRangeEnumerator : System.Collections.IEnumerator
		{
			private INumRange m_range;
			private int m_CurrentIndex = -1;
			public CNumRangeEnumerator(INumRange range)
			{m_range = range; m_CurrentIndex = -1;}
			
			public bool MoveNext()
			{
				m_CurrentIndex++;
				if(m_CurrentIndex < m_range.Count)
					return true;
				m_CurrentIndex = -1;
				return false;
			}
			public object Current
			{
				get 
				{	
					if(m_CurrentIndex <= -1)
						throw new System.InvalidOperationException();
					// Returns the value at the index, boxed, not the index itself.
					return m_range[m_CurrentIndex];
				}
			}
			public void Reset()
			{m_CurrentIndex = -1;}
		}
		
		#endregion // CollectionBase

		#region CRestriction
		public override object DefaultValue
		{
			get { return m_DefaultValue; } 
		}
		public override object NullValue 
		{
			get { return m_NullValue; }
		}
		public override RESTRICTION_TYPE Type
		{
			get{return RESTRICTION_TYPE.RESTRICTION_NUMRANGE;}
		}

		public override bool Validate(Object val)
		{
			if(  CDotNetDataType.IsIntegral(val))
			{
				// The value is parsed from its text as an Int32, so an integral value outside the
				// Int32 range throws OverflowException.
				return Contains(Int32.Parse(val.ToString()));
			}
			return false;
		}
		public override string DisplayValue(object value)
		{ 
			if(m_Hex)
				return Convert.ToInt32(value).ToString("X");
			else
				return Convert.ToString(value);
		}
		#endregion // CRestriction
	}
}
#endregion // CNumericRange

#region CNumericFloatRange
namespace PanelDefinition
{
	internal class CNumericFloatRange : CRestriction, INumFloatRange, INumFloatSequence, System.Collections.ICollection, System.Collections.IEnumerable
	{
		protected float m_First;
		protected float m_Last;
		protected float m_Step;
		protected int m_Precision;
		protected float m_DefaultValue;
		protected float m_NullValue;

		public CNumericFloatRange()
		{
			// Init sets Precision to -1, which is not a valid digit count for Math.Round. Step is
			// set first so that Precision is valid before SetRange calls the First and Last
			// setters, which round.
			Init();
			Step = 1;
			SetRange(0,0);
		}

		public CNumericFloatRange(float first, float last)
		{
			Init();
			Step = 1;
			SetRange(first, last);
		}

		public CNumericFloatRange(float first, float last, float step)
		{
			Init();
			Step = step;
			SetRange(first, last);
		}
		protected void Init()
		{
			m_First = 0;
			m_Last = 0;
			m_Step = 0;
			m_Precision = -1;
		}

		#region Collection
		// Collection Properties
		public float First
		{
			get { return m_First; }
			// Example: with Precision 1, 2.46 is stored as 2.5.
			set { m_First = (float)System.Math.Round(value,Precision); }
		}
		public float Last
		{
			get { return m_Last; }
			set { m_Last = (float)System.Math.Round(value,Precision); }
		}
		public float Step
		{
			get { return m_Step; }
			set
			{
				m_Step = value;
				// Example: setting Step to 0.25 sets Precision to 2, so all later rounding keeps
				// two decimals.
				m_Precision = CalcPrecision(value);
			}
		}

		public int Count
		{
			get 
			{ 
				// The division is rounded, so small float error does not lose a value, e.g. a span of
				// 0.3 with step 0.1 that divides to 2.9999 still counts as 4.
				return (int)System.Math.Round(System.Math.Abs(Last-First)/System.Math.Abs(Step)) + 1; 
			}
		}
		// maximum that we allow precision to get.
		public int MaxPrecision { get { return (3); } }
		public int Precision
		{
			get { return m_Precision; }
		}
		
		public void SetRange(float first, float last)
		{
			if(TestRange(first, last, Step))
			{
				First = first;
				Last = last;
				m_DefaultValue = First;
				m_NullValue = First;
			}
			
		}
		
		public void SetRange(float first, float last, float step)
		{
			if(this.TestRange(first, last, step))
			{
				Step = step;
				this.SetRange(first, last);
			}
		}
		
		/// <summary>
		/// Example: 0.25 formats as "0.25"; the '.' is at index 1 of 4 characters, giving 2. A
		/// value with no '.', such as 1, gives 0, and 0.0001 gives 4, capped at 3.
		/// </summary>
		protected int CalcPrecision(float fFloat)
		{
			// count the number of digits after the '.'
			string strFloat = null;
			// Uses the invariant culture's ToString, so the separator is always '.' whatever the
			// current culture.
			strFloat = fFloat.ToString(CultureInfo.InvariantCulture);
			int iDecPlaces = 0;
			for(int i=0; i<strFloat.Length; i++)
			{
				if(strFloat[i] == '.')
					iDecPlaces = strFloat.Length - (i+1);
			}
			return Math.Min(iDecPlaces,MaxPrecision);
		}
		public override string ToString()
		{
			// return string whether they are not the same
			if(First == Last)
				return string.Format("({0})",Last);

			return string.Format("({0}-{1})",First,Last);
		}
		
		protected bool TestRange(float first, float last, float step)
		{
			if(step == 0)
				throw new CTraceException("CNumericFloatRange(): step cannot be 0");
			if(step > 0 && first > last)
				throw new CTraceException("CNumericFloatRange(): first must be >= last if step > 0");
			if(step < 0 && first < last)
				throw new CTraceException("CNumericFloatRange(): first must be <= last if step < 0");
			// The span in steps, rounded to Precision, must be whole. Example: 0 to 1 with step
			// 0.25 gives 4 and passes. Step 0.3, with Precision 1, gives 3.3 and throws.
			if((float)System.Math.Round(Math.Abs(last-first)/Math.Abs(step),Precision)%1 != 0)
				throw new
					CTraceException(
					string.Format("CNumericFloatRange(): first({0}) and last({1}) values will not fall within range with step of {2}",first,last,step));
			return true;
		}
        #endregion // Collection

		#region XML
		public void LoadXml(XmlTextReader xmlRdr)
		{
			LoadXmlNumericFloatRange(xmlRdr);
		}
		protected void LoadXmlNumericFloatRange(XmlTextReader xmlRdr)
		{
			LoadXmlAttributes(xmlRdr);
		}

		protected void LoadXmlAttributes(XmlTextReader xmlRdr)
		{
			string strTemp = null;
			string attName = null;

			// min
			attName = "min";
			strTemp = xmlRdr.GetAttribute(attName);
			// The invariant culture makes '.' the decimal separator whatever the current culture.
			float first = (strTemp == null)? 1 : Single.Parse(strTemp, CultureInfo.InvariantCulture);
			// max
			attName = "max";
			strTemp = xmlRdr.GetAttribute(attName);
			float last = (strTemp == null)? 1 : Single.Parse(strTemp, CultureInfo.InvariantCulture);
			// step
			attName = "step";
			strTemp = xmlRdr.GetAttribute(attName);
			float step = (strTemp == null)? 1 : Single.Parse(strTemp, CultureInfo.InvariantCulture);

			// A negative step swaps min and max, as in the integer range, so First is the larger
			// end.
			if(step >= 0)
				SetRange(first, last, step);
			else
				SetRange(last, first, step);

			// default
			attName = "default";
			strTemp = xmlRdr.GetAttribute(attName);
			// A missing default falls back to First; a value that Contains rejects throws.
			float f = (strTemp == null)? First : Single.Parse(strTemp, CultureInfo.InvariantCulture);
			if(Validate(f))
				m_DefaultValue = f;
			else
				throw new CTraceException(string.Format("Invalid default value found in {0}.LoadXmlAttributes",GetType()));
			// null
			attName = "null";
			strTemp = xmlRdr.GetAttribute(attName);
			f = (strTemp == null)? First : Single.Parse(strTemp, CultureInfo.InvariantCulture);
			if(Validate(f))
				m_NullValue = f;
			else
				throw new CTraceException(string.Format("Invalid NullValue found in {0}.LoadXmlAttributes",GetType()));
		}
		#endregion // XML
		#region INumFloatRange
		float  INumFloatRange.first
		{
			get { return First; }
		}
		float INumFloatRange.last
		{
			get {return Last; }
		}
		float INumFloatRange.step
		{
			get { return Step; }
		}
		float INumFloatRange.min
		{
			get { return Math.Min(First, Last); }
		}
		float INumFloatRange.max
		{
			get { return Math.Max(First,Last); }
		}
		int INumFloatRange.precision
		{
			get{ return Precision; }
		}
		#endregion //INumFloatRange

		#region INumFloatSequence
		public float this[int index]
		{
			get
			{
				if((index < 0)||(index >= Count))
					throw new ArgumentOutOfRangeException(string.Format("index '{0}' is out of range.",index));
				// Rounding removes float drift. Example: First 0, Step 0.1, index 3 gives 0.3 and
				// not 0.30000001.
				return (float)System.Math.Round((First + index*Step),Precision);
			}
		}
		public bool Contains(float value)
		{
			// Checks that the value lies within min/max and that the distance from Last is a
			// whole number of steps after rounding.
			float rounded = (float)System.Math.Round(value,Precision);
			if(rounded < Math.Min(First, Last) || rounded > Math.Max(First, Last))
				return false;
			// Example: 0 to 1 with step 0.25: 0.5 is 2 steps from Last and is contained; 0.6 is
			// 1.6 steps away and is not.
			return ((float)System.Math.Round(System.Math.Abs(Last-value)/System.Math.Abs(Step),Precision)%1 == 0);
		}

		public int IndexOf(float value)
		{
			if(Contains(value))
				return ((int)Math.Round(Math.Abs((value-First)/Step)));
			return -1;
		}
        #endregion // INumFloatSequence

		#region CollectionBase
		public bool IsSynchronized
		{
			get { return false; }
		}
		int  System.Collections.ICollection.Count
		{
			get { return Count; }
		}
		public void CopyTo(Array array, int index)
		{
			// Not currently implimented
		}
		public object SyncRoot
		{
			get { return null; }
		}
		
		public System.Collections.IEnumerator GetEnumerator()
		{ return new CNumFloatRangeEnumerator(this); }
		
		protected class CNumFloatRangeEnumerator : System.Collections.IEnumerator
		{
			private INumFloatRange m_range;
			private int m_CurrentIndex = -1;
			public CNumFloatRangeEnumerator(INumFloatRange range)
			{m_range = range; m_CurrentIndex = -1;}
			
			public bool MoveNext()
			{
				m_CurrentIndex++;
				if(m_CurrentIndex < m_range.Count)
					return true;
				m_CurrentIndex = -1;
				return false;
			}
			public object Current
			{
				get 
				{	
					if(m_CurrentIndex <= -1)
						throw new System.InvalidOperationException();
					return m_range[m_CurrentIndex];
				}
			}
			public void Reset()
			{m_CurrentIndex = -1;}
		}
		#endregion // CollectionBase

		#region CRestriction
		public override object DefaultValue
		{
			get { return m_DefaultValue; } 
		}
		public override object NullValue 
		{
			get { return m_NullValue; }
		}
		public override RESTRICTION_TYPE Type
		{
			get{return RESTRICTION_TYPE.RESTRICTION_NUMFLOATRANGE;}
		}

		public override bool Validate(Object val)
		{
			if(  CDotNetDataType.IsFloatingPoint(val))
			{
				// The value is parsed back from its text as a float before the range check.
				return Contains(float.Parse(val.ToString()));
			}
			return false;
		}
		#endregion // CRestriction
	}
}
#endregion // CNumRange
