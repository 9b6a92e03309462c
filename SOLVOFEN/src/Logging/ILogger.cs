using System;

namespace SOLVOFEN.Logging
{
    /// <summary>
    /// Represents a type used to perform logging.
    /// </summary>
    /// <remarks>Aggregates most logging patterns to a single method.</remarks>
    public interface ILogger
    {
        /// <summary>
        /// Checks if the given <paramref name="level"/> is enabled.
        /// </summary>
        /// <param name="level"><see cref="LogLevel"/> to check.</param>
        /// <returns>
        ///  <c>true</c> if enabled.
        /// </returns>
        bool IsEnabled(LogLevel level);

        /// <summary>
        /// Writes a log entry.
        /// </summary>
        /// <param name="level">Entry will be written on this level.</param>
        /// <param name="exception">The exception related to this entry.</param>
        /// <param name="format">Format string of the log message in message template format.</param>
        /// <param name="args">An object array that contains zero or more objects to format.</param>
        void Log(LogLevel level, Exception exception, string format, params object[] args);
    }
}
