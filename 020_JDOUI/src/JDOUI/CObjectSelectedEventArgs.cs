/*
 * Selection event data that holds either one object instance or a collection of them. Each
 * constructor sets the other field to null, so a reader must check which property is set.
 */
using System;
using PanelDefinition;

namespace JDOUI.JDOUI
{
	public class CObjectSelectedEventArgs : EventArgs
	{
		
		protected IObjectInstance m_ObjectInstance;
		
		protected IObjectInstances m_ObjectInstances;
		
		public CObjectSelectedEventArgs(IObjectInstance obj)
		{
			this.m_ObjectInstance = obj;
			this.m_ObjectInstances = null;
		}
		
		public CObjectSelectedEventArgs(IObjectInstances objs)
		{
			this.m_ObjectInstances = objs;
			this.m_ObjectInstance = null;
		}
		
		public IObjectInstance ObjectInstance
		{
			get
			{
				return this.m_ObjectInstance;
			}
		}
		
		public IObjectInstances ObjectInstances
		{
			get
			{
				return this.m_ObjectInstances;
			}
		}
	}
}
