/*
 * Builds array type descriptions from a bracketed bound string, such as "[3][2..5,4]", on top of
 * an element type that is already resolved. CreateArrayType walks the characters and creates one
 * CArrayType for each bracket group. It passes each comma-separated dimension to SetBounds, then
 * recurses with the new array as the element type, so each later group wraps the one before it.
 * SetBounds keeps the lower and upper bound of every dimension in two parallel arrays that grow as
 * needed, and the accessors read them back by dimension index.
 */
using System;

namespace PanelDefinition
{
	internal class CArrayType : CObjectType, IArrayType
	{
		public CArrayType()
		{
			// Starts with no dimensions and room for one; SetBounds grows the arrays when a second
			// dimension arrives.
			m_nDimensions = 0;
			m_nLowerBounds = new int[1];
			m_nUpperBounds = new int[1];
		}

		/// <summary>
		/// Returns elementType unchanged when bFormat is null or fully consumed, null when the
		/// current character is not '[', and otherwise an array type. For "[3][4]" the first group
		/// makes a 3-element array of elementType, and the recursive call wraps it in a 4-element
		/// array.
		/// </summary>
		internal static IObjectType CreateArrayType(IObjectType elementType, char[] bFormat, int curIndex)
		{
			if (!elementType.IsResolved)
			{
				throw new CTraceException("Unresolved elementType argument in CArrayType.CreateArrayType");
			}

			if (bFormat == null || curIndex == bFormat.Length)
			{
				return elementType;
			}

			if (bFormat[curIndex] == '[')
			{
				CArrayType arrayType = new CArrayType();
				curIndex++; // Increment past '['

				// Check for '[]' array size syntax
				int lowerValue = 0;
				// A dimension with no numbers, as in "[]" or "[,]", keeps these defaults and is
				// stored as 0..-1.
				int upperValue = -1;
                while (bFormat[curIndex] != ']')
                {
                    // Check for single-number syntax '[x]'
                    if ((bFormat[curIndex] >= '0' && bFormat[curIndex] <= '9') || (bFormat[curIndex] == '-'))
                    {
                        bool Neg = false;
                        if (bFormat[curIndex] == '-')
                        {
                            Neg = true;
                            curIndex++;
                        }

                        while ((bFormat[curIndex] >= '0' && bFormat[curIndex] <= '9'))
                        {
                            lowerValue *= 10;
                            lowerValue += bFormat[curIndex] - '0';
                            curIndex++;
                        }

                        if (Neg)
                        {
                            lowerValue = 0 - lowerValue;
                        }
                        // A single number is a length, not an upper bound: "[5]" gives 0..4 and
                        // "[-2]" gives 0..-3.
                        upperValue = lowerValue - 1;
                        // Only a following ".." keeps the parsed number as the lower bound. For
                        // "[2..5]" lowerValue stays 2, and the upper part below replaces the
                        // provisional upper of 1 with 5.
                        if (bFormat[curIndex] != '.')
                        {
                            lowerValue = 0;
                        }
                    }

                    // Check for double-number syntax '[x..y]'
                    if (bFormat[curIndex] == '.')
                    {
                        curIndex++; // Increment past '.'
                        if (bFormat[curIndex] != '.')
                        {
                            throw new ArgumentException("Argument_BadSigFormat");
                        }
                        curIndex++; // Increment past '.'
                        // If no digits follow "..", upperValue keeps its earlier value, so "[2..]"
                        // is stored as 2..1 and "[..]" as 0..-1.
                        if ((bFormat[curIndex] >= '0' && bFormat[curIndex] <= '9') || (bFormat[curIndex] == '-'))
                        {
                            bool Neg = false;
                            upperValue = 0;
                            if (bFormat[curIndex] == '-')
                            {
                                Neg = true;
                                curIndex++;
                            }
                            while ((bFormat[curIndex] >= '0' && bFormat[curIndex] <= '9'))
                            {
                                upperValue *= 10;
                                upperValue += bFormat[curIndex] - '0';
                                curIndex++;
                            }
                            if (Neg)
                            {
                                upperValue = 0 - upperValue;
                            }
                            // Ordering is checked only in the two-number form: "[5..2]" throws,
                            // while "[-2]" yields 0..-3 as noted above.
                            if (upperValue < lowerValue)
                            {
                                throw new ArgumentException("Argument_BadSigFormat");
                            }
                        }
                    }

                    // Set bounds
                    if (bFormat[curIndex] == ',')
                    {
                        // A comma closes one dimension and resets the defaults, so "[3,4]" records
                        // 0..2 here and 0..3 after the loop.
                        curIndex++;
                        arrayType.SetBounds(lowerValue, upperValue);
                        lowerValue = 0;
                        upperValue = -1;
                    }
                    else if (bFormat[curIndex] != ']')
                    {
                        throw new ArgumentException("Argument_BadSigFormat");
                    }
                }

                // The last dimension is recorded at ']', so every group, even "[]", adds at least
                // one dimension.
                arrayType.SetBounds(lowerValue, upperValue);
                curIndex++; // Increment past ']'
                arrayType.SetElementType(elementType);
                return CreateArrayType(arrayType, bFormat, curIndex);
            }
            return null;
        }

        internal void SetBounds(int lower, int upper)
        {
            // Increase size of array if we've already maxed out
            if (m_nLowerBounds.Length <= m_nDimensions)
            {
                // Capacity doubles from the current count: with one dimension stored the arrays go
                // from 1 slot to 2, then from 2 to 4.
                int[] newLower = new int[m_nDimensions * 2];
                Array.Copy(m_nLowerBounds, newLower, m_nDimensions);
                m_nLowerBounds = newLower;

                int[] newUpper = new int[m_nDimensions * 2];
                Array.Copy(m_nUpperBounds, newUpper, m_nDimensions);
                m_nUpperBounds = newUpper;
            }
            m_nLowerBounds[m_nDimensions] = lower;
            m_nUpperBounds[m_nDimensions] = upper;
            m_nDimensions++;
        }
        
        internal void SetElementType(IObjectType elementType)
        {
            if (elementType == null)
            {
                throw new ArgumentNullException("elementType");
            }
            m_elementType = elementType;
            // The name gets "()" appended to the element's name whatever the dimension count, so a
            // two-dimensional array of a type named T is named "T()".
            m_TypeName = string.Format("{0}()", elementType.TypeName);
            // Resolution is taken from the element type, which CreateArrayType requires to be
            // resolved already.
            m_Resolved = elementType.IsResolved;
        }

		public override METATYPE MetaType
		{
			get { return METATYPE.METATYPE_ARRAY; }
		}

        public IObjectType ElementType
        {
            get { return m_elementType; }
        }

        public int Dim
        {
            get { return m_nDimensions; }
        }

        public int GetLBound(int dim)
        {
            // Indexes 0 to Dim - 1 hold the bounds stored by SetBounds; an index beyond the
            // array's capacity throws ArgumentOutOfRangeException.
            if (dim <= (m_nLowerBounds.Length - 1))
            {
                return m_nLowerBounds[dim];
            }
            else
                throw new ArgumentOutOfRangeException();
        }

        public int GetUBound(int dim)
        {
            if (dim <= (m_nUpperBounds.Length - 1))
            {
                return m_nUpperBounds[dim];
            }
            else
                throw new ArgumentOutOfRangeException();
        }


        internal IObjectType m_elementType;
        internal int m_nDimensions;
        internal int[] m_nLowerBounds;
        internal int[] m_nUpperBounds;
    }
}
