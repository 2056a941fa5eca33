/*
 * Public handler signature for object-selection events, taking the sender and
 * CObjectSelectedEventArgs.
 */
namespace JDOUI.JDOUI {
public delegate void ObjectSelected_EventHandler(object sender,
                                                  CObjectSelectedEventArgs e);
}
