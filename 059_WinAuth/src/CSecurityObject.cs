/*
 * Holds one set of permission flags and a control name, used as the value of the PropertyVal
 * extender property in SecurityExtender. DetermineSecurityEnabledState matches each boolean
 * against one numeric user right ID. It enables the component if any flag that is set finds its ID
 * among the user's rights.
 */
namespace WinAuth
{
    public class CSecurityObject
    {
        private bool m_SystemAccess;
        private bool m_AccountAccess;
        private bool m_JobAccess;
        private bool m_TemplateAccess;
        private bool m_LimitedSystemAccess;
        private bool m_ViewAccounts;
        private bool m_ViewJobs;
        private bool m_ViewTemplates;
        private bool m_AccountCreatorAccess;
        private string m_ControlName;

        /// <summary>
        /// Defaults grant nothing: with every flag false, a component using this object is never
        /// enabled by DetermineSecurityEnabledState.
        /// </summary>
        public CSecurityObject()
        {
            this.m_SystemAccess = false;
            this.m_AccountAccess = false;
            this.m_JobAccess = false;
            this.m_TemplateAccess = false;
            this.m_LimitedSystemAccess = false;
            this.m_ViewAccounts = false;
            this.m_ViewJobs = false;
            this.m_ViewTemplates = false;
            this.m_AccountCreatorAccess = false;
            this.m_ControlName = "";
        }

        /// <summary>
        /// Each parameter name gives the right ID its flag is checked against: ID1 sets
        /// SystemAccess, ID4 AccountAccess, ID5 JobAccess, ID6 TemplateAccess, ID11
        /// LimitedSystemAccess, ID41 ViewAccounts, ID51 ViewJobs, ID61 ViewTemplates and ID72
        /// AccountCreator.
        /// </summary>
        public CSecurityObject(bool ID1, bool ID4, bool ID5, bool ID6, bool ID11, bool ID41, bool ID51, bool ID61, bool ID72, string CtlName)
        {
            this.m_SystemAccess = ID1;
            this.m_AccountAccess = ID4;
            this.m_JobAccess = ID5;
            this.m_TemplateAccess = ID6;
            this.m_LimitedSystemAccess = ID11;
            this.m_ViewAccounts = ID41;
            this.m_ViewJobs = ID51;
            this.m_ViewTemplates = ID61;
            this.m_AccountCreatorAccess = ID72;
            this.m_ControlName = CtlName;
        }

        public bool SystemAccess { get { return this.m_SystemAccess; } set { this.m_SystemAccess = value; } }
        public bool AccountAccess { get { return this.m_AccountAccess; } set { this.m_AccountAccess = value; } }
        public bool JobAccess { get { return this.m_JobAccess; } set { this.m_JobAccess = value; } }
        public bool TemplateAccess { get { return this.m_TemplateAccess; } set { this.m_TemplateAccess = value; } }
        public bool LimitedSystemAccess { get { return this.m_LimitedSystemAccess; } set { this.m_LimitedSystemAccess = value; } }
        public bool ViewAccounts { get { return this.m_ViewAccounts; } set { this.m_ViewAccounts = value; } }
        public bool ViewJobs { get { return this.m_ViewJobs; } set { this.m_ViewJobs = value; } }
        public bool ViewTemplates { get { return this.m_ViewTemplates; } set { this.m_ViewTemplates = value; } }
        /// <summary>
        /// Wraps m_AccountCreatorAccess; DetermineSecurityEnabledState checks it against right ID
        /// 72.
        /// </summary>
        public bool AccountCreator { get { return this.m_AccountCreatorAccess; } set { this.m_AccountCreatorAccess = value; } }
        /// <summary>
        /// The getter replaces a null name with the empty string and stores it, so callers never
        /// receive null from this property.
        /// </summary>
        public string ControlName { get { if (this.m_ControlName == null) { this.m_ControlName = ""; } return this.m_ControlName; } set { this.m_ControlName = value; } }
    }
}
