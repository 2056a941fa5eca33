namespace PanelDefinition
{
	/// <summary>
	/// Resolves objects to actual object instances
	/// </summary>
	public interface IExpressionResolver
	{
		/// <summary>
		/// Binds obj to a concrete instance; IsResolved reports the result.
		/// </summary>
		bool Resolve(IObjectInstance obj);
		bool IsResolved { get; }
	}
}
