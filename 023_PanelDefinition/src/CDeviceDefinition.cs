/*
 * Represents a device whose object definitions are resolved against a namespace. It keeps a master
 * list that maps every key of every bound descendent to its definition. ResolveWithNamespace
 * resolves against the namespace's object types, then stores the namespace's type collections. It
 * also registers string resource names from enumerated types and object groups, and loads the
 * string resources only when resolution succeeded. ResolveWithType copies object groups, key names
 * and supported sub-devices from the device type, and CreateObject builds a resolved device
 * instance with default values.
 */
using System;
using System.Xml;
using System.Diagnostics;

namespace PanelDefinition
{
	internal class CDeviceDefinition : CObjectDefinition , IPanelDefinition
	{		
		public CDeviceDefinition() : base()
		{
			// These collections stay empty until ResolveWithNamespace assigns the namespace's
			// collections.
			m_ObjectTypes = new CObjectTypes();
			m_SimpleObjectTypes = new CSimpleTypes();
			m_ComplexObjectTypes = new CComplexTypes();
			m_ObjectGroupTypes = new CObjectGroupTypes();

			m_MasterObjectList = null;
			m_KeyNames = null;

			m_ObjectGroups = new CObjectDefGroups();
			m_SupportedSubDevices = null;
		}

		#region XML SECTION

		protected override void CreateStringResources()
		{
			m_StringResources = new CDeviceStringResources(this);
		}

		public override void LoadXml(XmlTextReader xmlRdr)
		{
			base.LoadXml(xmlRdr);
		}

		#endregion

		// BindDescendent : This function is intended to propogate an objDefs descendents up the parent stack.
		//		Technique : throw an exception if an name is dupicated.
		protected override void BindDescendent(IObjectDefinition descendent)
		{
			// After the base handling, records each non-null key of the descendent in the master
			// list. A key already present throws CTraceException, so keys and aliases must be
			// unique across the whole device.
			base.BindDescendent(descendent);

			if (m_MasterObjectList == null)
			{
				m_MasterObjectList = new CObjectDefinitions();
			}
			
			// For each of the aliases, give the device access to all the object definitions.
			for (int i = 0; i < descendent.Keys.Count; i++)
			{
				string keyName;
				
				keyName = descendent.Keys[i];
				if(keyName!=null)
				{
					if(!m_MasterObjectList.Contains(keyName))
					{
						((CObjectDefinitions)m_MasterObjectList).Add(keyName,descendent);
					}
					else
					{
						throw new CTraceException(string.Format(
							"Object key already exists in Master List: key:{0} [{1} ({2})]",
							keyName,descendent.FullObjectName,descendent.FullObjectID));
					}
				}
			}			
		}

		/// <summary>
		/// Each object group adds its string resource names to the device's resources; this relies
		/// on m_ObjectGroups having been set up during resolution.
		/// </summary>
		protected void BindObjectGroupStringResources()
		{
			foreach (CObjectDefinition iGroup in this.m_ObjectGroups)
			{
				iGroup.AddStringResources(this.StringResources);
			}
		}
        
		/// <summary>
		/// Only simple types whose default restriction is enumerated contribute, and only their
		/// localizable pairs, by resource name.
		/// </summary>
		protected void BindEnumeratedTypeStringResources()
		{
	        // For each enumerated type in the simple types list, bind the
			// enumerated strings to our string resources list.
			foreach (ISimpleType st in this.m_SimpleObjectTypes)
			{
				if (st.DefaultRestrictions != null)
				{
					IRestriction res;

					res = st.DefaultRestrictions.Restriction;
					if (res != null)
					{
						if(res.IsEnumerated)
						{
							foreach (CEnumeratedPair enumPair in (IEnumeratedType)res)
							{
								if (enumPair.IsLocalizable)
								{
									AddStringResource(this.StringResources, enumPair.m_ResourceName);								
								}
							}
						}
					}
				}
			}
		}
		
		public override string CultureCode
		{
			get
			{
				return base.CultureCode;
			}
			set
			{
				// Sub-devices are updated only when already created; going through the lazy
				// SupportedSubDevices getter would create an empty list.
				if (this.m_SupportedSubDevices != null)
				{
					this.SupportedSubDevices.CultureCode = value;
				}
				// first set my culture code
				base.CultureCode = value;
			}
		}
	
