/*
 * Holds a job's settings and per-device property collections, and converts between three forms:
 * database job data (raw settings plus detail rows), in-memory property collections, and the
 * device data a panel session returns. ConvertDatabaseValuesToProperties builds
 * m_deviceJobProperties from detail rows. It keeps only devices whose type is the panel type or is
 * listed in ModuleList, then drops panel properties that the device map marks as unsuitable for
 * the panel revision. ConvertPanelValuesToProperties rebuilds the same collections from a session
 * and decides the job status. ConvertPropertiesToDatabaseValues flattens the collections back into
 * rows and copies account and firmware values into verification settings on the way. Settings must
 * be loaded first, through UpdateJobSettings or the JobSettings setter, because PanelType and
 * every lookup by panel type read them; DeviceMapLoader and ModuleList must be set beforehand for
 * version filtering, module devices and alias lookups to take effect.
 */
using System;
using System.Collections.Generic;
using CommonTools;
using DeviceMap;
using RemotingJobServer;

using System.Diagnostics;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/// <summary>
	/// A generic panel job parser that stores/retrieves job settings and job properties.
	/// </summary>
	public class JobParser : IJobParser
	{
		#region Instance variables
		/// <summary>
		/// Cached collection of the panel device's own properties, filled on demand by the
		/// JobProperties getter; Clear sets it back to null so the next read looks it up again.
		/// </summary>
		protected IJobProperties m_JobProperties;
		/// <summary>
		/// Number of detail rows in the last database job converted, including rows later skipped
		/// for an empty ID or an unknown device.
		/// </summary>
		protected int m_TotalPropCount = 0;
		protected bool m_BRARANIXInstallerOption;
		/// <summary>
		/// Built on demand from the settings' panel type; UpdateJobSettings rebuilds it, but the
		/// JobSettings setter and Clear leave it as it is.
		/// </summary>
		protected Panels.CPanelTypeInfo m_UIPanelType;
		protected DeviceMap.Loader.CDeviceMapLoader m_DeviceMapLoader;
		protected Panels.NX_Panels.INXModuleList m_ModuleList;
		protected bool m_IsCallin;
		[CLSCompliant(false)]
		protected IJobSettings m_jobSettings = new JobSettings();
		[CLSCompliant(false)]
		protected CDeviceJobProperties m_deviceJobProperties = new CDeviceJobProperties();
		/// <summary>
		/// Cache for GetFullPropID, keyed by panel alias; Clear does not empty it, so an entry
		/// keeps the ID resolved for the panel type at its first lookup.
		/// </summary>
		private Dictionary<Panels.PanelPropertyAlias, string> panelAliasLookup = new Dictionary<Panels.PanelPropertyAlias, string>();
		protected string m_PanelVersion = "";
		#endregion
		#region Constructors
		/// <summary>
		/// Internal, so code outside the assembly gets parsers from JobParserFactory, which also
		/// falls back to this class when no specific parser exists.
		/// </summary>
		internal JobParser()
		{
		}
		#endregion

		#region Methods
		protected double VersionToDouble( Version version )
		{
			return Double.Parse( version.ToString( 2 ) );
		}

		/// <summary>
		/// Truncates both versions to their first fieldCount fields before comparing them, so with
		/// fieldCount 2 the versions 1.2.9 and 1.2.0 compare as 0. The result is negative, zero or
		/// positive as ver1 is older, equal or newer; a fieldCount larger than a version's defined
		/// fields makes ToString throw.
		/// </summary>
		protected int VersionCompare( Version ver1, Version ver2, int fieldCount )
		{
			return new Version( ver1.ToString( fieldCount ) ).CompareTo( new Version( ver2.ToString( fieldCount ) ) );
		}

		#endregion

		#region Properties
		[CLSCompliant( false )]
		public string PanelVersion
		{
			get
			{
				return m_PanelVersion;
			}
			set
			{
				m_PanelVersion = value;
			}
		}

		/// <summary>
		/// Any string that Version rejects, including null, yields 0.0 instead of an exception, so
		/// callers always get a value they can compare.
		/// </summary>
		protected Version VersionTryParse( string version )
		{
			try
			{
				return new Version( version );
			}
			catch ( Exception )
			{
			}
			return new Version();
		}

		[CLSCompliant( false )]
		public Panels.NX_Panels.INXModuleList ModuleList
		{
			get
			{
				return m_ModuleList;
			}
			set
			{
				m_ModuleList = value;
			}
		}

		[CLSCompliant( false )]
		public DeviceMap.Loader.CDeviceMapLoader DeviceMapLoader
		{
			get
			{
				return m_DeviceMapLoader;
			}
			set
			{
				m_DeviceMapLoader = value;
			}
		}

		[CLSCompliant( false )]
		public Panels.IPanelTypeInfo UIPanelType
		{
			get
			{
				// Created on the first read and then reused until UpdateJobSettings replaces it.
				return m_UIPanelType ?? (m_UIPanelType = new Panels.CPanelTypeInfo(m_jobSettings.PanelType));
			}
		}

		public bool BRARANIXInstallerCodeUpdate
		{
			get
			{
				return m_BRARANIXInstallerOption;
			}
			set { m_BRARANIXInstallerOption = value; }
		}

		public bool IsCallin
		{
			get
			{
				return m_IsCallin;
			}
			set
			{
				m_IsCallin = value;
			}
		}
		#endregion

		#region IJobParser Members



		#region IJobInfo Members

		/// <summary>
		/// Clears all job settings and properties.
		/// </summary>
		public void Clear()
		{
			m_jobSettings = new JobSettings();
			// An empty device list, as a new parser starts with; the cached panel list goes with
			// the old one.
			m_deviceJobProperties = new CDeviceJobProperties();
			// Dropping the cached panel collection makes the JobProperties getter look the panel
			// device up in the new, empty collection.
			m_JobProperties = null;
			m_TotalPropCount = 0;
		}

		[CLSCompliant( false )]
		public IJobSettings JobSettings
		{
			get
			{
				return m_jobSettings;
			}
			set
			{
				m_jobSettings = value;
			}
		}

		[CLSCompliant( false )]
		public CDeviceJobProperties DeviceJobProperties
		{
			get
			{
				return m_deviceJobProperties;
			}
			set
			{
				m_deviceJobProperties = value;
			}
		}

		[CLSCompliant( false )]
		public Panels.IPanelTypeInfo PanelType
		{
			get
			{
				return m_jobSettings.PanelType;
			}
		}

		/// <summary>
		/// Get the properties for the panel.
		/// </summary>
		protected IJobProperties JobProperties
		{
			get
			{
				if (m_JobProperties == null)
                {
					// The panel's own properties are looked up under a device ID equal to the
					// panel type ID. Only a non-null result stays cached, so a null is looked up
					// again on the next read.
					m_JobProperties = DeviceJobProperties[PanelType.ID];
				}
				return m_JobProperties;
			}
		}
		#endregion IJobInfo Members

		/// <summary>
		/// Get the device ID from the property ID.
		/// </summary>
		/// <param name="propID"></param>
		/// <returns></returns>
		protected virtual string GetDeviceID(string propID)
		{
			// Returns the text before the first dot, e.g. "3.Name" gives "3". An ID with no dot,
			// or one that starts with a dot, gives null.
			string retVal = null;
			if (propID != null)
			{
				int pos = propID.IndexOf(".");
				if (pos > 0)
				{
					retVal = propID.Substring(0, pos);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Get the device type ID from the property ID.
		/// </summary>
		/// <param name="propID"></param>
		/// <returns></returns>
		protected virtual string GetDeviceTypeID(string propID)
		{
			// Splits the ID the same way GetDeviceID does, so by default a property's device ID
			// and device type ID are the same prefix; subclasses can override either one
			// separately.
			string retVal = null;
			if (propID != null)
			{
				int pos = propID.IndexOf(".");
				if (pos > 0)
				{
					retVal = propID.Substring(0, pos);
				}
			}
			return retVal;
		}
		#endregion
		#region IDatabaseToJobInfo Members

		/// <summary>
		/// Update the job settings.
		/// </summary>
		/// <param name="job">a job</param>
		/// <param name="jobData">job data and settings</param>
		[CLSCompliant( false )]
		public virtual void UpdateJobSettings( IPanelJob job, JobData jobData )
		{
			// Loading raw settings can change PanelType, so the UI panel type is rebuilt straight
			// after; session results are merged in only when a live job is given.
			m_jobSettings.RawData = jobData.Settings;
			m_UIPanelType = new Panels.CPanelTypeInfo(m_jobSettings.PanelType);
			if ( job != null )
			{
				m_jobSettings.UpdateResultJobSettings( job.SessionInfo );
			}
		}


		public virtual void ConvertDatabaseValuesToProperties( JobData job )
		{
			// A job without detail rows is rejected before any field changes.
			if ( ( job.Details == null ) || ( job.Details.Length == 0 ) )
			{
				throw new ArgumentException( "Invalid Job.  Job has no job details." );
			}

			m_TotalPropCount = job.Details.Length;

			IJobProperties jobProperties = null;
			for ( int idx = 0; idx < job.Details.Length; idx++ )
			{
				// Convert.ToString turns a null ID into an empty string, so such rows are skipped,
				// yet they still count in m_TotalPropCount.
				string id = Convert.ToString( job.Details[idx].id );
				if ( !String.IsNullOrEmpty( id ) )
				{
					string deviceid = GetDeviceID( id );
					string devicetypeid = GetDeviceTypeID( id );
					object val = job.Details[idx].value;
					PROPERTYACTION propAction = (PROPERTYACTION)job.Details[idx].action;

					// The verification settings may rewrite the action and value through the ref
					// arguments before the property is built, so the stored property carries the
					// rewritten pair.
					this.JobSettings.ProcessVerificationJobSetting( id, ref propAction, ref val );

					JobProperty jobProp = new JobProperty( id, val );
					jobProp.Action = propAction;

					// The first row for an unknown device creates its collection only if its type
					// is the panel type or appears in ModuleList. Otherwise the row is skipped,
					// and every later row of that device fails the same test.
					jobProperties = null;
					if ( !m_deviceJobProperties.Contains( deviceid ) )
					{
						if ( ( devicetypeid == this.PanelType.ID ) || ( ( this.ModuleList != null ) && ( this.ModuleList.IndexOf( devicetypeid ) >= 0 ) ) )
						{
							jobProperties = new JobProperties( deviceid, devicetypeid );
							m_deviceJobProperties.Add( jobProperties );
						}
						else
						{
							continue;
						}
					}
					else
					{
						jobProperties = m_deviceJobProperties[deviceid];
					}

					// add property to device
					if ( !jobProperties.Contains( jobProp.Key ) )
					{
						// When a key repeats, the first row's value and action win and later rows
						// with that key are ignored.
						jobProperties.Add( jobProp );
					}
				}
			}

			DeviceMap.DeviceMap deviceMapDef = null;
			// Version filtering runs only when the panel device's collection exists and a loader
			// is set. Keys to drop are gathered here and removed after the loop, outside the
			// enumeration.
			List<string> removeProps = new List<string>();
			if ( ( this.JobProperties != null ) && ( DeviceMapLoader != null ) )
			{
				deviceMapDef = DeviceMapLoader.DeviceMapDefinitions[this.JobProperties.DeviceID];
				foreach ( IJobProperty jobProp in this.JobProperties )
				{
					// Properties that the device map's external properties don't define are kept
					// as loaded.
					DeviceMapProperty deviceMapProp = deviceMapDef.ExternalProperties[jobProp.Key];
					if ( deviceMapProp != null )
					{
						if ( !String.IsNullOrEmpty( deviceMapProp.MinVersion ) || !String.IsNullOrEmpty( deviceMapProp.MaxVersion ) )
						{
							// A property that declares a MinVersion or MaxVersion is dropped when
							// VersionHelper finds the panel revision outside that range.
							if ( !VersionHelper.IsCompatibleVersion( PanelType.Revision, null, deviceMapProp.MinVersion, deviceMapProp.MaxVersion ) )
							{
								removeProps.Add( jobProp.Key );
							}
						}
					}

					// Properties marked as not supported for the panel revision are not processed
					if (deviceMapProp != null && !removeProps.Contains(jobProp.Key) && deviceMapProp.Versions != null && deviceMapProp.Versions.Count > 0 )
					{
						// A property not already dropped is also dropped when one of its version
						// entries is NotSupported and its Version string equals the panel revision
						// exactly. This is a plain string match, so "1.0" and "1.00" differ.
						foreach ( tVersion ver in deviceMapProp.Versions )
						{
							if (!String.IsNullOrEmpty(ver.Version) && (ver.NotSupported && PanelType.Revision == ver.Version) && ver.NotSupported )
							{
								removeProps.Add(jobProp.Key);
							}
						}
					}
				}
			}

			// Only the panel device's collection is filtered; module device collections stay as
			// loaded.
			foreach ( string prop in removeProps )
			{
				Trace.WriteLine( "JobParser.ConvertDatabaseValuesToProperties(): Removing property due to Incompatible version: " + prop );
				this.JobProperties.Remove( prop );
			}
		}



		/// <summary>
		/// Convert job properties to job database values.
		/// </summary>
		/// <returns>new job data created from properties</returns>
		public virtual JobData ConvertPropertiesToDatabaseValues()
		{

			// Foreach device - foreach property - add job detail
			int detailCount = 0;
			// The row array is sized to the total property count across all devices, and every
			// property becomes exactly one row, in enumeration order.
			foreach ( IJobProperties deviceProps in m_deviceJobProperties )
			{
				detailCount += deviceProps.Count;
			}


			JobData job = new JobData();
			job.Settings = m_jobSettings.RawData;
			job.Details = new JobDetail[detailCount];
			int idx = 0;
			int count = m_deviceJobProperties.Count;
			DeviceMap.DeviceMap deviceMap = null;
			// The account property of the device map with type ID "211" is read only when that map
			// is loaded; otherwise prop stays null and the account-matching branch below can never
			// run.
			if (this.DeviceMapLoader != null && DeviceMapLoader.DeviceMapDefinitions.Contains("211"))
				deviceMap = DeviceMapLoader.DeviceMapDefinitions["211"];

			DeviceMapProperty prop = null;
			if (deviceMap != null )
				prop= deviceMap.ExternalProperties[DeviceMap.PROPERTY_ALIAS.PANEL_ACCT];

			foreach ( IJobProperties deviceProps in m_deviceJobProperties )
			{
				foreach ( IJobProperty jobProp in deviceProps )
				{
					// At most one branch runs for each property. A programmed panel account value
					// that isn't an error wrapper becomes the VERIFICATION_CODE_OFF setting.
					if (jobProp.Key == GetFullPropID(Panels.PanelPropertyAlias.PANEL_ACCT))
					{
						if ( ( jobProp.Action == PROPERTYACTION.ACTION_PROGRAM ) &&
								( !VariantTools.VariantIsSerializableError( jobProp.Value ) ) )
						{
							m_jobSettings.UpdateVerificationJobSetting( JOBSETTING_ID.VERIFICATION_CODE_OFF, jobProp.Value );
						}
					}
					else if ( ( jobProp.Action == PROPERTYACTION.ACTION_PROGRAM ) && (prop != null) && (jobProp.Key.EndsWith(prop.FullID)))
					{
						// A key is matched by its suffix, so any device prefix is ignored.
						// VERIFICATION_CODE_OFF is set only when a programmed, non-error string
						// value exactly equals a non-empty VERIFICATION_CODE_ON string.
						string verifiedCode = null;
						if (this.JobSettings[JOBSETTING_ID.VERIFICATION_CODE_ON].Value is string)
							verifiedCode = this.JobSettings[JOBSETTING_ID.VERIFICATION_CODE_ON].Value as string;
						if ( !VariantTools.VariantIsSerializableError( jobProp.Value ) )
						{
							string currentVal = null;
							if (jobProp.Value is string)
								currentVal = jobProp.Value as string;
							if (!String.IsNullOrEmpty( verifiedCode ) && !String.IsNullOrEmpty( currentVal ) )
							{
								if (verifiedCode == currentVal )
									this.JobSettings.UpdateVerificationJobSetting(JOBSETTING_ID.VERIFICATION_CODE_OFF, jobProp.Value);
							}
						}
					}
					else if ( jobProp.Key == GetFullPropID(Panels.PanelPropertyAlias.MAIN_FW ))
					{
						// Programmed main, comm and transmitter firmware values that aren't error
						// wrappers are copied into their matching *_REV_ON verification settings.
						if ( ( jobProp.Action == PROPERTYACTION.ACTION_PROGRAM ) &&
								( !VariantTools.VariantIsSerializableError( jobProp.Value ) ) )
						{
							m_jobSettings.UpdateVerificationJobSetting( JOBSETTING_ID.MAIN_FIRMWARE_REV_ON, jobProp.Value );
						}
					}
					else if (jobProp.Key == GetFullPropID(Panels.PanelPropertyAlias.COMM_FW))
					{
						if (jobProp.Action == PROPERTYACTION.ACTION_PROGRAM &&
								(!VariantTools.VariantIsSerializableError(jobProp.Value)))
						{
							m_jobSettings.UpdateVerificationJobSetting(JOBSETTING_ID.COMM_FIRWARE_REV_ON, jobProp.Value);
						}
					}
					else if (jobProp.Key == GetFullPropID(Panels.PanelPropertyAlias.XMT_FW))
					{
						if (jobProp.Action == PROPERTYACTION.ACTION_PROGRAM && !VariantTools.VariantIsSerializableError(jobProp.Value))
						{
							m_jobSettings.UpdateVerificationJobSetting(JOBSETTING_ID.XMT_FIRWARE_REV_ON, jobProp.Value);
						}
					}
					// Every property reaches this point whichever branch ran, so idx ends equal to
					// detailCount.
					job.Details[idx] = new JobDetail( jobProp.Key, (int)jobProp.Action, jobProp.Value );
					idx++;
				}
			}

			return job;
		}



		/// <summary>
		/// Convert panel values to job properties.
		/// </summary>
		/// <param name="job">a panel job</param>
		[CLSCompliant( false )]
		public virtual void ConvertPanelValuesToProperties( IPanelJob job )
		{
			bool atLeastOneSuccess = false;
			bool atLeastOneFailure = false;

			int totalPropCount = 0;
			int totalFailuresCount = 0;

			object val = null;
			string id = null;
			PROPERTYACTION propAction = PROPERTYACTION.ACTION_SEND;

			// The existing device collections are emptied first, so afterwards they hold only what
			// this session returned.
			DeviceJobProperties.Clear();
			IJobProperties deviceProperties = null;
			IJobProperty jobProp = null;
			DeviceData.IDeviceDataProperty prop = null;
			foreach ( DeviceData.IDeviceDataMap deviceMap in job.DeviceDataMaps )
			{
				deviceProperties = new JobProperties( deviceMap.ID, deviceMap.TypeID );

				jobProp = null;
				for ( int idx = 0; idx < deviceMap.Properties.Count; idx++ )
				{
					try
					{
						prop = deviceMap.Properties[idx];
						val = prop.Value;
						// A failed read keeps its place as a property whose value is an error
						// wrapper of the action result. The database converter later recognises it
						// through VariantIsSerializableError and copies no verification setting
						// from it.
						if ( prop.ActionResult != DeviceData.ACTIONRESULT.SUCCESS )
						{
							val = new SerializableErrorWrapper( prop.ActionResult );
						}

						// Properties of a device whose ID equals its type ID keep bare IDs. Other
						// devices get a prefix, e.g. device "3" with property "Name" gives
						// "3.Name", which GetDeviceID later splits back to "3".
						if ( deviceMap.ID == deviceMap.TypeID )
						{
							id = prop.ID;
						}
						else
						{
							id = deviceMap.ID + "." + prop.ID;
						}

						// String properties whose ID ends in "()" lose that suffix, e.g. "Label()"
						// becomes "Label".
						if ( ( prop.DataType == "string" ) && ( id != null ) && ( id.EndsWith( "()" ) ) )
						{
							id = id.Substring( 0, id.Length - 2 );
						}
						propAction = prop.Action;
						jobProp = null;
						jobProp = new JobProperty( id, val, propAction );


						// add property to device
						deviceProperties.Add( jobProp );

						// Counted only after the Add succeeds. A property whose conversion throws
						// is logged and left out of the counts and the collection, and the loop
						// goes on.
						totalPropCount++;
						if ( prop.ActionResult == DeviceData.ACTIONRESULT.SUCCESS )
						{
							atLeastOneSuccess = true;
						}
						else
						{
							atLeastOneFailure = true;
							totalFailuresCount++;
						}
					}
					catch ( Exception ex )
					{
						CommonObjects.LogManager.Write( CommonObjects.LogLevel.ERROR, "Error Converting panel value to properties for " + ( prop != null && prop.ID != null ? prop.ID : "null" ) );
						CommonObjects.LogManager.Write( CommonObjects.LogLevel.ERROR, ex.ToString() );
					}
				}
				// Each device is added even if all of its properties failed or it had none.
				DeviceJobProperties.Add( deviceProperties );
			}



			// Site-code and IO-expander mismatches set their status whatever the counts are.
			// Otherwise no properties means FAILED, and no successes means FAILED. Mixed results
			// give SUCCESS_WITH_WARNINGS, e.g. 10 properties with 2 failures. All successes give
			// SUCCESS only when the session result is SUCCESS.
			if (job.SessionInfo.Results.SessionResult == Panels.Session.COMMRESULT.SESSION_SITECODE_MISMATCH)
			{
				job.Status = JOBSTATUS.FAILED_VERIFICATION_MISMATCH;
			}
            else if (job.SessionInfo.Results.SessionResult == Panels.Session.COMMRESULT.SESSION_CONFIG_IOEXPANDER_MISMATCH)
			{
				job.Status = JOBSTATUS.CONFIG_IOEXPANDER_MISMATCH;
			}
			else
			{
				if ( totalPropCount <= 0 )
				{
					CommonObjects.LogManager.Write( CommonObjects.LogLevel.WARN, string.Format( "JobParser.COnvertPanelValuesToProperties(): No panel items in job so total failure." ) );
					job.Status = JOBSTATUS.FAILED;
				}
				else
				{
					if ( atLeastOneSuccess )
					{
						if ( atLeastOneFailure )
						{
							CommonObjects.LogManager.Write( CommonObjects.LogLevel.WARN, string.Format( "JobParser.ConvertPanelValuesToProperties(): Panel items transferred and some items failed. [{0} successful; {1} failed]", totalPropCount, totalFailuresCount ) );
							job.Status = JOBSTATUS.SUCCESS_WITH_WARNINGS;
						}
						else
						{
							if ( job.SessionInfo.Results.SessionResult == Panels.Session.COMMRESULT.SUCCESS )
							{
								job.Status = JOBSTATUS.SUCCESS;
							}
							else
							{
								CommonObjects.LogManager.Write( CommonObjects.LogLevel.WARN, string.Format( "JobParser.COnvertPanelValuesToProperties(): Panel items transferred and result not success." ) );
								job.Status = JOBSTATUS.FAILED;
							}
						}
					}
					else
					{
						CommonObjects.LogManager.Write( CommonObjects.LogLevel.WARN, string.Format( "JobParser.COnvertPanelValuesToProperties(): No panel items transferred so total failure." ) );
						job.Status = JOBSTATUS.FAILED;
					}
				}
			}

			int jobResult = (int)job.SessionInfo.Results.SessionResult;
			Trace.WriteLine(string.Format("CJobParser::ConvertPanelValuesToProperties() jobStatus : {0} ErrorResult : {1}", job.Status.ToString(), jobResult.ToString()));
			CommonObjects.LogManager.Write(CommonObjects.LogLevel.WARN, String.Format("JobParser.ConvertPanelValuesToProperties(): Finished Status: {0}, Job Result: {1}", job.Status.ToString(), (Panels.Session.COMMRESULT)(byte)jobResult));

			// The status and raw session result are written into the settings only after the
			// status is decided and the collections are rebuilt.
			m_jobSettings.SetJobStatus( job.Status, jobResult );
			m_jobSettings.UpdateResultJobSettings( job.SessionInfo );
		}

		/// <summary>
		/// Convert panel values to job database values.
		/// </summary>
		/// <param name="job">a panel job</param>
		[CLSCompliant( false )]
		public virtual JobData ConvertPanelValuesToDatabaseValues( IPanelJob job )
		{
			// Save the panel values in local object properties
			if ( job != null )
			{
				// A null job skips reading the session, so the current collections are written out
				// unchanged.
				ConvertPanelValuesToProperties( job );
			}


			// Convert local properties to database properties
			return ConvertPropertiesToDatabaseValues();
		}


		/// <summary>
		/// Sets the panel's account property to the VERIFICATION_CODE_OFF value with
		/// ACTION_PROGRAM. An existing property is changed only if its action is ACTION_SEND and is
		/// otherwise left alone; a missing one is added. The parameter hides the DeviceMapLoader
		/// property, so the account ID comes from the loader passed in.
		/// </summary>
		public virtual void OverwriteDefaultAccountNumber( DeviceMap.Loader.CDeviceMapLoader DeviceMapLoader )
		{
			IJobProperty accNumProp = null;
			object objVal = null;
			string accntID = DeviceMapLoader.DeviceMapDefinitions[this.PanelType.ID].ExternalProperties[DeviceMap.PROPERTY_ALIAS.PANEL_ACCT].FullID;

			objVal = m_jobSettings[JOBSETTING_ID.VERIFICATION_CODE_OFF].Value;
			PROPERTYACTION action = PROPERTYACTION.ACTION_PROGRAM;
			accNumProp = new JobProperty(accntID, objVal);
			if ( this.JobProperties.Contains( accNumProp.Key ) )
			{
				if ( this.JobProperties[accNumProp.Key].Action == PROPERTYACTION.ACTION_SEND )
				{
					accNumProp = this.JobProperties[accNumProp.Key];
					accNumProp.Value = objVal;
					accNumProp.Action = action;
				}
			}
			else
			{
				accNumProp.Action = action;
				this.JobProperties.Add( accNumProp );
			}
		}

		private string GetFullPropID(Panels.PanelPropertyAlias alias)
		{
			// Resolves an alias through the panel type's device map: it finds the alias entry,
			// then the external property named by its Field. Results from the map or the fallback
			// are cached per alias for the parser's lifetime.
			if (!panelAliasLookup.ContainsKey(alias))
			{
				try
				{
					// The device map lookup uses PANEL_ACCT for the account number and the alias of the
					// same name otherwise; any failure falls back to the panel type's own property ID.
					tAlias panelAccountAlias = DeviceMapLoader.DeviceMapDefinitions[this.JobSettings.PanelType.ID].Aliases[(alias == Panels.PanelPropertyAlias.PANEL_ACCT) ? DeviceMap.PROPERTY_ALIAS.PANEL_ACCT : alias.ToString()];
					panelAliasLookup.Add(alias, DeviceMapLoader.DeviceMapDefinitions[this.JobSettings.PanelType.ID].ExternalProperties.FindByName(panelAccountAlias.Field).FullID);
				}
				catch (Exception)
				{

				}
			}

			if (!panelAliasLookup.ContainsKey(alias))
				panelAliasLookup.Add(alias, this.JobSettings.PanelType.GetPropID(alias));

			return panelAliasLookup[alias];
		}
		public virtual string TimeZone
		{
			get
			{
				// A null TIME_ZONE value throws NullReferenceException here.
				return this.m_jobSettings[JOBSETTING_ID.TIME_ZONE].Value.ToString();
			}
		}
		#endregion
	}
}
