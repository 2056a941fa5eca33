namespace Ace
{
	internal static class Info
	{
		/// <summary>
		/// Shared assembly metadata values.
		/// </summary>
		internal const string Company   = "Contoso Controls";
		internal const string Product   = "NAce";
		internal const string Copyright = "Copyright © Contoso Controls 2010-2012";
	}
}
