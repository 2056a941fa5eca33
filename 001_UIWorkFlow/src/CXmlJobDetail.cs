/*
 * Collects job detail entries keyed by property ID and serialises them to XML. The document has a
 * JobDetails root carrying the database version from the shared preferences and the current
 * culture name. Under it sits one Details element, with one Detail element per entry.
 * CXmlJobDetail itself is a plain field holder with a shallow Clone.
 */
using System;
using System.Linq;
using System.Xml;
using EDUIWorkflowInterfaces;
using System.Collections.ObjectModel;
using BridaFen.Enterprise.Downloader.Server;

namespace __UIWorkFlow
{
    public class CXmlJobDetails : KeyedCollection<string,CXmlJobDetail> 
    {
        public CXmlJobDetails()  {}

        protected override string GetKeyForItem(CXmlJobDetail item)
        {
            return item.PropertyID;
        }

        /// <summary>
        /// For a property ID already present, only PropertyAction is copied onto the stored entry,
        /// and its other values stay as first added. A new ID is added whole.
        /// </summary>
        void AddItem(CXmlJobDetail item, PanelDataType propertyType)
        {
            if (Contains(item.PropertyID))
            {
                this[item.PropertyID].PropertyAction = item.PropertyAction;
            }
            else
            {
                Add(item);
            }
        }

         /// <summary>
         /// Matches a panel value's PropStringID against the PropertyID keys.
         /// </summary>
         public bool Contains(CXmlPanelValue item)
         {
             return this.Contains(item.PropStringID); 
         }

         public System.Xml.XmlDocument GetXmlJobDetailsDocument()
         {
             System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
             doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));

             System.Xml.XmlElement rootelement = doc.CreateElement("JobDetails");
             doc.AppendChild(rootelement);
             // DBVersion comes from the shared preferences, and the culture name comes from the
             // calling thread's CurrentCulture.
             rootelement.SetAttribute("DBVersion", __UIWorkFlow.Instance.Preferences.DBVersion);
             rootelement.SetAttribute("CultureCodeName", System.Globalization.CultureInfo.CurrentCulture.Name);

             System.Xml.XmlElement element = doc.CreateElement("Details");

             // Detail elements are written in insertion order, as KeyedCollection enumerates them.
             // An empty collection still produces an empty Details element.
             foreach (CXmlJobDetail item in this)
             {
                System.Xml.XmlElement detailElement = doc.CreateElement("Detail");
                detailElement.SetAttribute("JobID", item.JobID.ToString());
                detailElement.SetAttribute("PropertyID", item.PropertyID);
                detailElement.SetAttribute("IsSubModule", item.IsSubModule.ToString());
                detailElement.SetAttribute("PropertyAction", item.PropertyAction.ToString());
                detailElement.SetAttribute("SubModDescendentID", item.SubModDescendentID);
                // A null PropertyValue becomes an empty attribute; any other value is written
                // through ToString, so a boolean true writes "True".
                detailElement.SetAttribute("PropertyValue", item.PropertyValue==null?"":item.PropertyValue.ToString());
                detailElement.SetAttribute("RestrictionType", item.RestrictionType.ToString());
				element.AppendChild(detailElement);
             }
             rootelement.AppendChild(element);
             return doc;
         }	
     }

    public class CXmlJobDetail
    {
        public int JobID;
        public string PropertyID;
        public int PropertyAction;
        public bool IsSubModule;
        public string SubModDescendentID;
        public object PropertyValue;
        public string RestrictionType;

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone's PropertyValue refers to the same
        /// object as the original's.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
