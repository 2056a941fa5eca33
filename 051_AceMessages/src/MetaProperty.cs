using System;

namespace Ace.Messages
{
	/// <summary>
	/// Provides an access mechanism for the property meta information.
	/// </summary>
	internal sealed class MetaProperty
	{
		/// <summary>
		/// Only bit 0 of the flags, the obsolete marker, is interpreted.
		/// </summary>
		private const int FlagsObsolete = 0x00000001;

		/// <summary>
		/// The index of the type definition().
		/// </summary>
		internal readonly int TypeId;

		/// <summary>
		/// The index of the data().
		/// </summary>
		internal readonly int DataId;

		/// <summary>
		/// The index of the enable filter().
		/// </summary>
		internal readonly int EnableId;

		/// <summary>
		/// The index of the nullification filter().
		/// </summary>
		internal readonly int NullifId;

		/// <summary>
		/// The index of the validator().
		/// </summary>
		internal readonly int ValidId;

		/// <summary>
		/// The index of the contact event property action(s).
		/// </summary>
		internal readonly int ActionsId;

		/// <summary>
		/// The args to use.
		/// </summary>
		private readonly int flags;

		/// <summary>
		/// Create an MetaProperty based on the given reader.
		/// </summary>
		/// <param name="reader">The access mechanism for the persisted data.</param>
		internal MetaProperty(ClassicReader reader)
		{
			// Unlike MetaMessage, the flags come first here. The read order must match the
			// persisted layout.
			flags = reader.ReadInt();
			TypeId = reader.ReadInt();
			DataId = reader.ReadInt();
			EnableId = reader.ReadInt();
			NullifId = reader.ReadInt();
			ValidId = reader.ReadInt();
			ActionsId = reader.ReadInt();
		}

		/// <summary>
		/// True if the property is obsolete.
		/// </summary>
		internal bool Obsolete
		{
			get
			{
				return (flags & FlagsObsolete) != 0;
			}
		}
	}
}
