namespace __UIWorkFlow
{
	using System;
	using System.IO;
	using System.Data;
	using System.Collections.Generic;
	using CommonTools;
	using EDUIWorkflowInterfaces;
	using BridaFen.Enterprise.Downloader.Server;
	using __UIError;

	/// <summary>
	/// Core of the workflow: the one shared instance, the database it talks to, the server objects
	/// and the lookups the other pieces read. Each lookup is loaded on first use and kept until it
	/// is refreshed (set back to null) or the database changes.
	/// </summary>
	public partial class __UIWorkFlow
	{
		#region Instance
		private static __UIWorkFlow m_Instance;
		private static readonly object m_InstanceLock = new object();

		/// <summary>
		/// The workflow every window shares; made on first use.
		/// </summary>
		public static __UIWorkFlow Instance
		{
			get
			{
				lock (m_InstanceLock)
				{
					if (m_Instance == null)
					{
						m_Instance = new __UIWorkFlow();
					}
					return m_Instance;
				}
			}
		}

		protected __UIWorkFlow()
		{
		}
		#endregion

		#region private members
		private CError m_ErrorClassObject = new CError();
		private readonly object m_objLock = new object();

		private string m_DBConnect;
		private string m_CultureCode;
		private E3TransServer m_ServerE3TransServer;
		private TransServer m_ServerTransServer;
		private bool? m_IsLiteVersion;
		private Dictionary<string, object> m_TaskCache = new Dictionary<string, object>();

		// lookups loaded from the database
		private IAccountExtensions m_AccountExtensions;
		private IAccountFolders m_Folders;
		private ILookupStrings m_JobStatuses;
		private IPanelTemplates m_PanelTemplates;
		private IPanelJobTemplates m_PanelJobTemplates;
		private IPropertyAliases m_PropertyAliases;
		private ICustomers m_Customers;
		private IOperators m_Operators;
		private IUserGroups m_UserGroups;
		private IUserRights m_UserRights;
		private ILookupStrings m_RingHangRingTypes;
		private ILookupStrings m_CommunicationTypes;
		private ILookupStrings m_SearchTypes;
		private ISearchTypeFields m_SearchTypeFields;
		private ILookupStrings m_SearchFields;
		private IPreferences m_Preferences;

		// lookups built from the definitions and resources
		private IPanelTypes m_PanelTypes;
		private ILookupStrings m_PanelStatuses;
		private ILookupStrings m_JobToDoTypes;
		private PDOManager.DefinitionLoader.CDefinitionLoader m_DefinitionLoader;
		private PanelDefinition2.CDeviceDefinitions m_PanelDefinitions2;

		// panel instances handed out by CreatePanelDetails / CreatePanelDetails2
		private Dictionary<string, CPanelDetails> m_PanelDetails;
		private PanelDefinition2.CDeviceInstance m_MasterPanelDetails2;
		private PanelDefinition2.CDeviceInstance m_PanelTemplateDetails2;
		private CXmlPanelTemplate m_defaultXMLTemplate;
		private CXmlPanelTemplates m_XMLPanelTemplates;

		/// <summary>
		/// The workflow as its own interface, for the pieces that call through it.
		/// </summary>
		private IWFSystem m_Workflow
		{
			get { return this; }
		}
		#endregion

		#region Connection
		/// <summary>
		/// The database server name handed to the server objects. A different server drops every
		/// lookup and the licence state, so they are read again from the new one.
		/// </summary>
		public string DBConnect
		{
			get { return m_DBConnect; }
			set
			{
				if (m_DBConnect != value)
				{
					m_DBConnect = value;
					ClearDatabaseLookups();
				}
			}
		}

		public string CultureCode
		{
			get { return m_CultureCode; }
			set { m_CultureCode = value; }
		}

		/// <summary>
		/// Made on first use, so the registry values that pick the database provider are read then.
		/// </summary>
		public E3TransServer ServerE3TransServer
		{
			get
			{
				if (m_ServerE3TransServer == null)
				{
					m_ServerE3TransServer = new E3TransServer();
				}
				return m_ServerE3TransServer;
			}
		}

