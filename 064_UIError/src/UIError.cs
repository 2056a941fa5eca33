using System;
using EDUIWorkflowInterfaces;

namespace __UIError
{
    public static class UIError
    {
        /// <summary>
        /// Logs the error and, when showMessage is true, also shows it in a message box.
        /// </summary>
        public static void LogError(Exception ex, bool showMessage)
        {
            new CError().AddErrorToEventLog("", ex == null ? "" : ex.Source, ex, ErrorStatus.Error,
                showMessage ? ErrorSkip.None : ErrorSkip.NoMessageBox, DisplayButtons.OK,
                MessageBoxType.Error, DefaultButton.Button1, MessageAlignment.Default);
        }
    }
}
