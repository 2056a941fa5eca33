namespace Ace
{
    /// <summary>
    /// Assembly metadata constants.
    /// </summary>
    internal static class Info
    {
        internal const string Company = "Example Corp";
        internal const string Product = "NAce";
        internal const string Copyright = "Copyright © Example Corp 2010-2012";
	}
}
