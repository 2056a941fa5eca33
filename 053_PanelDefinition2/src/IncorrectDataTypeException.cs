using System;

namespace PanelDefinition2
{
	/// <summary>
	/// This exception is thrown if the data type of an incoming data object is incorrect
	/// </summary>
	public class IncorrectDataTypeException : Exception
	{
		/// <summary>
		/// The IncorrectDataType and CorrectDataType properties are not set by this constructor and
		/// stay null.
		/// </summary>
		public IncorrectDataTypeException(string incorrectDataType, string correctDataType, string additionalMessageInfo) : base(string.Format(msg, incorrectDataType, correctDataType, additionalMessageInfo))
		{
		}

		public string IncorrectDataType { get; private set; }
		public string CorrectDataType { get; private set; }

		protected static string msg = "\nIncorrect DataType: [{0}] should be datatype: [{1}]\n\n{2}";
	}
}
