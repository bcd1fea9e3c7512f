/*
 * Keeps one copy of the application running per machine through a named mutex built from the
 * assembly's GUID. The first instance creates and owns the mutex, runs the main form while holding
 * it, and releases it when the form closes. A later instance finds the mutex taken, so it finds
 * the earlier process by executable path and brings its main window to the front.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace GaldaRex.Valridor
{
    public class SingleApplication
    {
        public static bool Run(Form frmMain)
        {
            // The assembly must carry a GuidAttribute, otherwise GetValue(0) throws on the empty
            // array.
            string guid = ((GuidAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false).GetValue(0)).Value;
            // The Global prefix makes the mutex visible across sessions; doubled braces give
            // literal braces around the GUID.
            var mutexId = string.Format("Global\\{{{0}}}", guid);
            bool createdNew = false;
            // createdNew is true only when this call created the mutex, and only then does this
            // instance own it.
            using (var mutex = new Mutex(true, mutexId, out createdNew))
            {
                if (createdNew)
                {
                    Application.Run(frmMain);
                    mutex.ReleaseMutex();
                }
                else
                {
                    SwitchToCurrentInstance();
                }
                // True means this instance ran the form; false means it handed off to the earlier
                // one.
                return createdNew;
            }
        }

        private static IntPtr GetCurrentInstanceWindowHandle()
        {
            IntPtr hWnd = IntPtr.Zero;
            Process process = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(process.ProcessName);

            foreach (Process otherProcess in processes)
            {
                if (otherProcess.Id != process.Id)
                {
                    // Matching the executable path rules out unrelated processes that happen to
                    // share the name. A process of another user or an elevated one denies access
                    // to its main module and is passed over.
                    string fileName;
                    try
                    {
                        fileName = otherProcess.MainModule.FileName;
                    }
                    catch (Win32Exception)
                    {
                        continue;
                    }
                    if (fileName == process.MainModule.FileName)
                    {
                        // Processes without a main window yet are skipped, and the first match
                        // wins.
                        if (otherProcess.MainWindowHandle != IntPtr.Zero)
                        {
                            hWnd = otherProcess.MainWindowHandle;
                            break;
                        }
                    }
                }
            }
            return hWnd;
        }

        private static void SwitchToCurrentInstance()
        {
            IntPtr hWnd = SingleApplication.GetCurrentInstanceWindowHandle();

            if (hWnd != IntPtr.Zero)
            {
                // A minimized window is restored first so bringing it forward actually shows it.
                if (User32Dll.IsIconic(hWnd) != 0)
                {
                    User32Dll.ShowWindow(hWnd, ShowCommands.SW_RESTORE);
                }
                User32Dll.SetForegroundWindow(hWnd);
            }
        }

    }

}
