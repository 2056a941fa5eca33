/*
 * Control panel like the advanced one, except that its serial number is a 16-character string
 * converted to six bytes for the inner panel. The setter converts before storing, so an invalid
 * string throws and leaves the old value in place.
 */
using System;
using System.Text.RegularExpressions;

namespace Ace.Ats
{
	using Advanced;

	public class AtsX500Panel : AdvancedControlPanel
	{
		private string serialNumber;

		public AtsX500Panel()
			: base(GetParameters())
		{

		}

		public string SerialNumber
		{
			get { GetInternalPanel(); return this.serialNumber; }
			set 
			{ 
				var innerPanel = GetInternalPanel();

				innerPanel.SetSerialNumber(PrepareInternalSerialNumber(value));
				this.serialNumber = value;      
			}
		}

		private static AdvancedPanelParameters GetParameters()
		{
			return new AdvancedPanelParameters() 
			{ 
				MaximumDgpAddress = 30, 
				MaximumRasAddress = 32, 
				ProtocolType = 0x41545336, 
			};
		}
		
		private static byte[] PrepareInternalSerialNumber(string serialNumber)
		{
			if (null == serialNumber)
				return null;

			if (true == serialNumberDetector.IsMatch(serialNumber))
			{
				// After '-' and '_' are mapped back to standard Base64, the 16 characters decode
				// to 12 bytes. Each output byte is byte i XOR byte i+6, for example 0x10 ^ 0x33 =
				// 0x23.
				var decoded = Convert.FromBase64String(serialNumber.Replace('-', '+').Replace('_', '/'));
				var result = new byte[6];
				
				result[5] = (byte)(decoded[11] ^ decoded[5]);
				result[4] = (byte)(decoded[10] ^ decoded[4]);
				result[3] = (byte)(decoded[9] ^ decoded[3]);
				result[2] = (byte)(decoded[8] ^ decoded[2]);
				result[1] = (byte)(decoded[7] ^ decoded[1]);
				result[0] = (byte)(decoded[6] ^ decoded[0]);
				
				return result;
			}

			throw new ArgumentOutOfRangeException("systemSerialNumber");				
		}

		/// <summary>
		/// Requires exactly 16 characters from the URL-safe alphabet, so there is no padding and
		/// the decode is always 12 bytes.
		/// </summary>
		static Regex serialNumberDetector = new Regex("^[A-Za-z0-9\\-_]{16}$"
			, RegexOptions.Compiled | RegexOptions.Singleline);
	}
}
