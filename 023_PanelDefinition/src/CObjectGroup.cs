/*
 * Represents a named group of object instances built from a group definition. A group built from a
 * definition first records its member IDs, prefixed with the parent's FullObjectID when a parent
 * is given. It stays unresolved until ResolveMembers looks each ID up on a device and fills
 * Members. The constructor that takes ready instances fills Members and marks the group resolved
 * at once. Name, description and help ID are taken from the backing CObjectDefinition, which is
 * the only group definition type accepted.
 */
using System;
using System.Collections;

namespace PanelDefinition
{
	internal class CObjectGroup : IObjectGroup
	{
		#region data

		protected ArrayList m_ObjectIDs;
		protected string m_GroupType;
		protected CStringResource m_Name;
		protected CStringResource m_Description;
		protected CObjectInstances m_Members;
		protected bool m_Resolved;
		protected string m_Key;
		protected string m_FullObjectName;
		protected string m_HelpID;

		#endregion
		#region constructors
		public CObjectGroup()
		{

		}

		public CObjectGroup(IObjectDefGroup	objDefGroup)
		{
			this.ResolveGroup(objDefGroup);
		}

		public CObjectGroup(IObjectInstance parent, string groupType, IObjectInstances objs)
		{
			m_GroupType = groupType;
			// For example, a parent FullObjectID "P" and group type "G" give the key "P.G".
			m_Key = parent.FullObjectID + '.' + groupType;
			m_Name = new CStringResource(m_Key, parent.Name, true);
			m_FullObjectName = m_Name.Value;
			if (m_Members == null)
			{
				m_Members = new CObjectInstances();
			}
			foreach(IObjectInstance obj in objs)
			{
				m_Members.Add(obj.Keys.PrimaryKey, obj);
			}

			m_Resolved = true;


		}

		public CObjectGroup(IObjectInstance parent, IObjectDefGroup objDefGroup)
		{
			this.ResolveGroup(parent, objDefGroup);
		}

		#endregion
		#region properties

		public string GroupType
		{
			get
			{
				return m_GroupType;
			}
		}

		public string HelpID
		{
			get
			{
				return m_HelpID;
			}
		}

		public string Key
		{
			get
			{
				return m_Key;
			}
			set
			{
				m_Key = value;
			}
		}

		public IObjectInstances Members
		{
			get
			{
				return m_Members;
			}
		}

		public string Name
		{
			get
			{
				return m_Name.Value;
			}
		}
		public string Description
		{
			get
			{
				// A group with no description yields an empty string rather than null.
				return m_Description != null ? m_Description.Value : string.Empty;
			}
		}

		public bool IsResolved
		{
			get
			{
				return m_Resolved;
			}
		}

		public string FullObjectName
		{
			get
			{
				return m_FullObjectName;
			}
		}



		#endregion
		#region methods

		/// <summary>
		/// Checks direct members first, then each member's Descendents. Members must already be
		/// filled, either by the instance constructor or by ResolveMembers.
		/// </summary>
		public bool Contains(string key)
		{
			if(this.Members.Contains(key))
				return true;
			foreach(IObjectInstance obj in m_Members)
			{
				if(obj.Descendents != null && obj.Descendents.Contains(key))
					return true;
			}
			return false;
		}
		public bool Contains(IObjectInstance obj)
		{
			if(this.Members.Contains(obj))
				return true;
			foreach(IObjectInstance member in m_Members)
			{
				if(member.Descendents != null && member.Descendents.Contains(obj))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Records the members' primary keys as lookup IDs and keys the group by the definition's
		/// FullObjectID. The group stays unresolved until ResolveMembers runs.
		/// </summary>
		protected 	void ResolveGroup(IObjectDefGroup objDefGroup)
		{
			if (m_ObjectIDs == null)
			{
				m_ObjectIDs = new ArrayList(objDefGroup.Members.Count);
			}

			foreach (IObjectDefinition objDef in objDefGroup.Members)
			{
				m_ObjectIDs.Add(objDef.Keys.PrimaryKey);
			}



			m_GroupType = objDefGroup.GroupType;
			KludgeBindStringResources(objDefGroup);
			m_Resolved = false;
			m_Key = ((IObjectDefinition)objDefGroup).FullObjectID;
			m_FullObjectName = ((IObjectDefinition)objDefGroup).FullObjectName;
		}

		protected 	void ResolveGroup(IObjectInstance parent, IObjectDefGroup objDefGroup)
		{
			if (m_ObjectIDs == null)
			{
				m_ObjectIDs = new ArrayList(objDefGroup.Members.Count);
			}

			foreach (IObjectDefinition objDef in objDefGroup.Members)
			{
				// Prefixes each ID with the parent's FullObjectID, so parent "P" and member key
				// "M" give "P.M", which is the ID ResolveMembers later looks up on the device.
				m_ObjectIDs.Add(parent.FullObjectID + "." + objDef.Keys.PrimaryKey);
			}



			m_GroupType = objDefGroup.GroupType;
			KludgeBindStringResources(objDefGroup);
			m_Resolved = false;
			m_Key = parent.FullObjectID + "." + ((IObjectDefinition)objDefGroup).FullObjectID;
			m_FullObjectName = ((IObjectDefinition)objDefGroup).FullObjectName;
		}

		/// <summary>
		/// Shares the definition's string resource objects rather than creating new ones. Any group
		/// definition that is not a CObjectDefinition throws NotSupportedException.
		/// </summary>
		protected void KludgeBindStringResources(IObjectDefGroup objDefGroup)
		{
			if (objDefGroup is CObjectDefinition)
			{
				CObjectDefinition objDef = (CObjectDefinition)objDefGroup;
				m_Name = objDef.m_Name;
				m_Description = objDef.m_Description;
				m_HelpID = objDef.HelpID;
			}
			else
			{
				throw new NotSupportedException("invalid class implementing IObjectDefGroup");
			}
		}

		/// <summary>
		/// Looks each recorded ID up on the device and adds the instance under its primary key. The
		/// first missing ID throws CTraceException. Members added before that point stay in the
		/// collection, and the resolved flag is left unchanged.
		/// </summary>
		public bool ResolveMembers(IDeviceInstance device)
		{
			if (m_Members == null)
			{
				m_Members = new CObjectInstances();
			}

			foreach(string objID in m_ObjectIDs)
			{
				if (device.Contains(objID))
				{
					IObjectInstance obj = device[objID];
					m_Members.Add(obj.Keys.PrimaryKey, obj);
				}
				else
				{
					throw new CTraceException( string.Format("object {0} not found while resolving object group.", objID));
				}
			}

			m_Resolved = true;

			return m_Resolved;

		}
		#endregion

	}
}
