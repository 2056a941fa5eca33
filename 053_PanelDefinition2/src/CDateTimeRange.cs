using System;
using System.Xml;

namespace PanelDefinition2
{
    public class CDateTimeRange : CRestrictionDateTime
    {
        /// <summary>
        /// This class represents a (possibly nullable) restriction dateTime field
        /// </summary>
        public CDateTimeRange(XmlNode restriction)
            : base(restriction)
        {
            m_RestrictionRange = restriction;
            // Min and max are required. A missing attribute or text that cannot be parsed makes
            // DateTime.Parse throw, and the parse uses the current culture.
            m_Min = DateTime.Parse(m_RestrictionRange.GetAttribute("min"));
            m_Max = DateTime.Parse(m_RestrictionRange.GetAttribute("max"));
            // Step defaults to 1 when the attribute is missing or empty. Text that is not a number
            // makes int.Parse throw.
            m_Step = string.IsNullOrEmpty(m_RestrictionRange.GetAttribute("step")) ? 1 : int.Parse(m_RestrictionRange.GetAttribute("step"));
            m_Units = m_RestrictionRange.GetAttributeEnum<DATETIME_UNITS>("stepUnits");
            // Replaces the default set by the base constructor, so a new value starts in range at
            // Min.
            m_DefaultValue = m_Min;
        }

        /// <summary>
        /// Gets the minimum accepted date for this restriction range
        /// </summary>
        public DateTime Min
        {
            get
            {
                return m_Min;
            }
        }

        /// <summary>
        /// Gets the maximum accepted date for this restriction range
        /// </summary>
        public DateTime Max
        {
            get
            {
                return m_Max;
            }
        }

        /// <summary>
        /// Gets the step scale for this value
        /// </summary>
        public int Step
        {
            get
            {
                return m_Step;
            }
        }

        /// <summary>
        /// Gets the unit scale for the step property
        /// </summary>
        public DATETIME_UNITS StepUnits
        {
            get
            {
                return m_Units;
            }
        }

        /// <summary>
        /// Must override from CRestriction
        /// </summary>
        public override RESTRICTION_TYPE Type
        {
            get
            {
                return RESTRICTION_TYPE.RESTRICTION_DATETIME_RANGE;
            }
        }

        /// <summary>
        /// Validates that a date time is between max and min
        /// </summary>
        public override bool Validate(object val)
        {
            if (val is DateTime)
            {
                DateTime dt = (DateTime)val;

                // Both ends are inclusive. Step is not checked, so values between steps pass, and
                // the null date fails unless it lies inside the range.
                return ((dt >= m_Min) && (dt <= m_Max));
            }

            return false;
        }

        protected XmlNode m_RestrictionRange;
        protected DateTime m_Min;
        protected DateTime m_Max;
        protected int m_Step;
        protected DATETIME_UNITS m_Units;
    }

}