		public TransServer ServerTransServer
		{
			get
			{
				if (m_ServerTransServer == null)
				{
					m_ServerTransServer = new TransServer();
				}
				return m_ServerTransServer;
			}
		}

		/// <summary>
		/// The operator logged in through GetLoginOperator; null before the first login.
		/// </summary>
		protected static IOperator CurrentOperator { get; set; }

		private void ClearDatabaseLookups()
		{
			m_IsLiteVersion = null;
			m_AccountExtensions = null;
			m_Folders = null;
			m_JobStatuses = null;
			m_PanelTemplates = null;
			m_PanelJobTemplates = null;
			m_PropertyAliases = null;
			m_Customers = null;
			m_Operators = null;
			m_UserGroups = null;
			m_UserRights = null;
			m_RingHangRingTypes = null;
			m_CommunicationTypes = null;
			m_SearchTypes = null;
			m_SearchTypeFields = null;
			m_SearchFields = null;
			m_Preferences = null;
			m_PanelTypes = null;
		}

		private static bool IsValidDataSet(DataSet ds)
		{
			return ds != null && ds.Tables.Count > 0;
		}
		#endregion

		#region Licence
		/// <summary>
		/// True unless a licence for this application passes LicenseHelper's checks: a computer
		/// licence installed by "/register" for this computer and version, or a database licence
		/// stored by UpdateDatabaseLicense for this domain. The Lite version caps the accounts and
		/// hides the menus that need the full one.
		/// </summary>
		public bool IsLiteVersion
		{
			get
			{
				if (m_IsLiteVersion == null)
				{
					m_IsLiteVersion = !HasComputerLicense() && !HasDatabaseLicense();
				}
				return m_IsLiteVersion.Value;
			}
		}

