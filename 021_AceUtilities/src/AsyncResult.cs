/*
 * Base for an IAsyncResult whose work finishes on another thread. SetAsCompleted records an
 * exception or null, runs the subclass's Completed hook, marks the result done, sets any wait
 * handle and then calls the user callback. End blocks until that has happened and returns the
 * recorded exception instead of throwing it. The wait handle is created only when asked for and is
 * installed by compare-and-set.
 */
using System;
using System.Threading;

namespace Ace.Utilities {
  public abstract class AsyncResult : IAsyncResult {
    private readonly AsyncCallback callback;
    private readonly object state;
    private readonly AtomicBool completed = new AtomicBool();
    private readonly AtomicBool endCalled = new AtomicBool();
    private readonly Atomic<ManualResetEvent> waitHandle = new Atomic<ManualResetEvent>();

    private Exception exception; 

    public AsyncResult(AsyncCallback callback, object state) {
      this.callback = callback;
      this.state = state;
    }
    public object AsyncState {
      get { return state; }
    }
    public WaitHandle AsyncWaitHandle {
      get {
        if (waitHandle.Value == null) {
          bool completed = IsCompleted;
          ManualResetEvent handle = new ManualResetEvent(completed);
          // A thread that loses the install race closes its own handle. The winner re-checks
          // IsCompleted because completion may have happened after the first read, while
          // SetAsCompleted still saw no handle to set; without this re-check a waiter could block
          // forever.
          if (!waitHandle.CompareAndSet(null, handle)) {
            handle.Close();
          } else if (!completed && IsCompleted) {
            waitHandle.Value.Set();
          }
        }
        return waitHandle.Value;
      }
    }
    public bool CompletedSynchronously {
      get { return false; }
    }
    public bool IsCompleted {
      get { return completed.Value; }
    }
    public void SetAsCompleted(Exception exception) {
      if (exception != null) {
        // Binds the runtime's InternalPreserveStackTrace method by reflection so the original
        // stack trace survives a later rethrow. With throwOnBindFailure false, a missing method
        // gives null and the step is skipped.
        Delegate preserveStackTrace = Delegate.CreateDelegate(
            typeof(ThreadStart), exception, "InternalPreserveStackTrace", false, false);
        if (preserveStackTrace != null) {
          preserveStackTrace.DynamicInvoke(new object[0]);
        }
      }

      this.exception = exception;

      // The subclass hook (its cleanup, e.g. a discovery's panel leaving the channel) runs before
      // End returns and before the user callback. An exception accepted by IsAcceptableException
      // counts as success.
      Completed(exception == null || IsAcceptableException(exception));

      // The flag is set after the hook and before the handle is read. A handle installed at the
      // same time is therefore either seen and set here, or set by the re-check in
      // AsyncWaitHandle.
      completed.GetAndSet(true); 

      ManualResetEvent handle = waitHandle.Value;
      if (handle != null) {
        handle.Set();
      }

      if (callback != null) {
        callback(this); 
      }
    }
    protected abstract bool IsAcceptableException(Exception exception);
    public Exception End() {
      // Only the first End call gets through; any later call throws.
      if (!endCalled.CompareAndSet(false, true)) {
        throw new InvalidOperationException(Resources.DuplicateEndCall);
      }

      if (!IsCompleted) {
        WaitHandle handle = AsyncWaitHandle;
        handle.WaitOne();
        handle.Close();
      }

      return exception; 
    }
    protected virtual void Completed(bool succeeded) {
    }
  } 
  public abstract class AsyncResult<TResult> : AsyncResult {
    private TResult result = default(TResult);
    public AsyncResult(AsyncCallback callback, object state) : base(callback, state) {}
    public virtual TResult Result {
      get { return result; }
    }
    /// <summary>
    /// The result is stored before completion, so it is visible once End returns or the callback
    /// runs.
    /// </summary>
    public void SetAsCompleted(TResult result) {
      this.result = result;
      base.SetAsCompleted(null);
    }
  }
}
