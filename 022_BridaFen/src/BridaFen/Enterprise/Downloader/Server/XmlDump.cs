/*
 * Appends SQL query records to a log file as SQLQUERY elements, each stamped with local time and
 * optionally carrying the connection string, caller and error text. The overloads that take a
 * procedure name and a params array render the arguments into a call-like string through GetParams
 * and VariantValToString. The DumpException overloads turn an exception's messages into the error
 * text. Every path ends in the five-string DumpQuery, which masks passwords and does one locked
 * append, dropping any exception raised there.
 */
using System;
using System.IO;
using System.Text;
using System.Data.Common;

namespace BridaFen.Enterprise.Downloader.Server
{
	public class XmlDump
	{
        /// <summary>
        /// Static and shared by every DumpQuery call in the process, so concurrent appends to the
        /// same file can't interleave their records.
        /// </summary>
        static object m_lockObject = new Object();

        /// <summary>
        /// Private constructor, so the class is used only through its static methods.
        /// </summary>
        private XmlDump()
        {
        }

        /// <summary>
        /// Writes one record. An empty connection, caller or error string leaves that attribute out
        /// of the opening tag.
        /// </summary>
        public static void DumpQuery(String bstrFileName, String bstrQuery, String bstrConnection, String bstrCaller, String bstrErrorDesc)
        {
            // A null connection, caller or error string, a null or unwritable path, or any other
            // failure inside is caught below, and the record is silently dropped.
            try
            {
                lock (m_lockObject)
                {
                    // The true argument opens the file for appending and creates it if absent, so
                    // records accumulate across calls.
                    using (StreamWriter writer = new StreamWriter(bstrFileName, true))
                    {
                        StringBuilder queryBuilder = new StringBuilder();
                        queryBuilder.Append(Environment.NewLine);
                        // Local time, month first, with a 24-hour clock.
                        queryBuilder.Append("<SQLQUERY datetime=\"" + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + "\"");
                        if (bstrConnection.Length > 0)
                        {
                            // The connection text is masked first, so Password or Pwd values are
                            // not written out.
                            queryBuilder.Append(" connection=\"" + MaskConnectionSecrets(bstrConnection) + "\"");
                        }
                        if (bstrCaller.Length > 0)
                        {
                            queryBuilder.Append(" caller=\"" + bstrCaller + "\"");
                        }
                        if (bstrErrorDesc.Length > 0)
                        {
                            queryBuilder.Append(" error=\"" + bstrErrorDesc + "\"");
                        }
                        queryBuilder.Append(">" + Environment.NewLine);
                        queryBuilder.Append(bstrQuery);
                        queryBuilder.Append(Environment.NewLine);
                        queryBuilder.Append("</SQLQUERY>");
                        writer.Write(queryBuilder.ToString());
                        writer.Flush();
                        writer.Close();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static void DumpQuery(String bstrFileName, String spName, String bstrConnection, String bstrCaller, String bstrErrorDesc, params object[] sData)
        {
            // The name and rendered arguments are joined into one query string. For example,
            // "GetUser" with (7, "x") becomes "GetUser  7, 'x'" with two spaces, because GetParams
            // itself starts with a space.
            DumpQuery(bstrFileName, spName + " " + GetParams(sData), bstrConnection, bstrCaller, bstrErrorDesc);
        }

        public static void DumpException(String bstrFileName, Exception e, String bstrQuery, String bstrConnection, String bstrCaller)
        {
            // The inner exception's message follows the outer one, so both appear in the error
            // attribute.
            if (e.InnerException != null)
            {
                DumpQuery(bstrFileName, bstrQuery, bstrConnection, bstrCaller, e.Message + "  InnerException: " + e.InnerException.Message);
            }
            else
            {
                DumpQuery(bstrFileName, bstrQuery, bstrConnection, bstrCaller, e.Message);
            }
        }
        
        public static void DumpException(String bstrFileName, Exception e, String spName, String bstrConnection, String bstrCaller, params object[] sData)
        {
            DumpException(bstrFileName, e, spName + " " + GetParams(sData), bstrConnection, bstrCaller);
        }

        /// <summary>
        /// Parses the connection string and replaces any Password or Pwd value with asterisks.
        /// DbConnectionStringBuilder matches keys without regard to case, so PWD or password are
        /// also found.
        /// </summary>
        private static String MaskConnectionSecrets(String connection)
        {
            try
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                builder.ConnectionString = connection;
                bool masked = false;
                foreach (String key in new String[] { "Password", "Pwd" })
                {
                    if (builder.ContainsKey(key))
                    {
                        builder[key] = "*****";
                        masked = true;
                    }
                }
                // The rebuilt string is used only when something was masked, because the builder
                // may reformat keys and spacing. Otherwise the input comes back unchanged.
                return masked ? builder.ConnectionString : connection;
            }
            catch (ArgumentException)
            {
                return connection;
            }
        }

        private static String GetParams(params object[] sData)
        {
            StringBuilder queryBuilder = new StringBuilder();
            if (sData != null)
            {
                for (int index = 0; index < sData.Length; index++)
                {
                    // The first argument gets a leading space and the rest a comma and space, so
                    // (1, null, true) yields " 1, NULL, 1".
                    String param = (index == 0) ? " " : ", ";

                    // Nulls are written as NULL here, so VariantValToString never receives null
                    // from this path.
                    if (sData[index] != null)
                    {
                        queryBuilder.Append(param + VariantValToString(sData[index]));
                    }
                    else
                    {
                        queryBuilder.Append(param + "NULL");
                    }
                }
            }
            return queryBuilder.ToString();
        }

        /// <summary>
        /// Renders one value as a SQL-like literal. Booleans become 1 or 0, and strings and
        /// DateTimes go in single quotes. The listed numeric types use ToString, which follows the
        /// current culture. DBNull and any type not listed, such as long or decimal, give an empty
        /// string.
        /// </summary>
        private static String VariantValToString(object varPropVal)
        {
            String res = "";
            if (varPropVal is Boolean)
            {
                res = (((Boolean)varPropVal == true) ? "1" : "0");
            }
            else if (varPropVal is DateTime)
            {
                res = "'" + varPropVal + "'";
            }
            else if (varPropVal is float)
            {
                res = varPropVal.ToString();
            }
            else if (varPropVal is double)
            {
                res = varPropVal.ToString();
            }
            else if ((varPropVal is int) || (varPropVal is uint))
            {
                res = varPropVal.ToString();
            }
            else if ((varPropVal is short) || (varPropVal is ushort))
            {
                res = varPropVal.ToString();
            }
            else if (varPropVal is String)
            {
                res = "'" + varPropVal + "'";
            }
            else if ((varPropVal is byte) || (varPropVal is sbyte))
            {
                res = varPropVal.ToString();
            }
            else if (varPropVal == null)
            {
                res = "";
            }
            else if (varPropVal is DBNull)
            {
                res = "";
            }
            return res;
        }
	}
}
