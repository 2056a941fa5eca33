using System;
using System.Linq;
using System.Windows.Forms;
using System.Web;
using System.Reflection;

namespace EDUI
{
	public partial class frmPrintAccount : System.Windows.Forms.Form
	{
		/// <summary>
		/// Runs six independent passes over the grandchild groups, keyed on the top-level and child
		/// headers, so a call on a group whose header matches none of them leaves it unchanged.
		/// </summary>
		private void RemoveEmptyGroups(PrintItemGroup prntGrp)
		{
			// Shared across every sensor-text subgroup in the fifth pass, and not reset between
			// them.
			bool blank;

			//This cleans up the generated report / group prints by removing
			//the print group if it is empty
			for (int i = 0; i <= prntGrp.SubGroups.Count - 1; i++)
			{
				//This removes the different codes on the same partition if they are empty
				for (int j = 0; j <= prntGrp.SubGroups[i].SubGroups.Count - 1; j++)
				{
					// The k loop scans the items only to find the "Code" item; once a group is
					// removed, the remaining items of that group are not examined.
					for (int k = 0; k <= prntGrp.SubGroups[i].SubGroups[j].PrintItems.Count - 1; k++)
					{
						// The four branches differ only in which header pair they accept; each
						// removes the code group whose "Code" item is null or empty.
						if (prntGrp.Header == "User Codes" & prntGrp.SubGroups[i].Header.StartsWith("Regular Codes") == true)
						{
							if (prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Name == "Code")
							{
								if (prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value == null)
								{
									prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
									// Setting j to -1 and breaking restarts the j loop at index 0
									// after the j++, because RemoveAt shifts later groups down.
									// Example: with [A, B, C], removing B at j=1 brings j back to
									// 0, A is checked again, and C is then checked at index 1.
									j = -1;
									break;
								}
								else if (string.IsNullOrEmpty(prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value))
								{
									prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
									j = -1;
									break;
								}
							}
						}
						else if (prntGrp.Header == "User Codes" & prntGrp.SubGroups[i].Header.StartsWith("Partition Master Codes") == true)
						{
							if (prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Name == "Code")
							{
								if (prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value == null)
								{
									prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
									j = -1;
									break;
								}
								else if (string.IsNullOrEmpty(prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value))
								{
									prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
									j = -1;
									break;
								}
							}
						}
						else if (prntGrp.Header == "Access Codes" & prntGrp.SubGroups[i].Header.StartsWith("User Codes") == true)
						{
							if (prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Name == "Code")
							{
								if (prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value == null)
								{
									prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
									j = -1;
									break;
								}
								else if (string.IsNullOrEmpty(prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value))
								{
									prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
									j = -1;
									break;
								}
							}
						}
						else if (prntGrp.Header == "Access Codes" & prntGrp.SubGroups[i].Header.StartsWith("Access Codes") == true)
						{
							if (prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Name == "Code")
							{
								if (prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value == null)
								{
									prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
									j = -1;
									break;
								}
								else if (string.IsNullOrEmpty(prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value))
								{
									prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
									j = -1;
									break;
								}
							}
						}
					}
				}
			}

			// Drops bus devices whose "Programmed" item is the string "False"; any other value,
			// including null, keeps the device.
			for (int i = 0; i <= prntGrp.SubGroups.Count - 1; i++)
			{
				//This removes the Bus Devices if they are not programmed
				for (int j = 0; j <= prntGrp.SubGroups[i].SubGroups.Count - 1; j++)
				{
					for (int k = 0; k <= prntGrp.SubGroups[i].SubGroups[j].PrintItems.Count - 1; k++)
					{
						// Every condition must hold for the current item, so a "Bus Devices" child
						// is pruned only under an "Accessory Modules" top group.
						if (prntGrp.Header == "Accessory Modules" & prntGrp.SubGroups[i].Header.StartsWith("Bus Devices") == true && prntGrp.SubGroups[i].SubGroups[j].Header.StartsWith("Bus Device") == true && prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Name == "Programmed" && prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value == "False")
						{
							prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
							j = -1;
							break;
						}
					}
				}
			}

			//This removes the Sensors if they are not programmed

			for (int i = 0; i <= prntGrp.SubGroups.Count - 1; i++)
			{
				// Only a child headed exactly "Sensors" under a top group headed "Sensors" is
				// pruned here; the StartsWith tests below then match "Sensor" entries.
				if (prntGrp.Header == "Sensors" && prntGrp.SubGroups[i].Header == "Sensors")
				{
					for (int j = 0; j <= prntGrp.SubGroups[i].SubGroups.Count - 1; j++)
					{

						for (int k = 0; k <= prntGrp.SubGroups[i].SubGroups[j].PrintItems.Count - 1; k++)
						{
							if (prntGrp.SubGroups[i].SubGroups[j].Header.StartsWith("Sensor") == true && prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Name == "Programmed" && prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value == "False")
							{
								prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
								j = -1;
								break;
							}

						}
					}
				}
			}

			//This section is for Skyway and NX-8V2
			//Users may not have named all the sensors, therefore we need to not print any sensors that have
			//no text entered
			blank = false;
			// A sensor-text entry counts as blank when every item it checks holds the placeholder;
			// any other value clears blank and keeps the entry.
			for (int i = 0; i <= prntGrp.SubGroups.Count - 1; i++)
			{
				for (int j = 0; j <= prntGrp.SubGroups[i].SubGroups.Count - 1; j++)
				{
					if (prntGrp.Header == "Sensors" & prntGrp.SubGroups[i].Header == "Sensor Text")
					{
						if (prntGrp.SubGroups[i].SubGroups[j].PrintItems.Count > 0)
						{
							for (int k = 0; k <= prntGrp.SubGroups[i].SubGroups[j].PrintItems.Count - 1; k++)
							{
								// blank is set true only for entries whose header starts with
								// "Sensor", so items of other entries do not change it.
								if (prntGrp.SubGroups[i].SubGroups[j].Header.StartsWith("Sensor"))
								{
									blank = true;
									if (prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value != "<none>")
									{
										blank = false;
										break;
									}
								}
							}
							// After a removal, j = -1 lets the j++ restart the scan from the first
							// entry; no break is needed because the k loop has already finished.
							if (blank)
							{
								prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
								j = -1;
							}
						}
						else
						{
							// This branch reads SubGroups[0] directly, so it expects an entry
							// without items to carry at least one child group.
							for (int k = 0; k <= prntGrp.SubGroups[i].SubGroups[j].SubGroups[0].PrintItems.Count - 1; k++)
							{
								if (prntGrp.SubGroups[i].SubGroups[j].Header.StartsWith("Sensor") && prntGrp.SubGroups[i].SubGroups[j].SubGroups[0].Header == "Sensor Text")
								{
									blank = true;
									if (prntGrp.SubGroups[i].SubGroups[j].SubGroups[0].PrintItems[k].Value != "<blank>")
									{
										blank = false;
										break;
									}
								}
							}
							if (blank)
							{
								prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
								j = -1;
							}
						}


					}
				}
			}

			//End NX-8V2
			for (int i = 0; i <= prntGrp.SubGroups.Count - 1; i++)
			{
				//This removes the Events if they are not programmed
				if (prntGrp.Header == "Events" && prntGrp.SubGroups[i].Header == "Events")
				{
					for (int j = 0; j <= prntGrp.SubGroups[i].SubGroups.Count - 1; j++)
					{
						for (int k = 0; k <= prntGrp.SubGroups[i].SubGroups[j].PrintItems.Count - 1; k++)
						{
							if (prntGrp.SubGroups[i].SubGroups[j].Header.StartsWith("Event") && prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Name.Contains("Description") && prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value == "<none>")
							{
								prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
								j = -1;
								break;
							}
						}
					}
				}
			}

			//this removes any area modules not programmed
			for (int i = 0; i <= prntGrp.SubGroups.Count - 1; i++)
			{
				// Module entries are pruned under a top group headed "Modules", whatever the
				// child's header is.
				for (int j = 0; j <= prntGrp.SubGroups[i].SubGroups.Count - 1; j++)
				{
					for (int k = 0; k <= prntGrp.SubGroups[i].SubGroups[j].PrintItems.Count - 1; k++)
					{
						// Only the exact value "<not enrolled>" in the "Module Type" item removes
						// the module.
						if (prntGrp.Header == "Modules" && prntGrp.SubGroups[i].SubGroups[j].Header.StartsWith("Module") && prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Name == "Module Type" && prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value == "<not enrolled>")
						{
							prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
							j = -1;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the same restart-on-removal scan as RemoveEmptyGroups, but with this tree's headers
		/// and item names: "Codes"/"User Codes", "Modules", "NX-148E Keypad Text" and "Events".
		/// </summary>
		private void RemoveEmptyGroupsNX8V2(PrintItemGroup prntGrp)
		{

			//This cleans up the generated report / group prints by removing
			//the print group if it is empty
			for (int i = 0; i <= prntGrp.SubGroups.Count - 1; i++)
			{
				if (prntGrp.Header == "Codes" && prntGrp.SubGroups[i].Header == "User Codes")
				{
					for (int j = 0; j <= prntGrp.SubGroups[i].SubGroups.Count - 1; j++)
					{
						for (int k = 0; k <= prntGrp.SubGroups[i].SubGroups[j].PrintItems.Count - 1; k++)
						{
							// A user-code group is dropped when its "User Code" item is null or
							// empty; other items in the group are ignored.
							if ((prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Name == "User Code"))
							{
								if (prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value == null)
								{
									prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
									j = -1;
									break;
								}
								else if (string.IsNullOrEmpty(prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value))
								{
									prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
									j = -1;
									break;
								}
							}
						}
					}
				}
			}


			//This removes any  modules not enrolled

			for (int i = 0; i <= prntGrp.SubGroups.Count - 1; i++)
			{
				// Any child of a "Modules" top group is scanned, and grandchildren starting with
				// "Module" are dropped when their "Module Type" is "<not enrolled>".
				if (prntGrp.Header == "Modules")
				{
					for (int j = 0; j <= prntGrp.SubGroups[i].SubGroups.Count - 1; j++)
					{
						for (int k = 0; k <= prntGrp.SubGroups[i].SubGroups[j].PrintItems.Count - 1; k++)
						{
							if ((prntGrp.SubGroups[i].SubGroups[j].Header.StartsWith("Module")) && prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Name == "Module Type" && prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value == "<not enrolled>")
							{
								prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
								j = -1;
								break;
							}
						}
					}
				}
			}

			//Removes the keypad description if its blank
			//And removes the name zone desc if it's blank
			for (int i = 0; i <= prntGrp.SubGroups.Count - 1; i++)
			{
				// Two cleanups run here: empty items are removed directly from each child, and
				// empty "Name Zone" items are removed from grandchildren headed "Name Zone".
				if (prntGrp.Header == "NX-148E Keypad Text")
				{
					for (int j = 0; j <= prntGrp.SubGroups[i].SubGroups.Count - 1; j++)
					{
						// This runs inside the j loop, so a child's own empty items are removed
						// only when the child has at least one grandchild group.
						for (int k = 0; k <= prntGrp.SubGroups[i].PrintItems.Count - 1; k++)
						{
							if (prntGrp.SubGroups[i].PrintItems.Count > 0 && string.IsNullOrEmpty(prntGrp.SubGroups[i].PrintItems[k].Value))
							{
								// Decrementing k after RemoveAt makes the loop re-check the item
								// that shifted into position k. Example: with items [x, "", ""],
								// removing index 1 brings k back to 1, where the second empty item
								// now sits.
								prntGrp.SubGroups[i].PrintItems.RemoveAt(k);
								// remove the flagged obj from the collection
								k = k - 1;
							}
						}
						for (int k = 0; k <= prntGrp.SubGroups[i].SubGroups[j].PrintItems.Count - 1; k++)
						{
							if (prntGrp.SubGroups[i].SubGroups[j].Header == "Name Zone" && (prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Name.StartsWith("Name Zone") && string.IsNullOrEmpty(prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value)))
							{
								prntGrp.SubGroups[i].SubGroups[j].PrintItems.RemoveAt(k);
								// Removing one empty "Name Zone" item resets j to -1, so the j++
								// rescans every grandchild of this child from index 0 until no
								// empty one remains.
								j = -1;
								break;
							}
						}
					}
				}
			}

			//This removes the Events if they have no description
			for (int i = 0; i <= prntGrp.SubGroups.Count - 1; i++)
			{
				// An event is removed when its "DateTime" item contains both "January 01," and
				// "12:00:00 AM"; a date matching only one of these keeps the event.
				if (prntGrp.Header == "Events" & prntGrp.SubGroups[i].Header == "Events")
				{
					for (int j = 0; j <= prntGrp.SubGroups[i].SubGroups.Count - 1; j++)
					{
						for (int k = 0; k <= prntGrp.SubGroups[i].SubGroups[j].PrintItems.Count - 1; k++)
						{
							// Value.Contains is called on the "DateTime" item's value, so that
							// value is expected to be non-null here.
							if (prntGrp.SubGroups[i].SubGroups[j].Header.StartsWith("Event") && prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Name == "DateTime" && (prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value.Contains("January 01,") && prntGrp.SubGroups[i].SubGroups[j].PrintItems[k].Value.Contains("12:00:00 AM")))
							{
								prntGrp.SubGroups[i].SubGroups.RemoveAt(j);
								j = -1;
								break;
							}
						}
					}
				}
			}
		}
	}
}
