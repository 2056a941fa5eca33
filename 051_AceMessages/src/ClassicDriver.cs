/*
 * Loads a binary driver image and answers lookups into it for the message factory and the metadata
 * collections. Loader.Probe reads the first 12 bytes to learn the file size. Loader.Load then
 * checks the signature, CRC and header offsets before building a ClassicDriver. The header holds
 * 3-byte big-endian offsets at fixed positions; texts, messages and properties are sorted tables
 * found by binary search. ClassicMessageFactory maps a message name to a text id, then a message
 * id, then a default packet, and wraps the ClassicDecoder built from it in a ClassicMessage.
 * Parsed metadata and regexes are cached per driver behind weak references.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Ace.Messages
{
  //--- Interface ---------------------------------------------------------------

  internal class ClassicDriver : MessageDriver
  {
    // Driver file format
    private const int
      StubDriverFileSize = 12,
      MinimumDriverFileSize = 32,
      MaximumDriverFileSize = 1*1024*1024,
      DriverFileVersionLocation = 16,
      TextsLocation = 19,
      MessagesLocation = 22,
      RootDecoderLocation = 25,
      MaximumPacketSizeLocation = 28,
      DriverFileCrcPolynomian = unchecked((int)0xEDB88320);

    /// <summary>
    /// The whole driver image. Every id and offset used by this class and its callers is a position
    /// in this array.
    /// </summary>
    private readonly byte[] data;
    /// <summary>
    /// -1 for the first signature kind, otherwise the version byte (0 to 2) read from byte 8.
    /// GetProtocol uses it to choose where the protocol word sits.
    /// </summary>
    private readonly int variant;

    /// <summary>
    /// Caches are keyed by record offset. A WeakReference lets the collector reclaim a parsed
    /// object while the dictionary entry stays; the entry's Target is refilled on the next request.
    /// </summary>
    private Dictionary<int, WeakReference> cacheMetaMessage = new Dictionary<int, WeakReference>();
    private Dictionary<int, WeakReference> cacheMetaProperty = new Dictionary<int, WeakReference>();
    private Dictionary<int, WeakReference> cacheRegex = new Dictionary<int, WeakReference>();

    /// <summary>
    /// Only Loader.Load calls this, after the checksum and header checks have passed.
    /// </summary>
    private ClassicDriver(byte[] data, int variant)
    {
      this.data = data;
      this.variant = variant;
    }

    /// <summary>
    /// Read from the header on every access, as a 3-byte big-endian value at bytes 28 to 30.
    /// </summary>
    internal int MaxPacketSize
    { get { return (int)LoadValue(data, MaximumPacketSizeLocation, 3); } }

    /// <summary>
    /// Each call returns a new reader, so callers never share a read position.
    /// </summary>
    internal ClassicReader GetReader(int offset)
    {
      return new ClassicReader(data, offset);
    }

    /// <summary>
    /// Handles three cases. If the id is absent, it creates the object and adds it. If the entry
    /// exists but was collected, it recreates the object into the same WeakReference. Otherwise it
    /// returns the live target. The lock stops two threads from both adding one key, where Add
    /// would throw. The local holds a strong reference, so the object cannot be collected before it
    /// is returned.
    /// </summary>
    internal MetaMessage GetMetaMessage(int id)
    {
      lock (cacheMetaMessage)
      {
        WeakReference w = null;
        MetaMessage m = null;
        if (!cacheMetaMessage.TryGetValue(id, out w))
          cacheMetaMessage.Add(id, new WeakReference(m = new MetaMessage(this.GetReader(id))));
        else if ((m = w.Target as MetaMessage) == null)
          w.Target = m = new MetaMessage(this.GetReader(id));
        return m;
      }
    }

    /// <summary>
    /// Same three-case weak cache as GetMetaMessage, under its own lock, keyed by property record
    /// offset.
    /// </summary>
    internal MetaProperty GetMetaProperty(int propId)
    {
      lock (cacheMetaProperty)
      {
        WeakReference w = null;
        MetaProperty m = null;
        if (!cacheMetaProperty.TryGetValue(propId, out w))
          cacheMetaProperty.Add(propId, new WeakReference(m = new MetaProperty(this.GetReader(propId))));
        else if ((m = w.Target as MetaProperty) == null)
          w.Target = m = new MetaProperty(this.GetReader(propId));
        return m;
      }
    }

    /// <summary>
    /// Same weak cache for compiled patterns. A pattern failing to compile surfaces from
    /// CreateRegex as an internal error.
    /// </summary>
    internal Regex GetRegex(int patternId)
    {
      lock (cacheRegex)
      {
        WeakReference w = null;
        Regex r = null;
        if (!cacheRegex.TryGetValue(patternId, out w))
          cacheRegex.Add(patternId, new WeakReference(r = this.CreateRegex(patternId)));
        else if ((r = w.Target as Regex) == null)
          w.Target = r = this.CreateRegex(patternId);
        return r;
      }
    }

    /// <summary>
    /// Binary search over the text table. The table is a count followed by entries 3 bytes apart,
    /// each referring to a string. The table must be sorted in the order ClassicReader.CompareTo
    /// uses. The id returned is the string's own offset, and 0 means not found; every caller tests
    /// for 0.
    /// </summary>
    internal int GetTextId(string text)
    {
      ClassicReader r = this.GetReader((int)LoadValue(data, TextsLocation, 3));
      // After ReadInt the reader sits on the first entry, so table is the base for the i * 3
      // stride.
      int i, size = r.ReadInt(), table = r.Offset, first = 0, last = size - 1;
      while (first <= last)
      {
        // Midpoint of the current range. For size 5, the first probe is entry 2; if that text is
        // smaller, the range becomes 3..4 and the next probe is entry 3.
        i = (first + last) >> 1;
        r = this.GetReader(table + i * 3).ReadReader();
        // The offset is taken before comparing, so the returned id is the start of the text,
        // wherever the comparison leaves the reader.
        int offset = r.Offset;
        int cmp = r.CompareTo(text);
        if (cmp < 0)
          first = i + 1;
        else if (cmp > 0)
          last = i - 1;
        else
          return offset;
      }
      return 0;
    }

    /// <summary>
    /// Same search over the message table, whose entries refer to message records. The first int of
    /// each record is its text id, and the table is sorted by that number. It returns the record
    /// offset, or 0. A textId of 0 finds the record whose text id is 0; the factory and
    /// CreatePropertiesInfo use that record as the context message.
    /// </summary>
    internal int GetMessageId(int textId)
    {
      ClassicReader r = this.GetAvailableMessages();
      int i, size = r.ReadInt(), table = r.Offset, first = 0, last = size - 1;
      while (first <= last)
      {
        i = (first + last) >> 1;
        r = this.GetReader(table + i * 3).ReadReader();
        int offset = r.Offset;
        int cmp = r.ReadInt() - textId;
        if (cmp < 0)
          first = i + 1;
        else if (cmp > 0)
          last = i - 1;
        else
          return offset;
      }
      return 0;
    }

    internal ClassicReader GetDecoders()
    { return this.GetReader((int)LoadValue(data, RootDecoderLocation, 3)); }

    internal ClassicReader GetAvailableMessages()
    { return this.GetReader((int)LoadValue(data, MessagesLocation, 3)); }

    /// <summary>
    /// Property tables are a count followed by 6-byte entries, each a text id then a property id,
    /// sorted by text id. It returns the property id for textId, or 0 when absent or when the table
    /// is empty.
    /// </summary>
    internal int FindProperty(int propsId, int textId)
    {
      ClassicReader r = this.GetReader(propsId);
      int size = r.ReadInt();
      if (size > 0)
      {
        int table = r.Offset, first = 0, last = size - 1, i;
        while (first <= last)
        {
          i = (first + last) >> 1;
          r = this.GetReader(i * 6 + table);
          int cmp = textId - r.ReadInt();
          if (cmp < 0)
            last = i - 1;
          else if (cmp > 0)
            first = i + 1;
          else
            return r.ReadInt();
        }
      }
      return 0;
    }

    /// <summary>
    /// Searches an enum table of size entries, 6 bytes apart and sorted by value. Each entry is a
    /// text id followed by a reference to a long value. It returns the text id for value, or 0.
    /// </summary>
    internal int FindEnumText(int size, int sortedByValueId, long value)
    {
      int first = 0, last = size - 1, i;
      while (first <= last)
      {
        i = (first + last) >> 1;
        ClassicReader r = this.GetReader(i * 6 + sortedByValueId);
        int textId = r.ReadInt();
        long cmp = value - r.ReadReader().ReadLong();
        if (cmp < 0)
          last = i - 1;
        else if (cmp > 0)
          first = i + 1;
        else
          return textId;
      }
      return 0;
    }

    /// <summary>
    /// The same entry layout sorted by text id instead. It returns the entry's second field, which
    /// is the reference FindEnumText follows to read the long value, or 0.
    /// </summary>
    internal int FindEnumValue(int size, int sortedByTextId, int textId)
    {
      int first = 0, last = size - 1, i;
      while (first <= last)
      {
        i = (first + last) >> 1;
        ClassicReader r = this.GetReader(i * 6 + sortedByTextId);
        int cmp = textId - r.ReadInt();
        if (cmp < 0)
          last = i - 1;
        else if (cmp > 0)
          first = i + 1;
        else
          return r.ReadInt();
      }
      return 0;
    }

    /// <summary>
    /// The int at typeId is the property type code. The reader is left just past it for the Prop
    /// constructor. Signed and SignedRestricted share one class, told apart by the flag. Any
    /// unlisted code throws an internal error. decoder may be null when only metadata is wanted, as
    /// in CreatePropertyInfo.
    /// </summary>
    internal Prop GetProp(int typeId, ClassicDecoder decoder)
    {
      ClassicReader r = this.GetReader(typeId);
      ClassicPropertyType type = (ClassicPropertyType)r.ReadInt();

      switch (type)
      {
        case ClassicPropertyType.Int:
          return new PropInt(this, decoder, r);
        case ClassicPropertyType.Eval:
          return new PropEval(this, decoder, r);
        case ClassicPropertyType.Bool:
          return new PropBool(this, decoder, r);
        case ClassicPropertyType.Bcd:
          return new PropBcd(this, decoder, r);
        case ClassicPropertyType.TextNullterminated:
          return new PropTextNullterminated(this, decoder, r);
        case ClassicPropertyType.AccountCode:
          return new PropACode(this, decoder, r);
        case ClassicPropertyType.InternetAddress:
          return new PropIP(this, decoder, r);
        case ClassicPropertyType.Message:
          return new PropMessage(this, decoder, r);
        case ClassicPropertyType.Signed:
          return new PropSigned(this, decoder, r, false);
        case ClassicPropertyType.TextVariable:
          return new PropTextVariable(this, decoder, r);
        case ClassicPropertyType.TextFixed:
          return new PropTextFixed(this, decoder, r);
        case ClassicPropertyType.TextDynamic:
          return new PropTextDynamic(this, decoder, r);
        case ClassicPropertyType.SignedRestricted:
          return new PropSigned(this, decoder, r, true);
        case ClassicPropertyType.DateTime:
          return new PropDateTime(this, decoder, r);
        case ClassicPropertyType.ConcatIdBcd:
          return new PropContactId(this, decoder, r);
        default:
          throw new Ace.Utilities.InternalErrorException(9569795);
      }
    }

    /// <summary>
    /// The protocol word is big-endian, at byte 12 for the first signature kind and byte 4
    /// otherwise. For example, bytes 00 00 01 02 give 258.
    /// </summary>
    protected override int GetProtocol()
    {
      int offset = this.variant < 0 ? StubDriverFileSize : 4;
      return (this.data[offset] << 24) + (this.data[offset + 1] << 16) + (this.data[offset + 2] << 8) + this.data[offset + 3];
    }

    protected override IAttributeCollection CreateFactoryAttributes()
    {
      // The header offset at byte 16 points to the build record that supplies the driver, protocol
      // and build numbers.
      MetaBuild build = new MetaBuild(this.GetReader((int)LoadValue(this.data, DriverFileVersionLocation, 3)));
      return new Attributes().SetDriverVersion(build.Driver.ToString()).SetProtocolVersion(build.Protocol.ToString()).SetBuildNumber(build.Build.ToString("G", CultureInfo.InvariantCulture)).SetMPS(this.MaxPacketSize);
    }

    protected override IMessageInfoCollection CreateMessagesInfo()
    { return new ClassicMessagesInfo(this); }

    /// <summary>
    /// Describes the properties of the context message. With no context record, propsId 0 yields a
    /// collection that is empty and whose indexer throws.
    /// </summary>
    protected override IPropertyInfoCollection CreatePropertiesInfo()
    {
      int messages = this.GetMessageId(0);
      return new ClassicPropertiesInfo(this, messages > 0 ? this.GetMetaMessage(messages).PropsId : 0);
    }

    protected override IMessageFactory CreateMessageFactory()
    { return new ClassicMessageFactory(this); }

    //--- Load --------------------------------------------------------------------

    private static long LoadValue(byte[] data, int offset, int size)
    {
      // Reads size bytes as an unsigned big-endian number. For example, bytes 01 02 03 with size 3
      // give 0x010203 = 66051. There is no bounds check beyond what array indexing throws.
      long value = 0;
      while (size-- > 0) value = (value << 8) | data[offset++];
      return value;
    }

    private Regex CreateRegex(int patternId)
    {
      // Pattern id 1 is served by a built-in anchored pattern of digits and upper-case letters.
      // Other ids are offsets of pattern strings in the image. Any construction failure becomes an
      // internal error.
      try
      { return new Regex(patternId == 1 ? @"^[0-9A-Z]*$" : this.GetReader(patternId).ReadString(), RegexOptions.Singleline | RegexOptions.CultureInvariant); }
      catch (Exception) { throw new Ace.Utilities.InternalErrorException(10749952); }
    }

    //--- Internal types ----------------------------------------------------------

    internal struct Loader : ILoader
    {
      // Loader

      int ILoader.Probe(byte[] stub)
      {
        // The stub must hold at least 12 bytes. The first signature kind stores a 4-byte size at
        // byte 4. The second stores a version at byte 8, which must be at most 2, and a 3-byte
        // size at bytes 9 to 11. It returns the size only if it lies within 32 bytes to 1 MB, else
        // -1.
        long fileSize;
        switch (CheckSignature(stub))
        {
          case 1:
            fileSize = LoadValue(stub, 4, 4);
            break;
          case 2:
            if (stub[8] > 2)
              return -1;
            fileSize = LoadValue(stub, 9, 3);
            break;
          default:
            return -1;
        }
        return fileSize >= MinimumDriverFileSize && fileSize <= MaximumDriverFileSize ? (int)fileSize : -1;
      }

      /// <summary>
      /// Expects the complete image whose size Probe reported. It verifies the signature, then the
      /// CRC, then the header offsets, and throws ArgumentException for a bad version, checksum or
      /// header.
      /// </summary>
      IMessageDriver ILoader.Load(byte[] data)
      {
        int version;
        switch (CheckSignature(data))
        {
          case 1:
            version = -1;
            break;
          case 2:
            version = data[8];
            if (version > 2)
              throw new ArgumentException(Resources.NotSupportedDriverFile);
            break;
          default:
            // Probe rejects these images, so reaching here means Load was called without a
            // successful Probe.
            throw new Ace.Utilities.InternalErrorException(12986672);
        }

        // CRC test
        Ace.Utilities.CrcCalc c = new Ace.Utilities.CrcCalc(DriverFileCrcPolynomian);
        // For the first kind, the checksum is at bytes 8 to 11 and the CRC covers byte 12 to the
        // end. For the second kind, the checksum is at bytes 12 to 15. The CRC covers bytes 0 to
        // 11, then four zero bytes in place of the checksum field, then byte 16 to the end.
        int checksumOffset, crc = c.Init;
        if (version == -1)
        {
          checksumOffset = 8;
          crc = c.Update(crc, data, StubDriverFileSize, data.Length - StubDriverFileSize);
        }
        else // priority to new variant
        {
          checksumOffset = StubDriverFileSize;
          crc = c.Update(c.Init, data, 0, StubDriverFileSize);
          crc = c.Update(c.Update(c.Update(c.Update(crc, 0), 0), 0), 0);
          crc = c.Update(crc, data, DriverFileVersionLocation, data.Length - DriverFileVersionLocation);
        }

        // The stored value is cast to int so it compares bit for bit with the signed CRC result.
        if ((int)LoadValue(data, checksumOffset, 4) != crc)
          throw new ArgumentException(Resources.InvalidDriverFileChecksum);

        BasicVerification(data);
        return new ClassicDriver(data, version);
      }

      private static int CheckSignature(byte[] data)
      {
        // Three consecutive signature values are accepted. The first two map to kind 1 and the
        // third to kind 2; anything else gives 0.
        long id = LoadValue(data, 0, 4);
        if (id >= 1094927664 && id <= 1094927666)
          switch (id - 1094927664)
          {
            case 0:
              return 1;
            case 1:
              return 1;
            case 2:
              return 2;
          }
        return 0;
      }

      //--- Basic Verification

      private static void BasicVerification(byte[] data)
      {
        // Checks only the header. The offsets at 16, 19, 25 and 22 must point past the 32-byte
        // header and inside the file. The maximum packet size must lie in 1 to
        // MetaData.MaximumOffset + 1. Byte 31 must equal 1. The tables those offsets lead to are
        // not checked here.
        long offset;

        offset = LoadValue(data, DriverFileVersionLocation, 3);
        if (offset < MinimumDriverFileSize || offset >= data.Length)
          throw new ArgumentException(Resources.InvalidDriverFile);

        offset = LoadValue(data, TextsLocation, 3);
        if (offset < MinimumDriverFileSize || offset >= data.Length)
          throw new ArgumentException(Resources.InvalidDriverFile);

        offset = LoadValue(data, RootDecoderLocation, 3);
        if (offset < MinimumDriverFileSize || offset >= data.Length)
          throw new ArgumentException(Resources.InvalidDriverFile);

        offset = LoadValue(data, MessagesLocation, 3);
        if (offset < MinimumDriverFileSize || offset >= data.Length)
          throw new ArgumentException(Resources.InvalidDriverFile);

        offset = LoadValue(data, MaximumPacketSizeLocation, 3);
        if (offset <= 0 || offset > MetaData.MaximumOffset + 1)
          throw new ArgumentException(Resources.InvalidDriverFile);

        offset = LoadValue(data, 31, 1);
        if (offset != 1)
          throw new ArgumentException(Resources.InvalidDriverFile);
      }
    }
  }

  //--- ClassicMessage ----------------------------------------------------------

  [System.Diagnostics.DebuggerDisplay("Id = {(this as IMessage).Info.Id}")]
  internal sealed class ClassicMessage : IMessage
  {
    /// <summary>
    /// Every decoder access except Info locks the decoder object, so calls on one message are
    /// serialised. A nested message wraps a different decoder and therefore a different lock.
    /// </summary>
    private readonly ClassicMessageFactory messageFactory;
    private readonly ClassicDecoder decoder;

    internal ClassicMessage(ClassicMessageFactory messageFactory, ClassicDecoder decoder)
    {
      this.messageFactory = messageFactory;
      this.decoder = decoder;
    }

    //--- IMessage

    public IMessageFactory Factory
    { get { return this.messageFactory; } }

    public int Count
    {
      get { lock (this.decoder) return this.decoder.Count; }
      set { lock (this.decoder) this.decoder.Count = value; }
    }

    public IMessageInfo Info
    { get { return this.decoder.Info; } }

    public bool Valid
    { get { lock (this.decoder) return this.decoder.Valid; } }

    /// <summary>
    /// A nested decoder returned by the decoder is wrapped as a ClassicMessage of the same factory,
    /// so callers only ever see IMessage. On failure, the message id and arguments are added to
    /// Exception.Data, and the bare throw keeps the original stack trace.
    /// </summary>
    public object GetProperty(string id, int index, object aux)
    {
      try
      {
        lock (this.decoder)
        {
          object value = this.decoder.GetProperty(id, index, aux);
          ClassicDecoder nestedDecoder = value as ClassicDecoder;
          return nestedDecoder != null ? new ClassicMessage(this.messageFactory, nestedDecoder) : value;
        }
      }
      catch (Exception ex)
      {
        AddDiagnosticMessageIdentifier(ex);
        ex.Data.Add("property-identifier", id);
        ex.Data.Add("property-index", index);
        ex.Data.Add("property-aux", aux);
        throw;
      }
    }

    public void SetProperty(string id, int index, object value)
    {
      try
      { lock (this.decoder) this.decoder.SetProperty(id, index, value); }
      catch (Exception ex)
      {
        AddDiagnosticMessageIdentifier(ex);
        ex.Data.Add("property-identifier", id);
        ex.Data.Add("property-index", index);
        ex.Data.Add("property-value", value);
        throw;
      }
    }

    public PropertyStatus GetPropertyStatus(string id, int index)
    {
      try
      { lock (this.decoder) return this.decoder.GetPropertyStatus(id, index); }
      catch (Exception ex)
      {
        AddDiagnosticMessageIdentifier(ex);
        ex.Data.Add("property-identifier", id);
        ex.Data.Add("property-index", index);
        throw;
      }
    }

    //--- ClassicMessage

    internal byte[] GetPacket()
    { lock (this.decoder) return this.decoder.Valid ? this.decoder.GetPacket() : null; }

    //--- Implementation

    private void AddDiagnosticMessageIdentifier(Exception exception)
    {
      // Info may be null, or have no id, in which case no message identifier is recorded.
      IMessageInfo info = this.decoder.Info;
      string messageId = info != null ? info.Id : null;
      if (messageId != null)
        exception.Data.Add("message-identifier", messageId);
    }
  }

  //--- ClassicMessageFactory ---------------------------------------------------

  internal sealed class ClassicMessageFactory : IMessageFactory
  {
    private readonly ClassicDriver driver;
    /// <summary>
    /// The decoder for the context message's packet. It is null when the driver has no context
    /// record, and then the factory's GetProperty and SetProperty throw NotSupportedException.
    /// </summary>
    private readonly ClassicDecoder context;
    private Encoding encoding = Encoding.Default;

    /// <summary>
    /// A context record is the message record with text id 0. Its packet list must hold exactly one
    /// packet, or an internal error is thrown.
    /// </summary>
    internal ClassicMessageFactory(ClassicDriver driver)
    {
      this.driver = driver;
      int id = driver.GetMessageId(0);
      if (id != 0)
      {
        ClassicReader r = driver.GetReader(driver.GetMetaMessage(id).PacketsId);
        //--- Current version -------------------------------
        int size = r.ReadInt();
        if (size != 1)
          throw new Ace.Utilities.InternalErrorException(9701376);
        //--- First packet ---
        r.ReadInt(); r.ReadInt(); r.ReadInt();
        // After the three skipped ints, the next field refers to the default packet bytes, which
        // seed the context decoder.
        this.context = new ClassicDecoder(this, id, r.ReadReader().ReadBytes());
      }
    }

    //--- IMessageFactory

    public Encoding Encoding
    {
      get { return this.encoding; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value", Resources.EncodingIsRequired);
        this.encoding = value;
      }
    }

    public IMessageDriver Driver
    { get { return this.driver; } }

    //--- ClassicMessageFactory

    internal ClassicDecoder Context
    { get { return this.context; } }

    internal ClassicDriver MessageDriver
    { get { return this.driver; } }

    /// <summary>
    /// Resolves name to text id, text id to message record, and record to default packet. Each miss
    /// throws ArgumentException. A null packet means no conditional packet matched the current
    /// context.
    /// </summary>
    public IMessage CreateMessage(string id)
    {
      if (id == null)
        throw new ArgumentNullException("id", Resources.MissingMessageIdentifier);

      int text = this.driver.GetTextId(id);
      if (text == 0)
        throw new ArgumentException(Resources.UnknownMessageIdentifier, "id");

      int message = this.driver.GetMessageId(text);
      if (message == 0)
        throw new ArgumentException(Resources.UnknownMessageIdentifier, "id");

      byte[] data = this.GetDefaultPacket(message);
      if (data == null)
        throw new ArgumentException("The message is not supported accoriding to the current context state in this factory.", "id");

      return new ClassicMessage(this, new ClassicDecoder(this, message, data));
    }

    public IMessage LoadMessage(System.IO.Stream inputStream)
    {
      // The stream is read according to the driver's protocol type. The message kind is then
      // inferred from the bytes by ClassicPacketsDecoder.Decode rather than given by the caller.
      byte[] data = Ace.Utilities.DataStreamer.Load(inputStream, this.driver.ProtocolType);
      if (data.Length <= 0)
        throw new Ace.Utilities.InternalErrorException(9704448);
      return new ClassicMessage(this, new ClassicDecoder(this, ClassicPacketsDecoder.Decode(this.driver, data), data));
    }

    public void StoreMessage(System.IO.Stream outputStream, IMessage message)
    {
      if (outputStream == null)
        throw new ArgumentNullException("outputStream", Resources.MissingOutputStream);
      if (message == null)
        throw new ArgumentNullException("message", Resources.MissingMessageArgument);

      ClassicMessage m = message as ClassicMessage;
      if (m == null)
        throw new ArgumentException(Resources.TheGivenMessageHasInvalidType, "message");
      // Only messages built by this very factory instance are accepted. GetPacket returns null for
      // an invalid message, which is rejected below.
      if (m.Factory != this)
        throw new ArgumentException(Resources.TheGivenMessageIsNotCreatedWithThisFactory, "message");

      //--- Store to output stream
      byte[] data = m.GetPacket();
      if (data == null)
        throw new ArgumentException(Resources.OnlyValidMessagesCanBeStoredInAStream, "message");
      Ace.Utilities.DataStreamer.Store(outputStream, this.driver.ProtocolType, data);
    }

    public object GetProperty(string id, int index, object aux)
    {
      if (this.context == null)
        throw new NotSupportedException(Resources.ThereIsNoSuchProperty);
      return this.context.GetProperty(id, index, aux);
    }

    public void SetProperty(string id, int index, object value)
    {
      if (this.context == null)
        throw new NotSupportedException(Resources.ThereIsNoSuchProperty);
      this.context.SetProperty(id, index, value);
    }

    //--- Implementation

    private byte[] GetDefaultPacket(int messageId)
    {
      // A packet count of 0 means a conditional list of (condition, data) offset pairs ended by a
      // condition of 0. The first condition that evaluates non-zero against the context selects
      // its data. For example, with pairs (c1, d1), (c2, d2) where c1 gives 0 and c2 gives 1, the
      // bytes behind d2 are returned. A count of 1 uses the same single-packet layout as the
      // constructor; any other count yields null.
      ClassicReader r = this.driver.GetReader(this.driver.GetMetaMessage(messageId).PacketsId);
      int packets = r.ReadInt();

      //--- Multiple packets

      if (packets == 0)
      {
        int condition, data;
        do
        {
          if ((condition = r.ReadInt()) == 0)
            return null;
          data = r.ReadInt();
        } while (ClassicDecoder.Expression(null, this.context, this.driver.GetReader(condition), 0) == 0);
        return this.driver.GetReader(data).ReadReader().ReadBytes();
      }

      //--- Current version (1 packet)

      if (packets == 1)
      {
        r.ReadInt(); r.ReadInt(); r.ReadInt();
        return r.ReadReader().ReadBytes();
      }

      return null;
    }
  }

  //--- ClassicMessageInfo ------------------------------------------------------

  internal sealed class ClassicMessageInfo : IMessageInfo
  {
    private readonly ClassicDriver driver;
    private readonly int messageId;
    /// <summary>
    /// Attributes and properties are built lazily and held weakly. Each getter locks its own
    /// WeakReference so one object is built per miss.
    /// </summary>
    private readonly WeakReference attributes = new WeakReference(null);
    private readonly WeakReference properties = new WeakReference(null);

    internal ClassicMessageInfo(ClassicDriver driver, int messageId)
    {
      this.driver = driver;
      this.messageId = messageId;
    }

    //--- IMessageInfo

    public string Id
    { get { return this.driver.GetReader(this.driver.GetMetaMessage(this.messageId).TextId).ReadString(); } }

    /// <summary>
    /// Multiplicity comes from GetMaxCount, formatted invariantly. Direction comes from the message
    /// record's type.
    /// </summary>
    public IAttributeCollection Attributes
    {
      get
      {
        lock (this.attributes)
        {
          IAttributeCollection a = attributes.Target as IAttributeCollection;
          if (a == null)
            attributes.Target = a = new Attributes().SetMultiplicity(Convert.ToString(this.GetMaxCount(), CultureInfo.InvariantCulture)).SetDirection(this.driver.GetMetaMessage(this.messageId).Type.Info);
          return a;
        }
      }
    }

    public IPropertyInfoCollection Properties
    {
      get
      {
        lock (this.properties)
        {
          IPropertyInfoCollection a = properties.Target as IPropertyInfoCollection;
          if (a == null)
            properties.Target = a = new ClassicPropertiesInfo(this.driver, this.driver.GetMetaMessage(this.messageId).PropsId);
          return a;
        }
      }
    }

    //--- Implementation

    private int GetMaxCount()
    {
      // Only single-packet messages get a count. The room left after header and footer is divided
      // by the item length, using integer division. For example, MPS 256, HLen 10, FLen 6 and DLen
      // 24 give 240 / 24 = 10. It returns 0 when DLen is 0, there is no room, or the packet count
      // is not 1.
      ClassicReader r = this.driver.GetReader(this.driver.GetMetaMessage(this.messageId).PacketsId);
      if (r.ReadInt() == 1)
      {
        MetaPacket p = new MetaPacket(r);
        if (p.DLen > 0)
        {
          int roomForItems = this.driver.MaxPacketSize - p.HLen - p.FLen;
          if (roomForItems > 0)
            return roomForItems / p.DLen;
        }
      }
      return 0;
    }
  }

  //--- ClassicMessagesInfo -----------------------------------------------------

  internal sealed class ClassicMessagesInfo : IMessageInfoCollection, IEnumerable<IMessageInfo>
  {
    private readonly ClassicDriver driver;

    internal ClassicMessagesInfo(ClassicDriver driver)
    {
      this.driver = driver;
    }

    //--- IMessageInfoCollection

    public IMessageInfo this[string messageName]
    {
      // Uses the same name-to-record lookup as CreateMessage and returns a new info object on each
      // call, without caching.
      get
      {
        if (messageName == null)
          throw new ArgumentNullException("messageName", Resources.MissingMessageIdentifier);

        int text = this.driver.GetTextId(messageName);
        if (text == 0)
          throw new ArgumentException(Resources.UnknownMessageIdentifier, "messageName");

        int message = this.driver.GetMessageId(text);
        if (message == 0)
          throw new ArgumentException(Resources.UnknownMessageIdentifier, "messageName");

        return new ClassicMessageInfo(this.driver, message);
      }
    }

    //--- IEnumerable<IMessageInfo>

    public IEnumerator<IMessageInfo> GetEnumerator()
    {
      // Walks the message table in stored order. Each entry is read as a record offset, and
      // records marked obsolete are skipped. As an iterator, it does no work until enumeration
      // starts.
      ClassicReader reader = this.driver.GetAvailableMessages();
      for (int size = reader.ReadInt(); size-- > 0; )
      {
        int messageId = reader.ReadInt();
        if (!this.driver.GetMetaMessage(messageId).Obsolete)
          yield return new ClassicMessageInfo(this.driver, messageId);
      }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    { return this.GetEnumerator(); }
  }

  //--- ClassicPropertiesInfo ---------------------------------------------------

  internal sealed class ClassicPropertiesInfo : IPropertyInfoCollection, IEnumerable<IPropertyInfo>
  {
    private readonly ClassicDriver driver;
    /// <summary>
    /// Offset of a property table, or 0 for a message without properties.
    /// </summary>
    private readonly int propsId;

    internal ClassicPropertiesInfo(ClassicDriver driver, int propsId)
    {
      this.driver = driver;
      this.propsId = propsId;
    }

    //--- IPropertyInfoCollection

    public IPropertyInfo this[string id]
    {
      // A null name, no table, an unknown text or a text missing from this table all throw. Only
      // the null case uses ArgumentNullException.
      get
      {
        if (id == null)
          throw new ArgumentNullException("id", Resources.MissingNameOfTheProperty);

        if (this.propsId == 0)
          throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ThereIsNoSuchProperty, id));

        int text = this.driver.GetTextId(id);
        if (text == 0)
          throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ThereIsNoSuchProperty, id), "id");

        int propId = this.driver.FindProperty(propsId, text);
        if (propId == 0)
          throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ThereIsNoSuchProperty, id), "id");

        return this.CreatePropertyInfo(text, propId);
      }
    }

    //--- IEnumerable<IPropertyInfo>

    public IEnumerator<IPropertyInfo> GetEnumerator()
    {
      // Reads the (text id, property id) pairs sequentially in table order and skips obsolete
      // properties.
      if (this.propsId != 0)
      {
        ClassicReader reader = this.driver.GetReader(this.propsId);
        for (int size = reader.ReadInt(); size-- > 0; )
        {
          int textId = reader.ReadInt();
          int propId = reader.ReadInt();
          if (!this.driver.GetMetaProperty(propId).Obsolete)
            yield return this.CreatePropertyInfo(textId, propId);
        }
      }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    { return this.GetEnumerator(); }

    //--- Implementation

    private IPropertyInfo CreatePropertyInfo(int textId, int propId)
    {
      // Multiplicity comes from the Dynamic flag of the MetaData int at DataId. The Prop, built
      // with no decoder, then adds its type-specific entries to the same Attributes object through
      // Info, reading from a fresh reader at DataId.
      string text = this.driver.GetReader(textId).ReadString();
      MetaProperty m = this.driver.GetMetaProperty(propId);
      Attributes attributes = new Attributes().SetMultiplicity(new MetaData(this.driver.GetReader(m.DataId).ReadInt()).Dynamic ? "dynamic" : "static");
      this.driver.GetProp(m.TypeId, null).Info(attributes, this.driver.GetReader(m.DataId));
      return new PropertyInfo(text, attributes);
    }
  }
}
