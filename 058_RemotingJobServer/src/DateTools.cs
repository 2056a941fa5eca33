/*
 * Treats midnight on 1 January 1753 as a null-date marker, with one method building it and one
 * testing for it, and formats a time as hour and minute.
 */
using System;
using System.CodeDom.Compiler;

namespace RemotingJobServer
{
	/// <summary>
	/// Helper functions for working with dates in .NET.
	/// </summary>
	public class DateTools
	{
		public DateTools()
		{
		}
		public static bool IsNullDateTime(object var)
		{
			DateTime tDate = new DateTime(1753, 1, 1, 0, 0, 0);
			// A DateTime argument that is not the marker gives false, a null argument compares as
			// greater and also gives false, and any other type makes CompareTo throw.
			return (tDate.CompareTo(var) == 0);
		}

		public static DateTime ConvertToNullDateTime()
		{
			return new DateTime(1753, 1, 1, 0, 0, 0);
		}

		public static string ConvertTimeToString(object var)
		{
			DateTime dtValue = Convert.ToDateTime(var);
			// The parts are not zero-padded, so 09:05 becomes "9:5".
			return dtValue.Hour.ToString() + ":" + dtValue.Minute.ToString();
		}

	}

}
