/*
 * Recognises and opens conversations for the CA protocol. The first outgoing message is a
 * device.discover request, built by the internal-message factory, given a CRC and SLIP-framed.
 * Incoming bytes are decoded with the NMP driver factory first and the internal factory second.
 * Each attempt tries the raw bytes, then the SLIP-unframed frame. Both factories are static and
 * shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ace;
using Ace.Ats;
using Ace.CA;
using Ace.Utilities;
using CATRIB_PM = BridaFen.Enterprise.Downloader.Communications.PROTOCOL_MATCH;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.ATS_Protocol
{
    public class CCA_Protocol : CProtocol_RecvFirst, IAtsProtocol
    {
        public IMessage CreateMessage(string id)
        {
            return Factory.CreateMessage(id);
        }


        public static string sID
        {
            get { return "3E19D213-80B1-4C5A-A4B5-D88B398C6523"; }
        }

        public string ID
        {
            get { return sID; }
        }
        

        public static string sName
        {
            get { return "CA Protocol"; }
        }

        public string Name
        {
            get { return sName; }
        }



        #region IProtocol Interface Implementsations


        public CATRIB_PM IsFirstMsg(CommonTools.Collections.IByteArray msg)
        {
			return IsMsg(msg);
        }


        public bool CreateFirstMessage(CommonTools.Collections.IByteArray msg)
        {
			// device.discover comes from InternalMsgFactory, not Factory, so it is encoded by the
			// ca.internal.drv driver.
			byte[] packet = Utilities.GetPacket(InternalMsgFactory.CreateMessage("device.discover"));
			// The two-byte CRC is added before SLIP framing, the reverse of GetMessage's fallback,
			// which unframes first and then checks the CRC.
			packet = Utilities.FormatCommand(packet);
			packet = SlipFrame.Format(packet, true);
			// Returning true tells the caller that msg now holds a first message to send.
			msg.AddRange(packet);
			return true;
        }


        public CATRIB_PM IsMsg(CommonTools.Collections.IByteArray msg)
        {
            CATRIB_PM bRes = CATRIB_PM.NOT_MATCHING;

			// Any decoded message counts as complete. Unlike the ATS classes, there is no
			// partial-match result and no Valid check.
			IMessage result = GetMessage(msg);
			if( result == null )
				result = GetMessage( msg, InternalMsgFactory );

			if( result != null )
                bRes = CATRIB_PM.MATCHING_LAST_MSG;

            return bRes;
        }

		protected IMessage GetMessage( CommonTools.Collections.IByteArray msg )
		{
			return GetMessage( msg, Factory );
		}

		protected IMessage GetMessage( CommonTools.Collections.IByteArray msg, IMessageFactory factory )
		{
			IMessage result = null;
			try
			{
				// The stream is limited to the first Count bytes, because the internal array can
				// be longer than the data.
				using( System.IO.MemoryStream stream = new System.IO.MemoryStream( msg.InternalByteArray, 0, msg.Count ) )
				{
					stream.Seek( 0, System.IO.SeekOrigin.Begin );
					result = factory.LoadMessage( stream );
				} // using
			} // try
			catch( Exception )
			{
				result = null;
			} // catch
			// Fallback for a failed or null load: strip SLIP framing, then decode the CRC-checked
			// frame, or the unframed packet if the CRC fails. It gives null if no complete SLIP
			// frame is found. Exceptions are swallowed, so null means neither path decoded.
			if( result == null )
			{
				try
				{
					result = Utilities.GetMessage( factory, msg.ToArray() );
				} // try
				catch( Exception )
				{
					result = null;
				} // catch
			} // if
			return result;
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


		public CCA_Protocol()
        {
        }

        #region Private Data

		/// <summary>
		/// Takes the last entry of SupportedVersions, and the driver loads when the type is
		/// initialised.
		/// </summary>
		public static readonly IMessageFactory Factory = NAceDrivers.Drivers.LoadDriver("ca.aious.nmp.drv", NAceDrivers.Drivers.SupportedVersions.Last()).CreateFactory();
		private static readonly IMessageFactory InternalMsgFactory = NAceDrivers.Drivers.LoadDriver("ca.internal.drv").CreateFactory();
		
        #endregion
    }
}
