using System;

namespace Ace.Messages
{
	/// <summary>
	/// Base class for properties.
	/// </summary>
	internal abstract class Prop
	{
		/// <summary>
		/// The underlying engine.
		/// </summary>
		protected internal readonly ClassicDriver Driver;

		/// <summary>
		/// Cache for decoding raw data.
		/// </summary>
		private readonly ClassicDecoder decoder;

		/// <summary>
		/// Every mapping and value helper below forwards to this decoder.
		/// </summary>
		protected internal Prop(ClassicDriver driver, ClassicDecoder decoder)
		{
			Driver = driver;
			this.decoder = decoder;
		}

		/// <summary>
		/// Rebuild attributes from original data.
		/// </summary>
		/// <param name="result">Modifiable attributes.</param>
		/// <param name="data">The access to persisted data.</param>
		internal abstract void Info(Attributes result, ClassicReader data);

		/// <summary>
		/// Verify the given state.
		/// </summary>
		/// <param name="reader">The access mechanism for the persisted data.</param>
		/// <param name="index">Property index.</param>
		/// <returns>Value state enum.</returns>
		internal abstract PropertyStatus GetStatus(ClassicReader reader, int index);

		/// <summary>
		/// Get the value of the sms property.
		/// </summary>
		/// <param name="reader">The access mechanism for the persisted data.</param>
		/// <param name="index">Property index.</param>
		/// <param name="aux">Required value type.</param>
		/// <returns>Current value of the sms property.</returns>
		internal abstract Object GetValue(ClassicReader reader, int index, Object aux);

		/// <summary>
		/// Set the value of the contact event property.
		/// </summary>
		/// <param name="reader">The access mechanism for the persisted data.</param>
		/// <param name="index">Property index.</param>
		/// <param name="value">New value of the contact event property.</param>
		internal abstract void SetValue(ClassicReader reader, int index, Object value);

		/// <summary>
		/// The factory used by this property.
		/// </summary>
		protected internal ClassicMessageFactory Factory
		{
			get
			{
				return decoder.Factory;
			}
		}

		/// <summary>
		/// Callers treat -1 as absent and any other result as the bit width of the value. Callers
		/// that go on to use the same reader pass a clone.
		/// </summary>
		internal int MapLong(ClassicReader reader)
		{
			return ClassicDecoder.MapLong(reader, decoder);
		}

		/// <summary>
		/// Callers treat -1 as absent and any other result as the length of the data in bytes.
		/// </summary>
		internal int MapBytes(ClassicReader reader)
		{
			return ClassicDecoder.MapBytes(reader, decoder);
		}

		internal int MapDynamic(ClassicReader reader)
		{
			return ClassicDecoder.MapDynamic(reader, decoder);
		}

		internal long GetLongValue(ClassicReader reader, int index)
		{
			return decoder.GetLongValue(reader, index);
		}

		internal void SetLongValue(ClassicReader reader, int index, long value)
		{
			decoder.SetLongValue(reader, index, value);
		}

		internal byte[] GetDataBytes(ClassicReader reader, int index)
		{
			return decoder.GetDataBytes(reader, index);
		}

		internal void SetDataBytes(ClassicReader reader, int index, byte[] value)
		{
			decoder.SetDataBytes(reader, index, value);
		}

		internal byte[] GetDynamicData(ClassicReader reader)
		{
			return decoder.GetDynamicBytes(reader);
		}

		internal void SetDynamicData(ClassicReader reader, byte[] value)
		{
			decoder.SetDynamicData(reader, value);
		}
	}
}
