/*
 * Event data carrying a frmFpSpread form, set once when constructed.
 */
using System;
using System.Windows.Forms;
using PanelDefinition2;

namespace PDOUI2
{
public class PopupSpreadEventArgs : EventArgs
{
  public PopupSpreadEventArgs(frmFpSpread frm)
  {
    FpSpread = frm;
  }

  public frmFpSpread FpSpread
  {
    get;
    private set;
  }
}
  
}
