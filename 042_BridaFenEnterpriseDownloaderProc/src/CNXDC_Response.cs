/*
 * Defines the response procedures, built the same way as the requests. Init sets Name and the
 * parameter counts after the base setup, and SignatureParams gives the parameter text. OnSet
 * checks each stored value against a descriptor for its index and throws
 * CProcedureParamTypeException on rejection. The response base adds nothing to CProcedureResponse.
 * Acknowledge and failure replies carry no values, the configuration string reply carries one
 * string, and the data and status replies carry one IByteArray. The enhanced interface
 * configuration reply carries two strings and two ints, and the flash reply carries a byte and an
 * optional array.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures
{
	/// <summary>
	/// Abstract base that groups the responses below; unlike the request base it overrides no Init
	/// and sets no Timeout.
	/// </summary>
	public abstract class CNXDCProcedureResponse : CProcedureResponse
	{
		public CNXDCProcedureResponse()
		{
		}
	}	// end of class

	/// <summary>
	/// One non-null string value at index 0.
	/// </summary>
	public  class CNXDCProc_ConfigurationStringResponse : CNXDCProcedureResponse
	{
		public CNXDCProc_ConfigurationStringResponse()
		{
		}

		/// <summary>
		/// The response base defines no Init of its own, so base.Init here goes straight to
		/// CProcedureResponse.
		/// </summary>
		protected override void Init()
		{
			base.Init ();

			Name			= "ConfigurationStringResponse";

			MaxParams		= 1;
			MinParams		= 1;
		}

		/// <summary>
		/// Same pattern as the request checks: the base hook runs first, then a descriptor is built
		/// for the index and a type check throws on rejection.
		/// </summary>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			base.OnSet(index, oldValue, newValue);

			CProcedureParam param = new CProcedureParam();

			Type type = null;

			if (newValue != null)
			{
				type = newValue.GetType();
			}
						
			// Only index 0 has a case, which matches the single-value count.
			switch (index)
			{
				case 0:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(string);
					param.CanBeNull = false;					
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
		
		protected override string SignatureParams
		{
			get
			{
				return "string firmWareVersion";
			}
		}
	}	// end of class

	/// <summary>
	/// No values; with both counts at 0 and no OnSet override, there is nothing to validate.
	/// </summary>
	public class CNXDCProc_PositiveAcknowledge : CNXDCProcedureResponse
	{
		public CNXDCProc_PositiveAcknowledge()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "PositiveAcknowledge";
			
			MaxParams		= 0;
			MinParams		= 0;
		}
				
		protected override string SignatureParams
		{
			get	
			{	
				return SignatureNoParams;
			}
		}
	}	// end of class

	/// <summary>
	/// Same empty shape as the positive acknowledge.
	/// </summary>
	public class CNXDCProc_NegativeAcknowledge : CNXDCProcedureResponse
	{
		public CNXDCProc_NegativeAcknowledge()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "NegativeAcknowledge";
			
			MaxParams		= 0;
			MinParams		= 0;
		}
				
		protected override string SignatureParams
		{
			get	
			{	
				return SignatureNoParams;
			}
		}
	}	// end of class

	/// <summary>
	/// No values, like the acknowledge replies.
	/// </summary>
	public class CNXDCProc_MessageRejected : CNXDCProcedureResponse
	{
		public CNXDCProc_MessageRejected()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "MessageRejected";
			
			MaxParams		= 0;
			MinParams		= 0;
		}
				
		protected override string SignatureParams
		{
			get	
			{	
				return SignatureNoParams;
			}
		}
	}	// end of class

	/// <summary>
	/// No values; its Name text differs from the class name.
	/// </summary>
	public class CNXDCProc_CommandOrRequestFailed : CNXDCProcedureResponse
	{
		public CNXDCProc_CommandOrRequestFailed()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "CommandRequestFailed";
			
			MaxParams		= 0;
			MinParams		= 0;
		}
				
		protected override string SignatureParams
		{
			get	
			{	
				return SignatureNoParams;
			}
		}
	}	// end of class

	/// <summary>
	/// Carries the reply payload as a single non-null IByteArray.
	/// </summary>
	public class CNXDCProc_ProgramDataReplyResponse : CNXDCProcedureResponse
	{
		public CNXDCProc_ProgramDataReplyResponse()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "ProgramDataReply";
			
			MaxParams		= 1;
			MinParams		= 1;
		}
				
		/// <summary>
		/// Only index 0 is typed, and the array there may not be null.
		/// </summary>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			base.OnSet(index, oldValue, newValue);

			CProcedureParam param = new CProcedureParam();

			Type type = null;

			if (newValue != null)
			{
				type = newValue.GetType();
			}
						
			switch (index)
			{
				case 0:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(IByteArray);
					param.CanBeNull = false;					
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
		
		protected override string SignatureParams
		{
			get
			{
				return "IByteArray Data";
			}
		}
	}	// end of class

	/// <summary>
	/// Same single non-null IByteArray as ProgramDataReply, under the enhanced Name.
	/// </summary>
	public class CNXDCProc_EnhancedProgramDataReplyResponse : CNXDCProcedureResponse
	{
		public CNXDCProc_EnhancedProgramDataReplyResponse()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "EnhancedProgramDataReply";
			
			MaxParams		= 1;
			MinParams		= 1;
		}
				
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			base.OnSet(index, oldValue, newValue);

			CProcedureParam param = new CProcedureParam();

			Type type = null;

			if (newValue != null)
			{
				type = newValue.GetType();
			}
						
			switch (index)
			{
				case 0:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(IByteArray);
					param.CanBeNull = false;					
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
		
		protected override string SignatureParams
		{
			get
			{
				return "IByteArray Data";
			}
		}
	}	// end of class

	/// <summary>
	/// One non-null IByteArray at index 0.
	/// </summary>
	public class CNXDCProc_PartitionStatusResponse : CNXDCProcedureResponse
	{
		public CNXDCProc_PartitionStatusResponse()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "PartitionStatusResponse";
			
			MaxParams		= 1;
			MinParams		= 1;
		}
				
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			base.OnSet(index, oldValue, newValue);

			CProcedureParam param = new CProcedureParam();

			Type type = null;

			if (newValue != null)
			{
				type = newValue.GetType();
			}
						
			switch (index)
			{
				case 0:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(IByteArray);
					param.CanBeNull = false;					
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
		
		protected override string SignatureParams
		{
			get
			{
				return "IByteArray Data";
			}
		}
	}	// end of class

	/// <summary>
	/// One IByteArray, like the other status replies.
	/// </summary>
	public class CNXDCProc_SystemStatusResponse : CNXDCProcedureResponse
	{
		public CNXDCProc_SystemStatusResponse()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "SystemStatusResponse";
			
			MaxParams		= 1;
			MinParams		= 1;
		}
				
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			base.OnSet(index, oldValue, newValue);

			CProcedureParam param = new CProcedureParam();

			Type type = null;

			if (newValue != null)
			{
				type = newValue.GetType();
			}
						
			switch (index)
			{
				case 0:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(IByteArray);
					param.CanBeNull = false;					
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
		
		protected override string SignatureParams
		{
			get	
			{
				return "IByteArray data";
			}
		}
	}	// end of class
	
	/// <summary>
	/// Four fixed values: ProductId and ProtocolVersion as strings at indexes 0 and 1, and
	/// SendBufferSize and ReadBufferSize as ints at indexes 2 and 3.
	/// </summary>
	public class CNXDCProc_EnhancedInterfaceConfigurationResponse : CNXDCProcedureResponse
	{
		public CNXDCProc_EnhancedInterfaceConfigurationResponse()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "EnhancedInterfaceConfigurationResponse";
			
			// Exactly four values.
			MaxParams		= 4;
			MinParams		= 4;
		}
		
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			base.OnSet(index, oldValue, newValue);

			CProcedureParam param = new CProcedureParam();

			Type type = null;

			if (newValue != null)
			{
				type = newValue.GetType();
			}
						
			switch (index)
			{
				case 0:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(string);
					param.CanBeNull = false;					
					break;

				case 1:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(string);
					param.CanBeNull = false;
					break;

				case 2:
					param.ID = index.ToString();
					param.Index = index;
					// Indexes 2 and 3 are ints rather than bytes, so a size such as 256, which
					// does not fit in a byte's 0 to 255 range, can be held.
					param.ParamType = typeof(int);
					param.CanBeNull = false;
					break;

				case 3:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(int);
					param.CanBeNull = false;
					break;					
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}

		protected override string SignatureParams
		{
			get	
			{
				return "string ProductId, string ProtocolVersion, int SendBufferSize, int ReadBufferSize";
			}
		}
	}	// end of class
	
	/// <summary>
	/// One non-null IByteArray at index 0.
	/// </summary>
	public class CNXDCProc_ZoneStatusResponse : CNXDCProcedureResponse
	{
		public CNXDCProc_ZoneStatusResponse()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "ZoneStatusResponse";
			
			MaxParams		= 1;
			MinParams		= 1;
		}
				
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			base.OnSet(index, oldValue, newValue);

			CProcedureParam param = new CProcedureParam();

			Type type = null;

			if (newValue != null)
			{
				type = newValue.GetType();
			}
						
			switch (index)
			{
				case 0:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(IByteArray);
					param.CanBeNull = false;					
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
		
		protected override string SignatureParams
		{
			get
			{
				return "IByteArray Data";
			}
		}
	}	// end of class

	/// <summary>
	/// Same shape as the zone status reply.
	/// </summary>
	public class CNXDCProc_ZonesSnapshotResponse : CNXDCProcedureResponse
	{
		public CNXDCProc_ZonesSnapshotResponse()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "ZonesSnapshotResponse";
			
			MaxParams		= 1;
			MinParams		= 1;
		}
				
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			base.OnSet(index, oldValue, newValue);

			CProcedureParam param = new CProcedureParam();

			Type type = null;

			if (newValue != null)
			{
				type = newValue.GetType();
			}
						
			switch (index)
			{
				case 0:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(IByteArray);
					param.CanBeNull = false;					
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
		
		protected override string SignatureParams
		{
			get
			{
				return "IByteArray Data";
			}
		}
	}	// end of class
	
	/// <summary>
	/// Like the FlashTCP request, one or two values: a byte at index 0 and an optional IByteArray
	/// at index 1.
	/// </summary>
	public class CNXDCProc_FlashTCPResponse : CNXDCProcedureResponse
	{
		public CNXDCProc_FlashTCPResponse()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "FlashTCPResponse";
			
			// MinParams 1 and MaxParams 2, so a reply may end after the byte.
			MaxParams		= 2;
			MinParams		= 1;
		}

		protected override void OnSet(int index, object oldValue, object newValue)
		{
			base.OnSet(index, oldValue, newValue);

			CProcedureParam param = new CProcedureParam();

			Type type = null;

			if (newValue != null)
			{
				type = newValue.GetType();
			}
						
			switch (index)
			{
                case 0:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(byte);
					param.CanBeNull = false;					
					break;

				case 1:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(IByteArray);
					// Null is accepted here so the data may be absent.
					param.CanBeNull = true;					
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
		
		/// <summary>
		/// Unlike the FlashTCP request, this class overrides SignatureParams; the brackets still
		/// mark the optional data.
		/// </summary>
		protected override string SignatureParams
		{
			get
			{
				return "byte Response, [IByteArray data]";
			}
		}
	}	// end of class
}
