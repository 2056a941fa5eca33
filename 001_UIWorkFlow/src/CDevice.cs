/*
 * Represents a non-panel device whose description and object ID come from one of two detail
 * objects, an IDeviceInstance or a CDeviceInstance, depending on which constructor built it. It
 * records the owning panel's ID and its parent device, starts with ID -1, and creates its device
 * type and sub-device collection on first read.
 */
using System;

using PanelDefinition;
using PanelDefinition2;

namespace __UIWorkFlow
{
  public class CDevice : EDUIWorkflowInterfaces.IDevice
  {

    #region Constructors

    public CDevice()
    {
    }

    /// <summary>
    /// Both detail constructors read panel.ID at once, so the panel argument must not be null; the
    /// parent may be null.
    /// </summary>
    public CDevice(EDUIWorkflowInterfaces.IPanel Panel, EDUIWorkflowInterfaces.IDevice Parent, IDeviceInstance tempDetails)
    {
      Details = tempDetails;
      m_Parent = Parent;
      m_ID = -1;
      m_PanelID = Panel.ID;
    }

    public CDevice(EDUIWorkflowInterfaces.IPanel panel, EDUIWorkflowInterfaces.IDevice parent, CDeviceInstance details)
    {
      Details2 = details;
      m_Parent = parent;
      m_ID = -1;
      m_PanelID = panel.ID;
    }

    #endregion

    #region IObjectInfo Members

    /// <summary>
    /// Prefers Details and falls back to Details2; if neither is set, as after the parameterless
    /// constructor or ClearDetails, the fallback dereferences null and throws.
    /// </summary>
    public string Description
    {
      get {
        if (Details != null)
          return ((IObjectInfo) Details).Description;
        else
          return ((CObjectInstance) Details2).Description; }
    }

    public IDeviceInstance Details { get; set; }

    public CDeviceInstance Details2 { get; set; }

    public string FullObjectID
    {
      get { 
          if(Details!=null)
        return ((IObjectInfo) Details).FullObjectID;
          return ((CObjectInstance ) Details2).FullObjectID; }
    }

    #endregion

    #region DAL_IDevice Members

    public int ID
    {
      get { return m_ID; }
      set { m_ID = value; }
    }

    private int m_ID;

    public string SerialNumber
    {
      get { return m_SerialNumber; }
      set { m_SerialNumber = value; }
    }

    #endregion

    #region IDevice Members

    public string AccountNumber { get; set; }

    public EDUIWorkflowInterfaces.IAccountExtension AccountExtension { get; set; }

    public bool IsPanel
    {
      get { return false; }
    }

    public int PanelID
    {
      get { return m_PanelID; }
    }

    private int m_PanelID;

    public EDUIWorkflowInterfaces.IDevice Parent
    {
      get { return m_Parent; }
    }

    private EDUIWorkflowInterfaces.IDevice m_Parent;

    /// <summary>
    /// Assigning copies the value into a new CDeviceType, so the device keeps its own type object.
    /// </summary>
    public EDUIWorkflowInterfaces.IDeviceType Type
    {
      get { 
        if(m_Type==null)
          m_Type = new CDeviceType();
        return m_Type; }
      set {
        m_Type = null;
        m_Type = new CDeviceType(value);}
    }

    private EDUIWorkflowInterfaces.IDeviceType m_Type;

    private string m_SerialNumber;

    private EDUIWorkflowInterfaces.IDevices m_SubDevices;

    public EDUIWorkflowInterfaces.IDevices SubDevices
    {
      get {
        if(m_SubDevices==null)
          m_SubDevices = new CDevices();
        return m_SubDevices; }
    }

    #endregion

    #region IClearable Members

    /// <summary>
    /// Creates the sub-device collection if it did not exist; afterwards Description and
    /// FullObjectID cannot be read, so the device can no longer supply a key to CDevices.
    /// </summary>
    public void ClearDetails()
    {
      Details = null;
      Details2 = null;
      SubDevices.Clear();
    }

    #endregion
  }
}
