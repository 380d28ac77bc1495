namespace Lannetra.Components.RestartableProcessLib.Extensions
{
    using Hmg.Core.Diagnostics.Logging;
    using System;
    using System.Diagnostics;
    using System.Globalization;

    /// <summary>
    /// The logger extensions.
    /// </summary>
    internal static class LoggerExtensions
    {
        /// <summary>
        /// These static fields are shared by every logger in the process; a later Initialize call
        /// changes them for all loggers.
        /// </summary>
        private static int _processId;

        private static string _mode;

        /// <summary>
        /// The initialize.<br/>
        /// </summary>
        /// <param name="mode">
        /// The mode.
        /// </param>
        public static void Initialize(string mode)
        {
            // Until Initialize is called, every message carries process id 0 and an empty mode.
            _processId = Process.GetCurrentProcess().Id;
            _mode = mode;
        }

        /// <summary>
        /// The trace ex.
        /// </summary>
        /// <param name="logger">
        /// The logger.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        public static void TraceEx(this Logger logger, string message)
        {
            // Messages read "processId|mode|message", for example "4120|svc|WndMessage: 17".
            logger.Trace(GetEnrichedMessage(message));
        }

        /// <summary>
        /// The info ex.
        /// </summary>
        /// <param name="logger">
        /// The logger.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        public static void InfoEx(this Logger logger, string message)
        {
            logger.Info(GetEnrichedMessage(message));
        }

        /// <summary>
        /// The error ex.
        /// </summary>
        /// <param name="logger">
        /// The logger.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        public static void ErrorEx(this Logger logger, string message)
        {
            logger.Error(GetEnrichedMessage(message));
        }

        /// <summary>
        /// The error ex.
        /// </summary>
        /// <param name="logger">
        /// The logger.
        /// </param>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        public static void ErrorEx(this Logger logger, Exception exception, string message)
        {
            logger.Error(exception, GetEnrichedMessage(message));
        }

        /// <summary>
        /// The get enriched message.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private static string GetEnrichedMessage(string message)
        {
            // The process id is formatted with the current culture.
            return string.Format(CultureInfo.CurrentCulture, "{0}|{1}|{2}", _processId, _mode, message);
        }
    }
}
