/*
 * Holds one account extension record (ID, description, extension text and panel extension value)
 * as plain mutable data that can be copied from any other implementation of the same interface and
 * rendered for display by ToString. A new instance has ID -1 and every string null. The copy
 * constructor starts from those defaults and overwrites them only when it is given a non-null
 * source.
 */
#region Using directives

using System;

#endregion

namespace __UIWorkFlow
{
    public class CAccountExtension : EDUIWorkflowInterfaces.IAccountExtension
    {

        #region helpr methods
        protected void Init()
        {
          m_ID = -1;
          m_Description = null;
          m_Extension = null;
          m_PanelExtensionValue = null;         
        }
        #endregion

        #region constructor

        public CAccountExtension()
        {
          Init();
        }

        public CAccountExtension(EDUIWorkflowInterfaces.IAccountExtension ext)
        {
          Init();
          if (ext != null)
          {
            m_ID = ext.ID;
            m_Description = ext.Description;
            m_Extension = ext.Extension;
            m_PanelExtensionValue = ext.PanelExtensionValue;                     
          }
        }

        #endregion

        #region IAccountExtension Members

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public string Extension
        {
            get { return m_Extension; }
            set{ m_Extension = value; }
        }

        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public string PanelExtensionValue
        {
            get { return m_PanelExtensionValue;   }
            set { m_PanelExtensionValue = value; }
        }

        #endregion


        //members
        protected int m_ID;
        protected string m_Description;
        protected string m_Extension;
        protected string m_PanelExtensionValue;

       /// <summary>
       /// Falls back to Description when Extension is null, empty or only whitespace; otherwise
       /// shows the untrimmed Extension followed by the panel value in parentheses, e.g. "01" and
       /// "Main" give "01 (Main)", and a null PanelExtensionValue gives "01 ()".
       /// </summary>
       public override string ToString()
       {
          if (Extension == null || Extension.Trim().Length == 0)
          {
            return Description;
          }
          else
          {
            return Extension + " (" + PanelExtensionValue + ")";
          }
        }
    }
    
}
