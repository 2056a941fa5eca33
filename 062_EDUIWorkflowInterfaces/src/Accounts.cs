using System;
using PanelDefinition;
using PanelDefinition2;

namespace EDUIWorkflowInterfaces
{
    /// <summary>
    /// Account data for one panel. ID and JobID are -1 until the account is saved or a job is
    /// attached.
    /// </summary>
    public interface IPanelAccount
    {
        int PanelStatusID { get; set; }
        int JobStatusID { get; set; }
        string Comment { get; set; }
        string CreatedBy { get; set; }
        DateTime CreationDate { get; set; }
        ICustomer Customer { get; set; }
        IAccountFolder Folder { get; set; }
        int ID { get; set; }
        string AccountNumber { get; set; }
        IAccountExtension AccountExtension { get; set; }
        DateTime InstallationDate { get; set; }
        int JobID { get; set; }
        DateTime LastFullUploadDate { get; set; }
        DateTime LastPanelContactDate { get; set; }
        bool PanelContacted { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        IPanel Panel { get; set; }
        string PanelPhone { get; set; }
        int OemResult { get; set; }
        string JobReturnedValue { get; set; }
        string FullAccountNumber { get; set; }
        string DealerCode { get; set; }
        string DownloaderCode { get; set; }
        string SerialNumber { get; set; }
        string EncryptionKey { get; set; }
    }

    public interface IArchivedPanelAccount : IPanelAccount
    {
        string ArchivedBy { get; set; }
        DateTime ArchivedDate { get; set; }
        byte[] PanelData { get; set; }
        int Status { get; set; }
        string Description { get; set; }
    }

    public interface IDevice
    {
        string AccountNumber { get; set; }
        IAccountExtension AccountExtension { get; set; }
        string Description { get; }
        IDeviceInstance Details { get; set; }
        PanelDefinition2.CDeviceInstance Details2 { get; set; }
        string FullObjectID { get; }
        int ID { get; set; }
        int PanelID { get; }
        IDevice Parent { get; }
        IDeviceType Type { get; set; }
        IDevices SubDevices { get; }
        void ClearDetails();
    }

    /// <summary>
    /// A panel is the top device of an account; PanelDetails and PanelDetails2 hold its values
    /// in the old and the new panel model.
    /// </summary>
    public interface IPanel : IDevice
    {
        IPanelInstance PanelDetails { get; set; }
        PanelDefinition2.CDeviceInstance PanelDetails2 { get; set; }
        new IPanelType Type { get; set; }
        string ExtensionPropID { get; set; }
    }

    public interface IDeviceType
    {
        string CultureCode { get; set; }
        int ID { get; set; }
        string Name { get; set; }
        string Revision { get; set; }
    }

    public interface IPanelType : IDeviceType
    {
    }

    public interface IAccountExtension
    {
        string Description { get; set; }
        string Extension { get; set; }
        int ID { get; set; }
        string PanelExtensionValue { get; set; }
    }

    public interface IAccountFolder
    {
        int ID { get; set; }
        string Name { get; set; }
        string Description { get; set; }
    }

    public interface ICustomer
    {
        string City { get; set; }
        string Country { get; set; }
        string CustomerAccount { get; set; }
        string CustomerClass { get; set; }
        string Fax { get; set; }
        string FirstName { get; set; }
        int ID { get; set; }
        string LastName { get; set; }
        string MiddleInitial { get; set; }
        string Phone { get; set; }
        string State { get; set; }
        string Street { get; set; }
        string UserDefined { get; set; }
        string ZipCode { get; set; }
        string BranchOffice { get; set; }
        string ContactPhone2 { get; set; }
        string ContactPhone3 { get; set; }
        string ContactPhone4 { get; set; }
        string ContactPhone5 { get; set; }
        string Password { get; set; }
    }

    /// <summary>
    /// One property whose uploaded value differs from the saved one.
    /// </summary>
    public interface IPanelDifference
    {
        string ID { get; }
        bool IsCritical { get; }
        bool Marked { get; set; }
        string Name { get; }
        string ParentName { get; }
        object SavedValue { get; }
        object UploadValue { get; }
        bool IsSubModProp { get; set; }
        int ModuleTypeID { get; set; }
    }

    public interface IPanelTemplate
    {
        PanelDefinition2.CObjectInstances Details2 { get; set; }
        int ID { get; set; }
        int PanelID { get; set; }
        string Description { get; set; }
        string Name { get; set; }
        int PanelTypeID { get; set; }
        bool IsCustom { get; set; }
        bool IsDefault { get; set; }
        IObjectInstances Details { get; set; }
    }

    /// <summary>
    /// Maps one alias for one panel type onto a panel property ID.
    /// </summary>
    public interface IPropertyAlias
    {
        PROPERTY_ALIAS Alias { get; set; }
        IPanelType PanelType { get; set; }
        string PropID { get; set; }
    }

    /// <summary>
    /// SearchIDs, LookFor and Filter are parallel comma separated lists.
    /// </summary>
    public interface ISearchCriteria
    {
        string SearchIDs { get; set; }
        string LookFor { get; set; }
        int MaxRecords { get; set; }
        string Filter { get; set; }
        void Clear();
    }

    public interface ISearchTypeField
    {
        int FieldID { get; set; }
        int ID { get; set; }
        int TypeID { get; set; }
    }
}
