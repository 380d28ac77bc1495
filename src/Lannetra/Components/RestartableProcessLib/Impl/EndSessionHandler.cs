namespace Lannetra.Components.RestartableProcessLib.impl
{
    using Extensions;
    using Lannetra.Components.RestartableProcessLib.native;
    using Hmg.Core.Diagnostics.Logging;
    using global::RestartableProcessLib.Impl;
    using System.Windows.Forms;

    /// <summary>
    /// The end session handler.
    /// </summary>
    internal class EndSessionHandler : IWindowsMessageHandler
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private IExitController _exitController;

        /// <summary>
        /// Initializes a new instance of the <see cref="EndSessionHandler"/> class.
        /// </summary>
        /// <param name="exitController">
        /// The exit controller.
        /// </param>
        internal EndSessionHandler(IExitController exitController)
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
            // A false WParam means the shutdown was vetoed and the session goes on, so there is
            // no exit.
            if (message.Msg == MessageHelper.WM_ENDSESSION && message.WParam != System.IntPtr.Zero)
            {
                Logger.TraceEx("Received message WM_ENDSESSION");
                // Only EndSessionHandler raises ExitRequest here, and ExitCode is always
                // NormalExit.
                var res = _exitController.Exit(ExitCode.NormalExit);
                // Returning 1 acknowledges WM_ENDSESSION whatever the subscriber chose; a
                // CancelRequested result still stops the chain in MessageWindow.
                message.Result = (System.IntPtr)1;
                return res;
            }

            return MessageHandlerReturnValue.Sucess;
        }
    }
}
