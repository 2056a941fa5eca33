/*
 * A non-reentrant lock whose holder gets an IDisposable. Disposing it hands the lock directly to
 * the oldest queued async waiter, or clears the busy flag if none is waiting. TryAcquire takes the
 * lock only if it is free. AsyncAcquire queues a callback that is later called with the lock.
 * Acquire blocks by queueing a callback that wakes it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ace.Utilities {
  public sealed class BoolSemaphore {
    private class Releaser : IDisposable {
      private BoolSemaphore semaphore; 
      internal Releaser(BoolSemaphore semaphore) {
        this.semaphore = semaphore; 
      }
      public void Dispose() {
        // Exchange makes disposal idempotent: only the first Dispose releases or forwards the
        // lock.
        BoolSemaphore semaphore = Interlocked.Exchange(ref this.semaphore, null); 
        if (semaphore != null) { 
          GC.SuppressFinalize(this);
          semaphore.ForwardOrReleaseTheLock();
        }
      }
    }
    private readonly AtomicBool busy = new AtomicBool(false);
    private readonly Queue<Action<IDisposable>> asyncLocks = new Queue<Action<IDisposable>>(); 

    public BoolSemaphore() {}
    public IDisposable Acquire() {
      IDisposable result = TryAcquire();
      if (result == null) {
        Action<IDisposable> continueExecution = null;
        object wait = new object();
        // The waiter holds the monitor from before queueing until Monitor.Wait releases it. A
        // callback run at once on another thread therefore blocks on Enter until this thread is
        // waiting, so its Pulse is not lost.
        Monitor.Enter(wait);
        try {
          if (continueExecution == null) { 
            continueExecution = delegate(IDisposable acquiredLock) {
              result = acquiredLock;
              Monitor.Enter(wait);
              try {
                Monitor.Pulse(wait);
              } finally {
                Monitor.Exit(wait);
              }
            };
          }
          Action<IDisposable> callback = continueExecution;
          AsyncAcquire(callback);
          Monitor.Wait(wait);
        } finally {
          Monitor.Exit(wait);
        }
      }
      return result;
    }
    public IDisposable TryAcquire() { 
      if (!busy.CompareAndSet(false, true)) {
        return null;
      }
      return new Releaser(this);
    }
    public void AsyncAcquire(Action<IDisposable> callback) {
      IDisposable result = null; 
      Monitor.Enter(asyncLocks);
      try {
        asyncLocks.Enqueue(callback);
        // The callback is queued first, under the same monitor ForwardOrReleaseTheLock uses, so a
        // concurrent release either dequeues it or clears busy before this try.
        result = TryAcquire(); 
      } finally {
        Monitor.Exit(asyncLocks);
      }
      if (result != null) { 
        // On success the lock is not given straight to this callback. Disposing it on the thread
        // pool passes it to the oldest queued callback, which keeps FIFO order and keeps the
        // callback off the caller's thread.
        ThreadPool.QueueUserWorkItem(delegate(object state) {
          ((IDisposable)state).Dispose();
        }, result);
      }
    }
    private void ForwardOrReleaseTheLock() {
      Action<IDisposable> callback = null;
      Monitor.Enter(asyncLocks);
      try {
        if (asyncLocks.Count > 0) {
          callback = asyncLocks.Dequeue();
        } else {
          // Busy is cleared only when no callback is waiting; otherwise it stays true and
          // ownership passes to the dequeued callback.
          busy.CompareAndSet(true, false);
        }
      } finally {
        Monitor.Exit(asyncLocks);
      }
      if (callback != null) {
        callback(new Releaser(this));
      }
    }
  }
}
