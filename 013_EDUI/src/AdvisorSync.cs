/*
 * Talks HTTP to a REST server and a firmware server. It logs in or registers with a product key,
 * fetches account XML for panels by serial number, and pushes, removes and queries firmware
 * upgrades for panels and touch screens. Most panel calls post a form-encoded query to "panels"
 * through DoHttpAsyncRequest. That method starts an asynchronous request and blocks until
 * FinishWebRequest signals, leaving the outcome in the inherited LastStatusCode, LastMessage and
 * LastException, which the callers then read. Since results pass through this shared instance
 * state, GetAccount and GetTouchScreenStatus serialize on a lock. The static constructor adds a
 * file log target, and each instance adds a certificate validation callback.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Timers;
using System.Xml;

using CommonObjects;
using System.Collections.Generic;
using System.Threading;


namespace EDUI
{
    class AdvisorSync : HttpWebRequestEx
    {
        #region Private Member Variables
        /// <summary>
        /// Base REST address, normalized by the constructor to end in "/rest/"; request paths such
        /// as "login", "register" and "panels" are appended to it.
        /// </summary>
        private Uri restfulURI;
        private Uri firmwareURI;
        /// <summary>
        /// Lock taken by GetAccount and GetTouchScreenStatus so their request and read of
        /// LastMessage do not interleave with each other.
        /// </summary>
        private object share = new object();

        /// <summary>
        /// Password used to open the client certificate embedded as a resource.
        /// </summary>
        private const string firmwareCertPassword = "<client-certificate-password>";
        /// <summary>
        /// Manifest resource name of the embedded client certificate read by GetClientCertificate.
        /// </summary>
        private const string clientCertName = "EDUI.generic_client.pfx";
        /// <summary>
        /// Timeout in milliseconds for the wait registered in DoHttpAsyncRequest: 1,800,000 ms is
        /// 30 minutes.
        /// </summary>
        private const int HttpTimeout = 1800000;
        #endregion Private Member Variables

        #region Static Functions
        /// <summary>
        /// Runs once, before the first use of the class, so all instances share one file log
        /// target. The directory is under common application data. The file name is the process's
        /// friendly name without extension plus "Http", so "EDUI.exe" gives "EDUIHttp". Messages up
        /// to Debug level are written.
        /// </summary>
        static AdvisorSync()
        {
            string logDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Northwind Enterprise\\E4CommServer");
            string fileName = string.Format("{0}{1}", Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName), "Http");

            LogLevel maxLevel = LogLevel.Debug;

            HttpLogManager.Add(new FileLogTarget(logDir, fileName, maxLevel));
        }
        #endregion Static Functions

        #region Constructors

        public AdvisorSync(string productKey, string clientsNo)
        {
            // Start with REST URL from user configuration, append the 'rest' virtual directory
            string restUrl = EDUIConfig.EDUIConfigManager.EDUIConfig.PingRestServer;
            if (!restUrl.Contains(Uri.SchemeDelimiter))
            {
                restUrl = Uri.UriSchemeHttps + Uri.SchemeDelimiter + restUrl;
            }
            
            if(!restUrl.EndsWith("/rest/", StringComparison.InvariantCultureIgnoreCase))
            {
                if (restUrl.EndsWith(@"/"))
                {
                    restUrl += "rest/";
                }
                else
                {
                    restUrl += "/rest/";
                }
            }

            restfulURI = new Uri(restUrl);

            // Start with firmware URL from user configuration (e.z. https://10.0.0.36:8080)
            firmwareURI = new Uri(EDUIConfig.EDUIConfigManager.EDUIConfig.FirmwareServer);

            ProductKey = productKey.Replace("-", "").Replace(" ", "");
            ClientsNo = clientsNo;
            SKU = "AIO-EDS";

            // default certificate validation
            ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;

        }
        /// <summary>
        /// Removes the validation callback this instance added in the constructor.
        /// </summary>
        ~AdvisorSync()
        {
            ServicePointManager.ServerCertificateValidationCallback -= ValidateServerCertificate;
        }
        #endregion Constructors

        #region Public Properties
        private string ProductKey
        {
            get;
            set;
        }
        private string ClientsNo
        {
            get;
            set;
        }
        private string SKU
        {
            get;
            set;
        }
        /// <summary>
        /// Called by the thread pool when the wait registered in DoHttpAsyncRequest ends. On
        /// timeout it aborts the request. EndGetResponse in FinishWebRequest then throws a
        /// WebException with no response, so LastMessage keeps "Request time out" and the status is
        /// 0.
        /// </summary>
        private void TimeoutCallback(object state, bool timedOut)
        {
            if (timedOut)
            {
                HttpWebRequest request = state as HttpWebRequest;
                if (request != null)
                {
                    LastMessage = "Request time out";
                    request.Abort();
                }
            }
        }
        #endregion Public Properties

        #region Public Functions
        /// <summary>
        /// Sends GET {rest}login?clientsno=... with the product key in the ISSession header.
        /// Success means the inherited GetResponse reported 200 OK; any exception is stored and
        /// gives false.
        /// </summary>
        public bool Login(string username, string password)
        {
            try
            {
                LastException = null;
                LastMessage = string.Empty;
                LastStatusCode = 0;

                HttpWebRequest request = HttpWebRequestEx.Create(string.Format("{0}login?clientsno={1}", restfulURI.AbsoluteUri, Uri.EscapeUriString(ClientsNo)), "GET");

                request.Headers.Add("ISSession", ProductKey);

                return GetResponse(request, HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                LastException = ex;
                LastMessage = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// POSTs a form body such as "clientsno=C1&amp;sku=AIO-EDS&amp;pk=AB12CD" to
        /// {rest}register, with the credentials in the ISLogin and ISPassword headers. The return
        /// value of GetResponse is not used. Success is decided from Response, and either 200 or
        /// 201 counts.
        /// </summary>
        public bool Register(string username, string password)
        {
            try
            {
                LastException = null;
                LastMessage = string.Empty;
                LastStatusCode = 0;

                HttpWebRequest request = HttpWebRequestEx.Create(restfulURI.AbsoluteUri + @"register", "POST");
                request.ContentType = "application/x-www-form-urlencoded";

                request.Headers.Add("ISLogin", username);
                request.Headers.Add("ISPassword", password);

                string queryString = string.Format
                            (
                                "{0}&{1}&{2}",
                                "clientsno=" + Uri.EscapeUriString(ClientsNo),
                                "sku=" + Uri.EscapeUriString(SKU),
                                "pk=" + Uri.EscapeUriString(ProductKey)
                            );
                SetBody(request, queryString);

                GetResponse(request, HttpStatusCode.Created);
                if (Response != null)
                {
                    if(Response.StatusCode == HttpStatusCode.OK || Response.StatusCode==HttpStatusCode.Created)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                LastException = ex;
                LastMessage = ex.Message;
                return false;
            }

            return false;
        }
        /// <summary>
        /// Completion callback for BeginGetResponse, running on a thread pool thread. On success it
        /// stores the status and body. On a WebException it stores the error response's status and
        /// body when there is one. The event is set in finally, whatever happened, because
        /// DoHttpAsyncRequest blocks on it; if it were never set, the caller would wait forever.
        /// </summary>
        private void FinishWebRequest(IAsyncResult result)
        {
            Uri ret = null;

            RequestState state = (RequestState)result.AsyncState;

            HttpWebRequest webRequest = state.request;

            ret = webRequest.RequestUri;
            try
            {
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.EndGetResponse(result);
                if (webResponse != null)
                {
                    LastException = null;
                    LastStatusCode = webResponse.StatusCode;
                    LastMessage = GetBody(webResponse);
                }
                webResponse.Close();
            }
            catch (WebException wex)
            {
                LastException = wex;
                // An abort or a connection failure leaves Response null; the status code is then 0
                // and the message is the timeout text, or else the exception's.
                HttpWebResponse errorResponse = wex.Response as HttpWebResponse;
                LastMessage = errorResponse != null ? GetBody(errorResponse) : (string.IsNullOrEmpty(LastMessage) ? wex.Message : LastMessage);
                LastStatusCode = errorResponse != null ? errorResponse.StatusCode : (HttpStatusCode)0;
                HttpLogManager.Write(LogLevel.Error, string.Format("WebException in FinishWebRequest URL={0}; StatusCode={1}; Response = {2} ", ret, LastStatusCode, LastMessage));
            }
            finally
            {
                HttpLogManager.Write(LogLevel.Debug, string.Format("FinishWebRequest Request URL={0}; StatusCode={1}; Response = {2} ", ret, LastStatusCode, LastMessage));
                state.responseDoneEvent.Set();
            }
        }

        /// <summary>
        /// Reads the whole error body as UTF-8 text, but only when the reported length is under 64
        /// MiB minus one (67,108,863 bytes). WebResponse reports -1 for an unknown length, which
        /// also passes. Otherwise, or with no response, the default text is returned.
        /// </summary>
        public string GetErrorMessage(WebException wex)
        {
            string message = "Cannot retrieve Exception message from the PING server";
            MemoryStream ms = new MemoryStream();
            const int maxProcessedByteCount = 64 * 1024 * 1024 - 1;
        
            if (wex.Response != null && wex.Response.ContentLength < maxProcessedByteCount )
            {
                wex.Response.GetResponseStream().CopyTo(ms);
                message = Encoding.UTF8.GetString(ms.ToArray());
            }

            return message;
        }
        /// <summary>
        /// Posts id=serial to "panels" under the lock and parses LastMessage. When the first node
        /// is named "string", the real document arrives as escaped text inside that element and is
        /// parsed a second time. For example,
        /// "&lt;string&gt;&amp;lt;Account/&amp;gt;&lt;/string&gt;" returns a document whose root is
        /// Account. An empty or non-XML body makes LoadXml throw, and the result is null.
        /// </summary>
        public XmlDocument GetAccount(string serialNumber)
        {
            lock (share)
            {
                try
                {
                    LastException = null;
                    LastMessage = string.Empty;
                    HttpLogManager.Write(LogLevel.Debug, string.Format("HTTP in GetAccount Serial number = {0}", serialNumber));
                    DoHttpAsyncRequest(BuildQueryString("id", serialNumber));
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, LoadXml fetches no external DTD or entity named in the
                    // server's reply.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(LastMessage);
                    XmlNode nd = xmlDoc.FirstChild;
                    if (nd.Name.Equals("string"))
                    {
                        XmlDocument innerDoc = new XmlDocument();
                        innerDoc.XmlResolver = null;
                        innerDoc.LoadXml(nd.InnerText);
                        return innerDoc;
                    }
                    else
                        return xmlDoc;

                }
                catch (Exception ex)
                {
                    HttpLogManager.Write(LogLevel.Error, string.Format("Exception in GetAccount {0}", ex.Message));
                }
                return null;
            }
        }
        /// <summary>
        /// Text containing "/&gt;" is taken as XML, and the stored LastMessage is loaded as the
        /// document. Other text is wrapped as
        /// &lt;Status&gt;&lt;Message&gt;text&lt;/Message&gt;&lt;/Status&gt;, so "busy" yields a
        /// Message element holding "busy".
        /// </summary>
        private XmlDocument GetResponseContent(string lastMsg)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            if (lastMsg.Contains("/>"))
            {
                xmlDoc.LoadXml(LastMessage);
            }
            else
            {
                XmlNode child1 = xmlDoc.CreateNode(XmlNodeType.Element, "Status", "");
                XmlNode child2 = xmlDoc.CreateNode(XmlNodeType.Element, "Message", "");
                child2.InnerXml = lastMsg;
                child1.AppendChild(child2);
                xmlDoc.AppendChild(child1);
            }
            return xmlDoc;
        }
        /// <summary>
        /// Requests an upgrade with the fixed clients number "UTCADMIN" and firmware "aio-advisor".
        /// Only 202 Accepted or 200 OK gives true; 412 and every other status give false. Response
        /// errors are recorded by FinishWebRequest, so only a WebException thrown while starting
        /// the request reaches this catch; other exceptions propagate to the caller.
        /// </summary>
        public bool PushUpgrade(string serialNumber, string firmwareId)
        {
            try
            {
                LastException = null;
                LastMessage = string.Empty;
                HttpLogManager.Write(LogLevel.Debug, string.Format("HTTP in PushUpgrade Serial number = {0}", serialNumber));
                DoHttpAsyncRequest(BuildQueryString(new string[]{
					                        "id", serialNumber,
					                        "resource", "upgrade",
                                            "clientsno", "UTCADMIN",
                                            "firmware", "aio-advisor"}));
                if (LastStatusCode == HttpStatusCode.Accepted || LastStatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
                else if (LastStatusCode == HttpStatusCode.PreconditionFailed)
                {
                    //Conflict
                    return false;
                }

            }
            catch (WebException e)
            {
                LastMessage = e.Response != null ? GetBody(e.Response) : e.Message;
                LastException = e;
                HttpLogManager.Write(LogLevel.Error, string.Format("Exception in PushUpgrade {0}", e.Message));
                return false;
            }
            return false;
        }
        /// <summary>
        /// Same request-and-unwrap pattern as GetAccount with resource "status", but without the
        /// lock. Any failure is logged and gives null.
        /// </summary>
        public XmlDocument GetUpgradeStatus(string serialNumber)
        {
            try
            {
                LastException = null;
                LastMessage = string.Empty;
                HttpLogManager.Write(LogLevel.Debug, string.Format("HTTP in GetUpgradeStatus, Serial number = {0}", serialNumber));
                DoHttpAsyncRequest(BuildQueryString(new string[]{
					                        "id", serialNumber,
					                        "resource", "status",
                                            "clientsno", "UTCADMIN",
                                            "firmware", "aio-advisor"}));

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(LastMessage);
                XmlNode nd = xmlDoc.FirstChild;
                if (nd.Name.Equals("string"))
                {
                    XmlDocument innerDoc = new XmlDocument();
                    innerDoc.XmlResolver = null;
                    innerDoc.LoadXml(nd.InnerText);
                    return innerDoc;
                }
                else
                    return xmlDoc;

            }
            catch (Exception ex)
            {
                HttpLogManager.Write(LogLevel.Error, string.Format("Exception in GetUpgradeStatus {0}", ex.Message));
            }
            return null;
        }
        /// <summary>
        /// Sends a GET to the firmware server with the embedded client certificate attached. The
        /// body is parsed only when GetResponse reports 200 OK. Otherwise, or when an exception is
        /// stored in LastException, the result is null.
        /// </summary>
        public XmlDocument GetFirmwareList()
        {
            try
            {
                LastException = null;
                LastMessage = string.Empty;
                X509Certificate2 cert = GetClientCertificate();
                HttpWebRequest request = HttpWebRequestEx.Create(firmwareURI.AbsoluteUri,"GET");
                request.ClientCertificates.Add(cert);
                System.Diagnostics.Trace.WriteLine("Port number: " + request.Address.Port.ToString());

                if(GetResponse(request,HttpStatusCode.OK))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
					xmlDoc.LoadXml(LastMessage);                 
                    HttpLogManager.Write(LogLevel.Error, string.Format("GetFirmwareList = {0}", LastMessage));
                    return xmlDoc;
                }
            }
            catch (Exception ex)
            {
                LastException = ex;
                LastMessage = ex.Message;
                HttpLogManager.Write(LogLevel.Error, string.Format("Exception in GetFirmwareList {0}", ex.Message));
            }
            return null;
        }
        private HttpWebRequest DoHttpAsyncRequest(string queryString)
        {
            HttpWebRequest request = HttpWebRequestEx.Create(string.Format("{0}panels", restfulURI.AbsoluteUri), "POST");
            request.Headers.Add("ISSession", ProductKey);
            request.ContentType = "application/x-www-form-urlencoded";

            if (!string.IsNullOrEmpty(queryString))
            {
                SetBody(request, queryString);
            }
            else
            {
                // must set content length explicitly since we are not writing to the input stream
                request.ContentLength = 0;
            }
            RequestState state = new RequestState();
            state.request = request;
            state.responseDoneEvent = new ManualResetEvent(false);

            HttpLogManager.Write(LogLevel.Debug, string.Format("******* Begin HTTP Request {0}/{1}", request.RequestUri.ToString(), queryString));
            ThreadPool.RegisterWaitForSingleObject(request.BeginGetResponse(FinishWebRequest, state).AsyncWaitHandle, TimeoutCallback, request, HttpTimeout, true);
            state.responseDoneEvent.WaitOne();
            return request;
        }

        /// <summary>
        /// Request a list of touch screens associated with the specified panel
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public XmlDocument GetTouchScreenList(string serialNumber)
        {
            try
            {
                LastException = null;
                LastMessage = string.Empty;
                HttpLogManager.Write(LogLevel.Debug, string.Format("HTTP in GetTouchScreenList, Serial number = {0}", serialNumber));
                // Resource "cpx" with no clients number or firmware; the reply is unwrapped the
                // same way as in GetAccount.
                DoHttpAsyncRequest(BuildQueryString(new string[]{
					                        "id", serialNumber,
					                        "resource", "cpx"}));

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(LastMessage);
                XmlNode nd = xmlDoc.FirstChild;
                if (nd.Name.Equals("string"))
                {
                    XmlDocument innerDoc = new XmlDocument();
                    innerDoc.XmlResolver = null;
                    innerDoc.LoadXml(nd.InnerText);
                    return innerDoc;
                }
                else
                    return xmlDoc;

            }
            catch (Exception ex)
            {
                HttpLogManager.Write(LogLevel.Error, string.Format("Exception in GetUpgradeStatus {0}", ex.Message));
            }
            return null;
        }

      public XmlDocument GetTouchSreenVersion(string serialNumber, string macNumber)
        {
            try
            {
                LastException = null;
                LastMessage = string.Empty;
                HttpLogManager.Write(LogLevel.Debug, string.Format("HTTP in GetTouchSreenVersion, Serial number = {0}", serialNumber));
                // Sends only the serial number and MAC, with no resource field; a body wrapped in
                // a "string" element is unwrapped as in GetAccount.
                DoHttpAsyncRequest(BuildQueryString(new string[]{
					                        "id", serialNumber,
					                        "mac", macNumber}));

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(LastMessage);
                XmlNode nd = xmlDoc.FirstChild;
                if (nd.Name.Equals("string"))
                {
                    XmlDocument innerDoc = new XmlDocument();
                    innerDoc.XmlResolver = null;
                    innerDoc.LoadXml(nd.InnerText);
                    return innerDoc;
                }
                else
                    return xmlDoc;

            }
            catch (Exception ex)
            {
                HttpLogManager.Write(LogLevel.Error, string.Format("Exception in GetTouchSreenVersion {0}", ex.Message));
            }
            return null;
        }

        /// <summary>
        /// Request to sync a specified touch screen with the firmware on PING. If the specified touch screen is not
        /// connected to the panel, a 404 status code should be returned.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public bool PushTouchScreenUpgrade(string serialNumber, string macNumber)
        {
            try
            {
                LastException = null;
                LastMessage = string.Empty;
                HttpLogManager.Write(LogLevel.Debug, string.Format("HTTP in PushTouchScreenUpgrade, Serial number = {0}", serialNumber));
                // Uses firmware "cpx-advisor" and adds the touch screen's MAC. Unlike PushUpgrade,
                // every exception is caught, and 404 or any other status falls through to false.
                DoHttpAsyncRequest(BuildQueryString(new string[]{
					                        "id", serialNumber,
					                        "resource", "upgrade",
                                            "clientsno", "UTCADMIN",
                                            "firmware", "cpx-advisor",
                                            "mac",macNumber}));
                
                if (LastStatusCode == HttpStatusCode.Accepted || LastStatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
                else if (LastStatusCode == HttpStatusCode.PreconditionFailed)
                {
                    //Conflict
                    return false;
                }

            }
            catch (Exception ex)
            {
                HttpLogManager.Write(LogLevel.Error, string.Format("Exception in PushTouchScreenUpgrade {0}", ex.Message));
            }
            return false;
        }

        /// <summary>
        /// Query to determine the progress of a touch screen to sync with the pings. This will return a valid XmlDocument containing the
        /// upgrade information, an empty XmlDocument if there was no status to return (i.e. the PING has not started querying
        /// this touch screen yet) or null if there could not be connection made to the PING.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public XmlDocument GetTouchScreenStatus(string serialNumber, string firmwareId, string macNumber)
        {
            // Shares the lock with GetAccount. An empty reply makes LoadXml throw, and the
            // exception is logged and returns null.
            lock (share)
            {
                try
                {
                    LastException = null;
                    LastMessage = string.Empty;
                    HttpLogManager.Write(LogLevel.Debug, string.Format("HTTP in GetTouchScreenStatus, Serial number = {0}", serialNumber));
                    DoHttpAsyncRequest(BuildQueryString(new string[]{
					                        "id", serialNumber,
					                        "resource", "status",
                                            "clientsno", "UTCADMIN",
                                            "firmware", "cpx-advisor",
                                            "mac",macNumber}));

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(LastMessage);
                    XmlNode nd = xmlDoc.FirstChild;
                    if (nd.Name.Equals("string"))
                    {
                        XmlDocument innerDoc = new XmlDocument();
                        innerDoc.XmlResolver = null;
                        innerDoc.LoadXml(nd.InnerText);
                        return innerDoc;
                    }
                    else
                        return xmlDoc;

                }
                catch (Exception ex)
                {
                    HttpLogManager.Write(LogLevel.Error, string.Format("Exception in PushTouchScreenUpgrade {0}", ex.Message));
                }
                return null;
            }
        }

        /// <summary>
        /// Request to remove a firmware sync request for a specified touch screen
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public bool RemoveTouchScreenUpgrade(string serialNumber)
        {
            try
            {
                LastException = null;
                LastMessage = string.Empty;
                LastStatusCode = 0;
                HttpLogManager.Write(LogLevel.Debug, string.Format("HTTP in RemoveTouchScreenUpgrade, Serial number = {0}", serialNumber));
                // LastStatusCode was reset to 0 above, so a call that gets no response cannot pass
                // on an earlier status. Only 202 Accepted counts as success here; 200 OK does not.
                DoHttpAsyncRequest(BuildQueryString(new string[]{
					                        "id", serialNumber,
					                        "resource", "remove",
                                            "clientsno", "UTCADMIN",
                                            "firmware", "cpx-advisor"}));

                if (LastStatusCode == HttpStatusCode.Accepted)
                {
                    return true;
                }
                else if (LastStatusCode == HttpStatusCode.PreconditionFailed)
                {
                    //Conflict
                    return false;
                }

            }
            catch (Exception ex)
            {
                HttpLogManager.Write(LogLevel.Error, string.Format("Exception in RemoveTouchScreenUpgrade {0}", ex.Message));
            }
            return false;
        }

        /// <summary>
        /// Reads the whole embedded resource into memory and opens it with the password constant. A
        /// missing resource leaves the stream null and throws, which GetFirmwareList catches.
        /// </summary>
        private X509Certificate2 GetClientCertificate()
        {
            Stream st = Assembly.GetExecutingAssembly().GetManifestResourceStream(clientCertName);
            int size = (int)st.Length;

            X509Certificate2 cert = new X509Certificate2(new BinaryReader(st).ReadBytes(size), firmwareCertPassword);
                
            return cert;
        }

        /// <summary>
        /// Accepts the server certificate only when it validated without errors.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Unlike the other upgrade calls, this sends the instance's own clients number rather than
        /// "UTCADMIN". Either 202 Accepted or 200 OK counts as success.
        /// </summary>
        public bool RemoveUpgrade(string serialNumber)
        {
            try
            {
                LastException = null;
                LastMessage = string.Empty;
                HttpLogManager.Write(LogLevel.Debug, string.Format("HTTP in RemoveUpgrade, Serial number = {0}", serialNumber));
                DoHttpAsyncRequest(BuildQueryString(new string[]{
					                        "id", serialNumber,
					                        "resource", "remove",
                                            "clientsno", ClientsNo,
                                            "firmware", "aio-advisor"}));

                if (LastStatusCode == HttpStatusCode.Accepted || LastStatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
                else if (LastStatusCode == HttpStatusCode.PreconditionFailed)
                {
                    //Conflict
                    return false;
                }
            }
            catch (Exception ex)
            {
                HttpLogManager.Write(LogLevel.Error, string.Format("Exception in RemoveUpgrade {0}", ex.Message));
            }
            return false;
        }
        #endregion Public Functions
    }
}
