namespace Ace.Messages
{
  // Exists to simplify the message invocation adapter class in the message invocation utility
  internal struct FakeMessageInfo : IMessageInfo
  {
    /// <summary>
    /// Has no id, returns a fresh empty attribute collection on each read, and has no properties.
    /// </summary>
    string IMessageInfo.Id
    {
      get { return null; }
    }

    IAttributeCollection IMessageInfo.Attributes
    {
      get { return new Attributes(); }
    }

    IPropertyInfoCollection IMessageInfo.Properties
    {
      get { return new EmptyPropertiesInfo(); }
    }
  }
}
