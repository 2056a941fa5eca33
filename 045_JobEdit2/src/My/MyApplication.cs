/*
 * Declares an empty subclass of Visual Basic's ApplicationBase, adding no members.
 */
namespace JobEdit2.My
{
    internal class MyApplication : global::Microsoft.VisualBasic.ApplicationServices.ApplicationBase
    {
    }
}
