namespace RestartableProcessLib.Impl
{
    /// <summary>
    /// The message handler return value.
    /// </summary>
    public enum MessageHandlerReturnValue
    {
        /// <summary>
        /// The sucess.
        /// </summary>
        Sucess,

        /// <summary>
        /// The failed.
        /// </summary>
        Failed,

        /// <summary>
        /// The cancel requested.
        /// </summary>
        CancelRequested
    }
}
