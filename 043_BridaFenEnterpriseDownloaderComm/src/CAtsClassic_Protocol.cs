using System;
using Ace;
using Ace.Utilities;
using CATRIB_PM = BridaFen.Enterprise.Downloader.Communications.PROTOCOL_MATCH;
using System.Runtime.InteropServices;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.ATS_Protocol
{
    /// <summary>
    /// Use the ATS Classic protocol
    /// </summary>
    [Guid("C9A692A9-7616-4C83-87F2-C07EE622B81E")]
    public class CAtsClassic_Protocol : CProtocol_RecvFirst, IAtsProtocol
    {
		/// <summary>
		/// Loaded once per process; a driver load failure breaks every later use of this type.
		/// </summary>
		public static readonly IMessageFactory Factory = NAceDrivers.Drivers.LoadDriver("ats.classic.drv").CreateFactory();
		
        public string ID
        {
            get { return "C9A692A9-7616-4C83-87F2-C07EE622B81E"; }
        }


        public string Name
        {
            get { return "Ats Classic Protocol"; }
        }

        #region IProtocol Interface Implementations


        public CATRIB_PM IsFirstMsg(CommonTools.Collections.IByteArray msg)
        {
			return IsMsg(msg);
        }

        /// <summary>
        /// A 0xC0 byte anywhere gives a partial match; a valid decoded message upgrades it to the
        /// last message. Any exception keeps not matching.
        /// </summary>
        public CATRIB_PM IsMsg(CommonTools.Collections.IByteArray msg)
        {
            CATRIB_PM bRes = CATRIB_PM.NOT_MATCHING;

            try
            {
				if( msg.Contains( 0xc0 ) )
                    bRes = CATRIB_PM.MATCHING_BUT_NOT_LAST_MSG;
				IMessage result = GetMessage( msg );
				if( (result != null) && result.Valid )
                	bRes = CATRIB_PM.MATCHING_LAST_MSG;
            }
            catch (Exception)
            {
            }

            return bRes;
        }

		/// <summary>
		/// Raw load first, then the framed path; null means neither worked.
		/// </summary>
		protected IMessage GetMessage( CommonTools.Collections.IByteArray msg )
		{
			IMessage result = null;
			try
			{
				// Limited to Count because the backing array may hold stale bytes beyond it.
				using( System.IO.MemoryStream stream = new System.IO.MemoryStream( msg.InternalByteArray, 0, msg.Count ) )
				{
					stream.Seek( 0, System.IO.SeekOrigin.Begin );
					result = Factory.LoadMessage( stream );
				} // using
			} // try
			catch( Exception )
			{
				result = null;
			} // catch
			if( result == null )
			{
				try
				{
					// Reads only the first Count bytes of the internal array.
					result = Utilities.GetMessage( Factory, msg.ToArray() );
				} // try
				catch( Exception )
				{
					result = null;
				} // catch
			} // if
			return result;
		}

        public IMessage CreateMessage(string id)
        {
            return Factory.CreateMessage(id);
        }


		/// <summary>
		/// The panel speaks first on this protocol, so there is nothing to send.
		/// </summary>
		public bool CreateFirstMessage(CommonTools.Collections.IByteArray msg)
		{
			return false;
		}

		/// <summary>
		/// Messages are built by id through CreateMessage(string); procedure requests have no
		/// form on this protocol.
		/// </summary>
		public int CreateMessage(IProcedureRequest procedureRequest, CommonTools.Collections.IByteArray msg)
		{
			throw new NotSupportedException(String.Format("{0} builds no procedure requests : {1}", this.GetType().Name, procedureRequest.Name));
		}

		/// <summary>
		/// Matches as IsMsg does; the reply is read through the message factory, not as a
		/// procedure response.
		/// </summary>
		public CATRIB_PM CreateResponse(CommonTools.Collections.IByteArray pbyRespMsg, IProcedureRequest procedureRequest, out IProcedureResponse procedureResponse)
		{
			procedureResponse = null;
			return IsMsg(pbyRespMsg);
		}

		public bool WaitForSyncOnRetry
		{
			get { return false; }
		}

		public IProcedureRequest SyncRequest
		{
			get { return null; }
		}

        #endregion

    }
}
