namespace Lannetra.Components.RestartableProcessLib.impl
{
    using global::RestartableProcessLib.Impl;
    using System.Windows.Forms;

    /// <summary>
    /// The WindowsMessageHandler InterFace
    /// </summary>
    public interface IWindowsMessageHandler
    {
        /// <summary>
        /// The handle message.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <returns>
        /// The <see cref="MessageHandlerReturnValue"/>.
        /// </returns>
        MessageHandlerReturnValue HandleMessage(ref Message message);
    }
}
