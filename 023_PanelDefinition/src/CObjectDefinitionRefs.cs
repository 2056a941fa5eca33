/*
 * Holds object-definition references read from XML, each stored under its RefName. IsResolved is
 * true only when every reference reports itself resolved. ResolveReferences asks each reference to
 * resolve against a supplied definition collection, and skips the pass when all are already
 * resolved. Clone builds a new collection that holds a clone of each reference.
 */
using System;
using System.Xml;

namespace PanelDefinition
{
	internal class CObjectDefinitionRefs : CObjectDefinitions, ICloneable
	{

		public CObjectDefinitionRefs():base()
		{
		}

		/// <summary>
		/// Copies nothing from the source; Clone fills the new collection itself.
		/// </summary>
		protected CObjectDefinitionRefs(CObjectDefinitionRefs cObjRef):base()
		{
						
		}


		#region IObjectDefinitions overrides
		public override bool IsResolved
		{
			get
			{
				foreach(CObjectDefinitionRef objDef in this)
				{
					if (!objDef.IsResolved)
						return false;
				}

				return true;
			}
		}

		#endregion

		#region xml members
		public override void LoadXml(XmlTextReader xmlRdr)
		{
			LoadXmlObjectDefinitionRefs(xmlRdr);
		}

		/// <summary>
		/// The reader must sit on the container element. Each pass loads one ObjectDefinitionRef
		/// child and then advances, so the loop ends on the container's end tag. Any other child
		/// name throws.
		/// </summary>
		protected void LoadXmlObjectDefinitionRefs(XmlTextReader xmlRdr)
		{
			string parentName = xmlRdr.Name;
			
			xmlRdr.Read();
			xmlRdr.MoveToContent();

			while ( !(xmlRdr.NodeType == XmlNodeType.EndElement && xmlRdr.Name == parentName) )
			{
				switch ( xmlRdr.Name )
				{

					case "ObjectDefinitionRef":
						LoadXmlObjectDefinitionRef(xmlRdr);
						break;

					default:
						throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlObjectDefinitionRefs", xmlRdr);

				}

				xmlRdr.Read();
				xmlRdr.MoveToContent();
			};

		}

		protected void LoadXmlObjectDefinitionRef(XmlTextReader xmlRdr)
		{
			CObjectDefinitionRef objDefRef;

			objDefRef = new CObjectDefinitionRef();
			objDefRef.LoadXml(xmlRdr);
			this.Add(objDefRef.RefName, objDefRef);
		}


		#endregion

		public bool ResolveReferences(CObjectDefinitions objectDefinitions)
		{
			if (!this.IsResolved)
			{
				foreach (CObjectDefinitionRef objDefRef in this)
				{
					objDefRef.ResolveReference(objectDefinitions);
				}
			}
			// Re-evaluated after the pass, so a reference that could not be resolved makes the
			// result false.
			return IsResolved;
		}



		public object Clone()
		{
			CObjectDefinitionRefs objDefRefs = new CObjectDefinitionRefs(this);
			// Makes sure the new collection starts empty before the cloned references are added
			// under their RefName.
			objDefRefs.Clear();
			CObjectDefinitionRef objDefRef;
			foreach (CObjectDefinitionRef obj in this)
			{
				objDefRef = (CObjectDefinitionRef)obj.Clone();
				objDefRefs.Add(objDefRef.RefName, objDefRef);
			}

			return objDefRefs;
		}
	}
}
