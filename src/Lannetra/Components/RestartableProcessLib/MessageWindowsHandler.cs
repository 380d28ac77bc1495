namespace Lannetra.Components.RestartableProcessLib
{
    using Lannetra.Components.RestartableProcessLib.native;
    using Hmg.Core.Diagnostics.Logging;
    using Impl;
    using impl;
    using global::RestartableProcessLib;
    using global::RestartableProcessLib.Impl;
    using Properties = global::RestartableProcessLib.Properties;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// The message windows handler.
    /// </summary>
    internal class MessageWindowsHandler : IExitController, IMessageWindowsHandler
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private Form _view;

        private MessageWindow _messageWindow;

        /// <summary>
        /// Gets the window handel id.
        /// </summary>
        public int WindowHandelId { get; private set; }

        /// <summary>
        /// Gets the restart cmd parameter.
        /// </summary>
        public string RestartCmdParameter { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether restart on application crash.
        /// </summary>
        public bool RestartOnApplicationCrash { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageWindowsHandler"/> class.
        /// </summary>
        internal MessageWindowsHandler()
        {
            this.RestartCmdParameter = "/restart";
            // The form is never shown; only its handle is used, as the target that other processes
            // find and send messages to.
            _view = new Form();
            _view.Text = MessageHelper.DefaultFormTitle;
            // The handler list is built before the handle is assigned, so no message reaches the
            // window without the built-in handlers in place.
            _messageWindow = new MessageWindow(GetWindowsMessageHandlers());
            // Reading Handle creates the native window here, on the calling thread, and messages
            // for it are dispatched on that thread's message loop.
            _messageWindow.AssignHandle(_view.Handle);
            // ToInt32 keeps only 32 bits of the handle; this id is the value that MessageHelper's
            // int-based send methods take.
            this.WindowHandelId = _view.Handle.ToInt32();
            RestartOnApplicationCrash = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageWindowsHandler"/> class.
        /// </summary>
        /// <param name="windowCaption">
        /// The window caption.
        /// </param>
        /// <param name="restartCmdParameter">
        /// The restart cmd parameter.
        /// </param>
        internal MessageWindowsHandler(string windowCaption, string restartCmdParameter)
        {
            // A null value is passed on as is; QueryEndSessionHandler then falls back to
            // "/restart".
            this.RestartCmdParameter = restartCmdParameter;
            _view = new Form();
            _view.Text = windowCaption;
            _messageWindow = new MessageWindow(GetWindowsMessageHandlers());
            _messageWindow.AssignHandle(_view.Handle);
            this.WindowHandelId = _view.Handle.ToInt32();
            RestartOnApplicationCrash = false;
        }

        /// <summary>
        /// The exit request.
        /// </summary>
        public event EventHandler<ExitEventArgs> ExitRequest;

        /// <summary>
        /// The query end session request.
        /// </summary>
        public event EventHandler<ExitEventArgs> QueryEndSessionRequest;

        /// <summary>
        /// The user int message.
        /// </summary>
        public event EventHandler<IntMessageEventArgs> UserIntMessage;

        /// <summary>
        /// The user string message.
        /// </summary>
        public event EventHandler<StringMessageEventArgs> UserStringMessage;

        /// <summary>
        /// The get restart settings.
        /// </summary>
        /// <returns>
        /// The <see cref="Tuple"/>.
        /// </returns>
        public Tuple<string, uint, uint> GetRestartSettings()
        {
            return ApplicationRestartOptions.GetRestartSettings();
        }

        /// <summary>
        /// The activate restart for current process.
        /// </summary>
        /// <param name="restartParameter">
        /// The restart parameter.
        /// </param>
        public void ActivateRestartForCurrentProcess(string restartParameter)
        {
            // This registers right away with the current crash setting; QueryEndSessionHandler
            // registers again on every shutdown query with whatever setting holds then.
            ApplicationRestartOptions.RegisterApplicationForRestart(restartParameter, RestartOnApplicationCrash);
        }

        /// <summary>
        /// The add additional message handle
        /// </summary>
        /// <param name="handler"></param>
        public void AddAdditionalMessageHandler(IWindowsMessageHandler handler)
        {
            _messageWindow.AdditionalMessageHandlers.Add(handler);
        }

        /// <summary>
        /// The get windows message handlers.
        /// </summary>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        internal IEnumerable<IWindowsMessageHandler> GetWindowsMessageHandlers()
        {
            // The iterator is lazy, so new handler objects are created each time MessageWindow
            // goes through the list, and each one reads RestartCmdParameter as it stands then.
            yield return new QueryEndSessionHandler(this.RestartCmdParameter, this);
            yield return new EndSessionHandler(this);
            yield return new IntMessageHandler(this);
            yield return new StringMessageHandler(this);
        }

        /// <summary>
        /// The exit.
        /// </summary>
        /// <param name="errorCode">
        /// The error code.
        /// </param>
        /// <returns>
        /// The <see cref="MessageHandlerReturnValue"/>.
        /// </returns>
        public MessageHandlerReturnValue Exit(ExitCode errorCode)
        {
            // This runs inside the window procedure, so an exception from a subscriber is logged
            // and returned as Failed rather than escaping into the message loop.
            try
            {
                var exitEventArgs = new ExitEventArgs();
                if (ExitRequest != null)
                {
                    ExitRequest(this, exitEventArgs);
                }

                // With no subscriber CancelExit stays false, so the result is Sucess.
                if (exitEventArgs.CancelExit)
                {
                    return MessageHandlerReturnValue.CancelRequested;
                }

                return MessageHandlerReturnValue.Sucess;
            }
            catch (Exception ex)
            {
                Logger.Error(Category.Generic, ex, Properties.Resources.ExitError);
                return MessageHandlerReturnValue.Failed;
            }
        }

        /// <summary>
        /// The query end session.
        /// </summary>
        /// <returns>
        /// The <see cref="MessageHandlerReturnValue"/>.
        /// </returns>
        public MessageHandlerReturnValue QueryEndSession()
        {
            // Unlike Exit, a veto here makes MessageWindow return zero to the shutdown query, so
            // the system is asked not to end the session.
            try
            {
                var exitEventArgs = new ExitEventArgs();
                if (QueryEndSessionRequest != null)
                {
                    QueryEndSessionRequest(this, exitEventArgs);
                }

                if (exitEventArgs.CancelExit)
                {
                    return MessageHandlerReturnValue.CancelRequested;
                }

                return MessageHandlerReturnValue.Sucess;
            }
            catch (Exception ex)
            {
                Logger.Error(Category.Generic, ex, Properties.Resources.ExitError);
                return MessageHandlerReturnValue.Failed;
            }
        }

        /// <summary>
        /// The user message.
        /// </summary>
        /// <param name="msg">
        /// The msg.
        /// </param>
        /// <returns>
        /// The <see cref="MessageHandlerReturnValue"/>.
        /// </returns>
        public MessageHandlerReturnValue UserMessage(int msg)
        {
            // The value comes from wParam of a WM_USER message; subscriber exceptions become
            // Failed.
            try
            {
                if (this.UserIntMessage != null)
                {
                    this.UserIntMessage(this, new IntMessageEventArgs(msg));
                }

                return MessageHandlerReturnValue.Sucess;
            }
            catch (Exception ex)
            {
                Logger.Error(Category.Generic, ex, Properties.Resources.WmUserError);
                return MessageHandlerReturnValue.Failed;
            }
        }

        /// <summary>
        /// The user message.
        /// </summary>
        /// <param name="msg">
        /// The msg.
        /// </param>
        /// <returns>
        /// The <see cref="MessageHandlerReturnValue"/>.
        /// </returns>
        public MessageHandlerReturnValue UserMessage(string msg)
        {
            try
            {
                // The string may be null if the sender passed no data.
                if (this.UserStringMessage != null)
                {
                    this.UserStringMessage(this, new StringMessageEventArgs(msg));
                }

                return MessageHandlerReturnValue.Sucess;
            }
            catch (Exception ex)
            {
                Logger.Error(Category.Generic, ex, Properties.Resources.WmCopyDataError);
                return MessageHandlerReturnValue.Failed;
            }
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // The entry is removed before the handle is destroyed, so
            // GetMessageWindowsHandlerInstance does not hand out this instance once disposal has
            // started.
            MessageWindowFactory.Remove(_view.Text);
            _messageWindow.DestroyHandle();
            _view.Close();
        }
    }
}
