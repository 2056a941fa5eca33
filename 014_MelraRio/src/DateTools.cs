using System;

namespace MelraRio
{
	/// <summary>
	/// The null date the grid controls use: 1 Jan 1753 00:00:00 stands for "no date".
	/// </summary>
	public class DateTools
	{
		public static readonly DateTime NULLDATE_1JAN1753 = new DateTime(1753, 1, 1, 0, 0, 0);

		/// <summary>
		/// True only for a boxed DateTime equal to NULLDATE_1JAN1753; false for null and for any
		/// other type, since the calendar cell passes cell values of any type.
		/// </summary>
		public static bool IsNullDateTime(object value)
		{
			return (value is DateTime) && ((DateTime)value == NULLDATE_1JAN1753);
		}
	}
}
