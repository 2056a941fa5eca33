using System;
using System.Windows.Forms;
using PanelDefinition2;

namespace PDOUI2
{
  /// <summary>
  /// I created this class so that I could pass the CDeviceDefinition
  /// into a control created that inherited from the Toolstripmenuitem
  /// </summary>
  public class CPanelDefToolStripItem : System.Windows.Forms.ToolStripMenuItem
  {
    /// <summary>
    /// The device name becomes the menu text, so device must not be null.
    /// </summary>
    public CPanelDefToolStripItem(CDeviceDefinition device, EventHandler OnClick) : base(device.Name, null, OnClick)
    {
      DeviceDefinition = device;
    }

    public CDeviceDefinition DeviceDefinition { get; private set; }
  }
}
