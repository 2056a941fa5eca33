/*
 * A base for runtime managers of dynamic objects, each created from a dynamic definition by
 * cloning that definition's collection of object definitions. It holds a parent instance and a
 * lazily created set of critical objects. When a determinantal object's value changes, it raises
 * DynamicObjectChangedEvent through DeterminantalObjectChanged. Definition, ShouldExist,
 * FullObjectName, FullObjectID, CreatedObject, Type and the IResolver members throw
 * CMustOverrideException here and are left to derived classes.
 */
using System;

namespace PanelDefinition
{
	/// <summary>
	/// Summary description for CDynamicObjectManager.
	/// </summary>
	internal class CDynamicObjectManager : IDynamicObjectManager, IResolver
	{
		protected IObjectInstance m_Parent;

		protected IObjectDefinitions m_Definitions;

		/// <summary>
		/// Created on the first CriticalObjects read; derived classes add the instances the manager
		/// depends on.
		/// </summary>
		internal CObjectInstances m_CriticalObjects;

		internal CDynamicObjectManager()
			: base()
		{
			Init();
		}

		internal CDynamicObjectManager(IDynamicObjectDef def)
			: base()
		{
			Init();
			// Init runs first, so the cloned definitions are not reset afterwards.
			CreateFromDefinition(def);
		}

		protected virtual void Init()
		{
			m_Parent = null;
			m_Definitions = null;
			m_CriticalObjects = null;
		}

		internal virtual IObjectDefinitions Definitions
		{
			get
			{
				if (m_Definitions == null)
				{
					m_Definitions = new CObjectDefinitions();
				}
				return m_Definitions;
			}
		}

		public event DynamicObjectChangedEventHandler DynamicObjectChangedEvent;

		protected virtual void OnDynamicObjectChanged()
		{
			// With no subscribers, nothing is raised.
			if(DynamicObjectChangedEvent != null)
			{
				DynamicObjectChangedEvent(this, new DynamicObjectChangedEventArgs(this));
			}
		}

		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void DeterminantalObjectChanged(object sender, IValueChangedEventArgs e)
		{
			OnDynamicObjectChanged();
		}

		public virtual IObjectDefinition Definition
		{
			get
			{
				throw new CMustOverrideException(string.Format("{0}.Definition", GetType()));
			}
		}

		public virtual bool ShouldExist
		{
			get
			{
				throw new CMustOverrideException(string.Format("{0}.ShouldExist", GetType()));
			}
		}

		public IObjectInstance Parent
		{
			get{ return m_Parent; }
			set{ m_Parent = value; }
		}


		public virtual string FullObjectName
		{
			get
			{
				throw new CMustOverrideException(string.Format("{0}.FullObjectName", GetType()));
			}
		}


		public virtual string FullObjectID
		{
			get
			{
				throw new CMustOverrideException(string.Format("{0}.FullObjectID", GetType()));
			}
		}


		public IObjectInstances CriticalObjects
		{
			get
			{
				if(m_CriticalObjects == null)
				{
					m_CriticalObjects = new CObjectInstances();
				}
				return m_CriticalObjects;
			}
		}

		public virtual bool CreatedObject(IObjectInstance obj)
		{
			throw new CMustOverrideException(string.Format("{0}.CreatedObject", GetType()));
		}


		public virtual DEFTYPE Type
		{
			get
			{
				throw new CMustOverrideException(string.Format("{0}.Type", GetType()));
			}
		}

		protected virtual void CreateFromDefinition(IDynamicObjectDef def)
		{
			// The cast throws for IDynamicObjectDef implementations other than CDynamicObjectDef.
			// Reading Definitions creates an empty collection on the source if it had none.
			ICloneable cloneable = (ICloneable)((CDynamicObjectDef)def).Definitions;
			m_Definitions = (IObjectDefinitions) cloneable.Clone();
			// The parent is cleared, so it must be assigned before the manager can resolve.
			m_Parent = null;
		}

		#region IResolver Members

		bool IResolver.Resolve()
		{
			throw new CMustOverrideException(string.Format("{0}.Resolve", GetType()));
		}

		bool IResolver.IsResolved
		{
			get
			{
				throw new CMustOverrideException(string.Format("{0}.IsResolved", GetType()));
			}
		}


		#endregion

		#region DynamicObjectChangedEventArgs
		public class DynamicObjectChangedEventArgs : System.EventArgs, IDynamicObjectChangedEventArgs
		{
			protected IDynamicObjectManager m_ChangedObject;

			/// <param name="obj"></param>
			public DynamicObjectChangedEventArgs(IDynamicObjectManager obj)
			{
				m_ChangedObject = obj;
			}

			public IDynamicObjectManager ChangedObject
			{
				get{ return m_ChangedObject; }
			}

		}


		#endregion

	}
}
