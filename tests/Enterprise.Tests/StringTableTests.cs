using Xunit;

namespace Enterprise.Tests
{
    public class StringTableTests
    {
        [Fact]
        public void CommServerTableFormatsLoadedKeyAndGivesEmptyForUnknown()
        {
            Assert.Equal("Delete the modem \"USR 56K\"?", E4CSRes.ResourceStrings.LoadString("MSG_DELETEMODEM", "USR 56K"));
            Assert.Equal("", E4CSRes.ResourceStrings.LoadString("NO_SUCH_KEY"));
        }

        [Fact]
        public void JobServerTableAnswersLoadedKeyAndGivesEmptyForUnknown()
        {
            Assert.Equal("Stopped", E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.STATUS_STOPPED"));
            // An unknown key formats as empty text, so its arguments are dropped.
            Assert.Equal("", E3JobRes.ResourceStrings.LoadString("NO_SUCH_KEY", 1));
        }
    }
}
