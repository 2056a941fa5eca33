/*
 * Describes which parts of a DateTime a value carries and formats it with a pattern taken from the
 * current UI culture. Its settings come from the members and nillable attributes of a
 * RestrictionDateTime element, and CDateTimeRange reuses that attribute reader and adds bounds.
 * When nillable, a value equal to the shared date-time null value becomes "Off" in both the
 * display string and the cell value. Any other value is converted to DateTime and formatted.
 */
using System;

namespace PanelDefinition {
    internal class CRestrictionDateTime:CRestriction, IDateTimeRestriction  {

        /// <summary>
        /// A new instance shows time only, is not nillable and defaults to the null date-time.
        /// </summary>
        public CRestrictionDateTime() 
        {
            m_Members = DATETIME_MEMBERS.time;
            m_DefaultValue = (DateTime)NullValue;
            m_Nillable = false;
        }
        // properties
        /// <summary>time, date, dateTime, gDay, gMonth, gMonthDay, gYear, gYearMonth, timeSpan</summary>
        public  DATETIME_MEMBERS members 
        {
            get{ return m_Members; }
            set{ m_Members = value; }
        }

        /// <summary>
        /// Read on every call, so a later change to the thread's UI culture changes the output. A
        /// members value without a case leaves the format null, which DateTime.ToString treats as
        /// the general format. The span cases use the culture's time separator, so a separator of
        /// "." gives "HH.mm".
        /// </summary>
        protected string LocalizedFormat
        {
            get{
                string sFormat = null;
                System.Globalization.DateTimeFormatInfo info = System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat;
                switch( members ){
                    case DATETIME_MEMBERS.date:           sFormat = info.ShortDatePattern; break;
                    case DATETIME_MEMBERS.dateTime:     sFormat = info.FullDateTimePattern; break;
                    case DATETIME_MEMBERS.gDay:           sFormat = "dd"; break;
                    case DATETIME_MEMBERS.gMonth:       sFormat = "MMMM"; break;
                    case DATETIME_MEMBERS.gMonthDay: sFormat = info.MonthDayPattern; break;
                    case DATETIME_MEMBERS.gYear:           sFormat = "yyyy"; break;
                    case DATETIME_MEMBERS.gYearMonth: sFormat = info.YearMonthPattern; break;
                    case DATETIME_MEMBERS.time:           sFormat = info.ShortTimePattern; break;
                    case DATETIME_MEMBERS.timeLong:     sFormat = info.LongTimePattern; break;
                    case DATETIME_MEMBERS.timeSpan:     sFormat = $"HH{info.TimeSeparator}mm"; break;
                    case DATETIME_MEMBERS.timeSpanLong: sFormat = $"HH{info.TimeSeparator}mm{info.TimeSeparator}ss"; break;
                    // "HH" is the 24-hour clock, the same as used for spans above.
                    case DATETIME_MEMBERS.timeHour:     sFormat = "HH"; break;
                    case DATETIME_MEMBERS.timeMinute:   sFormat = "mm"; break;
                }
                return sFormat;
            }
        }
        public string FormatString
        {
            get{ return LocalizedFormat; }
        }
        /// <summary>
        /// Only date, dateTime and the g-prefixed members count as carrying a date. A value outside
        /// the listed members throws CTraceException.
        /// </summary>
        public bool HasDateMembers
        {
            get{
                switch( members ){
                    case DATETIME_MEMBERS.date:           return true;
                    case DATETIME_MEMBERS.dateTime:     return true;
                    case DATETIME_MEMBERS.gDay:           return true;
                    case DATETIME_MEMBERS.gMonth:       return true;
                    case DATETIME_MEMBERS.gMonthDay: return true;
                    case DATETIME_MEMBERS.gYear:           return true;
                    case DATETIME_MEMBERS.gYearMonth: return true;
                    case DATETIME_MEMBERS.time:           return false;
                    case DATETIME_MEMBERS.timeLong:     return false;
                    case DATETIME_MEMBERS.timeSpan:
                    case DATETIME_MEMBERS.timeSpanLong: return false;
                    case DATETIME_MEMBERS.timeHour:     return false;
                    case DATETIME_MEMBERS.timeMinute:   return false;
                    default:throw new CTraceException();
                }
            }
        }
        public bool Nillable{get{return m_Nillable; }}

