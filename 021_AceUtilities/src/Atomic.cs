/*
 * Holds a reference in a volatile field and updates it through Interlocked, comparing by reference
 * identity rather than Equals.
 */
using System.Threading;

namespace Ace.Utilities {
  public sealed class Atomic<TValue> where TValue : class {
    private volatile TValue value; // = null

    public Atomic(TValue initialValue) {
      this.value = initialValue;
    }
    public Atomic() { }
    public TValue Value {
      get { return value; }
      set { this.value = value; }
    }
    public bool CompareAndSet(TValue expect, TValue update) {
      return object.ReferenceEquals(Interlocked.CompareExchange(ref value, update, expect), expect);
    }
    /// <summary>
    /// Also counts as success when the value already equals update: if the value is already y,
    /// SetWhen(x, y) returns true without changing anything.
    /// </summary>
    public bool SetWhen(TValue expect, TValue update) {
      TValue current = Interlocked.CompareExchange(ref value, update, expect);
      return object.ReferenceEquals(current, expect) || object.ReferenceEquals(current, update);
    }
    public TValue GetAndSet(TValue newValue) {
      return Interlocked.Exchange(ref this.value, newValue);
    }
  }
}
