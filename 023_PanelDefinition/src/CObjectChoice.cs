/*
 * Manages a choice between device definitions, where the selected definition is picked by the
 * string value of an expression object (the chooser) resolved against the parent. Construction
 * from a choice definition clones the chooser. Resolving hooks the chooser's value-change event,
 * so each change runs the base change handling and then records the current definition's full ID
 * as the previous one. Definition, ShouldExist and the full name and ID are recomputed from the
 * chooser's value on every read. CreateObject builds, resolves and fills a device instance for the
 * current definition.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace PanelDefinition
{
	/// <summary>
	/// CObjectChoice 
	/// </summary>
	internal class CObjectChoice : CDynamicObjectManager, IObjectChoice, IResolver
	{
		#region Data Members

		IExpressionObject m_ObjectChooser;
		string m_PreviousDefinitionID;

		#endregion

		#region Constructor(s) and Destructor
		internal CObjectChoice()
		{}

		internal CObjectChoice(IDynamicObjectDef def)
			:base(def)
		{}
		#endregion

		#region stuff that affects data members

		/// <summary>
		/// Clears the chooser and the previous ID after the base reset.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			m_ObjectChooser = null;
			m_PreviousDefinitionID = null;
		}

		/// <summary>
		/// Creates an empty CDeviceDefinitions on first read; Choices returns this same collection.
		/// </summary>
		internal override IObjectDefinitions Definitions
		{
			get
			{
				if (m_Definitions == null)
					m_Definitions = new CDeviceDefinitions();
				return m_Definitions;
			}
		}

		protected IExpressionObject ObjectChooser 
		{ 
			get
			{ return m_ObjectChooser; }
			set
			{ m_ObjectChooser = value; }
		}

		#endregion

		#region properties

		/// <summary>
		/// Needs a non-null chooser. A null or empty chooser value, or the placeholder ????, gives
		/// null with no lookup. A value not found in Definitions is written to the trace and also
		/// gives null.
		/// </summary>
		public override IObjectDefinition Definition
		{
			get
			{
				IObjectDefinition	objDef =	null;
				if (!string.IsNullOrEmpty((string)ObjectChooser.Obj.Value))
				{
					if ((string)ObjectChooser.Obj.Value != "????")
					{
						objDef = Definitions[(string)ObjectChooser.Obj.Value];
						if (objDef == null)
						{
							Trace.WriteLine(string.Format("\nInvalid choice : {0}\nFrom : {1} \nProperty : {2}.get_Definition\n\n" , 
								(string)ObjectChooser.Obj.Value, ObjectChooser.Obj.FullObjectName, GetType()));
						}
					}
				}
				return objDef;
			}
		}

		public override bool ShouldExist
		{
			get
			{ return Definition != null; }
		}

		/// <summary>
		/// Joins the parent's full name and the current definition's object name with a dot, so
		/// Panel and Dev1 give Panel.Dev1. Returns null when either the parent or the current
		/// definition is missing.
		/// </summary>
		public override string FullObjectName
		{
			get
			{
				if (Parent != null && Definition != null)
				{
					StringBuilder	sb =	new StringBuilder();
					sb.Append(Parent.FullObjectName);
					sb.Append(".");
					sb.Append(Definition.ObjectName);
					return sb.ToString();
				}
				else
					return null;
			}
		}

		public override string FullObjectID
		{
			get
			{
				if (Parent != null && Definition != null)
				{
					StringBuilder	sb =	new StringBuilder();
					sb.Append(Parent.FullObjectID);
					sb.Append(".");
					sb.Append(Definition.ObjectID);
					return sb.ToString();
				}
				else
					return null;
			}
		}
		#endregion

		#region stuff that does stuff

		/// <summary>
		/// Matches against every choice, not only the selected one, comparing the instance's full
		/// ID with the parent ID plus the choice's ObjectID. With no parent, each built ID is null.
		/// </summary>
		public override bool CreatedObject(IObjectInstance obj)
		{
			foreach (IObjectDefinition def in Choices)
			{
				if (obj.FullObjectID == GetFullObjectID(def))
					return true;
			}
			return false;
		}

		protected string GetFullObjectID(IObjectDefinition def)
		{
			if (Parent != null)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(Parent.FullObjectID);
				sb.Append(".");
				sb.Append(def.ObjectID);
				return sb.ToString();
			}
			else
				return null;
		}

		protected override void DeterminantalObjectChanged(object sender, IValueChangedEventArgs e)
		{
			OnDynamicObjectChanged();
		}
		
		/// <summary>
		/// Base handling runs first. Then the current definition's full ID is stored, or null when
		/// nothing is chosen, for use by PreviousDefinition and PreviousFullObjectID.
		/// </summary>
		protected override void OnDynamicObjectChanged()
		{
			base.OnDynamicObjectChanged();
			if (Definition != null)
				m_PreviousDefinitionID = Definition.FullObjectID;
			else
				m_PreviousDefinitionID = null;
		}

		#endregion

		#region IDynamicObjectManager Members

		public override DEFTYPE Type
		{
			get
			{ return DEFTYPE.DEFTYPE_DEVICECHOICE; }
		}

		#endregion

		#region IObjectChoice Members

		/// <summary>
		/// Looks the stored ID up in Definitions. A stored ID with no match throws
		/// ArgumentException, while no stored ID returns null.
		/// </summary>
		public IObjectDefinition PreviousDefinition
		{
			get 
			{
				IObjectDefinition	objDef =	null;
				if (m_PreviousDefinitionID != null)
				{
					objDef = Definitions[m_PreviousDefinitionID];
					if (objDef == null)
						throw new ArgumentException(string.Format("Invalid choice : {0}\nProperty {1}.get_PreviousDefinition\n\n" , 
								ObjectChooser.Obj.FullObjectName, GetType()));
				}
				return objDef;
			}
		}

		public string PreviousFullObjectID
		{
			get
			{
				if (Parent != null && m_PreviousDefinitionID != null)
				{
					StringBuilder	sb =	new StringBuilder();
					sb.Append(Parent.FullObjectID);
					sb.Append(".");
					sb.Append(m_PreviousDefinitionID);
					return sb.ToString();
				}
				else
					return null;
			}
		}

		public IObjectDefinitions Choices
		{
			get
			{ return Definitions; }
		}
		#endregion

		#region from CDynamicObjectManager

		/// <summary>
		/// The definition must be an IObjectDefChoice whose chooser implements ICloneable and
		/// clones to an IExpressionObject, or a cast throws. The previous ID starts as null.
		/// </summary>
		protected override void CreateFromDefinition(IDynamicObjectDef def)
		{
			base.CreateFromDefinition(def);
			
			IObjectDefChoice choice = (IObjectDefChoice)def;

			m_ObjectChooser = (IExpressionObject)((ICloneable)choice.ObjectChooser).Clone();
			m_PreviousDefinitionID	=	null;

		}
		#endregion

		#region Resolver
		/// <summary>
		/// The new instance is resolved before its defaults are set; the time taken is written to
		/// the trace.
		/// </summary>
		public IObjectInstance CreateObject()
		{
			DateTime	startTime = DateTime.Now;
			CDeviceInstance myObj = new CDeviceInstance((IPanelDefinition)Definition, Parent);

			((IResolver)myObj).Resolve();

			myObj.SetDefaultValues(true);

			TimeSpan elapsed = DateTime.Now-startTime;
			Trace.WriteLine(string.Format("Time to Create Instance {0} : {1}", myObj.FullObjectName, elapsed.ToString()));
			return myObj;
		}
		#endregion

		#region IResolver Members

		/// <summary>
		/// Does nothing when there is no parent. When the chooser resolves, its value-change event
		/// is hooked and the chooser's object is registered in CriticalObjects under its primary
		/// key, unless that key is already there.
		/// </summary>
		bool IResolver.Resolve()
		{
			if (Parent != null)
			{
				if (((CExpressionObject)ObjectChooser).Resolve(Parent))
				{	
					ObjectChooser.Obj.ValueChangedEvent += new ValueChangedEventHandler(DeterminantalObjectChanged);

					if (!((CObjectInstances)CriticalObjects).ContainsKey(ObjectChooser.Obj.Keys.PrimaryKey))
						((CObjectInstances)CriticalObjects).Add(ObjectChooser.Obj.Keys.PrimaryKey, ObjectChooser.Obj);
				}
			}
			return ((IResolver)this).IsResolved;
		}

		/// <summary>
		/// True only when there is a parent, a chooser, at least one definition and at least one
		/// critical object, and both the definitions and the chooser are resolved.
		/// </summary>
		bool IResolver.IsResolved
		{
			get
			{ 
				if (Parent != null && ObjectChooser != null && Definitions.Count > 0 && CriticalObjects.Count > 0)
				{
					if (Definitions.IsResolved && ObjectChooser.IsResolved)
						return true;
					else
						return false;
				}
				return false;
			}
		}
		#endregion
	}


}
