using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace EDUI
{
    /// <summary>
    /// Reads the sheets of an Excel workbook through the Jet OLE DB provider (first row holds the
    /// column names).
    /// </summary>
    internal class ExcelHelper
    {
        private readonly string m_ConnectionString;

        public ExcelHelper(string path)
        {
            m_ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + ";Extended Properties=\"Excel 8.0;HDR=Yes;IMEX=1;\"";
        }

        public string[] GetExcelSheetNames()
        {
            using (OleDbConnection conn = new OleDbConnection(m_ConnectionString))
            {
                conn.Open();
                DataTable schema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                List<string> names = new List<string>();
                if (schema != null)
                {
                    foreach (DataRow row in schema.Rows)
                    {
                        names.Add(Convert.ToString(row["TABLE_NAME"]));
                    }
                }
                return names.ToArray();
            }
        }

        public DataSet GetDataFromSheet(string sheetName)
        {
            using (OleDbConnection conn = new OleDbConnection(m_ConnectionString))
            {
                DataSet ds = new DataSet();
                OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT * FROM [" + sheetName.Replace("]", "]]") + "]", conn);
                adapter.Fill(ds);
                return ds;
            }
        }
    }
}
