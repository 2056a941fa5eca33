/*
 * Loads a string-valued enumeration from XML, reading its EnumeratedPair children as pairs and its
 * CDDAttribute children into an attribute collection that is created on first use.
 */
using System.Xml;

namespace PanelDefinition
{
	/// <summary>
	/// CEnumeratedDefinitions
	/// </summary>
	internal class CEnumeratedDefinitions :	CEnumeratedPairs, IEnumeratedDefinitions
	{
		#region Constructor(s) and Destructor

		public CEnumeratedDefinitions(string typeName)
			:base(typeName,"string")
		{ }
		#endregion

		#region Methods that affect Data Members

		protected ICDDAttributes m_Attributes;
		public ICDDAttributes Attributes
		{
			get
			{
				if (m_Attributes == null)
					m_Attributes = new CDDAttributes();
				return m_Attributes; 
			}
		}
		#endregion

		#region Xml Stuff

		/// <summary>
		/// Remembers the opening element's name and reads child nodes until the matching end
		/// element. Any child other than EnumeratedPair or CDDAttribute throws, and the pairs are
		/// tested once the whole element has been read.
		/// </summary>
		protected override void LoadXmlEnumeration(XmlTextReader xmlRdr)
		{
			string	name = xmlRdr.Name;
			LoadXmlAttributes(xmlRdr);
			xmlRdr.Read();
			xmlRdr.MoveToContent();
			while (!(xmlRdr.Name == name && xmlRdr.NodeType ==  XmlNodeType.EndElement))
			{
				switch (xmlRdr.Name)
				{
					case	"EnumeratedPair":
						LoadXmlEnumeratedPair(xmlRdr);
						break;

					case	"CDDAttribute":
						LoadXmlCDDAttribute(xmlRdr);
						break;
					
					default:
						throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlEnumeration", xmlRdr);
				}
				xmlRdr.Read();
				xmlRdr.MoveToContent();
			}
			TestEnumeratedPairs();
		}

		/// <summary>
		/// Attributes are keyed by their own Name; the cast requires the collection to be the
		/// CDDAttributes created by the Attributes getter.
		/// </summary>
		protected void LoadXmlCDDAttribute(XmlTextReader xmlRdr)
		{
			ICDDAttribute attr = new CDDAttribute(xmlRdr);
			((CDDAttributes)Attributes).Add(attr.Name, attr);
		}
		#endregion
	}
}
