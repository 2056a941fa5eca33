/*
 * Loads jobs and panel data for alarm panels through E3TransServer and saves them back, including
 * a gzip-compressed XML "panel blob" kept for panel type 310. On the read side, GetCallinJob finds
 * a call-in job and hands it to FormatJob. FormatJob calls GetJob to fill the settings array, the
 * security flags and, for other panel types, the job details and OEM codes. For type 310 it then
 * loads or creates the panel blob and rebuilds the details from the stored job-detail blob. On the
 * save side, SavePanelData writes panel fields and property values, and SavePanelBlobData merges
 * job details into the XML blob and stores it again. m_PanelTypeInfo is shared state that
 * PanelTypeGetInfo or FormatJob must set before CheckForOEMDealerCode and DownloadNewDealerCode
 * read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using RemotingJobServer;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Linq;
using System.Reflection;
using System.Globalization;
using System.Runtime.InteropServices;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Server;
using CommonTools;

namespace E3Load
{
	/// <summary>
	/// Implements IPanelLoad; many members are virtual, so a derived loader can replace single
	/// steps such as GetJob or GetOEMDealerCode without copying the whole flow.
	/// </summary>
	public class E3Load : IPanelLoad
	{
		/// <summary>
		/// One instance serves every call on this loader; PanelTypeGetInfo and FormatJob overwrite
		/// its ID, Revision and CultureCode each time, so it reflects the most recent panel type
		/// handled.
		/// </summary>
		protected IPanelTypeInfo m_PanelTypeInfo;
		/// <summary>
		/// Filled only by GetOEMDealerCode when the late-bound COM calls throw; nothing in this
		/// class clears it.
		/// </summary>
		protected List<Exception> m_Errors = new List<Exception>();
		protected const int INVALID_PANELSTATUSID = 255;
		/// <summary>
		/// Used as an index rather than a length: Settings[39] is read as the panel serial number
		/// by SavePanelBlobData, CreatePanelDetailBlobFromDummy and GetCustomPanel.
		/// </summary>
		protected const int JOBSETTINGS_COUNT = 39;
		/// <summary>
		/// Length of the argument array for the call-in job lookup; the order of the ten values in
		/// GetCallinJob must match what the JobGet option expects.
		/// </summary>
		protected const int CALLINJOB_ARGCOUNT = 10;
		protected const int JOBDETAIL_DB_FIELDCOUNT = 4;
		protected const int JOBDETAIL_DB_PROPID_FIELD_ID = 1;
		protected const int JOBDETAIL_DB_PROPACTION_FIELD_ID = 2;
		protected const int JOBDETAIL_DB_PROPVALUE_FIELD_ID = 3;
		protected const int PROPERTYACTION_FIELDCOUNT = 3;
		protected const int PROPERTYACTION_PROPID_FIELD_ID = 0;
		protected const int PROPERTYACTION_PROPACTION_FIELD_ID = 1;
		protected const int PROPERTYACTION_PROPVALUE_FIELD_ID = 2;
		/// <summary>
		/// Details with this action get a null value in GetJob, and ParseJobDataProperties falls
		/// back to it when a security property cannot be filled.
		/// </summary>
		protected const int PROPERTYACTION_GET = 1;
		/// <summary>
		/// With this action, AddNodeToPanelBlobInXML stores the uploaded value as SavedValue, and
		/// ParseJobDataProperties assigns it to security properties whose value comes from the
		/// security data.
		/// </summary>
		protected const int PROPERTYACTION_SET = 2;
		/// <summary>
		/// Actions 6, 7 and 9 decide in CheckForOEMDealerCode which Settings slots supply the
		/// account and extension, and in ParseJobDataProperties which property id an action belongs
		/// to.
		/// </summary>
		protected const int PROPERTYACTION_CHANGE_ACCOUNT = 6;
		protected const int PROPERTYACTION_CHANGE_ACCOUNTEXT = 7;
		protected const int PROPERTYACTION_CHANGE_DLCODE = 8;
		protected const int PROPERTYACTION_CHANGE_DEALERCODE = 9;
		/// <summary>
		/// OEM flag values held in Settings[36]; GetJob keeps the installed OEM codes in
		/// Settings[38] only when that flag is not an integer other than OEM_SET.
		/// </summary>
		protected const int OEM_NOTHING = 0;
		protected const int OEM_SET = 1;
		protected const int OEM_CLEAR = 2;

		/// <summary>
		/// The concrete type info object is created once here and reused; all later writes go
		/// through the IDeviceTypeInfo view of it.
		/// </summary>
		public E3Load()
		{
			m_PanelTypeInfo = new CPanelTypeInfo();
		}

		/// <summary>
		/// Returns the live list rather than a copy, so a caller can read or clear the collected
		/// errors.
		/// </summary>
		public List<Exception> Errors		{			get { return m_Errors; } 		}

		/// <summary>
		/// Builds the security key list from the DealerPinSecurityKeys panel options, taking column
		/// 0 of each row and turning DBNull into "". For panel type 310 the DealerCode text from
		/// the stored panel blob is appended as the last key. For example, two option rows plus a
		/// non-empty dealer code give a three-element array with the dealer code at index 2. With
		/// no option rows and no dealer code, pvKeys is set to null.
		/// </summary>
		public virtual void GetSecurityKeys(string scConnect, string scPanelAccount, string serialNumber, object[] pvData, ref string[] pvKeys)
		{
			int lPanelTypeID = 0;
			string strRevision = "";
			string strCultureCode = "";
			// pvData must be a variant array whose first three elements are the panel type id,
			// revision and culture code; otherwise the method throws.
			bool bRet = PanelTypeGetInfo(ref pvData, ref lPanelTypeID, ref strRevision, ref strCultureCode);
			if (!bRet)
				throw (new Exception("Cannot get PanelType"));

			E3TransServer server = new E3TransServer();

			string dealerPin = "";
			// The blob is looked up by serial number first; a lookup by account is only tried when
			// that gives no dealer code.
			if (lPanelTypeID == 310) {
				DataSet dsServerData = server.GetPanelWithBlob(scConnect, 0, serialNumber, "");
				if(IsValidDataSet(dsServerData))
				{
					XmlDocument docPanelBlob = GetPanelBlobToXml(dsServerData);
					
					string xPath = "/Account/DealerCode";
					// The null-conditional chain turns a missing DealerCode element into "", which
					// then triggers the account lookup below.
					dealerPin = docPanelBlob.SelectSingleNode(xPath)?.InnerText ?? "";
				}
				if(string.IsNullOrEmpty(dealerPin))
				{
					dsServerData = server.GetPanelWithBlob(scConnect, 0, "", scPanelAccount);
					if (IsValidDataSet(dsServerData))
					{
						XmlDocument docPanelBlob = GetPanelBlobToXml(dsServerData);
					
						string xPath = "/Account/DealerCode";
						dealerPin = docPanelBlob.SelectSingleNode(xPath)?.InnerText ?? "";
					}
				}
			}
			// The order panel type, account, serial number is what the DealerPinSecurityKeys
			// option expects.
			object[] args = new object[3] { lPanelTypeID, scPanelAccount, serialNumber };
			DataSet ds = server.GetPanelOptions(scConnect, PanelOptionType.DealerPinSecurityKeys, args);
			if (IsValidDataSet(ds))
			{
				if (!string.IsNullOrEmpty(dealerPin))
				{
					// One slot more than the row count, so the dealer code can sit after every
					// option key.
					pvKeys = new string[ds.Tables[0].Rows.Count + 1];

					for (int i=0; i<ds.Tables[0].Rows.Count; i++)
						pvKeys[i] = (ds.Tables[0].Rows[i].IsNull(0)?"":ds.Tables[0].Rows[i][0]).ToString();
				
					pvKeys[ds.Tables[0].Rows.Count] = dealerPin;
				}
				else
				{
					pvKeys = new string[ds.Tables[0].Rows.Count];
					
					for (int i = 0; i<pvKeys.Length; i++)
						pvKeys[i] = (ds.Tables[0].Rows[i].IsNull(0) ? "" : ds.Tables[0].Rows[i][0]).ToString(); 
				}
			}

			else
			{
				// There are no option rows here, so the dealer code is the only key when one was
				// found.
				if (!string.IsNullOrEmpty(dealerPin))
				{
					pvKeys = new string[1];
					pvKeys[0] = dealerPin;
				}
				else
					pvKeys = null;
			}


		}

		/// <summary>
		/// Copies row 0 of a two-dimensional array (elements [0, lower..upper] of dimension 1) into
		/// a one-dimensional object array and replaces the caller's reference with it; a value that
		/// is not an Array, or has fewer than two dimensions, throws.
		/// </summary>
		protected virtual void ChangeVariantStructure(ref object pvarVariant)
		{
			Array arrayVariant = (Array)pvarVariant;
			int nUpperBound = arrayVariant.GetUpperBound(1);
			int nLowerBound = arrayVariant.GetLowerBound(1);
			object[] paramters = new object[arrayVariant.GetUpperBound(1) - arrayVariant.GetLowerBound(1) + 1];
			for(int i=nLowerBound; i<= nUpperBound; i++)
			{
				paramters[i] = arrayVariant.GetValue(0,i);   
			}
			pvarVariant = paramters;
		}
 
		/// <summary>
		/// Maps null to "" and otherwise returns a separate string instance made by string.Copy, so
		/// every slot of the argument array below holds its own string.
		/// </summary>
		protected virtual string SafeStringCopy(string str)
		{
			if (str == null)
				return "";
			return (string.Copy(str));
		}

		/// <summary>
		/// Finds the call-in job matching the account, extension field, folder, job types,
		/// template, version, culture and serial number. When column 0 of the first row is
		/// positive, that value is the job key and column 1 is the key passed to FormatJob, which
		/// fills pvData. A zero or negative key leaves pvData untouched and is returned as is. An
		/// empty result throws.
		/// </summary>
		public virtual void GetCallinJob(string scConnect, string scPanelAccount, string scExtFieldValue, int lFolderID, int lJobTypeID, int lExistingAcctJobTypeID, int lNewPanelTemplateID, string scPanelVersion, string serialNumber, out int plJobID, object[] pvPanelType, ref JobData pvData)
		{
			int lPanelTypeID = 0;
			string strRevision = "";
			string strCultureCode = "";
			bool bRet = PanelTypeGetInfo(ref pvPanelType, ref lPanelTypeID, ref strRevision, ref strCultureCode);
			if (!bRet)
				throw (new Exception("Cannot get PanelType"));

			int lJobPKID = 0;
			int lExDevPKID = 0;

			//Note: Do not modify the strings below using the direct reference, this is a variant,
			//		Because it is a variant, all three strings will otherwise be changed.
			object[] args = new object[CALLINJOB_ARGCOUNT] {
				lPanelTypeID,
				SafeStringCopy(scPanelAccount),
				SafeStringCopy(scExtFieldValue),
				lFolderID,
				lJobTypeID,
				lExistingAcctJobTypeID,
				lNewPanelTemplateID,
				SafeStringCopy(scPanelVersion),
				SafeStringCopy(strCultureCode),
				serialNumber };

			E3TransServer server = new E3TransServer();
			// The JobGet option name encodes the lookup; the args array order above must stay
			// aligned with it.
			DataSet ds = server.JobGet(scConnect, JobOptionType.GetCallinJobByPanelAcctExtFolderJobTypeØExAcctJobTypeExDevIDSerial, args);
			if (IsValidDataSet(ds))
			{
				// Column 0 is the job key; zero or less means no job was matched and FormatJob is
				// skipped.
				lJobPKID = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
				if (lJobPKID > 0)
				{
					lExDevPKID = Convert.ToInt32(ds.Tables[0].Rows[0][1]);
					FormatJob(scConnect, lExDevPKID, lJobPKID, pvPanelType, lNewPanelTemplateID, ref pvData);
				}
			}
			else
				throw (new Exception("Cannot handle Call-in Job"));

			// Set only after a successful lookup; every failure path above throws before reaching
			// this line.
			plJobID = lJobPKID;
		}



		/// <summary>
		/// Returns false when VariantTools does not treat pvData as a variant array. Otherwise it
		/// copies elements 0 to 2 into the shared m_PanelTypeInfo and the ref parameters. Element 0
		/// goes through ToString and Convert.ToInt32, so it must be numeric text or a number.
		/// Revision and culture use an as-string cast, so non-string elements become null.
		/// </summary>
		protected virtual bool PanelTypeGetInfo(ref object[] pvData, ref int lPanelTypeID, ref string revision, ref string cultureCode)
		{
			if (VariantTools.VariantIsVariantArray(pvData))
			{
				Array arrayData = (Array)pvData;
				(m_PanelTypeInfo as IDeviceTypeInfo).ID = arrayData.GetValue(0).ToString();
				(m_PanelTypeInfo as IDeviceTypeInfo).Revision = arrayData.GetValue(1) as string;
				(m_PanelTypeInfo as IDeviceTypeInfo).CultureCode = arrayData.GetValue(2) as string;

				lPanelTypeID = Convert.ToInt32((m_PanelTypeInfo as IDeviceTypeInfo).ID);
				revision = (m_PanelTypeInfo as IDeviceTypeInfo).Revision;
				cultureCode = (m_PanelTypeInfo as IDeviceTypeInfo).CultureCode;

				return true;
			}
			return false;
		}
		/// <summary>
		/// Writes the general panel row and the property values for one job. Settings are read by
		/// position: [0] the connection string, [1] the panel type id as a boxed int, [12] the
		/// panel key, [16] the job type as a byte, [34] an OEM result override and [37] the serial
		/// number. Error details are filtered out before anything is saved.
		/// </summary>
		public virtual void SavePanelData(ref JobData varJobData)
		{
			object[] dataArray = null;
			dataArray = varJobData.Settings;

			string scConnect = "";
			int lPanelPKID = 0;
			int lJobType = 0;

			scConnect = System.Convert.ToString(dataArray[0]);

			// Values of another boxed type leave the key at 0 instead of being converted.
			if (dataArray[12] is int)
				lPanelPKID = (int)dataArray[12];
			if (dataArray[16] is byte)
				lJobType = (byte)dataArray[16];

			// Must run before SaveJobDetails so that error values are not written as property
			// values.
			FilterJobDetails(ref varJobData);

			E3TransServer server = new E3TransServer();

			IPanelTypeInfo panelTypeInfo = new CPanelTypeInfo();
			(panelTypeInfo as IDeviceTypeInfo).ID = Convert.ToString((int)dataArray[1]);

			// Indexing the first row throws when the panel lookup returns no rows.
			DataRow rowPanel = server.GetPanelWithDataType(scConnect, lPanelPKID, default(PanelDataType)).Tables[0].Rows[0];
			int OEMResult = 0;
			// IsInteger parses the text form, so DBNull (text "") leaves OEMResult at 0.
			if (IsInteger(rowPanel["OEMResult"]))
			{
				OEMResult = Convert.ToInt32(rowPanel["OEMResult"]);
			}

			string serialNum = Convert.ToString(dataArray[37]);    //EDDownloader9501, SerialNumber can be defined in UI for 4.6 J57. 
			// The stored OEM result is replaced only when the panel type supports OEM and
			// Settings[34] parses as an integer, e.g. "2" overrides a stored 0.
			if (panelTypeInfo.SupportsOEM && IsInteger(dataArray[34]))
			{
				OEMResult = Convert.ToInt32(dataArray[34]);
			}

			// Every field is passed back from the stored row except the serial number and the OEM
			// result, so the order must match the GeneralPanelDetails option.
			server.ChangePanel(scConnect,
				PanelOptionType.GeneralPanelDetails,
				new object[]	{rowPanel["PanelID"], rowPanel["Account"], rowPanel["AccountExtID"], serialNum, rowPanel["CultureCode"], 
									rowPanel["CustomerID"], rowPanel["FolderID"], rowPanel["PanelStatusID"], rowPanel["InstallationDate"], 
									rowPanel["AccountCreatedBy"], rowPanel["AccountCreatedDate"], rowPanel["LastModifiedBy"], rowPanel["LastModifiedDate"], 
									rowPanel["PanelPhone"], rowPanel["Comment"], OEMResult });


			// varJobData.Details has already been compacted by FilterJobDetails at this point.
			SaveJobDetails(scConnect, lPanelPKID, varJobData.Details);
		}

		/// <summary>
		/// Turns each job detail into a PropertyValue change with the detail's id and value and
		/// sends them all in one ChangePanel call. The detail action is not used. An empty detail
		/// array sends an empty change list.
		/// </summary>
		protected virtual void SaveJobDetails(string scConnect, int lPanelPKID, JobDetail[] varJobDetails)
		{
			ChangePanelProperty[] changePP = new ChangePanelProperty[0];
			changePP = new ChangePanelProperty[varJobDetails.Length];

			for (int i = 0; i < changePP.Length; i++)
			{
				changePP[i].PropertyID = varJobDetails[i].id;
				changePP[i].PropertyType = PanelDataType.PropertyValue;
				changePP[i].Value = varJobDetails[i].value;
			}

			PanelOptionType option = PanelOptionType.PanelPropertyValueType;
			E3TransServer server = new E3TransServer();
			server.ChangePanel(scConnect,option,lPanelPKID,changePP);
		}

		/// <summary>
		/// Merges job results into the stored XML blob of the panel in Settings[12] and stores it
		/// again. The whole save is skipped when any detail value's text contains
		/// "SerializableErrorWrapper". For job types 1, 2, 4 and 10 in Settings[19], changed
		/// properties are rebuilt. The account number, dealer code and encryption key details
		/// rewrite header fields and Property nodes. Failures in that step are only traced. The
		/// blob is then always compressed, stored, and followed by a serial number update.
		/// </summary>
		public virtual void SavePanelBlobData(ref JobData varJobData)
		{
			if(varJobData.Details.Any(p=> p.value != null && p.value.ToString().Contains("SerializableErrorWrapper")))
				return;//Return if there is any error in Job Details

			string scConnect = System.Convert.ToString(varJobData.Settings[0]);
			int panelId = System.Convert.ToInt32(varJobData.Settings[12]);
			// Reading Settings[40] requires the settings array to have at least 41 slots, which
			// GetJob gives when the job table has at least 39 columns.
			bool isDiffTrackingEnabled = System.Convert.ToBoolean(varJobData.Settings[40]);

			// Each of these arrays is later used only through its first element, so a duplicate id
			// in the details has no effect beyond the first.
			JobDetail[] isLeakFalseAlarmJobDetails	= varJobData.Details.Where(i=> i.id.Equals("310.30100")).ToArray();
			JobDetail[] accountJobDetails			= varJobData.Details.Where(i=> i.id.Equals("310.10.6.6")).ToArray();
			JobDetail[] accountdealerCodeJobDetails	= varJobData.Details.Where(i=> i.id.Equals("310.2(2).2")).ToArray();

			E3TransServer server = new E3TransServer();
			DataSet dsPanelBlob = server.GetPanelWithBlob(scConnect, (int)varJobData.Settings[12]);
			XmlDocument docPanelBlob = GetPanelBlobToXml(dsPanelBlob);

			// Only these four job type values take part in rebuilding Property nodes; other types
			// keep the stored nodes and only get the header and body edits.
			if (Convert.ToInt16(varJobData.Settings[19]) == 1 || Convert.ToInt16(varJobData.Settings[19]) == 4 ||
				Convert.ToInt16(varJobData.Settings[19]) == 10 || Convert.ToInt16(varJobData.Settings[19]) == 2)
			{
				// Reads the blob stored under id 310, the same defaults document FormatJob uses,
				// whose DeviceProperty elements hold a SimpleValue default per property.
				dsPanelBlob = server.GetPanelWithBlob(scConnect, 310);
				XmlDocument docSafePanelBlob = GetPanelBlobToXml(dsPanelBlob);

				XDocument xdPanelDetails = XDocument.Load(new XmlNodeReader(docPanelBlob));

				// Joins the defaults with the job details by property id. It keeps only details
				// whose value is non-null and whose text differs from the default. For a SET
				// action savedValue is the new value, otherwise it is the default. Example:
				// default "0", detail value 5 with action 1 gives propertyValue "5" and savedValue
				// "0".
				var modifyPanelPropData = from d in XDocument.Load(new XmlNodeReader(docSafePanelBlob)).Descendants("DeviceProperty")
								  join j in varJobData.Details on (string)d.Attribute("PropStringID") equals j.id
								  where j.value != null && !d.Element("SimpleValue").Value.Equals(j.value.ToString())
								  select new
								  {
									  // propID holds the XAttribute itself, not its text; the
									  // later join and projection cast it to string.
									  propID = d.Attribute("PropStringID"),
									  proptyName = (string)d.Attribute("PropName"),
									  dataType = d.Element("SimpleValue").Attribute("dataType"),
									  propertyValue = j.value == null ? "" : j.value.ToString(),
									  savedValue = j.action == PROPERTYACTION_SET ? j.value.ToString() : d.Element("SimpleValue").Value,
									  action = j.action
								  };


				// Find properties to Update
				var modifyPanelData = varJobData.Details
					.Join(xdPanelDetails.Descendants("Property"), j => j.id, p => (string)p.Attribute("Propstring"), (j, p) => new
					{
						propID = j.id,
						proptyName = (string)p.Attribute("PropertyName"),
						dataType = (string)p.Attribute("Type"),
						propertyValue = j.value == null ? "" : j.value.ToString(),
						savedValue = (string)p.Attribute("SavedValue"),
						action = j.action
					}).ToList();


				// Find properties missing from the panel details
				var lstModifyPanelProperty = (from d in modifyPanelPropData
														join p in modifyPanelData on (string)d.propID equals p.propID into matches
														from m in matches.DefaultIfEmpty()
														where m == null
														select new
														{
															// The string cast takes the attribute's value so the
															// entry has the same shape as the modifyPanelData
															// entries it is merged with.
															propID = (string)d.propID,
															proptyName = d.proptyName,
															dataType = (string)d.dataType,
															propertyValue = d.propertyValue,
															savedValue = d.savedValue,
															action = d.action
														}).ToList();

				// The final list holds the changed defaults whose id has no Property node in the
				// blob yet, followed by every detail that matches an existing Property node,
				// whether or not its value changed, carrying that node's stored SavedValue.
				lstModifyPanelProperty.AddRange(modifyPanelData);

				// Existing nodes for matched ids are removed first, so the add loop below
				// recreates them instead of leaving two nodes with the same Propstring; only the
				// first match per id is removed.
				foreach (var modifyIdLeak in modifyPanelData)
				{
					RemoveNodeFromPanelBlobInXML(ref docPanelBlob, modifyIdLeak.propID);
				}

				foreach (var modifyPanelProperty in lstModifyPanelProperty)
				{
					// propertyValue is "" rather than null for null detail values, so
					// AddNodeToPanelBlobInXML does not skip these entries.
					AddNodeToPanelBlobInXML(ref docPanelBlob, modifyPanelProperty.propID, modifyPanelProperty.proptyName, modifyPanelProperty.dataType, modifyPanelProperty.propertyValue, modifyPanelProperty.savedValue, isDiffTrackingEnabled, modifyPanelProperty.action);
				}
			}

			// Exceptions in these edits are caught and traced, so the blob is still saved below
			// with whatever edits succeeded before the failure.
			try
			{
				// The last-modified stamp is written first, so it is applied even if a later
				// header or body edit throws.
				ModifyPanelAccountLastUpdateDate(ref docPanelBlob);

				// Modify Account Header
				ModifyPanelAccountHeader(ref docPanelBlob,
										accountJobDetails,
										accountdealerCodeJobDetails,
										isLeakFalseAlarmJobDetails,
										Convert.ToString(varJobData.Settings[JOBSETTINGS_COUNT]),
										Convert.ToString(varJobData.Settings[37]));

				// Modify Account Body
				ModifyPanelAccountBody(ref docPanelBlob,
										accountJobDetails,
										accountdealerCodeJobDetails,
										isLeakFalseAlarmJobDetails);


				// Update encryption key in Panel table
				if (isLeakFalseAlarmJobDetails != null && isLeakFalseAlarmJobDetails.Count() > 0)
				{
					// The key is taken from the first matching detail; a null value throws here
					// and is caught below.
					server.UpdateEncryptionKey(scConnect, panelId, isLeakFalseAlarmJobDetails[0].value.ToString());
				}

				// set Panel Revision using panel blob settings (as E3JOb setting value is not getting updated due to delay in E3 uploading new blob. Delay is due to BOH and DesktopCheck.)
				server.UpdateRevision(scConnect, panelId, Convert.ToString(varJobData.Settings[37]));

			}
			catch(Exception ex)
			{
				// Only the message is traced; the exception is not added to m_Errors.
				Trace.WriteLine("Error writing Security Properties: " + ex.Message);
			}

			//Zip compress the Panel Details
			byte[] blob = null;
			// The document is written uncompressed into the stream, and ZipHelper.Compress returns
			// a new stream whose bytes are stored.
			MemoryStream compressedPanelBlobStream = new MemoryStream();
			docPanelBlob.Save(compressedPanelBlobStream);
			compressedPanelBlobStream = ZipHelper.Compress(compressedPanelBlobStream);
			blob = compressedPanelBlobStream.ToArray();

			// The SetPanelWithBlob arguments are the panel key followed by the compressed bytes.
			object[] dataArray = new object[2];
			dataArray[0] = panelId;
			dataArray[1] = blob;
			server.SetPanelWithBlob(scConnect, dataArray);

			// Update Serial Number in E3 server
			dataArray[1] = varJobData.Settings[JOBSETTINGS_COUNT];
			// The same array is reused with element 1 replaced by the serial number from
			// Settings[39], so the panel key stays in element 0.
			server.UpdatePanelSerialNumber(scConnect, dataArray);
		}

		/// <summary>
		/// Acts only when Details is a variant array that JobDetailsHasErrors flags. Entries whose
		/// value is not an error or serializable error are shifted forward in place, then copied
		/// into new JobDetail objects in an array of exact length. Example: [ok, error, ok] becomes
		/// a two-element array [ok, ok]. A negative integer value triggers the rebuild but is kept,
		/// because only error values are dropped.
		/// </summary>
		protected virtual void FilterJobDetails(ref JobData varJobData)
		{
			if (VariantTools.VariantIsVariantArray(varJobData.Details))
			{
				if (JobDetailsHasErrors(varJobData.Details))
				{
					string id = null;
					int action = 0;
					object vValue = null;
					
					int ndx = 0;
					for (int i = 0; i < varJobData.Details.Length; i++)
					{
						id = varJobData.Details[i].id;
						action = varJobData.Details[i].action;
						vValue = varJobData.Details[i].value;

						if (!VariantTools.VariantIsError(vValue) && !VariantTools.VariantIsSerializableError(vValue))
						{
							// ndx never exceeds i, so the write only touches an entry that has
							// already been read.
							varJobData.Details[ndx].id = id;
							varJobData.Details[ndx].action = action;
							varJobData.Details[ndx].value = vValue;
							++ndx;
						}
					}

					// The array is rebuilt because the in-place pass leaves stale entries after
					// position ndx.
					JobDetail[] InitJobDetails = new JobDetail[ndx];
					for (int i = 0; i < ndx; i++)
					{
						InitJobDetails[i] = new JobDetail();
						InitJobDetails[i].id = varJobData.Details[i].id;
						InitJobDetails[i].action = varJobData.Details[i].action;
						InitJobDetails[i].value = varJobData.Details[i].value;
					}
					varJobData.Details = InitJobDetails;
				}
			}
		}

		/// <summary>
		/// Returns true at the first value that is an error, a serializable error, or a boxed int
		/// below zero; a null array or an empty one gives false. Negative values of other numeric
		/// types, such as long, are not flagged.
		/// </summary>
		protected virtual bool JobDetailsHasErrors(JobDetail[] varJobDetails)
		{
			if (varJobDetails != null)
			{
				object vValue = null;
				for (int i = 0; i < varJobDetails.Length; i++)
				{
					vValue = varJobDetails[i].value;

					if (VariantTools.VariantIsError(vValue))
						return true;

					if (VariantTools.VariantIsSerializableError(vValue))
						return true;

					if (vValue is int && Convert.ToInt32(vValue) < 0)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gzip-decompresses input into a new MemoryStream positioned at 0. A seekable input is
		/// rewound before reading and again afterwards, and the GZipStream is created with
		/// leaveOpen true, so the caller's stream stays open and reusable.
		/// </summary>
		public MemoryStream Decompress(Stream input)
		{
			MemoryStream output = new MemoryStream();

			if (input.CanSeek)
				input.Seek(0, SeekOrigin.Begin);
         using (GZipStream stream = new GZipStream(input, CompressionMode.Decompress, true))
         {
             stream.CopyTo(output);
         }
			if (input.CanSeek)
				input.Seek(0, SeekOrigin.Begin);

			output.Seek(0, SeekOrigin.Begin);
			return output;
		}


		/// <summary>
		/// Fills pvData for one job and sets the shared panel type info from pvPanelType elements 0
		/// to 2. For type 310 it loads settings only, then makes sure the panel blob exists:
		/// template 1 builds it from the embedded resource, template 2 from the blob stored under
		/// id 311. It rebuilds the details from the job-detail blob and sets Settings[3] and
		/// Settings[4]. Other types get the full settings, details and OEM handling from GetJob.
		/// </summary>
		public virtual void FormatJob(string scConnect, int lPanelPKID, int lJobPKID, object[] pvPanelType, int newPanelTemplateID, ref JobData pvData)
		{
			if (pvData == null)
				throw (new Exception("Cannot initialize PanelType."));

			(m_PanelTypeInfo as IDeviceTypeInfo).ID = pvPanelType[0].ToString();
			(m_PanelTypeInfo as IDeviceTypeInfo).Revision = pvPanelType[1].ToString();
			(m_PanelTypeInfo as IDeviceTypeInfo).CultureCode = pvPanelType[2].ToString();

			int lTypeID = System.Convert.ToInt32(pvPanelType[0]);
			// The value 12 makes GetJob return after the settings and security flags, so type 310
			// skips the detail table, OEM codes and CheckForOEMDealerCode.
			if (lTypeID == 310)
				GetJob(scConnect, lJobPKID, 12, ref pvData);
			else
				GetJob(scConnect, lJobPKID, 8, ref pvData);

			DataSet dsBlob = null;
			E3TransServer server = null;

			if (lTypeID == 310)
			{
				server = new E3TransServer();
				int lBlobTypeID = lTypeID;

				dsBlob = server.GetPanelWithBlob(scConnect, (int)pvData.Settings[12]);
				XmlDocument panelDocument = GetPanelBlobToXml(dsBlob);
				// An empty InnerText marks a panel without a stored blob, since GetPanelBlobToXml
				// returns an empty document for a DBNull column.
				if (panelDocument.InnerText.Length == 0)
				{
					if (newPanelTemplateID == 1)
					{
						panelDocument = CreatePanelDetailBlobFromDummy(pvData);
					}
					else if (newPanelTemplateID == 2)
					{
						dsBlob = server.GetPanelWithBlob(scConnect, 311);
						XmlDocument customDocument = GetPanelBlobToXml(dsBlob);
						// If the blob under id 311 is empty, panelDocument stays the empty
						// document and is what gets stored below.
						if (customDocument.InnerText.Length > 0)
						{
							GetCustomPanel(pvData, ref customDocument);
							panelDocument = customDocument;
						}
					}

					// Only templates 1 and 2 write a blob; any other template value leaves the
					// empty document in memory and stores nothing.
					if(newPanelTemplateID == 1 || newPanelTemplateID == 2)
					{
						//Zip compress the Panel Details
						MemoryStream compressedPanelBlobStream = new MemoryStream();
						panelDocument.Save(compressedPanelBlobStream);
						compressedPanelBlobStream = ZipHelper.Compress(compressedPanelBlobStream);
						byte[] compressedPanelBlobArr = compressedPanelBlobStream.ToArray();

						object[] args = new object[2];      
						args[0] = (int)pvData.Settings[12];
						args[0] = (int)pvData.Settings[12];
						args[1] = compressedPanelBlobArr;                      
						server.SetPanelWithBlob(scConnect, args);
					}
				}

				// lBlobTypeID equals 310 here, so the defaults come from the blob stored under
				// that id.
				dsBlob = server.GetPanelWithBlob(scConnect, lBlobTypeID);
				XmlDocument docPanelDefaults = GetPanelBlobToXml(dsBlob);

				// The job key, not a panel key, is passed to ReturnJobDetailsBlob, which looks up
				// the job's JobDetails column.
				byte[] jobBlob = ReturnJobDetailsBlob(scConnect, lJobPKID);
				if (jobBlob.Length != 0)
				{
					MemoryStream jobDetailsWithPropertyValue = new MemoryStream(jobBlob, 0, jobBlob.Length);
					jobDetailsWithPropertyValue = Decompress(jobDetailsWithPropertyValue);

					XmlDocument docJobDetails = new XmlDocument();
					if(jobDetailsWithPropertyValue != null && jobDetailsWithPropertyValue.Length > 0)
					{
						docJobDetails.Load(jobDetailsWithPropertyValue);
						// ParseJobDataProperties replaces pvData.Details entirely; with no
						// job-detail blob the details stay as GetJob left them.
						ParseJobDataProperties(ref pvData.Details, docJobDetails, docPanelDefaults, panelDocument, scConnect, lJobPKID);
					}
				}

				// Settings[4] takes the panel's saved dealer code, then the default, then "4322".
				// Settings[3] follows the same order for the downloader code with "1278",
				// reading DownloaderCode directly.
				string strACTIVATION = "/Account/Properties/Property[@Propstring='310.2(2).2']";
				string strTestDoc = "/Device/DeviceProperty[@PropStringID='310.2(2).2']/SimpleValue";
				// savedVal reads the SavedValue attribute of the panel's Property node, and
				// defaultVal reads the SimpleValue of the default DeviceProperty.
				string savedValue = RetrievePanelValueFromXML(panelDocument, strACTIVATION, "savedVal");
				string defaultValue = RetrievePanelValueFromXML(docPanelDefaults, strTestDoc, "defaultVal");
				if (!string.IsNullOrEmpty(savedValue))
				{
					pvData.Settings[4] = savedValue;
				}
				else if (!string.IsNullOrEmpty(defaultValue))
				{
					pvData.Settings[4] = defaultValue;
				}
				else
				{
					pvData.Settings[4] = "4322";
				}


				// An absent DownloaderCode element gives "" through the null-conditional chain,
				// which falls through to the default and then the fixed value.
				savedValue = panelDocument.SelectSingleNode("/Account/DownloaderCode")?.InnerText ?? "";
				strTestDoc = "/Device/DeviceProperty[@PropStringID='310.2(1).2']/SimpleValue";
				defaultValue = RetrievePanelValueFromXML(docPanelDefaults, strTestDoc, "defaultVal");

				if (!string.IsNullOrEmpty(savedValue))
				{
					pvData.Settings[3] = savedValue;
				}
				else if (!string.IsNullOrEmpty(defaultValue))
				{
					pvData.Settings[3] = defaultValue;
				}
				else
				{
					pvData.Settings[3] = "1278";
				}

			}
		}

		/// <summary>
		/// Rebuilds the job details from the job-detail XML. Defaults joined to job details by
		/// property id give the type, default value and action. Ids without a Property node in the
		/// panel blob keep the default value and come first, and ids with one take its SavedValue.
		/// Each value is converted by type. Actions 6, 9 and 11 are tied to one property id each. A
		/// detail with that action but another id falls back to GET, while the matching id takes
		/// its value from the job security data.
		/// </summary>
		private void ParseJobDataProperties(ref JobDetail[] jobDetail, XmlDocument docJobDetails, XmlDocument docPanelDefaults, XmlDocument docPanel, string scConnect, int lJobPKID)
		{
			XDocument xdPanelDetails = XDocument.Parse(docPanel.OuterXml);
			XDocument xdPanelDefaults = XDocument.Parse(docPanelDefaults.OuterXml);
			XDocument xdJobDetails = XDocument.Parse(docJobDetails.OuterXml);

			List<JobDetail> lstJobDetail = new List<JobDetail>();

			// A DeviceProperty without a SimpleValue child throws here when the query is
			// enumerated, since Element returns null.
			var modifyPanelDefaultJP = xdPanelDefaults.Descendants("DeviceProperty")
				.Join(
					xdJobDetails.Descendants("Detail"),
					d => (string)d.Attribute("PropStringID"),
					j => (string)j.Attribute("PropertyID"),
					(d, j) => new
					{
						propID = d.Attribute("PropStringID"),
						type = (string)d.Element("SimpleValue").Attribute("dataType"),
						value = d.Element("SimpleValue").Value,
						action = (string)j.Attribute("PropertyAction")
					}
				);


			var modifyPanelProps = from detail in modifyPanelDefaultJP
								   join properties in xdPanelDetails.Descendants("Property") on (string)detail.propID equals (string)properties.Attribute("Propstring") into jointable
								   from p in jointable.DefaultIfEmpty()
								   where p == null
								   select new
								   {
									   propID = detail.propID,
									   type = detail.type,
									   value = detail.value,
									   action = detail.action
								   };

			// Using linq to XML create query for return list of properties from Job Details
			// Note: Do not use ID of XmlAttribute as it requires full function name, we will
			//       be using string IDs interchangeably to get the data
			var modifyPanelDetail = from properties in xdPanelDetails.Descendants("Property")
									join detail in modifyPanelDefaultJP on (string)properties.Attribute("Propstring")
									equals (string)detail.propID
									select new
									{
										propID = detail.propID,
										type = detail.type,
										value = (string)properties.Attribute("SavedValue"),
										action = detail.action
									};

			// Both queries run here, and the missing-property entries stay ahead of the existing
			// ones in the combined list.
			var lstModifyPanelProps = modifyPanelProps.ToList();
			var lstModifyPanelDetails = modifyPanelDetail.ToList();

			lstModifyPanelProps.AddRange(lstModifyPanelDetails);

			foreach (var lsPan in lstModifyPanelProps)
			{
				object value =null;
				// The action attribute is text; a missing attribute gives null, which
				// Convert.ToInt32 turns into 0.
				int action= Convert.ToInt32(lsPan.action);
				
				string propId = "";
				try
				{
					value = GetConvertedValue(lsPan.type,lsPan.value);
				}
				catch(Exception e)
				{
					// Conversion failures fall back to a zero or empty value of the same type. The
					// date fallback is a string, not a DateTime, and an unknown type name keeps
					// null.
					switch(lsPan.type)
					{
						case "unsignedByte":
						case "System.Byte":
							value = (byte)0;
							break;
						case "int":
						case "System.Int32":
							value = 0;
							break;
						case "long":
						case "System.Int64":
							value = (long)0;
							break;
						case "boolean":
						case "System.Boolean":
							value = false;
							break;
						case "string":
						case "System.String":
							value = "";
							break;
						case "dateTime":
						case "System.DateTime":
							value = "1/1/1753 12:00:00 AM";
							break;
					}
				}
				
				// A null here means the type name is not one GetConvertedValue or the fallback
				// switch handles; the entry is still added with a null value.
				if(value == null)
				{
					Trace.WriteLine(string.Format("-----------Invalid value id={0}, type={1}, value={2}",(String)lsPan.propID, lsPan.type, lsPan.value));
				}

				switch (action)
				{
					case PROPERTYACTION_CHANGE_ACCOUNT:
						propId = "310.10.6.6";
						break;
					case PROPERTYACTION_CHANGE_DEALERCODE:
						propId = "310.2(2).2";
						break;
					case 11:
						propId = "310.30100";
						break;
				}

				bool isSecurityProp = false;

				// propId stays "" for any action other than 6, 9 and 11, and those actions are
				// kept unchanged.
				if (propId != null && propId != "")
				{
					if (!propId.Equals((string)lsPan.propID))
					{
						action = PROPERTYACTION_GET;
					}
					else
					{
						DataSet dsSecurityData = null;
						// A new server call is made for each entry that matches its action's id.
						dsSecurityData = new E3TransServer().GetJobSecurityData(scConnect, lJobPKID);
						if (IsValidDataSet(dsSecurityData))
						{
							foreach (DataRow dRow in dsSecurityData.Tables[0].Rows)
							{
								if(dRow.ItemArray[1].ToString() == propId)
								{
									// Column 1 of a security row holds the property id and column
									// 7 the value; if several rows match, the last one wins.
									value = dRow.ItemArray[7].ToString();
									action = PROPERTYACTION_SET;
									isSecurityProp = true;
								}
							}

						}

						if (!isSecurityProp)
						{
							action = PROPERTYACTION_GET;
						}
					}
				}

				lstJobDetail.Add(new JobDetail() {
													id = (string)lsPan.propID, 
													value = value,
													action = action
												 });          
			}

			jobDetail = lstJobDetail.ToArray();                                                        
		}

		/// <summary>
		/// Converts the text to the type named either by its XML schema name or by its .NET type
		/// name. A name outside these six pairs returns null. Malformed text makes the Convert call
		/// throw, which ParseJobDataProperties catches to apply its fallback values.
		/// </summary>
		private object GetConvertedValue(string type, string value)
		{
			object convValue = null;
			switch(type)
			{
				case "unsignedByte":
				case "System.Byte":
					if (value == null && value.Trim().Length <= 0) break;
					convValue = Convert.ToByte(value);
					break;
				case "int":
				case "System.Int32":
					if (value == null && value.Trim().Length <= 0) break;
					convValue = Convert.ToInt32(value);
					break;
				case "long":
				case "System.Int64":
					if (value == null && value.Trim().Length <= 0) break;
					convValue = Convert.ToInt64(value);
					break;
				case "boolean":
				case "System.Boolean":
					if (value == null && value.Trim().Length <= 0) break;
					convValue = Convert.ToBoolean(value);
					break;
				case "string":
				case "System.String":
					if (value == null && value.Trim().Length <= 0) break;
					convValue = value;
					break;
				case "dateTime":
				case "System.DateTime":
					if (value == null && value.Trim().Length <= 0) break;
					convValue = Convert.ToDateTime(value);
					break;

			}

			return convValue;
		}

		/// <summary>
		/// For "savedVal", returns the SavedValue attribute of the node at xPath, and "" when the
		/// node or attribute is missing because the exception is swallowed. For "defaultVal",
		/// returns a SimpleValue attribute if the node has one, otherwise the node's inner text.
		/// Any other mode string returns "".
		/// </summary>
		private string RetrievePanelValueFromXML(XmlDocument doc, string xPath, string strValueType)
		{
			if (strValueType == "savedVal")
			{
				try
				{
					return doc.SelectSingleNode(xPath).Attributes["SavedValue"].Value;
				}
				catch { return ""; }
			}
			else if (strValueType == "defaultVal")
			{
				try
				{
					if (doc.SelectSingleNode(xPath).Attributes["SimpleValue"] != null)
					{
						return doc.SelectSingleNode(xPath).Attributes["SimpleValue"].Value;
					}
					else if (doc.SelectSingleNode(xPath).InnerText != null)
					{
						return doc.SelectSingleNode(xPath).InnerText;
					}
					else if (doc.SelectSingleNode(xPath).Attributes["nil"] != null)
					{
						if (doc.SelectSingleNode(xPath).Attributes["nil"].Value == "true")
							return null;
						else
							return "";
					}
					else
						return "";
				}
				catch { return ""; }
			}
			else
			{
				return "";
			}
		}
		/// <summary>
		/// Returns the JobDetails bytes of the first row of the job lookup, or an empty array when
		/// there is no row or the column is DBNull. FormatJob passes the job key as the argument.
		/// </summary>
		public byte[] ReturnJobDetailsBlob(string DBConnect, int panelID)
		{
			DataSet ds = null;
			E3TransServer server = new E3TransServer();
			ds = server.GetJobWithBlob(DBConnect, panelID);

			Byte[] blob = new byte[0];
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				if (!ds.Tables[0].Rows[0].IsNull("JobDetails"))
					blob = (byte[])ds.Tables[0].Rows[0]["JobDetails"];
			}

			return blob;
		}

		/// <summary>
		/// Fills job.Settings from the first row of the first table, with DBNull as "" and two
		/// extra slots at the end. A DealerLockSetting security row sets Settings[41] to true and
		/// Settings[42] to whether column 6 is "2". Unless the mode is 12, every row of the later
		/// tables becomes a detail, and OEM codes go into Settings[28] and [38]. An empty result
		/// leaves Settings as an empty array.
		/// </summary>
		protected virtual void GetJob(string scConnect, int lJobPKID, int lJobOptionType, ref JobData job)
		{
			E3TransServer server = new E3TransServer();
			DataSet ds;
			if (lJobOptionType == 12)
			{
				// Both lookups pass 8 as their first argument and the job key as the second; only
				// the JobGet option differs between the modes.
				ds = server.JobGet(scConnect, JobOptionType.GetJobByJobIDWithType, new object[] { 8, lJobPKID });
			}
			else
			{
				ds = server.JobGet(scConnect, JobOptionType.GetFullJobDataByPKID, new object[] { 8, lJobPKID });
			}
			if (IsValidDataSet(ds))
			{
				// The two extra slots only reach indexes 41 and 42 when the first table has at
				// least 41 columns; with fewer, a DealerLockSetting row makes the writes below
				// throw.
				job.Settings = new object[ds.Tables[0].Columns.Count + 2];
				for (int col = 0; col < job.Settings.Length - 2; col++)
				{
					if (ds.Tables[0].Rows[0].IsNull(col))
						job.Settings[col] = "";
					else
						job.Settings[col] = ds.Tables[0].Rows[0][col];
				}

                DataSet dsSecurity = null; 
                dsSecurity = server.GetJobSecurityData(scConnect, lJobPKID);
                if (IsValidDataSet(dsSecurity))
                {
                    foreach (DataRow dr in dsSecurity.Tables[0].Rows)
                    {
                        if (dr.ItemArray[1].ToString() == "DealerLockSetting")
                        {
                            job.Settings[41] = true;
                            if (dr.ItemArray[6].ToString() == "2")
                            {
                                job.Settings[42] = true;
                            }
                            else
                            {
                                job.Settings[42] = false;
                            }
                        }
                    }
                }

				// Mode 12 stops here, so the details, OEM settings and CheckForOEMDealerCode are
				// skipped and job.Details keeps its previous value.
				if (lJobOptionType == 12) return;

				int lPropCount = 0;
				// Details come from every table after the first; in each row column 1 is the id,
				// column 2 the action and column 3 the value.
				for  (int i = 1; i < ds.Tables.Count; i++)
				{
					lPropCount += ds.Tables[i].Rows.Count;
				}
				job.Details = new JobDetail[lPropCount];
				int k = 0;
				if(lPropCount>0)
				{
					for  (int i = 1; i < ds.Tables.Count; i++)
					{
						for (int j = 0; j < ds.Tables[i].Rows.Count; j++)
						{
							Object actionValue = ds.Tables[i].Rows[j][2];
							job.Details[k] = new JobDetail();
							job.Details[k].id = ds.Tables[i].Rows[j][1].ToString();
							// The action column must convert to an integer or this line throws
							// before the GET check below.
							job.Details[k].action = Convert.ToInt32(ds.Tables[i].Rows[j][2]);
							// GET details carry null instead of the stored value, since the value
							// is to be read from the panel.
							if (IsNumeric(actionValue) && IsInteger(actionValue) && Convert.ToInt32(actionValue) == PROPERTYACTION_GET)
							{
								job.Details[k].value = null;
							}
							else
							{
								job.Details[k].value = ds.Tables[i].Rows[j][3];
							}
							k++;
						}
					}
				}
				else
				{
					job.Details = new JobDetail[0];
				}

				// A missing COM component or any failure yields 0 here.
				object vOEMCodes = GetInstalledOEMCodes();
				job.Settings[28] = vOEMCodes;
				
				object vOEMFlags = job.Settings[36];
				// Example: Settings[36] = 2 stores byte 0 in Settings[38]; Settings[36] = 1 or
				// text that is not an integer (such as "" from DBNull) stores the OEM codes.
				if (IsInteger(vOEMFlags) && Convert.ToInt32(vOEMFlags) != OEM_SET)
				{
					job.Settings[38] = (byte)OEM_NOTHING;
				}
				else
				{
					job.Settings[38] = vOEMCodes;
				}
			}
			else
			{
				job.Settings = new object[0];
			}

			// With an empty Settings array, CheckForOEMDealerCode returns without doing anything.
			CheckForOEMDealerCode(ref job);
		}

		/// <summary>
		/// Parses the text form with NumberStyles.Any and the invariant culture, so signs,
		/// decimals, exponents and thousands separators such as "1,000.5" count as numeric; DBNull
		/// and null give "" and false.
		/// </summary>
		protected bool IsNumeric(object Expression)
		{
			double retNum;
			return Double.TryParse(Convert.ToString(Expression), NumberStyles.Any, 
											  NumberFormatInfo.InvariantInfo, out retNum );
		}

		/// <summary>
		/// NumberStyles.Integer allows only surrounding whitespace, a leading sign and digits, so
		/// "3.0" and "" fail while " -7 " passes; parsing into a double means values beyond the int
		/// range still pass.
		/// </summary>
		protected bool IsInteger(object expression)
		{
			double result;
			return Double.TryParse
				(Convert.ToString(expression), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out result );
		}

		/// <summary>
		/// Creates the OEM service provider COM object by ProgID and returns the first provider
		/// code as a UInt16 widened to int. The method returns 0 when the ProgID is not registered,
		/// the provider count is zero, or any call throws. The COM reference is released only on
		/// the path that returns a code.
		/// </summary>
		protected virtual int GetInstalledOEMCodes()
		{
			try
			{
				Type oType = Type.GetTypeFromProgID("EDOEMServiceProvider.OEMServiceProviders");
				if (oType != null)
				{
					dynamic oOEMServiceProviders = Activator.CreateInstance(oType);
					int providerCount = oOEMServiceProviders.ProviderCount;
					if (providerCount > 0)
					{
						dynamic vObj = oOEMServiceProviders.ProviderCodes;
						dynamic vProviderCodes = ((Array)vObj).GetValue(0);

						// Close the reference so file can be deleted
						try {
							// Failures while releasing are ignored so that the code already read
							// is still returned.
							Marshal.ReleaseComObject(oOEMServiceProviders);
						} catch { }
						oOEMServiceProviders = null;

						return Convert.ToUInt16(vProviderCodes);

					}
				}
			}
			catch
			{
			}
			return 0;
		}

		/// <summary>
		/// Runs only when the panel type supports OEM and the job has settings. The account comes
		/// from Settings[23] when the account detail's action is CHANGE_ACCOUNT, otherwise from
		/// Settings[2]. The extension comes from Settings[24] when its action is CHANGE_ACCOUNT or
		/// CHANGE_ACCOUNTEXT, otherwise from Settings[5]. A generated dealer code is then written
		/// through DownloadNewDealerCode.
		/// </summary>
		protected virtual void CheckForOEMDealerCode(ref JobData job)
		{
			if (m_PanelTypeInfo.SupportsOEM)
			{
				bool bUseCurrent = true;
				object vAccount = null;
				object vAccountExtension = null;
				if (job == null || job.Settings == null || job.Settings.Length == 0)
					return;

				string propId = m_PanelTypeInfo.GetPropID(PanelPropertyAlias.AccountNumber);
				int ndxAction = PropertyAction_GetIndex(job.Details, propId);
				if (ndxAction != -1)
				{
					// The byte cast keeps only the low eight bits of the action before it is
					// compared.
					byte action = (byte)job.Details[ndxAction].action;
					if (action == PROPERTYACTION_CHANGE_ACCOUNT)
					{
						vAccount = job.Settings[23];
						bUseCurrent = false;
					}
				}
				if (bUseCurrent)
					vAccount = job.Settings[2];

				bUseCurrent = true;
				ndxAction = PropertyAction_GetIndex(job.Details, m_PanelTypeInfo.GetPropID(PanelPropertyAlias.AccountExtension));
				if (ndxAction != -1)
				{
					byte action = (byte)job.Details[ndxAction].action;
					if (action == PROPERTYACTION_CHANGE_ACCOUNT || action == PROPERTYACTION_CHANGE_ACCOUNTEXT)
					{
						vAccountExtension = job.Settings[24];
						bUseCurrent = false;
					}
				}
				if (bUseCurrent)
					vAccountExtension = job.Settings[5];

				object vDealerCode = null;
				if(GetOEMDealerCode(vAccount, vAccountExtension, ref vDealerCode))
				{
					DownloadNewDealerCode(ref job, vDealerCode);
				}

			}
		}

		/// <summary>
		/// Creates the dealer code generator collection by ProgID and asks it for a generator
		/// through late-bound COM calls. It sets AccountNumber and AccountExtension and reads
		/// DealerCode. True is returned whenever a generator was obtained, even if the code read is
		/// null. An unregistered ProgID or a null generator returns false, and exceptions are added
		/// to m_Errors before returning false.
		/// </summary>
		protected virtual bool GetOEMDealerCode(object varAccount, object varAccountExtension, ref object varDealerCode)
		{
			try
			{
				Type oType = Type.GetTypeFromProgID("EDOEMSPDEALERCODEGENERATORSLib.EDDealerCodeGenerators");
				if (oType != null)
				{
					object oDealerCodeGeneratorCollection = Activator.CreateInstance(oType);
					if (oDealerCodeGeneratorCollection != null)
					{
						object oDealerCodeGenerator = null;

						oDealerCodeGenerator = oDealerCodeGeneratorCollection.GetType().InvokeMember("GetDealerCodeGenerator", BindingFlags.InvokeMethod, null,
							oDealerCodeGeneratorCollection, null);
						if (oDealerCodeGenerator != null)
						{
							oDealerCodeGenerator.GetType().InvokeMember("AccountNumber", BindingFlags.SetProperty, null, oDealerCodeGenerator, new object[] { varAccount });
							oDealerCodeGenerator.GetType().InvokeMember("AccountExtension", BindingFlags.SetProperty, null, oDealerCodeGenerator, new object[] { varAccountExtension });
							// The cast to string throws if DealerCode returns a non-string value,
							// which lands in the catch below.
							varDealerCode = (string)oDealerCodeGenerator.GetType().InvokeMember("DealerCode", BindingFlags.GetProperty, null, oDealerCodeGenerator, null);

							return true;
						}
					}
				}
			}
			catch (Exception e)
			{
				if (m_Errors != null)
				{
					m_Errors.Add(e);
				}
			}
			return false;
		}

		/// <summary>
		/// Reads the job row for the key in Settings[17] and writes it back through
		/// ChangeCallinJobByJobPKID with the new dealer code and the OEM flag from Settings[36]. It
		/// then stores the code in Settings[26] and makes sure a dealer code detail with action
		/// CHANGE_DEALERCODE exists. An empty lookup changes nothing.
		/// </summary>
		protected virtual void DownloadNewDealerCode(ref JobData job, object varDealerCode)
		{
			object[] args = null;

			// Both casts unbox directly, so Settings[17] must hold a boxed int and Settings[0] a
			// string.
			int lJobPKID = (int)job.Settings[17];
			string scConnect = (string)job.Settings[0];
			E3TransServer server = new E3TransServer();

			DataSet dsJob = server.JobGet(scConnect, JobOptionType.GetJobByPanelPKIDoptIgnoreCallIn, new object[] { lJobPKID });
			if (IsValidDataSet(dsJob))
			{
				// The 18 values follow the row's columns 0 to 17, except that position 9 is the
				// fixed value 3000, columns 9 and 10 are not copied, position 14 takes the new
				// dealer code and position 17 takes the OEM flag from the settings.
				args = new object[18] {
										dsJob.Tables[0].Rows[0][0],
										dsJob.Tables[0].Rows[0][1],
										dsJob.Tables[0].Rows[0][2],
										dsJob.Tables[0].Rows[0][3],
										dsJob.Tables[0].Rows[0][4],
										dsJob.Tables[0].Rows[0][5],
										dsJob.Tables[0].Rows[0][6],
										dsJob.Tables[0].Rows[0][7],
										dsJob.Tables[0].Rows[0][8],
										3000,
										dsJob.Tables[0].Rows[0][11],
										dsJob.Tables[0].Rows[0][12],
										dsJob.Tables[0].Rows[0][13],
										dsJob.Tables[0].Rows[0][14],
										varDealerCode,
										dsJob.Tables[0].Rows[0][16],
										dsJob.Tables[0].Rows[0][17],
										job.Settings[36]
				};
				server.JobChange(scConnect, JobOptionType.ChangeCallinJobByJobPKID, args);
				job.Settings[26] = varDealerCode;


				bool needNewPropertyValue = true;
				int ndxAction = PropertyAction_GetIndex(job.Details, m_PanelTypeInfo.GetPropID(PanelPropertyAlias.DealerCode));
				if (ndxAction != -1)
				{
					// An existing detail keeps its value; only its action changes.
					job.Details[ndxAction].action = PROPERTYACTION_CHANGE_DEALERCODE;
					needNewPropertyValue = false;
				}

				if (needNewPropertyValue)
				{
					// The array grows by one, e.g. five details become six with the new dealer
					// code entry at index 5; its DBNull value leaves the value to the download
					// step.
					JobDetail[] OldArray = new JobDetail[job.Details.Length];
					Array.Copy(job.Details, OldArray, job.Details.Length);

					job.Details = new JobDetail[OldArray.Length + 1];
					Array.Copy(OldArray, job.Details, OldArray.Length);

					int ndx = job.Details.Length - 1;
					job.Details[ndx] = new JobDetail();
					job.Details[ndx].id = m_PanelTypeInfo.GetPropID(PanelPropertyAlias.DealerCode);
					job.Details[ndx].action = PROPERTYACTION_CHANGE_DEALERCODE;
					job.Details[ndx].value = System.DBNull.Value;
				}

			}
		}

		/// <summary>
		/// Returns the index of the first detail whose id equals propStringId by ordinal string
		/// comparison, or -1 for a null array, a null or empty id, or no match.
		/// </summary>
		protected virtual int PropertyAction_GetIndex(JobDetail[] jobDetails, string propStringId)
		{
			if (jobDetails != null)
			{
				string id;
				for (int i = 0; i < jobDetails.Length; i++)
				{
					id = jobDetails[i].id;
					if (propStringId != null)
					{
						if (propStringId.Length > 0)
						{
							if (id == propStringId)
								return i;
						}
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Turns the first table into an array indexed [column, row]; for example, three columns
		/// and two rows give a [3, 2] array. A cell in a column that is a parent column of a
		/// relation holds a nested array of that row's child rows instead of the plain value. An
		/// invalid or empty dataset gives a 0-by-0 array.
		/// </summary>
		protected object[,] GetSafeArray(DataSet ds)
		{
			object[,] arrRet = new object[0, 0];

			if (IsValidDataSet(ds))
			{
				int nCol = ds.Tables[0].Columns.Count;
				int nRow = 0;
				arrRet = new object[nCol, ds.Tables[0].Rows.Count];
				foreach (DataRow row in ds.Tables[0].Rows)
				{
					for (int j = 0; j < row.Table.Columns.Count; j++)
					{
						arrRet[j, nRow] = row[j];
						if (row.Table.ChildRelations.Count > 0)
						{
							for (int k = 0; k < row.Table.ChildRelations.Count; k++)
							{
								for (int l = 0; l < row.Table.ChildRelations[k].ParentColumns.Length; l++)
								{
									if (row.Table.ChildRelations[k].ParentColumns[l] == row.Table.Columns[j])
									{
										arrRet[j, nRow] = GetChildSafeArray(row.GetChildRows(row.Table.ChildRelations[k]));
									}
								}
							}
						}
					}
					nRow++;
				}
			}
			return arrRet;
		}

		/// <summary>
		/// Builds the same [column, row] layout for a set of child rows and recurses for further
		/// child relations, so the result nests as deep as the relations go. Columns that link a
		/// row to its parent are left out. An empty row set gives a 0-by-0 array.
		/// </summary>
		protected object[,] GetChildSafeArray(DataRow[] dataRows)
		{
			object[,] arrRet = new object[0, 0];
			if (dataRows.Length != 0)
			{
				// The width excludes one column per parent relation, and values are written at the
				// packed column index nCol.
				arrRet = new object[dataRows[0].Table.Columns.Count - dataRows[0].Table.ParentRelations.Count, dataRows.Length];
				for (int i = 0; i < dataRows.Length; i++)
				{
					int nCol = 0;
					for (int j = 0; j < dataRows[i].Table.Columns.Count; j++)
					{
						// A column is skipped when any parent relation of the table uses it as a
						// child column, so the key repeated from the parent does not appear in the
						// nested array.
						if (!dataRows[i].Table.ParentRelations.Cast<DataRelation>().Any(r => r.ChildColumns.Contains(dataRows[i].Table.Columns[j])))
						{
							arrRet[nCol, i] = dataRows[i][j];

							nCol++;
						}
						if (dataRows[i].Table.ChildRelations.Count > 0)
						{
							for (int k = 0; k < dataRows[i].Table.ChildRelations.Count; k++)
							{
								for (int l = 0; l < dataRows[i].Table.ChildRelations[k].ParentColumns.Length; l++)
								{
									if (dataRows[i].Table.ChildRelations[k].ParentColumns[l] == dataRows[i].Table.Columns[j])
									{
										// nCol - 1 is the slot just written for column j when that
										// column was kept, so the nested child array replaces that
										// value.
										arrRet[nCol - 1, i] = GetChildSafeArray(dataRows[i].GetChildRows(dataRows[i].Table.ChildRelations[k]));
									}
								}
							}
						}
					}
				}
			}
			return arrRet;
		}

		/// <summary>
		/// True only when the dataset is non-null, has at least one table, and its first table has
		/// at least one row; later tables are not checked.
		/// </summary>
		public static bool IsValidDataSet(DataSet ds)
		{
			bool bResult = false;
			if (ds != null)
			{
				if (ds.Tables.Count > 0)
				{
					if (ds.Tables[0].Rows.Count > 0)
						return true;
				}
			}
			return bResult;
		}

		/// <summary>
		/// Does no work and returns null for both outputs.
		/// </summary>
		public virtual void PanelInit(string scConnect, out object varPropertyGroup, out object varPropertyList)
		{
			varPropertyGroup = null;
			varPropertyList = null;
			return;
		}
		/// <summary>
		/// Element 0 of varJob must itself be an array; its elements from index 0 up to the upper
		/// bound are copied into an object array in order and sent with the
		/// ChangeJobStatusByPanelSerialNumber option.
		/// </summary>
		public virtual void ChangeJobStatus(string scConnect, ref object varJob)
		{
			Array arrayJobDetails = (Array)((Array)varJob).GetValue(0);
			object[] jobDetails = new object[arrayJobDetails.GetUpperBound(0) + 1];
			for (int i = 0; i < arrayJobDetails.GetUpperBound(0) + 1; i++)
			{
				jobDetails[i] = arrayJobDetails.GetValue(i);
			}
			E3TransServer server = new E3TransServer();
			server.JobChange(scConnect, JobOptionType.ChangeJobStatusByPanelSerialNumber, jobDetails);
		}

		/// <summary>
		/// Has an empty body and does nothing.
		/// </summary>
		public virtual void CreateSubModuleJob(string scConnect)
		{
		}

		/// <summary>
		/// Reads the PanelDetails column of the first row, gzip-decompresses it and loads the XML.
		/// A DBNull column gives an empty XmlDocument, whose empty InnerText FormatJob uses to
		/// detect a panel without a blob. A dataset without rows or without that column throws.
		/// </summary>
		private XmlDocument GetPanelBlobToXml(DataSet ds)
		{
			Byte[] blob = new byte[0];

			if (!ds.Tables[0].Rows[0].IsNull("PanelDetails"))
				blob = (byte[])ds.Tables[0].Rows[0]["PanelDetails"];
			MemoryStream inFile = new MemoryStream(blob, 0, blob.Length);
			inFile = Decompress(inFile);

			XmlDocument doc = new XmlDocument();
			if(inFile != null && inFile.Length > 0)
			{
				doc.Load(inFile);
			}
			return doc;
		}

		/// <summary>
		/// True only when the node's first child has a nil attribute whose value is exactly "true";
		/// a null node or a node without children gives false.
		/// </summary>
		private bool IsNilDefinedInDefaultBlob(XmlNode defaultNode)
		{
			if ((defaultNode != null) && (defaultNode.FirstChild != null))
			{
				// Check for nil="true" and then set attribute values to ""
				string valNil = (defaultNode.FirstChild.Attributes["nil"] == null ? "false" : defaultNode.FirstChild.Attributes["nil"].Value);
				if (valNil.Equals("true"))
				{
					return true ;
				}
			}

			return false;
		}

		/// <summary>
		/// Finds the first DeviceProperty with the given PropStringID anywhere in the document and
		/// returns it through defaultNode, or null. The result is true only when the node's whole
		/// inner text equals value's text, ignoring case. A null value gives false.
		/// </summary>
		private bool IsValueInDefaultBlob(XmlDocument doc, string id, object value, out XmlNode defaultNode)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("//DeviceProperty[@PropStringID='").Append(id).Append("']");
			string strXPath = sb.ToString();
			defaultNode = doc.SelectSingleNode(strXPath);
			if ((defaultNode != null) && (defaultNode.FirstChild != null))
			{
				if (defaultNode.FirstChild.InnerXml != null)
				{
					if ((value != null) && (defaultNode.InnerText.Equals(value.ToString(), StringComparison.OrdinalIgnoreCase)))
					{
						return true;
					}
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// True when any Property element anywhere in the document has Propstring equal to id.
		/// </summary>
		private bool DoesNodeExistInPanelBlobXML(XmlDocument panelDoc, string id)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("//Property[@Propstring='").Append(id).Append("']");
			string strXPath = sb.ToString();
			if (panelDoc.SelectSingleNode(strXPath) != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Appends a Property element with Type, SavedValue, UploadedValue, PropertyName and
		/// Propstring attributes. It goes under the first Properties element, or under a new
		/// Properties element in the first Account. With neither present, only a trace line is
		/// written. A null uploadValue adds nothing. The method returns false in every case, so the
		/// result does not report whether a node was added.
		/// </summary>
		private bool AddNodeToPanelBlobInXML(ref XmlDocument panelDoc, string id, string name, string dataType, string uploadValue, string savedValue, bool isDiffTrackingEanbled, int action)
		{
			if (uploadValue == null)
				return false;
			XmlNode newRootNode = panelDoc.CreateNode(XmlNodeType.Element, "Property", null);
			XmlAttribute xAttrType = panelDoc.CreateAttribute("Type");
			xAttrType.Value = dataType;
			XmlAttribute xAttrUploadedValue = panelDoc.CreateAttribute("UploadedValue");
			// Only the uploaded value passes through ValidateValue; SavedValue is written as
			// given.
			xAttrUploadedValue.Value = ValidateValue(dataType, uploadValue.ToString());
			XmlAttribute xAttrPropertyName = panelDoc.CreateAttribute("PropertyName");
			xAttrPropertyName.Value = name;
			XmlAttribute xAttrPropString = panelDoc.CreateAttribute("Propstring");
			xAttrPropString.Value = id;
			newRootNode.Attributes.Append(xAttrType);
			XmlAttribute xAttrSavedValue = panelDoc.CreateAttribute("SavedValue");

			// Example: action 1 with diff tracking on, id "310.5", upload "7" and saved "3" gives
			// SavedValue "3" and UploadedValue "7"; the same values with action 2 give SavedValue
			// "7".
			if (action == PROPERTYACTION_SET)
			{
				xAttrSavedValue.Value = uploadValue == null ? "" : uploadValue.ToString();
			}
			else
			{
				// Ids starting with "310.60(" always store the uploaded value as SavedValue, even
				// with diff tracking on.
				if ((isDiffTrackingEanbled) && (!id.StartsWith("310.60(")))
				{
					xAttrSavedValue.Value = savedValue == null ? "" : savedValue.ToString();
				}
				else
				{
					xAttrSavedValue.Value = uploadValue == null ? "" : uploadValue.ToString();
				}
			}
			newRootNode.Attributes.Append(xAttrSavedValue);
			newRootNode.Attributes.Append(xAttrUploadedValue);
			newRootNode.Attributes.Append(xAttrPropertyName);
			newRootNode.Attributes.Append(xAttrPropString);
			XmlNode node = panelDoc.SelectSingleNode("//Properties");
			if (node != null)
			{
				node.AppendChild(newRootNode);
			}
			else
			{
				XmlNode nodeAccount = panelDoc.SelectSingleNode("//Account");
				if (nodeAccount != null)
				{
					XmlNode nodeProperties = panelDoc.CreateNode(XmlNodeType.Element, "Properties", null);
					nodeProperties.AppendChild(newRootNode);
					nodeAccount.AppendChild(nodeProperties);
				}
				else
				{
					Trace.WriteLine("******  AddNodeToPanelBlobInXML in Job ****** ");
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the text unchanged when it parses as the named type. When parsing fails,
		/// TryParse leaves the default value, so the result is "False", "0" or the fixed date
		/// string. For example, "int" with "abc" gives "0" and "int" with "12" gives "12". Type
		/// names not listed here, such as "string", pass through untouched. The parses use the
		/// current culture.
		/// </summary>
		private string ValidateValue(string dataType, string strUploadValue)
		{
			bool isChanged = false;
			string defaultText = "";
			switch (dataType)
			{
				case "boolean":
					bool boolValue;
					if (!Boolean.TryParse(strUploadValue, out boolValue))
					{
						defaultText = boolValue.ToString();
						isChanged = true;
					}
					break;
				case "unsignedByte":
					byte byteValue;
					if (!byte.TryParse(strUploadValue, out byteValue))
					{
						defaultText = byteValue.ToString();
						isChanged = true;
					}
					break;
				case "long":
					long longValue;
					if (!long.TryParse(strUploadValue, out longValue))
					{
						defaultText = longValue.ToString();
						isChanged = true;
					}
					break;
				case "int":
					int intValue;
					if (!int.TryParse(strUploadValue, out intValue))
					{
						defaultText = intValue.ToString();
						isChanged = true;
					}
					break;
				case "dateTime":
					DateTime dateValue;
					if (!DateTime.TryParse(strUploadValue, out dateValue))
					{
						defaultText = "1/1/1753 12:00:00 AM";
						isChanged = true;
					}
					break;
				default:
					break;
			}
			if (isChanged)
				return defaultText;
			else
				return strUploadValue;
		}

		/// <summary>
		/// Finds the first Property with the given Propstring whose Type text equals dataType, and
		/// adds SavedValue and UploadedValue attributes if they are missing. It sets UploadedValue
		/// to the value, and sets SavedValue to "" when diff tracking is on or to the value
		/// otherwise. It returns true only when a node was edited.
		/// </summary>
		private bool EditNodeForPanelBlobInXML(ref XmlDocument panelDoc, string id, string dataType, string value, bool isDiffTrackingEnabled)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("//Property[@Propstring='").Append(id).Append("']");
			string strXPath = sb.ToString();
			XmlNode propertyNode = panelDoc.SelectSingleNode(strXPath);
			if ((propertyNode != null) && (propertyNode.Attributes["Type"].InnerText.Equals(dataType)))
			{
				if (propertyNode.Attributes["SavedValue"] == null)
				{
					XmlAttribute xAttrSavedValue = panelDoc.CreateAttribute("SavedValue");
					propertyNode.Attributes.Append(xAttrSavedValue);
				}
				if (propertyNode.Attributes["UploadedValue"] == null)
				{
					XmlAttribute xAttrSavedValue = panelDoc.CreateAttribute("UploadedValue");
					propertyNode.Attributes.Append(xAttrSavedValue);
				}
				propertyNode.Attributes["UploadedValue"].Value = value == null ? "" : value.ToString();

				if (isDiffTrackingEnabled)
				{
					propertyNode.Attributes["SavedValue"].Value = "";
				}
				else
				{
					propertyNode.Attributes["SavedValue"].Value = value == null ? "" : value.ToString();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes only the first Property with the given Propstring; it returns false when none
		/// exists or the node has no parent.
		/// </summary>
		private bool RemoveNodeFromPanelBlobInXML(ref XmlDocument panelDoc, string id)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("//Property[@Propstring='").Append(id).Append("']");
			string strXPath = sb.ToString();
			XmlNode xnode = panelDoc.SelectSingleNode(strXPath);
			if (xnode != null)
			{
				XmlNode xnodeParent = xnode.ParentNode;
				if (xnodeParent != null)
				{
					xnodeParent.RemoveChild(xnode);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Each "//" query searches the whole document rather than only under the Account node, and
		/// each uses only the first element of its detail array. A missing target element or
		/// AccountNo attribute throws. SavePanelBlobData catches that and traces it, and the edits
		/// made before it stay in place.
		/// </summary>
		private void ModifyPanelAccountHeader(ref XmlDocument panelDoc, JobDetail[] account,
												JobDetail[] accountdealerCode, JobDetail[] isLeakFalseAlarm, 
												string serialNumber, string panelVersion)
		{
			XmlNode nodeAccount = panelDoc.SelectSingleNode("//Account");
			if (nodeAccount != null)
			{
				if (account != null && account.Count() > 0)
				{
					nodeAccount.Attributes["AccountNo"].InnerText = account[0].value.ToString();
					nodeAccount.SelectSingleNode("//AccountNumber").InnerText = account[0].value.ToString();
				}

				if (accountdealerCode != null && accountdealerCode.Count() > 0)
				{
					nodeAccount.SelectSingleNode("//DealerCode").InnerText = accountdealerCode[0].value.ToString();
				}

				if (isLeakFalseAlarm != null && isLeakFalseAlarm.Count() > 0)
				{
					nodeAccount.SelectSingleNode("//EncryptionKey").InnerText = isLeakFalseAlarm[0].value.ToString();
				}
				if (serialNumber != null)
					nodeAccount.SelectSingleNode("//SerialNumber").InnerText = serialNumber;
				if (panelVersion != null)
					nodeAccount.SelectSingleNode("//Panel/Revision").InnerText = panelVersion;
			}
		}

		/// <summary>
		/// Replaces the Property nodes for account number, dealer code and encryption key with
		/// string-typed nodes carrying the first detail's value. Action 0 and diff tracking off
		/// mean SavedValue and UploadedValue both get that value. Nothing changes when the document
		/// has no Account/Properties element.
		/// </summary>
		private void ModifyPanelAccountBody(ref XmlDocument panelDoc, JobDetail[] account, JobDetail[] accountdealerCode,
												JobDetail[] isLeakOrFalseAlarm)
		{
			var modifynodeProperties = panelDoc.SelectSingleNode("//Account/Properties");

			if (modifynodeProperties != null)
			{
				if (account != null && account.Count() > 0)
				{
					RemoveNodeFromPanelBlobInXML(ref panelDoc, "310.10.6.6");
					AddNodeToPanelBlobInXML(ref panelDoc, "310.10.6.6", "AdvisorOne.SystemOptions.SysCommunication.RpcPanelId", "string", account[0].value.ToString(), "", false, 0);
				}
				if (accountdealerCode != null && accountdealerCode.Count() > 0)
				{
					RemoveNodeFromPanelBlobInXML(ref panelDoc, "310.2(2).2");
					AddNodeToPanelBlobInXML(ref panelDoc, "310.2(2).2", "AdvisorOne.Users(2).UserPin", "string", accountdealerCode[0].value.ToString(), "", false, 0);
				}
				if (isLeakOrFalseAlarm != null && isLeakOrFalseAlarm.Count() > 0)
				{
					RemoveNodeFromPanelBlobInXML(ref panelDoc, "310.30100");
					AddNodeToPanelBlobInXML(ref panelDoc, "310.30100", "AdvisorOne.EncryptionKey", "string", isLeakOrFalseAlarm[0].value.ToString(), "", false, 0);
				}
			}
		}

		/// <summary>
		/// The date uses the current culture's short date and long time patterns, so the stored
		/// text depends on the machine's regional settings.
		/// </summary>
		private void ModifyPanelAccountLastUpdateDate(ref XmlDocument panelDoc)
		{
			XmlNode nodeAccount = panelDoc.SelectSingleNode("//Account");
			if (nodeAccount != null)
			{
				//update lastModifed date with current date 
				DateTime dateTime = DateTime.Now;
				string dateModified = String.Format("{0} {1}", dateTime.ToShortDateString(), dateTime.ToLongTimeString());
				nodeAccount.SelectSingleNode("//LastModifiedDate").InnerText = dateModified;
			}
		}

		/// <summary>
		/// Each key is searched as "//key", which covers the whole document even though the call
		/// starts at the Account node. Keys without a matching element are skipped. A document with
		/// no Account element throws.
		/// </summary>
		public void SetPanelDetailNodeValues(ref XmlDocument xmlDoc, Dictionary<string, string> panelValues)
		{
			var modifynodeAccount = xmlDoc.SelectSingleNode("//Account");
			foreach (KeyValuePair<string, string> pValuepair in panelValues)
			{
				var xpathQuery = "//" + pValuepair.Key;
				var nodeSelectNode = modifynodeAccount.SelectSingleNode(xpathQuery);

				if (nodeSelectNode != null)
				{
					nodeSelectNode.InnerText = pValuepair.Value;
				}
			}
			
		}

		/// <summary>
		/// Only sets attributes that already exist on the first Account element; a missing
		/// attribute or a missing Account element throws.
		/// </summary>
		public void SetPanelDetailNodeAttribue(ref XmlDocument xmlDoc, Dictionary<string, string> attributeValues)
		{
			var modifynodeAccount = xmlDoc.SelectSingleNode("//Account");
			foreach (KeyValuePair<string, string> pValuepair in attributeValues)
			{
				modifynodeAccount.Attributes[pValuepair.Key].Value = pValuepair.Value;
			}

		}
		/// <summary>
		/// Loads the XML template embedded as a resource and fills in the panel type from
		/// Settings[1] and the account number from Settings[2]. The panel key comes from
		/// Settings[12] and the serial number from Settings[39]. The panel name and both codes are
		/// set to fixed text, and the AccountNo attribute gets the account number. FormatJob stores
		/// the result as the new panel blob for template 1.
		/// </summary>
		private XmlDocument CreatePanelDetailBlobFromDummy(JobData pvData)
		{
			string dummyPanelDetails = Properties.Resources.dummyPanelDetails;

			XmlDocument tempDoc = new XmlDocument();
			tempDoc.LoadXml(dummyPanelDetails);

			Dictionary<string, string> dctPanelNodeValues = new Dictionary<string, string>();
			Dictionary<string, string> dctPanelAttribueValues = new Dictionary<string, string>();

	

			dctPanelNodeValues.Add("Panel/PanelTypeID", Convert.ToString(pvData.Settings[1]));
			dctPanelNodeValues.Add("Panel/Name", "AdvisorOne");
			dctPanelNodeValues.Add("AccountNumber", Convert.ToString(pvData.Settings[2]));
			dctPanelNodeValues.Add("FullAccountNumber", Convert.ToString(pvData.Settings[2]));
			dctPanelNodeValues.Add("DownloaderCode", "4322");
			dctPanelNodeValues.Add("DealerCode", "4322");
			dctPanelNodeValues.Add("PKID", Convert.ToString(pvData.Settings[12]));
			dctPanelNodeValues.Add("SerialNumber", Convert.ToString(pvData.Settings[JOBSETTINGS_COUNT]));

			SetPanelDetailNodeValues(ref tempDoc, dctPanelNodeValues);

			dctPanelAttribueValues.Add("AccountNo",Convert.ToString(pvData.Settings[2]));

			SetPanelDetailNodeAttribue(ref tempDoc, dctPanelAttribueValues);
			return tempDoc;
		}

		/// <summary>
		/// Writes the same node values and AccountNo attribute as CreatePanelDetailBlobFromDummy
		/// into a document that FormatJob reads from the blob stored under id 311, changing the
		/// caller's document in place.
		/// </summary>
		private void GetCustomPanel(JobData pvData, ref XmlDocument xmlDoc)
		{
			Dictionary<string, string> dctPanelNodeValues = new Dictionary<string, string>();
			Dictionary<string, string> dctPanelAttribueValues = new Dictionary<string, string>();

			dctPanelNodeValues.Add("Panel/PanelTypeID", Convert.ToString(pvData.Settings[1]));
			dctPanelNodeValues.Add("Panel/Name", "AdvisorOne");
			dctPanelNodeValues.Add("AccountNumber", Convert.ToString(pvData.Settings[2]));
			dctPanelNodeValues.Add("FullAccountNumber", Convert.ToString(pvData.Settings[2]));
			dctPanelNodeValues.Add("DownloaderCode", "4322");
			dctPanelNodeValues.Add("DealerCode", "4322");
			dctPanelNodeValues.Add("PKID", Convert.ToString(pvData.Settings[12]));
			dctPanelNodeValues.Add("SerialNumber", Convert.ToString(pvData.Settings[JOBSETTINGS_COUNT]));

			SetPanelDetailNodeValues(ref xmlDoc, dctPanelNodeValues);

			dctPanelAttribueValues.Add("AccountNo", Convert.ToString(pvData.Settings[2]));

			SetPanelDetailNodeAttribue(ref xmlDoc, dctPanelAttribueValues);

		}
	}
}
