/*
 * Declares an empty subclass of Visual Basic's Computer class, adding no members.
 */
namespace JobEdit2.My
{
    internal class MyComputer : global::Microsoft.VisualBasic.Devices.Computer
    {
    }
}
