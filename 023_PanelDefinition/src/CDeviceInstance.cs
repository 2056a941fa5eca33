using System;

namespace PanelDefinition
{
	/// <summary>
	/// A live device made from a device definition: its object tree, with every object below it
	/// listed in Descendents (keyed by FullObjectID), its groups and its chosen sub-devices.
	/// </summary>
	internal class CDeviceInstance : CObjectInstance, IPanelInstance
	{
		protected CObjectGroups m_ObjectGroups;
		protected CDeviceInstances m_SubDevices;

		/// <summary>
		/// The parent is set before the tree is built, so the children's IDs carry the parent's
		/// path; a top-level device has a null parent.
		/// </summary>
		internal CDeviceInstance(IPanelDefinition def, IObjectInstance parent)
			: base()
		{
			Parent = parent;
			CreateFromDefinition(def);
			BindDescendents();
		}

		#region Resolver
		/// <summary>
		/// Once the tree is resolved, the groups of the definition are bound to this device's
		/// objects.
		/// </summary>
		protected override bool Resolve()
		{
			bool resolved = base.Resolve();
			if (resolved && m_ObjectGroups == null)
			{
				IObjectDefGroups defGroups = ((IDeviceDefinition)ObjectDefinition).ObjectDefGroups;
				m_ObjectGroups = new CObjectGroups(defGroups);
				foreach (CObjectGroup group in m_ObjectGroups)
				{
					group.ResolveMembers(this);
				}
			}
			return resolved;
		}
		#endregion

		#region Dynamic objects
		/// <summary>
		/// A device choice replaces the sub-device it chose before with the one chosen now; other
		/// dynamic objects are handled as in any object.
		/// </summary>
		protected override void DynamicObjectChanged(object sender, IDynamicObjectChangedEventArgs e)
		{
			if (e.ChangedObject.Type != DEFTYPE.DEFTYPE_DEVICECHOICE)
			{
				base.DynamicObjectChanged(sender, e);
				return;
			}
			IObjectChoice choice = (IObjectChoice)e.ChangedObject;
			CDeviceInstances subDevices = (CDeviceInstances)SubDevices;
			if (choice.PreviousFullObjectID != null && subDevices.Contains(choice.PreviousFullObjectID))
			{
				subDevices.Remove(subDevices[choice.PreviousFullObjectID]);
			}
			if (choice.ShouldExist)
			{
				subDevices.Add(choice.CreateObject());
			}
			OnDynamicObjectsChanged(e);
		}
		#endregion

		#region IDeviceInstance
		/// <summary>
		/// Looks up a descendent by FullObjectID, else by FullObjectName; null when neither
		/// matches.
		/// </summary>
		public IObjectInstance this[string key]
		{
			get
			{
				if (key == FullObjectID || key == FullObjectName)
					return this;
				if (Descendents == null)
					return null;
				if (Descendents.Contains(key))
					return Descendents[key];
				foreach (IObjectInstance obj in Descendents)
				{
					if (obj.FullObjectName == key)
						return obj;
				}
				return null;
			}
		}

		public bool Contains(string key)
		{
			return this[key] != null;
		}

		/// <summary>
		/// The properties are the simple objects of the device, at any depth.
		/// </summary>
		public IObjectInstances Properties
		{
			get
			{
				if (SimpleDescendents == null)
					return new CObjectInstances();
				return SimpleDescendents;
			}
		}

		public IObjectGroups ObjectGroups
		{
			get
			{
				if (m_ObjectGroups == null)
					return new CObjectGroups();
				return m_ObjectGroups;
			}
		}

		public IDeviceInstances SubDevices
		{
			get
			{
				if (m_SubDevices == null)
					m_SubDevices = new CDeviceInstances();
				return m_SubDevices;
			}
		}

		public IDeviceDefinitions SupportedSubDevices
		{
			get { return ((IDeviceDefinition)ObjectDefinition).SupportedSubDevices; }
		}

		public override bool IsDirty
		{
			get { return base.IsDirty || (m_SubDevices != null && m_SubDevices.IsDirty); }
		}

		public override void Clean()
		{
			base.Clean();
			if (m_SubDevices != null)
				m_SubDevices.Clean();
		}
		#endregion
	}

	/// <summary>
	/// Device instances keyed by their primary key (FullObjectID).
	/// </summary>
	internal class CDeviceInstances : CObjectInstances, IDeviceInstances
	{
		public new IDeviceInstance this[int index]
		{
			get { return (IDeviceInstance)GetByIndex(index); }
		}

		public new IDeviceInstance this[string key]
		{
			get { return (IDeviceInstance)base[key]; }
		}

		public bool Contains(IDeviceInstance value)
		{
			return ContainsKey(value.Keys.PrimaryKey);
		}

		public new bool Contains(string key)
		{
			return ContainsKey(key);
		}

		public int IndexOf(IDeviceInstance value)
		{
			return IndexOfKey(value.Keys.PrimaryKey);
		}
	}
}
