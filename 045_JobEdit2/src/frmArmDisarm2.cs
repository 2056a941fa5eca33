using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using JDOUI2;
using UIPanels;
using __UIWorkFlow;
using EDUIHelp;
using EDUIConfig;
using Validation2;

namespace JobEdit2 {
       /// <summary>
       /// Form with no controls or handlers of its own; shows as an empty window.
       /// </summary>
       public class frmArmDisarm2 : Form {

       #region Entry Points ==================================================================
       /// <summary>
       /// Constructor sets nothing, so Form defaults apply.
       /// </summary>
       public frmArmDisarm2() {
       }
       #endregion
   }
}
