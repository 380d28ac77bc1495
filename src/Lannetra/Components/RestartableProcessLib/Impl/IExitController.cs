namespace Lannetra.Components.RestartableProcessLib.impl
{
    using global::RestartableProcessLib.Impl;

    /// <summary>
    /// The ExitController Interface 
    /// </summary>
    internal interface IExitController
    {
        /// <summary>
        /// The exit.
        /// </summary>
        /// <param name="errorCode">
        /// The error code.
        /// </param>
        /// <returns>
        /// The <see cref="MessageHandlerReturnValue"/>.
        /// </returns>
        MessageHandlerReturnValue Exit(ExitCode errorCode);

        /// <summary>
        /// The user message.
        /// </summary>
        /// <param name="msg">
        /// The msg.
        /// </param>
        /// <returns>
        /// The <see cref="MessageHandlerReturnValue"/>.
        /// </returns>
        MessageHandlerReturnValue UserMessage(int msg);

        /// <summary>
        /// The user message.
        /// </summary>
        /// <param name="msg">
        /// The msg.
        /// </param>
        /// <returns>
        /// The <see cref="MessageHandlerReturnValue"/>.
        /// </returns>
        MessageHandlerReturnValue UserMessage(string msg);

        /// <summary>
        /// The query end session.
        /// </summary>
        /// <returns>
        /// The <see cref="MessageHandlerReturnValue"/>.
        /// </returns>
        MessageHandlerReturnValue QueryEndSession();

        /// <summary>
        /// Gets or sets a value indicating whether restart on application crash.
        /// </summary>
        bool RestartOnApplicationCrash { get; set; }
    }
}
