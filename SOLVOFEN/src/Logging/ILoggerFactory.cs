using System;

namespace SOLVOFEN.Logging
{
    /// <summary>
    /// Represents a type that can create instances of <see cref="ILogger"/>.
    /// </summary>
    public interface ILoggerFactory
    {
        /// <summary>
        /// Creates a new <see cref="ILogger"/> instance.
        /// </summary>
        /// <param name="name">The name of a category, descriptive name for the logger.</param>
        /// <returns>An <see cref="ILogger"/> instance</returns>
        ILogger CreateLogger(string name);

        /// <summary>
        /// Creates a new <see cref="ILogger"/> instance.
        /// </summary>
        /// <param name="type">The full name of this type will be used as category name.</param>
        /// <returns>An <see cref="ILogger"/> instance</returns>
        ILogger CreateLogger(Type type);
    }
}
