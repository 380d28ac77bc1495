namespace Lannetra.Components.RestartableProcessLib.impl
{
    using Extensions;
    using Hmg.Core.Diagnostics.Logging;
    using global::RestartableProcessLib.Impl;
    using native;
    using System.Windows.Forms;

    /// <summary>
    /// The int message handler.
    /// </summary>
    internal class IntMessageHandler : IWindowsMessageHandler
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private IExitController _exitController;

        /// <summary>
        /// Initializes a new instance of the <see cref="IntMessageHandler"/> class.
        /// </summary>
        /// <param name="exitController">
        /// The exit controller.
        /// </param>
        internal IntMessageHandler(IExitController exitController)
        {
            _exitController = exitController;
        }

        /// <summary>
        /// The handle message.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <returns>
        /// The <see cref="MessageHandlerReturnValue"/>.
        /// </returns>
        public MessageHandlerReturnValue HandleMessage(ref Message message)
        {
            // Only the exact value WM_USER is handled; higher user message numbers pass through.
            if (message.Msg == MessageHelper.WM_USER)
            {
                Logger.TraceEx("Received message WM_USER");
                // WParam is read as a long and cast to int, so on a 64-bit process only the low
                // 32 bits reach subscribers; lParam is ignored.
                return _exitController.UserMessage((int)message.WParam.ToInt64());
            }

            return MessageHandlerReturnValue.Sucess;
        }
    }
}
