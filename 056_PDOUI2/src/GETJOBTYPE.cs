/*
 * Read and write job kinds for a property, page or panel; underscore-free names alias the same
 * values.
 */
namespace PDOUI2
{
    public enum GETJOBTYPE
    { 
        READ_PROPERTY,
        READ_PAGE,
        READ_PANEL,
        
        WRITE_PROPERTY,
        WRITE_PAGE,
        WRITE_PANEL,

        READPROPERTY = READ_PROPERTY, READPAGE = READ_PAGE, READPANEL = READ_PANEL,
        WRITEPROPERTY = WRITE_PROPERTY, WRITEPAGE = WRITE_PAGE, WRITEPANEL = WRITE_PANEL
    }
}
