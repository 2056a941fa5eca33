using System.Diagnostics;


namespace CommonObjects
{
    /// <summary>
    /// AlwaysWrite has no matching Is...Enabled flag in ILogger.
    /// </summary>
    public enum LogLevel { Debug, Info, Warning, Error, Fatal, AlwaysWrite };
    public interface ILogger
    {
        bool IsDebugEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsWarningEnabled { get; }
        bool IsErrorEnabled { get; }
        bool IsFatalEnabled { get; }

        /// <summary>
        /// Implementations decide how level is filtered against the Is...Enabled flags.
        /// </summary>
        void Write(LogLevel level, string message);
    }
}
