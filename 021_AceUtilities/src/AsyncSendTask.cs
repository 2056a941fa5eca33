/*
 * Sends a command through a write callback supplied by the caller and waits for a reply under a
 * timeout, retransmitting while retries remain. At most one outcome reaches the result callback,
 * because every path sets the result field by compare-and-set from null: a reply, an error, a
 * final timeout or a failed write. The current timeout timer sits in an atomic slot. Whoever swaps
 * a timer out disposes it, and callbacks for a timer no longer in the slot do nothing.
 */
using System;
using System.Threading;
using System.Diagnostics.CodeAnalysis;

namespace Ace.Utilities {
  public sealed class AsyncSendTask : IDisposable {
    /// <summary>
    /// Stored when there is no data, including a null reply, so the result field still marks the
    /// task as finished.
    /// </summary>
    private readonly static byte[] NoResponse = new byte[0];

    private readonly AsyncSendTaskWrite writeCallback;
    private readonly int commandTimeout;
    private readonly AsyncSendTaskResult resultCallback;
    private readonly object state;
    private readonly Atomic<byte[]> result = new Atomic<byte[]>();
    private readonly Atomic<Timer> timeoutTimer = new Atomic<Timer>();

    /// <summary>
    /// Only timer callbacks decrement this; it counts the retransmissions left.
    /// </summary>
    private int retries; 

    public AsyncSendTask(int commandTimeout, int retries, AsyncSendTaskWrite writeCallback, AsyncSendTaskResult resultCallback, object state) {
      this.writeCallback = writeCallback;
      this.commandTimeout = commandTimeout;
      this.retries = retries;
      this.resultCallback = resultCallback;
      this.state = state;
    }
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    public void Begin() {
      Restart();
    }
    public void Finish(byte[] result) {
      Timer timer = timeoutTimer.GetAndSet(null);
      if (timer != null) {
        timer.Dispose();
      }

      Log.Trace("TraceLog.AsyncSendTask", delegate(System.IO.TextWriter writer) {
        writer.Write("RECEIVED {0}", result != null ? "DATA" : "NULL");
      });
      // A null reply is stored as the empty array but passed on to the callback as null.
      if (this.result.CompareAndSet(null, result ?? NoResponse)) {
        resultCallback(state, result, null);
      }
    }
    public void Finish(Exception error) {
      Timer timer = timeoutTimer.GetAndSet(null);
      if (timer != null) {
        timer.Dispose();
      }

      Log.Trace("TraceLog.AsyncSendTask", delegate(System.IO.TextWriter writer) {
        writer.Write("RECEIVED ERROR");
      });
      if (result.CompareAndSet(null, NoResponse)) {
        resultCallback(state, null, error);
      }
    }
    private void TimerCallback(object state) {
      Timer timer = (Timer)state;
      // A timer already swapped out by Finish, Dispose or Restart's failure path has lost, and its
      // callback does nothing.
      if (!timeoutTimer.CompareAndSet(timer, null)) {
        return;
      }

      timer.Dispose();

      // With retries 2, the command is written up to three times before the callback gets null
      // data and a null error.
      if (retries > 0) {
        retries--;
        Log.Trace("TraceLog.AsyncSendTask", delegate(System.IO.TextWriter writer) {
          writer.Write("TIMEOUT -> retransmitting");
        });
        Restart();
      } else {
        Log.Trace("TraceLog.AsyncSendTask", delegate(System.IO.TextWriter writer) {
          writer.Write("TIMEOUT -> no response");
        });
        if (result.CompareAndSet(null, NoResponse)) {
          resultCallback(this.state, null, null);
        }
      }
    }
    private void StartTimeoutTimer(object state) {
      Timer timer = (Timer)state;
      // The write callback receives this method with the timer as state, and the countdown starts
      // only when it calls it. A timer that is no longer current is ignored, and the catch covers
      // a timer disposed between the check and Change.
      if (!object.ReferenceEquals(timer, timeoutTimer.Value)) {
        return;
      }

      try {
        timer.Change(commandTimeout, Timeout.Infinite);
      } catch (ObjectDisposedException) {
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification="The exception is redirected to callback method.")]
    private void Restart() {
      Timer timer = new Timer(TimerCallback);
      // The timer is installed only into an empty slot; a timeout clears the slot before Restart,
      // so each retransmission installs its own timer.
      timeoutTimer.CompareAndSet(null, timer);
      try {
        writeCallback(state, StartTimeoutTimer, timer);
        Log.Trace("TraceLog.AsyncSendTask", delegate(System.IO.TextWriter writer) {
          writer.Write("SEND");
        });
      } catch (Exception e) {
        // A write that throws ends the task with that exception instead of waiting for a timeout.
        timeoutTimer.CompareAndSet(timer, null);
        timer.Dispose();
        if (result.CompareAndSet(null, NoResponse)) {
          resultCallback(state, null, e);
        }
      }
    }
    private void Dispose(bool explicitDispose) {
      if (explicitDispose) {
        Timer timer = timeoutTimer.GetAndSet(null);
        if (timer != null) {
          timer.Dispose();
        }
      }
    }
  }
}
