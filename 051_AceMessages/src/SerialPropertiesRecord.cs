/*
 * Exposes a record's fields as property infos. The constructor parses the record details once, at
 * the offset it is given. The indexer resolves a name to a text id, then to a field offset through
 * FindFieldDetailsByName, and builds that field's info. Enumeration lazily yields one info per
 * field, in the order GetFieldEnumerator returns them.
 */
namespace Ace.Messages
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Globalization;
  using Ace.Utilities;

  // Associates a driver with something that can extract a single or enumerator the list of (union or record) members
  internal class SerialPropertiesRecord : IPropertyInfoCollection
  {
    private readonly SerialDriver driver;
    private readonly SerialMetaRecord details;

    internal SerialPropertiesRecord(SerialDriver driver, int details)
    {
      this.driver = driver;
      // The details are parsed eagerly, so a bad offset throws at construction rather than on
      // first access.
      this.details = new SerialMetaRecord(driver.GetReader(details));
    }

    IPropertyInfo IPropertyInfoCollection.this[string id]
    {
      get
      {
        int textId = this.driver.GetTextId(id);
        // A zero text id is reported as a missing name.
        if (textId == 0)
        {
          throw new ArgumentNullException("id", Resources.MissingNameOfTheProperty);
        }
        int offset = this.details.FindFieldDetailsByName(this.driver, textId);
        // A negative offset means the record has no field with this name.
        if (offset < 0)
        {
          throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ThereIsNoSuchProperty, id), "id");
        }
        // The field's name, type and when offsets are read at the found offset.
        SerialMetaRecordField field = new SerialMetaRecordField(this.driver.GetReader(offset));
        return field.CreatePropertyInfo(this.driver);
      }
    }

    IEnumerator<IPropertyInfo> IEnumerable<IPropertyInfo>.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    private IEnumerator<IPropertyInfo> GetEnumerator()
    {
      // Each field is turned into an info only when the caller advances the enumerator.
      IEnumerator<SerialMetaRecordField> enumerator = this.details.GetFieldEnumerator(this.driver);
      while (enumerator.MoveNext())
      {
        yield return enumerator.Current.CreatePropertyInfo(this.driver);
      }
    }
  }
}
