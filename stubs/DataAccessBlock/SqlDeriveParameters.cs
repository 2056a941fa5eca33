// Stand-in for SqlDeriveParameters of the GotDotNet Data Access Application Block, which no
// package registry serves. Written from its one caller (SqlServer.DeriveParameters in 022).
using System.Data.SqlClient;

namespace GotDotNet.ApplicationBlocks.Data
{
	/// <summary>
	/// Fills a stored procedure command's parameters from the server; the connection must be open.
	/// </summary>
	public class SqlDeriveParameters
	{
		public static void DeriveParameters(SqlCommand cmd)
		{
			SqlCommandBuilder.DeriveParameters(cmd);
		}
	}
}
