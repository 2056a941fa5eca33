/*
 * Extension methods on AdoHelper build IDataParameter objects. Each one starts as a blank
 * parameter from the helper's GetParameter and gets its name, optional DbType and value filled in.
 * PrepareParameters pairs a name array with a value list by position and turns null or empty-text
 * values into DBNull.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace GotDotNet.ApplicationBlocks.Data
{
    public static class AdoExtensions
    {
        public static IDataParameter CreateParameter(this AdoHelper ado, string name, object value)
        {
            IDataParameter param = ado.GetParameter();
            param.ParameterName = name;
            param.Value = value;

            return param;
        }

        public static IDataParameter CreateParameter(this AdoHelper ado, string name, object value, DbType type)
        {
            IDataParameter param = ado.GetParameter();
            param.ParameterName = name;
            param.DbType = type;
            param.Value = value;

            return param;
        }

        public static IDataParameter[] PrepareParameters(this AdoHelper ado,
                                string[] parameterNames, params object[] parameterValues)
        {
            // The array is sized by the names, so values must match names one to one. Extra values
            // run past the array and throw, and missing values leave null entries at the end.
            IDataParameter[] parameters =  new IDataParameter[parameterNames.Length];

            int index = 0;
            foreach (object value in parameterValues)
            {
                // Any value whose ToString is empty is stored as DBNull. For example, names
                // {"@id","@name"} with values (5, "") give @id = 5 and @name = DBNull.
                if (value == null || string.IsNullOrEmpty(value.ToString()))
                    parameters[index] = ado.CreateParameter(parameterNames[index], DBNull.Value);
                else
                    parameters[index] = ado.CreateParameter(parameterNames[index], value);

                index++;
            }
            return parameters;
        }
    }
}
