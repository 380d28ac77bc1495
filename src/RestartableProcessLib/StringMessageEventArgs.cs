namespace RestartableProcessLib
{
    using System;

    /// <summary>
    /// The string message event args.
    /// </summary>
    public class StringMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringMessageEventArgs"/> class.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        internal StringMessageEventArgs(string message)
        {
            // This holds the ANSI text from WM_COPYDATA and may be null if the sender sent no
            // data.
            this.Message = message;
        }
    }
}
