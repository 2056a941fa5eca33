/*
 * Exposes a property's identifier and attribute collection through explicit IPropertyInfo members,
 * so they are reachable only through the interface; both are set once at construction and never
 * change.
 */
namespace Ace.Messages
{
    internal sealed class PropertyInfo : IPropertyInfo
    {
        private readonly string id;
        private readonly IAttributeCollection attributes;

        #region Initialization

        internal PropertyInfo(string id, IAttributeCollection attributes)
        {
            this.id = id;
            this.attributes = attributes;
        }

        #endregion
        #region IPropertyInfo Members

        string IPropertyInfo.Id
        {
            get { return id; }
        }

        IAttributeCollection IPropertyInfo.Attributes
        {
            get { return attributes; }
        }

	    #endregion
    }
}
