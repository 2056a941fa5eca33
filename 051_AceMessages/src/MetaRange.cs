namespace Ace.Messages
{
	/// <summary>
	/// Provides an access mechanism for the range meta information.
	/// </summary>
	internal struct MetaRange
	{
		/// <summary>
		/// The minimum native value.
		/// </summary>
		internal readonly long MinimumRawValue;

		/// <summary>
		/// The maximum native value.
		/// </summary>
		internal readonly long MaximumRawValue;

		/// <summary>
		/// The mask on the stored value.
		/// </summary>
		internal readonly long Offset;

		/// <summary>
		/// Create a MetaRange based on the given reader.
		/// </summary>
		/// <param name="reader">The access mechanism for the persisted data.</param>
		internal MetaRange(ClassicReader reader)
		{
			// The three longs are read in persisted order: minimum, maximum, then offset.
			MinimumRawValue = reader.ReadLong();
			MaximumRawValue = reader.ReadLong();
			Offset = reader.ReadLong();
		}
	}
}
