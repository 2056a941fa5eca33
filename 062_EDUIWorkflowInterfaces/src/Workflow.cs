using System;
using PanelDefinition;
using PanelDefinition2;

namespace EDUIWorkflowInterfaces
{
    /// <summary>
    /// The whole workflow the client calls. Each IWF interface holds one area; callers that only
    /// need one area cast to it.
    /// </summary>
    public interface IWorkflow : IWFSystem, IWFPanelAccount, IWFPanel, IWFPanelTemplate, IWFJob, IWFJobTemplate,
        IWFJobHistory, IWFCustomer, IWFAccountFolder, IWFAccountExtension, IWFOperator, IWFUserGroup,
        IWFJobSecurityData, IWFSubDevices
    {
    }

    public interface IPanelAccountWorkflow : IWorkflow
    {
    }

    public interface IWFSystem
    {
        bool GetLoginOperator(string sUserName, string sPassword, out IOperator op);
        IOperator GetLoginOperator();
        string LoadString(string sID);
        int SearchAccounts(out IPanelAccounts accounts, ISearchCriteria srch);
        string GetDBOption(string key);
        bool SetDBOption(string key, string value);
        int SetLoginTime(DateTime loginTime, string userName, string computerName, string description);
        bool SetLogoutTime(int pkid, DateTime logoutTime);
        int ChangePreferences(IPreferences oPreference);
        IPanelTypes PanelTypes { get; }
        ILookupStrings PanelStatuses { get; }
        ILookupStrings JobToDoTypes { get; }
        void LoadAllPanels();
        bool RefreshFolders();
        bool RefreshAccountExtensions();

        string DBConnect { get; set; }
        string CultureCode { get; set; }
        IPreferences Preferences { get; }
        IPropertyAliases PropertyAliases { get; }
        IPanelDefinitions PanelDefinitions { get; }
        PanelDefinition2.CDeviceDefinitions PanelDefinitions2 { get; }
        ILookupStrings JobStatuses { get; }
        ILookupStrings RingHangRingTypes { get; }
        ILookupStrings SearchTypes { get; }
        ILookupStrings SearchFields { get; }
        ISearchTypeFields SearchTypeFields { get; }
        IUserGroups UserGroups { get; }

        IPanelInstance CreatePanelDetails(string sPanelTypeID);
        void CreatePanelDetails(IPanel panel);
        PanelDefinition2.CDeviceInstance CreatePanelDetails2(string panelTypeId);
        PanelDefinition2.CDeviceInstance CreatePanelTemplateDetails2(string panelTypeId);
        bool ReleasePanelDetails(IPanelInstance panelInstance);
        bool ReleasePanelDetails(IPanel panel);
        bool ReleasePanelDetails(PanelDefinition2.CDeviceInstance panelInstance);
        bool ReleasMasterPanelDetails();
    }

    public interface IWFPanelAccount
    {
        int AddAccount(int lPanelTemplatePKID, IPanelAccount oAccount);
        bool ChangeAccount(IPanelAccount oAccount);
        bool DeleteAccount(int lAccountID);
        bool GetAccount(IPanelAccount oAccount);
        bool UpdatePanelAccount(IPanelAccount oAccount);
        bool SetPanelContacted(IPanelAccount oAccount);
        bool ChangeBatchJobProps(IPanelAccount oAccount, object oChangePanelProperty, int iAcctExtAction);
        int ChangePanelPhoneInJob(int JobID, string NewPhoneNum);
        bool ExportAccountToXml(IPanelAccount account, string filename);
        int ArchiveAccount(IPanelAccount oAccount, string sArchiveUser, byte[] byteArrayPanelData, bool blnDeleteAccountAfterArchive);
        int RestoreAccount(IPanelAccount oAccount, int iArchivedAccountId, out string sRestoreError, bool blnDeleteArchivedAccountAfterRestore);
        bool DeleteArchivedAccount(int iArchivedAccountID);
        int SearchArchivedAccounts(out IArchivedPanelAccounts oArchivedAccounts, ISearchCriteria srch);
    }

    public interface IWFPanel
    {
        bool GetPanel(IPanel panel);
        bool GetPanelDifferences(IPanel oPanel, IPanelDifferences oPanelDiffers);
        bool GetPanelDifferences2(IPanel oPanel, IPanelDifferences oPanelDiffers);
        bool UpdatePanelDifferences(IPanelDifferences oPanelDiffers);
        IDeviceInstance GetDevice(string sModTypeID);
        IDeviceInstance CreateDeviceDetails(string sModTypeID);
    }

