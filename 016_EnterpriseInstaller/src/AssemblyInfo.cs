using System.Runtime.CompilerServices;

// The tests reach Common, SqlServerInfo and DatabaseAction, which are internal.
[assembly: InternalsVisibleTo("Enterprise.Tests")]
