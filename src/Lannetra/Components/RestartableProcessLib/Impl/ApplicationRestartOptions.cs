namespace Lannetra.Components.RestartableProcessLib.Impl
{
    using Lannetra.Components.RestartableProcessLib.native;
    using Hmg.Core.Diagnostics.Logging;
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The application restart options.
    /// </summary>
    internal static class ApplicationRestartOptions
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The register application for restart.
        /// </summary>
        /// <param name="restartParameter">
        /// The restart parameter.
        /// </param>
        /// <param name="restartOnCrash">
        /// The restart On Crash.
        /// </param>
        internal static void RegisterApplicationForRestart(string restartParameter, bool restartOnCrash)
        {
            // By default there is no restart after a crash, a hang or a reboot, so only restarts
            // for an update remain. Setting restartOnCrash clears every restriction.
            NativeMethods.RestartFlags restartFlags = NativeMethods.RestartFlags.RESTART_NO_CRASH | NativeMethods.RestartFlags.RESTART_NO_HANG | NativeMethods.RestartFlags.RESTART_NO_REBOOT;
            if (restartOnCrash)
            {
                restartFlags = NativeMethods.RestartFlags.NONE;
            }

            // The return code is not checked; a failed registration is silent.
            NativeMethods.RegisterApplicationRestart(restartParameter, restartFlags);
        }

        /// <summary>
        /// The get restart settings.
        /// </summary>
        /// <returns>
        /// The System.Tuple`3[System.String -&gt; restartCommandParameter, System.UInt32 -&gt; restartCommandLineLength, System.UInt32 -&gt; restartFlags].<br/> </returns>
        internal static Tuple<string, uint, uint> GetRestartSettings()
        {
            Tuple<string, uint, uint> res = null;
            IntPtr strPtr = IntPtr.Zero;
            try
            {
                uint length = 0;
                uint flags = 0;
                // The first call passes a null buffer to get the needed length, counted in
                // characters, in length.
                var hr = NativeMethods.GetApplicationRestartSettings(
                    Process.GetCurrentProcess().Handle,
                    IntPtr.Zero,
                    ref length,
                    out flags);

                // If nothing is registered the first call fails; nothing is read and null is
                // returned.
                if (hr < 0)
                {
                    return res;
                }

                // length counts UTF-16 characters, so the byte size is length times two.
                strPtr = Marshal.AllocHGlobal((int)length * sizeof(char));
                hr = NativeMethods.GetApplicationRestartSettings(
                    Process.GetCurrentProcess().Handle,
                    strPtr,
                    ref length,
                    out flags);

                // A failed second call leaves the buffer unwritten, so it is not read.
                if (hr < 0)
                {
                    return res;
                }

                // This reads up to the first null terminator, so the string does not depend on
                // length.
                var cmdLine = Marshal.PtrToStringUni(strPtr);

                res = new Tuple<string, uint, uint>(cmdLine, length, flags);
            }
            finally
            {
                // The finally block frees the buffer even when a call throws; res stays null in
                // that case.
                if (strPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(strPtr);
                }
            }

            return res;
        }
    }
}
