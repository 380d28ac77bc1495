namespace RestartableProcessLib
{
    using System;

    /// <summary>
    /// The exit event args.
    /// </summary>
    public class ExitEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether cancel exit.
        /// </summary>
        public bool CancelExit { get; set; }
    }
}
