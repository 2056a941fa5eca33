/*
 * Exposes a union's members as property infos. Looking up a name takes two steps. First the name
 * is matched to a selector enum item with FindItemByName. Then that item's value is matched to a
 * member with FindMemberByIdentifier. A miss at either step gives an ArgumentException.
 * Enumeration yields one info per member in table order, each named after its selector item.
 */
namespace Ace.Messages
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Globalization;
  using Ace.Utilities;

  // Associates a driver with something that can extract a single or enumerator the list of (union or record) members
  internal class SerialPropertiesUnion : IPropertyInfoCollection
  {
    private readonly SerialDriver driver;
    private readonly SerialMetaUnion details;

    internal SerialPropertiesUnion(SerialDriver driver, int details)
    {
      this.driver = driver;
      // The union header is parsed once, here; the selector is read again on every lookup.
      this.details = new SerialMetaUnion(driver.GetReader(details));
    }

    IPropertyInfo IPropertyInfoCollection.this[string id]
    {
      get
      {
        int textId = this.driver.GetTextId(id);
        // A zero text id is reported as a missing name, through ArgumentNullException.
        if (textId == 0)
        {
          throw new ArgumentNullException("id", Resources.MissingNameOfTheProperty);
        }
        // GetSelector throws InternalErrorException if the selector type is not an enum.
        SerialMetaEnum selector = this.details.GetSelector(this.driver);
        int offsetOfSelectorItem = selector.FindItemByName(this.driver, textId);
        if (offsetOfSelectorItem < 0)
        {
          throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ThereIsNoSuchProperty, id), "id");
        }
        SerialMetaEnumItem selectorItem = new SerialMetaEnumItem(this.driver.GetReader(offsetOfSelectorItem));
        // The selector item's value serves as the member's serialization identifier. An item
        // valued 2 selects the member whose identifier is 2.
        int offsetOfMember = this.details.FindMemberByIdentifier(this.driver, selectorItem.Value);
        // An enum item with no matching member is reported the same way as an unknown name.
        if (offsetOfMember < 0)
        {
          throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ThereIsNoSuchProperty, id), "id");
        }
        SerialMetaUnionMember member = new SerialMetaUnionMember(this.driver.GetReader(offsetOfMember));
        // The member resolves its own name again through the selector when building its info.
        return member.CreatePropertyInfo(this.driver, this.details);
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
      IEnumerator<SerialMetaUnionMember> enumerator = this.details.GetMemberEnumerator(this.driver);
      while (enumerator.MoveNext())
      {
        yield return enumerator.Current.CreatePropertyInfo(this.driver, this.details);
      }
    }
  }
}
