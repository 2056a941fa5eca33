/*
 * Wraps a volatile int whose updates go through Interlocked. The GetAnd methods return the value
 * before the change, and the AndGet methods return it after.
 */
using System.Threading;
using System.Diagnostics.CodeAnalysis;

namespace Ace.Utilities {
  public sealed class AtomicInt {
    private volatile int value;

    public AtomicInt(int initialValue) {
      this.value = initialValue;
    }
    public AtomicInt() { }
    public int Value {
      get { return value; }
      set { this.value = value; }
    }
    public bool CompareAndSet(int expect, int update) {
      return Interlocked.CompareExchange(ref value, update, expect) == expect;
    }
    public int GetAndSet(int newValue) {
      return Interlocked.Exchange(ref value, newValue);
    }

    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification="Keep the interface similar to java.")]
    public int GetAndIncrement() {
      // Interlocked returns the new value, so subtracting one recovers the old: a value of 5
      // becomes 6 and 5 is returned.
      return Interlocked.Increment(ref value) - 1;
    }
    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Keep the interface similar to java.")]
    public int GetAndDecrement() {
      return Interlocked.Decrement(ref value) + 1;
    }
    public int GetAndAdd(int delta) {
      // Removes delta from the new value Interlocked returns: with a value of 10 and delta 3, 13
      // is stored and 10 is returned.
      return Interlocked.Add(ref value, delta) - delta;
    }
    public int IncrementAndGet() {
      return Interlocked.Increment(ref value);
    }
    public int DecrementAndGet() {
      return Interlocked.Decrement(ref value);
    }
    public int AddAndGet(int delta) {
      return Interlocked.Add(ref value, delta);
    }
  }
}
