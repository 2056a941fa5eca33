/*
 * Runs a callback once after a delay, on a thread-pool timer. Each scheduled timer is kept in a
 * shared static list, under a lock, from before it starts until after it fires, so it stays
 * referenced while pending. When a timer fires, its disposal and removal are queued to the thread
 * pool, and then the callback is called with null.
 */
using System.Collections.Generic;
using System.Threading;

namespace Ace.Utilities {
  public class AsyncDelay {  
    private readonly static List<Timer> timers = new List<Timer>();
    private readonly AsyncReturn callback;

    public AsyncDelay(AsyncReturn callback) { 
      this.callback = callback;
    }
    public void Schedule(int dueTime) {
      Timer timer = null;
      try {
        // The one-argument Timer constructor creates the timer disabled and passes the Timer
        // itself as state, which RemoveTimer relies on when it casts state.
        timer = new Timer(TimerCallback); 
      } finally {
        if (timer != null) { 
          // The timer is registered before Change starts it, so it is already in the list even if
          // it fires at once.
          RegisterTimer(timer);
          timer.Change(dueTime, Timeout.Infinite); 
        }
      }
    }
    private static void RemoveTimer(object state) {
      UnregisterTimer((Timer)state);
    }
    private static void RegisterTimer(Timer timer) {
      List<Timer> localTimers;
      Monitor.Enter(localTimers = timers);
      try {
        timers.Add(timer);
      } finally {
        Monitor.Exit(localTimers);
      } 
    }
    private static void UnregisterTimer(Timer timer) {
      timer.Dispose();

      List<Timer> localTimers;
      Monitor.Enter(localTimers = timers);
      try {
        timers.Remove(timer); 
      } finally {
        Monitor.Exit(localTimers);
      } 
    }
    private void TimerCallback(object state) {
      ThreadPool.QueueUserWorkItem(RemoveTimer, state); 
      callback(null); 
    }    
  }
}
