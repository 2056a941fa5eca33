/*
 * Turns panel object instances from two object models into a tree of printable name/value pairs
 * that groups can later compare, count and flatten. Each public Add overload sends simple items to
 * an AddItem overload, which stores a PrintItem in this group. It sends arrays and complex items
 * to a new child group that receives the item's elements recursively. During Add, each group sets
 * or clears its own array flag by comparing its subgroups, and a nested array or complex child
 * clears the parent's flag. BuildArrays can then walk the finished tree and collapse runs of
 * same-shaped subgroups into flattened array groups.
 */
using PDOUI2;
using System;

namespace EDUI
{
	public class PrintItemGroup
	{

		#region Local Variables

		private string _header;
		private PrintItems _items;
		private PrintItemGroups _subGroups;
		private PrintItemGroup _parentGroup;
		private bool _isArray;
		/// <summary>
		/// Only the three-argument constructor sets this to false. It is read only when SubGroups
		/// first creates the collection, so it must be set before that first access.
		/// </summary>
		private bool _sortSubGroups = true;
		#endregion

		#region Public Properties
		public string Header
		{
			get { return _header; }
			set { _header = value; }
		}

		public bool IsArray
		{
			get { return _isArray; }
		}

		public PrintItems PrintItems
		{
			get
			{
				// Created on first use, so callers and the loops below never see null, only an
				// empty collection.
				if (_items == null)
				{
					_items = new PrintItems();
				}
				return _items;
			}
		}

		public PrintItemGroups SubGroups
		{
			get
			{
				// Exactly one of the two checks below runs. FlattenStructure later replaces the
				// collection with the parameterless kind, whatever this flag holds.
				if (_subGroups == null)
				{
					if (_sortSubGroups)
					{
						_subGroups = new PrintItemGroups();
					}

					if (!_sortSubGroups)
					{
						_subGroups = new PrintItemGroups(new NoCompare());
					}
				}
				return _subGroups;
			}
		}

		public PrintItemGroup Parent
		{
			get { return _parentGroup; }
		}

