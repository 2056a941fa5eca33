/*
 * Plain data classes that XmlSerializer maps to and from XML for accounts, customers, folders,
 * panels, templates and jobs. Members marked XmlAttribute become attributes, and the other public
 * fields become child elements named after the field. Classes deriving from List<T> with an
 * XmlRoot give the top-level element for a list of records. Account is the aggregate: it holds its
 * own fields plus one nested extension, panel, customer and folder, and the property and
 * sub-module lists. Dates and times are strings, so the serializer passes their text through
 * without date parsing.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;

namespace CommonTools.Serialization
{
    /// <summary>
    /// Root of a multi-account document, with DBVersion and CultureCodeName as attributes of the
    /// root element.
    /// </summary>
    [Serializable, XmlRoot("Accounts", Namespace = "")]
    public class AccountCollection
    {
        [XmlAttribute]
        public string           DBVersion;
        [XmlAttribute]
        public string           CultureCodeName;
        /// <summary>
        /// XmlElement on a list writes each item as a repeated Account child directly under
        /// Accounts, with no wrapper element. A document without Account children leaves the list
        /// empty.
        /// </summary>
        [XmlElement("Account", typeof(Account))]
        public List<Account>    Accounts = new List<Account>();
    }

    /// <summary>
    /// Can also be a document root on its own, since XmlRoot gives it the element name Account with
    /// no namespace.
    /// </summary>
    [Serializable, XmlRoot("Account", Namespace = ""), XmlType("Account")]
    public class Account
    {
        /// <summary>
        /// Integer elements missing from the input stay 0, while a present but non-numeric value
        /// makes deserialization fail.
        /// </summary>
        [XmlElement]
        public int              PKID;
        /// <summary>
        /// AccountNo is an attribute while AccountNumber below is a child element, so both can
        /// appear on one Account with separate values.
        /// </summary>
        [XmlAttribute]
        public string           AccountNo;
        [XmlAttribute]
        public string           DBVersion;
        [XmlAttribute]
        public string           CultureCodeName;
        [XmlElement]
        public string           AccountNumber;
        [XmlElement]
        public string           FullAccountNumber;
        [XmlElement]
        public string           DownloaderCode;
        [XmlElement]
        public string           DealerCode;
        [XmlElement]
        public string           SerialNumber;
        [XmlElement]
        public string           EncryptionKey;
        [XmlElement]
        public int              JobID;

        [XmlElement]
        public string           CreationDate;
        [XmlElement]
        public string           CreatedBy;
        [XmlElement]
        public string           InstallationDate;
        [XmlElement]
        public string           LastModifiedDate;
        [XmlElement]
        public string           LastModifiedBy;
        [XmlElement]
        public string           PanelPhone;
        [XmlElement]
        public string           Comment;
        [XmlElement]
        public int              PanelStatusID;
        [XmlElement]
        public int              JobStatusID;
        [XmlElement]
        public string           LastFullUploadDate;
        [XmlElement]
        public string           LastPanelContactDate;
        [XmlElement]
        public string           PanelContacted;
        [XmlElement]
        public int              OemResult;

        /// <summary>
        /// The nested objects are created up front, so a new Account serializes with these child
        /// elements present and callers can set their fields without null checks.
        /// </summary>
        [XmlElement]
        public AccountExtension AccountExtension = new AccountExtension();
        [XmlElement]
        public Panel            Panel = new Panel();
        [XmlElement]
        public Customer         Customer = new Customer();
        [XmlElement]
        public Folder           Folder = new Folder();
        /// <summary>
        /// The Properties wrapper element holds children named Element or Property, read as Element
        /// or Property objects respectively.
        /// </summary>
        [XmlArrayItem("Element", typeof(Element)), XmlArrayItem("Property", typeof(Property))]
        public Properties           Properties = new Properties();
        /// <summary>
        /// Same wrapper layout as Properties, except that a Property child here maps to
        /// SubModuleProperty instead of Property.
        /// </summary>
        [XmlArrayItem("Element", typeof(Element)), XmlArrayItem("Property", typeof(SubModuleProperty))]
        public SubModules           SubModules = new SubModules();
    }

    /// <summary>
    /// Serialized as an AccountExtensions root whose items appear as AccountExtension children, the
    /// item name XmlSerializer takes from the item type. Customers, Folders, JobTemplates and
    /// PanelTemplates follow the same pattern.
    /// </summary>
    [Serializable, XmlRoot(Namespace = "", ElementName = "AccountExtensions")]
    public class AccountExtensions : List<AccountExtension>
    {
    }

    /// <summary>
    /// Serializable marks the type for runtime serialization; XmlSerializer does not need it and
    /// maps the public fields either way.
    /// </summary>
    [Serializable]
    public class AccountExtension
    {
        [XmlElement]
        public int      PKID;
        [XmlElement]
        public string   PanelExtensionValue;
        [XmlElement]
        public string   Extension;
        [XmlElement]
        public string   Description;
    }

    [Serializable, XmlRoot(Namespace = "", ElementName = "Customers")]
    public class Customers : List<Customer>
    {        
    }

    [Serializable]
    public class Customer
    {
        [XmlElement]
        public int      PKID;
        [XmlElement]
        public string   LastName;
        [XmlElement]
        public string   MiddleInitial;
        [XmlElement]
        public string   FirstName;
        [XmlElement]
        public string   Phone;
        [XmlElement]
        public string   Fax;
        [XmlElement]
        public string   Street;
        [XmlElement]
        public string   City;
        [XmlElement]
        public string   State;
        [XmlElement]
        public string   ZipCode;
        [XmlElement]
        public string   Country;
        [XmlElement]
        public string   UserDefined;
        [XmlElement]
        public string   ContactPhone2;
        [XmlElement]
        public string   ContactPhone3;
        [XmlElement]
        public string   ContactPhone4;
        [XmlElement]
        public string   ContactPhone5;
        [XmlElement]
        public string   Password;
        [XmlElement]
        public string   BranchOffice;
        [XmlElement]
        public string   CustomerAccount;
        [XmlElement]
        public string   CustomerClass;
    }

    [Serializable, XmlRoot(Namespace = "", ElementName = "Folders")]
    public class Folders : List<Folder>
    {        
    }

    [Serializable]
    public class Folder
    {
        [XmlElement]
        public int      PKID;
        [XmlElement]
        public string   Name;
        [XmlElement]
        public string   Description;
    }
    
    /// <summary>
    /// Classes without XML attributes, like this one, serialize every public field as an element of
    /// the same name.
    /// </summary>
    [Serializable]
    public class NewJob
    {
        public int      AccountPKID;
        public int      JobTemplatePKID;
        public string   PanelPhoneNumber;
        public string   JobOwner;
        public int      HowToCallID;
        public int      DoHangupRedial;
        /// <summary>
        /// These flags are ints while Job uses bool for SetCurrentTime and
        /// EnableDifferenceTracking, so the text 1 parses into either class but true parses only
        /// into Job.
        /// </summary>
        public int      EnableDifferenceTracking;
        public int      SetCurrentTime;
        public int      TimeOffset;
        public string   NewPanelAccountNumber;
        public string   NewDownloaderCode;
        public string   NewDealerCode;
    }
    
    [Serializable]
    public class Job
    {
        public int      PKID;
        public int      AccountPKID;
        public string   JobStartTime;
        public string   JobStopTime;
        public string   Status;
        /// <summary>
        /// JobStatusID is a string here but an int in JobStatus, so the same value is read as text
        /// in one class and must be numeric in the other.
        /// </summary>
        public string   JobStatusID;
        public int      Progress;
        public string   JobOwner;
        public bool     AllowEarlyCallin;
        public bool     AnyJobServer;
        public bool     StayOnline;
        public bool     SetCurrentTime;
        public int      TimeOffset;
        public int      HowToCallID;
        public string   JobCalloutPhone;
        public int      DoHangupRedial;
        public bool     EnableDifferenceTracking;
        public string   ReturnValue;
    }

    [Serializable]
    public class JobStatus
    {
        public int      AccountPKID;
        public int      JobPKID;
        public string   Status;
        public int      JobStatusID;
        public int      Progress;        
    }

    [Serializable, XmlRoot(Namespace = "", ElementName = "JobTemplates")]
    public class JobTemplates : List<JobTemplate>
    {
    }
    
    [Serializable]
    public class JobTemplate
    {
        public int      PKID;
        public int      PanelTypeID;
        public string   Name;
        public string   Description;

    }

    [Serializable]
    public class NewAccount
    {
        public int      PanelTypeID;
        public string   AccountNumber;
        public int      AccountExtensionPKID;
        public int      PanelTemplatePKID;
        public int      JobTemplatePKID;
        /// <summary>
        /// Names are held directly here, whereas Account keeps them inside its nested Customer.
        /// </summary>
        public string   LastName;
        public string   FirstName;
        public int      FolderPKID;
        public string   CreatedBy;
        public string   PanelPhoneNumber;
        public string   Comment;
        public int      HowToCallID;
        public int      DoHangupRedial;
        public string   NewPanelAccountNumber;
        public string   NewDownloaderCode;
        public string   NewDealerCode;
        public int      SetCurrentTime;
        public int      TimeOffset;
    }

    [Serializable]
    public class Panel
    {
        [XmlElement]
        public int      PanelTypeID;
        [XmlElement]
        public string   Name;
        [XmlElement]
        public string   Revision;
    }

    [Serializable, XmlRoot(Namespace = "", ElementName = "PanelTemplates")]
    public class PanelTemplates : List<PanelTemplate>
    {
    }

    [Serializable]
    public class PanelTemplate
    {
        public int      PKID;
        public int      PanelTypeID;
        public string   Name;
        public string   Description;
        /// <summary>
        /// XML booleans accept true, false, 1 or 0.
        /// </summary>
        public bool     IsDefault;
        public bool     IsCustom;
        public int      PanelID;
    }
}