        public override object NullValue {get{return Null; }}
        DateTime IDateTimeRestriction.NullValue{ get{ return (DateTime)NullValue; } }
        /// <summary>
        /// Shared by every instance and taken from CSimpleDataType for "dateTime". IsNullDateTime
        /// compares values against it.
        /// </summary>
        public static DateTime Null{ get{ return (DateTime)CSimpleDataType.NullValue("dateTime"); } }

        /// <summary>formats a DateTime with the restriction's format string</summary>
        /// <param name="dateTime"></param>
        /// <returns>the formatted value</returns>
        public string DateTimeToString( DateTime dateTime )
        {
            return dateTime.ToString( FormatString );
        }

                                    

        //----
        //  xml
        //----
        public virtual void LoadXml( System.Xml.XmlTextReader xmlRdr )
        {
            LoadXmlRestrictionDateTime( xmlRdr );
        }
        protected void LoadXmlRestrictionDateTime( System.Xml.XmlTextReader xmlRdr )
        {
            if( xmlRdr.NodeType != System.Xml.XmlNodeType.Element   ){
                throw new XmlNodeHandlerArgumentException("LoadXmlRestrictionDateTime", xmlRdr );
            }
            if( ! ( xmlRdr.Name == "RestrictionDateTime"   ) ){
                throw new XmlNodeHandlerArgumentException("LoadXmlRestrictionDateTime", xmlRdr );
            }
            LoadXmlRestrictionDateTimeAttributes( xmlRdr );
            // Loading always resets the default to the null date-time, whatever it held before.
            m_DefaultValue = (DateTime)NullValue;
        }
        protected void LoadXmlRestrictionDateTimeAttributes( System.Xml.XmlTextReader xmlRdr )
        {
            string sValue = null;
            string sName = "members";
            sValue = xmlRdr.GetAttribute( sName );
            // members is required, and Enum.Parse throws on a missing or unknown name. nillable
            // falls back to false.
            members = (DATETIME_MEMBERS)System.Enum.Parse( typeof( DATETIME_MEMBERS ), sValue );
            sName = "nillable";
            sValue = xmlRdr.GetAttribute( sName );
            m_Nillable = ( sValue == null )?false:Boolean.Parse( sValue );
        }

    #region IRestriction Members

        public override object DefaultValue
        {
            get{ return m_DefaultValue; }
        }

        public override RESTRICTION_TYPE Type
        {
            get { return RESTRICTION_TYPE.RESTRICTION_DATETIME; }
        }

        public override bool Validate(object val)
        {
            return val is DateTime;
        }
        /// <summary>
        /// A value that is not a DateTime, such as a date string, goes through Convert.ToDateTime
        /// before it is formatted.
        /// </summary>
        public override string DisplayValue( object value)
        { 
            if( Nillable && IsNullDateTime( value ) ){
                return "Off";
            }
            return Convert.ToDateTime( value ).ToString( FormatString ); 
        }
        /// <summary>
        /// Returns either the string "Off" or a DateTime object, so callers must handle both types.
        /// </summary>
        public override object CellValue(object value)
        { 
            if( Nillable && IsNullDateTime( value ) ){
                return "Off";
            }
            return Convert.ToDateTime( value ); 
        }
        /// <summary>
        /// A DateTime is compared directly. Anything else is turned into text and parsed, so a
        /// string that parses to the null date-time also counts as null.
        /// </summary>
        private bool IsNullDateTime( object value )
        {
            DateTime nullValue = (DateTime)NullValue;
            DateTime date;
            if( value is DateTime ){
                return nullValue.CompareTo( value ) == 0;
            }else if( DateTime.TryParse(value.ToString(), out date ) && nullValue.CompareTo( date ) == 0 ){
                return true;
            }
            return false;
        }


    #endregion

        //  data members
        protected DATETIME_MEMBERS m_Members;
        protected DateTime m_DefaultValue;
        protected bool m_Nillable;
    }  // CRestrictionDateTime
}
