using System;
using System.Text;

using Ace.Utilities;

namespace Ace.Messages
{
	/// <summary>
	/// Provides an access mechanism for the version meta.
	/// </summary>
	internal struct MetaVersion
	{
		/// <summary>
		/// The major value.
		/// </summary>
		private readonly long major;

		/// <summary>
		/// The minor value.
		/// </summary>
		private readonly long minor;

		/// <summary>
		/// The patch value.
		/// </summary>
		private readonly long patch;

		/// <summary>
		/// Create a MetaVersion based on the given reader.
		/// </summary>
		/// <param name="reader">The access mechanism for the persisted data.</param>
		internal MetaVersion(ClassicReader reader)
		{
			// Read as three consecutive longs in major, minor, patch order.
			major = reader.ReadLong();
			minor = reader.ReadLong();
			patch = reader.ReadLong();
		}

		/// <summary>
		/// Gets a string representation of this instance.
		/// </summary>
		/// <returns>A string representation of this instance.</returns>
		public override String ToString()
		{
			// Formats as major.minor.patch, for example 1.4.0.
			return new StringBuilder()
				.Append(major)
				.Append('.')
				.Append(minor)
				.Append('.')
				.Append(patch)
				.ToString();
		}
	}
}
