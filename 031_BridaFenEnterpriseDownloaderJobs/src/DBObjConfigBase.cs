/*
 * Base class for the config of one panel database object. It holds the object's zero-based index,
 * its record and class names, and the outcome of the last exchange with the panel. Subclasses
 * convert between a record message and a data-map property dictionary through the four abstract
 * methods, using typed ReadProp and WriteProp helpers that follow dotted paths such as "a.b" into
 * nested messages. A sender sets Response and LastException after talking to the panel, then calls
 * UpdateActionResult to turn them into ActionResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using Ace;
using System.Timers;
using Ace.CA;
using System.Resources;

using CommonObjects;
using CommonTools;

using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Jobs.JobParser;

using DeviceMap;



namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    internal abstract class DBObjConfigBase
    {
        #region fields

        /// <summary>
        /// Maps the first segment of a dotted path to the message type name that WriteProp creates
        /// when the parent has no such sub-message. It is empty here, so unless a subclass fills
        /// it, such writes go to a null message and are dropped.
        /// </summary>
        protected Dictionary<string, string> propertyMessageTranslator = new Dictionary<string, string>();

        #endregion

        #region public Properties

        public int Index { get; private set; }

        /// <summary>
        /// Index 0 gives 1. SendDBObjConfig sends this value rather than Index and checks replies
        /// against it.
        /// </summary>
        public virtual int PanelIndex 
        { 
            get {return Index + 1;} 
        }

        public string RecordName { get; private set; }

        public string ClassName { get; private set; }

        public bool[] DBObjList { get; set; }

        /// <summary>
        /// Holds an ACTIONRESULT constant; it is NONE until UpdateActionResult runs.
        /// </summary>
        public int ActionResult { get; set; }

        public IMessage Response { get; set ; }

        public CAFaultException LastException { get; set; }

        public Dictionary<string, IProcedureDeviceProperty> DmapProperties { get; set; }


        #endregion

        #region ctor
        public DBObjConfigBase(int index, string recordName, string className)
        {
            Index = index;
            RecordName = recordName;
            ClassName = className;

            ActionResult = ACTIONRESULT.NONE;
        }
        #endregion

        #region abstract methods
        
        /// <summary>
        /// SendDBObjConfig.Select calls this with the class record taken from the reply's
        /// ObjConfig, and that same record is stored in Response.
        /// </summary>
        public abstract void ParseRecord(IMessage record);

        /// <summary>
        /// Must write into the given message in place, because Insert then sends that same object
        /// inside ObjConfig.
        /// </summary>
        public abstract void SaveToRecord(IMessage record);

        public abstract void ParseDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties);

        public abstract void SaveToDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties);

        #endregion

        #region public Methods

        /// <summary>
        /// Starts from FAILED. A reply whose type id is not "fault" gives SUCCESS, while a fault
        /// reply is traced and stays FAILED. A null Response with no exception also stays FAILED.
        /// </summary>
        public void UpdateActionResult()
        {
            int result = ACTIONRESULT.FAILED;
            if (Response != null)
            {
                if (!Response.Info.Id.Equals("fault"))
                {
                    result = ACTIONRESULT.SUCCESS;
                }
                else
                {
                    Response.TraceProperties();
                }
            }

            // This check comes after the reply check, so the exception overrides whatever the
            // reply gave.
            if ((LastException != null) && LastException.Message.Contains("_NO_OBJECT"))
            {
                //If there is no such object to delete, this is correct
                result = ACTIONRESULT.SUCCESS;
            }

            if (LastException != null)
            {
                // Traced even when the exception was turned into success.
                Trace.WriteLine(LastException.ToString());
            }
            ActionResult = result;
        }

        #region DataMapping...

        /// <summary>
        /// Ids missing from the dictionary are skipped without error, so only properties the map
        /// already holds are written.
        /// </summary>
        protected void SetDmapProperty(Dictionary<string, IProcedureDeviceProperty> properties, string propStringID, object value)
        {
            if (properties.ContainsKey(propStringID))
            {
                properties[propStringID].Value = value;
            }
        }

        /// <summary>
        /// Returns the stored Value even when it is null; defaultValue is used only when the key is
        /// absent.
        /// </summary>
        protected object GetDmapProperty(Dictionary<string, IProcedureDeviceProperty> properties, string propStringID, object defaultValue)
        {
            if (properties.ContainsKey(propStringID))
            {
                return properties[propStringID].Value;
            }

            return defaultValue;
        }

        #endregion
        #region ReadProp..

        /// <summary>
        /// Returns defaultValue when the message is null, the type declares no such property, the
        /// value is null or conversion throws. Every exception is swallowed.
        /// </summary>
        protected bool ReadProp(IMessage msg, string property, bool defaultValue)
        {
           
            if (msg == null)
            {
                return defaultValue;
            }

            // IndexOf > 0 needs a dot after the first character, so a leading dot is treated as
            // part of a plain name. For "a.b", sub-message a is read and then b is read inside it;
            // a missing sub-message gives null and so the default.
            if (property.IndexOf(".") > 0)
            {
                IMessage subMessage = ReadMessage(msg, (property.Substring(0, property.IndexOf("."))));
                return ReadProp(subMessage, property.Substring(property.IndexOf(".") + 1), defaultValue);
            }

            try
            {
                // Checks the message type's declared properties before reading, so an id the type
                // lacks yields the default without calling GetProperty.
                if (msg.Info.Properties.Count(p => p.Id == property) == 0)
                {
                    return defaultValue;
                }
                object rawValue = msg.GetProperty(property, 0);
                if (rawValue != null)
                {
                    // A string "true" gives true; a string that is not a boolean throws, the
                    // exception is caught, and the default is returned.
                    return Convert.ToBoolean(rawValue);
                }
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        /// <summary>
        /// Uses the same path and fallback rules as the bool overload. Values outside 0 to 255 make
        /// Convert.ToByte throw, so 300 yields defaultValue.
        /// </summary>
        protected byte ReadProp(IMessage msg, string property, byte defaultValue)
        {
            if (msg == null)
            {
                return defaultValue;
            }

            if (property.IndexOf(".") > 0)
            {
                IMessage subMessage = ReadMessage(msg, (property.Substring(0, property.IndexOf("."))));
                return ReadProp(subMessage, property.Substring(property.IndexOf(".") + 1), defaultValue);
            }

            try
            {
                if (msg.Info.Properties.Count(p => p.Id == property) == 0)
                {
                    return defaultValue;
                }
                object rawValue = msg.GetProperty(property, 0);
                if (rawValue != null)
                {
                    return Convert.ToByte(rawValue);
                }
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// Uses the same path and fallback rules as the bool overload. Convert.ToInt32 rounds a
        /// double to the nearest even number, so 2.5 gives 2.
        /// </summary>
        protected int ReadProp(IMessage msg, string property, int defaultValue)
        {
            if (msg == null)
            {
                return defaultValue;
            }

            if (property.IndexOf(".") > 0)
            {
                IMessage subMessage = ReadMessage(msg, (property.Substring(0, property.IndexOf("."))));
                return ReadProp(subMessage, property.Substring(property.IndexOf(".") + 1), defaultValue);
            }
            try
            {
                if (msg.Info.Properties.Count(p => p.Id == property) == 0)
                {
                    return defaultValue;
                }
                object rawValue = msg.GetProperty(property, 0);
                if (rawValue != null)
                {
                    return Convert.ToInt32(rawValue);
                    
                }
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }


        /// <summary>
        /// Uses the same path and fallback rules; any non-null value is turned into text by
        /// Convert.ToString.
        /// </summary>
        protected string ReadProp(IMessage msg, string property, string defaultValue)
        {
            if (msg == null)
            {
                return defaultValue;
            }
            
            if (property.IndexOf(".") > 0)
            {
                IMessage subMessage = ReadMessage(msg, (property.Substring(0, property.IndexOf("."))));
                return ReadProp(subMessage, property.Substring(property.IndexOf(".") + 1), defaultValue);
            }
            try
            {
                if (msg.Info.Properties.Count(p => p.Id == property) == 0)
                {
                    return defaultValue;
                }
                object rawValue = msg.GetProperty(property, 0);
                if (rawValue != null)
                {
                    return Convert.ToString(rawValue);
                }
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        /// <summary>
        /// Unlike ReadProp, a missing property id or multiplicity attribute is not caught. For a
        /// null message or a "static" property, it returns count false values without reading;
        /// otherwise the multiplicity range decides the length and count is not used.
        /// </summary>
        protected bool[] ReadBitArray(IMessage msg, string property, int count)
        {
            
            // The dotted path is split before the null check, and a null sub-message falls through
            // to the count-sized result below.
            if (property.IndexOf(".") > 0)
            {
                IMessage subMessage = ReadMessage(msg, (property.Substring(0, property.IndexOf("."))));
                return ReadBitArray(subMessage, property.Substring(property.IndexOf(".") + 1), count);
            }
            if (msg == null)
            {
                return new bool[count];
            }

            IPropertyInfo p = msg.Info.Properties[property];
            string multiplicity = p.Attributes["multiplicity"];
            string nullable = p.Attributes["nullable"];

            if (multiplicity != "static")
            {
                //This is a variable length array
                string[] parts = multiplicity.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                int mn = Convert.ToInt32(parts[0]);
                // Taking the last part lets a single value such as "4" serve as both min and max.
                int mx = Convert.ToInt32(parts[parts.Length - 1]);
                // Sized max+1 so array positions match message indexes; entries below min stay
                // false. For "1:8" the array has nine entries, and index 0 stays false.
                bool[] vals = new bool[mx+1];
                for (int i = mn; i <= mx; i++ )
                {
                    vals[i] = Convert.ToBoolean(msg.GetProperty(p.Id, i));
                }

                return vals;   
            }
            else
            {
                //This is a fixed length array 
                return new bool[count];
            }
        }

        /// <summary>
        /// Returns element 0 of the property as a message, or null when msg is null or the value is
        /// not an IMessage.
        /// </summary>
        protected IMessage ReadMessage(IMessage msg, string property)
        {
            if (msg == null)
            {
                return null;
            }

            return msg.GetProperty(property, 0, typeof(IMessage)) as IMessage;
        }
       
        #endregion

        #region WriteProp..

        /// <summary>
        /// Writes values[i] to index i of the property starting at 0, whatever the property's
        /// minimum. For a dotted path the existing sub-message is written and stored back on the
        /// parent. A missing sub-message is never created, so the write is dropped.
        /// </summary>
        protected void WriteBitArray(IMessage msg, string property, bool[] values)
        {
            if (msg == null)
            {
                return;
            }

            if (property.IndexOf(".") > 0)
            {
                IMessage subMessage = ReadMessage(msg, (property.Substring(0, property.IndexOf("."))));
                WriteBitArray(subMessage, property.Substring(property.IndexOf(".") + 1), values);

                if (subMessage != null)
                {
                    msg.SetProperty(property.Substring(0, property.IndexOf(".")), 0, subMessage);
                }
                return;
            }

            // This runs only for plain names; dotted paths are handled above.
            for (int i = 0; i < values.Length; i++)
            {
                msg.SetProperty(property, i, values[i]);
            }
        }

        /// <summary>
        /// For dotted paths, the sub-message is read or created via propertyMessageTranslator and
        /// written recursively, then stored back on the parent. The final SetProperty runs only
        /// for plain names.
        /// </summary>
        protected void WriteProp(IMessage msg, string property, int value)
        {

            if (msg == null)
            {
                return;
            }

            if (property.IndexOf(".") > 0)
            {
                string messageName= property.Substring(0, property.IndexOf("."));
                IMessage subMessage = ReadMessage(msg, (messageName));
                // With "Cfg.Level", no Cfg sub-message and a translator entry "Cfg" → "X", an X
                // message is created, Level is set on it, and it is stored as Cfg.
                if ((subMessage == null) && propertyMessageTranslator.ContainsKey(messageName))
                {
                    subMessage = msg.Factory.CreateMessage(propertyMessageTranslator[messageName]);
                }

                WriteProp(subMessage, property.Substring(property.IndexOf(".") + 1), value);
                // When no sub-message exists and the translator has no entry, the recursive call
                // returns at once and nothing is stored.
                if (subMessage != null)
                {
                    msg.SetProperty(messageName, 0, subMessage);
                }
                return;
            }

            msg.SetProperty(property, 0, value);
        }

        /// <summary>
        /// Follows the same dotted-path and sub-message creation rules as the int overload.
        /// </summary>
        protected void WriteProp(IMessage msg, string property, bool value)
        {
            if (msg == null)
            {
                return;
            }

            if (property.IndexOf(".") > 0)
            {
                string messageName = property.Substring(0, property.IndexOf("."));
                IMessage subMessage = ReadMessage(msg, (messageName));
                if ((subMessage == null) && propertyMessageTranslator.ContainsKey(messageName))
                {
                    subMessage = msg.Factory.CreateMessage(propertyMessageTranslator[messageName]);
                }
                WriteProp(subMessage, property.Substring(property.IndexOf(".") + 1), value);
                if (subMessage != null)
                {
                    msg.SetProperty(messageName, 0, subMessage);
                }
                return;
            }

            msg.SetProperty(property, 0, value);
        }

        /// <summary>
        /// Follows the same dotted-path and sub-message creation rules as the int overload.
        /// </summary>
        protected void WriteProp(IMessage msg, string property, byte value)
        {
            if (msg == null)
            {
                return;
            }

            if (property.IndexOf(".") > 0)
            {
                string messageName = property.Substring(0, property.IndexOf("."));
                IMessage subMessage = ReadMessage(msg, (messageName));
                if ((subMessage == null) && propertyMessageTranslator.ContainsKey(messageName))
                {
                    subMessage = msg.Factory.CreateMessage(propertyMessageTranslator[messageName]);
                }
                WriteProp(subMessage, property.Substring(property.IndexOf(".") + 1), value);
                if (subMessage != null)
                {
                    msg.SetProperty(messageName, 0, subMessage);
                }
                return;
            }

            msg.SetProperty(property, 0, value);
        }

        /// <summary>
        /// Follows the same dotted-path and sub-message creation rules as the int overload.
        /// </summary>
        protected void WriteProp(IMessage msg, string property, string value)
        {
            if (msg == null)
            {
                return;
            }

            if (property.IndexOf(".") > 0)
            {
                string messageName = property.Substring(0, property.IndexOf("."));
                IMessage subMessage = ReadMessage(msg, (messageName));
                if ((subMessage == null) && propertyMessageTranslator.ContainsKey(messageName))
                {
                    subMessage = msg.Factory.CreateMessage(propertyMessageTranslator[messageName]);
                }
                WriteProp(subMessage, property.Substring(property.IndexOf(".") + 1), value);
                if (subMessage != null)
                {
                    msg.SetProperty(messageName, 0, subMessage);
                }
                return;
            }

            msg.SetProperty(property, 0, value);
        }

        /// <summary>
        /// Like WriteBitArray, it does not create a missing intermediate sub-message, so a dotted
        /// write into one does nothing.
        /// </summary>
        protected void WriteProp(IMessage msg, string property, IMessage value)
        {
            if (msg == null)
            {
                return;
            }

            if (property.IndexOf(".") > 0)
            {
                IMessage subMessage = ReadMessage(msg, (property.Substring(0, property.IndexOf("."))));
                WriteProp(subMessage, property.Substring(property.IndexOf(".") + 1), value);

                if (subMessage != null)
                {
                    msg.SetProperty(property.Substring(0, property.IndexOf(".")), 0, subMessage);
                }
                return;
            }

            msg.SetProperty(property, 0, value);
        }
        #endregion

        #region TraceProps

        /// <summary>
        /// Writes the message header and then each declared property. A property whose value is a
        /// message is traced recursively one indent level deeper, after that property's own line.
        /// </summary>
        protected void TraceProperties(IMessage msg)
        {
            if (msg == null)
            {
                return;
            }

            Trace.WriteLine(string.Format("IMessage: {0} [Valid: {1}]", msg.Info.Id, msg.Valid));

            foreach (IPropertyInfo p in msg.Info.Properties)
            {
                TraceProperty(msg, p);
                // This value is read again only to detect nested messages to descend into.
                object aValue = msg.GetProperty(p.Id);
                if (aValue is IMessage)
                {
                    Trace.Indent();
                    TraceProperties(aValue as IMessage);
                    Trace.Unindent();
                }
            }
        }

        /// <summary>
        /// A "static" property gives one line with its value and runtime type, or &lt;null&gt;. Any
        /// other property gives one line per index from min to max of its multiplicity, so "0:2"
        /// gives three lines.
        /// </summary>
        protected void TraceProperty(IMessage msg, Ace.IPropertyInfo p)
        {
            string multiplicity = p.Attributes["multiplicity"];
            string nullable = p.Attributes["nullable"];
            string type = p.Attributes["type"];
            object value = msg.GetProperty(p.Id);

            if (multiplicity == "static")
            {
                if (value == null)
                {
                    Trace.WriteLine(string.Format("{0}: {1} ({2})", p.Id, "<null>","<null>"));
                }
                else
                {
                    Trace.WriteLine(string.Format("{0}: {1} ({2})", p.Id, value, value.GetType().ToString()));
                }
            }
            else
            {
                string[] parts = multiplicity.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                int mn = Convert.ToInt32(parts[0]);
                int mx = Convert.ToInt32(parts[parts.Length - 1]);

                for (int i = mn; i <= mx; i++)
                {
                    value = msg.GetProperty(p.Id, i);
                    if (value == null)
                    {
                        Trace.WriteLine(string.Format("{0}({1}): {2} ({3})", p.Id, i, "<null>", "<null>"));
                    }
                    else
                    {
                        Trace.WriteLine(string.Format("{0}({1}): {2} ({3})", p.Id, i, value, value.GetType().ToString()));
                    }
                }
            }
        }
        #endregion
        #endregion

    }
}
