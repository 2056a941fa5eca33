/*
 * Reads a container of ObjectGroupType children into the collection, keying each one by its
 * TypeName.
 */
using System.Xml;

namespace PanelDefinition
{
	internal class CObjectGroupTypes : CObjectTypes, IObjectGroupTypes
	{

		#region xml methods

		public override void LoadXml(XmlTextReader xmlRdr)
		{
			LoadXmlObjectGroupTypes(xmlRdr);
		}

		protected  void LoadXmlObjectGroupTypes(XmlTextReader xmlRdr)
		{
			string parentName = xmlRdr.Name;
			// An empty element has no end tag, so reading on would leave the loop waiting for an
			// end tag that never arrives.
			if ( xmlRdr.IsEmptyElement )
				return;
			
			xmlRdr.Read();
			xmlRdr.MoveToContent();

			while ( !(xmlRdr.NodeType == XmlNodeType.EndElement && xmlRdr.Name == parentName) )
			{
				switch ( xmlRdr.Name )
				{

					case "ObjectGroupType":
						LoadXmlObjectGroupType(xmlRdr);
						break;

					default:
						throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlObjectGroupTypes", xmlRdr);

				}

				// Each child loader stops on its own end tag, so this read moves on to the next
				// sibling or to the container's end.
				xmlRdr.Read();
				xmlRdr.MoveToContent();
			};

		}

		protected void LoadXmlObjectGroupType(XmlTextReader xmlRdr)
		{
			CObjectGroupType objGroupType;

			objGroupType = new CObjectGroupType();
			objGroupType.LoadXml(xmlRdr);
			this.Add(((IObjectType)objGroupType).TypeName, objGroupType);

		}

		#endregion


	}
}
