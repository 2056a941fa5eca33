/*
 * Holds the connection state behind one panel: the attached channel, cipher, serial number,
 * keep-alive timer and the single send task awaiting an answer. Received bytes are rebuilt into
 * SLIP frames, decrypted and routed by first byte: answers and faults finish the pending send
 * task, calls go to notifyEvent and get an ack, async data go to notifyEvent alone. Outgoing data
 * pass through PrepareOutputData and ChannelWrite, which records the transmit time that
 * StartKeepAlive uses to schedule pings. Keep-alive ticks take the sending semaphore with
 * TryAcquire, and each ping result starts the next timer.
 */
namespace Ace.CA
{
  using System;
  using System.IO;
  using System.Threading;
  using Ace.Utilities;

  internal class InternalPanel : ICommunicationChannelListener, IDisposable
  {
    /// <summary>
    /// Set only by Open's compare-and-set from null and cleared by Close; null means no channel is
    /// attached.
    /// </summary>
    private readonly Atomic<ICommunicationChannel> channel = new Atomic<ICommunicationChannel>();

    /// <summary>
    /// Null after SetEncryptionKey(null); IsEncrypted also needs serialNumber to be set.
    /// </summary>
    private readonly Atomic<IBlockCipher> cipher = new Atomic<IBlockCipher>();

    private readonly EventDispatcher eventDispatcher;

    private readonly SlipFrame slip = new SlipFrame();

    private readonly Atomic<Timer> keepAliveTimer = new Atomic<Timer>();

    /// <summary>
    /// Serializes commands; keep-alive and ping-period changes use TryAcquire, so they skip rather
    /// than wait while a command holds it.
    /// </summary>
    private readonly BoolSemaphore sendingCommand = new BoolSemaphore();

    /// <summary>
    /// At most one task waits for an answer; reply, error and Close each take it with
    /// GetAndSet(null), so only one of them finishes it.
    /// </summary>
    private readonly Atomic<AsyncSendTask> asyncSendTask = new Atomic<AsyncSendTask>();

    /// <summary>
    /// Kept in compressed long form so PingSettings can be read and swapped atomically.
    /// </summary>
    private readonly AtomicLong pingSettings = new AtomicLong();

    private readonly Predicate<byte[]> notifyEvent;

    /// <summary>
    /// Null until the first write, so the first StartKeepAlive uses a delay of 0.
    /// </summary>
    private int? lastTxTime;

    private bool channelOwner;

    private byte[] serialNumber;

    /// <summary>
    /// The guard and task below belong to one keep-alive cycle, from KeepAliveTrigger until
    /// KeepAliveResultCallback frees them.
    /// </summary>
    private IDisposable sendingGuard;

    private AsyncSendTask keepAliveSendTask;

    private bool disposed;


    internal InternalPanel(EventDispatcher eventDispatcher, Predicate<byte[]> notifyEvent)
    {
      this.eventDispatcher = eventDispatcher;
      this.notifyEvent = notifyEvent;
    }


    ~InternalPanel()
    {
      this.Dispose(false);
    }


    internal bool IsDisposed
    {
      get { return this.disposed; }
    }


    /// <summary>
    /// Six bytes, most significant first; bits above 48 are lost. Example: 258 is 0x102, so the
    /// setter stores [4]=0x01 and [5]=0x02, and the getter returns 2 + (1 &lt;&lt; 8) = 258.
    /// </summary>
    internal long? SerialNumber
    {
      get
      {
        var serialNumberBytes = this.serialNumber;
        if (serialNumberBytes == null)
          return null;
        return
          serialNumberBytes[5] +
          (((long)serialNumberBytes[4]) << 8) +
          (((long)serialNumberBytes[3]) << 16) +
          (((long)serialNumberBytes[2]) << 24) +
          (((long)serialNumberBytes[1]) << 32) +
          (((long)serialNumberBytes[0]) << 40);
      }

      set
      {
        byte[] serialNumberBytes = null;

        if (value != null)
        {
          serialNumberBytes = new byte[6];
          serialNumberBytes[5] = (byte)(value >> 0);
          serialNumberBytes[4] = (byte)(value >> 8);
          serialNumberBytes[3] = (byte)(value >> 16);
          serialNumberBytes[2] = (byte)(value >> 24);
          serialNumberBytes[1] = (byte)(value >> 32);
          serialNumberBytes[0] = (byte)(value >> 40);
        }
        
        // A new array is assigned instead of changing the old one, so a reader holding the
        // previous reference still sees six consistent bytes.
        this.serialNumber = serialNumberBytes;
      }
    }
    

