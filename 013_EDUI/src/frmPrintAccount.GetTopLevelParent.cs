/*
 * Follows a print item group's Parent links recursively and returns the outermost group, whose
 * Parent is null.
 */
using System.Data.SqlClient;
using System.Windows.Forms;

namespace EDUI
{
    public partial class frmPrintAccount : System.Windows.Forms.Form
    {
        private PrintItemGroup GetTopLevelParent(PrintItemGroup subGroup)
        {
            // Recursion stops at the first parentless group, so a root returns itself.
            if (subGroup.Parent == null)
                return subGroup;
            else
                return GetTopLevelParent(subGroup.Parent);
        }
    }
}
