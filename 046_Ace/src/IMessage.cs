using System;
using System.IO;

namespace Ace
{
	/// <summary>Represents a specific property status.</summary>
	public enum PropertyStatus
	{
		/// <summary>Value exists and can be used.</summary>
		Ok = 0,
		Present = Ok,
		Valid = Ok,
		Correct = Ok,
		Ready = Ok,
		Normal = Ok,
		IsSupported = Ok,

		/// <summary>Value exists but can't be used. The reason depends on driver's implementation.</summary>
		Disabled = 1,
		NotEnabled = Disabled,
		
		/// <summary>Value doesn't exist.</summary>
		Invalid = 2,
		NotValid = Invalid,
		Incorrect = Invalid,
		Conditional = Invalid,
		Incomplete = Invalid,
		Absent = Invalid,
		NotFound = Invalid,
		Empty = Invalid,
		NoData = Invalid,
		Unavailable = Invalid,
	}
	
	/// <summary>Represents a message. Can only be created by the associated factory.</summary>
	/// <remarks>
	/// All methods throw only the following exceptions:
	/// 
	/// - ArgumentException / ArgumentNullException == the passed data aren't valid for this method.
	/// - IndexOutOfRangeException == the passed data are valid, but point to a nonexistent data.
	/// - InvalidOperationException == the object is invalid, or the operation isn't supported by message's id.
	/// - System.IO.IOException / System.IO.EndOfStreamException == input/output stream errors.
	/// </remarks>
	public interface IMessage
	{
		/// <summary>Returns the parent message factory.</summary>
		IMessageFactory Factory { get; }
		
		/// <summary>Gets a messages count, which can be increased but only when creating a message, or when
		/// loading or assigning a message. All messages from 0 up to Count exist.
		/// When decreasing a value Count = n, all messages from n up to Count are destroyed.
		/// It never affects messages below Count. A remark for developers: to make drivers' messages
		/// be consistent for random accessing in parallel (this library supports it), preallocate
		/// all their internal tables. In the case of decreasing Count, don't destroy resources but
		/// just update internal Count value to the actual one. This way, at least the first Count messages
		/// for reading, parsing or assigning will work. Failing counting is not possible this way, but
		/// in managed languages exceptions would be used anyway.</summary>
		int Count { get; set; }
		
		/// <summary>Gets the message information. It can't be null.</summary>
		IMessageInfo Info { get; }
		
		/// <summary>Gets a value indicating whether a message is valid. E.g. could have all its content validated.</summary>
		bool Valid { get; }

		/// <summary>Returns a property by its type and index. Arrays have indices 0..n-1.
		/// If a value is not found or the {type, index} isn't supported, returns null (but never $id value).
		/// If one of values is supported by a driver but currently unavailable (e.g. random protocol message
		/// identifier), returns a string equal to the type ("$ax").
		/// In a case of invalid message, most probably it will return null.</summary>
		object GetProperty(string id, int index, object aux);

		/// <summary>Sets a property.</summary>
		void SetProperty(string id, int index, object value);

		/// <summary>Returns status of a message property. It can be useful when e.g. checking
		/// whether a message can be used for sending.</summary>
		PropertyStatus GetPropertyStatus(string id, int index);
	}
}
