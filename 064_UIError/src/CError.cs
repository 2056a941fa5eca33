using System;
using System.Diagnostics;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using EDUIRes;

namespace __UIError
{
    /// <summary>
    /// Reports an error to the user and to the event log. AddErrorToEventLog always logs and, in
    /// the forms that take message box arguments, shows the box unless ErrorSkip.NoMessageBox is
    /// given; the short form without box arguments shows one only for ErrorSkip.ShowMessage.
    /// DisplayMessageOnly always shows the box and logs only for ErrorStatus.LogAndMessage or
    /// ErrorSkip.LogError.
    /// </summary>
    public class CError
    {
        private const string EventSource = "EDUI";

        public void AddErrorToEventLog(string resourceID, string source, Exception ex)
        {
            Report(resourceID, source, ex, ErrorStatus.Error, ErrorSkip.None, DisplayButtons.OK, MessageBoxType.Error, DefaultButton.Button1, MessageAlignment.Default, true, true);
        }

        public void AddErrorToEventLog(string resourceID, string source, Exception ex, ErrorStatus status, ErrorSkip skip, DisplayButtons buttons)
        {
            Report(resourceID, source, ex, status, skip, buttons, MessageBoxType.Error, DefaultButton.Button1, MessageAlignment.Default, true, (skip & ErrorSkip.NoMessageBox) == 0);
        }

        public void AddErrorToEventLog(string resourceID, string source, Exception ex, ErrorStatus status, ErrorSkip skip, DisplayButtons buttons, MessageBoxType type, DefaultButton defaultButton, MessageAlignment alignment)
        {
            Report(resourceID, source, ex, status, skip, buttons, type, defaultButton, alignment, true, (skip & ErrorSkip.NoMessageBox) == 0);
        }

        public void AddErrorToEventLog(string resourceID, Exception ex, ErrorStatus status, ErrorSkip skip)
        {
            Report(resourceID, SourceOf(ex), ex, status, skip, DisplayButtons.OK, MessageBoxType.Error, DefaultButton.Button1, MessageAlignment.Default, true, (skip & ErrorSkip.ShowMessage) != 0);
        }

        public void AddErrorToEventLog(string resourceID, Exception ex, ErrorStatus status, ErrorSkip skip, DisplayButtons buttons, MessageBoxType type, DefaultButton defaultButton, MessageAlignment alignment)
        {
            Report(resourceID, SourceOf(ex), ex, status, skip, buttons, type, defaultButton, alignment, true, (skip & ErrorSkip.NoMessageBox) == 0);
        }

        public void DisplayMessageOnly(Exception ex)
        {
            Report("", SourceOf(ex), ex, ErrorStatus.Error, ErrorSkip.None, DisplayButtons.OK, MessageBoxType.Error, DefaultButton.Button1, MessageAlignment.Default, false, true);
        }

        public void DisplayMessageOnly(Exception ex, ErrorStatus status, ErrorSkip skip, DisplayButtons buttons, MessageBoxType type, DefaultButton defaultButton, MessageAlignment alignment)
        {
            bool log = status == ErrorStatus.LogAndMessage || (skip & ErrorSkip.LogError) != 0;
            Report("", SourceOf(ex), ex, status, skip, buttons, type, defaultButton, alignment, log, true);
        }

        public void DisplayMessageOnly(Exception ex, DisplayButtons buttons, MessageBoxType type, DefaultButton defaultButton)
        {
            Report("", SourceOf(ex), ex, ErrorStatus.Error, ErrorSkip.None, buttons, type, defaultButton, MessageAlignment.Default, false, true);
        }

        public void DisplayMessageOnly(string message, DisplayButtons buttons, MessageBoxType type, DefaultButton defaultButton)
        {
            ShowMessageBox(message, Caption(), Buttons(buttons), (MessageBoxIcon)type, (MessageBoxDefaultButton)defaultButton, 0, (buttons & DisplayButtons.Help) != 0);
        }

        private void Report(string resourceID, string source, Exception ex, ErrorStatus status, ErrorSkip skip, DisplayButtons buttons, MessageBoxType type, DefaultButton defaultButton, MessageAlignment alignment, bool log, bool show)
        {
            if (log && (skip & ErrorSkip.NoLog) == 0)
            {
                WriteEventLog(source + ": " + (ex == null ? resourceID : ex.ToString()), EntryType(status));
            }
            if (show)
            {
                // A resource ID that names no string (such as "NO RESOURCE") leaves the exception
                // message alone.
                string text = ex == null ? "" : ex.Message;
                string resText = string.IsNullOrEmpty(resourceID) ? "" : ResourceStrings.LoadString(resourceID);
                if (resText.Length > 0)
                    text = resText + Environment.NewLine + Environment.NewLine + text;
                if ((buttons & DisplayButtons.Details) != 0 && ex != null)
                    text = text + Environment.NewLine + Environment.NewLine + ex.ToString();

                MessageBoxOptions options = (MessageBoxOptions)alignment;
                bool help = (buttons & DisplayButtons.Help) != 0 && (options & (MessageBoxOptions.DefaultDesktopOnly | MessageBoxOptions.ServiceNotification)) == 0;
                ShowMessageBox(text, Caption(), Buttons(buttons), (MessageBoxIcon)type, (MessageBoxDefaultButton)defaultButton, options, help);
            }
        }

        /// <summary>
        /// The smallest MessageBoxButtons set that holds the asked buttons; OK when none is asked.
        /// </summary>
        private static MessageBoxButtons Buttons(DisplayButtons buttons)
        {
            bool yes = (buttons & DisplayButtons.Yes) != 0, no = (buttons & DisplayButtons.No) != 0;
            bool cancel = (buttons & DisplayButtons.Cancel) != 0, retry = (buttons & DisplayButtons.Retry) != 0;
            if ((buttons & DisplayButtons.Ignore) != 0)
                return MessageBoxButtons.AbortRetryIgnore;
            if (yes || no)
                return cancel ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo;
            if (retry)
                return MessageBoxButtons.RetryCancel;
            if (cancel)
                return MessageBoxButtons.OKCancel;
            return MessageBoxButtons.OK;
        }

        private static EventLogEntryType EntryType(ErrorStatus status)
        {
            switch (status)
            {
                case ErrorStatus.Informational:
                    return EventLogEntryType.Information;
                case ErrorStatus.Warning:
                    return EventLogEntryType.Warning;
                default:
                    return EventLogEntryType.Error;
            }
        }

        private static string SourceOf(Exception ex)
        {
            return ex == null ? "" : ex.Source;
        }

        private static string Caption()
        {
            try
            {
                return Application.ProductName;
            }
            catch (Exception)
            {
                return EventSource;
            }
        }

        protected virtual DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options, bool helpButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton, options, helpButton);
        }

        protected virtual void WriteEventLog(string text, EventLogEntryType type)
        {
            Trace.WriteLine(text);
            try
            {
                if (!EventLog.SourceExists(EventSource))
                    EventLog.CreateEventSource(EventSource, "Application");
                EventLog.WriteEntry(EventSource, text, type);
            }
            catch (Exception e)
            {
                // No event log here (no rights, or none on this system): the trace line stays.
                Trace.WriteLine("CError: event log not written: " + e.Message);
            }
        }
    }
}
