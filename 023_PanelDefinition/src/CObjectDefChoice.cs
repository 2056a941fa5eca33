/*
 * Builds a choice-type dynamic object definition, whose candidate definitions are picked by
 * attribute match. LoadXml reads a DynamicObjectDef element: object-chooser children add named
 * expression objects to DeterminantalObjects, and CDDAttribute children fill Attributes.
 * FillChoices then scans a supplied definition set and collects into Definitions every entry that
 * carries one of those attributes. The chooser, attribute and definition collections are created
 * on first access by their getters. CreateDynamicObjectManager hands this definition to a
 * CObjectChoice.
 */
using System;
using System.Xml;
namespace PanelDefinition
{
	internal class CObjectDefChoice : CDynamicObjectDef, IObjectDefChoice
	{
		protected IExpressionObjects m_ObjectChooser;
		protected ICDDAttributes m_Attributes;

		#region Constructors
		public CObjectDefChoice()
		{}
		/// <summary>
		/// Init clears the chooser and the attributes before LoadXml, so the lazy getters create
		/// fresh collections as the children are read.
		/// </summary>
		internal CObjectDefChoice(XmlTextReader xmlRdr)
		{
			Init();
			LoadXml(xmlRdr);
		}
		protected CObjectDefChoice(CObjectDefChoice def) : base(def)
		{
			m_ObjectChooser = ((ICloneable)def.m_ObjectChooser).Clone() as IExpressionObjects;
			// Reads through the Attributes property, so a source that never loaded any attributes
			// still gives the copy an empty collection rather than null.
			m_Attributes = ((ICloneable)def.Attributes).Clone() as ICDDAttributes;
		}
		#endregion // Constructors

		#region CObject

		protected override void Init()
		{
			base.Init();
			m_ObjectChooser = null;
			m_Attributes = null;
		}
		#endregion Cobject

		#region CObjectDefinitions
		internal override IObjectDefinitions Definitions
		{
			get 
			{ 
				// Created on first use and reused afterwards, so every choice added by FillChoices
				// lands in the same collection.
				if(m_Definitions == null) m_Definitions = new CDeviceDefinitions(); 
				return m_Definitions;
			}
		}

		#endregion CObjectDefinitions
		#region CDynamicObjectDef
		public override IDynamicObjectManager CreateDynamicObjectManager()
		{
			return new CObjectChoice(this);
		}

		public override IObjectDefinition Definition
		{
			// A choice has no single definition; its candidates are exposed through Choices.
			get{return null;}
		}
		public override IExpressionObjects DeterminantalObjects
		{
			get
			{
				if(m_ObjectChooser == null) m_ObjectChooser = new CExpressionObjects();
				return m_ObjectChooser;
			}
		}
		public override bool IsResolved
		{get{return Definitions.IsResolved;}}

		public override CDynamicObjectDef.DEFTYPE Type
		{get{return DEFTYPE.DEFTYPE_DEVICECHOICE;}}
		#endregion CDynamicObjectDef

		#region IObjectDefChoice
		public ICDDAttributes Attributes
		{
			get 
			{
				if(m_Attributes == null) m_Attributes = new CDDAttributes();
				return m_Attributes;
			}
		} 

		public IExpressionObject ObjectChooser
		{
			// The first object-chooser read by LoadXml, because each one is appended in document
			// order.
			get{return DeterminantalObjects[0];}
		}

		public IObjectDefinitions Choices
		{
			get{ return Definitions;}
		}

		/// <summary>
		/// For each attribute it checks every supplied definition, adds a match once by primary
		/// key, and returns the total size of Definitions, counting earlier fills. Example:
		/// attributes A and B; X has A, Y has A and B, Z has neither; the result is X and Y, and 2
		/// is returned.
		/// </summary>
		public int FillChoices(IObjectDefinitions objs)
		{
			foreach(ICDDAttribute attr in Attributes)
			{
				foreach(IObjectDefinition objDef in objs)
				{
					if(objDef.Attributes.Contains(attr))
					{
						// Without this check, a definition that carries two of the attributes
						// would be added twice.
						if(!Definitions.Contains(objDef))
							((CObjectDefinitions)Definitions).Add(objDef.Keys.PrimaryKey, objDef);
					}
				}
			}
			return Definitions.Count;
		}

		#endregion IObjectDefChoice

		#region XML
		public void LoadXml(XmlTextReader xmlRdr)
		{
			// Parse the current element
			string strElemName = xmlRdr.Name;

			// The reader must sit on a DynamicObjectDef start element; any other node throws
			// before anything is read.
			if((xmlRdr.NodeType != XmlNodeType.Element) || (strElemName != "DynamicObjectDef"))
				throw new XmlNodeHandlerArgumentException(string.Format("{0}.LoadXml",GetType()),xmlRdr);
			//If Device doesn't have an Object List, nothing to do
			if(xmlRdr.IsEmptyElement)
				return;
			// Read and then MoveToContent step past whitespace and comments, so the switch below
			// sees only element names.
			xmlRdr.Read();
			xmlRdr.MoveToContent();
			//Loop until closing node of device element
			while((xmlRdr.NodeType != XmlNodeType.EndElement)||(xmlRdr.Name != strElemName))
			{
				// This is the call back method when an object is discovered
				switch(xmlRdr.Name)
				{
					case "object-chooser":
						LoadXmlObjectChooser(xmlRdr);
						break;
					case "CDDAttribute":
						LoadXmlCDDAttribute(xmlRdr);
						break;
					default:
						// Throw an Exception!
						throw new XmlNodeHandlerInvalidChildNodeException(string.Format("{0}.LoadXml",GetType()),xmlRdr);
				}
				// Advancing after each child keeps the loop moving until it reaches the end tag
				// named strElemName.
				xmlRdr.Read();
				xmlRdr.MoveToContent();
			}
		}

		protected void LoadXmlObjectChooser(XmlTextReader xmlRdr)
		{
			// Only the objectName attribute is used; each chooser is appended, so several
			// object-chooser elements add several objects.
			IExpressionObject expObj = new CExpressionObject(xmlRdr.GetAttribute("objectName"));
			((CExpressionObjects)DeterminantalObjects).Add(expObj);
		}
		protected void LoadXmlCDDAttribute(XmlTextReader xmlRdr)
		{
			// Each attribute is stored under its own Name as its key.
			ICDDAttribute attr = new CDDAttribute(xmlRdr);
			((CDDAttributes)Attributes).Add(attr.Name, attr);
		}
		#endregion // XML
		#region ICloneable

		public override object Clone()
		{
			return 	new CObjectDefChoice(this);
		}
		#endregion
	}
}
