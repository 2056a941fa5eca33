namespace Ace.Messages
{
	/// <summary>
	/// Provides an access mechanism for the build meta.
	/// </summary>
	internal struct MetaBuild
	{
		/// <summary>
		/// The build number.
		/// </summary>
		internal readonly long Build;

		/// <summary>
		/// The current version of the driver.
		/// </summary>
		internal readonly MetaVersion Driver;

		/// <summary>
		/// The current version of the Ace protocol.
		/// </summary>
		internal readonly MetaVersion Protocol;

		/// <summary>
		/// Create a MetaBuild based on the given reader.
		/// </summary>
		/// <param name="reader">The access mechanism for the persisted data.</param>
		internal MetaBuild(ClassicReader reader)
		{
			// The build number is read first, then the driver version and the protocol version,
			// each taking three consecutive longs.
			Build = reader.ReadLong();
			Driver = new MetaVersion(reader);
			Protocol = new MetaVersion(reader);
		}
	}
}
