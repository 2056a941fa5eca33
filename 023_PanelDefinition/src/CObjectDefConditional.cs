/*
 * Builds a dynamic object definition whose object is created only when a logical expression holds.
 * LoadXml reads the children of a DynamicObjectDef element. ObjectDefinition children are added to
 * Definitions under their FullObjectID. An or-all or object-value-equals child becomes the
 * creation expression, and a later one replaces an earlier one. DeterminantalObjects reuses that
 * expression as its object list, and CreateDynamicObjectManager hands this definition to a
 * CObjectConditional.
 */
using System;
using System.Xml;
namespace PanelDefinition
{
	internal class CObjectDefConditional :CDynamicObjectDef, IObjectDefConditional
	{
		protected ILogicalExpression m_CreationExpression;
		#region Constructors
		public CObjectDefConditional()
		{}

		protected CObjectDefConditional(CObjectDefConditional def) : base(def)
		{
			// The creation expression is copied through ICloneable, so it must implement that
			// interface.
			ICloneable clone = (ICloneable)def.CreationExpression;
			m_CreationExpression = (ILogicalExpression)clone.Clone();
		}
		internal CObjectDefConditional(XmlTextReader xmlRdr)
		{
			Init();
			LoadXml(xmlRdr);
		}
		#endregion // Constructors

		#region CObject
		protected override void Init()
		{
			base.Init();
			this.m_CreationExpression = null;
		}
		#endregion Cobject

		#region CDynamicObjectDef
		public override IDynamicObjectManager CreateDynamicObjectManager()
		{
			return new CObjectConditional(this);
		}

		public override IObjectDefinition Definition
		{
			// The conditional stands for its first loaded definition, in load order.
			get{return ((IDefinitions)Definitions)[0];}
		}

		public override IExpressionObjects DeterminantalObjects
		{
			// The same expression instance serves as the object list; it must also implement
			// IExpressionObjects, or the cast throws InvalidCastException.
			get { return (IExpressionObjects)CreationExpression;}
		}

		/// <summary>
		/// An empty definition list counts as unresolved, so a conditional with no ObjectDefinition
		/// child never resolves.
		/// </summary>
		public override bool IsResolved
		{get{return (Definitions.Count > 0 && Definitions.IsResolved);}}

		public override CDynamicObjectDef.DEFTYPE Type
		{get{return DEFTYPE.DEFTYPE_CONDITIONAL;}}
		#endregion CDynamicObjectDef

		#region IObjectDefConditional
		public ILogicalExpression CreationExpression
		{
			get{return m_CreationExpression;}
		}
		#endregion // IObjectDefConditional
		#region XML

		public virtual void LoadXml(XmlTextReader xmlRdr)
		{
			// Parse the current element
			string strElemName = xmlRdr.Name;

			// Any node other than a DynamicObjectDef start element throws at once.
			if((xmlRdr.NodeType != XmlNodeType.Element) || (strElemName != "DynamicObjectDef"))
				throw new XmlNodeHandlerArgumentException(string.Format("{0}.LoadXml",GetType()),xmlRdr);
			//If Device doesn't have an Object List, nothing to do
			if(xmlRdr.IsEmptyElement)
				return;
			xmlRdr.Read();
			xmlRdr.MoveToContent();
			//Loop until closing node of device element
			while((xmlRdr.NodeType != XmlNodeType.EndElement)||(xmlRdr.Name != strElemName))
			{
				// This is the call back method when an object is discovered
				switch(xmlRdr.Name)
				{
					case "ObjectDefinition":
						LoadXmlObjectDefinition(xmlRdr);
						break;
					case "or-all":
						LoadXmlExpressionOrAll(xmlRdr);
						break;
					case "object-value-equals":
						LoadXmlExpressionSimpleValueEquals(xmlRdr);
						break;
					default:
						// Throw an Exception!
						throw new XmlNodeHandlerInvalidChildNodeException(string.Format("{0}.LoadXml",GetType()),xmlRdr);
				}
				xmlRdr.Read();
				xmlRdr.MoveToContent();
			}
		}

		protected void LoadXmlObjectDefinition(XmlTextReader xmlRdr)
		{
			// The loader builds the definition from the current element, and it is keyed by its
			// FullObjectID.
			CObjectDefinition objDef = CObjectDefinitionLoader.LoadObjectDefinition(xmlRdr);
			((CObjectDefinitions)Definitions).Add(objDef.FullObjectID,objDef);
		}

		protected void LoadXmlExpressionOrAll(XmlTextReader xmlRdr)
		{
			// Assigning here replaces any earlier expression, so only the last expression element
			// in the XML is kept.
			m_CreationExpression = new CExpression_OrAll(xmlRdr);
		}

		protected void LoadXmlExpressionSimpleValueEquals(XmlTextReader xmlRdr)
		{
			m_CreationExpression = new CExpression_SimpleValueEquals(xmlRdr);
		}
		#endregion // XML
		#region ICloneable
		public override object Clone()
		{
			return new CObjectDefConditional(this);
		}
		#endregion
	}
}
