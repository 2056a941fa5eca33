/*
 * Event data carrying the object whose culture code changed and the code it had before the change;
 * both are fixed at construction and exposed read-only.
 */
using System;

namespace PanelDefinition
{
    public class CultureCodeChangedEventArgs : EventArgs, ICultureCodeChangedEventArgs
    {
        public CultureCodeChangedEventArgs(IObjectInfo obj, string sOldCultureCode)
        {
            this.m_ChangedObject = obj;
            this.m_OldCultureCode = sOldCultureCode;
        }
        
        public IObjectInfo ChangedObject
        {
            get
            {
                return this.m_ChangedObject;
            }
        }
        public string OldCultureCode
        {
            get
            {
                return this.m_OldCultureCode;
            }
        }
        protected IObjectInfo m_ChangedObject;
        protected string m_OldCultureCode;
    }
}
