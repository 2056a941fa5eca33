/*
 * A property collection with no entries. Enumeration yields nothing, and every lookup throws:
 * ArgumentNullException for a null id, ArgumentException naming the id otherwise.
 */
namespace Ace.Messages
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Globalization;

  internal struct EmptyPropertiesInfo : IPropertyInfoCollection
  {
    IPropertyInfo IPropertyInfoCollection.this[string id]
    {
      get
      {
        if (id == null)
        {
          throw new ArgumentNullException("id", Resources.MissingNameOfTheProperty);
        }
        // Any non-null id, including an empty one, ends here because nothing can match.
        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ThereIsNoSuchProperty, id), "id");
      }
    }

    IEnumerator<IPropertyInfo> IEnumerable<IPropertyInfo>.GetEnumerator()
    {
      yield break;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      yield break;
    }
  }
}
