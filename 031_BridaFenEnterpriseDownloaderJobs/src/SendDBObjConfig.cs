/*
 * Runs select, insert and delete exchanges with a panel for one DBObjConfigBase. Each method
 * builds a request from the object's class name and panel index, then sends it up to MAX_RETRIES
 * times through Send. A loop stops early on the expected reply or on a CA fault. The last reply
 * and fault are copied onto the config, and UpdateActionResult then sets its outcome. Insert uses
 * a Response left by an earlier Select, so panel fields that the subclass does not set keep their
 * current values.
 */
using System;
using Ace.CA;
using Ace;
using System.Diagnostics;
using CommonObjects;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    class SendDBObjConfig
    {
        #region CONSTANT
        /// <summary>
        /// Passed to BeginSend as the timeout; it is a public mutable field, so it can be changed
        /// per instance.
        /// </summary>
        public Int32 TIMEOUT = 12000;
        private static readonly int MAX_RETRIES = 10;
        #endregion
        #region private members

        /// <summary>
        /// Shared by all operations of this instance and cleared at the start of each Send, so
        /// after a loop it reflects only the last attempt.
        /// </summary>
        public CAFaultException m_lastCAException = null;

        #endregion
        #region public methods

        private IMessage Send(CAPanel panel, IMessage msg)
        {
            m_lastCAException = null;
            try
            {
                // Calling EndSend right after BeginSend makes the send blocking; the panel is
                // passed as the async state.
                var ia = panel.BeginSend(msg, TIMEOUT, 0, null, panel);

                return panel.EndSend(ia);
            
            }
            catch (CAFaultException ae)
            {
                // A kept fault ends the retry loops. Other exceptions are only logged and return
                // null, so the loops retry them.
                m_lastCAException = ae;
                Trace.WriteLine("CA_JobProcessor.Send()  AtsFaultException occured: " + ae.Message);
                return null;
            }
            catch (Exception ae)
            {
                Trace.WriteLine(ae.Message);
                return null;
            }
        }

        /// <summary>
        /// Requests the object at PanelIndex and parses the record only when the reply gives back
        /// the same index. A fault ends the loop at once, but a wrong index retries; asking for 3
        /// and getting 4 means another attempt.
        /// </summary>
        public void Select(IMessageFactory factory, CAPanel panel, DBObjConfigBase data)
        {
            int panelIndex = -1;
            IMessage xml = factory.CreateMessage("select");
            xml.SetProperty(data.ClassName, 0, data.PanelIndex);

            IMessage result = null;
            IMessage objid = null;

            for (int i = 0; i < MAX_RETRIES; i++)
            {
                result = Send(panel, xml);

                //Select result 'selectResult' VS. 'fault'
                if ((result != null) && (result.Info.Id == "selectResult"))
                {
                    objid = result.GetMessage("ObjId");
                    panelIndex = (objid != null) ? objid.GetProperty(data.ClassName, -1) : -1;
                }

                //Check for success
                if (((result != null) && (result.Info.Id == "selectResult") && (objid != null) && (panelIndex == data.PanelIndex))
                    || (m_lastCAException != null))

                {
                    //Successful read, exit loop...
                    break;
                }


                // Reached for a null reply without a fault, for a reply that is not selectResult,
                // or for a selectResult with no ObjId or a different index.
                LogManager.Write(LogLevel.ERROR, string.Format("ERROR while reading Record:{0} Class:{1} PanelIndex:{2}", data.RecordName, data.ClassName, data.PanelIndex));

                // objid and panelIndex change only on selectResult replies, so after a later reply
                // of another type they still hold values from an earlier attempt.
                if (objid == null)
                    {
                    LogManager.Write(LogLevel.ERROR, string.Format("ERROR: CAPanel.Send(SELECT {0}[{1}]) returned invalid message: {2}", data.ClassName, data.PanelIndex, (result == null) ? "<null>" : result.Info.Id));
                    }
                else
                    {
                    LogManager.Write(LogLevel.ERROR, string.Format("ERROR: CAPanel.Send(SELECT {0}[{1}])  returned wrong index item... [Received: selectResult({2}[{3}])]", data.ClassName, data.PanelIndex,GetObjClass(objid),panelIndex));
                    }
                
            }

            // After MAX_RETRIES attempts without success, result holds the last reply, which may
            // be null.
            data.LastException = m_lastCAException;

            // The record is parsed only when the last reply carries the requested index and has an
            // ObjConfig.
            if (result != null)
            {
                IMessage roRecord = result.GetMessage("ObjConfig");
                if ((roRecord != null) && (panelIndex == data.PanelIndex))
                {
                    // Response is the class record, not the whole reply, so that Insert can reuse
                    // it as the record to send.
                    data.Response = roRecord.GetMessage(data.ClassName);
                    data.ParseRecord(data.Response);
                }
                else
                { 
                    Trace.WriteLine("ERROR >>>>>>>>>>>>>>>>>>>>>>>>>>>>");
                    Trace.WriteLine(string.Format("ERROR: Message select {0}({1}) - Response message {2}", data.ClassName, data.PanelIndex, result.Info.Id));
                    xml.TraceProperties();
                    result.TraceProperties();
                    Trace.WriteLine("ERROR <<<<<<<<<<<<<<<<<<<<<<<<<<<<");
                }
            }
            data.UpdateActionResult();
        }

        /// <summary>
        /// Sends an ObjId holding the panel index and an ObjConfig holding the record; a
        /// dbSynchStamp reply or a fault ends the retries.
        /// </summary>
        public void Insert(IMessageFactory factory, CAPanel panel, DBObjConfigBase data)
        {
            IMessage objid = factory.CreateMessage("ObjId");
            objid.SetProperty(data.ClassName, 0, data.PanelIndex);

            IMessage objConfig = factory.CreateMessage("ObjConfig");
            // The record selected from the panel, if any, so that the fields not set keep their values.
            IMessage record = data.Response ?? factory.CreateMessage(data.RecordName);
            // SaveToRecord changes the record in place, so a record held in Response is changed
            // too.
            data.SaveToRecord(record);
            objConfig.SetProperty(data.ClassName, 0, record);

            IMessage xml = factory.CreateMessage("insert");
            xml.SetProperty("ObjId", 0, objid);
            xml.SetProperty("ObjConfig", 0, objConfig);
            xml.TraceProperties();

            IMessage result = null;
            
            for (int i = 0; i < MAX_RETRIES; i++)
            {
                result = Send(panel, xml);

                if (((result != null) && (result.Info.Id == "dbSynchStamp")) 
                    || (m_lastCAException != null))

                {
                    break;
                }

                LogManager.Write(LogLevel.ERROR, string.Format("ERROR CAPanel.Send(Insert {0}[{1}]) returned invalid message: {2}", data.ClassName, data.PanelIndex, (result == null) ? "<null>" : result.Info.Id));
            }

            // Response now holds the insert reply or null, replacing the selected record, so a
            // second Insert starts from a fresh record.
            data.Response = result;
            data.LastException = m_lastCAException;
            data.UpdateActionResult();
        }

        /// <summary>
        /// Uses the same retry rule as Insert but logs nothing per attempt. A fault whose message
        /// contains "_NO_OBJECT" still counts as success in UpdateActionResult.
        /// </summary>
        public void Delete(IMessageFactory factory, CAPanel panel, DBObjConfigBase data)
        {
            IMessage xml = factory.CreateMessage("delete");
            xml.SetProperty(data.ClassName, 0, data.PanelIndex);
            IMessage result = null;

            for (int i = 0; i < MAX_RETRIES; i++)
            {
                result = Send(panel, xml);

                if ((result != null) && (result.Info.Id == "dbSynchStamp")
                    || (m_lastCAException != null))
                {
                    break;
                }
            }

            data.Response = result;
            data.LastException = m_lastCAException;
            data.UpdateActionResult();
        }

        /// <summary>
        /// Returns the id of the first declared property that has a value, which names the class an
        /// ObjId points to in log text. It returns an empty string if none has a value or objID is
        /// null.
        /// </summary>
        private string GetObjClass(IMessage objID)
        {
            if (objID != null)
            {
                foreach (IPropertyInfo p in objID.Info.Properties)
                {
                    if (objID.GetProperty(p.Id) != null)
                    {
                        return p.Id;
                    }
                }
            }
            return string.Empty;
        }

        #endregion
    }
}
