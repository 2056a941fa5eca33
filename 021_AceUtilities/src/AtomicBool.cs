/*
 * Stores a boolean as a volatile int, 1 for true and 0 for false, so that Interlocked, which has
 * no bool overloads, can update it atomically.
 */
using System.Threading;

namespace Ace.Utilities {
  public sealed class AtomicBool {
    private volatile int value; 

    public AtomicBool(bool initialValue) {
      this.value = initialValue ? 1 : 0;
    }
    public AtomicBool() { }
    public bool Value {
      get { return value != 0; }
      set { this.value = value ? 1 : 0; }
    }
    public bool CompareAndSet(bool expect, bool update) {
      int intExpect = expect ? 1 : 0;
      int intUpdate = update ? 1 : 0;
      return Interlocked.CompareExchange(ref value, intUpdate, intExpect) == intExpect;
    }
    public bool GetAndSet(bool newValue) {
      return Interlocked.Exchange(ref value, newValue ? 1 : 0) != 0;
    }
  }
}
