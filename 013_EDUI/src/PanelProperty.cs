/*
 * Plain record holding a property's name, ID and data type as strings.
 */
namespace EDUI
{
    public class PanelProperty
    {
        public string Name;
        public string ID;
        public string DataType;
    }
}
