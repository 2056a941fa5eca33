/*
 * Converts between ulong binary values and packed BCD, with one decimal digit per 4-bit nibble and
 * at most 16 digits. BinaryToBcd finds each digit by repeatedly subtracting its power of ten, from
 * the highest down. BcdToBinary and IsBcdValue check every nibble for 0 to 9.
 */
using System;

namespace Ace.Utilities {
  public static class BcdTools {
    private static readonly ulong[] PowersOfTen = new ulong[] {
      1UL, 10UL, 100UL, 1000UL, 10000UL, 100000UL, 1000000UL, 10000000UL, 100000000UL, 1000000000UL, 
      10000000000UL, 100000000000UL, 1000000000000UL, 10000000000000UL, 100000000000000UL, 1000000000000000UL
    }; 

    [CLSCompliant(false)]
    public static ulong BinaryToBcd(ulong value) {
      // Sixteen nibbles hold at most 16 digits, so 10^16 and above cannot be encoded.
      if (value >= 10000000000000000UL) {
        throw new ArgumentOutOfRangeException("value"); 
      }
      ulong bcd = 0UL;
      for (int shift = PowersOfTen.Length - 1; shift >= 0; shift--) {
        ulong result = 0UL;
        ulong powerOfTen = PowersOfTen[shift]; 
        while (value >= powerOfTen) {
          value -= powerOfTen;
          result++;
        }
        // For 1234, the digits 1, 2, 3 and 4 land at shifts 3 down to 0, giving 0x1234.
        bcd += result << (shift * 4); 
      }
      return bcd;
    }
    [CLSCompliant(false)]
    public static bool IsBcdValue(ulong value) {
      for (int shift = 0; shift < 16; shift++) { 
        int digit = (int)(value >> (shift * 4)) & 0xF; 
        if (digit >= 10) {
          return false;
        }
      }
      return true; 
    }
    [CLSCompliant(false)]
    public static ulong BcdToBinary(ulong value) { 
      ulong result = 0UL;
      for (int shift = 0; shift < 16; shift++) { 
        int digit = (int)(value >> (shift * 4)) & 0xF; 
        if (digit >= 10) {
          throw new ArgumentOutOfRangeException("value");
        }
        // For 0x42, nibble 0 is 2 and nibble 1 is 4, giving 2 + 4 * 10 = 42.
        result += (UInt64)digit * PowersOfTen[shift];
      }
      return result; 
    } 
  }
}
