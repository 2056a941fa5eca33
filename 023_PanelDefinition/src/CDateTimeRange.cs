/*
 * Restricts a DateTime value to an inclusive span between a minimum and a maximum, with a step
 * given as a count and a unit. The span is read from a RestrictionDateTimeRange element. The base
 * class loads the shared date-time attributes, then min, max, step and stepUnits are parsed and
 * passed to SetRange. SetRange stores them only after TestRange accepts them.
 */
using System;

namespace PanelDefinition {
    internal class CDateTimeRange:CRestrictionDateTime,IDateTimeRange, IDateTimeRestriction, ICloneable  {

        public CDateTimeRange() 
        {
            // Until SetRange runs, both bounds hold the date-time null value from the base class,
            // so Validate accepts only that exact value.
            m_Min = (DateTime)NullValue;
            m_Max = (DateTime)NullValue;
            m_tsStep = new TimeSpan();
            m_Step = 0;
            m_Units = DATETIME_UNITS.minutes;
            m_DefaultValue = m_Min;
        }

        /// <summary>
        /// Turns a step count into a TimeSpan, where a year counts as 365 days, so step 2 in years
        /// gives 730 days. Any unit value without a case raises InvalidValueRestrictionsException.
        /// </summary>
        protected TimeSpan CalcTimeSpan( int step, DATETIME_UNITS stepUnits )
        {
            TimeSpan tsRVal;
            switch( stepUnits ){
                case DATETIME_UNITS.years:		tsRVal = new TimeSpan( (step * 365), 0, 0, 0, 0 ); break;
                case DATETIME_UNITS.days:		    tsRVal = new TimeSpan( step, 0, 0, 0, 0 ); break;
                case DATETIME_UNITS.hours:		tsRVal = new TimeSpan( 0, step, 0, 0, 0 ); break;
                case DATETIME_UNITS.minutes:		tsRVal = new TimeSpan( 0, 0, step, 0, 0 ); break;
                case DATETIME_UNITS.seconds:		tsRVal = new TimeSpan( 0, 0, 0, step, 0 ); break;
                case DATETIME_UNITS.milliSeconds:	tsRVal = new TimeSpan( 0, 0, 0, 0, step ); break;
                default:	throw new InvalidValueRestrictionsException( "CDateTimeRange" );
            }
            return tsRVal;
        }
        /// <summary>
        /// Either every field changes or none does, because TestRange throws before any assignment
        /// when the range is rejected. The default value is reset to the new minimum.
        /// </summary>
        protected void SetRange( DateTime min, DateTime max, int step, DATETIME_UNITS units )
        {
            if( TestRange( min, max, step, units ) ){
                m_Min = min;
                m_Max = max;
                m_Step = step;
                m_tsStep = CalcTimeSpan( step, units );
                m_Units = units;
                m_DefaultValue = m_Min;
            }
        }
        /// <summary>
        /// Never returns false. A range passes when min is strictly before max and at least one
        /// step fits, and otherwise it throws. Example: min 10:00, max 10:30 and a 15 minute step
        /// reach 10:15 and pass, while a 45 minute step reaches 10:45 and throws.
        /// </summary>
        protected bool TestRange( DateTime min, DateTime max, int step, DATETIME_UNITS units )
        {
            TimeSpan timeSpan = CalcTimeSpan( step, units );
            if( ( min < max ) && ( max >= ( min + timeSpan ) ) ){
                return true;
            }
            throw new InvalidValueRestrictionsException( "CDateTimeRange" );
        }

        //=============================   XML   ================================
        public override void LoadXml( System.Xml.XmlTextReader xmlRdr )
        {
            LoadXmlDateTimeRange( xmlRdr );
        }
        /// <summary>
        /// The members and nillable attributes are read before the range attributes. The default
        /// value ends as the minimum set by SetRange.
        /// </summary>
        protected void LoadXmlDateTimeRange( System.Xml.XmlTextReader xmlRdr )
        {
            if( xmlRdr.NodeType != System.Xml.XmlNodeType.Element   ){
                throw new XmlNodeHandlerArgumentException("LoadXmlDateTimeRange", xmlRdr );
            }
            if( ! ( xmlRdr.Name == "RestrictionDateTimeRange" ) ){
                throw new XmlNodeHandlerArgumentException("LoadXmlDateTimeRange", xmlRdr );
            }
            LoadXmlRestrictionDateTimeAttributes( xmlRdr );
            LoadXmlDateTimeRangeAttributes( xmlRdr );
        }
        protected void LoadXmlDateTimeRangeAttributes( System.Xml.XmlTextReader xmlRdr )
        {
            string sValue = null;
            string sName = null;
            sName = "min";
            sValue = xmlRdr.GetAttribute( sName );
            DateTime tMin = DateTime.Parse( sValue );
            sName = "max";
            sValue = xmlRdr.GetAttribute( sName );
            DateTime tMax = System.DateTime.Parse( sValue );
            sName = "step";
            sValue = xmlRdr.GetAttribute( sName );
            // Only step has a fallback, which is 1. A missing min, max or stepUnits makes its
            // parse call throw.
            int iStep = ( sValue == null )?1:Int32.Parse( sValue );
            sName = "stepUnits";
            sValue = xmlRdr.GetAttribute( sName );
            SetRange( tMin, tMax, iStep, (DATETIME_UNITS)System.Enum.Parse( typeof( DATETIME_UNITS ), sValue ) );
        }

        //----------------  IDateTimeRange  ------------------

        DateTime IDateTimeRange.min{ get{ return m_Min; } }
        DateTime IDateTimeRange.max{ get{ return m_Max; } }
        int IDateTimeRange.step { get{ return m_Step; } }
        DATETIME_UNITS IDateTimeRange.stepUnits{ get{ return m_Units; } }

        //---------------  IRestriction  -------------

        public override RESTRICTION_TYPE Type
        {
            get { return RESTRICTION_TYPE.RESTRICTION_DATETIME_RANGE; }
        }

        /// <summary>
        /// Bounds are inclusive and the step is not checked, so any DateTime from min to max
        /// passes. A value of any other type fails.
        /// </summary>
        public override bool Validate(object val)
        {
            if( val is DateTime ){
                DateTime date = (DateTime)val;
                return ( date >= m_Min ) && ( date <= m_Max );
            }
            return false;
        }

        //  data members
        protected DateTime m_Min;
        protected DateTime m_Max;
        protected int m_Step;
        protected TimeSpan m_tsStep;
        protected DATETIME_UNITS m_Units;
    }
}
