using System;
using System.Collections.Generic;
using System.Linq;
using DeviceMap;
using RemotingJobServer;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.MemoryTools;

namespace BridaFen.Enterprise.Downloader.DeviceData
{
	/// <summary>
	/// A device property whose value is read or written through a device procedure, optionally
	/// mapped onto a slice of procedure memory.
	/// </summary>
	public class
		CProcedureDeviceProperty
		:
			CMemoryDeviceProperty, IProcedureDeviceProperty
	{
		public
			CProcedureDeviceProperty
				( DeviceMapProperty mapDefinition )
			: base( mapDefinition )
		{
			// Only a null definition is rejected here; the message text does not reflect a type
			// check.
			if( mapDefinition == null )
			{
				throw new ArgumentException( "mapDefinition", "mapDefinition must be IProcedureMapDefinition" );
			}
		}



		public new DeviceMap.MemoryMaps
				ProcMemory
		{
			get
			{
				return
					m_MapDefinition.MemoryMaps
				;
			}
		}

		public string ProcName
		{
			get
			{
				return
					m_MapDefinition.ProcName
				;
			}
		}

		public int ProcPropertyIndex
		{
			get
			{
				return
					m_MapDefinition.ProcPropertyIndex
				;
			}
		}

		public string ProcPropertyName
		{
			get
			{
				return
					m_MapDefinition.ProcPropertyName
				;
			}
		}

		public override PROPERTYACTION
				Action
		{
			get
			{
				return
					base.Action
				;
			}
			set
			{
				// Changing the action between 'Set' and 'Read' has implication on the
				// contents of the memory and how we should build the memory blocks.

				base.Action = value;

				// Any action other than READ is treated as a set and builds the memory map for
				// SET_1.
				if ( value == PROPERTYACTION.READ )
				{
					AllocateMemoryMap( MemoryAction.READ );
				}
				else
				{
					AllocateMemoryMap( MemoryAction.SET_1 );
				}
			}
		}

		public override object
				Value
		{
			get
			{
				return
					m_Value
				;
			}
			set
			{
				// Save the raw value no matter what.
				// The value must be returned in its raw form for transaction sets.

				m_Value = value;
			}
		}

		public bool
				IsMemoryMapped
		{
			get
			{
				// True only when attributes are present and CustomMemoryMapping is set; otherwise
				// the memory overloads of ValueToMemory and ValueFromMemory do nothing and return
				// false.
				return
					(
					    !m_MapDefinition.Attributes.IsEmpty
					 &&
					    m_MapDefinition.Attributes.CustomMemoryMapping
					 &&
					    m_MapDefinition.Attributes.CustomMemoryMapping
					)
				;
			}
		}

		public bool
				ValueToMemory()
		{
			var bitMaskToUse =
					MemoryAction.SET_1
			;

			// The bit mask follows the current action, so the Action setter must run before this
			// call for READ properties.
			if ( m_Action == PROPERTYACTION.READ )
			{
				bitMaskToUse =
					MemoryAction.READ
				;
			}

			// The buffer is filled with null or padding bytes before the copy, so bytes the value
			// does not cover keep the defined filler rather than stale data.
			SetMemoryToNull( m_Memory );

			MemoryBlocks.Clear();

			AllocateMemoryMap( bitMaskToUse );

			// For READ only the map is rebuilt; the value is not written, and the method still
			// returns true.
			if ( bitMaskToUse == MemoryAction.SET_1 )
			{
				if
						( CopyToMemory
								( m_Value
								, m_Memory
								, m_MapDefinition.Attributes
								, m_MemoryBlocks.BitSize
								, m_MapDefinition.DataType
								)
				)
				{
					TransferMemoryFromBufferToBlocks();
				}
				else
				{
					string strVal = null;

					if ( m_Value != null )
					{
						strVal = m_Value.ToString();
					}
					else
					{
						strVal = "<null>";
					}

					throw new ApplicationException
							( string.Format
									( "CopyToMemory failed for {0}, Value = {1}"
									, m_MapDefinition.FullName
									, strVal
									)
							)
					;
				}
			}

			return
					true
			;
		}
		
		/// <summary>
		/// Writes into the caller's memory slice rather than m_Memory; returns false without
		/// touching memory when the property is not memory mapped, and throws if the copy fails.
		/// </summary>
		public bool
				ValueToMemory
						( object val
						, IMemoryBlockAction memory
						)
		{
			if ( IsMemoryMapped )
			{
				SetMemoryToNull( memory );

				if
						( CopyToMemory
								( val
								, memory
								, m_MapDefinition.Attributes
								, memory.BitSize
								, m_MapDefinition.DataType
								)
				)
				{
					#region
					////////////////////////////////////////////////////////
					// Shift the memory over here because 'CopyToMemory'
					// enlarges the memory buffer when it copies ASCII
					// characters, throwing the BIT offset for the
					// memory map completely off.
					//
					// The copy function has no idea what the memory map's
					// BIT offset is!
					////////////////////////////////////////////////////////
					#endregion

					memory.BitShiftTowardMSB( (int)memory.Address.Bit );

					return
							true
					;
				}
				else
				{
					string strVal = null;

					if ( val != null )
					{
						strVal = val.ToString();
					}
					else
					{
						strVal = "<null>";
					}

					throw new ApplicationException
							( string.Format
									( "CopyToMemory failed for {0}, Value = {1}"
									, m_MapDefinition.FullName
									, strVal
									)
							)
					;
				}
			}

			return
					false
			;
		}

		public bool
				ValueFromMemory()
		{
			// Blocks must be gathered into the buffer before decoding, otherwise the previous
			// buffer contents are converted.
			TransferMemoryFromBlocksToBuffer();

			// DefaultValue is assigned first, presumably to give CopyFromMemory a starting value
			// of the right type to fill in.
			m_Value = DefaultValue;

			if
					( !CopyFromMemory
							( m_Memory
							, ref m_Value
							, m_MapDefinition.Attributes
							, m_MemoryBlocks.BitSize
							, m_MapDefinition.DataType
							)
			)
			{
				throw new ApplicationException
						( string.Format
								( "CopyFromMemory failed for {0}"
								, m_MapDefinition.FullName
								)
						)
				;
			}

			return
					true
			;
		}

		public bool
				ValueFromMemory
						( IMemoryBlockAction memory
						, ref object val
						)
		{
			if ( IsMemoryMapped )
			{
				// Masking and then shifting toward LSB undoes the MSB shift done in ValueToMemory,
				// so the value is decoded from bit 0 of the buffer.
				memory.MaskData();

				memory.BitShiftTowardLSB( (int)memory.Address.Bit );

				val = DefaultValue;

				// A null default only traces a warning; CopyFromMemory is still attempted.
				if ( val == null )
				{
					System.Diagnostics.Trace.WriteLine
							( string.Format
									( "************ NON-SIMPLE OR INVALID EXTERNAL DATATYPE {0} FOUND IN CMemoryDeviceProperty.Value[get] ************ "
									, m_MapDefinition.ExternalDataType
									)
							)
					;
				}

				if
						( !CopyFromMemory
								( memory
								, ref val
								, m_MapDefinition.Attributes
								, memory.BitSize
								, m_MapDefinition.DataType
								)
				)
				{
					throw new ApplicationException
							( string.Format
									( "CopyFromMemory failed for {0}"
									, m_MapDefinition.FullName
									)
							)
					;
				}

				return
						true
				;
			}

			return
					false
			;
		}



		/// <summary>
		/// Returns true when a null or padding attribute was applied; NullAttr wins over BackPad,
		/// which wins over FrontPad.
		/// </summary>
		protected bool
				SetMemoryToNull
						( IByteArray memory
						)
		{
			bool doingNull = false;

			if ( !m_MapDefinition.Attributes.IsEmpty )
			{
				if ( m_MapDefinition.Attributes.NullAttr != null )
				{
					// Copy in NULL to the memory, this will reset the bit offsets as well!
					// Because this memory is an extracted match from the SET1 memory,
					// it should already have it's padding intact!

					IByteArray nullAttr =
							m_MapDefinition.Attributes.NullAttr
					;

					// Equal sizes allow a straight copy of the null pattern.
					if ( memory.Count == nullAttr.Count )
					{
						memory.Clear();
						memory.AddRange( nullAttr );
					}
					else
					{
						#region
						/////////////////////////////////////////////////////////////////////////
						// Attribute sizes don't match, make sure it matches the first element
						// value as well!
						//
						// We will not bother with typing the memory value from the NullAttr
						// attribute matches the memory value because we have no reliable way
						// of determining the type of value!
						/////////////////////////////////////////////////////////////////////////
						#endregion

						int count =
								Math.Min
								( memory.Count
								, nullAttr.Count
								)
						;

						memory.SetAllNybbles( nullAttr[ 0 ] );

						// When sizes differ and the single-byte fill does not already match the
						// null pattern's prefix, each byte takes the pattern byte at the same
						// position, and bytes past its end repeat its last byte. Example: a 4-byte
						// buffer with a 2-byte pattern AB gets A, B, B, B.
						if ( !memory.SubArray( 0, count ).Equals( nullAttr.SubArray( 0, count ) ) )
						{
							// Fillrest of memory with NULL bytes
							for ( int pos = 0; pos < memory.Count; pos++ )
							{
								memory[ pos ] =
										 nullAttr
										 	[
												Math.Min
												( pos
												, nullAttr.Count - 1
												)
											]
									;
							}
						}
					}

					doingNull = true;
				}
				else if ( m_MapDefinition.Attributes.BackPad != null )
				{
					IByteArray backPad =
							m_MapDefinition.Attributes.BackPad
					;

					// Only the first pad byte is used, filling every nybble regardless of the
					// pad's length.
					memory.SetAllNybbles( backPad[ 0 ] );

					doingNull = true;
				}
				else if ( m_MapDefinition.Attributes.FrontPad != null )
				{
					IByteArray frontPad =
							m_MapDefinition.Attributes.FrontPad
					;

					memory.SetAllNybbles( frontPad[ 0 ] );

					doingNull = true;
				}
			}

			return
					doingNull
			;
		}

	}
}
