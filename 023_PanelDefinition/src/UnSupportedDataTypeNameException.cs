using System;

namespace PanelDefinition
{
    /// <summary>
    /// UnSupportedDataTypeNameException thrown when a CSimpleDataType is constructed from a string that
    /// is not in the list of priviledged strings.
    /// </summary>
    public class UnSupportedDataTypeNameException : CTraceException
    {
        #region Constructors

        public UnSupportedDataTypeNameException() : base ()
        { }

        /// <summary>
        /// The base message is only the data type name. The full text with the source type goes
        /// into m_MessageOverride.
        /// </summary>
        public UnSupportedDataTypeNameException(string dataTypeName, string sourceTypeName)
            : base(dataTypeName)
        {
            this.m_MessageOverride = String.Format("UnSupported DataType : {0} used by Type {1}.\n", dataTypeName, sourceTypeName);
        }

        public UnSupportedDataTypeNameException(string message, System.Exception inner) : base(message, inner)
        { }
        #endregion
    }
}
