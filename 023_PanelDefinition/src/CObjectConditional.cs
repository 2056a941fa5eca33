/*
 * Manages an object that should exist only while a logical expression evaluates true. Construction
 * clones the definition's object definitions and its creation expression. Resolve binds the
 * expression against the parent instance, subscribes to value changes of each object the
 * expression references, and records those objects as critical, keyed by their primary key. Full
 * names and IDs are the parent's value and this definition's value joined by a dot.
 */
using System;
using System.Text;

namespace PanelDefinition
{
	/// <summary>
	/// Summary description for CObjectConditional.
	/// </summary>
	internal class CObjectConditional : CDynamicObjectManager, IObjectConditional, IResolver
	{
		protected ILogicalExpression m_ShouldExist;

		internal CObjectConditional()
			: base()
		{
			// Init has already run once through the base constructor's virtual call; this call
			// resets the same fields again.
			Init();
		}

		/// <param name="def"></param>
		internal CObjectConditional(IDynamicObjectDef def)
			: base()
		{
			Init();
			CreateFromDefinition(def);
		}

		protected override void Init()
		{
			base.Init();
			m_ShouldExist = null;
		}

		public override IObjectDefinition Definition
		{
			get
			{
				return Definitions[0];
			}
		}

		public override bool ShouldExist
		{
			get
			{
				// When no expression is held, the object should not exist.
				return (m_ShouldExist != null && m_ShouldExist.Evaluate());
			}
		}

		public override string FullObjectName
		{
			get
			{
				// Example: a parent named "Panel1" and a definition named "Loop" give
				// "Panel1.Loop"; without a parent the result is null.
				if (Parent != null)
				{
					StringBuilder str = new StringBuilder();
					str.Append(Parent.FullObjectName);
					str.Append(".");
					str.Append(Definition.ObjectName);
					return str.ToString();
				}
				else
				{
					return null;
				}
			}
		}


		public override string FullObjectID
		{
			get
			{
				if (Parent != null)
				{
					StringBuilder str = new StringBuilder();
					str.Append(Parent.FullObjectID);
					str.Append(".");
					str.Append(Definition.ObjectID);
					return str.ToString();
				}
				else
				{
					return null;
				}
			}
		}

		/// <param name="obj"></param>
		public override bool CreatedObject(IObjectInstance obj)
		{
			// An instance counts as created by this manager when its full ID matches this one's.
			return (obj.FullObjectID == this.FullObjectID);
		}


		public override DEFTYPE Type
		{
			get
			{
				return DEFTYPE.DEFTYPE_CONDITIONAL;
			}
		}

		/// <param name="def"></param>
		protected override void CreateFromDefinition(IDynamicObjectDef def)
		{
			base.CreateFromDefinition(def);

			//clone & store the expression
			ICloneable cloneable = (ICloneable)(def as IObjectDefConditional).CreationExpression;
			// The `as` cast gives null for definitions that are not IObjectDefConditional, so
			// reading CreationExpression then throws NullReferenceException.
			m_ShouldExist = (ILogicalExpression)cloneable.Clone();
		}

		#region IResolver Members

		/// <summary>
		/// Binding is attempted only when a parent is set. Every successful call adds another
		/// subscription for each referenced object.
		/// </summary>
		bool IResolver.Resolve()
		{
			//attempt to resolve should exist object
			if(Parent != null && ((IExpressionResolver)m_ShouldExist).Resolve(this.Parent))
			{
				foreach(IExpressionObject obj in (IExpressionObjects)m_ShouldExist)
				{
					obj.Obj.ValueChangedEvent += new ValueChangedEventHandler(this.DeterminantalObjectChanged);
				
				
					// Keying by primary key stores an object referenced more than once in the
					// expression only one time.
					if(!((CObjectInstances)CriticalObjects).ContainsKey(obj.Obj.Keys.PrimaryKey))
					{
						((CObjectInstances)CriticalObjects).Add(obj.Obj.Keys.PrimaryKey, obj.Obj);
					}
				}
			}
			// The result comes from IsResolved, not from the binding attempt above.
			return ((IResolver)this).IsResolved;
		}

		bool IResolver.IsResolved
		{
			get
			{
				return (Parent != null && ((IExpressionResolver)m_ShouldExist).IsResolved);
			}
		}
		#endregion

	}
}
