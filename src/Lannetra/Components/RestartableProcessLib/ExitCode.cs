namespace Lannetra.Components.RestartableProcessLib
{
    /// <summary>
    /// The exit code.
    /// </summary>
    public enum ExitCode
    {
        /// <summary>
        /// The normal exit.
        /// </summary>
        NormalExit = 0
    }
}
