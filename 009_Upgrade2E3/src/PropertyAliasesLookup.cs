using System;
using System.Data;
using BridaFen.Enterprise.Downloader.Server;

namespace Upgrade2E3
{
	/// <summary>
	/// The E3 property aliases (tblPropertyAliasesLU), read once from the destination server: the
	/// property ID that an alias such as "DealerCode" names for a panel type.
	/// </summary>
	public class PropertyAliasesLookup
	{
		private DataSet m_dsAliases;

		public PropertyAliasesLookup(string destServer)
		{
			m_dsAliases = new TransServer().SetupGet(destServer, SetupType.PropertyAlias);
		}

		/// <summary>
		/// Returns "" when the panel type has no such alias.
		/// </summary>
		public string FindPropID(int panelTypeID, string alias)
		{
			if (Common.IsValidDataSet(m_dsAliases))
			{
				foreach (DataRow dr in m_dsAliases.Tables[0].Rows)
				{
					if (Convert.ToInt32(dr["PanelTypeID"]) == panelTypeID && dr["Alias"].ToString() == alias)
					{
						return dr["PropID"].ToString();
					}
				}
			}
			return "";
		}
	}
}
