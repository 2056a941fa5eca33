/*
 * Keeps grid objects keyed by Key and re-raises their instances' value changes as
 * GridObjectChangedEvent. Inserting or replacing an item subscribes to the ValueChangedEvent of a
 * simple, non-group instance. Replacing, removing or clearing unsubscribes, so the subscriptions
 * follow membership. A change is looked up by the instance's FullObjectID, so it is forwarded only
 * when that ID matches an item's Key.
 */
namespace PDOUI2
{
  public class GridObjectEventArgs : System.EventArgs
  {
    public CGridObject ChangedObject;

    public GridObjectEventArgs(CGridObject GridObject)
    {
      ChangedObject = GridObject;
    }
  }

  public class CGridObjects : System.Collections.ObjectModel.KeyedCollection<string, CGridObject>
  {
    public event GridObjectChangedEventHandler GridObjectChangedEvent;

    protected override string GetKeyForItem(CGridObject item)
    {
      return item.Key;
    }

    /// <summary>
    /// A missing key gives null instead of throwing. This indexer hides the base one only when it
    /// is called through a CGridObjects reference.
    /// </summary>
    public new CGridObject this[string key]
    {
      get
      {
        if (Contains(key))
          return base[key];
        else
          return null;
      }
    }

    protected override void InsertItem(int index, CGridObject item)
    {
      // The base insertion runs first, so a duplicate key throws before any handler is added.
      base.InsertItem(index, item);
      if (!item.IsGroup && item.ObjectInstance != null)
      {
        if (item.ObjectInstance.IsSimple)
          item.ObjectInstance.ValueChangedEvent += ValueChangedEventHandler;
      }
    }

    protected override void SetItem(int index, CGridObject item)
    {
      if (this[index] != null && !this[index].IsGroup && this[index].ObjectInstance != null)
      {
        if (this[index].ObjectInstance.IsSimple)
          this[index].ObjectInstance.ValueChangedEvent -= ValueChangedEventHandler;
      }
      base.SetItem(index, item);
      if (!item.IsGroup && item.ObjectInstance != null)
      {
        if (item.ObjectInstance.IsSimple)
          item.ObjectInstance.ValueChangedEvent += ValueChangedEventHandler;
      }
    }

    protected override void ClearItems()
    {
      foreach (CGridObject g in this)
      {
        if (!g.IsGroup && g.ObjectInstance != null)
        {
          if (g.ObjectInstance.IsSimple)
            g.ObjectInstance.ValueChangedEvent -= ValueChangedEventHandler;
        }
      }
      base.ClearItems();
    }

    protected override void RemoveItem(int index)
    {
      if (this[index] != null && !this[index].IsGroup && this[index].ObjectInstance != null)
      {
        if (this[index].ObjectInstance.IsSimple)
          this[index].ObjectInstance.ValueChangedEvent -= ValueChangedEventHandler;
      }
      base.RemoveItem(index);
    }

    public void ValueChangedEventHandler(object sender, PanelDefinition2.CObjectInstance.ValueChangedEventArgs e)
    {
      if (e.ChangedObject.IsSimple)
        OnGridObjectChanged(this[e.ChangedObject.FullObjectID]);
    }

    /// <summary>
    /// Nothing is raised for a null object or when no handler is attached.
    /// </summary>
    public void OnGridObjectChanged(CGridObject GridObject)
    {
      if (GridObject != null && GridObjectChangedEvent != null)
        GridObjectChangedEvent(this, new GridObjectEventArgs(GridObject));
    }

  }
}
