/*
 * Extension helpers for the Ace message model and CA panels. Property access accepts dotted paths
 * such as "A.B.C", resolved one segment at a time through GetMessage, and index suffixes such as
 * "Items[3]" or "Items(3)", parsed by FindArrayIndex; the dotted setter paths store each changed
 * child message back into its parent. Array helpers take their bounds from a property's
 * "multiplicity" attribute, written as "start:end". Panel helpers build request messages, send
 * them, and read the reply; Send records any CA fault in the shared static LastCaException and
 * returns null. The last methods convert serial numbers between a 16-character panel form and
 * plain digits.
 */
namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Diagnostics;
    using Ace;
    using CommonTools.Collections;

    public static class NAceExtensions
    {
        /// <summary>
        /// Defaults for the shorter Send overloads, passed unchanged to BeginSend as the timeout
        /// and the retry count.
        /// </summary>
        private static readonly int MAX_RETRIES = 8;
        private static readonly int TIMEOUT = 12000;

        /// <summary>
        /// Shared by every caller and thread. Each call through the Send helpers resets it to null
        /// and sets it only when a CAFaultException is caught, so it describes just the most recent
        /// such call.
        /// </summary>
        public static Ace.CA.CAFaultException LastCaException;

        public static bool Contains(this IPropertyInfoCollection properties, string id)
        {
            // Ids are compared exactly and the whole collection is scanned; an empty collection
            // gives false.
            return properties.Where(item => item.Id == id).Count() > 0;
        }

        public static bool ContainsProperty(this IMessage msg, string id)
        {
            return msg.Info.Properties.Where(item => item.Id == id).Count() > 0;
        }

        /// <summary>
        /// Fills values in place from an indexed property. A dotted id is passed on to the
        /// sub-message named by its first segment, and a missing sub-message leaves values
        /// untouched. Elements are written at their own indexes, so the array must be at least
        /// endIndex + 1 long: with multiplicity "2:5", values[2] to values[5] are set and values[0]
        /// and values[1] keep their old values. A "static" property writes nothing.
        /// </summary>
        public static void GetArray(this IMessage msg, string id, ref int[] values)
        {
            // look recursively through the message for the property first
            if (id.IndexOf('.') > 0)
            {
                IMessage m = msg.GetMessage(id.Substring(0, id.IndexOf(".")));

                if (m == null)
                    return;

                m.GetArray(id.Substring(id.IndexOf('.') + 1), ref values);
                return;
            }

            IPropertyInfo info = msg.Info.Properties[id];
            string multiplicity = info.Attributes["multiplicity"];
            string nullable = info.Attributes["nullable"];

            if (multiplicity != "static")
            {
                // Removing empty entries and taking the first and last parts also handles a single
                // bound: "4" gives a start and end of 4.
                string[] s = multiplicity.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                int startIndex = Convert.ToInt32(s[0]);
                int endIndex = Convert.ToInt32(s[s.Length - 1]);

                for (int i = startIndex; i <= endIndex; i++)
                {
                    values[i] = Convert.ToInt32(msg.GetProperty(info.Id, i, null));
                }
            }
        }

        /// <summary>
        /// Works like the int version but converts each element with Convert.ToByte; on the dotted
        /// path it also traces the current message's properties before descending.
        /// </summary>
        public static void GetArray(this IMessage msg, string id, ref byte[] values)
        {
            // look recursively through the message for the property first
            if (id.IndexOf('.') > 0)
            {

                TraceProperties(msg);
                IMessage m = msg.GetMessage(id.Substring(0, id.IndexOf(".")));

                if (m == null)
                    return;

                m.GetArray(id.Substring(id.IndexOf('.') + 1), ref values);
                return;
            }

            IPropertyInfo info = msg.Info.Properties[id];
            string multiplicity = info.Attributes["multiplicity"];
            string nullable = info.Attributes["nullable"];

            if (multiplicity != "static")
            {
                string[] s = multiplicity.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                int startIndex = Convert.ToInt32(s[0]);
                int endIndex = Convert.ToInt32(s[s.Length - 1]);

                for (int i = startIndex; i <= endIndex; i++)
                {
                    values[i] = Convert.ToByte(msg.GetProperty(info.Id, i, null));
                }
            }
        }

        /// <summary>
        /// Works like the int version but converts each element with Convert.ToBoolean.
        /// </summary>
        public static void GetArray(this IMessage msg, string id, ref bool[] values)
        {
            // look recursively through the message for the property first
            if (id.IndexOf('.') > 0)
            {
                IMessage m = msg.GetMessage(id.Substring(0, id.IndexOf(".")));

                if (m == null)
                    return;

                m.GetArray(id.Substring(id.IndexOf('.') + 1), ref values);
                return;
            }

            IPropertyInfo info = msg.Info.Properties[id];
            string multiplicity = info.Attributes["multiplicity"];
            string nullable = info.Attributes["nullable"];

            if (multiplicity != "static")
            {
                string[] s = multiplicity.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                int startIndex = Convert.ToInt32(s[0]);
                int endIndex = Convert.ToInt32(s[s.Length - 1]);

                for (int i = startIndex; i <= endIndex; i++)
                {
                    values[i] = Convert.ToBoolean(msg.GetProperty(info.Id, i, null));
                }
            }
        }

        /// <summary>
        /// Splits a trailing index off id, so "Items[3]" or "Items(3)" becomes id "Items" and index
        /// 3. This happens only when at least one character precedes the opening mark, the closing
        /// mark follows it, and msg is null or has a property with the bare name. Otherwise id and
        /// index keep their values, and a name with brackets is looked up exactly as written.
        /// </summary>
        private static void FindArrayIndex(IMessage msg, ref string id, ref int index)
        {
            if (id.IndexOf('[') > 0 || id.IndexOf('(') > 0)
            {
                int indexStart = id.IndexOf('[') > 0 ? id.IndexOf('[') : id.IndexOf('(');
                int indexEnd = id.IndexOf(']') > 0 ? id.IndexOf(']') : id.IndexOf(')');

                if (indexEnd > indexStart && indexStart > 0)
                {
                    if (msg == null || msg.Info.Properties.Contains(id.Substring(0, indexStart)))
                    {
                        index = Convert.ToInt32(id.Substring(indexStart + 1, indexEnd - indexStart - 1));
                        id = id.Substring(0, indexStart);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value at a dotted, optionally indexed path, or null when a sub-message along
        /// the way or the final property is missing. Without an index suffix, element 0 is read;
        /// for example, "Param.Items[2]" reads element 2 of Items inside the sub-message Param.
        /// </summary>
        public static object GetProperty(this IMessage msg, string id)
        {
            // look recursively through the message for the property first
            if (id.IndexOf('.') > 0)
            {
                IMessage m = msg.GetMessage(id.Substring(0, id.IndexOf(".")));

                if (m == null)
                    return null;

                return m.GetProperty(id.Substring(id.IndexOf('.') + 1));
            }

            int index = 0;

            FindArrayIndex(msg, ref id, ref index);

            // A null msg or an unknown name gives null here instead of reaching the library's
            // indexed getter.
            if (msg == null || !msg.Info.Properties.Contains(id))
                return null;

            return msg.GetProperty(id, index, null);
        }

        /// <summary>
        /// The typed readers below share one pattern: resolve through GetProperty(id), return
        /// defaultValue when that gives null, and otherwise use Convert, which throws when the
        /// value cannot be converted.
        /// </summary>
        public static bool GetProperty(this IMessage msg, string id, bool defaultValue)
        {
            object o = msg.GetProperty(id);

            if (o == null)
                return defaultValue;

            return Convert.ToBoolean(o);
        }

        /// <summary>
        /// Building "id[index]" lets FindArrayIndex pick out the element; a missing property reads
        /// as false.
        /// </summary>
        public static bool GetBoolean(this IMessage msg, string id, int index)
        {
            return msg.GetProperty(string.Format("{0}[{1}]", id, index), false);
        }

        public static byte GetProperty(this IMessage msg, string id, byte defaultValue)
        {
            object o = msg.GetProperty(id);

            if (o != null)
             return Convert.ToByte(o);

            return defaultValue;
        }

        public static int GetProperty(this IMessage msg, string id, int defaultValue)
        {
            object o = msg.GetProperty(id);

            if (o != null)
                return Convert.ToInt32(o);

            return defaultValue;
        }

        public static long GetProperty(this IMessage msg, string id, long defaultValue)
        {
            object o = msg.GetProperty(id);

            if (o != null)
                return Convert.ToInt64(o);

            return defaultValue;
        }

        public static string GetProperty(this IMessage msg, string id, string defaultValue)
        {
            object o = msg.GetProperty(id);

            if (o != null)
                return Convert.ToString(o);

            return defaultValue;
        }

        /// <summary>
        /// Reads element 0 of the first property named id found anywhere in the message tree.
        /// </summary>
        public static object GetPropertyRecursive(this IMessage msg, string id)
        {
            return msg.GetPropertyRecursive(id, 0);
        }

        /// <summary>
        /// Searches msg, then each nested sub-message depth first, and returns the first non-null
        /// value. Unlike GetProperty, id here is a plain name with no dots or brackets.
        /// </summary>
        public static object GetPropertyRecursive(this IMessage msg, string id, int index)
        {
            if (msg == null)
                return null;

            if (msg.Info.Properties.Contains(id))
            {
                IPropertyInfo info = msg.Info.Properties.FirstOrDefault(item => item.Id == id);
                string multiplicity = info.Attributes["multiplicity"];
                string nullable = info.Attributes["nullable"];

                string[] s = multiplicity.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);

                // Only a positive index is range-checked: with multiplicity "0:3", index 4 returns
                // null without calling the getter, while an index of zero or below is passed
                // through unchecked.
                if (index > 0 && multiplicity != "static")
                {
                    int startIndex = Convert.ToInt32(s[0]);
                    int endIndex = Convert.ToInt32(s[s.Length - 1]);

                    if (index > endIndex)
                        return null;
                }

                return msg.GetProperty(id, index, null);
            }

            // Each property is tried as a sub-message. Properties that are not messages give null
            // from GetMessage and are skipped, and a child that yields null moves the search on to
            // the next property.
            foreach (IPropertyInfo info in msg.Info.Properties)
            {
                IMessage m = msg.GetMessage(info.Id);

                if (m != null)
                {
                    object o = m.GetPropertyRecursive(id, index);

                    if (o != null)
                        return o;
                }
            }

            return null;
        }

        public static bool SetPropertyRecursive(this IMessage msg, string id, object value)
        {
            return msg.SetPropertyRecursive(id, 0, value);
        }

        /// <summary>
        /// Sets element index of the first property named id, found depth first, and returns false
        /// when none exists. A property whose "type" attribute starts with "bool" receives
        /// Convert.ToBoolean(value); a bool written to any other property becomes 1 or 0.
        /// </summary>
        public static bool SetPropertyRecursive(this IMessage msg, string id, int index, object value)
        {
            if (msg == null)
                return false;

            if (msg.Info.Properties.Contains(id))
            {
                string type = msg.Info.Properties[id].Attributes["type"];

                if (type != null && type.StartsWith("bool"))
                {
                    msg.SetProperty(id, index, Convert.ToBoolean(value));
                }
                else if (value is bool)
                {
                    msg.SetProperty(id, index, ((bool)value) ? 1 : 0);
                }
                else
                {
                    msg.SetProperty(id, index, value);
                }

                return true;
            }

            foreach (IPropertyInfo info in msg.Info.Properties)
            {
                IMessage m = msg.GetMessage(info.Id);

                if (m != null)
                {
                    // A child that reports success is written back with SetMessage, and each
                    // parent on the way up does the same, so the change is stored at every level.
                    if (m.SetPropertyRecursive(id, index, value))
                    {
                        msg.SetMessage(info.Id, m);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns all elements of an indexed property as a new array of size endIndex + 1,
        /// ignoring count. count only sizes the all-false array returned for a null msg or a
        /// "static" property. Elements below startIndex stay false, and a missing sub-message on a
        /// dotted path reaches the null-msg case.
        /// </summary>
        public static bool[] GetBitArray(this IMessage msg, string id, int count)
        {
            if (msg == null)
                return new bool[count];

            // look recursively through the message for the property first
            if (id.IndexOf('.') > 0)
            {
                return msg.GetMessage(id.Substring(0, id.IndexOf(".")))
                    .GetBitArray(id.Substring(id.IndexOf('.') + 1), count);
            }

            IPropertyInfo info = msg.Info.Properties[id];
            string multiplicity = info.Attributes["multiplicity"];
            string nullable = info.Attributes["nullable"];
           
            if (multiplicity != "static")
            {
                string[] s  = multiplicity.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                int startIndex = Convert.ToInt32(s[0]);
                int endIndex = Convert.ToInt32(s[s.Length - 1]);
                bool[] values = new bool[endIndex + 1];

                for(int i = startIndex; i <= endIndex; i++)
                {
                    values[i] = Convert.ToBoolean(msg.GetProperty(info.Id, i, null));
                }

                return values;
            }

            return new bool[count];
        }

        /// <summary>
        /// Writes values to the elements of the named property from 0 upward, stopping at endIndex
        /// from its multiplicity. With "0:3" and six values, only values[0] to values[3] are
        /// written; fewer values leave later elements unchanged. The start bound is not read, so
        /// writing always begins at element 0.
        /// </summary>
        public static void SetArray(this IMessage msg, string id, params object[] values)
        {
            if (msg == null)
                return;

            // look recursively through the message for the property first
            if (id.IndexOf('.') > 0)
            {
                IMessage m = msg.GetMessage(id.Substring(0, id.IndexOf(".")));
                m.SetArray(id.Substring(id.IndexOf('.') + 1), values);
                msg.SetMessage(id.Substring(0, id.IndexOf(".")), m);
                return;
            }

            IPropertyInfo info = msg.Info.Properties[id];
            string multiplicity = info.Attributes["multiplicity"];

            string[] s = multiplicity.Split(new string[1] { ":" }, StringSplitOptions.RemoveEmptyEntries);
            int endIndex = Convert.ToInt32(s[s.Length - 1]);

            for (int i = 0; i < values.Length && i <= endIndex; i++)
                msg.SetProperty(id, i, values[i]);
        }

        /// <summary>
        /// Same as SetArray, for a bool array whose elements are written unchanged.
        /// </summary>
        public static void SetBitArray(this IMessage msg, string id, bool[] values)
        {
            if (msg == null)
                return;

            // look recursively through the message for the property first
            if (id.IndexOf('.') > 0)
            {
                IMessage m = msg.GetMessage(id.Substring(0, id.IndexOf(".")));
                m.SetBitArray(id.Substring(id.IndexOf('.') + 1), values);
                msg.SetMessage(id.Substring(0, id.IndexOf(".")), m);
                return;
            }

            IPropertyInfo info = msg.Info.Properties[id];
            string multiplicity = info.Attributes["multiplicity"];

            string[] s = multiplicity.Split(new string[1] { ":" }, StringSplitOptions.RemoveEmptyEntries);
            int endIndex = Convert.ToInt32(s[s.Length - 1]);

            for (int i = 0; i < values.Length && i <= endIndex; i++)
                msg.SetProperty(id, i, values[i]);
        }

        /// <summary>
        /// Resolves a dotted, optionally indexed path to a sub-message. It returns null when msg is
        /// null, when the name is not a property, or when the value is not an IMessage. Because a
        /// null msg is accepted, a missing segment in the middle of a path ends as null instead of
        /// throwing.
        /// </summary>
        public static IMessage GetMessage(this IMessage msg, string id)
        {
            if (msg == null)
                return null;

            // look recursively through the message for the message first
            if (id.IndexOf('.') > 0)
            {
                return msg.GetMessage(id.Substring(0, id.IndexOf(".")))
                    .GetMessage(id.Substring(id.IndexOf('.') + 1));
            }

            int index = 0;

            FindArrayIndex(msg, ref id, ref index);

            if (msg.ContainsProperty(id))
                return msg.GetProperty(id, index, null) as IMessage;

            return null;
        }

        /// <summary>
        /// Creates a new message of the named type through msg's factory and stores it at id,
        /// replacing whatever was there.
        /// </summary>
        public static void SetMessage(this IMessage msg, string id, string message)
        {
            msg.SetMessage(id, msg.Factory.CreateMessage(message));
        }

        /// <summary>
        /// A dotted id fetches the child, sets the value inside it and stores the child back,
        /// recursing until one segment is left; every segment before the last must already hold a
        /// message.
        /// </summary>
        public static void SetMessage(this IMessage msg, string id, IMessage value)
        {
            // look recursively through the message for the property first
            if (id.IndexOf('.') > 0)
            {
                IMessage m = msg.GetMessage(id.Substring(0, id.IndexOf(".")));
                m.SetMessage(id.Substring(id.IndexOf('.') + 1), value);
                msg.SetMessage(id.Substring(0, id.IndexOf(".")), m);
                return;
            }

            int index = 0;

            FindArrayIndex(msg, ref id, ref index);

            msg.SetProperty(id, index, value);
        }

        /// <summary>
        /// Writes a value at a dotted, optionally indexed path. A missing intermediate message ends
        /// the call without any effect, and a missing final property is only traced as a warning. A
        /// bool written to a property whose "type" does not start with "bool" is stored as 1 or 0.
        /// </summary>
        public static void SetProperty(this IMessage msg, string id, object value)
        {
            // look recursively through the message for the property first
            if (id.IndexOf('.') > 0)
            {
                IMessage m = msg.GetMessage(id.Substring(0, id.IndexOf(".")));

                if (m == null)
                    return;

                m.SetProperty(id.Substring(id.IndexOf('.') + 1), value);
                msg.SetMessage(id.Substring(0, id.IndexOf(".")), m);
                return;
            }

            int index = 0;

            FindArrayIndex(msg, ref id, ref index);

            if (msg.Info.Properties.Contains(id))
            {
                string type = msg.Info.Properties[id].Attributes["type"];

                if (value is bool && !type.StartsWith("bool"))
                {
                    msg.SetProperty(id, index, ((bool)value) ? 1 : 0);
                }
                else
                {
                    msg.SetProperty(id, index, value);
                }
            }
            else
            {
                Trace.WriteLine("WARNING - IMessage property does not exist: " + id);
            }
        }

        /// <summary>
        /// Writes the same value to each element from startIndex to endIndex inclusive by building
        /// "id[i]"; nothing is written when endIndex is below startIndex.
        /// </summary>
        public static void SetProperty(this IMessage msg, string id, int startIndex, int endIndex, object value)
        {
            for (int i = startIndex; i <= endIndex; ++i)
            {
                msg.SetProperty(string.Format("{0}[{1}]", id, i), value);
            }
        }

        /// <summary>
        /// Traces msg's id, its Valid flag and each property, recursing into nested messages one
        /// indent level deeper. The separator line is written only when the call starts at indent
        /// level 0.
        /// </summary>
        public static void TraceProperties(this IMessage msg)
        {
            if (msg == null)
                return;

            if (Trace.IndentLevel == 0)
                Trace.WriteLine("--------------------------------------");

            Trace.Indent();

            Trace.WriteLine(string.Format("IMessage: {0} [Valid: {1}]", msg.Info.Id, msg.Valid));

            foreach (IPropertyInfo info in msg.Info.Properties)
            {
                msg.TraceProperty(info);
            }

            Trace.Unindent();
        }

        /// <summary>
        /// A static property is traced once as "Id: value (type)"; an indexed one as "Id(i): value
        /// (type)" for each element from start to end.
        /// </summary>
        private static void TraceProperty(this IMessage msg, IPropertyInfo info)
        {
            string multiplicity = info.Attributes["multiplicity"];
            string nullable = info.Attributes["nullable"];
            string type = info.Attributes["type"];
            object o = msg.GetProperty(info.Id, 0, null);
            string tname = (o == null) ? "<null>" : o.GetType().ToString();

            if (multiplicity == "static")
            {
                Trace.WriteLine(string.Format("{0}: {1} ({2})", info.Id, o, tname));

                if (o is IMessage)
                    (o as IMessage).TraceProperties();
            }
            else
            {
                string[] s = multiplicity.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                int startIndex = Convert.ToInt32(s[0]);
                int endIndex = Convert.ToInt32(s[s.Length - 1]);

                for (int i = startIndex; i <= endIndex; i++)
                {
                    o = msg.GetProperty(info.Id, i, null);
                    tname = (o == null) ? "<null>" : o.GetType().ToString();

                    Trace.WriteLine(string.Format("{0}({1}): {2} ({3})", info.Id, i, o, tname));

                    if (o is IMessage)
                        (o as IMessage).TraceProperties();
                }
            }
        }

        /// <summary>
        /// The panel argument is not used: the shared last fault is returned, from the most recent
        /// Send on any panel.
        /// </summary>
        public static Ace.CA.CAFaultException LastCaFaultException(this Ace.CA.CAPanel panel)
        {
            return LastCaException;
        }

        public static Ace.IMessage Send(this Ace.CA.CAPanel panel, Ace.IMessage message)
        {
            return panel.Send(message, TIMEOUT);
        }

        public static Ace.IMessage Send(this Ace.CA.CAPanel panel, Ace.IMessage message, int timeout)
        {
            return panel.Send(message, timeout, MAX_RETRIES);
        }

        /// <summary>
        /// Calling BeginSend and then EndSend at once blocks until the reply arrives. A
        /// CAFaultException is stored in LastCaException and null is returned; other exceptions
        /// propagate to the caller.
        /// </summary>
        public static Ace.IMessage Send(this Ace.CA.CAPanel panel, Ace.IMessage message, int timeout, int retries)
        {
            LastCaException = null;

            try
            {
                IAsyncResult ar = panel.BeginSend(message, timeout, retries, null, null);
                return panel.EndSend(ar);
            }
            catch (Ace.CA.CAFaultException caex)
            {
                LastCaException = caex;
            }

            return null;
        }

        /// <summary>
        /// Uses the panel's first event message factory; First throws InvalidOperationException
        /// when the panel has none.
        /// </summary>
        public static Ace.IMessage CreateMessage(this Ace.CA.CAPanel panel, string id)
        {
            return panel.EventMessageFactories.First().CreateMessage(id);
        }

        /// <summary>
        /// Asks the panel for one class's object list and returns one flag per index, or null on
        /// any failure. The reply property is found by the enum member's name, and the end bound of
        /// its multiplicity sizes the result: "0:31" gives 32 flags.
        /// </summary>
        public static bool[] GetDBObjList(this Ace.CA.CAPanel panel, ObjClass objCls)
        {
            try
            {
                IMessage getDBObjList = panel.CreateMessage("getDBObjList");

                getDBObjList.SetProperty("ObjClass", (int)objCls);
                IMessage resp = panel.Send(getDBObjList);

                if (resp != null && resp.Info.Id == "dbObjList")
                {
                    string s = Enum.GetName(typeof(ObjClass), objCls);
                    string[] rng = resp.Info.Properties[s].Attributes["multiplicity"]
                        .Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    int startIndex = Convert.ToInt32(rng[0]);
                    int endIndex = Convert.ToInt32(rng[rng.Length - 1]);
                    bool[] results = new bool[endIndex + 1];

                    try 
                    {
                        // Reading starts at index 0, whatever startIndex is. A null element makes
                        // the unboxing cast throw NullReferenceException, which traces the whole
                        // reply and returns null; any other exception, such as a failed cast,
                        // reaches the outer handler, which also returns null.
                        for (int i = 0; i <= endIndex; i++)
                            results[i] = (bool)resp.GetProperty(s, i, null);
                    }
                    catch(NullReferenceException) 
                    {
                        Trace.WriteLine("ERROR:  >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
                        Trace.WriteLine(string.Format("ERROR: Failed to get DBObjList for ObjClass [{0}] ...", s));
                        resp.TraceProperties();
                        Trace.WriteLine("ERROR: <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
                        return null;
                    }

                    return results;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Requests a command-control session for the given type and partitions and returns its
        /// UniqId. It returns -1 when the reply has another id or any exception occurs, including a
        /// missing reply.
        /// </summary>
        public static int CCCreate(this Ace.CA.CAPanel panel, CmdCtrlType type, bool[] partitions)
        {
            try
            {
                IMessage ccCreate = panel.CreateMessage("ccCreate");


                ccCreate.SetProperty("Type", 0, (int)type);
                ccCreate.SetBitArray("Partitions", partitions);

                ccCreate.TraceProperties();
                // BeginSend and EndSend are called directly with a 20000 timeout and zero retries,
                // so LastCaException is not updated by this request.
                IMessage response = panel.EndSend(panel.BeginSend(ccCreate,20000, 0, null,  null));

                if (response.Info.Id == "ccFault")
                {
                    int fault = (int) response.GetProperty("Fault",0,typeof(int));
                }

                if(response != null && response.Info.Id == "ccCreateResult")
                {
                    int result = (int)response.GetProperty("UniqId", 0, typeof(int));
                    Trace.WriteLine("cc Session ID " + result.ToString());
                    return result;
                }
                return -1;
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex.Message);
                return -1;
            } 
        }

        /// <summary>
        /// Returns true only when the reply is a ccDestroyResult whose Result is 0; a missing
        /// Result reads as -1 and counts as failure. After a CA fault, Send has returned null,
        /// false is returned, and the details are in LastCaException.
        /// </summary>
        public static bool CCDestroy(this Ace.CA.CAPanel panel, int ccUniqId)
        {
            IMessage ccDestroy = panel.CreateMessage("ccDestroy");
            ccDestroy.SetProperty("UniqId", ccUniqId);

            IMessage response = panel.Send(ccDestroy);
            if (response != null)
            {
                if (response.Info.Id == "ccDestroyResult")
                {
                    if (response.GetProperty("Result", -1) == 0)
                    {
                        return true; //destroy succeeded
                    }
                }
            }
            return false; //destroy failed
        }

        /// <summary>
        /// Sends a ccFunc request whose ParamIn holds a DEALERLOCK sub-message carrying the flag,
        /// and returns true only for a ccFuncResult reply. A null reply from Send makes the Info
        /// access throw, which the catch turns into false.
        /// </summary>
        public static bool SetDealerLock(this Ace.CA.CAPanel panel, int ccUniqId, bool bSettingValue)
        {
            bool retVal = false; //defaults to failed

            try
            {
                IMessage ccFunc = panel.CreateMessage("ccFunc");

                //Set ccFunc info
                //CcFuncParamIn == DEALERLOCK
                ccFunc.SetMessage("ParamIn", "CcFuncParamIn");
                // ParamIn must be stored first, because this dotted call reads ParamIn back
                // through GetMessage before setting DEALERLOCK inside it.
                ccFunc.SetMessage("ParamIn.DEALERLOCK", "CcFuncParamInDealerlock");
                ccFunc.SetProperty("ParamIn.DEALERLOCK.SET", bSettingValue);
                ccFunc.SetProperty("UniqId", ccUniqId);

                IMessage response = panel.Send(ccFunc);

                //Process response
                if (response.Info.Id == "ccFuncResult" )
                {
                  retVal = true;//success
                }
                return retVal;
            }
            catch(Exception)
            {
            }
            return false;//exception caught
        }

        public static bool SetPanelTime(this Ace.CA.CAPanel panel, int ccUniqId)
        {
            bool retVal = false; //defaults to failed

            try
            {
                IMessage ccFunc = panel.CreateMessage("ccFunc");

                //Set ccFunc info
                //CcFuncParamIn == TIME_DATE_CTL
                ccFunc.SetMessage("ParamIn", "CcFuncParamIn");
                ccFunc.SetMessage("ParamIn.TIME_DATE_CTRL", "CcFuncParamInTimeDateCtrl");

                DateTime Jan1_1970 = new DateTime(1970, 1, 1);
                // Whole seconds elapsed from Jan1_1970 to the current UTC time; the cast drops any
                // fraction.
                long cTime = (long)DateTime.UtcNow.Subtract(Jan1_1970).TotalSeconds;
                ccFunc.SetProperty("ParamIn.TIME_DATE_CTRL.SET", cTime);
                ccFunc.SetProperty("UniqId", ccUniqId);

                IMessage response = panel.Send(ccFunc);

                //Process response
                if (response.Info.Id == "ccFuncResult")
                {
                    retVal = true;//success
                }

                return retVal;
            }
            catch (Exception)
            {
            }
            return false;//exception caught
        }

        /// <summary>
        /// Requests the panel clock and returns it as seconds since Jan1_1970. It returns 0 when
        /// the reply is not a ccFuncResult or an exception occurs. The request sets the GET field
        /// to 0, and the answer is read from ParamOut in the reply.
        /// </summary>
        public static UInt32 GetPanelTime(this Ace.CA.CAPanel panel, int ccUniqId)
        {
            UInt32 panelTime = 0; //initialize

            try
            {
                IMessage ccFunc = panel.CreateMessage("ccFunc");

                //Set ccFunc info
                //CcFuncParamIn == TIME_DATE_CTL
                ccFunc.SetMessage("ParamIn", "CcFuncParamIn");
                ccFunc.SetMessage("ParamIn.TIME_DATE_CTRL", "CcFuncParamInTimeDateCtrl");

                DateTime Jan1_1970 = new DateTime(1970, 1, 1);
                ccFunc.SetProperty("ParamIn.TIME_DATE_CTRL.GET", 0);
                ccFunc.SetProperty("UniqId", ccUniqId);

                IMessage response = panel.Send(ccFunc);

                //Process response
                if (response.Info.Id == "ccFuncResult")
                {
                    // The literal 0 selects the int overload of GetProperty, so a missing value
                    // reads as 0; the int is then cast to UInt32.
                    panelTime = (UInt32)response.GetProperty("ParamOut.TIME_DATE_CTRL.GET", 0);                    
                }
                // Local time is computed only for the trace line; the raw seconds are returned.
                DateTime panelLocalTime = Jan1_1970.AddSeconds((double)panelTime).ToLocalTime();
                Trace.WriteLine("Panel time: " + panelLocalTime.ToString());
                return panelTime;
            }
            catch (Exception)
            {
            }
            return panelTime;//exception caught
        }

        /// <summary>
        /// Keeps only digits and dots from the version text before parsing, so "v1.2.3b" becomes
        /// "1.2.3". The Version constructor throws when the result is empty or has fewer than two
        /// parts.
        /// </summary>
        public static Version GetVersion(this Ace.CA.ICADeviceDiscovery discovery)
        {
            string version = string.Empty;

            for (int i = 0; i < discovery.Version.Length; i++)
            {
                if (!Char.IsDigit(discovery.Version[i]) && !discovery.Version[i].Equals('.'))
                    continue;

                version += discovery.Version[i].ToString();
            }

            return new Version(version);
        }

        /*
         * DecodeSerialNumber is used to get the actual barcode info from the device level. Use it with EncodeSerialNumber
         * to Encode the barcode info on the way into CA and decode the serial number after it's read from the panel
         */
        public static string DecodeSerialNumber(this Ace.CA.ICADeviceDiscovery discovery)
        {
            // Short serial numbers are padded on the left with 'p', which EncSn produces for a '0'
            // digit with no leading digit folded in, so the loops below can always read 16 bytes.
            // For a longer string, only the first 16 characters are read.
            string sn = discovery.SerialNumber;
            if (sn.Length < 16)
                sn = sn.PadLeft(16, 'p');

            byte[] data = System.Text.Encoding.ASCII.GetBytes(sn);
            List<byte> res = new List<byte>();

            // Each of the eight byte pairs can carry one leading digit in its high nibbles. After
            // 0x20 is subtracted from each byte, the two high nibbles are added, and a sum below
            // 10 is emitted. A pair of untouched bytes, each with high nibble 7, sums to 5 + 5 =
            // 10 and is skipped.
            for (int i = 0; i < 16; i += 2)
            {
                int digitSum = ((data[i] - 32) >> 4);
                digitSum += ((data[i + 1] - 32) >> 4);

                if (digitSum < 10)
                {
                    res.Add((byte)(digitSum + '0'));
                }
            }

            // Each of the 16 bytes then gives its low nibble as a digit, so the result is up to
            // eight leading digits followed by 16 digits. For example, "pppppppppppppqrs" gives no
            // leading digits, then "0000000000000123".
            for (int i = 0; i < 16; i++)
            {
                res.Add((byte)((data[i] & 0xF) + '0'));
            }

            return System.Text.Encoding.ASCII.GetString(res.ToArray());
        }


        /* 
         * Encodes a decoded barcode back into its CA encoded format.
         */
        public static string EncSn(string sn)
        {
            // Digits stay right-aligned: short input is padded with '0' to 16 characters, and
            // anything beyond 24 is cut from the left. The last 16 characters become the output,
            // and up to 8 before them are folded into it.
            sn = sn.PadLeft(16, '0');
            if (sn.Length > 24)
                sn = sn.Substring(sn.Length - 24);

            byte[] data = System.Text.Encoding.ASCII.GetBytes(sn);

            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] < '0' || data[i] > '9')
                    data[i] = 0x30;
            }

            // Non-digits were already forced to '0', so adding 0x40 turns every byte into 0x70 to
            // 0x79, the untouched pairs that DecodeSerialNumber skips.
            for (int i = 0; i < data.Length; i++)
            {
                data[i] += 0x40;
            }

            // Each extra leading digit i is folded into the high nibbles of a pair at pairIndex =
            // 2i + 32 - length. With 24 characters, digit 0 goes to bytes 8 and 9 and digit 7 to
            // bytes 22 and 23, all inside the returned last 16. The two high nibbles, each less 2,
            // add up to the digit (3 gives 0 and 3, 8 gives 3 and 5), and the low nibbles are
            // kept.
            for (int i = 0; i < data.Length - 16; i++)
            {
                int pairIndex = i * 2 + data.Length - (data.Length - 16) * 2;
                byte digit = (byte)(data[i] & 0xF);

                if (digit <= 5)
                {
                    data[pairIndex + 1] = (byte)((digit << 4) + 0x20 | (data[pairIndex + 1] & 0xF));
                    data[pairIndex] = (byte)(0x20 | (data[pairIndex] & 0xF));
                }
                else
                {
                    data[pairIndex] = (byte)(((digit - 5) << 4) + 0x20 | (data[pairIndex] & 0xF));
                    data[pairIndex + 1] = (byte)(0x70 | (data[pairIndex + 1] & 0xF));
                }
            }

            return System.Text.Encoding.ASCII.GetString(data, data.Length - 16, 16);
        }
        /// <summary>
        /// Produces the same 16-character form, working on a reversed copy so the last 16 digits
        /// sit at indexes 0 to 15 and up to 8 extra leading digits sit at 16 to 23. For example,
        /// "123" gives "pppppppppppppqrs", the same as EncSn.
        /// </summary>
        public static string EncodeSerialNumber(string barcode)
        {
            barcode = barcode.PadLeft(16, '0');
            byte[] data = System.Text.Encoding.ASCII.GetBytes(barcode);
            Array.Reverse(data);

            for (int i = 0; i < data.Length; i++)
                if (data[i] < (byte)'0' || data[i] > (byte)'9')
                    data[i] = (byte)'0';         

            // Subtracting 16 moves the low digits from 0x30–0x39 down to 0x20–0x29, leaving a high
            // nibble that the pair loop below raises.
            for (int i = 0; i < 16; i++)           
                data[i] -= 16;              

            // Position i owns the pair at reversed indexes 2(i - 16) and one above. A digit up to
            // 5 raises the first byte's high nibble by the digit, and a larger digit raises it by
            // 5 and the second byte by digit - 5. A missing digit raises both by 5, giving
            // 0x70-range bytes that decode as no leading digit. Input beyond 24 characters is
            // ignored.
            for (int i = 16; i < 24; i++)
            {
                int pairIndex = (i - 16) * 2;
                if (i < data.Length)
                {
                    byte digit = (byte)(data[i] - '0');

                    if (digit <= 5)
                    {
                        data[pairIndex] += (byte)(digit << 4);
                    }
                    else
                    {
                        data[pairIndex] += 0x50;
                        data[pairIndex + 1] += (byte)((digit - 5) << 4);
                    }
                }
                else
                {
                    data[pairIndex] += 0x50;
                    data[pairIndex + 1] += 0x50;
                }
            }

            // Reversing back puts the 16 modified bytes at the end, which is the part returned.
            Array.Reverse(data);
            return System.Text.Encoding.ASCII.GetString(data, data.Length - 16, 16);
        }
    }
}
