namespace JDOUI.JDOUI {
/// <summary>
/// Values are explicit, so code storing them as integers keeps its meaning.
/// </summary>
public enum JOBACTION {
    JOBACTION_NONE = 0,
    JOBACTION_GET_ALL = 1,
    JOBACTION_SET_ALL = 2,
    JOBACTION_GETANDSET_PARTIAL = 3,
    JOBACTION_GET_PARTIAL = 4,
    JOBACTION_SET_PARTIAL = 5,
    // Names the job template editor uses: a set detail downloads, a clear detail uploads.
    JOBACTION_SET = JOBACTION_SET_ALL,
    JOBACTION_CLEAR = JOBACTION_GET_ALL
}
}
