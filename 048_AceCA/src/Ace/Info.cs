namespace Ace {
    /// <summary>
    /// Fixed text constants that are compiled into every place that uses them.
    /// </summary>
    internal static class Info {
        internal const string Company = "Northwind Controls";
        internal const string Product = "NAce";
        internal const string Copyright = "Copyright © Northwind Controls 2010-2012";
    }
}
