/*
 * Runs a dedicated background thread that waits on a set of wait handles and, whenever any of them
 * is signaled, invokes the action registered for it. Other threads change that set only through
 * Process, which hands a delegate to the control task at index 0 and blocks until the control
 * thread has run it. The task list is therefore changed only on the control thread, and each
 * change bumps the stamp so the wait loop rebuilds its handle array. Defining CODE_ANALYSIS keeps
 * the SuppressMessage attributes below in the compiled output.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Ace.Communication {
  internal class WrapperService : IDisposable {
    private readonly Thread thread;
    /// <summary>
    /// Change counter: ThreadProc keeps a snapshot of it and rebuilds its wait array as soon as the
    /// two differ.
    /// </summary>
    private int stamp;
    /// <summary>
    /// Index 0 holds the control task, added in the constructor, and positions here match the array
    /// built by PrepareWaitData.
    /// </summary>
    private readonly IList<ITask> tasks = new List<ITask>();
    private readonly ControlTask controlTask = new ControlTask();

    internal WrapperService() {
      // an own control task that processes from an internal control thread
      this.tasks.Add(this.controlTask);
      // a control thread
      this.thread = new Thread(this.ThreadProc);
      // A background thread does not keep the process alive after the foreground threads end.
      this.thread.IsBackground = true;
      this.thread.Start();
    }

    ~WrapperService() {
      this.Dispose(false);
    }

    public void Dispose() {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    internal bool RegisterSignal(WaitHandle waitHandle, Action action) {
      var result = false;
      // The work runs on the control thread, so the list is never changed while the wait loop
      // reads it.
      this.Process(
        () => {
          // a new list with appended new task
          var newTasks = new List<ITask>(this.tasks);
          var newTask = new Task(waitHandle, action);
          newTasks.Add(newTask);

          // test if binding is successfull

          var inputArray = PrepareWaitData(newTasks);
          try {
            // The zero timeout only probes whether the combined array is accepted;
            // NotSupportedException, for example when there are too many handles, leaves the list
            // unchanged and the result false. Other exceptions, such as a duplicate handle, reach
            // the caller wrapped by Process.
            WaitHandle.WaitAll(inputArray, 0, false);
          }
          catch (NotSupportedException) {
            return;
          }

          // update stamp and list of tasks
          Interlocked.Increment(ref this.stamp);
          this.tasks.Add(newTask);

          result = true;
        }
        );

        return result;
    }

    internal void UnregisterSignal(WaitHandle waitHandle) {
      this.Process(
        () => {
          // start checking from end
          var index = this.tasks.Count;

          // The pre-decrement stops before index 0, so the control task is never removed, and only
          // the last matching entry is removed.
          while (--index > 0) {
            if (this.tasks[index].WaitHandle == waitHandle) {
              // update stamp and list of tasks
              Interlocked.Increment(ref this.stamp);
              this.tasks.RemoveAt(index);
              break;
            }
          }
        });
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Any unhandled exception could close the application.")]
    internal void Process(Action action) {
      // test if requested from inside
      if (Thread.CurrentThread == this.thread) {
        // A call from the control thread itself, for example from inside a task action, runs
        // inline, because handing it to the control task would wait on this same thread forever.
        try {
          action();
        }
        catch (ThreadAbortException) {
          // allow thread that is being aborted, cleanup his hierarchy, and exit gracefully
        }
        catch (Exception ex) {
          // wrap any unhandled exception with more generic 
          throw ControlTask.WrapException(ex);
        }
      }
      else {
        // Blocks the caller until the control thread has run the action, then rethrows any
        // exception it raised in wrapped form.
        this.controlTask.Process(action);
      }
    }

    private static WaitHandle[] PrepareWaitData(IList<ITask> tasks) {
      var inputArray = new WaitHandle[tasks.Count];
      for (var i = 0; i < inputArray.Length; i++) {
        inputArray[i] = tasks[i].WaitHandle;
      }
      return inputArray;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Any unhandled exception could close the application.")]
    private void ThreadProc() {
      try {
        while (true) {
          // first retrieve a today stamp
          var oldStamp = this.stamp;

          // then prepere today wait data
          var inputArray = PrepareWaitData(this.tasks);

          // and inner loop with last tasks and last stamp value
          while (oldStamp == this.stamp) {
            // Several handles may be signaled at once, so after waking, every position is tested
            // with a zero-timeout WaitOne.
            WaitHandle.WaitAny(inputArray);
            // Stops early once the stamp changes, because the list indices then no longer line up
            // with inputArray.
            for (var i = 0; i < inputArray.Length && oldStamp == this.stamp; i++) {
              // process only signaled tasks
              if (inputArray[i].WaitOne(0, false)) {
                try {
                  this.tasks[i].Invoke();
                }
                catch (ThreadAbortException) {
                  // allow thread that is being aborted, cleanup his hierarchy, and exit gracefully
                }
                catch (Exception) {
                  // process next task
                }
              }
            }
          }
        }
      }
      catch (ThreadAbortException) {
        // allow thread that is being aborted, cleanup his hierarchy, and exit gracefully
      }
    }

    private void Dispose(bool explicitDispose) {
      if (explicitDispose) {
        // Runs only on explicit disposal, so a finalizer call does nothing here.
        this.thread.Abort();
        this.controlTask.Dispose();
      }
    }

    internal delegate void Action();

    private interface ITask {
      WaitHandle WaitHandle { get; }

      void Invoke();
    }

    private class ControlTask : ITask, IDisposable {
      private readonly object actionLocker = new object();
      private readonly ManualResetEvent actionStartEvent = new ManualResetEvent(false);
      private readonly ManualResetEvent actionEndEvent = new ManualResetEvent(false);

      private Action action;
      private Exception exception;

      ~ControlTask() {
        this.Dispose(false);
      }

      WaitHandle ITask.WaitHandle {
        get {
          return this.actionStartEvent;
        }
      }

      [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Any exception is forwarded to the thread that request the action.")]
      void ITask.Invoke() {
        // The start event is manual-reset, so it is cleared first to keep the wait loop from
        // running the same action again.
        this.actionStartEvent.Reset();

        try {
          try {
            this.action();
          }
          catch (ThreadAbortException) {
            // do not forward any exception from rethread aborting
          }
          catch (Exception ex) {
            // Stored here so that Process rethrows it on the calling thread.
            this.exception = ex;
          }
        }
        finally {
          // Set in finally so the waiting caller is released even if the action throws.
          this.actionEndEvent.Set();
        }
      }

      public void Dispose() {
        this.Dispose(false);
        GC.SuppressFinalize(this);
      }

      internal static InvalidOperationException WrapException(Exception exception) {
        return new InvalidOperationException("An operation thrown an exception.", exception);
      }

      internal void Process(Action action) {
        // One action slot is shared, so the lock admits one caller at a time.
        lock (this.actionLocker) {
          try {
            this.action = action;
            this.SignalAndWait();
            if (this.exception != null) {
              throw WrapException(this.exception);
            }
          }
          finally {
            // Clearing the slot lets the next locked caller start without a stale action or
            // exception.
            this.action = null;
            this.exception = null;
          }
        }
      }

      private void SignalAndWait() {
        try {
          this.actionStartEvent.Set();
          this.actionEndEvent.WaitOne();
        }
        finally {
          // Resetting here makes the next SignalAndWait block until its own action has finished.
          this.actionEndEvent.Reset();
        }
      }

      private void Dispose(bool explicitDispose) {
        if (explicitDispose) {
          this.actionStartEvent.Close();
          this.actionEndEvent.Close();
        }
      }
    }

    private class Task : ITask {
      private readonly WaitHandle waitHandle;
      private readonly Action action;

      internal Task(WaitHandle waitHandle, Action action) {
        this.waitHandle = waitHandle;
        this.action = action;
      }

      WaitHandle ITask.WaitHandle {
        get {
          return this.waitHandle;
        }
      }

      void ITask.Invoke() {
        this.action();
      }
    }
  }
}
