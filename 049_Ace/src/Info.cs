namespace Ace
{
    /// <summary>
    /// The general information.
    /// </summary>
    internal static class Info
    {
        /// <summary>
        /// The name of the company.
        /// </summary>
        internal const string Company = "Contoso Alarm Systems";

        /// <summary>
        /// The name of the product.
        /// </summary>
        internal const string Product = "NAce";

        /// <summary>
        /// The copyright.
        /// </summary>
        internal const string Copyright = "Copyright © Contoso Alarm Systems 2010-2012";
    }
}
