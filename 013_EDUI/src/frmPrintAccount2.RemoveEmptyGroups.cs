using System;
using System.ComponentModel;
using System.Windows.Forms;
using PanelDefinition;
using CommonTools;

namespace EDUI
{
    public partial class frmPrintAccount2 : System.Windows.Forms.Form
    {   
        //=============================================================
        //=============================================================
        private void RemoveEmptyGroups(PrintItemGroup prntGrp)
        {
            //first do the user codes
            bool bEmptySubGroup;
            // Set when a pass removes an entry. Each do-while below loops until a full scan
            // removes nothing, so after a RemoveAt the scan starts again at index 0 instead of
            // continuing over shifted indexes.
            bool bRemoved;

            // User and access code pass. Every top-level section is visited, but the header tests
            // inside the item loop decide whether anything in it is removed.
            for (int topGroupIdx = 0; topGroupIdx <= prntGrp.SubGroups.Count - 1; topGroupIdx++)
            {
                // Example: with entries [A, B (empty code), C (empty code)], the first scan
                // removes B and stops. The second starts again at A and removes C, now at index 1.
                // The third finds nothing and ends the loop.
                do
                {
                    bRemoved = false;
                    // The !bRemoved guard is tested first, so after a removal the for-step leaves
                    // this loop without reading the shifted list. Control returns to the do-while,
                    // which starts again from index 0.
                    for (int subGroupIdx = 0; !bRemoved && subGroupIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups.Count - 1; subGroupIdx++)
                    {        
                        // An entry with no print items is never visited here, so this pass never
                        // removes it.
                        for (int printItemIdx = 0; printItemIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems.Count - 1; printItemIdx++)
                        {
                            // Both sides of & are always evaluated, so the section Header is read
                            // for every item even when the passed group is not "User Codes". The
                            // four blocks below differ only in the header pair they accept.
                            if (prntGrp.Header == "User Codes" & prntGrp.SubGroups[topGroupIdx].Header.StartsWith("Regular Codes"))
                            {
                                if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Name == "Code")
                                {
                                    // A Code item whose Value is null or empty marks the whole
                                    // entry as unused; the entry is removed, not just the item.
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value == null)
                                    {
                                        prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt( subGroupIdx);
                                        bRemoved = true;
                                        // Leaves the item loop, since the entry at subGroupIdx is
                                        // gone and its PrintItems must not be read again.
                                        break;
                                    }
                                    else
                                    {
                                        if (String.IsNullOrEmpty(prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value))
                                        {
                                            prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                            bRemoved = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            // Same rule for sections beginning "Partition Master Codes" under the
                            // "User Codes" group.
                            if (prntGrp.Header == "User Codes" & prntGrp.SubGroups[topGroupIdx].Header.StartsWith("Partition Master Codes"))
                            {
                                if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Name == "Code")
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value == null)
                                    {
                                        prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                        bRemoved = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (String.IsNullOrEmpty(prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value))
                                        {
                                            prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                            bRemoved = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            // Same rule for the "Access Codes" group, applied to its sections
                            // beginning "User Codes" and "Access Codes".
                            if (prntGrp.Header == "Access Codes" & prntGrp.SubGroups[topGroupIdx].Header.StartsWith("User Codes"))
                            {
                                if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Name == "Code")
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value == null)
                                    {
                                        prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                        bRemoved = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (String.IsNullOrEmpty(prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value))
                                        {
                                            prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                            bRemoved = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (prntGrp.Header == "Access Codes" & prntGrp.SubGroups[topGroupIdx].Header.StartsWith("Access Codes"))
                            {
                                if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Name == "Code")
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value == null)
                                    {
                                        prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                        bRemoved = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (String.IsNullOrEmpty(prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value))
                                        {
                                            prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                            bRemoved = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                } while (bRemoved);
            }

            //Now do the Accessory modules
            for (int topGroupIdx = 0; topGroupIdx <= prntGrp.SubGroups.Count - 1; topGroupIdx++)
            {
                // Bus device pass, using the same restart-after-removal loop as the code pass.
                do
                {
                    bRemoved = false;
                    for (int subGroupIdx = 0; !bRemoved && subGroupIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups.Count - 1; subGroupIdx++)
                    {
                        for (int printItemIdx = 0; printItemIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems.Count - 1; printItemIdx++)
                        {                        
                            // Applies only under "Accessory Modules" and a section Header
                            // beginning "Bus Devices". The entry itself must have a Header
                            // beginning "Bus Device".
                            if (prntGrp.Header == "Accessory Modules" & prntGrp.SubGroups[topGroupIdx].Header.StartsWith("Bus Devices"))
                            {
                                if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].Header.StartsWith("Bus Device"))
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Name == "Programmed")
                                    {
                                        // The string comparison is exact and case-sensitive, so
                                        // only the text "False" removes the entry; "false" or an
                                        // empty Value leaves it.
                                        if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value == "False")
                                        {
                                            prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                            bRemoved = true;
                                            break;
                                        }
                                    }
                                }
                            }                 
                        }
                    }
                } while (bRemoved);
            }

            //Now do the sensors
            for (int topGroupIdx = 0; topGroupIdx <= prntGrp.SubGroups.Count - 1; topGroupIdx++)
            {
                // Sensor pass. Here the header test sits outside the do-while, so any section not
                // headed exactly "Sensors" is skipped without scanning its entries.
                if (prntGrp.Header == "Sensors" & prntGrp.SubGroups[topGroupIdx].Header == "Sensors")
                {
                    do
                    {
                        bRemoved = false;
                        // Same guard as the code pass: after a removal this loop exits and the
                        // do-while restarts at entry 0.
                        for (int subGroupIdx = 0; !bRemoved && subGroupIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups.Count - 1; subGroupIdx++)
                        {
                            for (int printItemIdx = 0; printItemIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems.Count - 1; printItemIdx++)
                            {
                                if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].Header.StartsWith("Sensor"))
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Name == "Programmed")
                                    {
                                        // An entry whose Programmed item reads "False" is dropped.
                                        // The Header check above admits any entry whose Header
                                        // starts with "Sensor".
                                        if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value == "False")
                                        {
                                            prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                            bRemoved = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    } while (bRemoved);
                }
            }

            // Sensor text pass. bEmptySubGroup is set inside the item loops and read after them to
            // decide whether the current entry goes.
            bEmptySubGroup = false;
            for (int topGroupIdx = 0; topGroupIdx <= prntGrp.SubGroups.Count - 1; topGroupIdx++)
            {
                do
                {
                    bRemoved = false;
                    // This loop has no !bRemoved guard. Instead, each removal below is followed by
                    // a break that leaves this loop directly, and the do-while restarts the scan.
                    for (int subGroupIdx = 0; subGroupIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups.Count - 1; subGroupIdx++)
                    {
                        // Entries under a section headed exactly "Sensor Text" in the "Sensors"
                        // group take one of two shapes. The text is held either in the entry's own
                        // PrintItems or in the entry's first nested sub-group.
                        if (prntGrp.Header == "Sensors" & prntGrp.SubGroups[topGroupIdx].Header == "Sensor Text")
                        {
                            if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems.Count > 0)
                            {
                                for (int printItemIdx2 = 0; printItemIdx2 <= prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems.Count - 1; printItemIdx2++)
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].Header.StartsWith("Sensor"))
                                    {
                                        bEmptySubGroup = true;
                                        if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx2].Value != "<none>")
                                        {
                                            bEmptySubGroup = false;
                                            break;
                                        }
                                    }
                                }
                                // The entry is removed when the flag is still true. The break that
                                // follows makes the next scan start again at entry 0.
                                if (bEmptySubGroup)
                                {
                                    prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                    bRemoved = true;
                                    break;
                                }
                            }
                            else
                            {
                                // An entry with no print items of its own must hold at least one
                                // nested sub-group, because SubGroups[0] is read in this loop
                                // condition. Only that first nested group is examined.
                                for (int printItemIdx3 = 0; printItemIdx3 <= prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].SubGroups[0].PrintItems.Count - 1; printItemIdx3++)
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].Header.StartsWith("Sensor") & prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].SubGroups[0].Header == "Sensor Text")
                                    {
                                        bEmptySubGroup = true;
                                        if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].SubGroups[0].PrintItems[printItemIdx3].Value != "<blank>")
                                        {
                                            bEmptySubGroup = false;
                                            break;
                                        }
                                    }
                                }
                                if (bEmptySubGroup)
                                {
                                    prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                    bRemoved = true;
                                    break;
                                }
                            }
                        }
                    }
                } while (bRemoved);
            }


            //Now do the events
            for (int topGroupIdx = 0; topGroupIdx <= prntGrp.SubGroups.Count - 1; topGroupIdx++)
            {
                // Event pass: only a section headed exactly "Events" inside the "Events" group is
                // scanned.
                if (prntGrp.Header == "Events" & prntGrp.SubGroups[topGroupIdx].Header == "Events")
                {
                    do
                    {
                        bRemoved = false;
                        for (int subGroupIdx = 0; !bRemoved && subGroupIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups.Count - 1; subGroupIdx++)
                        {
                            for (int printItemIdx4 = 0; printItemIdx4 <= prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems.Count - 1; printItemIdx4++)
                            {
                                if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].Header.StartsWith("Event"))
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx4].Name.Contains("Description"))
                                    {
                                        if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx4].Value == "<none>")
                                        {
                                            prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                            bRemoved = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    } while (bRemoved);
                }
            }

            //Now for the modules             
            for (int topGroupIdx = 0; topGroupIdx <= prntGrp.SubGroups.Count - 1; topGroupIdx++)
            {
                // Module pass, with the same restart-after-removal shape.
                do
                {
                    bRemoved = false;
                    for (int subGroupIdx = 0; !bRemoved && subGroupIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups.Count - 1; subGroupIdx++)
                    {
                        for (int printItemIdx5 = 0; printItemIdx5 <= prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems.Count - 1; printItemIdx5++)
                        {
                            // Only the passed group's Header is tested, so every section under
                            // "Modules" is scanned. Entries headed "Module..." are removed when
                            // their Module Type is "<not enrolled>".
                            if (prntGrp.Header == "Modules")
                            {
                                if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].Header.StartsWith("Module"))
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx5].Name == "Module Type")
                                    {
                                        // Only the exact text "<not enrolled>" triggers removal;
                                        // entries with any other module type are kept.
                                        if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx5].Value == "<not enrolled>")
                                        {
                                            prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                            bRemoved = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                } while (bRemoved);
            }
        }

        //=================================================================
        //NX-8V2 equivlents
        private void RemoveEmptyGroupsNX8V2(PrintItemGroup prntGrp)
        {
            // Restart flag, used as in RemoveEmptyGroups: each pass loops until a scan from index
            // 0 removes nothing.
            bool bRemoved;

            //----user codes
            for (int topGroupIdx = 0; topGroupIdx <= prntGrp.SubGroups.Count - 1; topGroupIdx++)
            {
                // Uses && here, so the section Header is read only when the passed group is
                // "Codes". The section must be headed exactly "User Codes".
                if (prntGrp.Header == "Codes" && prntGrp.SubGroups[topGroupIdx].Header == "User Codes")
                {
                    do
                    {
                        bRemoved = false;
                        for (int subGroupIdx = 0; !bRemoved && subGroupIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups.Count - 1; subGroupIdx++)
                        {
                            for (int printItemIdx = 0; printItemIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems.Count - 1; printItemIdx++)
                            {
                                // In this layout the marker item is named "User Code"; a null or
                                // empty Value removes the entry.
                                if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Name == "User Code")
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value == null)
                                    {
                                        prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                        bRemoved = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (String.IsNullOrEmpty(prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value))
                                        {
                                            prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                            bRemoved = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    } while (bRemoved);
                }
            }

            //now modules
            for (int topGroupIdx = 0; topGroupIdx <= prntGrp.SubGroups.Count - 1; topGroupIdx++)
            {
                // Module pass with the same test as in RemoveEmptyGroups, but the group header
                // check is placed outside the do-while.
                if (prntGrp.Header == "Modules")
                {
                    do
                    {
                        bRemoved = false;
                        for (int subGroupIdx = 0; !bRemoved && subGroupIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups.Count - 1; subGroupIdx++)
                        {
                            for (int printItemIdx = 0; printItemIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems.Count - 1; printItemIdx++)
                            {
                                if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].Header.StartsWith("Module"))
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Name == "Module Type")
                                    {
                                        if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx].Value == "<not enrolled>")
                                        {
                                            prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                            bRemoved = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    } while (bRemoved);
                }
            }

            //now Keypads
            for (int topGroupIdx = 0; topGroupIdx <= prntGrp.SubGroups.Count - 1; topGroupIdx++)
            {
                // Keypad text pass for the group headed "NX-148E Keypad Text". Unlike the other
                // passes it removes print items, not entries, so a "Name Zone" entry stays in
                // place even if all its items are removed.
                if (prntGrp.Header == "NX-148E Keypad Text")
                {
                    do
                    {
                        bRemoved = false;
                        for (int subGroupIdx = 0; !bRemoved && subGroupIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups.Count - 1; subGroupIdx++)
                        {
                            // Prunes empty items held directly on the section. Because this loop
                            // sits inside the entry loop, a section with no entries keeps its own
                            // empty items.
                            for (int printItemIdx = 0; printItemIdx <= prntGrp.SubGroups[topGroupIdx].PrintItems.Count - 1; printItemIdx++)
                            {
                                if (prntGrp.SubGroups[topGroupIdx].PrintItems.Count > 0)
                                {
                                    if (String.IsNullOrEmpty(prntGrp.SubGroups[topGroupIdx].PrintItems[printItemIdx].Value))
                                    {
                                        prntGrp.SubGroups[topGroupIdx].PrintItems.RemoveAt(printItemIdx);
                                        // Steps the index back so the item that slid into this
                                        // slot is checked next. Example: for Values ["A", "", ""],
                                        // index 1 is removed and the index goes back to 0, then
                                        // forward to 1. The second empty item now sits there and
                                        // is removed as well.
                                        printItemIdx--;
                                    }
                                }
                            }

                            // Second part: inside an entry headed exactly "Name Zone", the first
                            // item whose Name begins "Name Zone" and whose Value is null or empty
                            // is removed.
                            for (int printItemIdx2 = 0; printItemIdx2 <= prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems.Count - 1; printItemIdx2++)
                            {
                                if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].Header == "Name Zone")
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx2].Name.StartsWith("Name Zone"))
                                    {
                                        if (String.IsNullOrEmpty(prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx2].Value))
                                        {
                                            prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems.RemoveAt(printItemIdx2);
                                            bRemoved = true;
                                            // Breaking here with bRemoved set ends the entry loop
                                            // through its guard. The do-while then rescans from
                                            // the first entry, which also reruns the section item
                                            // prune; that finds nothing more to remove.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    } while (bRemoved);
                }
            }

            //now for events
            for (int topGroupIdx = 0; topGroupIdx <= prntGrp.SubGroups.Count - 1; topGroupIdx++)
            {
                // Event pass for this layout. Entries are judged by their DateTime item rather
                // than by a description.
                if (prntGrp.Header == "Events" & prntGrp.SubGroups[topGroupIdx].Header == "Events")
                {
                    do
                    {
                        bRemoved = false;
                        for (int subGroupIdx = 0; !bRemoved && subGroupIdx <= prntGrp.SubGroups[topGroupIdx].SubGroups.Count - 1; subGroupIdx++)
                        {
                            for (int printItemIdx3 = 0; printItemIdx3 <= prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems.Count - 1; printItemIdx3++)
                            {
                                if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].Header.StartsWith("Event"))
                                {
                                    if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx3].Name == "DateTime")
                                    {
                                        // An entry is removed when its DateTime text contains both
                                        // "January 01," and "12:00:00 AM", that is, midnight on
                                        // January 1 of any year. The match depends on the value
                                        // having exactly that text form.
                                        if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx3].Value.Contains("January 01,"))
                                        {
                                            if (prntGrp.SubGroups[topGroupIdx].SubGroups[subGroupIdx].PrintItems[printItemIdx3].Value.Contains("12:00:00 AM"))
                                            {
                                                // As in the other passes, the whole event entry is
                                                // removed and the scan restarts from index 0.
                                                prntGrp.SubGroups[topGroupIdx].SubGroups.RemoveAt(subGroupIdx);
                                                bRemoved = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    } while (bRemoved);
                }
            }

        }
    }
}
