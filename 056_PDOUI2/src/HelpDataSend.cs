/*
 * Event data pairing an object instance with a help identifier of any type.
 */
using System;
using PanelDefinition2;

namespace PDOUI2
{
public class HelpDataSend : EventArgs
{
  public HelpDataSend(CObjectInstance obj, object helpID)
  {
    ObjectInstance = obj;
    HelpID = helpID;
  }

  public CObjectInstance ObjectInstance { get; private set; }
  public object HelpID { get; private set; }
}
  
}
