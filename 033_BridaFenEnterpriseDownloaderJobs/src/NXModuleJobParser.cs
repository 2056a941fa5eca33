/*
 * Holds the per-module parsing state that NXJobParser drives: it assigns a module's property set,
 * which also copies the set's DeviceTypeID into the type info, then calls one of the two
 * conversion methods, which do nothing here and are virtual so subclasses can override them.
 */
using System;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    public class NXModuleJobParser : INXModuleJobParser
    {
        [System.CLSCompliant(false)]
        protected IDeviceTypeInfo m_DeviceTypeInfo;
        [System.CLSCompliant(false)]
        protected IJobProperties m_JobProperties;

        public NXModuleJobParser()
        {
            m_DeviceTypeInfo = new CNX_ModuleTypeInfo();
        }

        [System.CLSCompliant(false)]
        public IJobProperties JobProperties
        {
            get { return m_JobProperties; }
            set 
            { 
                // Clear sets the type info to null, so after it a non-null assignment here needs
                // DeviceType set again first, or the ID copy fails.
                m_JobProperties = value;
                if (m_JobProperties != null)
                {
                    DeviceType.ID = m_JobProperties.DeviceTypeID;
                }
            }
        }

        [System.CLSCompliant(false)]
        public IDeviceTypeInfo DeviceType
        {
            get { return m_DeviceTypeInfo; }
            set { m_DeviceTypeInfo = value; }
        }

        public void Clear()
        {
            m_DeviceTypeInfo = null;
            m_JobProperties = null;
        }

        public virtual void ConvertDatabaseValuesToProperties()
        {
        }

        public virtual void ConvertPropertiesToDatabaseValues()
        {

        }
    }
}
