/*
 * Public handler signature for job-change events, taking the sender and CJobChangedEventArgs.
 */
namespace JDOUI.JDOUI {
public delegate void JobChanged_EventHandler(object sender, CJobChangedEventArgs e);
}