    internal PingSettings PingSettings
    {
      get { return new PingSettings(this.pingSettings.Value); }
      set
      {
        // The timer is restarted only when Period changes and no command holds the semaphore;
        // otherwise the running timer keeps its delay and the new period applies from the next
        // StartKeepAlive.
        lock (this.pingSettings)
        {
          var oldSettings = new PingSettings(this.pingSettings.GetAndSet(value.GetCompressedValue()));
          if (oldSettings.Period != value.Period)
          {
            using (var guard = this.sendingCommand.TryAcquire())
            {
              if (guard != null)
              {
                this.StopKeepAlive();
                this.StartKeepAlive();
              }
            }
          }
        }
      }
    }

    internal ICommunicationChannel Channel
    {
      get { return this.channel.Value; }
    }


    internal EventDispatcher EventDispatcher
    {
      get { return this.eventDispatcher ?? EventDispatcher.Fake; }
    }


    /// <summary>
    /// Releases the resources used by this object.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);

      // Finalizer calls Dispose(false) 
      GC.SuppressFinalize(this);
    }



    /// <summary>
    /// One chunk may hold several frames or part of one; slip keeps partial state between calls,
    /// and it is reset before processing so the next frame starts empty.
    /// </summary>
    void ICommunicationChannelListener.OnData(object sender, CommunicationChannelDataReceivedEventArgs eventArgs)
    {
      var byteBuffer = eventArgs.Buffer;
      var offset = eventArgs.Offset;
      var count = eventArgs.Count;

      for (var i = offset; i < offset + count; i++)
      {
        this.slip.PutByte(byteBuffer[i]);
        
        if (this.slip.Completed)
        {
          var frame = this.slip.ToArray();
          this.slip.Reset();

          this.ProcessInputData(frame);
        }
      }
    }
    

    /// <summary>
    /// An error goes to the pending send task if there is one; only otherwise is it reported to
    /// listeners.
    /// </summary>
    void ICommunicationChannelListener.OnError(object sender, UnhandledExceptionEventArgs eventArgs)
    {
      var task = this.asyncSendTask.GetAndSet(null);
      if (task != null)
      {
        task.Finish(eventArgs.ExceptionObject as Exception);
        return;
      }

      this.EventDispatcher.NotifyException(eventArgs.ExceptionObject as Exception);
    }



    /// <summary>
    /// The listener is added before the channel is claimed; on any failure the finally block
    /// removes it again, so a failed Open leaves the channel without this listener.
    /// </summary>
    internal void Open(ICommunicationChannel channel, bool owe)
    {
      var succeeded = false;

      try
      {
        if (!channel.AddListener(this))
          throw new ArgumentException(Resources.TheCommunicationChannelIsAlreadyInUse);
        
        if (!this.channel.CompareAndSet(null, channel))
          throw new InvalidOperationException(Resources.TheControlPanelIsAlreadyOpen);

        this.channelOwner = owe;

        succeeded = true;
      }
      finally 
      {
        if (!succeeded)
          channel.RemoveListener(this);
      }
    }


