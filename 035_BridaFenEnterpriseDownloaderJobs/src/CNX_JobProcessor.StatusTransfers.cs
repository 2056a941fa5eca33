/*
 * Answers device-property requests from a procedure by matching the end of the property name
 * against known suffixes and copying the matching NX panel status flag into the property's Value.
 * The status methods first call a Resolve method that fills a member cache (zone list,
 * communicator module and control panel status, or partition list), then copy that cache's
 * ActionResult onto the property, and read values only when it is SUCCESS. Status properties are
 * read-only: only a get action fills Value. The arm/disarm command is the only settable property;
 * it turns a partition number taken from the property ID into a bit mask before passing it on. A
 * name that matches no suffix, or an index out of range, sets Value to false and returns false.
 */
using BridaFen.Enterprise.Downloader.DeviceData;
using RemotingJobServer;
using System;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.Jobs.Processor;

namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{
    public partial class CNX_JobProcessor : CJobProcessor
    {
        /// <summary>
        /// Returns true only for a get whose name ends with a known zone suffix and whose index
        /// lies in the range 0 to nStatList - 1; every other path returns false.
        /// </summary>
        protected bool TransferZoneStatus( IProcedureDeviceProperty prop )
        {
            // The count returned here is the exclusive upper bound for every index check below, so
            // it must match the number of entries m_ZoneStatusList can be indexed with.
            int nStatList = this.ResolveZoneStatusList();

            int index = 0;

            // The result code is copied before the success check, so a caller that gets false can
            // still read why from prop.ActionResult.
            prop.ActionResult = m_ZoneStatusList.ActionResult;

            // On a failed read, Value is left as it was; only ActionResult reports the failure.
            if ( m_ZoneStatusList.ActionResult != ACTIONRESULT.SUCCESS )
            {
                return false;
            }

            if ( nStatList > 0 )
            {
              if (prop.Action == PROPERTYACTION.get)
              {
                // The suffix checks run in this order and the first one that matches with a valid
                // index wins. If the index is out of range, control falls through to the later
                // checks and normally ends at the false default below.
                if ( prop.Name.EndsWith( PROPNAME_ZONESTAT_FAULTED ) )
                {
                    // The zone index is derived from the full property name. For example, with 8
                    // zones an index of 8 or -1 fails the bounds check, and the property reads
                    // false.
                    index = this.GetPropertyIndex( prop.Name );
                    if (( index >= 0 ) && (index < nStatList) )
                    {
                        INXZoneStatus xstat = m_ZoneStatusList[index];
                        prop.Value = xstat.Faulted;
                        return true;
                    }
                }
                if ( prop.Name.EndsWith( PROPNAME_ZONESTAT_SHUNTED ) )
                {
                    index = this.GetPropertyIndex( prop.Name );
                    if (( index >= 0 ) && (index < nStatList) )
                    {
                        INXZoneStatus xstat = m_ZoneStatusList[index];
                        prop.Value = xstat.Shunted;
                        return true;
                    }
                }
                // Two different suffixes, inhibited and force-armed, both report the same
                // Inhibited flag.
                if ( prop.Name.EndsWith( PROPNAME_ZONESTAT_INHIBITED ) || prop.Name.EndsWith( PROPNAME_ZONESTAT_FORCEARMED ) )
                {
                    index = this.GetPropertyIndex( prop.Name );
                    if (( index >= 0 ) && (index < nStatList) )
                    {
                        INXZoneStatus xstat = m_ZoneStatusList[index];
                        prop.Value = xstat.Inhibited;
                        return true;
                    }
                }
                if ( prop.Name.EndsWith( PROPNAME_ZONESTAT_TAMPER ) )
                {
                    index = this.GetPropertyIndex( prop.Name );
                    if (( index >= 0 ) && (index < nStatList) )
                    {
                        INXZoneStatus xstat = m_ZoneStatusList[index];
                        prop.Value = xstat.Tamper;
                        return true;
                    }
                }
                if ( prop.Name.EndsWith( PROPNAME_ZONESTAT_TROUBLE ) )
                {
                    index = this.GetPropertyIndex( prop.Name );
                    if (( index >= 0 ) && (index < nStatList) )
                    {
                        INXZoneStatus xstat = m_ZoneStatusList[index];
                        prop.Value = xstat.Trouble;
                        return true;
                    }
                }
                if ( prop.Name.EndsWith( PROPNAME_ZONESTAT_LOWBATT ) )
                {
                    index = this.GetPropertyIndex( prop.Name );
                    if (( index >= 0 ) && (index < nStatList) )
                    {
                        INXZoneStatus xstat = m_ZoneStatusList[index];
                        prop.Value = xstat.LowBattery;
                        return true;
                    }
                }
                if ( prop.Name.EndsWith( PROPNAME_ZONESTAT_LOST ) )
                {
                    index = this.GetPropertyIndex( prop.Name );
                    if (( index >= 0 ) && (index < nStatList) )
                    {
                        INXZoneStatus xstat = m_ZoneStatusList[index];
                        // A zone reads as lost when either its Lost or its Missing flag is set.
                        prop.Value = xstat.Lost || xstat.Missing;
                        return true;
                    }
                }
                if ( prop.Name.EndsWith( PROPNAME_ZONESTAT_FAULTEDALMMEM ) )
                {
                    index = this.GetPropertyIndex( prop.Name );
                    if (( index >= 0 ) && (index < nStatList) )
                    {
                        INXZoneStatus xstat = m_ZoneStatusList[index];
                        prop.Value = xstat.AlarmMemoryFaulted;
                        return true;
                    }
                }
                if ( prop.Name.EndsWith( PROPNAME_ZONESTAT_SHUNTEDALMMEM ) )
                {
                    index = this.GetPropertyIndex( prop.Name );
                    if (( index >= 0 ) && (index < nStatList) )
                    {
                        INXZoneStatus xstat = m_ZoneStatusList[index];
                        prop.Value = xstat.AlarmMemoryShunted;
                        return true;
                    }
                }
                // A get that matched no suffix, or had a bad index, still gets a defined false
                // value.
                prop.Value = false;
                return false;
              }
              // A set on a zone status property is ignored: Value is untouched and ActionResult
              // stays at the list's result.
              return false; // get only
            }
            else
            {
              // If there aren't actually any zones to read, default argument information targeting Zone 0 to false.
              if ( prop.Action == PROPERTYACTION.get )
              {
                // With zero zones, any get reads false while ActionResult keeps the success code
                // copied above, so callers see a valid false rather than an error.
                prop.Value = false;
              }
              return false;
            }
        }

        /// <summary>
        /// Serves two groups of flags, communicator module and control panel, from one resolve
        /// call. The result code is taken from m_CompModuleStatus alone, even for names answered
        /// from m_ControlPanelStatus.
        /// </summary>
        protected bool TransferControlPanelStatus( IProcedureDeviceProperty prop )
        {
            // When this returns false, prop.ActionResult is never assigned, so the property keeps
            // whatever result it held before.
            if ( this.ResolveControlPanelStatusList() )
            {
                prop.ActionResult = m_CompModuleStatus.ActionResult;

                if ( m_CompModuleStatus.ActionResult != ACTIONRESULT.SUCCESS )
                {
                    return false;
                }

                if (prop.Action == PROPERTYACTION.get)
                {
                  // Module suffixes are tested before panel suffixes, so a name that ends with
                  // both a module and a panel suffix is answered from m_CompModuleStatus.
                  if ( prop.Name.EndsWith( PROPNAME_COMPMODSTAT_LOWBATT ) )
                  {
                      prop.Value = m_CompModuleStatus.LowBattery;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_COMPMODSTAT_BOXTAMPER ) )
                  {
                      prop.Value = m_CompModuleStatus.BoxTamper;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_COMPMODSTAT_SIRENFAULT ) )
                  {
                      prop.Value = m_CompModuleStatus.SirenFault;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_COMPMODSTAT_OVERCURRENT ) )
                  {
                      prop.Value = m_CompModuleStatus.OverCurrent;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_COMPMODSTAT_TROUBLE ) )
                  {
                      prop.Value = m_CompModuleStatus.Trouble;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_COMPMODSTAT_ACPOWERTROUBLE ) )
                  {
                      prop.Value = m_CompModuleStatus.ACPowerTrouble;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_CONTROLSTAT_LOWBATT ) )
                  {
                      prop.Value = m_ControlPanelStatus.LowBattery;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_CONTROLSTAT_BOXTAMPER ) )
                  {
                      prop.Value = m_ControlPanelStatus.BoxTamper;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_CONTROLSTAT_SIRENFAULT ) )
                  {
                      prop.Value = m_ControlPanelStatus.SirenFault;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_CONTROLSTAT_PHONETROUBLE ) )
                  {
                      prop.Value = m_ControlPanelStatus.PhoneTrouble;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_CONTROLSTAT_GROUNDFAULT ) )
                  {
                      prop.Value = m_ControlPanelStatus.GroundFault;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_CONTROLSTAT_AUXCOMMFAIL ) )
                  {
                      prop.Value = m_ControlPanelStatus.AuxCommFail;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_CONTROLSTAT_OVERCURRENT ) )
                  {
                      prop.Value = m_ControlPanelStatus.OverCurrent;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_CONTROLSTAT_FAILTOCOMM ) )
                  {
                      prop.Value = m_ControlPanelStatus.FailToComm;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_CONTROLSTAT_SETTIME ) )
                  {
                      prop.Value = m_ControlPanelStatus.SetTime;
                      return true;
                  }
                  if ( prop.Name.EndsWith( PROPNAME_CONTROLSTAT_ACPOWEROFF ) )
                  {
                      prop.Value = m_ControlPanelStatus.ACPowerOff;
                      return true;
                  }
                  // An unknown name yields false with a true ActionResult of SUCCESS but a false
                  // return value.
                  prop.Value = false;
                  return false;
                }
                return false; // get only
            }
            else
            {
              // If the control panel status can't be read, default the requested information to false.
              if ( prop.Action == PROPERTYACTION.get )
              {
                // Only a get gets the false default here; a set returns false with Value and
                // ActionResult unchanged.
                prop.Value = false;
              }
              return false;
            }
        }  // CNXJobProcessor::TransferControlPanelStatus(...)


        /// <summary>
        /// Same shape as TransferZoneStatus, except that a panel allowing a single partition maps
        /// every partition property to entry 0, whatever index the name carries.
        /// </summary>
        protected bool TransferPartitionStatus( IProcedureDeviceProperty prop )
        {
            // The returned count bounds every index below and decides between the normal path and
            // the empty-list default.
            int nPartitionCount = this.ResolvePartitionStatusList();

            prop.ActionResult = m_PartitionStatusList.ActionResult;

            if ( m_PartitionStatusList.ActionResult != ACTIONRESULT.SUCCESS )
            {
                return false;
            }

            int index = 0;

            // if partition is one, decide it's partition 0 (default)
            if ( nPartitionCount > 0 )
            {
                // The single-partition choice depends on the panel's maximum partition count, not
                // on nPartitionCount. A name with no index, or any index, still reaches entry 0 on
                // such a panel.
                bool bIsPartitionOne = false;
                if ( m_NXPanelInfo.MaxPartitionCount == 1 )
                {
                    bIsPartitionOne = true;
                }

                if (prop.Action == PROPERTYACTION.get)
                {
                  if ( prop.Name.EndsWith( PROPNAME_PARTSTAT_ARMED ) )
                  {
                      if ( bIsPartitionOne )
                      {
                          index = 0;
                      }
                      else
                      {
                          index = this.GetPropertyIndex( prop.Name );
                      }
                      // For example, with 4 partitions and an index of 2 taken from the name,
                      // entry 2 is read; an index of 4 falls through to the next suffix check.
                      if ( index >= 0 && index < nPartitionCount )
                      {
                          prop.Value = m_PartitionStatusList[index].Armed;
                          return true;
                      }
                  }

                  if ( prop.Name.EndsWith( PROPNAME_PARTSTAT_INSTANT ) )
                  {
                      if ( bIsPartitionOne )
                      {
                          index = 0;
                      }
                      else
                      {
                          index = this.GetPropertyIndex( prop.Name );
                      }
                      if ( index >= 0 && index < nPartitionCount )
                      {
                          prop.Value = m_PartitionStatusList[index].Instant;
                          return true;
                      }
                  }

                  if ( prop.Name.EndsWith( PROPNAME_PARTSTAT_READY ) )
                  {
                      if ( bIsPartitionOne )
                      {
                          index = 0;
                      }
                      else
                      {
                          index = this.GetPropertyIndex( prop.Name );
                      }
                      if ( index >= 0 && index < nPartitionCount )
                      {
                          prop.Value = m_PartitionStatusList[index].Ready;
                          return true;
                      }
                  }

                  if ( prop.Name.EndsWith( PROPNAME_PARTSTAT_FORCEREADY ) )
                  {
                      if ( bIsPartitionOne )
                      {
                          index = 0;
                      }
                      else
                      {
                          index = this.GetPropertyIndex( prop.Name );
                      }
                      if ( index >= 0 && index < nPartitionCount )
                      {
                          prop.Value = m_PartitionStatusList[index].ForceReady;
                          return true;
                      }
                  }

                  if ( prop.Name.EndsWith( PROPNAME_PARTSTAT_KEYPADSOUNDER ) )
                  {
                      if ( bIsPartitionOne )
                      {
                          index = 0;
                      }
                      else
                      {
                          index = this.GetPropertyIndex( prop.Name );
                      }
                      if ( index >= 0 && index < nPartitionCount )
                      {
                          prop.Value = m_PartitionStatusList[index].KeypadSounder;
                          return true;
                      }
                  }

                  if ( prop.Name.EndsWith( PROPNAME_PARTSTAT_FIRE ) )
                  {
                      if ( bIsPartitionOne )
                      {
                          index = 0;
                      }
                      else
                      {
                          index = this.GetPropertyIndex( prop.Name );
                      }
                      if ( index >= 0 && index < nPartitionCount )
                      {
                          prop.Value = m_PartitionStatusList[index].Fire;
                          return true;
                      }
                  }

                  if ( prop.Name.EndsWith( PROPNAME_PARTSTAT_FIRETROUBLE ) )
                  {
                      if ( bIsPartitionOne )
                      {
                          index = 0;
                      }
                      else
                      {
                          index = this.GetPropertyIndex( prop.Name );
                      }
                      if ( index >= 0 && index < nPartitionCount )
                      {
                          prop.Value = m_PartitionStatusList[index].FireTrouble;
                          return true;
                      }
                  }

                  if ( prop.Name.EndsWith( PROPNAME_PARTSTAT_YELPSIREN ) )
                  {
                      if ( bIsPartitionOne )
                      {
                          index = 0;
                      }
                      else
                      {
                          index = this.GetPropertyIndex( prop.Name );
                      }
                      if ( index >= 0 && index < nPartitionCount )
                      {
                          prop.Value = m_PartitionStatusList[index].YelpSiren;
                          return true;
                      }
                  }

                  if ( prop.Name.EndsWith( PROPNAME_PARTSTAT_STEADYSIREN ) )
                  {
                      if ( bIsPartitionOne )
                      {
                          index = 0;
                      }
                      else
                      {
                          index = this.GetPropertyIndex( prop.Name );
                      }
                      if ( index >= 0 && index < nPartitionCount )
                      {
                          prop.Value = m_PartitionStatusList[index].SteadySiren;
                          return true;
                      }
                  }

                  if ( prop.Name.EndsWith( PROPNAME_PARTSTAT_ENTRYGUARD ) )
                  {
                      if ( bIsPartitionOne )
                      {
                          index = 0;
                      }
                      else
                      {
                          index = this.GetPropertyIndex( prop.Name );
                      }
                      if ( index >= 0 && index < nPartitionCount )
                      {
                          prop.Value = m_PartitionStatusList[index].EntryGuard;
                          return true;
                      }
                  }

                  if ( prop.Name.EndsWith( PROPNAME_PARTSTAT_CHIME ) )
                  {
                      if ( bIsPartitionOne )
                      {
                          index = 0;
                      }
                      else
                      {
                          index = this.GetPropertyIndex( prop.Name );
                      }
                      if ( index >= 0 && index < nPartitionCount )
                      {
                          prop.Value = m_PartitionStatusList[index].Chime;
                          return true;
                      }
                  }

                  if ( prop.Name.EndsWith( PROPNAME_PARTSTAT_NIGHT ) )
                  {
                      if ( bIsPartitionOne )
                      {
                          index = 0;
                      }
                      else
                      {
                          index = this.GetPropertyIndex( prop.Name );
                      }
                      if ( index >= 0 && index < nPartitionCount )
                      {
                          prop.Value = m_PartitionStatusList[index].Night;
                          return true;
                      }
                  }
                  // This default is reached both for unknown names and for known names whose index
                  // failed the bounds check.
                  prop.Value = false;
                  return false;
                }
                return false; // get only
            }
            else
            {
              // If there aren't actually any partitions to read, default the requested information to false.
              if ( prop.Action == PROPERTYACTION.get )
              {
                // With no partitions, a get reads false while ActionResult stays at the list's
                // successful result.
                prop.Value = false;
              }
              return false;
            }
        }  //TransferPartitionStatus

        /// <summary>
        /// The value returned is this process's local clock, not a time read from the panel. The
        /// control panel status read only gates the answer and supplies ActionResult.
        /// </summary>
        protected bool TransferStatusDateTime( IProcedureDeviceProperty prop )
        {
            // The time is taken on entry, before the status read, so it reflects when the request
            // started rather than when the read finished.
            DateTime dt = DateTime.Now;

            if( this.ResolveControlPanelStatusList())
            {
                prop.ActionResult = m_ControlPanelStatus.ActionResult;

                if ( m_ControlPanelStatus.ActionResult != ACTIONRESULT.SUCCESS )
                {
                    return false;
                }

                if (prop.Action == PROPERTYACTION.get)
                {
                  if ( prop.Name.EndsWith( PROPNAME_STAT_DATETIME ) )
                  {
                      prop.Value = dt;
                      return true;
                  }

                  // A name without the date-time suffix still receives the current time, but the
                  // method reports false.
                  prop.Value = dt;
                  return false;
                }

                return false; // get only
            }
            else
            {
                // A failed status read leaves both Value and ActionResult untouched.
                return false;
            }
        }    // CNXJobProcessor::TransferStatusDateTime(...)


        /// <summary>
        /// Returns true only when a set with the command suffix reaches SetArmDisarmCommandStatus
        /// and that call succeeds.
        /// </summary>
        protected bool TransferArmDisarmCommand( IProcedureDeviceProperty prop )
        {
            if ( prop.Action == PROPERTYACTION.set )
            {
                if ( prop.Name.EndsWith( PROPNAME_ARMDISARMCMD ) )
                {
                    byte cmd = 0;
                    // A DBNull value is sent as command 0, not rejected.
                    if( (prop.Value is DBNull) == false )
                    {
                        cmd = Convert.ToByte( prop.Value );
                    }
                    String name = prop.ID;
                    int index = 0;
                    Byte partition = 0;
                    // The partition is the text between the last "(" and the last ")" in the ID.
                    // For example, "X(2)": the ")" is at 3, leaving "X(2"; the "(" is at 1, so
                    // Substring(2, 1) gives "2", and the mask becomes 1 << 2 = 4. A ")" at
                    // position 0 counts as no index.
                    index = name.LastIndexOf( ")" );
                    if ( index > 0 )
                    {
                        name = name.Substring( 0, index );
                        index = name.LastIndexOf( "(" );
                        name = name.Substring( index+1, name.Length - index - 1);
                        // Text between the brackets that is not a byte value makes this conversion
                        // throw.
                        partition = Convert.ToByte( name );
                        partition = this.TransferPartitionToBit( partition );
                    }
                    else if ( NXPanelInfo.MaxPartitionCount == 1 )
                    {
                        // With no index in the ID, a single-partition panel uses mask 1, the same
                        // bit that partition 0 maps to. Any other panel leaves the mask at 0.
                        partition = 1;
                    }
                    // On success, the sent command is echoed back as Value. On failure, Value
                    // becomes 0 and ActionResult is left unchanged.
                    if ( this.SetArmDisarmCommandStatus( cmd, partition ) )
                    {
                        prop.ActionResult = ACTIONRESULT.SUCCESS;
                        prop.Value = cmd;
                        return true;
                    }
                }
                prop.Value = Convert.ToByte( 0 );
                return false;
            }
            // A get always reads 0 with SUCCESS but returns false, since the command has no
            // readable state.
            if (prop.Action == PROPERTYACTION.get)
            {
                prop.ActionResult = ACTIONRESULT.SUCCESS;
                prop.Value = Convert.ToByte( 0 );
            }
            return false; // set only
        }

        /// <summary>
        /// Maps a zero-based partition number to its bit: 0 gives 1, 3 gives 8, and 7 gives 128.
        /// Partition 8 shifts to 256, whose low byte is 0 in an unchecked context, so only 0 to 7
        /// produce a nonzero mask.
        /// </summary>
        protected Byte TransferPartitionToBit( Byte partition )
        {
            Byte bitPartition = 0;

            bitPartition = (Byte) (1 << partition);

            return bitPartition;
        }

        /// <summary>
        /// Returns the text of the panel revision before the first dot, as a base-10 number. For
        /// example, "2.14" gives 2, and "12" with no dot gives 12.
        /// </summary>
        protected int ParseMajorRev()
        {
            String s;
            int r = 0;

            // Only the first dot matters, so "3.1.5" yields 3.
            int n = m_NXPanelInfo.PanelType.Revision.IndexOf( "." );
            if ( n >= 0 )
            {
                s = m_NXPanelInfo.PanelType.Revision.Substring( 0, n );
            }
            else
            {
                s = m_NXPanelInfo.PanelType.Revision;
            }
            // Text that is not a base-10 number within Int16 range makes Convert throw instead of
            // returning a default.
            r = Convert.ToInt16( s, 10 );
            return r;
        }

    }
}
