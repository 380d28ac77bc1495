namespace Lannetra.Components.RestartableProcessLib.native
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// The message helper.
    /// </summary>
    public class MessageHelper
    {
        /// <summary>
        ///  User Message Define
        /// </summary>
        public const int WM_USER = 0x400;

        /// <summary>
        ///  The wm copydata.
        /// </summary>
        public const int WM_COPYDATA = 0x4A;

        /// <summary>
        ///  The wm endsession.
        /// </summary>
        public const int WM_ENDSESSION = 0x16;

        /// <summary>
        ///  The wm queryendsession.
        /// </summary>
        public const int WM_QUERYENDSESSION = 0x11;

        /// <summary>
        /// The default form title.
        /// </summary>
        public const string DefaultFormTitle = "LxTestMessageHandleForm";

        /// <summary>
        /// The bring app to front.
        /// </summary>
        /// <param name="hWnd">
        /// The h wnd.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool BringAppToFront(int hWnd)
        {
            return NativeMethods.SetForegroundWindow(hWnd);
        }

        /// <summary>
        /// The send windows string message.
        /// </summary>
        /// <param name="hWnd">
        /// The h wnd.
        /// </param>
        /// <param name="wParam">
        /// The w param.
        /// </param>
        /// <param name="msg">
        /// The msg.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int SendWindowsStringMessage(int hWnd, int wParam, string msg)
        {
            int result = 0;
            // Zero or negative handles are skipped and the method returns 0 without sending
            // anything.
            if (hWnd > 0)
            {
                // The length comes from the ANSI code-page bytes because the struct marshals
                // lpData as LPStr. The extra 1 covers the terminating null: "abc" gives cbData 4.
                int len = Encoding.Default.GetBytes(msg).Length;
                COPYDATASTRUCT cds;
                // The receiving StringMessageHandler does not check dwData.
                cds.dwData = (IntPtr)100;
                cds.lpData = msg;
                cds.cbData = len + 1;
                // SendMessage blocks until the target window procedure returns, so the marshalled
                // string is still valid while the receiver reads it.
                result = NativeMethods.SendMessage(hWnd, WM_COPYDATA, wParam, ref cds);
            }

            return result;
        }

        /// <summary>
        /// The send windows message.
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
        public int SendWindowsMessage(int hWnd, int Msg, int wParam, int lParam)
        {
            int result = 0;
            if (hWnd > 0)
            {
                // Zero or negative handles are skipped and the method returns 0 without sending
                // anything.
                result = NativeMethods.SendMessage(hWnd, Msg, wParam, lParam);
            }

            return result;
        }

        /// <summary>
        /// The find window.
        /// </summary>
        /// <param name="className">
        /// The class name.
        /// </param>
        /// <param name="windowName">
        /// The window name.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int GetWindowId(string className, string windowName)
        {
            return NativeMethods.FindWindow(className, windowName);
        }

        /// <summary>
        /// The copydatastruct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct COPYDATASTRUCT
        {
            /// <summary>
            ///  The dw data.
            /// </summary>
            public IntPtr dwData;

            /// <summary>
            ///  The cb data.
            /// </summary>
            public int cbData;

            /// <summary>
            ///  The lp data.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
    }
}