    /// <summary>
    /// The owner flag is read before detaching, and the channel is disposed only if Open received
    /// owe = true.
    /// </summary>
    internal void Close()
    {
      var owe = this.channelOwner;
      ICommunicationChannel detachedChannel = null;
      try
      {
        detachedChannel = this.channel.GetAndSet(null);
      }
      finally
      {
        if (detachedChannel != null)
          detachedChannel.RemoveListener(this);
      }

      if (owe)
      {
        var disposable = detachedChannel as IDisposable;
        if (disposable != null)
          disposable.Dispose();
      }

      var task = this.asyncSendTask.GetAndSet(null);

      if (task != null)
      {
        // Queued on the thread pool so the task's completion runs off the caller's thread, with an
        // OperationCanceledException as the result.
        WaitCallback cancelAsyncSendTask = (state) =>
          ((AsyncSendTask)state).Finish(new OperationCanceledException(Resources.NotConnectedException));
        ThreadPool.QueueUserWorkItem(cancelAsyncSendTask, task);
      }
    }


    internal void SetAsyncSendTask(AsyncSendTask sendTask)
    {
      if (!this.asyncSendTask.CompareAndSet(null, sendTask))
        throw new InternalErrorException(10946304);
    }
    

    /// <summary>
    /// Clears the slot only if it still holds this exact task; any other content throws.
    /// </summary>
    internal void ReleaseAsyncSendTask(AsyncSendTask sendTask)
    {
      if (!this.asyncSendTask.SetWhen(sendTask, null))
        throw new InternalErrorException(10946305);
    }
    

    internal void ChannelWrite(byte[] buffer, int offset, int count)
    {
      try
      {
        // Set before the write, so a write that fails still counts as the last transmit time.
        this.lastTxTime = Environment.TickCount;
        this.Channel.Write(buffer, offset, count);
      }
      catch (ObjectDisposedException e)
      {
        // A disposed channel surfaces to callers as an IOException.
        throw new IOException(Resources.SendOverClosedChannel, e);
      }
    }




    internal void SetEncryptionKey(byte[] key)
    {
      this.cipher.Value = key != null ? RpcCryptUtilities.CreateCipher(key) : null;
    }


    internal bool IsEncrypted()
    {
      return this.cipher.Value != null && this.serialNumber != null;
    }
    



    /// <summary>
    /// Acquire lock for sending action and invoke completed action when lock was acquired.
    /// </summary>
    /// <param name="completed">Action to be invoked when lock was acquired.</param>
    internal void AcquireSendingLock(Action<IDisposable> completed)
    {
      this.sendingCommand.AsyncAcquire(completed);
    }
    

    /// <summary>
    /// Encrypts first, then SLIP-formats; ProcessInputData reverses this order on input.
    /// </summary>
    internal byte[] PrepareOutputData(byte[] data)
    {
      data = RpcCryptUtilities.EncryptFrame(this.cipher.Value, this.serialNumber, data);
      return SlipFrame.Format(data, true);
    }
    

    internal void StopKeepAlive()
    {
      SysTools.Free(this.keepAliveTimer.GetAndSet(null));
    }
    

    /// <summary>
    /// Example: period 5000 ms and last write 3000 ms ago gives delay 2000; 7000 ms ago gives 0.
    /// The timer fires once (period -1).
    /// </summary>
    internal void StartKeepAlive()
    {
      var settings = this.PingSettings;
      if (settings.IsDisabled)
        return;

      var period = settings.PeriodMilliseconds;
      var lastTxTime = this.lastTxTime;
      var delay = 0;
      if (lastTxTime != null)
      {
        var elapsedFromLastTx = Environment.TickCount - lastTxTime.Value;
        delay = Math.Max(0, period - elapsedFromLastTx);
      }
      // This Timer constructor passes the timer itself as state, which KeepAliveTrigger compares
      // against the stored value.
      var timer = new Timer(this.KeepAliveTrigger);
      this.keepAliveTimer.Value = timer;
      timer.Change(delay, -1);
    }


