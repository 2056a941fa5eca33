namespace PanelDefinition
{
	/// <summary>
	/// Names a data type restriction; Name acts as the lookup key.
	/// </summary>
	public interface IDataTypeRestriction
	{
		// This is where the type itself is managaed, nothing more than the data type-- not that moch to be said.
		string Name { get;  } // Purely a key-could be part of the interface.
	}
}
