/*
 * An ID paired with a display name and a tooltip. One constructor copies all three from another
 * lookup string, and another takes an ID and a name. Init sets the defaults that every constructor
 * starts from.
 */
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CLookupString : ILookupString
    {
        protected int m_ID;
        protected string m_Name;
        protected string m_Tooltip;

        public CLookupString()
        {
            Init(); 
        }

        public CLookupString(ILookupString luString)
        {
            Init();

            // A null source leaves the defaults from Init in place instead of throwing.
            if( luString != null )
            {
                m_ID = luString.ID;
                m_Name = luString.Name;
                m_Tooltip = luString.Tooltip;
            }
        }

        public CLookupString(int id, string str)
        {
            Init();

            m_ID = id;
            m_Name = str;
            // Gives an empty tooltip rather than the null that Init sets.
            m_Tooltip = "";
        }

        protected void Init()
        {
            // -1 is the ID left by the parameterless constructor and by copying from null.
            m_ID = -1;
            m_Name = null;
            m_Tooltip = null;
        }

        #region ILookupString Members

        public int ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID =value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public string Tooltip
        {
            get
            {
                return m_Tooltip;
            }
            set
            {
                m_Tooltip = value;
            }
        }

        #endregion
    }
}
