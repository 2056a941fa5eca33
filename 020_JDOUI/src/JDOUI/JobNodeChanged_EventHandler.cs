/*
 * Handler signature for node-change events; being internal, only this assembly can use it.
 */
namespace JDOUI.JDOUI {
internal delegate void JobNodeChanged_EventHandler(object sender,
                                                   CJobNodeChangedEventArgs e);
}
