namespace Ace.Messages
{
	/// <summary>
	/// Provides an access mechanism for the enum meta.
	/// </summary>
	internal struct MetaEnum
	{
		/// <summary>
		/// The number of the items.
		/// </summary>
		internal readonly int NumberOfItems;
		/// <summary>
		/// The index of the items sorted by name.
		/// </summary>
		internal readonly int ItemsSortedByName;

		/// <summary>
		/// The index of the items sorted by value.
		/// </summary>
		internal readonly int ItemsSortedByValue;

		/// <summary>
		/// Create an MetaEnum based on the given reader.
		/// </summary>
		/// <param name="reader">The access mechanism for the persisted data.</param>
		internal MetaEnum(ClassicReader reader)
		{
			// The three values are read in the persisted order: the item count, then the index
			// sorted by name, then the index sorted by value.
			NumberOfItems = reader.ReadInt();
			ItemsSortedByName = reader.ReadInt();
			ItemsSortedByValue = reader.ReadInt();
		}
	}
}
