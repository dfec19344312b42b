using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
namespace QCNet
{
    /// <summary>
    /// Raises the main window of another running process to the top of the z-order without moving
    /// or resizing it.
    /// </summary>
    public class MoveToForeground
    {
        // constants used for setting the z-order of a window
        private const int SWP_NOMOVE = 0X2;
        /// <summary>
        /// The flags are distinct bits, so adding them equals OR-ing them: 0x2 + 0x1 + 0x40 = 0x43.
        /// </summary>
        private const int SWP_NOSIZE = 1;
        private const int SWP_SHOWWINDOW = 0x0040;
        private const int SWP_NOACTIVATE = 0x0010;
        private const int HWND_BOTTOM = 1;
        private const int HWND_TOP = 0;
        // function decleration
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetActiveWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowPos(IntPtr hWnd,
            int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);
        /// <summary>
        /// Only the first process with that name is handled, through its own main window handle;
        /// a process without a main window gives a zero handle and nothing moves.
        /// </summary>
        public static void DoOnProcess(string processName)
        {
            // get all the process which have been specified by name  
            var processes = Process.GetProcessesByName(processName);
            // if we found one or more processes then handle only the first one 
            if (processes.Length > 0)
            {
                var proc = processes[0];
                // get the main window handle 
                var mainWindowHandle = proc.MainWindowHandle;
                // move the window which belong to that process
                // on top of all window on the desktop 
                SetWindowPos(mainWindowHandle, HWND_TOP, 0, 0,0, 0, SWP_NOMOVE + SWP_NOSIZE + SWP_SHOWWINDOW);
            }
            foreach (var process in processes) process.Dispose();
        }

        /// <summary>
        /// Same steps as DoOnProcess, with the process name fixed to "MRunRes".
        /// </summary>
        public static void PutMRunResOnTopOfMMain5()
        {
            // get all the process which have been specified by name  
            var processes = Process.GetProcessesByName("MRunRes");
            // if we found one or more processes then handle only the first one 
            if (processes.Length > 0)
            {
                var proc = processes[0];
                // get the main window handle 
                var mainWindowHandle = proc.MainWindowHandle;
                // move the window which belong to that process
                // on top of all window on the desktop 
                SetWindowPos(mainWindowHandle, HWND_TOP, 0, 0, 0, 0, SWP_NOMOVE + SWP_NOSIZE + SWP_SHOWWINDOW);
            }
            foreach (var process in processes) process.Dispose();
        }
    }
}
