/*
 * Exposes the driver's context entries as an IPropertyInfoCollection. The indexer turns the id
 * into a text id, finds the matching context entry and builds its property info. Enumeration walks
 * all contexts lazily and builds one info per context. Every access reads the metadata again;
 * nothing is cached.
 */
namespace Ace.Messages
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Globalization;
  using Ace.Utilities;

  // Wraps a driver and message details to comply with the IProperties contract
  internal class SerialPropertiesFactory : IPropertyInfoCollection
  {
    private readonly SerialDriver driver;

    internal SerialPropertiesFactory(SerialDriver driver)
    {
      this.driver = driver;
    }

    IPropertyInfo IPropertyInfoCollection.this[string id]
    {
      get
      {
        // A text id of zero is reported as a missing name, through ArgumentNullException.
        int textId = this.driver.GetTextId(id);
        if (textId == 0)
        {
          throw new ArgumentNullException("id", Resources.MissingNameOfTheProperty);
        }
        int offset = SerialMetaContext.FindContextInfo(this.driver, textId);
        // A negative offset means no context has that name, which is reported as an
        // ArgumentException naming the id.
        if (offset < 0)
        {
          throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ThereIsNoSuchProperty, id), "id");
        }
        // The offset points at the context's entry, from which the property info is built.
        SerialMetaContext recordInfo = new SerialMetaContext(this.driver.GetReader(offset));
        return recordInfo.CreateContextInfo(this.driver);
      }
    }

    IEnumerator<IPropertyInfo> IEnumerable<IPropertyInfo>.GetEnumerator()
    {
      return this.GetPropertiesEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetPropertiesEnumerator();
    }

    private IEnumerator<IPropertyInfo> GetPropertiesEnumerator()
    {
      IEnumerator<SerialMetaContext> contexts = SerialMetaContext.GetContextEnumerator(this.driver);
      while (contexts.MoveNext())
      {
        // Each MoveNext builds a fresh info object from the metadata.
        yield return contexts.Current.CreateContextInfo(this.driver);
      }
    }
  } // Wraps a driver and message info to comply with the IProperties contract
}
