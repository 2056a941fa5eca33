/*
 * Stores a grid position as a grid id string plus sheet, row and column indexes, each starting at
 * INVALID_ID (-1). Every constructor first resets all four fields, then sets a leading run of
 * them, so any fields not given stay at -1, and the grid id becomes the text "-1". CGridObject
 * copies locations through the copy constructor so each object keeps its own fields.
 */
using PanelDefinition;

namespace PDOUI
{
    public class CGridLocation
    {
        #region Data Members
        protected string m_GridID;
        protected int m_SheetID;
        protected int m_RowID;
        protected int m_ColID;
        #endregion
        
        #region Constants
        /// <summary>
        /// Marks a field as unset; for GridID it is stored as the string "-1".
        /// </summary>
        public const int INVALID_ID = -1;
        #endregion
        
        #region Construction, Destruction
        
        public CGridLocation()
        {
            Init();
        }

        public CGridLocation(string sGridID)
        {
            Init();
            GridID = sGridID;
        }

        public CGridLocation(string sGridID, int nSheet)
        {
            Init();
            GridID = sGridID;
            SheetID = nSheet;
        }

        public CGridLocation(string sGridID, int nSheet, int nRow)
        {
            Init();
            GridID = sGridID;
            SheetID = nSheet;
            RowID = nRow;
        }

        public CGridLocation(string sGridID, int nSheet, int nRow, int nCol)
        {
            Init();
            GridID = sGridID;
            SheetID = nSheet;
            RowID = nRow;
            ColID = nCol;
        }

        /// <summary>
        /// Copies the four values, so later changes to either location do not show in the other.
        /// </summary>
        public CGridLocation(CGridLocation location)
        {
            Init();
            GridID = location.GridID;
            SheetID = location.SheetID;
            RowID = location.RowID;
            ColID = location.ColID;
        }

        /// <summary>
        /// Called first by every constructor, so any field a constructor does not set stays unset.
        /// </summary>
        protected void Init()
        {
            m_GridID = INVALID_ID.ToString();
            m_SheetID = INVALID_ID;
            m_RowID = INVALID_ID;
            m_ColID = INVALID_ID;
        }
        #endregion Construction, Destruction

        /// <summary>
        /// Compares all four fields by value. This is an overload, not an override of
        /// object.Equals, so hashed collections still compare locations by reference; a null
        /// argument throws NullReferenceException.
        /// </summary>
        public bool Equals(CGridLocation location)
        {
            return (GridID == location.GridID) && (SheetID == location.SheetID) && (RowID == location.RowID) && (ColID == location.ColID);
        }
        #region Public Properties

        public string GridID
        {
            get { return m_GridID; }
            set { m_GridID = value; }
        }

        public int SheetID
        {
            get { return m_SheetID; }
            set { m_SheetID = value; }
        }

        public int RowID
        {
            get { return m_RowID; }
            set { m_RowID = value; }
        }

        public int ColID
        {
            get { return m_ColID; }
            set { m_ColID = value; }
        }
        #endregion Public Properties
    }
    

}
