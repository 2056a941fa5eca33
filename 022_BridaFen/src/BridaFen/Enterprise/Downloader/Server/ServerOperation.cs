/*
 * Defines the integer codes that pick which data family, action, parameter list, option set, setup
 * area or search a server call works on, and the two contracts that take those codes. Several
 * enums add extra member names that equal a main member, so an alias sends exactly the same number
 * as the member it names. ISafeArrayTransServer is a dual COM interface; every call takes a
 * connection string plus an option code and returns a bool, with the data travelling through
 * object arguments, so COM callers depend on the enums' numbers rather than their names.
 * IServerOperation only manages an ordered parameter list by position.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.EnterpriseServices;

namespace BridaFen.Enterprise.Downloader.Server
{
	#region Enum
	/// <summary>
	/// Callers outside .NET see only these numbers, so renumbering or reordering members in any of
	/// these enums changes what existing callers select.
	/// </summary>
	public enum TransData  //int
	{
		Param = 0, 
		Panel = 1,
		Job = 2,
		Setup = 3,
		TAM = 4
	}
	public enum TransDataAction //int
	{
		Get = 0,
		Add = 1,
		Change = 2,
		Delete = 3
	}

	/// <summary>
	/// Base values run 0 to 58 without gaps. The four aliases reuse JobTodoType (6) and Folder
	/// (37), so a switch cannot hold separate cases for, say, tsJobType and JobTodoType.
	/// </summary>
	public enum ParamType
	{
		MultipleParameters = 0,
		PanelType = 1,
		PanelStatus = 2,
		ModemType = 3,
		LoadConflict = 4,
		UnscheduledCallIn = 5,
		JobTodoType = 6,
		JobToCallType = 7,
		JobStatus = 8,
		MappingField = 9,
		SearchField = 10,
		SearchType = 11,
		UserRights = 12,
		UserGroup = 13,
		ArmingFunction = 14,
		AsteriskFunction = 15,
		DevicePrefix = 16,
		DeviceSuffix = 17,
		DeviceBase = 18,
		DeviceName = 19,
		DeviceGroup = 20,
		EventResponse = 21,
		HWType = 22,
		ModuleType = 23,
		PhoneType = 24,
		PhoneMod = 25,
		PointNumber = 26,
		PropertyGroup = 27,
		PropertyList = 28,
		RingHangNumber = 29,
		SensorGroup = 30,
		SensorType = 31,
		TextForSensor = 32,
		TriggerEvent = 33,
		UserType = 34,
		AccountExtension = 35,
		CSPhone = 36,
		Folder = 37,
		OperatorRight = 38,
		JobTemplate = 39,
		OperatorGroup = 40,
		PanelTemplate = 41,
		SystemSetup = 42,
		SearchTypeField = 43,
		Operator = 44,
		HouseCode = 45,
		Range = 46,
		SpeakerLevel = 47,
		PanicTalk = 48,
		AVMode = 49,
		PhoneLock = 50,
		PhoneReportFormat = 51,
		RfReportFrequency = 52, 	//Transponder
		DeviceNumber = 53,			//Transponder
		SensorNumber = 54,			//Transponder
		LcUnitNumber = 55,			//Transponder
		SupBusType = 56,            //Transponder
		Capability = 57,             //Transponder
        RhJobNumber = 58,
		// Names the callers use
		ParamType_JobDoType = JobTodoType,
		tsJobType = JobTodoType,
		ParamType_Folders = Folder,
		tsFolderName = Folder
	}

	/// <summary>
	/// There is no member at 0, so default(AccountOptionType), as in an unset field, matches no
	/// name.
	/// </summary>
	public enum AccountOptionType
	{
		AddNewAccount = 37,
		Customer = 38,
		GetPanelData = 39
	}

	/// <summary>
	/// Only four distinct values exist and every alias folds into one of them; PDT_PANEL, BYTE and
	/// String all send 0. ToString on such a value may return any of the names sharing it, not the
	/// one the caller wrote.
	/// </summary>
	public enum PanelDataType //: int
	{
		Saved = 0,
		Uploaded = 1,
		Default = 2,
		Different = 3,
		// Names the callers use: the side of the value that is read or written
		// (Default writes both sides, Different reads the rows whose sides differ)
		ValidAccountExtensionValue = Saved,
		RevisionConfiguration = Saved,
		SimpleProperty = Saved,
		Text = Saved,
		PT_STRING = Saved,
		PDT_PANEL = Saved,
		UINT16 = Saved,
		UNKNOWN = Saved,
		BYTE = Saved,
		PROPERTY = Saved,
		STANDARD = Saved,
		PropertyType = Saved,
		precStandard = Saved,
		dtTEXT = Saved,
		String = Saved,
		RevisionNumber = Uploaded,
		PDT_CONV_MODULE = Uploaded,
		INT = Uploaded,
		PropertyValue = Uploaded,
		PanelDataType_Integer = Uploaded,
		Both = Default,
		PDT_EN50131 = Default,
		STRING = Default,
		PanelDataType_String = Default,
		All = Different,
		PDT_DIFF = Different
	}
	/// <summary>
	/// The numbers 26 to 33 and 40 to 49 are unused, so casting one of them gives an unnamed value.
	/// Count is an ordinary code at 38, not the number of members.
	/// </summary>
	public enum PanelOptionType
	{
		MultipleOptions = 0,
		Panel = 1,
		PanelTemplate = 2,
		PanelDetail = 3,
		TemplatePanel = 4,
		PanelViaTemplate = 5,
		PanelUpload = 6,
		AccessCode = 7,
		Customer = 8,
		Phone = 9,
		PhoneOption = 10,
		Reporting = 11,
		Security = 12,
		SirenOptions = 13,
		Timer = 14,
		TouchPadOption = 15,
		AudioVerify = 16,
		Device = 17,
		LightControl = 18,
		SystemOption = 19,
		AccessoryModule = 20,
		ModulePoint = 21,
		Advanced = 22,
		Sensor = 23,
		SecurityCodes = 24,
		UpdatePanelData = 25,
		CleanUpTable = 34,
		EventBuffer = 35,
		SetProperties = 36,
		PanelAccount = 37,
		Count	= 38,
		ArchiveAccount = 39,
		SavePDO2Account = 50,
		// Names the callers use
		PanelOldPDO = PanelViaTemplate,
		PanelPDO2 = SavePDO2Account,
		TemplateINS = PanelTemplate,
		TemplateSELEditID = PanelTemplate,
		INFO = Panel,
		OPTION_CHANGE_ACCOUNT = Panel,
		GeneralPanelDetails = Panel,
		DeletePanel = Panel,
		OPTION_CHANGE_ACCOUNT_PDO2 = SavePDO2Account,
		ChangePanel = SavePDO2Account,
		panUpdateAccounts = SavePDO2Account,
		OPTION_CHANGE_PANEL = SetProperties,
		ChangeValidPanelData = SetProperties,
		SETALL = SetProperties,
		ChangePanelProperty = SetProperties,
		PanelPropertyValueType = SetProperties,
		GENItemType_Common = SetProperties,
		OptionsDownload = SetProperties,
		Modem = PanelAccount,
		DealerPinSecurityKeys = SecurityCodes,
		panStoreArchivedPanelData = ArchiveAccount
	}

	/// <summary>
	/// Aliases add no new codes; for example Add, JobOptionType_PanelSendData and
	/// ChangeCallinJobByJobPKID all send 1. Note that GetJobTemplate sends 0 (JobFull), not
	/// JobTemplate's 3.
	/// </summary>
	public enum JobOptionType
	{
		JobFull = 0,
		Job = 1, 
		JobDetail = 2,
		JobTemplate = 3,
		JobHistory = 4,
		JobStatus = 5,
		TemplateJob = 6,
		JobViaTemplate = 7,
		JobForServer = 8,
		JobCallIn = 9,
		JobCancel = 10,
		JobSetAnyJobServer = 11,
        PDO2Job = 12,
        JobTemplate2 = 13,
		// Names the callers use
		Add = Job,
		JobOptionType_PanelSendData = Job,
		ChangeCallinJobByJobPKID = Job,
		AddDetail = JobDetail,
		TemplateDetailAdd = JobDetail,
		Template = JobTemplate,
		ByPanelType = JobTemplate,
		History = JobHistory,
		JobEditULS = JobStatus,
		ChangeJobStatusByPanelSerialNumber = JobStatus,
		GetJobTemplate = JobFull,
		GetFullJobDataByPKID = JobFull,
		GetCallinJobByPanelAcctExtFolderJobTypeØExAcctJobTypeExDevIDSerial = JobCallIn,
		GetJobByPanelPKIDoptIgnoreCallIn = JobCallIn,
		AddEx = PDO2Job,
		GetJob2Template = PDO2Job,
		GetJobByJobIDWithType = PDO2Job,
		TemplateEditJobSecurity = JobTemplate2
	}

	/// <summary>
	/// Format selector passed as the first value of JobGet for JobFull and PDO2Job.
	/// </summary>
	public enum JobGetType_JobTables
	{
		JTBL_ALL = 3
	}
	/// <summary>
	/// Numbering starts at 1, so an uninitialised SetupType is 0 and matches no member.
	/// </summary>
	public enum SetupType  //int
	{
		AccountExtension = 1,
		CSPhone = 2,
		Folder = 3,
		GroupRight = 4,
		JobServer = 5,
		ModemSetup = 6,
		Operator = 7,
		OperatorFull = 8,
		OperatorGroup = 9,
		PanelTemplate = 10,
		SystemSetup = 11,
		Customer = 12,
		MappingField = 13,
		UserGroup = 14,
		CommServer = 15,
		PropertyAlias = 16,
		ArchivedAccount = 17,
		// Names the callers use
		Extension = AccountExtension,
		UserGroupRight = GroupRight,
		SetupType_JobServers = JobServer,
		OpUserGroup = OperatorGroup,
		PanelFolder = Folder,
		AccountMapping = MappingField,
		Users = CommServer,
		SetupType_CommServers = CommServer
	}
	/// <summary>
	/// Like SetupType, this starts at 1 and its aliases only rename existing codes, such as
	/// SearchPanel and BasicAgain both sending 1.
	/// </summary>
	public enum SearchType  //int
	{
		Account = 1,
		Customer = 2,
		Job = 3,
		ActiveJob = 4,
		ArchivedAccounts = 5,
		AccountExtensions = 6,
		// Names the callers use
		SearchPanel = Account,
		BasicAgain = Account,
		SearchCust = Customer,
		SearchJob = Job,
		JobActive = ActiveJob,
		PanelArchive = ArchivedAccounts,
		SearchExt = AccountExtensions
	}

	//Transponder
	public enum TAMOptionType
	{
		TAMUser = 1,
		TAMAccount = 2,
		T1MInventory = 3,
		TAMConfig = 4,
		TAMEDS_TAM_SMS = 5,
		TAMGroup = 6
	}
	#endregion

	/// <summary>
	/// Parameters are addressed by position, and GetParameters hands them back as an object array
	/// in list order.
	/// </summary>
	public interface IServerOperation
	{
		void AddParameter(object param);
		void InsertParameter(int index, object param);
		void RemoveParameterAt(int index);
		object [] GetParameters();
	
	}


	/// <summary>
	/// The fixed GUID and the dual binding mean COM clients reach members both by dispatch and by
	/// vtable slot. The GUID, member order and signatures therefore have to stay as they are once
	/// clients are built against them.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[Guid("F78ACA8C-7E6A-4b7f-97E2-49138F6D843F")]
	public interface ISafeArrayTransServer
	{
		/// <summary>
		/// The bool result reports success, and enum arguments cross COM as their integer values.
		/// </summary>
		bool AddChangePanelOptions(string scConnect, PanelOptionType icOptionType, object inData);
		/// <summary>
		/// A ref object argument carries the request in and the result back out in the same
		/// variant, while an object inData argument is input only.
		/// </summary>
		bool AddNewPanel(string scConnect, ref object sData);
		bool ChangePanel(string scConnect, ref object sData);

		bool GetPanel(string scConnect, int lPKID, ref object sData);
		bool GetPanelWithDataType(string scConnect, int lPKID, PanelDataType lDataType, ref object sData);
		bool DeletePanelFully(string scConnect, PanelOptionType icOptionType, int lPKID);
		bool GetPanelOptions(string scConnect, PanelOptionType icOptionType, ref object sData);
		bool GetPanelMultiValueOptions(string scConnect, PanelOptionType icOptionType, ref object sData);
		bool AddPanelMultiValueOptions(string scConnect, PanelOptionType icOptionType, object inData);
		bool ChangePanelMultiValueOptions(string scConnect, PanelOptionType icOptionType, object inData);
		bool DeletePanelMultiValueOptions(string scConnect, PanelOptionType icOptionType, object inData);

		bool GetParameters(string scConnect, ParamType icParamType, ref object sData);

		// Special for Download check in INS_Upload_AddNewPanel  pi54525
		bool GetPanelUpload(string scConnect, string scPanelAccount, int lAccountExtID, ref object sData);

        bool GetJobHistoryData(string scConnect, int lJobHistID, int iDataType, ref object sData);

		//Job
		bool JobGet(string scConnect, JobOptionType icJobType, ref object sData);
		bool JobAdd(string scConnect, JobOptionType icJobType, ref object sData);
		bool JobChange(string scConnect, JobOptionType icJobType, ref object sData);
		bool JobDelete(string scConnect, JobOptionType icJobType, object inData);

        //Prop
        bool GetJobHistPropData(string scConnect, int lPanelID, string PropertyName, int iDataType, ref object sData);
	}
}