    public interface IWFPanelTemplate
    {
        int AddPanelTemplate(IPanelTemplate oPanelTemplate);
        int AddNewPanelTemplate(IPanelTemplate oPanelTemplate);
        bool ChangePanelTemplate(IPanelAccount oAccount, IPanelTemplate oPanelTemplate);
        bool DeletePanelTemplate(int lPanelID);
        bool GetPanelTemplate(IPanel oPanel);
        int GetPanelTemplateDefaultID(int iPanelTypeID);
        IPanelTemplate GetDefaultPanelTemplate(int iPanelTypeID);
        IPanelTemplates PanelTemplates { get; }
        bool RefreshPanelTemplates();
    }

    public interface IWFJob
    {
        int AddJob(IJob oJob);
        bool ChangeJob(IJob oJob);
        bool ChangeJobStatus(IJob oJob);
        bool CancelBatchJob(IJob oJob);
        bool DeleteJob(int lJobPKID);
        bool GetJob(IJob job);
        void CheckJobForAvailableCommServers(IJob oJob);
        int SearchJobs(out IJobs jobs, ISearchCriteria srch);
    }

    public interface IWFJobTemplate
    {
        int AddJobTemplate(IJobTemplate oJobTemplate);
        bool ChangeJobTemplate(IJobTemplate oJobTemplate);
        bool DeleteJobTemplate(int lPKID);
        bool GetJobTemplate(IJobTemplate oJobTemplate, bool isPDO2Job = false);
        IJobTemplates GetJobTemplates(int iPanelTypeID);
    }

    public interface IWFJobHistory
    {
        int GetJobHistories(int lPanelID, IJobHistories oJobHistories);
        bool DeleteJobHistory(int lJobPKID);
        int CleanOldJobHistories();
        int GetJobHistData(int iJobHistID, IJobHistoriesData oJobHistoriesData);
        int GetJobHistPropData(int lPanelID, string sObjectID, IJobHistPropertiesData oJobHistPropertiesData);
    }

    public interface IWFCustomer
    {
        int AddCustomer(ICustomer oCustomer);
        bool ChangeCustomer(ICustomer oCustomer);
        bool DeleteCustomer(int lCustomerPKID);
        bool AttachCustomer(int lPanelID, int lCustomerID);
        bool DetachCustomer(int lPanelID);
        int SearchCustomers(out ICustomers customers, ISearchCriteria srch);
        ICustomers Customers { get; }
    }

    public interface IWFAccountFolder
    {
        int AddAccountFolder(IAccountFolder oAccountFolder);
        bool ChangeAccountFolder(IAccountFolder oAccountFolder);
        bool DeleteAccountFolder(int lAccountFolderPKID);
        IAccountFolders Folders { get; }
    }

    public interface IWFAccountExtension
    {
        int AddAccountExtension(IAccountExtension oAccountExtension);
        bool DeleteAccountExtension(int lAccountExtensionPKID);
        int SearchExtensions(out IAccountExtensions AcctExtensions, ISearchCriteria srch);
        IAccountExtensions AccountExtensions { get; }
    }

    public interface IWFOperator
    {
        int AddOperator(IOperator oOperator);
        bool ChangeOperator(IOperator oOperator);
        bool DeleteOperator(int lOperatorPKID);
        IOperators Operators { get; }
    }

    public interface IWFUserGroup
    {
        int AddUserGroup(IUserGroup oUserGroup);
        bool ChangeUserGroup(IUserGroup oUserGroup);
        bool DeleteUserGroup(int lUserGroupPKID);
    }

    public interface IWFJobSecurityData
    {
        bool GetJobSecurityData(IJobSecuritiesData oJobSecuritiesData, int lJobID);
    }

    public interface IWFSubDevices
    {
        int AddSubModule(IDeviceInstance oDevice, int ModPanelID);
        bool SetSubModule(IPanelAccount account, int moduleTypeID, string fullObjectID, string moduleRev, string moduleCC, int moduleIndex);
        bool SetSubModule(int PanelID, int moduleTypeID, string fullObjectID, string moduleRev, string moduleCC, int moduleIndex);
        bool SetSubModuleData(int PanelTemplateID, int PanelID, IDevice device, int moduleIndex);
        bool SubModuleDelete(IPanelAccount account, int moduleIndex);
    }
}
