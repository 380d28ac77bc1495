namespace Lannetra.Components.RestartableProcessLib.impl
{
    using Extensions;
    using Hmg.Core.Diagnostics.Logging;
    using global::RestartableProcessLib.Impl;
    using native;
    using System.Windows.Forms;

    /// <summary>
    /// The string message handler.
    /// </summary>
    internal class StringMessageHandler : IWindowsMessageHandler
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private IExitController _exitController;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringMessageHandler"/> class.
        /// </summary>
        /// <param name="exitController">
        /// The exit controller.
        /// </param>
        internal StringMessageHandler(IExitController exitController)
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
            if (message.Msg == MessageHelper.WM_COPYDATA)
            {
                Logger.TraceEx("Received message WM_COPYDATA");
                // GetLParam copies the COPYDATASTRUCT out of the sender's memory, and lpData is
                // read as an ANSI null-terminated string; cbData is ignored.
                var cds = (MessageHelper.COPYDATASTRUCT)message.GetLParam(typeof(MessageHelper.COPYDATASTRUCT));
                return _exitController.UserMessage(cds.lpData);
            }

            return MessageHandlerReturnValue.Sucess;
        }
    }
}
