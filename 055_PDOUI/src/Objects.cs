/*
 * Connects panel-definition objects to Windows Forms grids and menus. CDGVSpreads is a keyed
 * collection of spread grids that gives each unnamed spread a GUID name and raises events naming
 * the spread added or removed. CGridObjects is keyed by each grid object's Key and hooks the
 * value-change event of every simple, non-group object instance it holds. It re-raises those
 * changes as GridObjectChangedEvent with the matching grid object. CPDOCell converts between a
 * cell's displayed value and the object's base value through its restriction, and
 * InitializeWithObject builds and fills a cell for an object instance.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

using MelraRio;
using PanelDefinition;

using GridItem = System.Byte[];

namespace PDOUI
{
  public class ButtonArray : CollectionBase {
         
	}

  /// <summary>
  /// Carries only the name of the spread that was added to or removed from a CDGVSpreads.
  /// </summary>
  public class SpreadCollectionEventArgs : EventArgs
  {
    protected string m_SpreadID;

    public SpreadCollectionEventArgs(string sID)
    {
      m_SpreadID = sID;
    }

    public string SpreadID
    {
      get { return m_SpreadID; }
    }
  }





  public class CDGVSpreads : KeyedCollection<string, DataGridViewSpread>
  {
    public event SpreadAddedEventHandler  SpreadAddedEvent;
    public event SpreadRemovedEventHandler SpreadRemovedEvent;

    protected override string GetKeyForItem(DataGridViewSpread item)
    {
      return item.Name;
    }

    /// <summary>
    /// Returns the name so a caller that passed an unnamed spread learns the generated key.
    /// </summary>
    public string  Add(DataGridViewSpread item)
    {
      if (string.IsNullOrEmpty(item.Name))
      {
        item.Name = Guid.NewGuid().ToString();
      }
      base.Add(item);
      return item.Name;
    }

    /// <summary>
    /// The name must be set before base.InsertItem, because the keyed base reads GetKeyForItem
    /// there and cannot index an item with a null key. Both Add and Insert reach this override.
    /// </summary>
    protected override void InsertItem (int index, DataGridViewSpread item)
    {
      if (string.IsNullOrEmpty(item.Name))
      {
        item.Name = Guid.NewGuid().ToString();
      }
      base.InsertItem(index, item);
      if (SpreadAddedEvent != null)
      {
        SpreadAddedEvent(this, new SpreadCollectionEventArgs(item.Name));
      }
    }

    protected override void RemoveItem(int index)
    {
      // The name is read first because the item is no longer reachable by index after
      // base.RemoveItem; the event fires only after the collection has changed.
      string  sName = this[index].Name;
      base.RemoveItem(index);
      if (SpreadRemovedEvent != null)
      {
        SpreadRemovedEvent(this, new SpreadCollectionEventArgs(sName));
      }
    }
  }

  public class GridObjectEventArgs : EventArgs
  {
    public CGridObject     ChangedObject;

    public GridObjectEventArgs(CGridObject GridObject)
    {
      ChangedObject = GridObject;
    }
  }


  public class CGridObjects : KeyedCollection<string, CGridObject>
  {
    public event GridObjectChangedEventHandler GridObjectChangedEvent;

    protected override string GetKeyForItem(CGridObject item)
    {
      return item.Key;
    }

    /// <summary>
    /// Hides the base indexer so that a missing key yields null instead of throwing; this applies
    /// only when the collection is accessed through the CGridObjects type.
    /// </summary>
    public new CGridObject this[string key]
    {
      get
      {
        if (Contains(key))
          return base[key];
        return null;
      }
    }

    protected override void InsertItem (int index, CGridObject item)
    {
      base.InsertItem(index, item);
      // Every override tests the same three conditions, so each unsubscribe matches an earlier
      // subscribe. If the tests drifted apart, handlers could be left attached or removed twice.
      if (!item.IsGroup && item.ObjectInstance != null && item.ObjectInstance.IsSimple)
        item.ObjectInstance.ValueChangedEvent += new PanelDefinition.ValueChangedEventHandler(ValueChangedEventHandler);
    }

    protected override void SetItem (int index, CGridObject item) 
    {
      // Detaches the handler from the item being replaced before base.SetItem overwrites it.
      if (this[index] != null && !this[index].IsGroup && (this[index] as CGridObject).ObjectInstance != null && (this[index] as CGridObject).ObjectInstance.IsSimple)
        this[index].ObjectInstance.ValueChangedEvent -= new PanelDefinition.ValueChangedEventHandler(ValueChangedEventHandler);
      base.SetItem(index, item);
      if (!item.IsGroup && item.ObjectInstance != null && item.ObjectInstance.IsSimple)
        item.ObjectInstance.ValueChangedEvent += new PanelDefinition.ValueChangedEventHandler(ValueChangedEventHandler);
    }

    protected override void ClearItems()
    {
      // Unsubscribes every qualifying item before the base empties the list, since after that the
      // items can no longer be enumerated.
      foreach (CGridObject iContent in this)
      {
        if (!iContent.IsGroup && iContent.ObjectInstance != null && iContent.ObjectInstance.IsSimple)
          iContent.ObjectInstance.ValueChangedEvent -= new PanelDefinition.ValueChangedEventHandler(ValueChangedEventHandler);
      }
      base.ClearItems();
    }

    protected override void RemoveItem(int index)
    {
      if (this[index] != null && !this[index].IsGroup && (this[index] as CGridObject).ObjectInstance != null && (this[index] as CGridObject).ObjectInstance.IsSimple)
        this[index].ObjectInstance.ValueChangedEvent -= new PanelDefinition.ValueChangedEventHandler(ValueChangedEventHandler);
      base.RemoveItem(index);
    }

    public void ValueChangedEventHandler(object sender, IValueChangedEventArgs e)
    {
      if (e.ChangedObject.IsSimple)
      {
        // The lookup uses the instance's FullObjectID as the key. If no grid object has that key,
        // the indexer returns null and OnGridObjectChanged raises nothing.
        OnGridObjectChanged(this[e.ChangedObject.FullObjectID]);
      }
    }

    public void OnGridObjectChanged(CGridObject GridObject)
    {
      if (GridObject != null && GridObjectChangedEvent != null)
      {
        GridObjectChangedEvent(this, new GridObjectEventArgs(GridObject));
      }
    }
  }

  public class CPanelDefToolStripItem : ToolStripMenuItem
  {
    protected IPanelDefinition  m_PanelDefinition;

    /// <summary>
    /// The menu text is the definition's Name, and the definition is kept so a click handler can
    /// read it back from the item it receives as sender.
    /// </summary>
    public CPanelDefToolStripItem(IPanelDefinition  iPanelDef, EventHandler onClick)
      : base(iPanelDef.Name, null, onClick)
    {
      m_PanelDefinition = iPanelDef;
    }

    public IPanelDefinition  PanelDefinition
    {
      get { return m_PanelDefinition; }
    }
  }

  public class CPanelDefMenuItem : System.Windows.Forms.MenuItem
  {
    protected IPanelDefinition  m_PanelDefinition;

    public CPanelDefMenuItem(IPanelDefinition  iPanelDef, EventHandler onClick)
      : base(iPanelDef.Name, onClick)
    {
      m_PanelDefinition = iPanelDef;
    }

    public IPanelDefinition  PanelDefinition
    {
      get { return m_PanelDefinition; }
    }
  }


  public partial class CPDOCell : IPDOCell
  {
    protected DataGridViewCell  m_Cell;

    public DataGridViewCell Cell
    {
      set { m_Cell = value; }
      get { return m_Cell; }
    }

    /// <summary>
    /// Returns null unless the cell's Tag holds a simple object instance; otherwise the restriction
    /// converts the displayed value back to its base value.
    /// </summary>
    public object GetValue(DataGridViewCell cell)
    {
      if (cell.Tag is IObjectInstance)
      {
        IObjectInstance obj = (IObjectInstance) cell.Tag;
        if (obj != null && obj.IsSimple)
        {
          return obj.Restrictions.Restriction.BaseValue(cell.Value);
        }
      }
      return null;
    }
 
    public void SetValue(DataGridViewCell cell, object val)
    {
      if ((cell.Tag != null) && (cell.Tag is IObjectInstance))
      {
        IObjectInstance obj = (IObjectInstance) cell.Tag;
        if (obj != null)
        {
          if (obj.IsSimple)
          { 
            // A simple object that cannot be viewed returns early, so the value is not written and
            // the centring at the end is skipped.
            if (obj.Security.Viewable == COMPONENT_SCOPE.NONE)
            {
              cell.ReadOnly = true;
              return;
            }
            try
            {
              // An out-of-range value shows an error box naming the object, and the cell keeps its
              // previous value.
              cell.Value = obj.Restrictions.Restriction.CellValue(val);
            }
            catch (ArgumentOutOfRangeException e)
            {
              MessageBox.Show(cell.DataGridView.FindForm(), e.Message + " for " + obj.FullName, Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
          }

         // This test covers non-simple instances as well, so any instance whose view or edit scope
         // is NONE ends up read-only.
         if (obj.Security.Viewable == COMPONENT_SCOPE.NONE || 
             obj.Security.Editable == COMPONENT_SCOPE.NONE)
          {
            cell.ReadOnly = true;
          }
        }
      }
      // Centring is applied even when the Tag holds no object instance.
      cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
    }


    /// <summary>
    /// The cell is passed by ref because it is replaced with a newly chosen cell type, and the
    /// caller's variable is updated to point at it.
    /// </summary>
    public static void InitializeWithObject(ref DataGridViewCell cell, PanelDefinition.IObjectInstance obj)
    {
      cell = GetSimpleObjectCellType(obj);
      cell.Tag = obj;
      cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
      if (obj.IsSimple) 
      {
         if (cell is DataGridViewComboBoxCell && obj.Restrictions.Restriction.Type != RESTRICTION_TYPE.NONE)
         {
          // A restricted combo starts at its first item rather than at SavedValue, which requires
          // the item list to be non-empty.
          cell.Value = ((DataGridViewComboBoxCell)cell).Items[0];
          ((DataGridViewComboBoxCell)cell).Style.Alignment = DataGridViewContentAlignment.MiddleRight;
          // Width is recomputed only when the cell already belongs to a column.
          if (cell.OwningColumn != null)
          {
            cell.OwningColumn.Width = cell.OwningColumn.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false);
          }
        }
        else
        {
           if (obj.Restrictions.Restriction.Type == RESTRICTION_TYPE.ENUMERATED)
           {
             IEnumeratedType  restrictionEnumerated = null;
             
             restrictionEnumerated = (IEnumeratedType) obj.Restrictions.Restriction;
             // An enumerated restriction displays the name that GetName maps the saved value to,
             // not the raw saved value.
             cell.Value = restrictionEnumerated.GetName(obj.SavedValue);
           }
           else
            cell.Value = obj.SavedValue;
        }
      }
    }
  }
}