    /// <summary>
    /// A frame failing decryption or extraction is dropped without notice.
    /// </summary>
    private void ProcessInputData(byte[] data)
    {
      data = RpcCryptUtilities.DecryptFrame(this.cipher.Value, this.serialNumber, data);
      if (data == null)
        return;  // invalid checksum

      var frame = Utilities.ExtractFrame(data);
      if (frame == null)
        return; // invalid frame

      switch (frame[0])
      {
        case Utilities.FirstByteInAnswer:
        case Utilities.FirstByteInFault:
          this.ProcessFrame(frame);
          break;

        case Utilities.FirstByteInCall:
          this.ProcessEvent(frame);
          break;

        case Utilities.FirstByteInAsyncData:
          this.notifyEvent(frame);
          break;
          
        default:
          this.EventDispatcher.NotifyException(new NotSupportedException(Resources.UnrecognizedFrame));
          return;
      }
    }
    

    private void ProcessFrame(byte[] frame)
    {
      var task = this.asyncSendTask.GetAndSet(null);
      if (task != null)
        task.Finish(frame);
    }


    private void ProcessEvent(byte[] frame)
    {
      var ack = this.notifyEvent(frame) ? Utilities.AckPositiveResponse : Utilities.AckNegativeResponse;
      // The ack is encrypted and framed like any other output, and it is negative when notifyEvent
      // returns false.
      var outputData = this.PrepareOutputData(ack);

      try
      {
        this.ChannelWrite(outputData, 0, outputData.Length);
      }
      catch (Exception e)
      {
        // No need to propagate this exception because client application can't do something.
        this.EventDispatcher.NotifyException(e);
      }
    }


    private void KeepAliveTrigger(object state)
    {
      // Only the currently stored timer proceeds, so a stopped or replaced timer's late callback
      // does nothing.
      if (!this.keepAliveTimer.CompareAndSet((Timer)state, null))
        return; // stopped or triggered again

      if (this.Channel == null)
        return; // panel disconnected

      var settings = this.PingSettings;
      if (settings.IsDisabled)
        return; // keep-alive disabled

      try
      {
        this.sendingGuard = this.sendingCommand.TryAcquire();
        // When a command holds the semaphore, no ping is sent and no new timer is started here.
        if (this.sendingGuard != null)
        {
          this.keepAliveSendTask = new AsyncSendTask(
            settings.TimeoutMilliseconds,
            settings.Retries,
            this.KeepAliveWriteCallback,
            this.KeepAliveResultCallback,
            null);

          this.SetAsyncSendTask(this.keepAliveSendTask);
          this.keepAliveSendTask.Begin();
        }
      }
      catch (Exception e)
      {
        // On failure the guard is released, the timer is rescheduled and the exception is
        // reported.
        SysTools.Free(ref this.sendingGuard);
        this.StartKeepAlive();
        this.EventDispatcher.NotifyException(e);
      }
    }


    private void KeepAliveWriteCallback(object notUsed, Action<object> writtenCallback, object stateCallback)
    {
      var outputData = this.PrepareOutputData(Utilities.PingRequest);
      this.ChannelWrite(outputData, 0, outputData.Length);
      writtenCallback(stateCallback);
    }


    private void KeepAliveResultCallback(object notUsed, byte[] receivedData, Exception error)
    {
      this.ReleaseAsyncSendTask(this.keepAliveSendTask);
      this.keepAliveSendTask = null;
      if (error != null)
        this.EventDispatcher.NotifyException(error);

      // The connection counts as alive only when reply data arrived.
      this.EventDispatcher.NotifyConnectionState(receivedData != null);

      SysTools.Free(ref this.sendingGuard);
      this.StartKeepAlive();
    }


    private void Dispose(bool explicitDispose)
    {
      // The flag is set first so a repeated Dispose does nothing; the finalizer path does no work.
      if (explicitDispose && !this.disposed)
      {
        this.disposed = true;
        this.StopKeepAlive();
        this.Close();
        SysTools.Free(ref this.sendingGuard);
      }
    }
  }
}
