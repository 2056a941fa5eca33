/*
 * Holds a panel's property values, keyed by property string ID, and moves them between device
 * models, XML documents and change lists. The constructors fill the collection from one of these
 * sources. The legacy device loader also fills the separate SubModules collection with sub-device
 * values that differ from their base definitions. Once built, a collection can be merged with
 * another (AddRange), compared against one (GetDifferences), trimmed or filled from a default
 * template, or written out as a template or account XML document. Type and SubModules are the only
 * state besides the items, and GetXmlAccountDocument writes both properties and sub-modules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EDUIWorkflowInterfaces;
using System.Collections.ObjectModel;
using System.Xml;
using __UIError;
using PanelDefinition2;
using CSimpleDataType = PanelDefinition2.CSimpleDataType;
using Validation;
using System.Globalization;
using BridaFen.Enterprise.Downloader.Server;
using PanelDefinition;

namespace __UIWorkFlow
{
	/// <summary>
	/// Each item's key is its PropStringID, so adding a second item with an existing PropStringID
	/// throws ArgumentException, as KeyedCollection does for duplicate keys.
	/// </summary>
	public class CXmlPanelValues : KeyedCollection<string, CXmlPanelValue>
	{
		/// <summary>
		/// Gives the collection an empty SubModules through the private constructor, which stops
		/// there: if a nested collection built its own SubModules the same way, construction would
		/// recurse without end.
		/// </summary>
		public CXmlPanelValues(IPanelType type)
		{
			Type = type;
			SubModules = new CXmlPanelValues(true);
		}
		/// <summary>
		/// The flag only gives this constructor its own signature; Type and SubModules both stay
		/// null on the nested collection.
		/// </summary>
		private CXmlPanelValues(bool isInternal)
		{
			SubModules = null;
		}
		/// <summary>
		/// Null when a caller passes a null type, and after the XML constructor when the document
		/// has no /Account/Panel node.
		/// </summary>
		public IPanelType Type { get; private set; }

		/// <summary>
		/// The workflow instance decides which device model the panel uses; only the PDO2 path
		/// filters against the default template, while the other path loads every simple property
		/// and rebuilds SubModules.
		/// </summary>
		public CXmlPanelValues(IPanelAccount account, CXmlPanelTemplate defaultTemplate)
			: this(account.Panel.Type)
		{
			if (__UIWorkFlow.Instance.IsPDO2(account.Panel))
				LoadPanel(account.Panel.PanelDetails2, defaultTemplate);
			else
				LoadPanel(account.Panel.PanelDetails);
		}

		/// <summary>
		/// Builds the panel type from the device's base object ID and name, then loads the device
		/// against the template.
		/// </summary>
		public CXmlPanelValues(CDeviceInstance panelDetails2, CXmlPanelTemplate defaultTemplate)
			: this(new CPanelType() { ID = panelDetails2.Device.BaseObjectID, Name = panelDetails2.Device.Name })
		{
			LoadPanel(panelDetails2, defaultTemplate);

		}

		/// <summary>
		/// Keeps a simple descendant only when there is no template, or its value differs from the
		/// comparison default, or it has a non-empty uploaded string whose value differs. Example:
		/// the template saves "5" and the object value is "5" with no upload, so it is skipped;
		/// with an upload of "7" it is kept.
		/// </summary>
		private void LoadPanel(CDeviceInstance panelDetails2, CXmlPanelTemplate defaultTemplate)
		{

			foreach (CObjectInstance objectInstance in panelDetails2.SimpleDescendents)
			{
				CXmlPanelValue panelValue = new CXmlPanelValue();
				// The comparison default is the template's saved value for the same FullObjectID,
				// falling back to the restriction default when the template has none or it is
				// null.
				object defaultComparison=null;
				if (defaultTemplate!=null && defaultTemplate.Properties.Contains(objectInstance.FullObjectID))
				{
					defaultComparison = defaultTemplate.Properties[objectInstance.FullObjectID].SavedValue;
				}
				if (defaultComparison==null)defaultComparison=objectInstance.Restriction.DefaultValue;
				// With a null template the whole filter is bypassed, so every simple descendant is
				// added.
				if (defaultTemplate==null
					|| !CommonValidation.ObjectValuesEqual(objectInstance.Value,defaultComparison)
					||((!string.IsNullOrEmpty(objectInstance.StringUploadedValue))
					&& !CommonValidation.ObjectValuesEqual(objectInstance.UploadedValue,defaultComparison)))
				{
					// Copies identity, type and both value strings; items that fail the filter
					// never reach Add, so the collection holds only non-default properties.
					panelValue.FullObjectName = objectInstance.FullObjectName;
					panelValue.ObjectID = objectInstance.ObjectID;
					panelValue.PropStringID = objectInstance.FullObjectID;
					panelValue.DataType = objectInstance.DataType;
					panelValue.UploadedValue = objectInstance.StringUploadedValue;
					panelValue.SavedValue = objectInstance.StringSavedValue;
					Add(panelValue);
				}
			}
		}

		/// <summary>
		/// Legacy loader: copies every simple descendant unconditionally, then makes two passes
		/// over the sub-devices to collect the sub-module properties whose values differ from the
		/// base device definition.
		/// </summary>
		private void LoadPanel(PanelDefinition.IDeviceInstance panelDetails)
		{
			CXmlPanelValue v;
			foreach (IObjectInstance prop in panelDetails.SimpleDescendents)
			{
				v = new CXmlPanelValue();
				v.FullObjectName = prop.FullObjectName;
				v.ObjectID = prop.ObjectID;
				v.PropStringID = prop.FullObjectID;
				v.DataType = prop.DataType;
				v.SavedValue = prop.StringSavedValue;
				// A string-typed property with no saved value is stored as an empty string rather
				// than null; other data types keep null.
				if (v.SavedValue == null && v.DataType == "string")
				{
					v.SavedValue = string.Empty;
				}
				Add(v);
			}
			object propValue = null;
			string subDeviceID = null;
			// First pass: maps "index:FullObjectID" to each base-definition property value, where
			// index comes from the sub-device's FullObjectID. Hashtable.Add throws if two
			// sub-devices produce the same key.
			System.Collections.Hashtable subDevicePropertiesLite = new System.Collections.Hashtable();
			foreach (PanelDefinition.IDeviceInstance subDevice in panelDetails.SubDevices)
			{
				// Reads property values from the workflow's device definition for the sub-device's
				// base object, not from the sub-device instance itself.
				foreach (IObjectInstance subDeviceProperty in __UIWorkFlow.Instance.GetDevice(subDevice.BaseObjectID.ToString()).Properties)
				{
					subDeviceID = CommonTools.StringHelper.ReturnModPropertyIndex(subDevice.FullObjectID);
					subDevicePropertiesLite.Add(subDeviceID + ":" + subDeviceProperty.FullObjectID, subDeviceProperty.Value);
				}
			}
			// Replaces the empty SubModules created by the constructor, so only differing
			// sub-device properties collected below end up in it.
			SubModules = new CXmlPanelValues((EDUIWorkflowInterfaces.IPanelType)null);
			foreach (PanelDefinition.IDeviceInstance subDevice in panelDetails.SubDevices)
			{
				foreach (IObjectInstance subDevicePropertyMod in subDevice.Properties)
				{
					// Properties without a value are skipped entirely and never recorded as
					// sub-module differences.
					if (subDevicePropertyMod.Value != null)
					{
						subDeviceID = CommonTools.StringHelper.ReturnModPropertyIndex(subDevice.FullObjectID);
						// Builds the lookup key from the same index and the suffix of this
						// property's ID, so it lines up with keys built in the first pass. The
						// Hashtable indexer returns null for a missing key.
						propValue = subDevicePropertiesLite[subDeviceID + ":" + CommonTools.StringHelper.ReturnModPropertySuffix(subDevicePropertyMod.FullObjectID)];
						// Falls back to the restriction default when the base definition has no
						// value for this property.
						if (propValue == null) propValue = subDevicePropertyMod.Restrictions.Restriction.DefaultValue;
						// Only values that differ from the base value or default are recorded;
						// each entry carries its module type ID so GetXmlAccountDocument can write
						// it out.
						if (!CommonValidation.ObjectValuesEqual(subDevicePropertyMod.Value, propValue))
						{
							CXmlPanelValue subModuleValue = new CXmlPanelValue();
							subModuleValue.DataType = subDevicePropertyMod.DataType;
							if (subDevicePropertyMod.Value != null)
							{
								subModuleValue.SavedValue = subDevicePropertyMod.Value.ToString();
							}
							else { subModuleValue.SavedValue = ""; }
							subModuleValue.PropStringID = subDevicePropertyMod.FullObjectID;
							subModuleValue.ModuleTypeID = subDevice.BaseObjectID.ToString();
							SubModules.Add(subModuleValue);
						}
					}
				}
			}

		}
		/// <summary>
		/// Reads either account XML written by GetXmlAccountDocument (a Properties element with
		/// attribute values) or template XML written by GetXmlTemplateDocument (a Device element
		/// with SimpleValue children). This constructor does not chain to another one, so
		/// SubModules stays null and ObjectID is never filled.
		/// </summary>
		public CXmlPanelValues(XmlDocument xmlPanelAccount)
		{
			XmlNode panelNode = xmlPanelAccount.SelectSingleNode("/Account/Panel");
			if (panelNode != null)
			{
				Type = new CPanelType();
				// Parses PanelTypeID as an integer with Convert.ToInt32, which throws
				// FormatException on non-numeric text.
				Type.ID = Convert.ToInt32(panelNode.SelectSingleNode("PanelTypeID").InnerText);
			}

			// The descendant search matches the first Properties element anywhere in the document;
			// the Device format is tried only when none exists.
			XmlNode propertiesNode = xmlPanelAccount.SelectSingleNode("//Properties");
			if (propertiesNode != null)
			{
				foreach (XmlNode node in propertiesNode.ChildNodes)
				{
					CXmlPanelValue value = new CXmlPanelValue();
					value.DataType = node.GetAttribute("Type");
					value.SavedValue = node.GetAttribute("SavedValue");
					value.UploadedValue = node.GetAttribute("UploadedValue");
					value.FullObjectName = node.GetAttribute("PropertyName");
					value.PropStringID = node.GetAttribute("Propstring");
					Add(value);
				}
			}
			else
			{
				// Template format: each child's first child holds the data type and the saved
				// text. A value written with nil="true" has no text, so it reads back as an empty
				// string, and no uploaded value is read.
				propertiesNode = xmlPanelAccount.SelectSingleNode("//Device");
				if (propertiesNode != null)
				{
					foreach (XmlNode node in propertiesNode.ChildNodes)
					{
						CXmlPanelValue value = new CXmlPanelValue();
						value.DataType = node.ChildNodes[0].GetAttribute("dataType");
						value.SavedValue = node.ChildNodes[0].InnerText;
						value.FullObjectName = node.GetAttribute("PropName");
						value.PropStringID = node.GetAttribute("PropStringID");
						Add(value);
					}

				}
			}
		}

		/// <summary>
		/// Builds values from a change list. Type.ID is the numeric text before the first dot of
		/// the first property ID; for example, "12.3.4" gives 12. SubModules stays null.
		/// </summary>
		public CXmlPanelValues(List<ChangePanelProperty> properties, CDeviceInstance panelDetails2)
		{
			Type = new CPanelType();
			if (properties.Count > 0)
			{
				Type.ID = Convert.ToInt32(properties[0].PropertyID.Substring(0, properties[0].PropertyID.IndexOf(".")));
			}
			foreach (ChangePanelProperty changeProperty in properties)
			{
				CXmlPanelValue value = new CXmlPanelValue();
				// With device details, the type, name and object ID come from the device entry for
				// the property ID; without them, only the ID is set and DataType stays null.
				if (panelDetails2 != null)
				{
					CObjectInstance objectInstance = panelDetails2[changeProperty.PropertyID];
					value.DataType = objectInstance.DataType;
					value.FullObjectName = objectInstance.FullObjectName;
					value.ObjectID = objectInstance.ObjectID;
					value.PropStringID = objectInstance.FullObjectID;
				}
				else
				{
					value.PropStringID = changeProperty.PropertyID;
				}
				// The change's type decides which value string is filled; any other PropertyType
				// leaves both SavedValue and UploadedValue null.
				if (changeProperty.PropertyType == PanelDataType.Saved)
				{
					value.SavedValue = Convert.ToString(changeProperty.Value);
				}
				else if (changeProperty.PropertyType == PanelDataType.Uploaded)
				{
					value.UploadedValue = Convert.ToString(changeProperty.Value);
				}
				else if (changeProperty.PropertyType == PanelDataType.Both)
				{
					value.SavedValue = Convert.ToString(changeProperty.Value);
					value.UploadedValue = Convert.ToString(changeProperty.Value);
				}
				Add(value);
			}
		}
		/// <summary>
		/// The dictionary key that Contains, the indexer and Remove look up by string.
		/// </summary>
		protected override string GetKeyForItem(CXmlPanelValue item)
		{
			return item.PropStringID;
		}

		/// <summary>
		/// Null for collections built by the private, XML and change-list constructors; the other
		/// public constructors give an empty or loaded collection.
		/// </summary>
		public CXmlPanelValues SubModules { get; private set; }

		/// <summary>
		/// Merges items by key: existing entries have only the selected value fields overwritten,
		/// and missing entries are added as the same object reference, so later edits through
		/// either collection affect both.
		/// </summary>
		public void AddRange(CXmlPanelValues items, PanelDataType propertyType)
		{
			foreach (CXmlPanelValue item in items)
			{
				AddItem(item, propertyType);
			}
		}

		private void AddItem(CXmlPanelValue item, PanelDataType propertyType)
		{
			if (Contains(item.PropStringID))
			{
				CXmlPanelValue propValue = this[item.PropStringID];
				// Both updates both fields. Any other type leaves an existing entry unchanged but
				// still adds missing ones.
				if (propertyType == PanelDataType.Saved || propertyType == PanelDataType.Both)
				{
					propValue.SavedValue = item.SavedValue;
				}
				if (propertyType == PanelDataType.Uploaded || propertyType == PanelDataType.Both)
				{
					propValue.UploadedValue = item.UploadedValue;
				}
			}
			else
			{
				Add(item);
			}
		}

		/// <summary>
		/// Matches by PropStringID only; the item's values are not compared.
		/// </summary>
		public bool Contains(CXmlPanelValue item)
		{
			return Contains(item.PropStringID);
		}
		/// <summary>
		/// Writes a Device root carrying the given type name and ID, with one DeviceProperty per
		/// item and a SimpleValue child holding the saved value. Uploaded values and SubModules are
		/// not written, and DeviceID is always empty.
		/// </summary>
		public XmlDocument GetXmlTemplateDocument(string typeName, string typeID)
		{
			XmlDocument saveToXml = new XmlDocument();
			saveToXml.AppendChild(saveToXml.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlNode root = saveToXml.CreateNode(XmlNodeType.Element, "Device", null);
			root.SetAttribute("TypeName", typeName);
			root.SetAttribute("TypeID", typeID);
			saveToXml.AppendChild(root);
			root = saveToXml.DocumentElement;

			foreach (CXmlPanelValue value in this)
			{
				XmlNode node = saveToXml.CreateNode(XmlNodeType.Element, "DeviceProperty", null);
				node.SetAttribute("PropName", value.FullObjectName);
				node.SetAttribute("DeviceID", "");
				node.SetAttribute("PropID", value.ObjectID);
				node.SetAttribute("PropStringID", value.PropStringID);
				XmlNode valueNode = saveToXml.CreateNode(XmlNodeType.Element, "SimpleValue", null);
				valueNode.SetAttribute("dataType", value.DataType);
				// Null and empty saved values both become nil="true" with no text, so the two
				// cannot be told apart when read back.
				if (string.IsNullOrEmpty(value.SavedValue))
				{
					valueNode.SetAttribute("nil", "true");
				}
				else
				{
					valueNode.InnerText = value.SavedValue;
				}
				node.AppendChild(valueNode);
				root.AppendChild(node);
			}
			return saveToXml;
		}
		/// <summary>
		/// Builds the account document: account identity, extension, panel type, customer, folder
		/// and status fields, then the Properties element that the XML constructor reads back and a
		/// SubModules element with module type IDs.
		/// </summary>
		public XmlDocument GetXmlAccountDocument(IPanelAccount account)
		{
			XmlDocument saveToXml = new XmlDocument();
			saveToXml.AppendChild(saveToXml.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlElement root = saveToXml.CreateElement("Account");
			saveToXml.AppendChild(root);
			root.SetAttribute("AccountNo", account.AccountNumber);
			root.SetAttribute("DBVersion", __UIWorkFlow.Instance.Preferences.DBVersion);
			//just in case somewhere below it decides to reset the locale.
			root.SetAttribute("CultureCodeName", CultureInfo.CurrentCulture.Name);
			root.AppendChild(saveToXml.CreateElementWithText("PKID", Convert.ToString(account.Panel.ID)));
			root.AppendChild(saveToXml.CreateElementWithText("AccountNumber", account.AccountNumber));
			root.AppendChild(saveToXml.CreateElementWithText("FullAccountNumber", account.FullAccountNumber));
			root.AppendChild(saveToXml.CreateElementWithText("DownloaderCode", account.DownloaderCode));
			root.AppendChild(saveToXml.CreateElementWithText("DealerCode", account.DealerCode));
			root.AppendChild(saveToXml.CreateElementWithText("EncryptionKey", account.EncryptionKey));
			root.AppendChild(saveToXml.CreateElementWithText("SerialNumber", account.SerialNumber));
			XmlElement accountExtensionNode = saveToXml.CreateElement("AccountExtension");
			accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("PKID", Convert.ToString(account.AccountExtension.ID)));
			accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("PanelExtensionValue", account.AccountExtension.PanelExtensionValue));
			accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("Extension", account.AccountExtension.Extension));
			accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("Description", account.AccountExtension.Description));

			root.AppendChild(accountExtensionNode);
			accountExtensionNode = saveToXml.CreateElement("Panel");
			accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("PanelTypeID", account.Panel.Type.ID));
			accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("Name", account.Panel.Type.Name));
			accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("Revision", account.Panel.Type.Revision));
			root.AppendChild(accountExtensionNode);
			accountExtensionNode = saveToXml.CreateElement("Customer");
			accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("PKID", account.Customer.ID));
			// Customer details beyond PKID are written only for a positive customer ID; otherwise
			// the Customer element holds just PKID.
			if (account.Customer.ID > 0)
			{
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("BranchOffice", account.Customer.BranchOffice));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("City", account.Customer.City));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("ContactPhone2", account.Customer.ContactPhone2));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("ContactPhone3", account.Customer.ContactPhone3));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("ContactPhone4", account.Customer.ContactPhone4));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("ContactPhone5", account.Customer.ContactPhone5));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("Country", account.Customer.Country));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("CustomerAccount", account.Customer.CustomerAccount));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("CustomerClass", account.Customer.CustomerClass));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("Fax", account.Customer.Fax));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("FirstName", account.Customer.FirstName));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("LastName", account.Customer.LastName));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("MiddleInitial", account.Customer.MiddleInitial));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("Password", account.Customer.Password));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("Phone", account.Customer.Phone));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("State", account.Customer.State));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("Street", account.Customer.Street));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("UserDefined", account.Customer.UserDefined));
				accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("ZipCode", account.Customer.ZipCode));

			}
			root.AppendChild(accountExtensionNode);
			accountExtensionNode = saveToXml.CreateElement("Folder");
			accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("PKID", account.Folder.ID));
			accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("Name", account.Folder.Name));
			accountExtensionNode.AppendChild(saveToXml.CreateElementWithText("Description", account.Folder.Description));

			root.AppendChild(accountExtensionNode);

			root.AppendChild(saveToXml.CreateElementWithText("JobID", account.JobID));
			// Dates use ToString with the current culture, which is why the culture name recorded
			// on the root matters when these strings are parsed again.
			root.AppendChild(saveToXml.CreateElementWithText("CreationDate", account.CreationDate.ToString()));
			root.AppendChild(saveToXml.CreateElementWithText("CreatedBy", account.CreatedBy));
			root.AppendChild(saveToXml.CreateElementWithText("InstallationDate", account.InstallationDate.ToString()));
			root.AppendChild(saveToXml.CreateElementWithText("LastModifiedDate", account.LastModifiedDate.ToString()));
			root.AppendChild(saveToXml.CreateElementWithText("LastModifiedBy", account.LastModifiedBy));
			root.AppendChild(saveToXml.CreateElementWithText("PanelPhone", account.PanelPhone));
			root.AppendChild(saveToXml.CreateElementWithText("Comment", account.Comment));
			root.AppendChild(saveToXml.CreateElementWithText("PanelStatusID", account.PanelStatusID));
			root.AppendChild(saveToXml.CreateElementWithText("JobStatusID", account.JobStatusID));
			root.AppendChild(saveToXml.CreateElementWithText("LastFullUploadDate", account.LastFullUploadDate.ToString()));
			root.AppendChild(saveToXml.CreateElementWithText("LastPanelContactDate", account.LastPanelContactDate.ToString()));
			root.AppendChild(saveToXml.CreateElementWithText("PanelContacted", account.PanelContacted.ToString()));
			root.AppendChild(saveToXml.CreateElementWithText("OemResult", account.OemResult));
			XmlNode propertiesNode = saveToXml.CreateElement("Properties");
			foreach (CXmlPanelValue value in this)
			{
				accountExtensionNode = saveToXml.CreateElement("Property");
				accountExtensionNode.SetAttribute("Type", value.DataType);
				accountExtensionNode.SetAttribute("SavedValue", value.SavedValue);
				accountExtensionNode.SetAttribute("UploadedValue", value.UploadedValue);
				accountExtensionNode.SetAttribute("PropertyName", value.FullObjectName);
				accountExtensionNode.SetAttribute("Propstring", value.PropStringID);
				propertiesNode.AppendChild(accountExtensionNode);

			}
			root.AppendChild(propertiesNode);

			// The SubModules element is always written and stays empty when SubModules is null.
			XmlNode subModulesNode = saveToXml.CreateElement("SubModules");
			if (SubModules != null)
			{
				foreach (CXmlPanelValue value in SubModules)
				{
					accountExtensionNode = saveToXml.CreateElement("Property");
					accountExtensionNode.SetAttribute("Type", value.DataType);
					accountExtensionNode.SetAttribute("SavedValue", value.SavedValue);
					accountExtensionNode.SetAttribute("UploadedValue", value.UploadedValue);
					accountExtensionNode.SetAttribute("PropertyName", value.FullObjectName);
					accountExtensionNode.SetAttribute("Propstring", value.PropStringID);
					accountExtensionNode.SetAttribute("ModuleTypeID", value.ModuleTypeID);
					subModulesNode.AppendChild(accountExtensionNode);
				}
			}
			root.AppendChild(subModulesNode);



			return saveToXml;
		}

		/// <summary>
		/// Reports entries of compareTo that are absent here or whose selected values differ.
		/// Differing entries are clones of this collection's item carrying compareTo's values, and
		/// the result takes compareTo's Type. Entries present only here are not reported.
		/// </summary>
		public CXmlPanelValues GetDifferences(CXmlPanelValues compareTo, PanelDataType compareType)
		{
			CXmlPanelValues diff = new CXmlPanelValues(compareTo.Type);
			foreach (CXmlPanelValue value in compareTo)
			{
				if (Contains(value.PropStringID))
				{
					// Saved comparison goes through ObjectValuesEqual, while Uploaded and Both use
					// plain string inequality.
					if (compareType == PanelDataType.Saved && !CommonValidation.ObjectValuesEqual(this[value.PropStringID].SavedValue, value.SavedValue))
					{
						CXmlPanelValue clonedValue = (CXmlPanelValue)this[value.PropStringID].Clone();
						clonedValue.SavedValue = value.SavedValue;
						diff.Add(clonedValue);
					}
					else if (compareType == PanelDataType.Uploaded && this[value.PropStringID].UploadedValue != value.UploadedValue)
					{
						CXmlPanelValue clonedValue = (CXmlPanelValue)this[value.PropStringID].Clone();
						clonedValue.UploadedValue = value.UploadedValue;
						diff.Add(clonedValue);
					}
					else if (compareType == PanelDataType.Both)
					{
						// Under Both, an empty uploaded value in compareTo is ignored. Example:
						// here saved "1", uploaded "2"; there saved "1", uploaded "" gives no
						// difference.
						if (this[value.PropStringID].SavedValue != value.SavedValue ||
							(!string.IsNullOrEmpty(value.UploadedValue) && this[value.PropStringID].UploadedValue != value.UploadedValue))
						{
							CXmlPanelValue clonedValue = (CXmlPanelValue)this[value.PropStringID].Clone();
							clonedValue.SavedValue = value.SavedValue;
							clonedValue.UploadedValue = value.UploadedValue;
							diff.Add(clonedValue);
						}
					}
					else if (compareType == PanelDataType.All)
					{
						// All is rejected only when an entry exists in both collections; entries
						// missing here are still added before or after it.
						throw new NotSupportedException();
					}
				}
				else
				{
					// Absent entries go in as the same object held by compareTo, not as clones.
					diff.Add(value);
				}
			}
			return diff;
		}

		/// <summary>
		/// Compares each change's value, as text from Convert.ToString, with the stored saved
		/// value. The result has a null Type, and only saved values are considered.
		/// </summary>
		public CXmlPanelValues GetDifferences(List<ChangePanelProperty> properties)
		{
			CXmlPanelValues diff = new CXmlPanelValues((IPanelType)null);
			foreach (ChangePanelProperty property in properties)
			{
				if (Contains(property.PropertyID))
				{
					if (this[property.PropertyID].SavedValue != Convert.ToString(property.Value))
					{
						CXmlPanelValue clonedValue = (CXmlPanelValue)this[property.PropertyID].Clone();
						clonedValue.SavedValue = Convert.ToString(property.Value);
						diff.Add(clonedValue);
					}
				}
				else
				{
					// A property not held here is reported as a new value whose data type is
					// inferred from the change's value.
					CXmlPanelValue newValue = new CXmlPanelValue();
					newValue.PropStringID = property.PropertyID;
					newValue.SavedValue = Convert.ToString(property.Value);
					newValue.DataType = CSimpleDataType.GetValueDataType(property.Value);
					diff.Add(newValue);
				}
			}
			return diff;
		}

		/// <summary>
		/// Walks the template's collection rather than this one, so removing entries here does not
		/// disturb the enumeration. An entry is removed only when its saved value matches the
		/// template and its upload is empty or equal to that saved value. Example: template "5",
		/// saved "5", uploaded "7" keeps the entry.
		/// </summary>
		public void RemoveDefaultTemplateValues(CXmlPanelTemplate defaultTemplate)
		{
			foreach (CXmlPanelValue defaultValue in defaultTemplate.Properties)
			{
				if (Contains(defaultValue.PropStringID))
				{
					CXmlPanelValue myValue = this[defaultValue.PropStringID];
					if (myValue.SavedValue == defaultValue.SavedValue)
					{
						if (string.IsNullOrEmpty(myValue.UploadedValue) || myValue.UploadedValue == defaultValue.SavedValue)
						{
							Remove(defaultValue.PropStringID);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds clones of template entries missing here, so later edits do not reach the template;
		/// entries already present keep their own values.
		/// </summary>
		public void MergeDefaultTemplateValues(CXmlPanelTemplate defaultTemplate)
		{
			foreach (CXmlPanelValue defaultValue in defaultTemplate.Properties)
			{
				if (!Contains(defaultValue.PropStringID))
				{
					CXmlPanelValue clonedValue = defaultValue.Clone() as CXmlPanelValue;
					Add(clonedValue);
				}
			}
		}
	}
}
