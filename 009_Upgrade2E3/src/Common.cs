/*
 * Holds static helpers for the conversion. They build OLE DB connection strings for SQL Server
 * with Windows authentication, check a data set for rows, test whether a value's text parses as a
 * number, and map Toolbox panel type ids to E3 panel type ids.
 */
using System;
using System.Data;
using System.Globalization;
namespace Upgrade2E3
{
	public class Common
	{
		public Common()
		{
		}
		public static string GetConnectionString(string dbServerName, bool bUseShapeProvider, string sDatabaseName)
		{
			// The data shape provider wraps SQLOLEDB, which is named as its Data Provider.
			if (bUseShapeProvider)
				return "Provider=MSDataShape;Integrated Security=SSPI;Persist Security Info=False;Initial Catalog="+sDatabaseName+";Data Source="+dbServerName+";Data Provider=SQLOLEDB";
			else
				return "Provider=SQLOLEDB;Integrated Security=SSPI;Persist Security Info=False;Initial Catalog="+sDatabaseName+";Data Source="+dbServerName;

		}
		public static bool IsValidDataSet(DataSet ds)
		{
			bool retVal=false;
			if (ds!=null)
			{
				if (ds.Tables.Count>0)
				{
					if (ds.Tables[0].Rows.Count>0)
					{
						retVal=true;
					}
				}
			}
			return retVal;
		}
		public static bool IsNumeric(Object val)
		{
			double retNum;

			return double.TryParse(val.ToString(), System.Globalization.NumberStyles.Number, null, out retNum );
		} 
		public static bool IsInteger(Object val)
		{
			double retNum;
			// Integer style admits only whitespace, a leading sign and digits, so "12" passes and
			// "1.5" fails. The text is parsed into a double using the current culture.
			return double.TryParse(val.ToString(), NumberStyles.Integer, null, out retNum);
		} 
		public static int GetE3PanelTypeID( int ToolBoxPanelTypeID )
		{
			int E3PanelTypeID = 0;
			// Example: 37 (TB_Simon3V3_6) maps to 90, and any id not listed returns 0.
			switch ( ToolBoxPanelTypeID )
			{
				case Upgrade2E3.TOOLBOX_PANELID.TB_Simon2:
					E3PanelTypeID = 1;
					break;
				case Upgrade2E3.TOOLBOX_PANELID.TB_Simon3V3:
				case Upgrade2E3.TOOLBOX_PANELID.TB_Simon3V3_6:
				case Upgrade2E3.TOOLBOX_PANELID.TB_Simon3V4:
					E3PanelTypeID = 90;
					break;
				case Upgrade2E3.TOOLBOX_PANELID.TB_Allegro:
					E3PanelTypeID = 5;
					break;
				case Upgrade2E3.TOOLBOX_PANELID.TB_ConcordExpress:
					E3PanelTypeID = 2;
					break;
				case Upgrade2E3.TOOLBOX_PANELID.TB_Concord3:
					E3PanelTypeID = 6;
					break;
				default:
					//You are defaulting to an unknown panel type
					break;

			}
			return E3PanelTypeID;
		}
	}
}
