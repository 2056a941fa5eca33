using System;

namespace Ace
{
	/// <summary>
	/// Holds only compile-time string constants.
	/// </summary>
	internal static class Info
	{
		internal const String Company = "Northwind Controls";
		internal const String Product = "NAce";
		internal const String Copyright = "Copyright © Northwind Controls 2010-2012";
	}
}
