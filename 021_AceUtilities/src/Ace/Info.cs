namespace Ace
{
  /// <summary>
  /// Assembly identity strings shared within the assembly.
  /// </summary>
  static class Info
  {   
    internal const string Company = @"Northwind Alarm Systems";
    internal const string Product = @"NAce";
    internal const string Copyright = @"Copyright © Northwind Alarm Systems 2010-2012";
  }
}
