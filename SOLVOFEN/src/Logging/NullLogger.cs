using System;

namespace SOLVOFEN.Logging
{
    /// <summary>
    /// A logger that writes nothing.
    /// </summary>
    public sealed class NullLogger : ILogger
    {
        /// <summary>
        /// The shared instance.
        /// </summary>
        public static readonly ILogger Instance = new NullLogger();

        public bool IsEnabled(LogLevel level)
        {
            return false;
        }

        public void Log(LogLevel level, Exception exception, string format, params object[] args)
        {
        }
    }
}
