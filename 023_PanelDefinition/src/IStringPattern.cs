/*
 * String constraint: allowed characters, pattern, length bounds, nillability, default and
 * per-character validation.
 */
namespace PanelDefinition;

public interface IStringPattern
{
	string characters { get; }

	string pattern { get; }

	int maxLength { get; }

	int minLength { get; }

	bool nillable { get; set; }

	string DefaultValue { get; }

	bool ValidateChar(char c);
}
