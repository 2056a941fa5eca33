using EDUIWorkflowInterfaces;
using Microsoft.Win32;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// EDUI's login path (013): the workflow EDUI opens for the server named in the login dialog,
	/// then the operator check the dialog makes. Needs db/start-db.sh to have run; the registry
	/// values are set as the README sets them.
	/// </summary>
	[Collection("Registry")]
	public class EduiLoginTests
	{
		public EduiLoginTests()
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\BRIVIREN Enterprise"))
			{
				key.SetValue("DBProvider", "MariaDB");
				key.SetValue("SQLAuthentication", 0, RegistryValueKind.DWord);
			}
		}

		[Fact]
		public void WrongPasswordIsRefusedAndTheAdministratorGetsItsRights()
		{
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			IOperator op;

			Assert.False(EDUI.modMain.gbl_Workflow.GetLoginOperator("admin", "not-the-password", out op));

			Assert.True(EDUI.modMain.gbl_Workflow.GetLoginOperator("admin", "admin", out op));
			// frmLogin refuses an operator without groups; the rights decide which menus open.
			Assert.True(op.UserGroups.Count > 0);
			Assert.True(op.UserRights.Contains("1"));
		}
	}
}
