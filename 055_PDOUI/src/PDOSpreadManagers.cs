/*
 * A plain list of spread managers with no added behavior.
 */
namespace PDOUI;


public class PDOSpreadManagers : System.Collections.Generic.List<PDOSpreadManager>
{

}
