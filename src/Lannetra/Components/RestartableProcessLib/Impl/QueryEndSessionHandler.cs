namespace Lannetra.Components.RestartableProcessLib.impl
{
    using Extensions;
    using Lannetra.Components.RestartableProcessLib.Impl;
    using Hmg.Core.Diagnostics.Logging;
    using global::RestartableProcessLib.Impl;
    using native;
    using System.Windows.Forms;

    /// <summary>
    /// The query end session handler.
    /// </summary>
    internal class QueryEndSessionHandler : IWindowsMessageHandler
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private IExitController _controller;

        private string _restartParameter = "/restart";

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryEndSessionHandler"/> class.
        /// </summary>
        /// <param name="restartCmdParameter">
        /// The restart cmd parameter.
        /// </param>
        /// <param name="controller">
        /// The controller.
        /// </param>
        internal QueryEndSessionHandler(string restartCmdParameter, IExitController controller)
        {
            _controller = controller;
            // Only null falls back to the "/restart" default; an empty string is kept as it is.
            if (restartCmdParameter != null)
            {
                _restartParameter = restartCmdParameter;
            }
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
            if (message.Msg == MessageHelper.WM_QUERYENDSESSION)
            {
                Logger.TraceEx("Received message WM_QUERYENDSESSION");
                // Registration comes before subscribers are asked, so the restart entry is in
                // place even if the query is vetoed or a subscriber throws.
                ApplicationRestartOptions.RegisterApplicationForRestart(this._restartParameter, _controller.RestartOnApplicationCrash);
                var res = _controller.QueryEndSession();
                // This 1 is overwritten with 0 by MessageWindow when the controller returns
                // CancelRequested.
                message.Result = (System.IntPtr)1;
                return res;
            }

            return MessageHandlerReturnValue.Sucess;
        }
    }
}
