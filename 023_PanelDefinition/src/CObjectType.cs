/*
 * Base for object types. It holds a type name and a resolved flag that only derived classes can
 * set, and its MetaType throws unless a derived class overrides it.
 */
namespace PanelDefinition
{
	internal class CObjectType : IObjectType
	{
		protected string m_TypeName;
		protected bool m_Resolved;

		public CObjectType()
		{
			m_Resolved = false;
		}

		#region IObjectType Members
		public virtual bool IsResolved
		{
			get
			{
				return(m_Resolved);
			}
		}
		
		public string TypeName
		{
			get
			{
				return(m_TypeName);
			}
		}
		public virtual METATYPE MetaType
		{
			get
			{
				throw(new CTraceException("CObjectType.MetaType must be overriden in a derived class"));
			}
		}
		#endregion
	}
}
