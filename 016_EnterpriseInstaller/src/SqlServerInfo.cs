using System;


namespace EnterpriseInstaller
{
    internal class SqlServerInfo
    {
        #region Variables
        public string ServerName;
        public string InstanceName;
        public Version Version = new Version();
        public bool AllowUpgrade = true;
        #endregion

        /// <summary>
        /// Sets the server information
        /// </summary>
        /// <param name="serverName">ServerName</param>
        /// <param name="instanceName">InstanceName</param>
        public void SetServerInfo(string serverName, string instanceName)
        {
            ServerName = serverName;
            InstanceName = instanceName;
        }

        /// <summary>
        /// Sets the server information
        /// </summary>
        /// <param name="fullName">The parameter is the full name, that includes the server and instance names</param>
        public void SetServerInfo(string fullName)
        {
            // Splits at the first backslash. "HOST\SQLEXPRESS" gives "HOST" and "SQLEXPRESS". A
            // backslash at index 0 does not split, so the whole string becomes ServerName.
            if (fullName.IndexOf("\\") > 0)
            {
                ServerName = fullName.Substring(0, fullName.IndexOf("\\"));
                InstanceName = fullName.Substring(fullName.IndexOf("\\") + 1);

            }
            else
            {
                ServerName = fullName;
                InstanceName = "";
            }
        }


        /// <summary>
        /// Gets the Full Name
        /// </summary>
        public string FullName
        {
            get
            {
                string strFullName = "";

                // An empty instance yields just the server name, matching what
                // SetServerInfo(fullName) splits.
                if (string.IsNullOrEmpty(InstanceName))
                    strFullName = ServerName;
                else
                    strFullName = ServerName + "\\" + InstanceName;

                return strFullName;
            }
        }

        /// <summary>
        /// Does the SQL Server have multiple instances
        /// </summary>
        public bool IsNamedInstance
        {
            get
            {
                return !string.IsNullOrEmpty(InstanceName);
            }
        }

        public bool IsLocal
        {
            get
            {
                if (ServerName == null)
                    return false;

                // Only "(local)", trimmed and case-folded, or the machine name compared without
                // case count as local. Other aliases return false.
                if (ServerName.ToLower().Trim() == "(local)"
                    || ServerName.ToLower() == Environment.MachineName.ToLower())
                {
                    return true;
                }
                else
                    return false;
            }
        }

    }
}
