/*
 * Supplies the SQL Server pieces of the data helper. ProviderAlias pairs an assembly name with a
 * type name, and SqlServer overrides the AdoHelper hooks to create SqlClient connections, adapters
 * and parameters. Its command methods share one pattern: when the connection is not open they open
 * it, do the work, and close it again only in that case, so a connection the caller already opened
 * is left as it was. DeriveParameters, ExecuteXmlReader and AddUpdateEventHandlers accept only
 * SqlClient objects.
 */
using System;

namespace GotDotNet.ApplicationBlocks.Data
{
    /// <summary>
    /// Both names are set once in the constructor and only read after that. Neither is checked for
    /// null or empty.
    /// </summary>
    public class ProviderAlias
    {
        private string _assemblyName;
        private string _typeName;

        public ProviderAlias(string assemblyName, string typeName)
        {
            _assemblyName = assemblyName;
            _typeName = typeName;
        }

        public string AssemblyName
        {
            get
            {
                return (_assemblyName);
            }
        }

        public string TypeName
        {
            get
            {
                return (_typeName);
            }
        }
    }

    public class SqlServer : AdoHelper
    {
        #region Providers
        /// <summary>
        /// Returns an array of null slots typed as SqlParameter. Because arrays are covariant,
        /// storing any other IDataParameter into it throws ArrayTypeMismatchException.
        /// </summary>
        protected override System.Data.IDataParameter[] GetDataParameters(int size)
        {
            return new System.Data.SqlClient.SqlParameter[size];
        }

        public override System.Data.IDbConnection GetConnection(string connectionString)
        {
            return new System.Data.SqlClient.SqlConnection(connectionString);
        }

        public override System.Data.IDbDataAdapter GetDataAdapter()
        {
            return new System.Data.SqlClient.SqlDataAdapter();
        }

        /// <summary>
        /// Any command that is not a SqlCommand is rejected with ArgumentException before its
        /// connection is touched. The command must have a connection, since its State is read.
        /// </summary>
        public override void DeriveParameters(System.Data.IDbCommand cmd)
        {
            bool mustCloseConnection = false;

            if (!(cmd is System.Data.SqlClient.SqlCommand))
                throw new ArgumentException("The command provided is not a SqlCommand instance.", "cmd");

            // The flag lets the method close only a connection it opened itself.
            if (cmd.Connection.State != System.Data.ConnectionState.Open)
            {
                cmd.Connection.Open();
                mustCloseConnection = true;
            }


            SqlDeriveParameters.DeriveParameters((System.Data.SqlClient.SqlCommand)cmd);
            
            if (mustCloseConnection)
                cmd.Connection.Close();
        }

        public override System.Data.IDataParameter GetParameter()
        {
            return new System.Data.SqlClient.SqlParameter();
        }

        /// <summary>
        /// Clears the collection only when every parameter is Input. If any is Output, InputOutput
        /// or ReturnValue, the whole collection is kept so the caller can still read those values
        /// after execution. An empty collection leaves the flag true, and clearing it changes
        /// nothing.
        /// </summary>
        protected override void ClearCommand(System.Data.IDbCommand command)
        {
            bool ClearParameters = true;
            foreach (System.Data.IDataParameter p in command.Parameters)
            {
                if (p.Direction != System.Data.ParameterDirection.Input)
                    ClearParameters = false;
            }
            if (ClearParameters)
                command.Parameters.Clear();
        }

        /// <summary>
        /// Does nothing for SQL Server, so parameters reach the command unchanged.
        /// </summary>
        public override void CleanParameterSyntax(System.Data.IDbCommand command)
        {
        }

        /// <summary>
        /// The command is cast to SqlCommand, so another type throws InvalidCastException. When the
        /// connection was already open, the live reader is returned, and the connection must stay
        /// open until the caller finishes reading.
        /// </summary>
        public override System.Xml.XmlReader ExecuteXmlReader(System.Data.IDbCommand command)
        {
            bool mustCloseConnection = false;
            if (command.Connection.State != System.Data.ConnectionState.Open)
            {
                command.Connection.Open();
                mustCloseConnection = true;
            }

            CleanParameterSyntax(command);

            System.Xml.XmlReader retval = ((System.Data.SqlClient.SqlCommand)command).ExecuteXmlReader();

            if (mustCloseConnection)
            {
                // Buffer the results so the returned reader stays usable after the close.
                System.IO.StringWriter buffer = new System.IO.StringWriter();
                System.Xml.XmlWriterSettings writerSettings = new System.Xml.XmlWriterSettings();
                // Fragment conformance lets the copy hold several top-level elements. The whole
                // result is held in memory as a string.
                writerSettings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;
                using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(buffer, writerSettings))
                {
                    writer.WriteNode(retval, true);
                }
                // The source reader is closed before the connection, so nothing is still reading
                // when the connection goes away.
                retval.Close();
                System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
                readerSettings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;
                retval = System.Xml.XmlReader.Create(new System.IO.StringReader(buffer.ToString()), readerSettings);
                command.Connection.Close();
            }
            return retval;

        }

        /// <summary>
        /// The adapter is cast to SqlDataAdapter, so another adapter type throws
        /// InvalidCastException. Each non-null handler is stored on this helper, and the adapter
        /// event is hooked to the wrapper below rather than to the handler itself.
        /// </summary>
        protected override void AddUpdateEventHandlers(System.Data.IDbDataAdapter dataAdapter, AdoHelper.RowUpdatingHandler rowUpdatingHandler, AdoHelper.RowUpdatedHandler rowUpdatedHandler)
        {
            if (rowUpdatingHandler != null)
            {
                this.m_rowUpdating = rowUpdatingHandler;
                ((System.Data.SqlClient.SqlDataAdapter)dataAdapter).RowUpdating += new System.Data.SqlClient.SqlRowUpdatingEventHandler(this.RowUpdating);
            }
            if (rowUpdatedHandler != null)
            {
                this.m_rowUpdated = rowUpdatedHandler;
                ((System.Data.SqlClient.SqlDataAdapter)dataAdapter).RowUpdated += new System.Data.SqlClient.SqlRowUpdatedEventHandler(this.RowUpdated);
            }
        }

        /// <summary>
        /// Hides the base method with the SqlClient event signature so it can bind to
        /// SqlRowUpdatingEventHandler, then passes the call on to the base handling.
        /// </summary>
        protected new void RowUpdating(object obj, System.Data.SqlClient.SqlRowUpdatingEventArgs e)
        {
            base.RowUpdating(obj, e);
        }

        /// <summary>
        /// Same as RowUpdating, for the SqlRowUpdatedEventHandler signature.
        /// </summary>
        protected new void RowUpdated(object obj, System.Data.SqlClient.SqlRowUpdatedEventArgs e)
        {
            base.RowUpdated(obj, e);
        }


        #endregion

        #region Blob Support
        protected override System.Data.IDataParameter GetBlobParameter(System.Data.IDbConnection connection, System.Data.IDataParameter p)
        {
            // Note - Since the setting of the size property doesn't seem to have any effect 
            // and the SQL Client requires that this equals the byte count of the blob we don't want 
            // to ever set it. Doing so would cause the data to be truncated. The nice thing is that 
            // since we are dealing with a chunk of memory in a byte array there is no potential for 
            // overflow and the size is readily available.
            return p;
        }
        #endregion
    }
}
