using System;
namespace PanelDefinition
{
	//
	// The Type of Construction for a Dynamic Object
	//
	public enum DEFTYPE
	{
		DEFTYPE_CONDITIONAL = 0,
		DEFTYPE_DEVICECHOICE = 1,
		Device = DEFTYPE_DEVICECHOICE
	}

	//
	// Storage class for Dynamic Object Generators within the Object Definition
	//
	public interface IDynamicObjectDef
	{
		//
		// The manager that hosts the dynamic elements
		//
		IDynamicObjectManager CreateDynamicObjectManager();

		//
		// The Generating Definition
		//
		IObjectDefinition Definition { get; }

		//
		// Availabiltiy for Association with Contexts
		//
		bool IsResolved { get; }

		/// <summary>
		/// Conditional defs create an object when an expression holds; device choice defs pick one
		/// definition.
		/// </summary>
		DEFTYPE Type { get; }

		//
		// List of Expression Objects for use in determining contextual association
		//
		IExpressionObjects DeterminantalObjects { get; }
	}

	//
	// List of Dynamic Object Generators
	//
	public interface IDynamicObjectDefs : System.Collections.ICollection, System.Collections.IEnumerable
	{
		IDynamicObjectDef this[int index] { get; }

		/// <summary>
		/// True when every generator is ready to be associated with contexts.
		/// </summary>
		bool IsResolved { get; }
	}
}
