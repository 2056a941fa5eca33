namespace Ace.Messages
{
	/// <summary>
	/// Provides an access mechanism for the packet meta information.
	/// </summary>
	internal struct MetaPacket
	{
		/// <summary>
		/// The index of the segment containing the fragment content.
		/// </summary>
		internal readonly int HLen;

		/// <summary>
		/// The read filter data mask.
		/// </summary>
		internal readonly int DLen;

		/// <summary>
		/// The write filter data mask.
		/// </summary>
		internal readonly int FLen;

		/// <summary>
		/// The index of the fragment data.
		/// </summary>
		internal readonly int DataId;

		/// <summary>
		/// Create an MetaPacket based on the given reader.
		/// </summary>
		/// <param name="reader">The access mechanism for the persisted data.</param>
		internal MetaPacket(ClassicReader reader)
		{
			// The four ints are read in persisted order. Changing the order shifts every later
			// field.
			HLen = reader.ReadInt();
			DLen = reader.ReadInt();
			FLen = reader.ReadInt();
			DataId = reader.ReadInt();
		}
	}
}
