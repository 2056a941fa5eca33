// Information about this assembly is defined by the following attributes. 
// Change them to the values specific to your project.

[assembly: System.Reflection.AssemblyTitle("")]
[assembly: System.Reflection.AssemblyDescription("")]
[assembly: System.Reflection.AssemblyConfiguration("")]
[assembly: System.Reflection.AssemblyCompany("")]
[assembly: System.Reflection.AssemblyProduct("")]
[assembly: System.Reflection.AssemblyCopyright("(C) 2001-2013 Northwind LLC")]
[assembly: System.Reflection.AssemblyTrademark("")]
[assembly: System.Reflection.AssemblyCulture("")]

// The assembly version has following format :
//
// Major.Minor.Revision.Build (5.3.3.2)
// Example 1.2.3.4
//
[assembly: System.Reflection.AssemblyVersion("5.3.5.0")]
