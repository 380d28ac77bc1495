namespace Lannetra.Components.RestartableProcessLib
{
    using Lannetra.Components.RestartableProcessLib.impl;
    using global::RestartableProcessLib;
    using System;

    /// <summary>
    /// The public interface of the message windows handler.
    /// </summary>
    public interface IMessageWindowsHandler : IDisposable
    {
        /// <summary>
        /// Gets the window handel id.
        /// </summary>
        int WindowHandelId { get; }

        /// <summary>
        /// The exit request.
        /// </summary>
        event EventHandler<ExitEventArgs> ExitRequest;

        /// <summary>
        /// The query end session request.
        /// </summary>
        event EventHandler<ExitEventArgs> QueryEndSessionRequest;

        /// <summary>
        /// The user int message.
        /// </summary>
        event EventHandler<IntMessageEventArgs> UserIntMessage;

        /// <summary>
        /// The user string message.
        /// </summary>
        event EventHandler<StringMessageEventArgs> UserStringMessage;

        /// <summary>
        /// The get restart settings.
        /// </summary>
        /// <returns>
        /// The <see cref="Tuple"/>.
        /// </returns>
        Tuple<string, uint, uint> GetRestartSettings();

        /// <summary>
        /// The add additional message handle
        /// </summary>
        /// <param name="handler"></param>
        void AddAdditionalMessageHandler(IWindowsMessageHandler handler);

        /// <summary>
        /// Gets or sets a value indicating whether restart on application crash.
        /// </summary>
        bool RestartOnApplicationCrash { get; set; }

        /// <summary>
        /// The activate restart for current process.
        /// </summary>
        /// <param name="restartParameter">
        /// The restart parameter.
        /// </param>
        void ActivateRestartForCurrentProcess(string restartParameter);
    }
}
