using Microsoft.VisualBasic.Devices;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace JDOUI.My
{
  [GeneratedCode("MyTemplate", "11.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class MyComputer : Computer
  {
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DebuggerHidden]
    public MyComputer()
    {
    }
  }
}
