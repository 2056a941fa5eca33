#pragma warning disable 1591

namespace EDUI
{
    partial class frmAccountNew2
    {
        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
 
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((components != null))
                    {
                        components.Dispose();
                    }
            }
            base.Dispose(disposing);
        }
        private EDUI.NewAccount NewAccount = new EDUI.NewAccount();
        private EDUIWorkflowInterfaces.IWorkflow Workflow
        {
            get
            {
                return NewAccount.Workflow;
            }

            set
            {
                NewAccount.Workflow = value;
            }
        }
    }
}
#pragma warning restore 1591
