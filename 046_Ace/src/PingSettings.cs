using System;

namespace Ace
{
	/// <remarks>This structure can be copied and compared by a primitive (bit) values.</remarks>
	public struct PingSettings
	{
		private long value;

		///<summary>Initializes a new instance of the <see cref="PingSettings"/> structure.</summary>
		///<param name="period">A period of time in milliseconds between two ping transactions.
		///Value interval: (0, 16777215].</param>
		///<param name="timeout">A period of time in milliseconds between first try of a single ping
		///and a message indicating it has failed (e.g. connection lost). Value interval: (0, 16777215].</param>
		///<param name="retries">A number of retries to ping any of remote devices. 0 - no retries. Value interval: [0, 65535].</param>
		///<exception cref="ArgumentOutOfRangeException">One of the arguments is outside the allowed value ranges.</exception>
		public PingSettings(TimeSpan period, TimeSpan timeout, int retries) {
			// Fractional milliseconds count here, so a span of 0.5 ms passes the "<= 0" test. The
			// (uint) cast truncates it to 0, which the third test rejects, because zero is
			// reserved for the disabled state.
			double total = period.TotalMilliseconds;
			if (total <= 0 || total > 0xffffff || (uint)total <= 0) {
				throw new ArgumentOutOfRangeException("period");
			}
			total = timeout.TotalMilliseconds;
			if (total <= 0 || total > 0xffffff || (uint)total <= 0) {
				throw new ArgumentOutOfRangeException("timeout");
			}
			// Retries must fit the low 16 bits of the packed value.
			if (retries < 0 || retries > ushort.MaxValue) {
				throw new ArgumentOutOfRangeException("retries");
			}
			// The values are taken from TotalMilliseconds again, so any fractional part is
			// dropped.
			value = CompressValue((uint)period.TotalMilliseconds, (uint)timeout.TotalMilliseconds, (uint)retries);
		}

		///<summary>Initializes a new instance of the <see cref="PingSettings"/> structure.</summary>
		///<param name="period">A period of time in milliseconds between two ping transactions.
		///Value interval: (0, 16777215].</param>
		///<param name="timeout">A period of time in milliseconds between first try of a single ping
		///and a message indicating it has failed (e.g. connection lost). Value interval: (0, 16777215].</param>
		///<param name="retries">A number of retries to ping any of remote devices. 0 - no retries. Value interval: [0, 65535].</param>
		///<exception cref="ArgumentOutOfRangeException">One of the arguments is outside the allowed value ranges.</exception>
		public PingSettings(int period, int timeout, int retries) {
			if (period <= 0 || period > 0xffffff) {
				throw new ArgumentOutOfRangeException("period");
			}
			if (timeout <= 0 || timeout > 0xffffff) {
				throw new ArgumentOutOfRangeException("timeout");
			}
			if (retries < 0 || retries > ushort.MaxValue) {
				throw new ArgumentOutOfRangeException("retries");
			}
			value = CompressValue((uint)period, (uint)timeout, (uint)retries);
		}

		///<summary>Initializes a new instance of the <see cref="PingSettings"/> structure based on a compressed value.</summary>
		///<param name="value">A new settings.</param>
		///<exception cref="ArgumentOutOfRangeException">One of the arguments is outside the allowed value ranges.</exception>
		public PingSettings(long value) {
			// A zero value is accepted as the disabled state. Any other value needs a nonzero
			// period and timeout. The retries field is not checked, since all 16 bits are valid.
			if (value != 0) {
				// Bits 40-63 hold the period and bits 16-39 hold the timeout. The 0xffffff mask
				// keeps 24 bits.
				int period = (Int32)(value >> 40) & 0xffffff;
				int timeout = (Int32)(value >> 16) & 0xffffff;
				if (period == 0 || timeout == 0) {
					throw new ArgumentOutOfRangeException("value");
				}
			}
			this.value = value;
		}

		/// <summary>Returns a value indicating whether pinging is disabled. When it is disabled,
		/// PeriodMilliseconds and TimeoutMilliseconds return -1.</summary>
		public bool IsDisabled {
			get {
				return value == 0;
			}
		}

		/// <summary>A period of time in milliseconds between two ping transactions. Value interval: [0, 16777215].</summary>
		public int PeriodMilliseconds {
			get {
				long value = this.value;
				// Only the disabled state reports -1. A valid period is never 0.
				if (value == 0) {
					return -1;
				}
				return (Int32)(value >> 40) & 0xffffff;
			}
		}
		
		/// <summary>A period of time in milliseconds between first try of a single ping
		/// and a message indicating it has failed (e.g. connection lost). Value interval: [0, 16777215].</summary>
		public int TimeoutMilliseconds {
			get {
				long value = this.value;
				if (value == 0) {
					return -1;
				}
				return (Int32)(value >> 16) & 0xffffff;
			}
		}
		
		/// <summary>A period of time in milliseconds between two ping transactions.</summary>
		public TimeSpan Period {
			get {
				// Unlike PeriodMilliseconds, this returns TimeSpan.Zero rather than -1 when
				// disabled, because the bits are simply zero.
				return TimeSpan.FromMilliseconds((Int64)(value >> 40) & 0xffffff);
			}
		}
		
		/// <summary>A period of time in milliseconds between first try of a single ping
		/// and a message indicating it has failed (e.g. connection lost).</summary>
		public TimeSpan Timeout {
			get {
				return TimeSpan.FromMilliseconds((Int64)(value >> 16) & 0xffffff);
			}
		}
		
		/// <summary>A number of retries to ping any of remote devices. 0 - no retries.</summary>
		public int Retries {
			get {
				// Retries live in the low 16 bits. The disabled state gives 0.
				return (Int32)value & 0xffff;
			}
		}
	
		/// <summary>
		/// Equality is bitwise on the packed long, so two settings are equal exactly when all three
		/// fields match.
		/// </summary>
		public static bool operator ==(PingSettings a, PingSettings b) {
			return a.value == b.value;
		}
		public static bool operator !=(PingSettings a, PingSettings b) {
			return a.value != b.value;
		}
		
		/// <summary>Returns a compressed representation of settings.</summary>
		public long GetCompressedValue() {
			return value;
		}
		
		/// <summary>Compares two instances. It exists only because not all publicly visible language operators give an idea that they are supported.</summary>
		public Boolean Equal(PingSettings value) {
			return this.value == value.value;
		}
		
		/// <summary>Required since the base class Object declares it virtual.</summary>
		public override Int32 GetHashCode() {
			return value.GetHashCode();
		}
		
		/// <summary>Required since the base class Object declares it virtual.</summary>
		public override Boolean Equals(Object obj) {
			return (obj is PingSettings)? Equal((PingSettings)obj): false;
		}

		/// <summary>
		/// Packs the values as period &lt;&lt; 40 | timeout &lt;&lt; 16 | retries. For example,
		/// period 1000, timeout 3000 and retries 2 give (1000 &lt;&lt; 40) | (3000 &lt;&lt; 16) |
		/// 2. Callers must keep period and timeout within 24 bits and retries within 16 bits,
		/// otherwise the fields overlap.
		/// </summary>
		private static long CompressValue(uint period, uint timeout, uint retries) { 
			long value = period;
			value <<= 24;
			value |= timeout;
			value <<= 16;
			value |= retries;
			return value;
		}

		/// <summary>
		/// The default struct has a packed value of 0, which is the disabled state.
		/// </summary>
		public static readonly PingSettings Disabled = new PingSettings();
	}
}
