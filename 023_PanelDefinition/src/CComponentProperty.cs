/*
 * Holds the scope of one permission together with a lock flag. Once Lock has been called, writes
 * to Scope are silently dropped. While the property is unlocked, only FULL or NONE can be
 * assigned.
 */
using System;

namespace PanelDefinition
{
	internal class CComponentProperty : IComponentProperty
	{
		protected COMPONENT_SCOPE m_Scope;
		protected bool m_Locked;
		public CComponentProperty()
		{
			m_Scope = COMPONENT_SCOPE.FULL;
			m_Locked = false;
		}
		/// <summary>
		/// Copy constructor used by Clone. It copies the lock flag as well as the scope, so a clone
		/// of a locked property is also locked.
		/// </summary>
		protected CComponentProperty(CComponentProperty action)
		{
			m_Scope = action.m_Scope;
			m_Locked = action.m_Locked;
		}

		#region IComponentProperty Members
		public COMPONENT_SCOPE Scope
		{
			get
			{
				return(m_Scope);
			}
			set
			{
				// A locked property drops the assignment without throwing, so the caller gets no
				// sign that the value was kept.
				if (this.IsLocked == false)
				{
					if (value == COMPONENT_SCOPE.NONE || value == COMPONENT_SCOPE.FULL)
					{
						m_Scope = value;
						return;
					}
					throw(new ArgumentOutOfRangeException("COMPONENT_SCOPE must be SET to FULL or NONE (PARTIAL not allowed)"));
				}
			}
		}
		public bool IsLocked
		{
			get
			{
				return(m_Locked);
			}
		}
		public void Lock()
		{
			m_Locked = true;
		}
		#endregion

		#region ICloneable Members
		public object Clone()
		{
			return(new CComponentProperty(this));
		}
		#endregion
	}
}
