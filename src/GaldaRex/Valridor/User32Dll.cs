using System;
using System.Runtime.InteropServices;

namespace GaldaRex.Valridor
{
    /// <summary>
    /// The functions of user32.dll that SingleApplication uses to bring a window forward.
    /// </summary>
    internal static class User32Dll
    {
        [DllImport("user32.dll")]
        public static extern int IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ShowWindow(IntPtr hWnd, ShowCommands nCmdShow);

        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(IntPtr hWnd);
    }
}
