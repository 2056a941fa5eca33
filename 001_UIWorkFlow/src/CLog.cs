/*
 * Plain record of one login session: login and logout times kept as strings, the user name, the
 * computer, a description and a 64-bit primary key. It implements no interface and every property
 * is a direct field accessor. No time format and no order between login and logout is checked.
 */
namespace __UIWorkFlow
{
    public class CLog
    {
        private string m_sLoginTime;
        private string m_sLogoutTime;
        private string m_sUserName;
        private string m_sComputer;
        private string m_sDescription;
        /// <summary>
        /// A long, unlike the int keys of the job and panel classes, so values beyond the int range
        /// fit.
        /// </summary>
        private long m_lPKID;

        public string LoginTime
        {
            get
            {
                return m_sLoginTime;
            }
            set
            {
                m_sLoginTime = value;
            }
        }

        public string LogoutTime
        {
            get
            {
                return m_sLogoutTime;
            }
            set
            {
                m_sLogoutTime = value;
            }
        }

        public string Description
        {
            get
            {
                return m_sDescription;
            }
            set
            {
                m_sDescription = value;
            }
        }

        public string Computer
        {
            get
            {
                return m_sComputer;
            }
            set
            {
                m_sComputer = value;
            }
        }

        public string UserName
        {
            get
            {
                return m_sUserName;
            }
            set
            {
                m_sUserName = value;
            }
        }

        public long PKID
        {
            get
            {
                return m_lPKID;
            }
            set
            {
                m_lPKID = value;
            }
        }
    }
}
