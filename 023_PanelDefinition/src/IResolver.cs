/*
 * Resolve reports success as a bool; IsResolved exposes the resolved state.
 */
namespace PanelDefinition;

public interface IResolver
{
	bool Resolve();

	bool IsResolved { get; }
}
