/*
 * Hosts a panel template control in a fixed, centered dialog. The constructor only stores the
 * workflow, panel definition and operator. On Load the control is built from them, docked into the
 * designer's panel, and its Close event closes this form. Dispose releases that control with the
 * designer components.
 */
using EDUIWorkflowInterfaces;
using MelraRio;
using System;
using System.Windows.Forms;
using PanelDefinition;
namespace EDUI
{
    public partial class frmPanelTemplateContainer : Form
    {
        protected IPanelAccount m_Account;
        protected PanelDefinition.IPanelDefinition m_SelectedPanelDef;
        protected EDUIWorkflowInterfaces.IPanelAccountWorkflow m_Workflow;
        protected EDUIWorkflowInterfaces.IOperator m_Operator;
		/// <summary>
		/// Null until Load runs, which is why Dispose checks it first.
		/// </summary>
		protected PanelTemplateCtl.ctlPanelTemplate m_ctlPanelTemplate;

        protected EDUIWorkflowInterfaces.IPanelAccountWorkflow Workflow { get { return m_Workflow; } }
        #region Constructors
		public frmPanelTemplateContainer(EDUIWorkflowInterfaces.IPanelAccountWorkflow workflow, PanelDefinition.IPanelDefinition iSelectedPanelDef,EDUIWorkflowInterfaces.IOperator gbl_Operator)
        {
            InitializeComponent();
            // The handler runs only when the form is first shown, after the constructor has stored
            // the fields it reads.
            this.Load += new System.EventHandler(this.frmPanelTemplate_Load);
			m_Workflow = workflow;
        	m_SelectedPanelDef = iSelectedPanelDef;
        	m_Operator = gbl_Operator;
        }
        #endregion

        #region Base Class Overrides
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
				
				
				if (m_ctlPanelTemplate != null){
            		m_ctlPanelTemplate.Dispose();
				}
				
            }
            base.Dispose(disposing);
        }
        #endregion
		#region Private Subroutines
		/// <summary>
		/// Lets a close requested from inside the control close the whole dialog.
		/// </summary>
		private void ctlPanelTemplate_Close()
		{
			this.Close();
		}
		
		private void frmPanelTemplate_Load(object sender, System.EventArgs e)
		{
			this.Text = EDUIRes.ResourceStrings.LoadString("FRMPANTEM_CAPTION");
			
			
			m_ctlPanelTemplate = new PanelTemplateCtl.ctlPanelTemplate(Workflow,m_SelectedPanelDef,m_Operator);
			

            m_ctlPanelTemplate.Close += new PanelTemplateCtl.ctlPanelTemplate.CloseEventHandler(this.ctlPanelTemplate_Close);
			m_ctlPanelTemplate.Dock = DockStyle.Fill;
			// Fill docking makes the control resize with the panel, which itself fills the form.
			this.pnlTemplateContainer.Controls.Add(m_ctlPanelTemplate);
			
		}
		#endregion


    }
}
