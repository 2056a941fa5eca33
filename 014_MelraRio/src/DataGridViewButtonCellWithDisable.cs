using System.Windows.Forms;

namespace MelraRio
{
    /// <summary>
    /// Button cell that opens the editor of a complex or custom-edited grid value.
    /// </summary>
    public class DataGridViewButtonCellWithDisable : DataGridViewButtonCell
    {
    }
}
