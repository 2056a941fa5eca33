/*
 * Carries the names of the data type a value had and the data type it was assigned to. Only the
 * three-argument constructor fills both names and builds the longer message in m_MessageOverride;
 * the other constructors leave both names null.
 */
using System;
using System.Text;

namespace PanelDefinition
{
    /// <summary>
    /// InCorrectDataTypeException is thrown if a value is Validate()ed against the SimpleDataType
    /// and it fails, it also throws when a value fails the CSimpleValue.Validate() test.
    /// </summary>
    class InCorrectDataTypeException : CTraceException
    {
        #region Constructors

        public InCorrectDataTypeException() : base ()
        { }

        /// <summary>
        /// With msg "X", incorrect type "int" and correct type "float", the message is "X", a blank
        /// line, "InCorrectInstanceDataTypeException", then "Incorrect DataType : [int] assigned to
        /// DataType : [float]" and two newlines. The fields are set first because the Format call
        /// reads them through the properties.
        /// </summary>
        public InCorrectDataTypeException(string msg, string incorrectTypeName, string correctTypeName) : base(msg)
        {
            this.m_IncorrectDataType = incorrectTypeName;
            this.m_CorrectDataType = correctTypeName;
            StringBuilder sb = new StringBuilder();
            sb.Append(msg);
            sb.Append("\n\n");
            sb.Append("InCorrectInstanceDataTypeException\n");
            sb.Append(String.Format("Incorrect DataType : [{0}] assigned to DataType : [{1}]", IncorrectDataType, CorrectDataType));
            sb.Append("\n\n");
            this.m_MessageOverride = sb.ToString();
        }

        public InCorrectDataTypeException(string message, System.Exception inner) : base(message, inner)
        { }
        #endregion

        #region Properties

        public string IncorrectDataType
        { get { return m_IncorrectDataType; } }
        
        public string CorrectDataType
        { get { return m_CorrectDataType; } }
        #endregion

        #region Data Members

        protected string m_IncorrectDataType;
        protected string m_CorrectDataType;

        #endregion
    }
}
