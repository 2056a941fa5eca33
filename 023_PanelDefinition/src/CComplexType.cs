using System;
using System.Xml;
using System.Diagnostics;

namespace PanelDefinition
{
	/// <summary>
	/// Type whose members are named object definitions and dynamic object generators read from a
	/// ComplexObjectType element.
	/// </summary>
	internal class CComplexType : CObjectType , IComplexType
	{
		public CComplexType()
		{
			m_Children = null;
			m_Descendents= null;
			m_Resolved= false;
		}
		public IObjectDefinitions Children
		{
			get {return m_Children;}
		}
		public IDynamicObjectDefs DynamicObjectGenerators
		{
			get {return m_DynamicObjectGenerators;}
		}
		public virtual void LoadXml(XmlTextReader xmlRdr)
		{
			LoadXmlComplexType(xmlRdr);
		}

		protected virtual void LoadXmlComplexType(XmlTextReader xmlRdr)
		{
			string sName = xmlRdr.Name;

			// The reader must be positioned on the ComplexObjectType start element.
			if ( ( xmlRdr.NodeType != XmlNodeType.Element ) || ( sName!="ComplexObjectType" ) )
			{
				throw new XmlNodeHandlerArgumentException(GetType()+".LoadXml",xmlRdr);
			}
			
			LoadXmlAttributes(xmlRdr);

			// Move to content
			if (!xmlRdr.IsEmptyElement)
			{
				// For an empty element the reader stays on the start element, which is its own
				// last node, and there is no content to parse.
				xmlRdr.Read(); xmlRdr.MoveToContent();
			}
			else
			{
				return;
			}

			// LoadChildren all these nodes until the end element that matches this element
			while(!((xmlRdr.NodeType == XmlNodeType.EndElement)&&(xmlRdr.Name==sName)))
			{
				switch(xmlRdr.Name)
				{
					case "ObjectDefinition":
						LoadXmlObjectDefinition(xmlRdr);
						break;
					case "DynamicObjectDef":
						LoadXmlDynamicObjectDef(xmlRdr);
						break;
					default:
						throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlComplexType",xmlRdr);
				}
				// Each child loader is expected to leave the reader on its own last node, so this
				// read moves to the next sibling.
				xmlRdr.Read(); xmlRdr.MoveToContent();
			}
		}

		protected void LoadXmlAttributes(XmlTextReader xmlRdr)
		{
			m_TypeName = xmlRdr.GetAttribute("typeName");
		}

		protected void LoadXmlObjectDefinition(XmlTextReader xmlRdr)
		{
			CObjectDefinition objDef;
			
			// Create the objectdefinition
			objDef = CObjectDefinitionLoader.LoadObjectDefinition(xmlRdr);
			
			if (m_Children == null)
			{
				m_Children = new CObjectDefinitions();
			}

			// Add it to the list.
			m_Children.Add(objDef.Keys.PrimaryKey, objDef );
		}
		
		protected void LoadXmlDynamicObjectDef(XmlTextReader xmlRdr)
		{
			IDynamicObjectDef dif;
			
			// Create the dynamicobjectdef
			dif = CDynamicObjectDefLoader.LoadDefinition(xmlRdr);
			
			if (m_DynamicObjectGenerators == null)
			{
				m_DynamicObjectGenerators = new CDynamicObjectDefs();
			}

			// Add it to the list.
			m_DynamicObjectGenerators.Add(dif);
		}
		
		/// <summary>
		/// Resolves each unresolved child against objTypes and binds it and its whole subtree as
		/// descendents. Children may be null when the type has no object definitions.
		/// </summary>
		public bool ResolveChildObjectDefinitions(CObjectTypes objTypes)
		{
			Trace.Indent();

			if (!this.IsResolved)
			{
				// Resolve child object names/Ids with the child object defintions
				// using the type system provided.
				if (Children != null)
				foreach (CObjectDefinition objDef in Children)
				{
					if ( ! objDef.IsResolved )
					{
						if (objDef.ResolveWithTypes(objTypes) )
						{							
							// Add the parent and all of its children to the list of descendents
							BindDescendent(objDef);
						}
					}
				}

				if (DynamicObjectGenerators != null)
				{
					foreach (CDynamicObjectDef dynObjDef in DynamicObjectGenerators)
					{
						dynObjDef.ResolveWithTypes(objTypes);
					}
				}

				this.m_Resolved = CalculateIfResolved();
			}
			Trace.Unindent();

			return this.IsResolved;
		}

		protected void BindDescendents(IObjectDefinition iObjectDef)
		{
			if (iObjectDef.Children != null)
			{
				foreach (IObjectDefinition childdef in iObjectDef.Children)
				{
					BindDescendent(childdef);
				}
			} 
		}

		// BindDescendent : This function is intended to propogate an objDefs descendents up the parent stack.
		//		Technique : throw an exception if an name is dupicated.
		protected virtual void BindDescendent(IObjectDefinition descendent)
		{
			Trace.Indent();
			// Add this child definition to list of descendents if one can be found
			if (m_Descendents == null)
			{
				m_Descendents = new CObjectDefinitions();
			}
			if (!m_Descendents.Contains(descendent.Keys.PrimaryKey))
			{
				m_Descendents.Add(descendent.Keys.PrimaryKey,descendent);
			}
			else
			{
				throw new CTraceException(string.Format("Descendent already exists:{0} IN {1}",descendent.FullObjectName,TypeName));
			}

			// send this descendent up the chain by adding it to its ancestors descendent lists
			BindDescendents(descendent);
			
			Trace.Unindent();
		}

		internal virtual bool CalculateIfResolved()
		{
			// A type with no ObjectDefinition children has nothing of its own to resolve.
			return ((m_Children == null) || m_Children.IsResolved) && ((DynamicObjectGenerators == null) || DynamicObjectGenerators.IsResolved);
		}

		public override METATYPE MetaType
		{
			get
			{
				return METATYPE.METATYPE_COMPLEX;
			}
		}

		protected CObjectDefinitions m_Children;
		protected CObjectDefinitions m_Descendents;
		protected CDynamicObjectDefs m_DynamicObjectGenerators;
	}


	internal class CComplexTypes : CObjectTypes, IComplexTypes
	{
		public override void LoadXml(XmlTextReader xmlRdr)
		{
			LoadXmlComplexTypes(xmlRdr);
		}

		protected void LoadXmlComplexTypes(XmlTextReader xmlRdr)
		{
			string sElementName = xmlRdr.Name;
			if (xmlRdr.IsEmptyElement)
				return;

			// Move to content
			xmlRdr.Read(); xmlRdr.MoveToContent();
		
			while ( ( xmlRdr.NodeType != XmlNodeType.EndElement ) || ( xmlRdr.Name != sElementName ) )
			{
				switch (xmlRdr.Name)
				{
					case "ComplexObjectType":
						LoadXmlComplexType(xmlRdr);
						break;
					default:
						throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlComplexTypes",xmlRdr);
				}
				xmlRdr.Read(); xmlRdr.MoveToContent();
			}
		}

		protected void LoadXmlComplexType(XmlTextReader xmlRdr)
		{
			CComplexType type = new CComplexType();
			type.LoadXml(xmlRdr);
			// Types are keyed by their typeName attribute.
			this.Add(type.TypeName, type);
		}
	}
}
