/*
 * Compares dotted version strings with System.Version, using only as many fields as the shorter
 * operand has. IsCompatibleVersion applies an optional exact match, then an optional inclusive
 * minimum and maximum. Empty criteria are skipped, but an empty actual version throws
 * ArgumentNullException from GetFieldCount.
 */
using System;
using System.Linq;
namespace CommonTools
{
	/// <summary>
	/// Class for version comparison
	/// </summary>
	public class VersionHelper
	{
		/// <summary>
		/// Check if the actual version matches the criteria given
		/// </summary>
		/// <param name="actualVersion"></param>
		/// <param name="onlyVersionAllowed">Exact version that will be sussesfully matched</param>
		/// <param name="minVersion">minimum acceptable version that will be succsfully matched</param>
		/// <param name="maxVersion">maximum acceptable version that will be succsfully matched</param>
		/// <returns></returns>
		public static bool IsCompatibleVersion(string actualVersion, string onlyVersionAllowed, string minVersion, string maxVersion)
		{
			// The exact check trims both sides to the shorter field count, so an actual "2.1.5"
			// matches an exact "2.1".
			int fieldCount = GetFieldCount(actualVersion);

			if (!string.IsNullOrEmpty(onlyVersionAllowed))
			{
				fieldCount = Math.Min(fieldCount, GetFieldCount(onlyVersionAllowed));

				if (VersionTryParse(actualVersion, fieldCount).CompareTo(VersionTryParse(onlyVersionAllowed, fieldCount)) != 0)
					return false;
			}

			// One field count serves both bounds. With actual "3.2.1", min "3" and max "3.5", the
			// comparison uses one field, so 3 lies within 3 to 3.
			fieldCount = GetFieldCount(actualVersion);
			if (!string.IsNullOrEmpty(minVersion))
				fieldCount = Math.Min(fieldCount, GetFieldCount(minVersion));
			if (!string.IsNullOrEmpty(maxVersion))
				fieldCount = Math.Min(fieldCount, GetFieldCount(maxVersion));

			if (!string.IsNullOrEmpty(minVersion) && VersionTryParse(actualVersion, fieldCount).CompareTo(VersionTryParse(minVersion, fieldCount)) < 0)
				return false;

			if (!string.IsNullOrEmpty(maxVersion) && VersionTryParse(actualVersion, fieldCount).CompareTo(VersionTryParse(maxVersion, fieldCount)) > 0)
				return false;

			return true;
		}

		public static int VersionCompare(string version1, string version2, int fieldCount)
		{
			fieldCount = Math.Min(fieldCount, Math.Min(GetFieldCount(version1), GetFieldCount(version2)));
			return VersionTryParse(version1, fieldCount).CompareTo(VersionTryParse(version2, fieldCount));
		}

		/// <summary>
		/// Version needs at least two fields, hence the appended .0. Text that fails to parse, or
		/// has more than four fields, becomes 0.0 and sorts below real versions.
		/// </summary>
		private static Version VersionTryParse(string version, int fieldCount)
		{
			if (GetFieldCount(version) == 1)
				version += ".0";

			try
			{
				if (fieldCount == 1)
					return new Version(new Version(version).Major, 0);
				return new Version(new Version(version).ToString(fieldCount));
			}
			catch (Exception) { }

			return new Version();
		}

		/// <summary>
		/// Counts the dots plus one, so "1.2.3" gives 3.
		/// </summary>
		private static int GetFieldCount(string version)
		{
			if (string.IsNullOrEmpty(version))
				throw new ArgumentNullException();

			int count = 1;

			int index = -1;

			do
			{
				index = version.IndexOf(".", index + 1);
				if (index < 0)
					break;
				count += 1;
			} while (index >= 0);

			return count;
		}
	}
}
