using System;
using System.Diagnostics;

namespace Encore.Logger
{
    /// <summary>
    /// Writes log messages through System.Diagnostics.Trace.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Logs a debug message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception that caused it, or null.</param>
        /// <param name="source">The type that logs it.</param>
        public static void LogDebug(string message, Exception exception, Type source)
        {
            Write("DEBUG", message, exception, source);
        }

        /// <summary>
        /// Logs an error message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception that caused it, or null.</param>
        /// <param name="source">The type that logs it.</param>
        public static void LogError(string message, Exception exception, Type source)
        {
            Write("ERROR", message, exception, source);
        }

        private static void Write(string level, string message, Exception exception, Type source)
        {
            Trace.WriteLine(level + " " + source + ": " + message + (exception == null ? string.Empty : " " + exception));
        }
    }
}
