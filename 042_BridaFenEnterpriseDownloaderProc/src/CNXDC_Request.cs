/*
 * Defines the request procedures. Each is a small class that fixes its name and parameter count in
 * Init, publishes its parameter text and, when it takes values, checks every value stored at an
 * index in OnSet. Init always runs the shared base setup first, so the 5000 timeout from the
 * request base is in place before the name and counts are set. OnSet lets the base hook see the
 * store first. It then builds a CProcedureParam descriptor for that index and throws
 * CProcedureParamTypeException when ValidateType rejects the value. Parameterless requests have no
 * OnSet and use SignatureNoParams.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures
{
	/// <summary>
	/// Request with no values: Min and Max are both 0 and there is no OnSet override, so no
	/// per-index type check is added here.
	/// </summary>
	public class CNXDCProc_ConfigurationStringRequest : CNXDCProcedureRequest
	{
		public CNXDCProc_ConfigurationStringRequest()
		{
		}

		protected override void Init()
		{
			// base.Init runs first, so the 5000 timeout from the shared request base is already
			// set, and the Name and counts assigned next overwrite anything base.Init gave them.
			base.Init ();

			Name			= "InterfaceConfigurationRequest";
			
			// Both 0, so this request carries no values at all.
			MaxParams		= 0;
			MinParams		= 0;
		}
				
		protected override string SignatureParams
		{
			get	
			{	
				// SignatureNoParams is inherited from the base, and every parameterless procedure
				// here returns it.
				return SignatureNoParams;
			}
		}
	}	// end of class

	/// <summary>
	/// Takes exactly two values: index 0 is a ushort and index 1 is a string, and neither may be
	/// null.
	/// </summary>
	public class CNXDCProc_DownloadAccessValidation : CNXDCProcedureRequest
	{
		public CNXDCProc_DownloadAccessValidation()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "DownloadAccessValidation";
			
			// Equal min and max fix the count at exactly two.
			MaxParams		= 2;
			MinParams		= 2;
		}
				
		protected override string SignatureParams
		{
			get
			{
				// The type names in this text are kept in step with the ParamType values in OnSet
				// by hand; nothing in this code ties the two together.
				return "ushort AddressOfDownloaderCode, string AccessCode";
			}
		}
			
		/// <summary>
		/// Called for each value stored at an index. The base hook runs first, and then the value
		/// is checked against a descriptor built for that index, so a rejected value throws only
		/// after base.OnSet has already seen it.
		/// </summary>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			base.OnSet(index, oldValue, newValue);

			CProcedureParam param = new CProcedureParam();

			// The runtime type is taken up front only so it can be passed to the exception; it
			// stays null when a null value is stored.
			Type type = null;

			if (newValue != null)
			{
				type = newValue.GetType();
			}
						
			// An index with no case leaves the descriptor as freshly constructed when it reaches
			// ValidateType.
			switch (index)
			{
				case 0:
					// ID is the index rendered as text, so the first parameter gets "0".
					param.ID = index.ToString();
					param.Index = index;
					// ushort rather than int: this address is the only unsigned 16-bit value among
					// these requests.
					param.ParamType = typeof(ushort);
					param.CanBeNull = false;					
					break;

				case 1:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(string);
					param.CanBeNull = false;
					break;
			}

			// A value goes through only if ValidateType accepts it against this descriptor;
			// otherwise the exception carries this procedure, the descriptor and the actual type,
			// which is null for a null value.
			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
	}	// end of class

	/// <summary>
	/// Four fixed values in the order of SignatureParams: a byte, a byte, an int and a string, none
	/// of them nullable.
	/// </summary>
	public class CNXDCProc_ProgramDataRequest : CNXDCProcedureRequest
	{
		public CNXDCProc_ProgramDataRequest()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "ProgramDataRequest";
			
			// The count is fixed at four, so a shorter or longer list falls outside the MinParams
			// to MaxParams range.
			MaxParams		= 4;
			MinParams		= 4;
		}
				
		protected override string SignatureParams
		{
			get
			{
				return "byte BitAddressing, byte DeviceAddress, int MemoryAddress, string MemoryType";
			}
		}
			
		/// <summary>
		/// Same check pattern as DownloadAccessValidation, with one case for each of the four
		/// indexes.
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
						
			// Each case fills the same fields and differs only in ParamType, so the order of the
			// cases must stay in step with the order in the signature text.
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
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;

				case 2:
					param.ID = index.ToString();
					param.Index = index;
					// MemoryAddress is an int, wider than the byte fields around it.
					param.ParamType = typeof(int);
					param.CanBeNull = false;
					break;

				case 3:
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
	}	// end of class
	
	/// <summary>
	/// Same first four values as ProgramDataRequest plus a fifth, a byte at index 4, so exactly
	/// five values are required.
	/// </summary>
	public class CNXDCProc_EnhancedProgramDataRequest : CNXDCProcedureRequest
	{
		public CNXDCProc_EnhancedProgramDataRequest()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "EnhancedProgramDataRequest";
			
			MaxParams		= 5;
			MinParams		= 5;
		}
				
		protected override string SignatureParams
		{
			get
			{
				// Differs from the ProgramDataRequest text only in the trailing DataLength.
				return "byte BitAddressing, byte DeviceAddress, int MemoryAddress, string MemoryType, byte DataLength";
			}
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
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;

				case 2:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(int);
					param.CanBeNull = false;
					break;

				case 3:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(string);
					param.CanBeNull = false;
					break;

				// Index 4 is the extra DataLength byte.
				case 4:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
	}	// end of class

	/// <summary>
	/// Same four addressing values as ProgramDataRequest, followed by the data as an IByteArray at
	/// index 4.
	/// </summary>
	public class CNXDCProc_ProgramDataCommand : CNXDCProcedureRequest
	{
		public CNXDCProc_ProgramDataCommand()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "ProgramDataCommand";
			
			MaxParams		= 5;
			MinParams		= 5;
		}
				
		protected override string SignatureParams
		{
			get
			{
				// The fifth entry, the IByteArray data, is what separates this from
				// ProgramDataRequest.
				return "byte BitAddressing, byte DeviceAddress, int MemoryAddress, string MemoryType, IByteArray data";
			}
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
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;

				case 2:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(int);
					param.CanBeNull = false;
					break;

				case 3:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(string);
					param.CanBeNull = false;
					break;

				case 4:
					param.ID = index.ToString();
					param.Index = index;
					// Index 4 is the data array and must not be null.
					param.ParamType = typeof(IByteArray);
					param.CanBeNull = false;
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
	}	// end of class
	
	/// <summary>
	/// Six values: the four addressing fields, a byte Length at index 4 and the IByteArray data at
	/// index 5.
	/// </summary>
	public class CNXDCProc_EnhancedProgramDataCommand : CNXDCProcedureRequest
	{
		public CNXDCProc_EnhancedProgramDataCommand()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "EnhancedProgramDataCommand";
			
			MaxParams		= 6;
			MinParams		= 6;
		}
				
		protected override string SignatureParams
		{
			get
			{
				// Length comes before data, so the Length byte sits at index 4 and the array at
				// index 5.
				return "byte BitAddressing, byte DeviceAddress, int MemoryAddress, string MemoryType, byte Length, IByteArray data";
			}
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
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;

				case 2:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(int);
					param.CanBeNull = false;
					break;

				case 3:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(string);
					param.CanBeNull = false;
					break;

				case 4:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;

				case 5:
					param.ID = index.ToString();
					param.Index = index;
					// Last index, holding the array, which is checked against IByteArray.
					param.ParamType = typeof(IByteArray);
					param.CanBeNull = false;
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
	}	// end of class

	/// <summary>
	/// One value only, checked in OnSet as a byte at index 0.
	/// </summary>
	public class CNXDCProc_PartitionStatusRequest : CNXDCProcedureRequest
	{
		public CNXDCProc_PartitionStatusRequest()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "PartitionStatusRequest";
			
			// Exactly one value, at index 0.
			MaxParams		= 1;
			MinParams		= 1;
		}
				
		protected override string SignatureParams
		{
			get
			{
				return "byte BitAddressing, byte DeviceAddress, int MemoryAddress, string MemoryType, IByteArray data";
			}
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
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
	}	// end of class

	/// <summary>
	/// One byte value at index 0; ZonesSnapshotRequest below has the same shape under a different
	/// Name.
	/// </summary>
	public class CNXDCProc_ZoneStatusRequest : CNXDCProcedureRequest
	{
		public CNXDCProc_ZoneStatusRequest()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "ZoneStatusRequest";
			
			MaxParams		= 1;
			MinParams		= 1;
		}
				
		protected override string SignatureParams
		{
			get
			{
				return "byte BitAddressing";
			}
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
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
	}	// end of class

	/// <summary>
	/// Same single byte value as ZoneStatusRequest.
	/// </summary>
	public class CNXDCProc_ZonesSnapshotRequest : CNXDCProcedureRequest
	{
		public CNXDCProc_ZonesSnapshotRequest()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "ZonesSnapshotRequest";
			
			MaxParams		= 1;
			MinParams		= 1;
		}
				
		protected override string SignatureParams
		{
			get
			{
				return "byte BitAddressing";
			}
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
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
	}	// end of class

	/// <summary>
	/// No values, like the configuration string request.
	/// </summary>
	public class CNXDCProc_SystemStatusRequest : CNXDCProcedureRequest
	{
		public CNXDCProc_SystemStatusRequest()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "SystemStatusRequest";
			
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
	/// No values in the request; the matching response class carries four.
	/// </summary>
	public class CNXDCProc_EnhancedInterfaceConfigurationRequest : CNXDCProcedureRequest
	{
		public CNXDCProc_EnhancedInterfaceConfigurationRequest()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "EnhancedInterfaceConfigurationRequest";
			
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
	/// Five byte values at indexes 0 to 4, each one non-null.
	/// </summary>
	public class CNXDCProc_StoreCommunicationEventCommandRequest : CNXDCProcedureRequest
	{
		public CNXDCProc_StoreCommunicationEventCommandRequest()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "StoreCommunicationEventCommand";
			
			MaxParams		= 5;
			MinParams		= 5;
		}
				
		protected override string SignatureParams
		{
			get
			{
				return "byte PartitionNumber, byte EventType, byte Zone_User_Device_Number, byte DataByte1, byte DataByte2";
			}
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
						
			// The five cases differ only in Index and ID, because every value is a byte.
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
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;

				case 2:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;

				case 3:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;

				case 4:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
	}	// end of class

	/// <summary>
	/// Three byte values at indexes 0 to 2.
	/// </summary>
	public class CNXDCProc_PrimaryKeypadFunctionWithoutPINRequest : CNXDCProcedureRequest
	{
		public CNXDCProc_PrimaryKeypadFunctionWithoutPINRequest()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "PrimaryKeypadFunctionWithoutPINRequest";
			
			MaxParams		= 3;
			MinParams		= 3;
		}
				
		protected override string SignatureParams
		{
			get
			{
				return "byte KeyPadFunction, byte PartitionMask, byte UserNumber";
			}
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
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;

				case 2:
					param.ID = index.ToString();
					param.Index = index;
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
	}	// end of class

	/// <summary>
	/// Two byte values, at indexes 0 and 1.
	/// </summary>
	public class CNXDCProc_SecondaryKeypadFunctionRequest : CNXDCProcedureRequest
	{
		public CNXDCProc_SecondaryKeypadFunctionRequest()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "SecondaryKeypadFunctionRequest";
			
			MaxParams		= 2;
			MinParams		= 2;
		}
				
		protected override string SignatureParams
		{
			get
			{
				return "byte KeyPadFunction, byte PartitionMask";
			}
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
					param.ParamType = typeof(byte);
					param.CanBeNull = false;
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
	}	// end of class

	/// <summary>
	/// One byte value at index 0.
	/// </summary>
	public class CNXDCProc_ZoneBypassToggleRequest : CNXDCProcedureRequest
	{
		public CNXDCProc_ZoneBypassToggleRequest()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "ZoneBypassToggle";
			
			MaxParams		= 1;
			MinParams		= 1;
		}
				
		protected override string SignatureParams
		{
			get
			{
				return "byte ZoneNumber";
			}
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
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
	}	// end of class

	/// <summary>
	/// One value, an IByteArray at index 0 that may not be null.
	/// </summary>
	public class CNXDCProc_SendKey : CNXDCProcedureRequest
	{
		public CNXDCProc_SendKey()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "SendKey";
			
			MaxParams		= 1;
			MinParams		= 1;
		}
				
		protected override string SignatureParams
		{
			get
			{
				return "IByteArray data";
			}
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
	}	// end of class
	
	/// <summary>
	/// The only request here with a range of counts: MinParams is 1 and MaxParams is 2, so the data
	/// array at index 1 may be left out.
	/// </summary>
	public class CNXDCProc_FlashTCP : CNXDCProcedureRequest
	{
		public CNXDCProc_FlashTCP()
		{
		}
		
		protected override void Init()
		{
			base.Init ();
			
			Name			= "FlashTCP";
			
			// A call with only RequestType is within the range of 1 to 2.
			MaxParams		= 2;
			MinParams		= 1;
		}
				
		/// <summary>
		/// Overrides Signature itself instead of SignatureParams; the brackets mark the optional
		/// second value.
		/// </summary>
		protected override string Signature
		{
			get
			{
				return "byte RequestType, [IByteArray data]";
			}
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
					// The only request index in these classes where CanBeNull is true, which
					// matches the optional data; a null here still goes through ValidateType.
					param.CanBeNull = true;										
					break;
			}

			if (!param.ValidateType(newValue))
			{
				 throw new CProcedureParamTypeException(this, param, type);
			}
		}
	}	// end of class

}
