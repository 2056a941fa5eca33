/*
 * Lists the parts a date/time value can carry (DATETIME_MEMBERS, 0 to 12) and the units a step can
 * be counted in (DATETIME_UNITS, 0 to 6). IDateTimeRestriction describes how a restricted value is
 * formatted, which members it holds and how nil is represented. IDateTimeRange adds a min and max
 * bound and a step measured in one of those units.
 */
using System;

namespace PanelDefinition
{
   public enum DATETIME_MEMBERS
   {
      date = 0,
      time = 1,
      timeLong = 2,
      timeSpan = 3,
      timeSpanLong = 4,
      timeHour = 5,
      timeMinute = 6,
      dateTime = 7,
      gYear = 8,
      gYearMonth = 9,
      gMonth = 10,
      gMonthDay = 11,
      gDay = 12
   }

   public enum DATETIME_UNITS
   {
      years = 0,
      months = 1,
      days = 2,
      hours = 3,
      minutes = 4,
      seconds = 5,
      milliSeconds = 6
   }

   //
   // Restriction of a Date/Time value
   //
   public interface IDateTimeRestriction
   {
      string DateTimeToString(DateTime dateTime);
      string FormatString { get; }
      bool HasDateMembers { get; }
      DATETIME_MEMBERS members { get; }
      bool Nillable { get; }
      DateTime NullValue { get; }
   }

   //
   // Date/Time Range with a step in the given units
   //
   public interface IDateTimeRange : IDateTimeRestriction
   {
      DateTime min { get; }
      DateTime max { get; }
      int step { get; }
      DATETIME_UNITS stepUnits { get; }
   }
}
