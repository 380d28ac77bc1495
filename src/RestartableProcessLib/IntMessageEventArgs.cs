namespace RestartableProcessLib
{
    using System;

    /// <summary>
    /// The int message event args.
    /// </summary>
    public class IntMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the message.
        /// </summary>
        public int Message { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntMessageEventArgs"/> class.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        internal IntMessageEventArgs(int message)
        {
            // The value is the wParam of the WM_USER message, cut to 32 bits.
            this.Message = message;
        }
    }
}
