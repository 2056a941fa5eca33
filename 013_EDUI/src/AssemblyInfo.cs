using System.Runtime.CompilerServices;

// The tests reach modMain, which is internal.
[assembly: InternalsVisibleTo("Enterprise.Tests")]
