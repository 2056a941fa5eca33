using CommonTools.Collections;
using CommonTools.Collections.Interfaces;

namespace BridaFen.Enterprise.Downloader.Panels
{
    /// <summary>
    /// Used for the definition of the name-values collection container for panel property values
    /// on incoming packages
    /// </summary>
    public class CPanelValues : CNamedValues, IDeviceValues 
    {
        public CPanelValues()
        {
        }

        #region IDeviceValues Members

        /// <summary>
        /// Resets the object to the original state (when the object is just created).
        /// </summary>
        public virtual void Reset()
        {
            // Clears each value but keeps the entries, so Count stays the same and IsEmpty becomes
            // true afterwards.
            for (int nIndex=0; nIndex<this.Count; nIndex++)
            {
                this[nIndex] = null;
            }
        }

        /// <summary>
        /// Indicates if the object is empty.
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                // Empty means every entry is null, not that there are no entries; a collection
                // with zero entries is also empty.
                for (int nIndex=0; nIndex<this.Count; nIndex++)
                {
                    if (this[nIndex]!=null)
                        return false;
                }
                return true;
            }
        }
        #endregion

    }
}
