using System;

namespace BRATEDOR.Common.Logging
{
    /// <summary>
    ///   The generic interface for Loggers
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Writes a debug message
        /// </summary>
        /// <param name="message">message to log</param>
        void WriteDebugInfo(string message);

        /// <summary>
        /// Writes an information message
        /// </summary>
        /// <param name="message">message to log</param>
        void WriteInfo(String message);

        /// <summary>
        /// Writes a warning message
        /// </summary>
        /// <param name="message">message to log</param>
        void WriteWarning(String message);

        /// <summary>
        /// writes a error message
        /// </summary>
        /// <param name="message">message to log</param>
        void WriteError(String message);

        /// <summary>
        /// writes a error message and a exception
        /// </summary>
        /// <param name="message">message to log</param>
        /// <param name="e">if not null, the Exception to log</param>
        void WriteError(String message, Exception e);

        /// <summary>
        /// Flushes the Pipe/cache to the output
        /// </summary>
        /// <param name="silent">if false, the messages will also be written to the console</param>
        void Flush(Boolean silent);
    }
}
