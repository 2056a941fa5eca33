/*
 * Holds a cell position: grid ID, grid control, sheet, row and column. The default constructor
 * marks an unset grid, row and column with -1.
 */
namespace PDOUI2
{
  public class CGridLocation
  {
    private const int INVALID_ID = -1;

    public CGridLocation()
    {
      GridID = INVALID_ID.ToString();
      RowID = INVALID_ID;
      ColID = INVALID_ID;
    }

    /// <summary>
    /// Copies everything except SheetID, which stays 0. A null source leaves every property at null
    /// or 0, not -1.
    /// </summary>
    public CGridLocation(CGridLocation location)
    {
      if (location != null)
      {
        GridID = location.GridID;
        RowID = location.RowID;
        ColID = location.ColID;
        Grid = location.Grid;
      }
    }

    public string GridID { get; set; }

    public System.Windows.Forms.DataGridView Grid { get; set; }

    public int SheetID { get; set; }

    public int RowID { get; set; }

    public int ColID { get; set; }
  }
}
