namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    /// <summary>
    /// Fault codes of the panel's NMP messages (a CAFaultException's Code), in the family of
    /// E_NMP_NO_OBJECT (0x40000004) that CA_JobProcessor raises itself.
    /// </summary>
    public enum CAFaultResponses
    {
        E_NMP_AUTHORITY_DENIED = 0x40000002,
        E_NMP_ALREADY_LOGGED_IN = 0x40000003
    }

    /// <summary>
    /// Parameter block of a sensor's input port, as stored in the device map's selector (0 when
    /// the port has none).
    /// </summary>
    public enum EAtsMessageClass : byte
    {
        INP_PORT_ANALOG = 1,
        INP_PORT_DIGITAL = 2,
        INP_PORT_HA = 3
    }

    /// <summary>
    /// Device parameters of a digital input port (0 when it has none).
    /// </summary>
    public enum EAtsSnDevParams : byte
    {
        DWS_PARAMS_ID = 1,
        SMOKE_PARAMS_ID = 2
    }

    public enum EAtsInpPortMessageClass : byte
    {
        UNSPECIFIED = 0
    }

    public enum PORT_CLASS : byte
    {
        UNDEF = 0
    }

    public enum DIP_DEVTYPE : byte
    {
        NONE = 0
    }

    /// <summary>
    /// Key fob actions, numbered as DBObjConfigWrld.GetKeyStruct numbers the KeyAction it finds.
    /// </summary>
    public enum KEYFOB_ACT
    {
        ARM = 1,
        DISARM = 2,
        LIGHT = 4,
        ALARM = 5,
        START_REMOTE_CONN = 6,
        STOP_REMOTE_CONN = 7
    }
}
