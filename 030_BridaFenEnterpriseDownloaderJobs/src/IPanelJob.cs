/*
 * Numbers the settings a panel job carries and declares the job a processor runs. JOBSETTING_ID
 * gives each setting an explicit value from 0 to 42, then adds alias names that reuse those
 * values, so several names select the same slot. IPanelJob exposes the job's name, status, session
 * and device data maps, and a step that moves job device properties into the maps.
 */
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;
using DeviceMap;
using BridaFen.Enterprise.Downloader.DeviceData;

namespace BridaFen.Enterprise.Downloader.Jobs
{
	/// <summary>
	/// Values run from 0 to 42 without gaps. A new member given one of these numbers becomes
	/// another alias rather than a new setting.
	/// </summary>
	public enum JOBSETTING_ID
	{
		JS_DataBaseName=0,
		JS_PanelTypeID=1,
		JS_PanelAccount=2,
		JS_PanelAccessCode=3,
		JS_DealerCode=4,
		JS_AccountExtFieldValue=5,
		JS_AccountExtFieldID=6,
		JS_AccountExtSubFieldID=7,
		JS_JobCalloutPhone=8,
		JS_ReTryNumber = 9,
		JS_StatusReportInterval = 10,
		JS_JobStatusID = 11,
		JS_PanelPKID = 12,
		JS_UploadPKID = 13,
		JS_AccountExtID = 14,
		JS_FolderID = 15,
		JS_PanelStatusID = 16,
		JS_JobPKID = 17,
		JS_JobHowToCallID = 18,
		JS_JobToDoTypeID = 19,
		JS_AllowEarlyCallin = 20,
		JS_StayOnline = 21,
		JS_DoHangupRedial = 22,
		JS_NewPanelAccount = 23,
		JS_NewExtMappingValue = 24,
		JS_NewPanelDLCode = 25,
		JS_NewPanelDealerCode = 26,
		JS_TimeZone  = 27,
		JS_OEMCode = 28,
		JS_ReturnValue = 29,
		JS_OpenCommServer = 30,
		JS_CommTime = 31,
		JS_JobOwner = 32,
		JS_AccountExt = 33,
		JS_OEMCodeResult = 34,
		JS_SetCurrentTime = 35,	
		JS_SetClearOEMCode = 36,
		JS_PanelVersion = 37,
		JS_NewPanelOEMCode = 38,
		JS_SerialNumber = 39,
		JS_EnableDiffTracking = 40,
		JS_SetDealerLock = 41,
		JS_DealerLockSetting = 42,

		// Names the callers use for the settings above.
		JS_PanelNumberName = JS_PanelTypeID,
		/// <summary>
		/// Aliases share the number of their target, so JS_CPConfigPanelType is 37, like
		/// JS_PanelVersion. Two aliases of one value can't both be case labels in one switch, and
		/// ToString on such a value may print any of the names that share it.
		/// </summary>
		JS_CPConfigPanelType = JS_PanelVersion,
		JS_WrongVerify = JS_ReturnValue,
		JOBSETTING_ACCOUNT = JS_PanelAccount,
		HARDWARE_ID = JS_PanelAccount,
		VERIFICATION_CODE_OFF = JS_PanelAccount,
		/// <summary>
		/// VERIFICATION_CODE_OFF and VERIFICATION_CODE_ON are separate slots: OFF is 2
		/// (JS_PanelAccount) and ON is 23 (JS_NewPanelAccount).
		/// </summary>
		VERIFICATION_CODE_ON = JS_NewPanelAccount,
		ID_INSTALLERCODE = JS_PanelAccessCode,
		SETTING_DLINSTALLERCODE = JS_PanelAccessCode,
		JS_A_LOGINID = JS_PanelAccessCode,
		JS_I_INSTALLERCODELENGTH = JS_PanelAccessCode,
		SETTING_INSTALLERCODELEN = JS_PanelAccessCode,
		ID_JOBSTATUS = JS_JobStatusID,
		JOBSETTING_JOBSTATUS = JS_JobStatusID,
		JOBSETTING_STATUS = JS_JobStatusID,
		JS_L_JOB_STATUS = JS_JobStatusID,
		SETTING_JOBSTATUS = JS_JobStatusID,
		TIME_ZONE = JS_TimeZone,
		JOBSETTING_PRODUCT_SERVER = JS_OpenCommServer,
		// The OEM code check's result (an OEMRESULT) as UpdateResultJobSettings stores it.
		OEMCODE = JS_OEMCodeResult,
		OEMCODE_USED = JS_OEMCodeResult,
		OEMRESULT = JS_OEMCodeResult,
		OEM_RESULT = JS_OEMCodeResult,
		ID_OEMRESULT = JS_OEMCodeResult,
		JOBSETTING_OEMCODERESULT = JS_OEMCodeResult,
		JOBSETTING_OEM_RESULT = JS_OEMCodeResult,
		JOBPROPERTY_OEMCODERESPONSE = JS_OEMCodeResult,
		JS_K_OEM_CODE_RESULT = JS_OEMCodeResult,
		SETTING_PANELOEMRESULT = JS_OEMCodeResult,
		// Firmware revisions read from the panel and the revision shown for the panel.
		MAIN_FIRMWARE_REV_ON = JS_PanelVersion,
		COMM_FIRWARE_REV_ON = JS_PanelVersion,
		XMT_FIRWARE_REV_ON = JS_PanelVersion,
		HARDWARE_VERSION = JS_PanelVersion,
		CallsBackStatus = JS_PanelVersion,
	}

	/// <summary>
	/// Status is the only member that can be set through this interface; the others are read-only.
	/// </summary>
	public interface IPanelJob
	{
		string Name{get;}

		RemotingJobServer.JOBSTATUS Status{get;set;}
		IPanelSession SessionInfo{get;}

		IDeviceDataMap ControlPanelDataMap{get;}
		IDeviceDataMaps DeviceDataMaps{get;}

		void TransferCurrentPropertiesToDeviceMaps(CDeviceJobProperties jobDeviceProperties, DeviceMaps deviceMapDefinitions);
	}

}
