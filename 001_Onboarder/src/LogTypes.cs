namespace WDLog
{
    /// <summary>
    /// Where the logger writes.
    /// </summary>
    public enum LogType
    {
        File
    }
}

namespace WDLogUtilities
{
    /// <summary>
    /// The kind of a logged message.
    /// </summary>
    public enum WDLogMsgType
    {
        eError
    }
}
