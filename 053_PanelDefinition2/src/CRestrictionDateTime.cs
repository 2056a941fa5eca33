using System;
using System.Threading;
using System.Xml;

namespace PanelDefinition2
{
    public class CRestrictionDateTime : CRestriction
    {
        /// <summary>
        /// This class represents a (possibly nullable) restriction dateTime field
        /// </summary>
        public CRestrictionDateTime(XmlNode restriction)
        {
            // The node is kept because Nillable reads its attribute every time it is asked.
            m_Restriction = restriction;
            members = m_Restriction.GetAttributeEnum<DATETIME_MEMBERS>("members");
            // The default starts as the shared null date-time. CDateTimeRange replaces it with Min
            // after this base constructor has run.
            m_DefaultValue = (DateTime)NullValue;
        }

        public DATETIME_MEMBERS members { get; set; }

        /// <summary>
        /// Returns a string representation of the date time referenced, in the local culture format
        /// </summary>
        public string DateTimeToString(DateTime dateTime)
        {
            return dateTime.ToString(FormatString);
        }

        /// <summary>
        /// Overrides the CRestriction's default value to provide the datetime's default value
        /// </summary>
        public override object DefaultValue
        {
            get
            {
                return m_DefaultValue;
            }
        }
        /// <summary>
        /// Gets a the localized format string for defining the appropriate dateTime field
        /// </summary>
        protected string LocalizedFormat
        {
            get
            {
                string format = null;
                // Uses the UI culture, so the same value can display differently per thread.
                // Members without a case give a null format, which formats as the general pattern.
                System.Globalization.DateTimeFormatInfo dtfi = System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat;

                switch (members)
                {
                    case DATETIME_MEMBERS.date: format = dtfi.ShortDatePattern; break;
                    case DATETIME_MEMBERS.dateTime: format = dtfi.FullDateTimePattern; break;
                    case DATETIME_MEMBERS.gDay: format = "dd"; break;
                    case DATETIME_MEMBERS.gMonth: format = "MMMM"; break;
                    case DATETIME_MEMBERS.gMonthDay: format = dtfi.MonthDayPattern; break;
                    case DATETIME_MEMBERS.gYear: format = "yyyy"; break;
                    case DATETIME_MEMBERS.gYearMonth: format = dtfi.YearMonthPattern; break;
                    case DATETIME_MEMBERS.time: format = dtfi.ShortTimePattern; break;
                    case DATETIME_MEMBERS.timeLong: format = dtfi.LongTimePattern; break;
                    case DATETIME_MEMBERS.timeSpan: format = string.Format("HH{0}mm", dtfi.TimeSeparator); break;
                    case DATETIME_MEMBERS.timeSpanLong: format = string.Format("HH{0}mm{0}ss", dtfi.TimeSeparator); break;
                    // "HH" is the 24-hour clock, the same as the timeSpan formats use.
                    case DATETIME_MEMBERS.timeHour: format = "HH"; break;
                    case DATETIME_MEMBERS.timeMinute: format = "mm"; break;
                }

                return format;
            }
        }

        /// <summary>
        /// Gets the localized format string based on the members of this restriction
        /// </summary>
        public string FormatString
        {
            get
            {
                return LocalizedFormat;
            }
        }

        /// <summary>
        /// Gets a value indicating if the date type (not including date time) will be output
        /// </summary>
        public bool HasDateMembers
        {
            get
            {
                switch (members)
                {
                    case DATETIME_MEMBERS.date: return true;
                    case DATETIME_MEMBERS.dateTime: return true;
                    case DATETIME_MEMBERS.gDay: return true;
                    case DATETIME_MEMBERS.gMonth: return true;
                    case DATETIME_MEMBERS.gMonthDay: return true;
                    case DATETIME_MEMBERS.gYear: return true;
                    case DATETIME_MEMBERS.gYearMonth: return true;
                    case DATETIME_MEMBERS.time: return false;
                    case DATETIME_MEMBERS.timeLong: return false;
                    case DATETIME_MEMBERS.timeSpan: return false;
                    case DATETIME_MEMBERS.timeSpanLong: return false;
                    case DATETIME_MEMBERS.timeHour: return false;
                    case DATETIME_MEMBERS.timeMinute: return false;

                    // Any member outside the listed values throws instead of returning a guess.
                    default: throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if this field is nillable.  If it is,
        /// CDateTimeEdit and CDateTimeDetail will automatically provide a checkbox 
        /// </summary>
        public bool Nillable
        {
            get
            {
                return m_Restriction.GetAttributeBool("nillable");
            }
        }

        /// <summary>
        /// Gets an object value indicating the Null value from this restriction
        /// </summary>
        public override object NullValue
        {
            get
            {
                return Null;
            }
        }

        /// <summary>
        /// An implementation of CRestriction's type
        /// </summary>
        public override RESTRICTION_TYPE Type
        {
            get
            {
                return RESTRICTION_TYPE.RESTRICTION_DATETIME;
            }
        }

        /// <summary>
        /// An implementation of CRestriction's validation
        /// DateTime min val is the null value for datetimes
        /// </summary>
        public override bool Validate(object value)
        {
            // Any DateTime passes, including the null value; there is no range check here.
            return value is DateTime;
        }

        public override string DisplayValue(object value)
        {
            // The "Off" marker is used only when the field is nillable; otherwise the null date is
            // formatted like any other date.
            if (Nillable && IsNullDateTime(value))
                return "Off";

            return Convert.ToDateTime(value).ToString(FormatString);
        }

        public override object CellValue(object value)
        {
            if (Nillable && IsNullDateTime(value))
                return "Off";

            return Convert.ToDateTime(value);
        }

        private bool IsNullDateTime(object value)
        {
            DateTime dt;

            // Strings that parse as dates are also recognized as null, so a null value that has
            // been round-tripped through text still shows as "Off".
            if (Validate(value))
                return Null.CompareTo(value) == 0;
            else if (DateTime.TryParse(Convert.ToString(value), out dt))
                return Null.CompareTo(dt) == 0;
            else return false;
        }

        /// <summary>
        /// Gets an object value the null/nillable dateTime value representation - returned from the service if the datetime is set to operational
        /// </summary>
        public static DateTime Null
        {
            get
            {
                return (DateTime)CSimpleDataType.NullValue("dateTime");
            }
        }

        protected XmlNode m_Restriction;
        protected DATETIME_MEMBERS m_Members;
        protected DateTime m_DefaultValue;
    }
}
