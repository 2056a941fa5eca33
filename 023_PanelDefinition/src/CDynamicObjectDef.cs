/*
 * A base for dynamic object definitions. Definition, Type, IsResolved, DeterminantalObjects, Clone
 * and CreateDynamicObjectManager all throw CMustOverrideException here, so a usable definition has
 * to come from a derived class. It holds a lazily created collection of object definitions, which
 * the copy constructor fills with a clone of the source's collection. ResolveWithTypes passes
 * resolution on to the single Definition.
 */
using System;

namespace PanelDefinition
{
	/// <summary>
	/// Summary description for CDynamicObjectDef.
	/// </summary>
	internal class CDynamicObjectDef : IDynamicObjectDef
	{
		/// <summary>
		/// The kinds of dynamic definitions, valued as PanelDefinition.DEFTYPE.
		/// </summary>
		public enum DEFTYPE
		{
			/// <summary>
			/// The values mirror PanelDefinition.DEFTYPE, so the interface property can cast
			/// between the two enums.
			/// </summary>
			DEFTYPE_CONDITIONAL = PanelDefinition.DEFTYPE.DEFTYPE_CONDITIONAL,
			DEFTYPE_DEVICECHOICE = PanelDefinition.DEFTYPE.DEFTYPE_DEVICECHOICE
		}

		PanelDefinition.DEFTYPE IDynamicObjectDef.Type
		{
			get { return (PanelDefinition.DEFTYPE)Type; }
		}

		protected IObjectDefinitions m_Definitions;

		public CDynamicObjectDef()
			: base()
		{
			Init();
		}

		protected CDynamicObjectDef(CDynamicObjectDef def)
			: base()
		{
			Init();

			// Reading def.Definitions creates an empty collection on the source if it had none,
			// and that collection is then cloned.
			ICloneable cloneable = (ICloneable)def.Definitions;
			m_Definitions = (IObjectDefinitions) cloneable.Clone();
		}

		protected virtual void Init()
		{
			m_Definitions = null;
		}

		public virtual IDynamicObjectManager CreateDynamicObjectManager()
		{
			throw new CMustOverrideException(string.Format("{0}.CreateDynamicObjectManager()", GetType()));
		}

		public virtual IObjectDefinition Definition
		{
			get
			{
				throw new CMustOverrideException(string.Format("{0}.Definition", GetType()));
			}
		}



		public virtual IExpressionObjects DeterminantalObjects
		{
			get
			{
				throw new CMustOverrideException(string.Format("{0}.DeterminantalObjects", GetType()));
			}
		}

		public virtual bool IsResolved
		{
			get
			{
				throw new CMustOverrideException(string.Format("{0}.IsResolved", GetType()));
			}
		}

		public virtual DEFTYPE Type
		{
			get
			{
				throw new CMustOverrideException(string.Format("{0}.Type", GetType()));
			}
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

		/// <param name="objTypes"></param>
		public bool ResolveWithTypes(CObjectTypes objTypes)
		{
			// A null Definition counts as resolved. Unless a derived class overrides Definition,
			// the getter throws before any resolution happens.
			return(Definition == null || ((CObjectDefinition)Definition).ResolveWithTypes(objTypes));
		}


		public virtual object Clone()
		{
			throw new CMustOverrideException(string.Format("{0}.Clone()", GetType()));
		}

	}
}
