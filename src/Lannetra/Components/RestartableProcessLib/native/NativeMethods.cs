namespace Lannetra.Components.RestartableProcessLib.native
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The native methods.
    /// </summary>
    internal class NativeMethods
    {
        /// <summary>
        /// Flags used as second argument for RegisterApplicationRestart method
        /// </summary>
        [Flags]
        public enum RestartFlags
        {
            /// <summary>No restriction; the application is restarted in every case.</summary>
            NONE = 0,

            /// <summary>The application is NOT to be restarted if it is terminated due to an unhandled exception.</summary>
            RESTART_NO_CRASH = 0x1,

            /// <summary>The application is NOT to be restarted if it is terminated because it stops responding.</summary>
            RESTART_NO_HANG = 0x2,

            /// <summary>The application is NOT to be restarted if it is terminated due to the installation of an update.</summary>
            RESTART_NO_PATCH = 0x4,

            /// <summary>The application is NOT to be restarted if the system is restarted for any reason.</summary>
            RESTART_NO_REBOOT = 0x8,
        }

        /// <summary>
        /// The find window.
        /// </summary>
        /// <param name="lpClassName">
        /// The lp class name.
        /// </param>
        /// <param name="lpWindowName">
        /// The lp window name.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        internal static extern int FindWindow(
            String lpClassName,
            String lpWindowName);

        /// <summary>
        /// The send message.
        /// </summary>
        /// <param name="hWnd">
        /// The h wnd.
        /// </param>
        /// <param name="Msg">
        /// The msg.
        /// </param>
        /// <param name="wParam">
        /// The w param.
        /// </param>
        /// <param name="lParam">
        /// The l param.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        [DllImport("User32.dll")]
        internal static extern int SendMessage(
            int hWnd,
            int Msg,
            int wParam,
            ref MessageHelper.COPYDATASTRUCT lParam);

        /// <summary>
        /// The post message.
        /// </summary>
        /// <param name="hWnd">
        /// The h wnd.
        /// </param>
        /// <param name="Msg">
        /// The msg.
        /// </param>
        /// <param name="wParam">
        /// The w param.
        /// </param>
        /// <param name="lParam">
        /// The l param.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        [DllImport("User32.dll")]
        internal static extern int PostMessage(
            int hWnd,
            int Msg,
            int wParam,
            ref MessageHelper.COPYDATASTRUCT lParam);

        /// <summary>
        /// The send message.
        /// </summary>
        /// <param name="hWnd">
        /// The h wnd.
        /// </param>
        /// <param name="Msg">
        /// The msg.
        /// </param>
        /// <param name="wParam">
        /// The w param.
        /// </param>
        /// <param name="lParam">
        /// The l param.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        [DllImport("User32.dll")]
        internal static extern int SendMessage(
            int hWnd,
            int Msg,
            int wParam,
            int lParam);

        /// <summary>
        /// The set foreground window.
        /// </summary>
        /// <param name="hWnd">
        /// The h wnd.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        [DllImport("User32.dll")]
        internal static extern bool SetForegroundWindow(
            int hWnd);

        /// <summary>
        /// The post message.
        /// </summary>
        /// <param name="hWnd">
        /// The h wnd.
        /// </param>
        /// <param name="Msg">
        /// The msg.
        /// </param>
        /// <param name="wParam">
        /// The w param.
        /// </param>
        /// <param name="lParam">
        /// The l param.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        [DllImport("User32.dll")]
        internal static extern int PostMessage(
            int hWnd,
            int Msg,
            int wParam,
            int lParam);

        /// <summary>
        /// The register application restart.
        /// </summary>
        /// <param name="pszCommandline">
        /// The psz commandline.
        /// </param>
        /// <param name="dwFlags">
        /// The dw flags.
        /// </param>
        /// <returns>
        /// The <see cref="uint"/>.
        /// </returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern uint RegisterApplicationRestart([MarshalAs(UnmanagedType.LPWStr)] string pszCommandline, RestartFlags dwFlags);

        /// <summary>
        /// The get application restart settings.
        /// </summary>
        /// <param name="process">
        /// The process.
        /// </param>
        /// <param name="commandLine">
        /// The command line.
        /// </param>
        /// <param name="size">
        /// The size.
        /// </param>
        /// <param name="flags">
        /// The flags.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        [DllImport("KERNEL32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern Int32 GetApplicationRestartSettings(
            IntPtr process,
            IntPtr commandLine,
            ref uint size,
            out uint flags);
    }
}
