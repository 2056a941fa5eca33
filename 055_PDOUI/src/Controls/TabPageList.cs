using System.Collections.Generic;
using System.Windows.Forms;

namespace PDOUI.Controls;

/// <summary>
/// A list of tab pages, used here for a device's unsorted category tabs.
/// </summary>
public class TabPageList : List<TabPage>
{

}
