namespace Ace.HomeAutomation
{
	/// <summary>
	/// Fletcher-16 checksum: the low byte holds the running sum of the data, the high byte the sum
	/// of those sums, both modulo 255.
	/// </summary>
	internal static class FletcherChecksum
	{
		internal static short Update(short checksum, byte[] data, int offset, int count)
		{
			int sum1 = checksum & 0xFF;
			int sum2 = (checksum >> 8) & 0xFF;
			while (count-- > 0)
			{
				sum1 = (sum1 + data[offset++]) % 255;
				sum2 = (sum2 + sum1) % 255;
			}
			return (short)((sum2 << 8) | sum1);
		}
	}
}