		internal bool ResolveWithNamespace(CDeviceNamespace nameSpace)
		{
			bool resolved = false;
			// The try/finally keeps Trace indentation balanced and always writes the end line. If
			// ResolveWithTypes throws, resolved is still false, so the line reports FAILED before
			// the exception propagates and nothing below runs.
			try
			{
				Trace.WriteLine(string.Format("[START RESOLVE DEVICE] : device = {0}", this.ObjectName));
				Trace.Indent();

				resolved = ResolveWithTypes((CObjectTypes)nameSpace.ObjectTypes);
			}
			finally
			{
				Trace.Unindent();
				Trace.WriteLine(string.Format("[END RESOLVE DEVICE] : device = {0}{1}", this.ObjectName, (resolved? "" : " ****** FAILED ******")));
			}
			
			// I'm storing a ref to the TypeInfo for each of the Object Type Systems.
			m_ObjectTypes = (CObjectTypes)nameSpace.ObjectTypes;
			// The type collections are replaced after resolution, so from here on the
			// IDeviceDefinition type properties return the namespace's types.
			m_SimpleObjectTypes = (CSimpleTypes)nameSpace.SimpleObjectTypes;
			m_ComplexObjectTypes = (CComplexTypes)nameSpace.ComplexObjectTypes;
			m_ObjectGroupTypes = (CObjectGroupTypes)nameSpace.ObjectGroupTypes;
			this.BindEnumeratedTypeStringResources();
		    this.BindObjectGroupStringResources();
			// Load our string resources:
			if (IsResolved)
			{
				this.StringResources.Load();
			}

			return IsResolved;
		}


		protected override bool ResolveWithType(IObjectType iObjectType)
		{
			this.m_Resolved = base.ResolveWithType(iObjectType);
			IDeviceType iDeviceType = (IDeviceType) iObjectType;

			// Create a clone of the ObjectGroups - we cloned for proper resolution.
            // This is a relatively shallow clone since objdefgroup only contain refs.
			this.m_ObjectGroups = (CObjectDefGroups)((CObjectDefGroups) (((IDeviceType)this.Type).ObjectGroups)).Clone();
			// Each cloned group is re-parented to this definition and resolves its references
			// against this device's master list.
			foreach(CObjectDefGroup objGrp in m_ObjectGroups)
			{
				objGrp.Parent = this;
				objGrp.ResolveReferences((CObjectDefinitions)this.m_MasterObjectList);
			}
			
			// The key name array is cloned so this definition holds its own array.
			m_KeyNames = (string[])((CDeviceType)iObjectType).KeyNames.Clone();

			// The as cast yields null when the clone is not IDeviceDefinitions; the
			// SupportedSubDevices getter then creates an empty list with the current culture code.
			m_SupportedSubDevices = ((ICloneable)((IDeviceType)iObjectType).SupportedSubDevices).Clone() as IDeviceDefinitions;

			return this.m_Resolved;
		}

        #region IDeviceDefinition propertyg
        IObjectTypes IDeviceDefinition.ObjectTypes
		{
			get{return this.m_ObjectTypes;}
		}

		ISimpleTypes IDeviceDefinition.SimpleObjectTypes
		{
			get{return this.m_SimpleObjectTypes;}
		}

		IComplexTypes IDeviceDefinition.ComplexObjectTypes
		{
			get{return this.m_ComplexObjectTypes;}
		}

		IObjectGroupTypes IDeviceDefinition.ObjectGroupTypes
		{
			get{return this.m_ObjectGroupTypes;}
		}
        public IDeviceDefinitions SupportedSubDevices
		{
			get
			{
				if (this.m_SupportedSubDevices==null)
				{
					this.m_SupportedSubDevices = new CDeviceDefinitions(this.CultureCode);
				}
				return this.m_SupportedSubDevices;
			}
		}

		public string[] KeyNames
		{
			get{return m_KeyNames;}
		}

		/// <summary>
		/// Both lookups use the master list, which is created on the first BindDescendent, so at
		/// least one descendent must have been bound.
		/// </summary>
		public IObjectDefinition this[string key]
		{
			get{return m_MasterObjectList[key];}
		}

		public bool Contains(string key)
		{
			return m_MasterObjectList.Contains(key);
		}

		#endregion
	    IObjectDefGroups IDeviceDefinition.ObjectDefGroups
		{get{return this.m_ObjectGroups;}}
		
		/// <summary>
		/// Returns a fresh instance, resolved and given default values, and traces the elapsed
		/// wall-clock time measured with DateTime.Now.
		/// </summary>
		public override IObjectInstance CreateObject()
		{
			DateTime timeStart = DateTime.Now;
			DateTime timeEnd;
			CDeviceInstance deviceInstance = new CDeviceInstance(this, null);
				
			((IResolver)deviceInstance).Resolve();
			deviceInstance.SetDefaultValues(true);

			timeEnd = DateTime.Now;
			TimeSpan ts = timeEnd - timeStart;
			Trace.WriteLine(string.Format("Time to Create Instance {0} : {1}", deviceInstance.FullObjectName, ts.ToString()));

			return deviceInstance;
		}

		// Member variables
		// For device stuff
		protected CObjectTypes m_ObjectTypes;
		protected CSimpleTypes m_SimpleObjectTypes;
		protected CComplexTypes m_ComplexObjectTypes;
		protected CObjectGroupTypes m_ObjectGroupTypes;

		//Master List
		private IObjectDefinitions m_MasterObjectList;

		// MasterList scatters ref. to the device.
		private CObjectDefGroups m_ObjectGroups;
		private string[] m_KeyNames;
		protected IDeviceDefinitions m_SupportedSubDevices;
	}
}
