using Ace;
using Ace.Utilities;
using BridaFen.Enterprise.Downloader.Procedures;
using System;
using System.Runtime.InteropServices;
using CATRIB_PM = BridaFen.Enterprise.Downloader.Communications.PROTOCOL_MATCH;


namespace BridaFen.Enterprise.Downloader.Communications.ATS_Protocol
{
    [Guid("BB8A056E-8EB7-44a0-9D4E-85B20D752353")]
    public class CAtsAdvanced_Protocol : CProtocol_RecvFirst, IAtsProtocol
    {
		/// <summary>
		/// The factory is built once when the type is first touched; a missing or broken driver
		/// makes the type initializer fail, so every use of this class throws afterwards.
		/// </summary>
		public static readonly IMessageFactory Factory = NAceDrivers.Drivers.LoadDriver("ats.advanced.drv").CreateFactory();
		
        #region Ctors

        public CAtsAdvanced_Protocol()
        {
        }


        #endregion


        #region IProtocol Interface

        public static string sID
        {
            get { return "BB8A056E-8EB7-44a0-9D4E-85B20D752353"; }
        }

        public string ID
        {
            get { return CAtsAdvanced_Protocol.sID; }
        }


        public static string sName
        {
            get { return "ATS Advanced Protocol"; }
        }

        public string Name
        {
            get { return CAtsAdvanced_Protocol.sName; }
        }


        public CATRIB_PM IsFirstMsg(CommonTools.Collections.IByteArray msg)
        {
			return IsMsg(msg);
        }


        /// <summary>
        /// Any 0xC0 byte marks the data as ours but unfinished; only a frame that loads into a
        /// valid message reports the last message. Exceptions leave the result at not matching.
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
		/// Tries the raw bytes first, then strips framing and checksum; returns null rather than
		/// throwing when neither way yields a message.
		/// </summary>
		protected IMessage GetMessage( CommonTools.Collections.IByteArray msg )
		{
			IMessage result = null;
			try
			{
				// Only the first Count bytes are read, because the internal array can be longer
				// than the content.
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
					// This path reads a copy of the first Count bytes, so trailing bytes in the
					// internal array do not reach the frame decoder.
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


        #region Private Data

        #endregion

    }
}
