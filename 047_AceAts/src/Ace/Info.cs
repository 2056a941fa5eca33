namespace Ace
{
	/// <summary>
	/// Information about company, product, etc.
	/// </summary>
	internal static class Info
	{
		internal const string Company = "Example Alarm Systems";
		internal const string Product = "NAce";
		internal const string Copyright = "Copyright © " + Info.Company + " 2010-2012";
	}
}
