/*
 * Control panel whose parameters are fixed at construction and whose serial number is passed to
 * the inner panel as six bytes. The setter converts the value first, so an out-of-range value
 * throws before the stored value changes.
 */
using System;

namespace Ace.Ats
{
	using Advanced;

	public class AtsAdvancedPanel : AdvancedControlPanel
	{
		private long? serialNumber;

		public AtsAdvancedPanel()
			: base(GetParameters())
		{
			
		}

		public long? SerialNumber
		{
			get { GetInternalPanel(); return this.serialNumber; }
			set 
			{ 
				var innerPanel = GetInternalPanel();

				innerPanel.SetSerialNumber(PrepareSerialNumber(value));
				this.serialNumber = value;      
			}
		}

		private static AdvancedPanelParameters GetParameters()
		{
			return new AdvancedPanelParameters() 
			{ 
				MaximumDgpAddress = 7, 
				MaximumRasAddress = 8, 
				ProtocolType = 0x41545335, 
			};
		}

		/// <summary>
		/// Big-endian 48 bits: 0x010203040506 gives bytes 01 02 03 04 05 06. Null passes through as
		/// null, and negative or larger values throw.
		/// </summary>
		private static byte[] PrepareSerialNumber(long? serialNumber)
		{
			if (!serialNumber.HasValue)
				return null;

			if (serialNumber >= 0x0 && serialNumber <= 0xffffffffffff)
			{
				var result = new byte[6];

				result[5] = (byte)(serialNumber >> 0x0);
				result[4] = (byte)(serialNumber >> 0x8);
				result[3] = (byte)(serialNumber >> 0x10);
				result[2] = (byte)(serialNumber >> 0x18);
				result[1] = (byte)(serialNumber >> 0x20);
				result[0] = (byte)(serialNumber >> 0x28);

				return result;
			}

			throw new ArgumentOutOfRangeException("value", serialNumber, Resources.TheValueIsOutOfRange);
		}
	}
}
