using System;

namespace SOLVOFEN.Logging
{
    /// <summary>
    /// Shortcuts for writing entries of one level.
    /// </summary>
    public static class LoggerExtensions
    {
        /// <summary>
        /// Writes an information entry.
        /// </summary>
        public static void Info(this ILogger logger, string format, params object[] args)
        {
            logger.Log(LogLevel.Information, null, format, args);
        }

        /// <summary>
        /// Writes an error entry for the exception.
        /// </summary>
        public static void Error(this ILogger logger, Exception exception, string format, params object[] args)
        {
            logger.Log(LogLevel.Error, exception, format, args);
        }
    }
}
