/*
 * Defines the log severity levels, with aliases that map onto the six base values, and a logger
 * interface that reports which levels are on and writes messages.
 */
using System.Diagnostics;


namespace CommonObjects
{
    public enum LogLevel
    {
        /// <summary>
        /// The base values run from 0 to 5 in order of severity, and each alias shares one of them,
        /// so comparisons and switches treat an alias and its base value as the same level.
        /// </summary>
        Debug, Info, Warning, Error, Fatal, AlwaysWrite,
        // Names the callers use for the same levels.
        DEBUG = Debug, DEBUG_LEVEL = Debug, DEBUG1 = Debug,
        INFO = Info, INFORMATION = Info, Informational = Info, MSG_BASIC = Info,
        WARN = Warning, WARNING = Warning,
        ERROR = Error, Error_ = Error, LOGERROR = Error, LOG_ERROR = Error, Exception = Error, Violation = Error,
        FatalError = Fatal, LOGFATALERROR = Fatal, SEVERE = Fatal, Critical = Fatal,
        Always = AlwaysWrite
    };
    public interface ILogger
    {
        bool IsDebugEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsWarningEnabled { get; }
        bool IsErrorEnabled { get; }
        bool IsFatalEnabled { get; }

        void Write(LogLevel level, string message);
    }
}
