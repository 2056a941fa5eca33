using System;
using System.Collections.Generic;
using System.Xml;
using EDUIWorkflowInterfaces;
using BridaFen.Enterprise.Downloader.Server;
using PanelDefinition2;

namespace __UIWorkFlow
{
    /// <summary>
    /// An individual property of a Panel.
    /// </summary>
    public class CXmlPanelValue
    {
        public string PropStringID;
        public string DataType;
        public string SavedValue; //the value that was saved to the database
        public string UploadedValue; //the value of the panel that was uploaded.
        public string FullObjectName;
        public string ObjectID;
        public string ModuleTypeID;

        public object Clone()
        {
            // This is a shallow copy. Every field is a string, so changing a field on the copy
            // does not change the original.
            return this.MemberwiseClone();
           
        }
    }

    /// <summary>
    /// The values for a Panel document.
    /// </summary>
    public class CXmlPanelTemplate
    {
        protected CXmlPanelValues m_PropertyValues;

        /// <summary>
        /// A constructor that takes the specific system default template document as well as an 
        /// optional specific document to use.
        /// </summary>
        public CXmlPanelTemplate(int id, XmlDocument defaultTemplateDocument, XmlDocument specificTemplateDocument)
        {
            // The panel type is created empty so that its ID can be set once the default
            // document's root has been read.
            m_PropertyValues = new CXmlPanelValues(new CPanelType());

            //We need to determine the panel type here in the constructor,
            //so that the CXmlPanelValues type is set properly.  We're depending on the document root:
            //- Account documents carry the type in /Account/Panel/PanelTypeID
            //- Device documents carry the type in the TypeID attribute of the root
            //------------------------------------------------------------
            if (defaultTemplateDocument != null && defaultTemplateDocument.DocumentElement != null)
            {
                //parse document root
                if (defaultTemplateDocument.DocumentElement.Name == "Account")
                {
                    // If /Account/Panel/PanelTypeID is missing, SelectSingleNode returns null and
                    // this line throws. Text that is not a number makes Convert.ToInt32 throw as
                    // well.
                    this.PanelTypeID = Convert.ToInt32(defaultTemplateDocument.SelectSingleNode("/Account/Panel/PanelTypeID").InnerText);
                }
                else if (defaultTemplateDocument.DocumentElement.Name == "Device")
                {
                    this.PanelTypeID = Convert.ToInt32(defaultTemplateDocument.DocumentElement.GetAttribute("TypeID"));
                }
            }
            //set panel type override
            m_PropertyValues.Type.ID = PanelTypeID;
            //---------------------------------------------------------------

            ParseRetrievedDataProperties(defaultTemplateDocument);
            if (specificTemplateDocument != null)
            {
                // The specific document is parsed after the default one, so any entry with the
                // same PropStringID replaces the default entry.
                ParseRetrievedDataProperties(specificTemplateDocument);
            }

            //this is for server, to keep track of the client's panel xml
            //in case we need to do a module update, multiple panel updates, etc
            ID = id;
        }

        public int PanelTypeID { get; private set; }
        public int ID { get; private set; }
        public CXmlPanelValues Properties
        {
            get { return m_PropertyValues; }
        }

        /// <summary>
        /// compareType is passed through to the value set to choose which value to compare against.
        /// </summary>
        public CXmlPanelValues GetDifferences(CXmlPanelValues compareTo, PanelDataType compareType)
        {
            return Properties.GetDifferences(compareTo, compareType);
        }
        public CXmlPanelValues GetDifferences(List<ChangePanelProperty> properties)
        {
            return Properties.GetDifferences(properties);
        }

        /// <summary>
        /// Parses an XML document or fragment to get the values of the properties contained and loads them
        /// in the m_PropertyValues in a CXmlPanelValues object
        /// </summary>
        /// <param name="doc">a complete XML document or a document fragment with a root of Property or node with child properties</param>
        protected void ParseRetrievedDataProperties(XmlDocument doc)
        {
            // A null document adds nothing, so a missing specific template leaves the defaults
            // unchanged.
            if (doc == null)
                return;
            if (doc.DocumentElement != null)
            {
                //handle self-contained document
                if ((doc.DocumentElement.Name == "Device") || (doc.DocumentElement.Name == "Account"))
                {                    
                    // The union expression returns matching nodes in document order, so for a
                    // repeated PropStringID the entry that appears later in the file wins.
                    XmlNodeList propList = doc.SelectNodes("/Device/DeviceProperty | /Account/Properties/Property | /Account/SubModules/Property");
                    foreach (XmlNode prop in propList)
                    {
                        string type = null;
                        string propstring = null;
                        string value = null;
                        string fullName = null;
                        // ObjectID is only filled in for DeviceProperty nodes and stays null for
                        // Property nodes.
                        string ObjectID = null;
                        string uploadedValue = null;

                        //handle fragments
                        if (prop.Name == "Property")
                        {
                            type = prop.GetAttribute("Type");
                            propstring = prop.GetAttribute("Propstring");
                            value = prop.GetAttribute("SavedValue"); 
                            fullName = prop.GetAttribute("PropertyName");
                            uploadedValue = prop.GetAttribute("UploadedValue");
                        }
                        else if (prop.Name == "DeviceProperty")
                        {
                            propstring = prop.GetAttribute("PropStringID");
                            fullName = prop.GetAttribute("PropName");
                            ObjectID = prop.GetAttribute("PropID");

                            // Each DeviceProperty must have a SimpleValue child. Without one, the
                            // next line throws on the null node.
                            XmlNode junk = prop.SelectSingleNode("SimpleValue");
                            type = junk.GetAttribute("dataType");
                            junk.GetAttributeBool("nil", false);
                            value = junk.InnerText;
                            // Device documents carry only one value, so it counts as both the
                            // saved value and the uploaded value.
                            uploadedValue = value;
                        }

                        //Add the value                                       
                        CXmlPanelValue newProperty = new CXmlPanelValue();
                        newProperty.PropStringID = propstring;
                        newProperty.DataType = type;
                        newProperty.SavedValue = value;
                        newProperty.UploadedValue = uploadedValue;
                        newProperty.FullObjectName = fullName;
                        newProperty.ObjectID = ObjectID;

                        //check for dups and remove the duplicate automatically
                        if (m_PropertyValues.Contains(newProperty.PropStringID))
                            m_PropertyValues.Remove(newProperty.PropStringID);

                        m_PropertyValues.Add(newProperty);
                    }
                }
            }

        }
    }
}
