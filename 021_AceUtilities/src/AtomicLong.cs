/*
 * Offers the same atomic counter operations for a 64-bit value. The field is not volatile. Reads
 * go through Interlocked.Read, which reads all 64 bits at once even on 32-bit platforms, and
 * writes go through Exchange.
 */
using System.Threading;
using System.Diagnostics.CodeAnalysis;

namespace Ace.Utilities {
  public sealed class AtomicLong {
    private long value;

    public AtomicLong(long initialValue) {
      this.value = initialValue;
    }
    public AtomicLong() { }
    public long Value {
      get { return Interlocked.Read(ref value); }
      // Exchange is used instead of a plain store so the 64-bit write cannot be split on a 32-bit
      // platform.
      set { GetAndSet(value); }
    }
    public bool CompareAndSet(long expect, long update) {
      return Interlocked.CompareExchange(ref value, update, expect) == expect;
    }
    public long GetAndSet(long newValue) {
      return Interlocked.Exchange(ref value, newValue);
    }

    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Keep the interface similar to java.")]
    public long GetAndIncrement() {
      return Interlocked.Increment(ref value) - 1;
    }
    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Keep the interface similar to java.")]
    public long GetAndDecrement() {
      return Interlocked.Decrement(ref value) + 1;
    }
    public long GetAndAdd(long delta) {
      // With a value of 10 and delta -4, 6 is stored and 10 is returned.
      return Interlocked.Add(ref value, delta) - delta;
    }
    public long IncrementAndGet() {
      return Interlocked.Increment(ref value);
    }
    public long DecrementAndGet() {
      return Interlocked.Decrement(ref value);
    }
    public long AddAndGet(long delta) {
      return Interlocked.Add(ref value, delta);
    }
  }
}
