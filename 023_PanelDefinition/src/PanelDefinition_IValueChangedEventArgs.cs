/*
 * Event arguments and handler delegate naming which object instance changed.
 */
namespace PanelDefinition;


public interface IValueChangedEventArgs
{
	IObjectInstance ChangedObject { get; }
}

public delegate void ValueChangedEventHandler(object sender, IValueChangedEventArgs e);
