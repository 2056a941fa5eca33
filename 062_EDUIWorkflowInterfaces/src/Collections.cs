using System.Collections.Generic;
using CommonTools.Collections;

namespace EDUIWorkflowInterfaces
{
    // Each collection is a list that can also be read by the item's key as text.

    public interface IAccountExtensions : IDictionaryList<string, IAccountExtension> { }
    public interface IAccountFolders : IDictionaryList<string, IAccountFolder> { }
    public interface IArchivedPanelAccounts : IDictionaryList<string, IArchivedPanelAccount> { }
    public interface ICustomers : IDictionaryList<string, ICustomer> { }
    public interface IDevices : IDictionaryList<string, IDevice> { }
    public interface IJobs : IDictionaryList<string, IJob> { }
    public interface IJobDetails : IDictionaryList<string, IJobDetail> { }
    public interface IJobHistories : IDictionaryList<string, IJobHistory> { }
    public interface IJobHistoriesData : IDictionaryList<string, IJobHistoryData> { }
    public interface IJobHistPropertiesData : IDictionaryList<string, IJobHistPropData> { }
    public interface IJobSecuritiesData : IDictionaryList<string, IJobSecurityData> { }
    public interface ILookupStrings : IDictionaryList<string, ILookupString> { }
    public interface IOperators : IDictionaryList<string, IOperator> { }
    public interface IPanelAccounts : IDictionaryList<string, IPanelAccount> { }
    public interface IPanelTemplates : IDictionaryList<string, IPanelTemplate> { }
    public interface IPanelTypes : IDictionaryList<string, IPanelType> { }
    public interface ISearchTypeFields : IDictionaryList<string, ISearchTypeField> { }
    public interface IUserGroups : IDictionaryList<string, IUserGroup> { }
    public interface IUserRights : IDictionaryList<string, IUserRight> { }

    public interface IJobTemplates : IDictionaryList<string, IJobTemplate>
    {
        int ID { get; }
    }

    /// <summary>
    /// Job templates grouped per panel type.
    /// </summary>
    public interface IPanelJobTemplates : IDictionaryList<string, IJobTemplates>
    {
        void Add(IJobTemplate item);
    }

    public interface IPanelDifferences : IDictionaryList<string, IPanelDifference>
    {
        int PanelID { get; set; }
        bool AnyMarked { get; }
    }

    /// <summary>
    /// Aliases keyed by alias and panel type; a missing pair reads as null.
    /// </summary>
    public interface IPropertyAliases : IEnumerable<IPropertyAlias>
    {
        IPropertyAlias this[PROPERTY_ALIAS eAlias, IPanelType panelType] { get; }
        bool Contains(PROPERTY_ALIAS prop_alias, IPanelType panelType);
    }
}
