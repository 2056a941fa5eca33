/*
 * Holds one CComponentProperty per permission: view, edit, upload, download, persist, componential
 * and database-only. Through IObjectSecurity, callers read and write scopes directly, subject to
 * each property's lock and the FULL/NONE rule. Through IComponentObjectMgr, they get the property
 * objects themselves, for example to lock them. Clone copies every property, including its lock
 * state.
 */
using System;

namespace PanelDefinition
{
	internal class CObjectSecurity : IObjectSecurity, IComponentObjectMgr, ICloneable
	{
		protected CComponentProperty m_Editable;
		protected CComponentProperty m_Viewable;
		protected CComponentProperty m_Uploadable;
		protected CComponentProperty m_Downloadable;
		protected CComponentProperty m_Persistable;
		protected CComponentProperty m_Componential;
		protected CComponentProperty m_IsDatabasePropertyOnly;

		public CObjectSecurity()
		{
			this.Init();
		}
		/// <summary>
		/// Clones each property, so the copy can be changed or locked without affecting the source.
		/// </summary>
		protected CObjectSecurity(CObjectSecurity scope)
		{
			m_Downloadable = (CComponentProperty)scope.m_Downloadable.Clone();
			m_Editable = (CComponentProperty)scope.m_Editable.Clone();
			m_Uploadable = (CComponentProperty)scope.m_Uploadable.Clone();
			m_Viewable = (CComponentProperty)scope.m_Viewable.Clone();
			m_Persistable = (CComponentProperty)scope.m_Persistable.Clone();
			m_Componential = (CComponentProperty)scope.m_Componential.Clone();
			m_IsDatabasePropertyOnly = (CComponentProperty)scope.m_IsDatabasePropertyOnly.Clone();
		}

		/// <summary>
		/// Every property starts as FULL and unlocked.
		/// </summary>
		protected void Init()
		{
			m_Downloadable = new CComponentProperty();
			m_Editable = new CComponentProperty();
			m_Uploadable = new CComponentProperty();
			m_Viewable = new CComponentProperty();
			m_Persistable = new CComponentProperty();
			m_Componential = new CComponentProperty();
			m_IsDatabasePropertyOnly = new CComponentProperty();
		}

		#region IObjectSecurity Members

		public virtual COMPONENT_SCOPE Viewable
		{
			get
			{
				return(m_Viewable.Scope);
			}
			// Writes go through CComponentProperty: PARTIAL throws, and the write is ignored once
			// the property is locked.
			set
			{
				m_Viewable.Scope = value;
			}
		}
		public COMPONENT_SCOPE Editable
		{
			get
			{
				return(m_Editable.Scope);
			}
			set
			{
				m_Editable.Scope = value;
			}
		}
		public virtual COMPONENT_SCOPE Uploadable
		{
			get
			{
				return(m_Uploadable.Scope);
			}
			set
			{
				m_Uploadable.Scope = value;
			}
		}
		public virtual COMPONENT_SCOPE Downloadable
		{
			get
			{
				return(m_Downloadable.Scope);
			}
			set
			{
				m_Downloadable.Scope = value;
			}
		}
		public virtual COMPONENT_SCOPE Persistable
		{
			get
			{
				return(m_Persistable.Scope);
			}
			set
			{
				m_Persistable.Scope = value;
			}
		}
		public virtual COMPONENT_SCOPE Componential
		{
			get
			{
				return(m_Componential.Scope);
			}
			set
			{
				m_Componential.Scope = value;
			}
		}
		public virtual COMPONENT_SCOPE IsDatabasePropertyOnly
		{
			get
			{
				return(m_IsDatabasePropertyOnly.Scope);
			}
			set
			{
				m_IsDatabasePropertyOnly.Scope = value;
			}
		}
		#endregion


		#region IComponentObjectMgr Members
		/// <summary>
		/// Hands out the live property object rather than a copy, so locking it locks this security
		/// object's setting.
		/// </summary>
		IComponentProperty IComponentObjectMgr.Viewable
		{
			get
			{
				return(m_Viewable);
			}
		}
		IComponentProperty IComponentObjectMgr.Editable
		{
			get
			{
				return(m_Editable);
			}
		}
		IComponentProperty IComponentObjectMgr.Uploadable
		{
			get
			{
				return(m_Uploadable);
			}
		}
		IComponentProperty IComponentObjectMgr.Downloadable
		{
			get
			{
				return(m_Downloadable);
			}
		}
		IComponentProperty IComponentObjectMgr.Persistable
		{
			get
			{
				return(m_Persistable);
			}
		}
		IComponentProperty IComponentObjectMgr.Componential
		{
			get
			{
				return(m_Componential);
			}
		}
		IComponentProperty IComponentObjectMgr.IsDatabasePropertyOnly
		{
			get
			{
				return(m_IsDatabasePropertyOnly);
			}
		}
		#endregion

		#region ICloneable Members
		public object Clone()
		{
			return(new CObjectSecurity(this));
		}
		#endregion
		#region Misc Override
		/// <summary>
		/// Lists only the non-default settings: Componential when FULL, the others when NONE, each
		/// comma-prefixed. All defaults give "Componential". Componential FULL with Editable NONE
		/// gives "Componential,NotEditable". Componential NONE with Viewable NONE gives
		/// ",NotViewable".
		/// </summary>
		public override string ToString()
		{
			string sVal = string.Empty;
			if (this.Componential == COMPONENT_SCOPE.FULL)
				sVal += "Componential";
			if (this.Downloadable == COMPONENT_SCOPE.NONE)
				sVal += ",NotDownloadable";
			if (this.Editable == COMPONENT_SCOPE.NONE)
				sVal += ",NotEditable";
			if (this.IsDatabasePropertyOnly == COMPONENT_SCOPE.NONE)
				sVal += ",DbOnly";
			if (this.Persistable == COMPONENT_SCOPE.NONE)
				sVal += ",NotPersitable";
			if (this.Uploadable == COMPONENT_SCOPE.NONE)
				sVal += ",NotUploadable";
			if (this.Viewable == COMPONENT_SCOPE.NONE)
				sVal += ",NotViewable";
			return(sVal);
		}
		#endregion
	}
}