		private bool HasComputerLicense()
		{
			string licenseFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BRIVIREN Enterprise\\edslicense");
			try
			{
				if (File.Exists(licenseFile))
				{
					EDSLicenseContainer lic = EDSLicenseContainer.FromStream(new MemoryStream(File.ReadAllBytes(licenseFile)));
					return lic != null && lic.License != null && lic.License.Application == "EDUI" && lic.License.PerComputer
						&& lic.License.MachineName == Environment.MachineName
						&& System.Windows.Forms.Application.ProductVersion.StartsWith(lic.License.Version);
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}
			return false;
		}

		private bool HasDatabaseLicense()
		{
			if (string.IsNullOrEmpty(DBConnect))
			{
				return false;
			}
			try
			{
				DataSet ds = ServerE3TransServer.GetDatabaseLicense(DBConnect);
				if (IsValidDataSet(ds))
				{
					foreach (DataRow dr in ds.Tables[0].Rows)
					{
						byte[] blob = dr["License"] as byte[];
						if (blob == null)
						{
							continue;
						}
						EDSLicenseContainer lic = EDSLicenseContainer.FromStream(new MemoryStream(blob));
						if (lic != null && lic.License != null && lic.License.Application == "EDUI" && lic.License.PerDatabase
							&& lic.License.Domain == Convert.ToString(dr["DomainName"]) && lic.License.Domain == Environment.UserDomainName)
						{
							return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Stores the licence file for the domain in the database. It is checked like any other
		/// licence on the next start.
		/// </summary>
		public bool UpdateDatabaseLicense(string domainName, string fileName)
		{
			return ServerE3TransServer.UpdateDatabaseLicense(DBConnect, domainName, File.ReadAllBytes(fileName));
		}
		#endregion

		#region Panel model
		/// <summary>
		/// A panel type is of the new model (PDO2) when PanelDefinitions2 holds its definition.
		/// </summary>
		public bool IsPDO2(int panelTypeID)
		{
			return PanelDefinitions2.Contains(panelTypeID.ToString());
		}

		public bool IsPDO2(IDevice device)
		{
			return device != null && device.Type != null && IsPDO2(device.Type.ID);
		}

		private PDOManager.DefinitionLoader.CDefinitionLoader DefinitionLoader
		{
			get
			{
				lock (m_objLock)
				{
					if (m_DefinitionLoader == null)
					{
						m_DefinitionLoader = new PDOManager.DefinitionLoader.CDefinitionLoader(CultureCode);
					}
					return m_DefinitionLoader;
				}
			}
		}

		/// <summary>
		/// Panel definitions of the old model, from the registered definition folder.
		/// </summary>
		public PanelDefinition.IPanelDefinitions PanelDefinitions
		{
			get { return DefinitionLoader.PanelDefinitions; }
		}

		/// <summary>
		/// Device (sub-module) definitions of the old model, keyed by type ID.
		/// </summary>
		public PanelDefinition.IDeviceDefinitions DeviceDefinitions
		{
			get { return DefinitionLoader.DeviceDefinitions; }
		}

		/// <summary>
		/// Panel definitions of the new model; the first read loads all new-model definitions.
		/// </summary>
		public PanelDefinition2.CDeviceDefinitions PanelDefinitions2
		{
			get
			{
				lock (m_objLock)
				{
					if (m_PanelDefinitions2 == null)
					{
						PanelDefinition2.CDefinitionLoader.LoadAllDefinitions();
						m_PanelDefinitions2 = PanelDefinition2.CDefinitionLoader.PanelDefinitions;
					}
					return m_PanelDefinitions2;
				}
			}
		}

		public PanelDefinition2.CDeviceDefinitions DeviceDefinitions2
		{
			get
			{
				if (PanelDefinitions2 == null)
				{
					return null;
				}
				return PanelDefinition2.CDefinitionLoader.DeviceDefinitions;
			}
		}
		#endregion

		#region Task cache
		/// <summary>
		/// An object a task keeps under a key while its windows work on it; null when none is kept.
		/// </summary>
		public object GetTaskCache(string key)
		{
			object value;
			return m_TaskCache.TryGetValue(key, out value) ? value : null;
		}
		#endregion

		#region Lookups
		public IPreferences Preferences
		{
			get
			{
				if (m_Preferences == null)
				{
					LoadPreferences();
				}
				return m_Preferences;
			}
		}

		/// <summary>
		/// The job templates of one panel type; empty when the type has none.
		/// </summary>
		public IJobTemplates GetJobTemplates(int iPanelTypeID)
		{
			if (m_PanelJobTemplates == null)
			{
				LoadJobTemplates();
			}
			if (m_PanelJobTemplates.Contains(iPanelTypeID.ToString()))
			{
				return m_PanelJobTemplates[iPanelTypeID.ToString()];
			}
			return new CJobTemplates();
		}

		public IAccountExtensions AccountExtensions
		{
			get
			{
				if (m_AccountExtensions == null)
				{
					LoadAccountExtensions();
				}
				return m_AccountExtensions;
			}
		}

		private void LoadAccountExtensions()
		{
			IAccountExtensions extensions = new CAccountExtensions();
			foreach (DataRow dr in GetParameterRows(ParamType.AccountExtension))
			{
				IAccountExtension ext = new CAccountExtension();
				ext.ID = Convert.ToInt32(dr[0]);
				ext.Extension = Convert.ToString(dr[1]);
				ext.PanelExtensionValue = Convert.ToString(dr[2]);
				ext.Description = Convert.ToString(dr[3]);
				extensions.Add(ext);
			}
			m_AccountExtensions = extensions;
		}

		public IAccountFolders Folders
		{
			get
			{
				if (m_Folders == null)
				{
					LoadFolders();
				}
				return m_Folders;
			}
		}

		private void LoadFolders()
		{
			IAccountFolders folders = new CAccountFolders();
			foreach (DataRow dr in GetParameterRows(ParamType.Folder))
			{
				IAccountFolder folder = new CAccountFolder();
				folder.ID = Convert.ToInt32(dr[0]);
				folder.Name = Convert.ToString(dr[1]);
				folder.Description = Convert.ToString(dr[2]);
				folders.Add(folder);
			}
			m_Folders = folders;
		}

		public ILookupStrings JobStatuses
		{
			get
			{
				if (m_JobStatuses == null)
				{
					m_JobStatuses = LoadLookupStrings(ParamType.JobStatus);
				}
				return m_JobStatuses;
			}
		}

		/// <summary>
		/// How a job reaches the panel (the job's HowToCallID).
		/// </summary>
		public ILookupStrings CommunicationTypes
		{
			get
			{
				if (m_CommunicationTypes == null)
				{
					m_CommunicationTypes = LoadLookupStrings(ParamType.JobToCallType);
				}
				return m_CommunicationTypes;
			}
		}

		public ILookupStrings RingHangRingTypes
		{
			get
			{
				if (m_RingHangRingTypes == null)
				{
					m_RingHangRingTypes = LoadLookupStrings(ParamType.RingHangNumber);
				}
				return m_RingHangRingTypes;
			}
		}

		public ILookupStrings SearchTypes
		{
			get
			{
				if (m_SearchTypes == null)
				{
					m_SearchTypes = LoadLookupStrings(ParamType.SearchType);
				}
				return m_SearchTypes;
			}
		}

		public ILookupStrings SearchFields
		{
			get
			{
				if (m_SearchFields == null)
				{
					m_SearchFields = LoadLookupStrings(ParamType.SearchField);
				}
				return m_SearchFields;
			}
		}

		/// <summary>
		/// Which search fields each search type offers.
		/// </summary>
		public ISearchTypeFields SearchTypeFields
		{
			get
			{
				if (m_SearchTypeFields == null)
				{
					ISearchTypeFields typeFields = new CSearchTypeFields();
					foreach (DataRow dr in GetParameterRows(ParamType.SearchTypeField))
					{
						ISearchTypeField typeField = new CSearchTypeField();
						typeField.ID = Convert.ToInt32(dr[0]);
						typeField.TypeID = Convert.ToInt32(dr[1]);
						typeField.FieldID = Convert.ToInt32(dr[2]);
						typeFields.Add(typeField);
					}
					m_SearchTypeFields = typeFields;
				}
				return m_SearchTypeFields;
			}
		}

		public IPanelTemplates PanelTemplates
		{
			get
			{
				if (m_PanelTemplates == null)
				{
					LoadPanelTemplates();
				}
				return m_PanelTemplates;
			}
		}

		private void LoadPanelTemplates()
		{
			IPanelTemplates templates = new CPanelTemplates();
			foreach (DataRow dr in GetParameterRows(ParamType.PanelTemplate, 0))
			{
				templates.Add(new CPanelTemplate(dr));
			}
			m_PanelTemplates = templates;
		}

		/// <summary>
		/// The property each alias names for each panel type. The alias is stored by its name
		/// (e.g. "DealerCode") or its number.
		/// </summary>
		public IPropertyAliases PropertyAliases
		{
			get
			{
				if (m_PropertyAliases == null)
				{
					CPropertyAliases aliases = new CPropertyAliases();
					try
					{
						DataSet ds = ServerTransServer.SetupGet(DBConnect, SetupType.PropertyAlias);
						if (IsValidDataSet(ds))
						{
							foreach (DataRow dr in ds.Tables[0].Rows)
							{
								PROPERTY_ALIAS alias;
								if (!Enum.TryParse(Convert.ToString(dr["Alias"]), true, out alias))
								{
									continue;
								}
								IPropertyAlias propertyAlias = new CPropertyAlias();
								propertyAlias.Alias = alias;
								propertyAlias.PanelType.ID = Convert.ToInt32(dr["PanelTypeID"]);
								propertyAlias.PropID = Convert.ToString(dr["PropID"]);
								if (!aliases.Contains(propertyAlias.Alias, propertyAlias.PanelType))
								{
									aliases.Add(propertyAlias);
								}
							}
						}
					}
					catch (Exception ex)
					{
						m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex, ErrorStatus.Warning, ErrorSkip.None);
					}
					m_PropertyAliases = aliases;
				}
				return m_PropertyAliases;
			}
		}

		public ICustomers Customers
		{
			get
			{
				if (m_Customers == null)
				{
					LoadCustomers();
				}
				return m_Customers;
			}
		}

		private void LoadCustomers()
		{
			ICustomers customers;
			SearchCustomers(out customers, new CSearchCriteria());
			m_Customers = customers ?? new CCustomers();
		}

		public IUserRights UserRights
		{
			get
			{
				if (m_UserRights == null)
				{
					IUserRights rights = new CUserRights();
					foreach (DataRow dr in GetParameterRows(ParamType.UserRights))
					{
						IUserRight right = new CUserRight();
						right.ID = Convert.ToInt32(dr[0]);
						right.Name = Convert.ToString(dr[1]);
						rights.Add(right);
					}
					m_UserRights = rights;
				}
				return m_UserRights;
			}
		}

		/// <summary>
		/// The user groups, each with its rights.
		/// </summary>
		public IUserGroups UserGroups
		{
			get
			{
				if (m_UserGroups == null)
				{
					LoadUserGroups();
				}
				return m_UserGroups;
			}
		}

		/// <summary>
		/// The operators, each with its user groups.
		/// </summary>
		public IOperators Operators
		{
			get
			{
				if (m_Operators == null)
				{
					LoadOperators();
				}
				return m_Operators;
			}
		}

		private void LoadUserGroups()
		{
			IUserGroups groups = new CUserGroups();
			foreach (DataRow dr in GetParameterRows(ParamType.UserGroup))
			{
				IUserGroup group = new CUserGroup();
				group.ID = Convert.ToInt32(dr[0]);
				group.Name = Convert.ToString(dr[1]);
				group.Description = Convert.ToString(dr[2]);
				DataSet ds = ServerTransServer.SetupGet(DBConnect, SetupType.UserGroupRight, group.ID);
				if (IsValidDataSet(ds))
				{
					foreach (DataRow drRight in ds.Tables[0].Rows)
					{
						string rightID = Convert.ToString(drRight["UserRightID"]);
						if (UserRights.Contains(rightID) && !group.Rights.Contains(rightID))
						{
							group.Rights.Add(UserRights[rightID]);
						}
					}
				}
				groups.Add(group);
			}
			m_UserGroups = groups;
		}

		private void LoadOperators()
		{
			IOperators operators = new COperators();
			foreach (DataRow dr in GetParameterRows(ParamType.Operator))
			{
				IOperator op = new COperator();
				op.ID = Convert.ToInt32(dr[0]);
				op.OperatorName = Convert.ToString(dr[1]);
				op.UserName = Convert.ToString(dr[2]);
				op.Password = Convert.ToString(dr[3]);
				op.Active = Convert.ToBoolean(dr[4]);
				op.ChangePassword = Convert.ToBoolean(dr[5]);
				op.Description = Convert.ToString(dr[6]);
				DataSet ds = ServerTransServer.SetupGet(DBConnect, SetupType.OpUserGroup, op.ID);
				if (IsValidDataSet(ds))
				{
					foreach (DataRow drGroup in ds.Tables[0].Rows)
					{
						string groupID = Convert.ToString(drGroup["UserGroupID"]);
						if (UserGroups.Contains(groupID) && !op.UserGroups.Contains(groupID))
						{
							op.UserGroups.Add(UserGroups[groupID]);
						}
					}
				}
				operators.Add(op);
			}
			m_Operators = operators;
		}

		/// <summary>
		/// ID and name lookups: column 0 is the ID, column 1 the name.
		/// </summary>
		private ILookupStrings LoadLookupStrings(ParamType paramType)
		{
			ILookupStrings lookups = new CLookupStrings();
			foreach (DataRow dr in GetParameterRows(paramType))
			{
				lookups.Add(new CLookupString(Convert.ToInt32(dr[0]), Convert.ToString(dr[1])));
			}
			return lookups;
		}

		/// <summary>
		/// The rows of one lookup; none when the database cannot give them (the error is logged).
		/// </summary>
		private DataRowCollection GetParameterRows(ParamType paramType, params object[] sData)
		{
			try
			{
				DataSet ds = ServerTransServer.GetParameters(DBConnect, paramType, sData);
				if (IsValidDataSet(ds))
				{
					return ds.Tables[0].Rows;
				}
			}
			catch (Exception ex)
			{
				m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", ex, ErrorStatus.Warning, ErrorSkip.None);
			}
			return new DataTable().Rows;
		}
		#endregion
	}
}
