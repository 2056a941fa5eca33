using System.Reflection;
using System.Runtime.CompilerServices;

// Information about this assembly is defined by the following
// attributes. 
//
// change them to the information which is associated with the assembly
// you compile.
using System.Security;

[assembly: AssemblyVersion("5.0.48.0")]
[assembly: AssemblyDelaySign(false)]

#pragma warning disable 618
[assembly: SecurityRules(SecurityRuleSet.Level1)]
#pragma warning restore 618

namespace JDOUI2 {
}
