/*
 * Holds three caller-supplied delegates for access codes, encryption keys and database options,
 * exposed through the IJobProcessorCallbacks properties. Each setter stores its delegate as given,
 * including null. Each getter throws NullReferenceException while its delegate is unset. A
 * consumer that reads a property before it is assigned therefore fails at that read rather than
 * later, when it invokes the delegate.
 */
using System;

namespace BridaFen.Enterprise.Downloader.Jobs.Processor
{
    public class CJobProcessorCallbacks : IJobProcessorCallbacks
    {
        /// <summary>
        /// These fields are protected, so subclasses can read them directly and bypass the getters'
        /// null checks.
        /// </summary>
        protected GetDownloaderAccessCodesDelegate m_GetDownloaderAccessCodesDelegate;
        protected GetEncryptionKeyDelegate m_GetEncryptionKeyDelegate;
        protected GetDBOptionDelegate m_GetDBOptionDelegate;

        #region CJobProcessorCallbacks Interface
        public GetDownloaderAccessCodesDelegate GetDownloaderAccessCodes
        {
            get
            {
                if (m_GetDownloaderAccessCodesDelegate != null)
                {
                    return m_GetDownloaderAccessCodesDelegate;
                }
                else
                {
                    throw new NullReferenceException("GetDownloaderAccessCodes delegate cannot be null.\n");
                }
            }
            set
            {
                // Null is accepted here, and the failure only surfaces on the next get.
                m_GetDownloaderAccessCodesDelegate = value;
            }
        }

        public GetEncryptionKeyDelegate GetEncryptionKey
        {
            get
            {
                if (m_GetEncryptionKeyDelegate != null)
                {
                    return m_GetEncryptionKeyDelegate;
                }
                else
                {
                    throw new NullReferenceException("GetEncryptionKey delegate cannot be null.");
                }
            }
            set
            {
                // As with the other setters, storing null clears the delegate, and the getter then
                // throws.
                m_GetEncryptionKeyDelegate = value;
            }
        }

        public GetDBOptionDelegate GetDBOption
        {
            get
            {
                if (m_GetDBOptionDelegate != null)
                {
                    return m_GetDBOptionDelegate;
                }
                else
                {
                    throw new NullReferenceException("GetDBOption delegate cannot be null.");
                }
            }
            set
            {
                m_GetDBOptionDelegate = value;
            }
        }
        #endregion
    }
}
