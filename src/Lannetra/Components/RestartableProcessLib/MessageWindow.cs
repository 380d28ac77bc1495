/*
 * Passes every message of the hidden window through a fixed handler sequence, then through
 * handlers added later, and only then to default processing. Each handler gets the message by
 * reference, so it may set Result before the next one runs. The first CancelRequested stops the
 * chain, sets a zero result and skips default processing. Failed and Sucess both let the chain go
 * on.
 */
namespace Lannetra.Components.RestartableProcessLib
{
    using Extensions;
    using Hmg.Core.Diagnostics.Logging;
    using global::RestartableProcessLib.Impl;
    using impl;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// The message window.
    /// </summary>
    internal class MessageWindow : NativeWindow
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This sequence is walked again for every message; with a lazy iterator, its handler
        /// objects are rebuilt each time.
        /// </summary>
        private IEnumerable<IWindowsMessageHandler> _messageHandlers;

        /// <summary>
        /// Gets or sets the additional message handlers.
        /// </summary>
        internal List<IWindowsMessageHandler> AdditionalMessageHandlers { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageWindow"/> class.
        /// </summary>
        /// <param name="messageHandlers">
        /// The message handlers.
        /// </param>
        internal MessageWindow(IEnumerable<IWindowsMessageHandler> messageHandlers)
        {
            _messageHandlers = messageHandlers;
            AdditionalMessageHandlers = new List<IWindowsMessageHandler>();
        }

        /// <summary>
        /// The wnd proc.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        protected override void WndProc(ref Message message)
        {
            Logger.TraceEx($"WndMessage: {message.Msg}");
            foreach (var messageHandler in _messageHandlers)
            {
                var res = messageHandler.HandleMessage(ref message);
                if (res == MessageHandlerReturnValue.CancelRequested)
                {
                    // This overwrites any result of 1 that a handler set; for WM_QUERYENDSESSION,
                    // zero tells Windows that the session may not end.
                    message.Result = System.IntPtr.Zero;
                    Logger.TraceEx($"WndMessage canceled: {message.Msg} result: {message.Result}");
                    return;
                }
            }

            // Runs only if no fixed handler cancelled, in the order the handlers were added.
            foreach (var messageHandler in AdditionalMessageHandlers)
            {
                var res = messageHandler.HandleMessage(ref message);
                if (res == MessageHandlerReturnValue.CancelRequested)
                {
                    message.Result = System.IntPtr.Zero;
                    Logger.TraceEx($"WndMessage canceled: {message.Msg} result: {message.Result}");
                    return;
                }
            }

            // Reached only when nothing cancelled; the default result may replace a Result set by
            // a handler.
            base.WndProc(ref message);
            Logger.TraceEx($"WndMessage: {message.Msg} result: {message.Result}");
        }
    }
}
