/*
 * Event argument classes for grid property work. They pair a grid object with an invalid value or
 * a new value, or a job type with its target grid.
 */
using System;
using System.Windows.Forms;

namespace PDOUI2
{
  public class InvalidPDOValueEventArgs : EventArgs
  {
    public InvalidPDOValueEventArgs(CGridObject gridObject, object invalidValue)
    {
      GridObject = gridObject;
      InvalidValue = invalidValue;
    }

    public CGridObject GridObject { get; private set; }
    public object InvalidValue { get; private set; }
  }

  public class ValueChangedEventArgs : EventArgs
  {
    public ValueChangedEventArgs(CGridObject gridObject, object newValue)
    {
      GridObject = gridObject;
      NewValue = newValue;
    }

    public CGridObject GridObject { get; private set; }
    public object NewValue { get; private set; }
  }

  public class ReadWritePropertiesEventArgs : EventArgs
  {
    /// <summary>
    /// Unlike the other two classes, both properties have public setters, so handlers can change
    /// them after the event is raised.
    /// </summary>
    public ReadWritePropertiesEventArgs(int jobType, DataGridView grid)
    {
      CurrentGrid = grid;
      JobType = jobType;
    }

    public int JobType { get; set; }
    public DataGridView CurrentGrid { get; set; }
  }
}
