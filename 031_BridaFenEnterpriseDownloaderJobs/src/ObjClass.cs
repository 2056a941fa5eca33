namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    /// <summary>
    /// Object classes of the AdvisorOne database, numbered as the device map's message index of
    /// each class ("310.20" holds the SN objects); GetDBObjList and TransferDiagFlags name them
    /// to the panel, and the members' names are the protocol's ids.
    /// </summary>
    public enum ObjClass
    {
        USER = 2,
        SYS = 10,
        PART = 15,
        SN = 20,
        SECDEV = 25,
        DL = 30,
        CONN = 32,
        CS = 35,
        CFLT = 40,
        OUT = 45,
        UG = 50,
        WRLD = 55
    }

    /// <summary>
    /// Kinds of command-and-control session CCCreate opens on the panel.
    /// </summary>
    public enum CmdCtrlType
    {
        TIME_DATE_CTRL = 1,
        DEALERLOCK = 2
    }
}
