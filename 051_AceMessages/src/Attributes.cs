/*
 * Stores a member's metadata as tag and text pairs. Each setter passes a fixed tag to Add, which
 * returns the same instance so that setters can be chained. The indexer returns null for a tag
 * that was never set. Enumeration yields only tag names that do not begin with '$', so the entry
 * written by SetMPS can be read through the indexer but is not listed.
 */
namespace Ace.Messages
{
  using System.Collections;
  using System.Collections.Generic;
  using System.Globalization;

  // Collection of attributes for a member
  internal sealed class Attributes : IAttributeCollection
  {
    /// <summary>
    /// Keys are tags and values are the setters' text. The default string comparer makes lookups
    /// case-sensitive.
    /// </summary>
    private readonly Dictionary<string, string> map = new Dictionary<string, string>();

    internal Attributes()
    {
    }

    public string this[string attribute]
    {
      get
      {
        string value;
        // An unknown tag gives null rather than an exception.
        if (this.map.TryGetValue(attribute, out value) == false)
        {
          return null;
        }
        return value;
      }
    }

    // Enumerate publishable content
    public IEnumerator<string> GetEnumerator()
    {
      foreach (string key in this.map.Keys)
      {
        // Every tag written by the setters is non-empty, so key[0] always exists.
        if (key[0] != '$')
        {
          yield return key; // Internal tags start with '$'
        }
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    internal Attributes SetType(string value)
    {
      return this.Add("type", value);
    }

    internal Attributes SetMultiplicity(string value)
    {
      return this.Add("multiplicity", value);
    }

    internal Attributes SetDirection(string value)
    {
      return this.Add("direction", value);
    }

    internal Attributes SetNullable(string value)
    {
      return this.Add("nullable", value);
    }

    internal Attributes SetValues(string value)
    {
      return this.Add("values", value);
    }

    internal Attributes SetItems(string value)
    {
      return this.Add("items", value);
    }

    internal Attributes SetPattern(string value)
    {
      return this.Add("pattern", value);
    }

    internal Attributes SetSize(string value)
    {
      return this.Add("size", value);
    }

    internal Attributes SetDriverVersion(string value)
    {
      return this.Add("driver", value);
    }

    internal Attributes SetProtocolVersion(string value)
    {
      return this.Add("protocol", value);
    }

    internal Attributes SetBuildNumber(string value)
    {
      return this.Add("build", value);
    }

    /// <summary>
    /// Formatting with the invariant culture gives plain digits, e.g. 1500 becomes "1500" with no
    /// group separator.
    /// </summary>
    internal Attributes SetMPS(int value)
    {
      return this.Add("$mps", value.ToString(CultureInfo.InvariantCulture));
    }

    private Attributes Add(string tag, string value)
    {
      // Dictionary.Add throws on a duplicate key, so each setter can succeed only once per
      // collection.
      this.map.Add(tag, value);
      return this;
    }
  } // Collection of attributes for a member
}
