/*
 * Holds message factories keyed by CA service, accepting only factories whose driver protocol type
 * was given at creation. The dictionary is never changed after it is published. Add and Remove
 * build a copy and swap it in with Interlocked.CompareExchange, retrying when another thread
 * swapped first. Readers take the current reference and work on a stable snapshot, and a null
 * reference means empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Ace.CA
{
	/// <summary>Thread-safe collection of input message factories.</summary>
	/// <threadsafety instance="true"/>
	internal sealed class MessageFactories : ICollection<IMessageFactory>
	{
		#region fields

		private readonly int[] protocolTypes;

		private IDictionary<CAService, IMessageFactory> data;

		#endregion

		#region constructors

		/// <summary>Creates an empty factory collection object.</summary>
		/// <param name="protocolTypes">List of valid protocol types.</param>
		private MessageFactories(params int[] protocolTypes)
		{
			// The protocol types are copied and sorted so that IsProtocolValid can binary search
			// them.
			this.protocolTypes = (int[])protocolTypes.Clone();
			Array.Sort(this.protocolTypes);
		}

		#endregion

		#region ICollection<IMessageFactory> Member

		int ICollection<IMessageFactory>.Count
		{
			get
			{
				// The field is read once, so the null check and Count use the same snapshot.
				var result = data;
				return result==null ? 0 : result.Count;
			}
		}

		bool ICollection<IMessageFactory>.IsReadOnly
		{
			get {return false;}
		}

		void ICollection<IMessageFactory>.Add(IMessageFactory messageFactory)
		{
			// get and check parameters
			var service = CheckAndGetService(messageFactory);

			// add item
			var isAddDone = false;
			while (!isAddDone)
			{
				var prevValue = data;
				var newValue = prevValue!=null ? new Dictionary<CAService, IMessageFactory>(prevValue) : new Dictionary<CAService, IMessageFactory>();
				// Dictionary.Add throws on a service that is already present, so a second factory
				// for the same service is refused and data stays unchanged.
				newValue.Add(service, messageFactory);
				var actValue = Interlocked.CompareExchange(ref data, newValue, prevValue);
				// If another thread published first, the loop rebuilds the copy from the newer
				// dictionary.
				isAddDone = ReferenceEquals(prevValue, actValue);
			}
		}

		void ICollection<IMessageFactory>.Clear()
		{
			// Publishing null gives the same state as a newly created collection.
			data = null;
		}

		bool ICollection<IMessageFactory>.Contains(IMessageFactory messageFactory)
		{
			var service = CheckAndGetService(messageFactory);

			var result = data;
			// This matches only when the factory is stored under its own service, not merely
			// present under some key.
			return result!=null && result.Contains(new KeyValuePair<CAService, IMessageFactory>(service, messageFactory));
		}

		void ICollection<IMessageFactory>.CopyTo(IMessageFactory[] array, int arrayIndex)
		{
			var result = data;
			if (result!=null)
				result.Values.CopyTo(array, arrayIndex);
		}

		bool ICollection<IMessageFactory>.Remove(IMessageFactory messageFactory)
		{
			// generate new value
			var item = new KeyValuePair<CAService, IMessageFactory>(CheckAndGetService(messageFactory), messageFactory);

			// remove item
			var isRemoveDone = false;
			while (!isRemoveDone)
			{
				var prevValue = data;
				if (prevValue == null)
					return false;
				// A factory not stored under its service is reported as not removed, and nothing
				// is published.
				if (!prevValue.Contains(item))
					return false;

				var newValue = new Dictionary<CAService, IMessageFactory>(prevValue);
				newValue.Remove(item.Key);
				// An emptied dictionary is stored as null, so empty has a single representation.
				if (newValue.Count==0)
					newValue = null;

				var actValue = Interlocked.CompareExchange(ref data, newValue, prevValue);
				isRemoveDone = ReferenceEquals(prevValue, actValue);
			}

			return true;
		}

		IEnumerator<IMessageFactory> IEnumerable<IMessageFactory>.GetEnumerator()
		{
			// Enumeration walks the snapshot taken here, so later changes are not seen.
			var storage = data ?? new Dictionary<CAService, IMessageFactory>();
			return storage.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<IMessageFactory>)this).GetEnumerator();
		}

		#endregion

		#region internal methods

		internal static MessageFactories Create(CADeviceType deviceType)
		{
			// Each known device type gets one accepted protocol type; None and unknown types give
			// no collection.
			switch (deviceType)
			{
			case CADeviceType.None:
				return null;
			case CADeviceType.AllInOne:
				return new MessageFactories(0x43413031);
			case CADeviceType.Concord5:
				return new MessageFactories(0x43413032);
			default:
				return null;
			}
		}

		internal bool IsProtocolValid(int protocolType)
		{
			// BinarySearch returns a non-negative index only for an exact match in the sorted
			// array.
			return Array.BinarySearch(protocolTypes, protocolType) >= 0;
		}

		/// <summary>Gets the message factory for the specified CA service.</summary>
		/// <param name="service">The CA service to get factory for.</param>
		/// <param name="result">Output value to receive factory object on success, otherwise null.</param>
		/// <returns><c>True</c> on factory found, <c>false</c> otherwise.</returns>
		internal bool TryGetMessageFactory(CAService service, out IMessageFactory result)
		{
			// The field is copied to a local so the null check and the lookup see the same
			// dictionary.
			var data = this.data;
			if (data == null)
			{
				result = null;
				return false;
			}

			return data.TryGetValue(service, out result);
		}

		#endregion

		#region private methods

		/// <summary>Gets the CA service and performs necessary input validation.</summary>
		/// <param name="messageFactory">The message factory object.</param>
		private CAService CheckAndGetService(IMessageFactory messageFactory)
		{
			if (messageFactory == null)
				throw new ArgumentNullException("messageFactory");
			// The protocol is checked before the factory's service is read.
			if (!IsProtocolValid(messageFactory.Driver.ProtocolType))
				throw new ArgumentException(Resources.TheValueIsNotSupported);

			try
			{
				var value = (int)messageFactory.GetProperty("service", 0, typeof(int));
				return (CAService)(byte)value;
			}
			catch (ArgumentException exception)
			{
				// An ArgumentException from reading the service is rewrapped as the collection's
				// own unsupported-value error.
				throw new ArgumentException(Resources.TheValueIsNotSupported, exception);
			}
		}

		#endregion
	}
}
