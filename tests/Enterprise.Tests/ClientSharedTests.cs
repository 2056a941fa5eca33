using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using Xunit;

namespace Enterprise.Tests
{
    public class ClientSharedTests
    {
        /// <summary>Records what CError would show and log instead of opening a window.</summary>
        private class RecordingError : __UIError.CError
        {
            public readonly List<string> Shown = new List<string>();
            public readonly List<EventLogEntryType> Logged = new List<EventLogEntryType>();

            protected override DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options, bool helpButton)
            {
                Shown.Add(string.Join("|", text, buttons, icon, defaultButton, options, helpButton));
                return DialogResult.OK;
            }

            protected override void WriteEventLog(string text, EventLogEntryType type)
            {
                Logged.Add(type);
            }
        }

        [Fact]
        public void ErrorShowsTheBoxTheEnumsAskForAndLogs()
        {
            var error = new RecordingError();
            error.AddErrorToEventLog("NO RESOURCE", "Save", new Exception("disk full"), ErrorStatus.Warning, ErrorSkip.None,
                DisplayButtons.Yes | DisplayButtons.No | DisplayButtons.RepeatCancel | DisplayButtons.btnHelp,
                MessageBoxType.MSGBOX_QUESTION, DefaultButton.EDButtonDefaultTwo, MessageAlignment.Right);

            Assert.Equal(new[] { "disk full|YesNoCancel|Question|Button2|RightAlign|True" }, error.Shown);
            Assert.Equal(EventLogEntryType.Warning, Assert.Single(error.Logged));
        }

        [Fact]
        public void ErrorSkipsTheBoxOrTheLogAsAsked()
        {
            var error = new RecordingError();
            var ex = new Exception("x");
            error.AddErrorToEventLog("", "", ex, ErrorStatus.CONTINUE, ErrorSkip.SHOW_NOTHING, DisplayButtons.OK, MessageBoxType.HAND, DefaultButton.BUTTON1, MessageAlignment.DEFAULT);
            error.AddErrorToEventLog("", ex, ErrorStatus.TERMINATE, ErrorSkip.UNEXPECTEDERROR);
            Assert.Empty(error.Shown);
            Assert.Equal(2, error.Logged.Count);

            error.DisplayMessageOnly(ex, ErrorStatus.CONTINUE_PROGRAM, ErrorSkip.NOLOGERROR, DisplayButtons.OK, MessageBoxType.Warning, DefaultButton.Button1, MessageAlignment.None);
            error.AddErrorToEventLog("", ex, ErrorStatus.Failure, ErrorSkip.ShowMsgBox);
            Assert.Equal(2, error.Shown.Count);
            Assert.Equal(3, error.Logged.Count);
        }

        [Fact]
        public void ClientStringTableGivesTextOrEmptyForAMissingKey()
        {
            Assert.Equal("New", EDUIRes.ResourceStrings.LoadString("2502"));
            Assert.Equal("Serial Number", EDUIRes.ResourceStrings.LoadEDUIDBString("SRCHFLD_39"));
            Assert.Equal("", EDUIRes.ResourceStrings.LoadString("NO_SUCH_KEY"));
            Assert.Equal("", EDUIRes.ResourceStrings.LoadEDUIDBString("NO_SUCH_KEY"));
        }
    }
}
