// Stand-in for the maker's unpublished logging library (Hmg.Core.Diagnostics.Logging): only the
// members that RestartableProcessLib calls, each handed on to NLog.
namespace Hmg.Core.Diagnostics.Logging
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The category of a log entry.
    /// </summary>
    public enum Category
    {
        /// <summary>
        /// The generic category.
        /// </summary>
        Generic
    }

    /// <summary>
    /// Hands out loggers.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Gets a logger named after the class that calls this method.
        /// </summary>
        /// <returns>
        /// The <see cref="Logger"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Logger GetCurrentClassLogger()
        {
            return new Logger(NLog.LogManager.GetLogger(new StackFrame(1).GetMethod().DeclaringType.FullName));
        }
    }

    /// <summary>
    /// A logger that writes through NLog.
    /// </summary>
    public class Logger
    {
        private readonly NLog.Logger _logger;

        internal Logger(NLog.Logger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Writes a trace entry.
        /// </summary>
        public void Trace(string message)
        {
            _logger.Trace(message);
        }

        /// <summary>
        /// Writes an info entry.
        /// </summary>
        public void Info(string message)
        {
            _logger.Info(message);
        }

        /// <summary>
        /// Writes an error entry.
        /// </summary>
        public void Error(string message)
        {
            _logger.Error(message);
        }

        /// <summary>
        /// Writes an error entry with its exception.
        /// </summary>
        public void Error(Exception exception, string message)
        {
            _logger.Error(exception, message);
        }

        /// <summary>
        /// Writes an error entry with its exception and category.
        /// </summary>
        public void Error(Category category, Exception exception, string message)
        {
            var logEvent = NLog.LogEventInfo.Create(NLog.LogLevel.Error, _logger.Name, exception, null, message);
            logEvent.Properties["Category"] = category;
            _logger.Log(logEvent);
        }
    }
}
