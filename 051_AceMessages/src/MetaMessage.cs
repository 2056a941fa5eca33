using System;

using Ace.Utilities;

namespace Ace.Messages
{
	/// <summary>
	/// Provides an access mechanism for the message meta information.
	/// </summary>
	internal sealed class MetaMessage
	{
		/// <summary>
		/// Only bit 0 of the flags is interpreted. It marks the message obsolete.
		/// </summary>
		private const int FlagsObsolete = 0x00000001;

		/// <summary>
		/// The natural number of the sms message itself.
		/// </summary>
		internal readonly int TextId;

		/// <summary>
		/// The transmissions direction of the contact event.
		/// </summary>
		internal readonly EnumDirection Type;

		/// <summary>
		/// The id of the sms packet(s).
		/// </summary>
		internal readonly int PacketsId;

		/// <summary>
		/// The id of the sms property(s).
		/// </summary>
		internal readonly int PropsId;

		/// <summary>
		/// The index of the contact event validator.
		/// </summary>
		internal readonly int ValidId;

		/// <summary>
		/// The index of the contact event action(s).
		/// </summary>
		internal readonly int ActionsId;

		/// <summary>
		/// The params to use.
		/// </summary>
		private readonly int flags;

		/// <summary>
		/// Create an MetaMessage based on the given reader.
		/// </summary>
		/// <param name="reader">The access mechanism for the persisted data.</param>
		internal MetaMessage(ClassicReader reader)
		{
			// The read order must match the persisted layout: text id, flags, direction, then the
			// packet, property, validator and action indexes.
			TextId = reader.ReadInt();
			flags = reader.ReadInt();
			Type = EnumDirection.ClassicValueOf(reader.ReadInt());
			PacketsId = reader.ReadInt();
			PropsId = reader.ReadInt();
			ValidId = reader.ReadInt();
			ActionsId = reader.ReadInt();
		}

		/// <summary>
		/// True if the message is obsolete.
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
