using System.Linq;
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

        [Fact]
        public void ClientTextsFitTheBranchesValuesAndBoxesOfTheirCallers()
        {
            string S(string key) => EDUIRes.ResourceStrings.LoadString(key);
            // Texts that a value is appended to end in a space.
            foreach (var key in new[] { "1151", "FRMEDITJOBTEMP_DELFLD", "BATCHJOBS_LOCATEAPICONFIGXML", "PANELCHANGE_LOCATEAPICONFIGXML1", "SENSOR_IMPORT_10", "FRMPRNT_UNEXPERR" })
                Assert.EndsWith(" ", S(key));
            // Formatted texts show every value their callers pass.
            Assert.Equal("Processing job 2 of 5...", string.Format(S("BATCH_IMPORT_PROCESSINGJOBS"), 2, 5));
            Assert.Equal("The value 7 is not valid for Zone.", string.Format(S("BATCH_IMPORT_INVALIDVALUE_FORPROPERTY"), 7, "Zone"));
            // The customer dialog and grid bind these to ContactPhone2..5, Password and BranchOffice.
            Assert.Equal(new[] { "Contact Phone 2", "Contact Phone 3", "Contact Phone 4", "Contact Phone 5", "Password", "Branch Office" },
                new[] { 13, 14, 15, 16, 17, 18 }.Select(i => S("CUSTHDR" + i)));
            // Messages of refused or failed branches name the reason, not a success.
            Assert.Contains("last name", S("745"));
            Assert.Contains("confirmation do not match", S("2524"));
            Assert.Contains("group", S("2529"));
            Assert.Contains("could not be added", S("FRMFOLDMANAG_FOLDCRT"));
            Assert.Contains("could not be changed", S("FRMFOLDMANAG_FOLDED"));
        }
    }
}
