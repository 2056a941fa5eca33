/*
 * Represents a panel as a device, holding an account number, an ID, an account extension, a panel
 * type, sub-devices and an extension property ID. Its description and full object ID come from one
 * of two detail objects: the IPanelInstance given to the constructor, or the CDeviceInstance set
 * separately. Both properties prefer the first object, fall back to the second and otherwise
 * return null. The account extension, the type reached through Type, and the sub-devices are
 * created on first read.
 */
using System;

using EDUIWorkflowInterfaces;
using PanelDefinition;
using PanelDefinition2;

namespace __UIWorkFlow
{
    public class CPanel : IPanel
    {
        protected IAccountExtension m_AccountExtension;
        protected string m_ExtensionPropID;
        protected IPanelType m_Type;
        protected IDevices m_SubDevices;

        /// <summary>
        /// ID starts at -1. iPanelInst may be null, as CPanelAccount passes null when it builds a
        /// default panel.
        /// </summary>
        public CPanel(IPanelInstance iPanelInst)
        {
            AccountNumber = null;
            m_AccountExtension = null;
            ID = -1;
            PanelDetails = iPanelInst;
        }

        #region IPanel Members

        public IAccountExtension AccountExtension
        {
            get
            {
                if (m_AccountExtension == null)
                {
                    m_AccountExtension = new CAccountExtension();
                }

                return m_AccountExtension;
            }
            set
            {
                // Wraps the value in a new CAccountExtension, so the getter returns that new
                // object rather than the instance that was assigned.
                m_AccountExtension = null;
                m_AccountExtension = new CAccountExtension(value);
            }
        }



        public string AccountNumber { get; set; }
        public int ID { get; set; }
        public IPanelInstance PanelDetails { get;  set; }
        public CDeviceInstance PanelDetails2 { get; set; }

        /// <summary>
        /// Another name for PanelDetails2.
        /// </summary>
        public CDeviceInstance Details2
        {
            get { return PanelDetails2; }
            set { PanelDetails2 = value; }
        }


        public IPanelType Type
        {
            get
            {
                if (m_Type == null)
                {
                    m_Type = new CPanelType();
                }
                return m_Type;
            }
            // Stores a new CPanelType built from the value. DeviceType and IDevice.Type instead store
            // the given instance directly, with a cast.
            set
            {
                // Unlike the setter below, DeviceType reads and writes m_Type without lazy
                // creation. It returns null until Type has been read or a type has been assigned.
                m_Type = null;
                m_Type = new CPanelType(value);
            }
        }

        public string ExtensionPropID
        {
            get
            {
                return m_ExtensionPropID;
            }
            set
            {
                m_ExtensionPropID = value;
            }
        }

        #endregion

        #region IDevice Members

        public string Description
        {
            get { if (PanelDetails != null) return PanelDetails.Description; else if (PanelDetails2 != null) return PanelDetails2.Description; else return null; }
        }

        public IDeviceInstance Details
        {
            get
            {
                return PanelDetails;
            }
            // The cast throws InvalidCastException when the given instance is not an
            // IPanelInstance; null passes through.
            set
            {
                PanelDetails = (IPanelInstance)value;
            }
        }

        public string FullObjectID
        {
            get { if (PanelDetails != null) return PanelDetails.FullObjectID; else if (PanelDetails2 != null) return PanelDetails2.FullObjectID; else return null; }
        }

        public bool IsPanel
        {
            get { return true; }
        }

        /// <summary>
        /// Same value as ID.
        /// </summary>
        public int PanelID
        {
            get { return ID; }
        }

        /// <summary>
        /// A panel has no parent device here, so this is always null.
        /// </summary>
        public IDevice Parent
        {
            get { return null; }
        }

        public EDUIWorkflowInterfaces.IDeviceType DeviceType
        {
            get { return m_Type; }
            // The cast throws InvalidCastException unless the value is an IPanelType.
            set { m_Type = (IPanelType)value; }
        }
        /// <summary>
        /// Explicit implementation because IPanel has its own Type. Code holding the panel as an
        /// IDevice reaches DeviceType, which skips the lazy creation and the wrapping done by Type.
        /// </summary>
        EDUIWorkflowInterfaces.IDeviceType IDevice.Type
        {
            get { return DeviceType; }
            set { DeviceType = value; }
        }

        /// <summary>
        /// Created empty on first read; there is no setter.
        /// </summary>
        public IDevices SubDevices
        {
            get
            {
                if (m_SubDevices == null)
                {
                    m_SubDevices = new CDevices();
                }
                return m_SubDevices;
            }
        }

        /// <summary>
        /// Clears all the details of the panel to release the memory they hold.
        /// </summary>
        public void ClearDetails()
        {
            // The first details object is only dropped, while the second is kept and emptied
            // collection by collection. Details2 stays non-null after the call, and Description
            // and FullObjectID then fall back to it.
            PanelDetails = null;


            if (PanelDetails2 != null)
            {
                PanelDetails2.Children.Clear();
                PanelDetails2.ObjectGroups.Clear();
                PanelDetails2.Descendents.Clear();
                PanelDetails2.SimpleDescendents.Clear();
                PanelDetails2.ComplexDescendents.Clear();
                PanelDetails2.DynamicChildren.Clear();
                PanelDetails2.SubDevices.Clear();
            }
           
        }

        #endregion
    }
}
