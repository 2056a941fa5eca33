/*
 * Computes reflected, table-driven CRCs for any nonzero polynomial of up to 32 bits. Each
 * polynomial has a 258-entry table: 256 byte entries, then the initial register value, then the
 * polynomial. Tables are shared through a static cache of weak references, so unused ones can be
 * collected. The cache dictionary is never modified once installed: writers copy it, add the new
 * entry, drop dead entries and install the copy by compare-and-set, so lookups need no lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ace.Utilities {
  public struct CrcCalc {
    private readonly uint[] coefficients;
    public CrcCalc(int polynomial) {
      if (polynomial == 0) {
        throw new ArgumentException(Resources.InvalidCrcPolynomialValue, "polynomial");
      }
      this.coefficients = CoefficientsFor((uint)polynomial);
    }
    /// <summary>
    /// Every bit from the polynomial's top set bit down is set, so polynomial 0xA001 gives 0xFFFF.
    /// </summary>
    public int Init {
      get { return (int)coefficients[256]; }
    }
    public static int Calculate(int polynomial, byte[] data) {
      return Calculate(polynomial, data, 0, data.Length);
    }
    public static int Calculate(int polynomial, byte[] data, int offset, int count) {
      if (polynomial == 0) {
        throw new ArgumentException(Resources.InvalidCrcPolynomialValue, "polynomial");
      }
      uint[] coefficients = CoefficientsFor((uint)polynomial);
      uint initial = coefficients[256];
      while (count-- > 0) {
        // The low byte of register XOR data selects a table entry, which is XORed with the
        // register shifted right by 8.
        initial = coefficients[(initial ^ data[offset++]) & 255] ^ (initial >> 8);
      }
      // No final XOR is applied; the register is returned as it stands.
      return (int)initial;
    }
    public int Update(int crc, byte data) {
      // The cast to uint makes the shift logical, so a negative crc does not shift in ones.
      return (int)coefficients[(crc ^ data) & 255] ^ (int)(((uint)crc) >> 8);
    }
    public int Update(int crc, byte[] data) {
      return Update(crc, data, 0, data.Length);
    }
    public int Update(int crc, byte[] data, int offset, int count) {
      while (count-- > 0) {
        crc = (int)coefficients[(crc ^ data[offset++]) & 255] ^ (int)(((uint)crc) >> 8);
      }
      return crc;
    }
    public int Revert(int crc) {
      uint ucrc = (uint)crc;
      // Entries 256 and 257 hold the initial value and the polynomial. topBit is the register's top
      // bit, and the loop runs once per register bit.
      uint init = coefficients[coefficients.Length - 2];
      uint polynomial = coefficients[coefficients.Length - 1];
      uint topBit = init ^ (init >> 1);
      for (uint bit = topBit; bit != 0; bit >>= 1) {
        // Each pass undoes one forward bit step whose input bit was zero. A set top bit can only
        // come from XORing in the polynomial, whose top bit is topBit, so the step removes that
        // XOR and restores the low bit as 1.
        if ((ucrc & topBit) != 0) {
          ucrc = ((ucrc ^ polynomial) << 1) + 1;
        } else {
          ucrc <<= 1;
        }
      }
      ucrc ^= init;
      return (int)ucrc;
    }
    private static uint[] CoefficientsFor(uint polynomial) {
      WeakReference reference;
      // Reads the current dictionary without a lock. A collected table, whose Target is null,
      // falls through to a rebuild.
      if (cache.TryGetValue(polynomial, out reference)) { 
        uint[] cachedCoefficients = reference.Target as uint[];
        if (cachedCoefficients != null) { 
          return cachedCoefficients; 
        }
      }
      return CreateCoefficientsFor(polynomial);  
    }
    private static uint[] CreateCoefficientsFor(uint polynomial) {    
      // The table is built before the retry loop, so a lost race costs only another dictionary
      // copy, not another table.
      uint[] coefficients = InitializeCoefficiens(polynomial);
      WeakReference reference = new WeakReference(coefficients);
      Dictionary<uint, WeakReference> snapshot = cache;
      while (true) {
        WeakReference existingReference;
        // Another thread may have installed a live table meanwhile; returning it keeps one shared
        // table per polynomial.
        if (snapshot.TryGetValue(polynomial, out existingReference)) {
          uint[] existingCoefficients = existingReference.Target as uint[];
          if (existingCoefficients != null) {
            return existingCoefficients;
          }
        }
        Dictionary<uint, WeakReference> newCache = new Dictionary<uint, WeakReference>();
        newCache.Add(polynomial, reference); 
        foreach (KeyValuePair<uint, WeakReference> pair in snapshot) {
          WeakReference value = pair.Value;
          // Entries whose tables have been collected are dropped while copying, so dead keys do
          // not build up.
          if (value.Target != null) {
            newCache.Add(pair.Key, value);
          }
        }
        // The copy is published only if no other writer replaced the dictionary since the
        // snapshot; otherwise the loop retries from the newer dictionary.
        Dictionary<uint, WeakReference> currentValue = Interlocked.CompareExchange(ref cache, newCache, snapshot);
        if (currentValue == snapshot) {
          return coefficients; 
        }
        snapshot = currentValue;
      }
    }
    private static uint[] InitializeCoefficiens(uint poly) {
      uint[] coefficients = new uint[258];
      for (uint i = 0; i <= 255; i++) {
        uint c = i & 255;
        // Eight steps of the right-shifting bitwise CRC over byte i give table entry i.
        for (ushort j = 0; j < 8; j++) {
          uint f = c;
          c >>= 1;
          if ((f & 1) != 0) {
            c ^= poly;
          }
        }
        coefficients[i] = c;
      }
      coefficients[257] = poly;       
      // Spreads the top set bit into every lower bit, so 0xA001 becomes 0xFFFF.
      poly |= poly >> 1;
      poly |= poly >> 2;
      poly |= poly >> 4;
      poly |= poly >> 8;
      poly |= poly >> 16;
      coefficients[256] = poly;
      return coefficients;
    }
    private static Dictionary<uint, WeakReference> cache = new Dictionary<uint, WeakReference>();
  }
}
