using System.Windows.Forms;

namespace MelraRio
{
    /// <summary>
    /// Button placed by the designer with an image beside its text.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
