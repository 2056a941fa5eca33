/*
 * Defines the shapes XmlSerializer maps panel template XML onto: a PanelTemplate root with scalar
 * fields and two keyed lists, plus a PanelTypes list of PanelType entries. Properties and
 * SubModules are keyed collections indexed by each item's PropStringID, which is read from the
 * Propstring attribute. Their string indexers return null instead of throwing for an unknown key.
 * SubModuleProperty adds a ModuleTypeID attribute to Property, and Element extends it again; the
 * XmlArrayItem attributes map Element and Property tags onto these types.
 */
using System;
using System.Xml.Serialization;

namespace CommonTools.Serialization
{
	/// <summary>
	/// Used to capture the root elements of the xml document to describe system panels.
	/// </summary>
	
	#region PanelTemplateDetails Class

	[Serializable(), XmlRoot(Namespace = "", ElementName = "PanelTemplate")]
	public class PanelTemplateDetails
	{
		#region Data Members
		
		//PanelTemplate Details
		public int PKID;
		public int PanelTypeID;
		public string Name;
		public string Description;
		public bool IsDefault;
		public bool IsCustom;
		public int PanelID;

		//Properties
		[XmlArrayItem("Element", typeof(Element))]
		[XmlArrayItem("Property", typeof(Property))]		
		public Properties Properties = new Properties();
		
		//SubModules
		[XmlArrayItem("Element", typeof(Element))]
		[XmlArrayItem("Property", typeof(SubModuleProperty))]		
		public SubModules SubModules = new SubModules();
		#endregion
	}
	#endregion

	#region PanelTypes Class

	/// <summary>
	/// Collection of Framework panels that have been supplied in the templates database
	/// </summary>
	[Serializable(), XmlRoot(Namespace = "", ElementName = "PanelTypes")]
	public class PanelTypes : System.Collections.Generic.List<PanelType>
	{}
	#endregion
	
	#region PanelType Class

	[Serializable()]
	public class PanelType
	{
		public int ID;
		public string Name;
		public string Version;
		public string Description;
	}
	#endregion

	#region Properties Class

	[Serializable(), XmlRoot(Namespace = "", ElementName = "Properties")]
	public class Properties : System.Collections.ObjectModel.KeyedCollection<string, Property>
	{
		#region Members / Properties
		/// <summary>
		/// Because the key comes from PropStringID, adding a second item with an equal value throws
		/// ArgumentException.
		/// </summary>
		protected override string GetKeyForItem(Property item)
		{
			return item.PropStringID;
		}			

		public Property this[string key]
		{
			// Contains is checked first, so a missing key yields null rather than
			// KeyNotFoundException, and callers must test for null.
			get { return Contains(key) ? base[key] : null; }
		}
		#endregion
	}
	#endregion

	#region Property Class

	[Serializable()]
	public class Property 
	{
		#region XML Attributes
		[XmlAttribute()]
		public string Type;
		[XmlAttribute()]
		public string SavedValue;
		[XmlAttribute()]
		public string PropertyName;
		/// <summary>
		/// In the XML the attribute is named Propstring, while in code it is PropStringID; this
		/// value is the key in Properties and SubModules.
		/// </summary>
		[XmlAttribute(AttributeName="Propstring")]
		public string PropStringID;
        #endregion
	}
	#endregion

	#region SubModules Class

	[Serializable(), XmlRoot(Namespace = "", ElementName = "SubModules")]
	public class SubModules : System.Collections.ObjectModel.KeyedCollection<string, SubModuleProperty>
	{
		#region Members / Properties
		protected override string GetKeyForItem(SubModuleProperty item)
		{
			return item.PropStringID;
		}			

		public SubModuleProperty this[string key]
		{
			get { return Contains(key) ? base[key] : null; }
		}
		#endregion
	}
	#endregion

	#region SubModuleProperty Class

	[Serializable()]
	public class SubModuleProperty : Property
	{
		[XmlAttribute()]
		public string ModuleTypeID;
	}
	#endregion

	#region Element Class

	/// <summary>
	/// Adds no members; it gives Element tags their own type that carries every SubModuleProperty
	/// attribute.
	/// </summary>
	public class Element : SubModuleProperty {}
	#endregion
}	