		public PrintItemGroup TopLevelParent
		{
			// Walks Parent links recursively and returns this group when it has no parent.
			get { return GetTopLevelParent(this); }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Compares shape, not content: header (unless ignored), item names in order, the array
		/// flag, then each subgroup pairwise by index. Nested subgroups always compare headers
		/// because false is passed down. Item values are never compared. The argument must not be
		/// null.
		/// </summary>
		public bool StructureEquals(PrintItemGroup prntItemGroup, bool bIgnoreHeader)
		{
            if (!bIgnoreHeader & Header != prntItemGroup.Header)
            {
                return false;
            }

			if (!PrintItemsNamesEqual(prntItemGroup.PrintItems))
			{
				return false;
			}

			if (IsArray != prntItemGroup.IsArray)
			{
				return false;
			}

			if (SubGroups.Count != prntItemGroup.SubGroups.Count)
			{
				return false;
			}

			for (int idx = 0; idx <= SubGroups.Count - 1; idx++)
			{
				if (prntItemGroup.SubGroups.Count <= idx)
				{
					return false;
				}

				if (!SubGroups[idx].StructureEquals(prntItemGroup.SubGroups[idx], false))
				{
					return false;
				}

			}
            return true;
		}
		/// <summary>
		/// Order matters: names [A, B] against [B, A] fail at index 0. Counts are compared first,
		/// so the indexer is never read out of range.
		/// </summary>
		public bool PrintItemsNamesEqual(PrintItems prntItems)
		{
			if (PrintItems.Count != prntItems.Count)
			{
				return false;
			}

			for (int idx = 0; idx <= PrintItems.Count - 1; idx++)
			{
				if (PrintItems[idx].Name != prntItems[idx].Name)
				{
					return false;
				}

			}
			return true;
		}

		/// <summary>
		/// Recursive total of this group's items plus every descendant's. Example: 3 own items and
		/// two subgroups of 2 items each give 7.
		/// </summary>
		public int TotalPrintItemsCount()
		{
			int retVal = 0;
			retVal = PrintItems.Count;

			for (int idx = 0; idx <= SubGroups.Count - 1; idx++)
			{
				retVal = retVal + SubGroups[idx].TotalPrintItemsCount();
			}

			return retVal;
		}

		/// <summary>
		/// Collects depth-first: this group's items first, then each subgroup's full collection in
		/// subgroup order, so items [a] with a subgroup [b] holding a subgroup [c] give [a, b, c].
		/// </summary>
		public PrintItems GetAllPrintItems()
		{
			PrintItems prntItems = new PrintItems();

			for (int idx = 0; idx <= PrintItems.Count - 1; idx++)
			{
				prntItems.Add(PrintItems[idx]);
			}

			for (int idx = 0; idx <= SubGroups.Count - 1; idx++)
			{
				PrintItems tempItems = SubGroups[idx].GetAllPrintItems();
				for (int idx2 = 0; idx2 < tempItems.Count; idx2++)
				{
					prntItems.Add(tempItems[idx2]);
				}

			}

			return prntItems;

		}

		/// <summary>
		/// Afterwards every descendant item sits directly in this group's PrintItems, after its
		/// existing ones. The subgroup headers are dropped with the old collection.
		/// </summary>
		public void FlattenStructure()
		{
            // Collect the print items from all the subgroups into Print Items
			for (int idx = 0; idx <= SubGroups.Count - 1; idx++)
			{
				PrintItems prntItems = SubGroups[idx].GetAllPrintItems();
				for (int itemidx = 0; itemidx < prntItems.Count; itemidx++)
				{
					PrintItems.Add(prntItems[itemidx]);
				}

			}

			_subGroups = new PrintItemGroups();

		}

		/// <summary>
		/// Decides, top-down, whether this group's children form an array. A single subgroup never
		/// counts, and every subgroup is compared to the first with its header ignored. The group
		/// is marked as an array and each child flattened only if all match, the first is not
		/// already an array, and the first holds under 25 items in total. Otherwise it recurses
		/// into each child instead. With no subgroups it does nothing.
		/// </summary>
		public void BuildArrays()
		{
			bool structureequals = true;

			if (SubGroups.Count == 1)
			{
				structureequals = false;
			}
			for (int idx = 0; idx <= SubGroups.Count - 1; idx++)
			{
				if (!SubGroups[0].StructureEquals(SubGroups[idx], true))
				{
					structureequals = false;
				}

			}

			if ((structureequals == true && (SubGroups.Count > 0 && !SubGroups[0].IsArray) && SubGroups[0].TotalPrintItemsCount() < 25))
			{
				SetIsArray();

				for (int idx = 0; idx <= SubGroups.Count - 1; idx++)
				{
					SubGroups[idx].FlattenStructure();

				}

			}
			else
			{
				for (int idx = 0; idx <= SubGroups.Count - 1; idx++)
				{
					SubGroups[idx].BuildArrays();
				}

			}

		}


		/// <summary>
		/// Called by child groups on their Parent during Add, and by this group's own Add and
		/// BuildArrays.
		/// </summary>
		internal void SetNotArray()
		{
			_isArray = false;
		}

		internal void SetIsArray()
		{
			_isArray = true;
		}

		private PrintItemGroup GetTopLevelParent(PrintItemGroup subGroup)
		{
			if (subGroup.Parent == null)
            {
                return subGroup;
            }

			return GetTopLevelParent(subGroup.Parent);


		}
		#endregion


		#region Class Constructors

		public PrintItemGroup()
		{

		}

        /// <summary>
        /// The private constructors are the only way to set a parent, so any group made with the
        /// public constructor is a root.
        /// </summary>
        private PrintItemGroup(bool IsArray)
		{
			_isArray = IsArray;
		}

		private PrintItemGroup(PrintItemGroup parentGroup)
		{
			_parentGroup = parentGroup;
		}


		private PrintItemGroup(PrintItemGroup parentGroup, bool IsArray)
		{
			_parentGroup = parentGroup;
			_isArray = IsArray;
		}

		private PrintItemGroup(PrintItemGroup parentGroup, bool IsArray, bool sortSubGroups)
		{
			_parentGroup = parentGroup;
			_isArray = IsArray;
			_sortSubGroups = sortSubGroups;
		}
		#endregion

		#region overloaded Add Function for Panel
		/// <summary>
		/// Hidden items (viewable scope none) are skipped. For an enumerated restriction, the label
		/// of the pair whose value matches is shown, falling back to the raw value as text. For a
		/// date restriction, a nillable item holding NullValue shows "Off", and any other value
		/// uses FormatString. Everything else shows StringValue, with null shown as "".
		/// </summary>
		private void AddItem(PanelDefinition.IObjectInstance Item)
		{
            if (Item.Security.Viewable == PanelDefinition.COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
            {
                return;
            }

			// Check if there are any options for the item, then use it
			if (Item.Restrictions != null)
            {
                if (Item.Restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.ENUMERATED)
                {
                    PanelDefinition.IEnumeratedPair enumPair = null;
                    bool enumPairFound = false;
                    foreach (PanelDefinition.IEnumeratedPair enumPair_loopVariable in (PanelDefinition.IEnumeratedType)Item.Restrictions.Restriction)
                    {
                        enumPair = enumPair_loopVariable;
                        if (PanelDefinition.CDotNetDataType.ObjectValuesAreEqual(enumPair.Value, Item.Value))
                        {
                            PrintItems.Add(new PrintItem(Item.Name, enumPair.Name));
                            enumPairFound = true;
                            break;
                        }
                    }

                    if (!enumPairFound)
                    {
                        PrintItems.Add(new PrintItem(Item.Name, Convert.ToString(Item.Value)));
                    }

                    return;
                }
                else if (Item.Restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.DATETIME)
                {
                    PanelDefinition.IDateTimeRestriction dtRestriction = null;
                    dtRestriction = (PanelDefinition.IDateTimeRestriction)Item.Restrictions.Restriction;


                    if (dtRestriction.Nillable && Item.Value is DateTime && Convert.ToDateTime(Item.Value) == dtRestriction.NullValue)
                    {
                        PrintItems.Add(new PrintItem(Item.Name, "Off"));
                    }
                    else
                    {
                        PrintItems.Add(new PrintItem(Item.Name, ((DateTime)Item.Value).ToString(dtRestriction.FormatString)));
                    }
                    return;
                }
            }
			PrintItems.Add(new PrintItem(Item.Name, (Item.StringValue == null ? "" : Item.StringValue)));

		}

		/// <summary>
		/// Checks run in the order simple, array, complex, and an item that is none of these adds
		/// nothing.
		/// </summary>
		public void Add(PanelDefinition.IObjectInstance Item)
		{
			if (Item.IsSimple)
			{
				// add the item
				AddItem(Item);
			}
			else if (Item.IsArray)
			{
				// A nested array or complex child under this group clears the parent's flag, since
				// the parent's subgroups are no longer plain rows of items.
				if (!(Parent == null))
				{
					if (Parent.IsArray)
					{
						// Parent Should Not be an array
						Parent.SetNotArray();
					}
				}

				PrintItemGroup newGroup = null;
				newGroup = new PrintItemGroup(this, true);

				newGroup.Header = Item.Name;

				// Special case for "Events" only: this group must have no subgroups yet, the array
				// must be non-empty, and its first element must be complex with a date-like first
				// child. The replacement group passes sortSubGroups false, and the group built
				// just above is discarded. Events are added from the latest index down to 0, then
				// from the end down to just past the latest. Example: 5 events with the latest at
				// 2 give the order 2, 1, 0, 4, 3.
				if (_subGroups == null && Item.Name == "Events" && ((PanelDefinition.IObjectInstanceArray)Item).Count > 0 && ((PanelDefinition.IObjectInstanceArray)Item)[0].IsComplex && Microsoft.VisualBasic.Information.IsDate(((PanelDefinition.IObjectInstanceArray)Item)[0].Children[0].Value))
				{
					newGroup = new PrintItemGroup(this, true, false);
					newGroup.Header = Item.Name;
				    int latestEventIndex;
					latestEventIndex = FindLatestEventIndex(Item);

					// Add the newest event first so it is first on the screen
					for (int idx = latestEventIndex; idx >= 0; idx += -1)
					{
						newGroup.Add(((PanelDefinition.IObjectInstanceArray)Item)[idx]);
					}

					for (int idx = ((PanelDefinition.IObjectInstanceArray)Item).Count - 1; idx >= latestEventIndex + 1; idx += -1)
					{
						newGroup.Add(((PanelDefinition.IObjectInstanceArray)Item)[idx]);
					}

					SubGroups.Add(newGroup);
				}
				else
				{
					// add all the
					for (int idx = 0; idx <= ((PanelDefinition.IObjectInstanceArray)Item).Count - 1; idx++)
					{
						newGroup.Add(((PanelDefinition.IObjectInstanceArray)Item)[idx]);
					}

					SubGroups.Add(newGroup);
				}

			}
			else if (Item.IsComplex)
			{
				if (!(Parent == null))
				{
					if (Parent.IsArray)
					{
						// Parent Should Not be an array
						Parent.SetNotArray();
					}
				}

				PrintItemGroup newGroup = null;
				newGroup = new PrintItemGroup(this);

				newGroup.Header = Item.Name;
				foreach (PanelDefinition.IObjectInstance child in Item.Children)
					newGroup.Add(child);

				SubGroups.Add(newGroup);


				// now determine whether this should be an array
				// check whether the children have the same formats (i.e. the structure of their sub groups are the same)
                bool allareequal;
			    allareequal = true;
                // Marks this group as an array when every subgroup is a leaf with the same item
                // count as the first. Example: leaves with 3 and 3 items set the flag, and adding
                // a 4-item leaf clears it. Unlike StructureEquals, only counts are checked, not
                // names.
                for (int goer = 0; goer <= SubGroups.Count - 1; goer++)
				{
					if ((SubGroups[goer].SubGroups.Count > 0 | !(SubGroups[0].PrintItems.Count == SubGroups[goer].PrintItems.Count)))
					{
						allareequal = false;
					}

				}

				if (allareequal & !IsArray)
				{
					// Mark this to be the array
					SetIsArray();
				}
				else if ((!allareequal & IsArray))
				{
					SetNotArray();
				}

			}
		}

		#endregion

		#region  overloaded Add Function for Panel 2
		/// <summary>
		/// Same flow as the overload above for the second object model, except that some array
		/// elements are filtered out by header below.
		/// </summary>
		public void Add(PanelDefinition2.CObjectInstance Item)
		{
			if (Item.IsSimple)
            {
                // add the item
                AddItem(Item);
            }
            else if (Item.IsArray)
			{
				if (!(Parent == null))
				{
					if (Parent.IsArray)
					{
						// Parent Should Not be an array
						Parent.SetNotArray();
					}
				}

				PrintItemGroup newGroup = null;
				newGroup = new PrintItemGroup(this, true);

				newGroup.Header = Item.Name;

				if ((_subGroups == null && Item.Name == "Events" ) && Item.Children.Count > 0 && Item.Children[0].IsComplex && Microsoft.VisualBasic.Information.IsDate(Item.Children[0].Value))
				{
					newGroup = new PrintItemGroup(this, true, false);
					newGroup.Header = Item.Name;

					// Add the newest event first so it is first on the screen
					int latestEventIndex;
					latestEventIndex = FindLatestEventIndex(Item);

					for (int idx = latestEventIndex; idx >= 0; idx += -1)
						newGroup.Add(Item.Children[idx]);

					for (int idx = Item.Children.Count - 1; idx >= latestEventIndex + 1; idx += -1)
						newGroup.Add(Item.Children[idx]);

					SubGroups.Add(newGroup);

				}
				else
				{
					// if there are any items tied to it, creata a subgroup and add
					switch ((newGroup.Header ?? ""))
					{
						case "Users":
						case "Authorities":
						case "IP Devices":
						case "Outputs":
						case "Sensors":
						case "Filters":
						case "Wireless Devices":
						case "Interfaces":
						case "Central Stations":
						case "Reporting Events":
						case "Connections":
							foreach (PanelDefinition2.CObjectInstance itm in Item.Children)
							{
								if (itm.Children[0].StringSavedValue != "")
									newGroup.Add(itm);
							}
							SubGroups.Add(newGroup);
							break;

						// The fourth child (index 3) is cast to DateTime, and entries whose year
						// is 1753 are left out.
						case "Event Log":
							foreach (PanelDefinition2.CObjectInstance itm in Item.Children)
							{
								DateTime dt;
								dt = (DateTime)itm.Children[3].Value;
								if (dt.Year != 1753)
									newGroup.Add(itm);
							}
							SubGroups.Add(newGroup);
							break;

						default:
							// add all
							foreach (PanelDefinition2.CObjectInstance itm in Item.Children)
							{
								newGroup.Add(itm);
							}

							SubGroups.Add(newGroup);
							break;

					}
				}
			}
			else if (Item.IsComplex)
			{
				if (!(Parent == null))
				{
					if (Parent.IsArray)
					{
						// Parent Should Not be an array
						Parent.SetNotArray();
					}
				}
				
				PrintItemGroup newGroup = null;
				newGroup = new PrintItemGroup(this);

				newGroup.Header = Item.Name;
				
				foreach (PanelDefinition2.CObjectInstance child in Item.Children)
					newGroup.Add(child);
				
				SubGroups.Add(newGroup);
				
				// now determine whether this should be an array
				// check whether the children have the same formats (i.e. the structure of their sub groups are the same)
				bool allareequal;
				allareequal = true;
					
				for (int goer = 0; goer <= SubGroups.Count - 1; goer++)
				{
					if (SubGroups[goer].SubGroups.Count > 0 || (SubGroups[0].PrintItems.Count != SubGroups[goer].PrintItems.Count))
					{
						allareequal = false;
					}
				}

				if (allareequal & !IsArray)
				{
					// Mark this to be the array
					SetIsArray();
				}
				else if (!allareequal & IsArray)
				{
					SetNotArray();
				}

			}
		}

		/// <summary>
		/// Hidden items are skipped, and the shown text comes from CPDODisplay.DisplayValue rather
		/// than from restriction handling.
		/// </summary>
		private void AddItem(PanelDefinition2.CObjectInstance Item)
		{
			if (Item.Security.Viewable == PanelDefinition2.COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
				return;

			string strValue;
			strValue  = PDOUI2.CPDODisplay.DisplayValue(Item, Item.Value);
			
			PrintItems.Add(new PrintItem(Item.Name, strValue ));
		}
		#endregion


		#region Helper Functions

		/// <summary>
		/// Only complex children with a date-like first child are considered. Because of the "&lt;=
		/// 0" test, ties go to the later index: dates [5th, 9th, 9th, 1st] give 2. If nothing
		/// qualifies, the result is 0.
		/// </summary>
		private int FindLatestEventIndex(PanelDefinition2.CObjectInstance Item)
		{
			int indexOfLatest;
			DateTime timeLatest = DateTime.MinValue;

			indexOfLatest = 0;
			int idx = 0;
			
			foreach (PanelDefinition2.CObjectInstance itm in Item.Children)
			{
				if (itm.IsComplex && Microsoft.VisualBasic.Information.IsDate(itm.Children[0].Value))
				{
					DateTime newDateTime;
					newDateTime = Convert.ToDateTime(itm.Children[0].Value);
					if (timeLatest.CompareTo(newDateTime) <= 0)
					{
						timeLatest = newDateTime;
						indexOfLatest = idx;
					}
				}
				idx++;
			}
			return indexOfLatest;
		}

		/// <summary>
		/// Same search over the array's elements, but without the IsComplex check, so every
		/// element's first child is read. Ties also go to the later index.
		/// </summary>
		private int FindLatestEventIndex(PanelDefinition.IObjectInstance Item)
		{
			int indexOfLatest;
			DateTime timeLatest = DateTime.MinValue;
			
			indexOfLatest = 0;
			for (int idx = 0; idx <= ((PanelDefinition.IObjectInstanceArray)Item).Count - 1; idx++)
			{
				if (Microsoft.VisualBasic.Information.IsDate(((PanelDefinition.IObjectInstanceArray)Item)[idx].Children[0].Value))
				{
					DateTime newDateTime;
					newDateTime = Convert.ToDateTime(((PanelDefinition.IObjectInstanceArray)Item)[idx].Children[0].Value);
					if (timeLatest.CompareTo(newDateTime) <= 0)
					{
						timeLatest = newDateTime;
						indexOfLatest = idx;
					}
				}
			}
            return indexOfLatest;
        }
        #endregion
    }

}
