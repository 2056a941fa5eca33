namespace Ace.CA
{
  using System;
  using System.Collections.Generic;
  using System.Security.Cryptography;
  using System.Text;
  using Ace.Utilities;


  /// <summary>
  /// Represents a CA device.
  /// </summary>
  public class CAPanel : ISender, IDisposable, INotifier
  {
    /// <summary>
    /// Shared with InternalPanel; for CADeviceType.None this is EventDispatcher.Fake.
    /// </summary>
    private readonly EventDispatcher eventDispatcher;

    /// <summary>
    /// Null for CADeviceType.None. NotifyEvent then always returns false and BeginSend always
    /// throws.
    /// </summary>
    private readonly MessageFactories eventMessageFactories;

    private readonly InternalPanel panel;

    private string serialNumber;


    /// <summary>
    /// Enum.IsDefined rejects integer values cast to CADeviceType that have no named member.
    /// </summary>
    public CAPanel(CADeviceType deviceType)
    {
      if (!Enum.IsDefined(typeof(CADeviceType), deviceType))
        throw new NotSupportedException(Resources.TheValueIsOutOfRange);

      if (deviceType == CADeviceType.None)
      {
        this.eventDispatcher = EventDispatcher.Fake;
        this.eventMessageFactories = null;
      }
      else
      {
        this.eventDispatcher = EventDispatcher.Create(this);

        this.eventMessageFactories = MessageFactories.Create(deviceType);
      }

      // The panel calls NotifyEvent for incoming event frames. Its return value picks a positive
      // or negative acknowledgement.
      this.panel = new InternalPanel(this.eventDispatcher, this.NotifyEvent);
    }

    
    /// <summary>
    /// Dispose(false) returns without touching the panel. InternalPanel has its own finalizer.
    /// </summary>
    ~CAPanel()
    {
      this.Dispose(false);
    }
    

    /// <summary>
    /// Gets the serial number of the control panel.
    /// </summary>
    public string SerialNumber
    {
      get
      {
        if (this.panel.IsDisposed)
          throw new ObjectDisposedException("panel");
        
        return this.serialNumber;
      }
      set
      {
        if (this.panel.IsDisposed)
          throw new ObjectDisposedException("panel");

        // The string is kept as given, so the getter returns it unchanged rather than rebuilding
        // it from the number.
        this.serialNumber = value;

        if (value == null)
        {
          this.panel.SerialNumber = null;
        }
        else
        {
          // Only the last six characters are used, and each character code becomes one byte. A
          // string shorter than six throws IndexOutOfRangeException. A character above 255 throws
          // OverflowException.
          var number = new byte[6];
    
          for (var i = 0; i < 6; i++)
          {
            var character = value[value.Length - i - 1];
    
            number[number.Length - i - 1] = Convert.ToByte(character);
          }
    
          // The six bytes are packed big-endian into 48 bits, e.g. "123456" gives 0x313233343536.
          // These are character codes, so "000001" is 0x303030303031, not 1.
          var serialNumber = number[5] + (((long)number[4]) << 8) + (((long)number[3]) << 16) + (((long)number[2]) << 24) + (((long)number[1]) << 32) + (((long)number[0]) << 40);

          this.panel.SerialNumber = serialNumber;
        }
      }
    }
    

    /// <summary>
    /// Gets the serial number of the control panel.
    /// </summary>
    public long LongSerialNumber
    {
      // Value throws InvalidOperationException while no serial number is set.
      get { return this.panel.SerialNumber.Value; }
      // This goes straight to the panel, so the string returned by SerialNumber keeps its previous
      // value.
      set { this.panel.SerialNumber = value; }
    }



    /// <summary>
    /// Gets the collection of message factories that are used for processing event
    /// messages.
    /// </summary>
    public ICollection<IMessageFactory> EventMessageFactories
    {
      // Returns null for a panel created with CADeviceType.None.
      get { return this.panel.IsDisposed ? throw new ObjectDisposedException("panel") : (ICollection<IMessageFactory>)this.eventMessageFactories; }
    }



    /// <summary>
    /// Gets or sets the ping service settings.
    /// </summary>
    public PingSettings PingSettings
    {
      get { return this.panel.IsDisposed ? throw new ObjectDisposedException("panel") : this.panel.PingSettings; }
      set
      {
        if (this.panel.IsDisposed)
          throw new ObjectDisposedException("panel");

        // Every disabled setting is stored as the single PingSettings.Disabled value.
        this.panel.PingSettings = value.IsDisabled ? PingSettings.Disabled : value;
      }
    }


    /// <summary>
    /// Gets the currently used communication channel.
    /// </summary>
    public ICommunicationChannel Channel
    {
      get { return this.panel.IsDisposed ? throw new ObjectDisposedException("panel") : this.panel.Channel; }
    }
    

    /// <summary>
    /// Create new encryption key.
    /// </summary>
    /// <param name="password">Passwords to combine together using new 12-bit metod.</param>
    /// <returns>New encryption key.</returns>
    public static byte[] MakeEncryptionKey(params string[] password)
    {
      // Each password yields 8 key bytes. Three passwords give a 24-byte key; an empty array gives
      // an empty key.
      var encryptionKeyBytes = new byte[password.Length * 8];

      var passwordBytes = new byte[12];

      // Non-ASCII characters throw EncoderFallbackException instead of being replaced with '?'.
      var asciiAndException = Encoding.GetEncoding(
        Encoding.ASCII.EncodingName,
        EncoderFallback.ExceptionFallback,
        DecoderFallback.ExceptionFallback);

      for (var p = 0; p < password.Length; p++)
      {
        // The buffer is cleared every pass so a short password is zero-padded, not padded with the
        // previous one. A password over 12 characters does not fit and GetBytes throws.
        Array.Clear(passwordBytes, 0, passwordBytes.Length);
        var s = password[p];
        asciiAndException.GetBytes(s, 0, s.Length, passwordBytes, 0);

        // The 12 bytes are read as eight 12-bit groups. Each group is reduced to one key byte at
        // offset p * 8.
        var i = p * 8;

        // 1's complement + transform to 8 bits from 12 bits
        encryptionKeyBytes[i + 0] = MixAndCompact12Bits((passwordBytes[0] << 4) | (passwordBytes[1] >> 4));
        encryptionKeyBytes[i + 1] = MixAndCompact12Bits(((passwordBytes[1] & 0x0F) << 8) | passwordBytes[2]);

        encryptionKeyBytes[i + 2] = MixAndCompact12Bits((passwordBytes[3] << 4) | (passwordBytes[4] >> 4));
        encryptionKeyBytes[i + 3] = MixAndCompact12Bits(((passwordBytes[4] & 0x0F) << 8) | passwordBytes[5]);

        encryptionKeyBytes[i + 4] = MixAndCompact12Bits((passwordBytes[6] << 4) | (passwordBytes[7] >> 4));
        encryptionKeyBytes[i + 5] = MixAndCompact12Bits(((passwordBytes[7] & 0x0F) << 8) | passwordBytes[8]);

        encryptionKeyBytes[i + 6] = MixAndCompact12Bits((passwordBytes[9] << 4) | (passwordBytes[10] >> 4));
        encryptionKeyBytes[i + 7] = MixAndCompact12Bits(((passwordBytes[10] & 0x0F) << 8) | passwordBytes[11]);
      }

      return encryptionKeyBytes;
    }
    

    /// <summary>
    /// Calculate total synchronization stamp for a tree of N branches.
    /// </summary>
    /// <param name="synchronizationStamps">Array of master branch and all branches for which synchronization stamps are available.</param>
    /// <returns>Total synchronization stamp.</returns>
    public static byte[] CalculateTotalSynchronizationStamp(params int[] synchronizationStamps)
    {
      if (synchronizationStamps == null)
        throw new ArgumentNullException("synchronizationStamps");

      if (synchronizationStamps.Length == 0)
        throw new ArgumentException(Resources.EmptyArrayOfBasicStamps, "synchronizationStamps");

      // Four fixed bytes, then each stamp as 4 big-endian bytes. Two stamps hash a 12-byte buffer.
      var total = new byte[synchronizationStamps.Length * 4 + 4];

      total[0] = 0xA1;
      total[1] = 0x0C;
      total[2] = 0x57;
      total[3] = 0x55;

      // Order matters: swapping two stamps changes the hash.
      for (var i = 0; i < synchronizationStamps.Length; i++)
      {
        var offset = i * 4 + 4;
        var stamp = synchronizationStamps[i];
        // Negative stamps are written as their two's complement bytes, e.g. -1 gives FF FF FF FF.
        total[offset + 0] = (byte)(stamp >> 24);
        total[offset + 1] = (byte)(stamp >> 16);
        total[offset + 2] = (byte)(stamp >> 8);
        total[offset + 3] = (byte)(stamp >> 0);
      }

      var md5 = MD5.Create();
      // Always returns 16 bytes, whatever the number of stamps.
      return md5.ComputeHash(total);
    }
    

    /// <summary>
    /// Asynchronously tries to discover the control panel connected to the given
    /// communication channel.
    /// </summary>
    /// <param name="channel">The communication channel.</param>
    /// <param name="timeout">Timeout measured in miliseconds.</param>
    /// <param name="retries">Retries.</param>
    /// <param name="callback">Callback function invoked by .NET Framework after operation is completed.</param>
    /// <param name="state">User-defined data associated with AsyncDiscovery.</param>
    /// <returns>An System.IAsyncResult object that references the asynchronous discovery.</returns>
    public static IAsyncResult BeginDiscover(ICommunicationChannel channel, int timeout, int retries, AsyncCallback callback, object state)
    {
      return new AsyncDiscovery(channel, timeout, retries, callback, state).Begin();
    }
    

    /// <summary>
    /// Waits for the pending asynchronous discovery to complete.
    /// </summary>
    /// <param name="asyncResult">The System.IAsyncResult object returned by a call to <see cref="CAPanel.BeginDiscover"/>.</param>
    /// <returns>CA device discovery information.</returns>
    public static ICADeviceDiscovery EndDiscover(IAsyncResult asyncResult)
    {
      // A result from a different Begin method fails this cast with InvalidCastException. The same
      // holds for every End method here.
      return ((AsyncDiscovery)asyncResult).End(null);
    }
    
    
    /// <summary>
    /// Asynchronously tries to retrieve serial number (id) of the control panel connected to the given
    /// communication channel.
    /// </summary>
    /// <param name="channel">The communication channel.</param>
    /// <param name="timeout">Timeout measured in miliseconds.</param>
    /// <param name="retries">Retries.</param>
    /// <param name="callback">Callback function invoked by .NET Framework after operation is completed.</param>
    /// <param name="state">User-defined data associated with AsyncPanelId.</param>
    /// <returns>An System.IAsyncResult object that references the asynchronous discovery.</returns>
    public static IAsyncResult BeginDiscoverId(ICommunicationChannel channel, int timeout, int retries, AsyncCallback callback, object state)
    {
      return new AsyncPanelId(channel, timeout, retries, callback, state).Begin();
    }
    

    /// <summary>
    /// Waits for the pending asynchronous discovery to complete.
    /// </summary>
    /// <param name="asyncResult">The System.IAsyncResult object returned by a call to <see cref="CAPanel.BeginDiscoverId"/>.</param>
    /// <returns>Control panel identifier.</returns>
    public static string EndDiscoverId(IAsyncResult asyncResult)
    {
      return ((AsyncPanelId)asyncResult).End(null);
    }
    

    /// <summary>
    /// Starts communication using given communication channel.
    /// </summary>
    /// <param name="channel">Communication channel.</param>
    /// <param name="owe">Determines whether dispose the channel together with this <see cref="CAPanel"/> object.</param>
    /// <exception cref="System.InvalidOperationException">Control panel is already open.</exception>
    public void Open(ICommunicationChannel channel, bool owe)
    {
      if (this.panel.IsDisposed)
        throw new ObjectDisposedException("panel");
      
      // With owe true, Close also disposes the channel.
      this.panel.Open(channel, owe);
    }


    /// <summary>
    /// Stops communication.
    /// </summary>
    public void Close()
    {
      if (this.panel.IsDisposed)
        throw new ObjectDisposedException("panel");
      
      this.panel.Close();
    }
    

    /// <summary>
    /// Initializes encrypted connection to the alarm panel.
    /// </summary>
    /// <param name="encryptionMode">Encryption mode.</param>
    /// <param name="masterEncryptionKey">Master encryption key.</param>
    /// <param name="timeout">Timeout measured in miliseconds.</param>
    /// <param name="retries">Retry counter.</param>
    /// <param name="callback">Callback function invoked by .NET Framework after operation is completed.</param>
    /// <param name="state">User-defined data associated with AsyncEncryptionInitializer.</param>
    /// <returns>An System.IAsyncResult object that references the asynchronous operation.</returns>
    public IAsyncResult BeginInitializeEncryption(EncryptionMode encryptionMode, byte[] masterEncryptionKey, int timeout, int retries, AsyncCallback callback, object state)
    {
      return new AsyncEncryptionInitializer(this.panel, encryptionMode, masterEncryptionKey, timeout, retries, callback, state).Begin();
    }
    

    /// <summary>
    /// Waits for the pending asynchronous operation to complete.
    /// </summary>
    /// <param name="asyncResult">The System.IAsyncResult object returned by a call to <see cref="CAPanel.BeginInitializeEncryption"/>.</param>
    public void EndInitializeEncryption(IAsyncResult asyncResult)
    {
      ((AsyncEncryptionInitializer)asyncResult).End(this.panel);
    }
    

    /// <summary>
    /// Cancels established encryption.
    /// </summary>
    public void CancelEncryption()
    {
      // With no cipher, InternalPanel.IsEncrypted reports false.
      this.panel.SetEncryptionKey(null);
    }


    /// <summary>
    /// Asynchronously discovers control panel on an already opened connection.
    /// </summary>
    /// <param name="timeout">Timeout measured in miliseconds.</param>
    /// <param name="retries">The retries count.</param>
    /// <param name="callback">Callback function invoked by .NET Framework after operation is completed.</param>
    /// <param name="state">User-defined data associated with AsyncDiscovery.</param>
    /// <returns>An System.IAsyncResult object that references the asynchronous discovery.</returns>
    public IAsyncResult BeginDiscovery(int timeout, int retries, AsyncCallback callback, object state)
    {
      return new AsyncDiscovery(this.panel, timeout, retries, callback, state).Begin();
    }
    

    /// <summary>
    /// Waits for the pending asynchronous discovery to complete.
    /// </summary>
    /// <param name="asyncResult">The System.IAsyncResult object returned by a call to <see cref="CAPanel.BeginDiscovery"/>.</param>
    /// <returns>CA device discovery information.</returns>
    public ICADeviceDiscovery EndDiscovery(IAsyncResult asyncResult)
    {
      return ((AsyncDiscovery)asyncResult).End(this.panel);
    }
    

    /// <summary>
    /// Asynchronously discovers CA panel identifier on an already opened connection.
    /// </summary>
    /// <param name="timeout">Timeout measured in miliseconds.</param>
    /// <param name="retries">The retries count.</param>
    /// <param name="callback">Callback function invoked by .NET Framework after operation is completed.</param>
    /// <param name="state">User-defined data associated with AsyncPanelId.</param>
    /// <returns>An System.IAsyncResult object that references the asynchronous discovery.</returns>
    public IAsyncResult BeginGetId(int timeout, int retries, AsyncCallback callback, object state)
    {
      return new AsyncPanelId(this.panel, timeout, retries, callback, state).Begin();
    }
    

    /// <summary>
    /// Waits for the pending asynchronous discovery to complete.
    /// </summary>
    /// <param name="asyncResult">The System.IAsyncResult object returned by a call to <see cref="CAPanel.BeginGetId"/>.</param>
    /// <returns>Control panel identifier.</returns>
    public string EndGetId(IAsyncResult asyncResult)
    {
      return ((AsyncPanelId)asyncResult).End(this.panel);
    }
    

    /// <summary>
    /// Asynchronously changes application master key.
    /// </summary>
    /// <param name="encryptionMode">Encryption mode.</param>
    /// <param name="passwords">Control panel passwords.</param>
    /// <param name="timeout">Timeout measured in miliseconds.</param>
    /// <param name="retries">Retries.</param>
    /// <param name="callback">Callback function invoked by .NET Framework after operation is completed.</param>
    /// <param name="state">User-defined data associated with AsyncChangeMasterKey.</param>
    /// <returns>An System.IAsyncResult object that references the asynchronous operation.</returns>
    public IAsyncResult BeginChangeMasterKey(EncryptionMode encryptionMode, string[] passwords, int timeout, int retries, AsyncCallback callback, object state)
    {
      if (passwords == null)
        throw new ArgumentNullException("passwords");
      
      return new AsyncChangeMasterKey(this.panel, encryptionMode, passwords, timeout, retries, callback, state).Begin();
    }
    

    /// <summary>
    /// Waits for the pending asynchronous operation to complete.
    /// </summary>
    /// <param name="asyncResult">The System.IAsyncResult object returned by a call to <see cref="CAPanel.BeginChangeMasterKey"/>.</param>
    public void EndChangeMasterKey(IAsyncResult asyncResult)
    {
      ((AsyncChangeMasterKey)asyncResult).End(this.panel);
    }
    

    /// <summary>
    /// Asynchronously opens communication with the device.
    /// </summary>
    /// <param name="pin">PIN number.</param>
    /// <param name="loginPurpose">Login purpose.</param>
    /// <param name="timeout">Timeout measured in miliseconds.</param>
    /// <param name="retries">Retries.</param>
    /// <param name="callback">Callback function invoked by .NET Framework after operation is completed.</param>
    /// <param name="state">User-defined data associated with AsyncLogin.</param>
    /// <returns>An System.IAsyncResult object that references the asynchronous operation.</returns>
    public IAsyncResult BeginLogin(string pin, CALoginPurpose loginPurpose, int timeout, int retries, AsyncCallback callback, object state)
    {
      return new AsyncLogin(this.panel, pin, loginPurpose, timeout, retries, callback, state).Begin();
    }
    

    /// <summary>
    /// Waits for the pending asynchronous operation to complete.
    /// </summary>
    /// <param name="asyncResult">The System.IAsyncResult object returned by a call to <see cref="CAPanel.BeginLogin"/>.</param>
    public void EndLogin(IAsyncResult asyncResult)
    {
      ((AsyncLogin)asyncResult).End(this.panel);
    }
    

    /// <summary>
    /// Asynchronously stops communication with the device.
    /// </summary>
    /// <param name="timeout">Timeout measured in miliseconds.</param>
    /// <param name="retries">Retries.</param>
    /// <param name="callback">Callback function invoked by .NET Framework after operation is completed.</param>
    /// <param name="state">User-defined data associated with AsyncLogoff.</param>
    /// <returns>An System.IAsyncResult object that references the asynchronous operation.</returns>
    public IAsyncResult BeginLogout(int timeout, int retries, AsyncCallback callback, object state)
    {
      return new AsyncLogoff(this.panel, timeout, retries, callback, state).Begin();
    }
    

    /// <summary>
    /// Waits for the pending asynchronous operation to complete.
    /// </summary>
    /// <param name="asyncResult">The System.IAsyncResult object returned by a call to <see cref="CAPanel.BeginLogout"/>.</param>
    public void EndLogout(IAsyncResult asyncResult)
    {
      ((AsyncLogoff)asyncResult).End(this.panel);
    }
    

    /// <summary>
    /// Asynchronously sends ping frame.
    /// </summary>
    /// <param name="timeout">Timeout measured in miliseconds.</param>
    /// <param name="retries">Retries.</param>
    /// <param name="callback">Callback function invoked by .NET Framework after operation is completed.</param>
    /// <param name="state">User-defined data associated with AsyncPing.</param>
    /// <returns>An System.IAsyncResult object that references the asynchronous operation.</returns>
    public IAsyncResult BeginPing(int timeout, int retries, AsyncCallback callback, object state)
    {
      return new AsyncPing(this.panel, timeout, retries, callback, state).Begin();
    }
    

    /// <summary>
    /// Waits for the pending asynchronous operation to complete.
    /// </summary>
    /// <param name="asyncResult">The System.IAsyncResult object returned by a call to <see cref="CAPanel.BeginPing"/>.</param>
    public void EndPing(IAsyncResult asyncResult)
    {
      ((AsyncPing)asyncResult).End(this.panel);
    }
    

    /// <summary>
    /// Asynchronously sends a message to the alarm panel.
    /// </summary>
    /// <param name="message">Message to be passed to the alarm panel.</param>
    /// <param name="timeout">Timeout measured in miliseconds.</param>
    /// <param name="retries">Retries.</param>
    /// <param name="callback">Callback function invoked by .NET Framework after operation is completed.</param>
    /// <param name="state">User-defined data associated with AsyncCall.</param>
    /// <returns>An System.IAsyncResult object that references the asynchronous operation.</returns>
    public IAsyncResult BeginSend(IMessage message, int timeout, int retries, AsyncCallback callback, object state)
    {
      // The null check runs before the disposed check, so a null message throws
      // ArgumentNullException even after Dispose.
      if (message == null)
        throw new ArgumentNullException("message", Resources.MissingMessage);

      if (this.panel.IsDisposed)
        throw new ObjectDisposedException("panel");

      // The message's protocol must be one the device type's factories accept. A None panel
      // rejects every message.
      if (this.eventMessageFactories == null || !this.eventMessageFactories.IsProtocolValid(message.Factory.Driver.ProtocolType))
        throw new ArgumentOutOfRangeException("message", message, Resources.TheGivenMessageDoesNotImplementExpectedProtocol);

      return new AsyncCall(this.panel, message, timeout, retries, callback, state).Begin();
    }
    

    /// <summary>
    /// Waits for the pending asynchronous operation to complete.
    /// </summary>
    /// <param name="asyncResult">The System.IAsyncResult object returned by a call to <see cref="CAPanel.BeginSend"/>.</param>
    /// <returns>Message received from the control panel.</returns>
    public IMessage EndSend(IAsyncResult asyncResult)
    {
      return ((AsyncCall)asyncResult).End(this.panel);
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
    /// Monitores control panel events.
    /// </summary>
    /// <param name="listener">Event observer.</param>
    public void AddListener(IListener listener)
    {
      if (this.panel.IsDisposed)
        throw new ObjectDisposedException("panel");

      this.eventDispatcher.AddListener(listener);
    }
    

    /// <summary>
    /// Ignores control panel events.
    /// </summary>
    /// <param name="listener">Event observer.</param>
    public void RemoveListener(IListener listener)
    {
      if (this.panel.IsDisposed)
        throw new ObjectDisposedException("panel");

      this.eventDispatcher.RemoveListener(listener);
    }
    

    /// <summary>
    /// Releases the resources used by this object.
    /// </summary>
    /// <param name="explicitDispose">True to release both managed and unmanaged resources; false to release only unmanaged resources. 
    /// When the value of disposing is false, the method has been called by the runtime from inside the finalizer and you should not 
    /// reference other objects. Only unmanaged resources can be disposed.</param>
    protected virtual void Dispose(bool explicitDispose)
    {
      // Finalizer path: the panel may already be finalized, so it is not touched.
      if (!explicitDispose)
      {
        return;
      }
      
      this.panel.Dispose();
    }



    /// <summary>
    /// Each bit is XORed with the bit above it, then bits 11, 8, 5 and 2 are dropped. Bit pairs
    /// 10-9, 7-6, 4-3 and 1-0 become the output byte from high to low. E.g. 0x555 gives 0xFF and
    /// 0xFFF gives 0x00.
    /// </summary>
    private static byte MixAndCompact12Bits(int value)
    {
      var x = value ^ value >> 1;
      return (byte)(((x & 0x600) >> 3) | ((x & 0xC0) >> 2) | ((x & 0x18) >> 1) | (x & 0x03));
    }
    

    /// <summary>
    /// Returns true only when a listener accepted the decoded event. For event frames this selects
    /// the positive acknowledgement.
    /// </summary>
    private bool NotifyEvent(byte[] frame)
    {
      if (this.eventMessageFactories == null)
        return false;

      // The length check comes before the header bytes are indexed.
      if (frame.Length < 5)
        return false;

      // Fixed header bytes at 0, 1, 3 and 4. Byte 2 selects the service whose factory decodes the
      // body.
      if (frame[0] != Utilities.FirstByteInCall || frame[1] != 0xE0 || frame[3] != 0xE0 || frame[4] != 0x00)
        return false;
      
      IMessageFactory factory;
      // A service with no registered factory yields false.
      if (this.eventMessageFactories.TryGetMessageFactory((CAService)frame[2], out factory))
      {
        var result = Utilities.AnalyseResult(frame, false);
        
        // Only a "call" result carries the event body, in its "data" property at index 0.
        if (result != null && result.Info.Id == "call")
        {
          var eventBody = (byte[])result.GetProperty("data", 0, typeof(byte[]));
          var eventMessage = Utilities.AnalyseResult(factory, eventBody);
          if (eventMessage != null)
            return this.eventDispatcher.NotifyEvent(eventMessage);
        }
      }

      return false;
    }
  }
}
