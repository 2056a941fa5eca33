namespace PanelDefinition
{
	/// <summary>
	/// Describes an array type by its element type and per-dimension bounds.
	/// </summary>
	public interface IArrayType : IObjectType
	{
		#region Properties

		//
		// Get The Data type of an element in this array.
		// The array could be of any type, including Complex Types (does not work on arrays of arrays)
		//
		IObjectType ElementType { get; }
 
		// # dimensions in array-will always return 1 in this version
		int Dim { get; }

		//
		// LowerBound and Upper Bound of the Array in the given dimension
		//
		int GetLBound(int dim);
		int GetUBound(int dim);

		#endregion Properties
	}
}
