/*
 * A contract for writing a value into a grid cell and reading it back.
 */
using System.Windows.Forms;

namespace PDOUI;
public interface IPDOCell
{
    void SetValue(DataGridViewCell cell, object val);
    object GetValue(DataGridViewCell cell);
}
