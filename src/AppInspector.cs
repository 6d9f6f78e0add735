using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace GalvoDor
{
    /// <summary>
    /// Describes the application that owns the foreground window.
    /// </summary>
    public static class AppInspector
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

        public static AppDetail GetFocusedAppDetail()
        {
            var window = GetForegroundWindow();
            GetWindowThreadProcessId(window, out uint processId);
            var title = new StringBuilder(256);
            GetWindowText(window, title, title.Capacity);

            var appDetail = new AppDetail { ProcessId = (int)processId, SubAppName = title.ToString(), Icon = SystemIcons.Application };
            try
            {
                var path = Process.GetProcessById((int)processId).MainModule.FileName;
                var info = FileVersionInfo.GetVersionInfo(path);
                appDetail.FileName = Path.GetFileName(path);
                appDetail.AppName = info.ProductName;
                appDetail.FileDescription = info.FileDescription;
                appDetail.Version = info.ProductVersion;
                appDetail.Icon = Icon.ExtractAssociatedIcon(path) ?? appDetail.Icon;
            }
            catch (Win32Exception)
            {
                // An elevated or protected process does not let its modules be read: it stays
                // unknown and gets the generic icon.
            }
            return appDetail;
        }
    }
}
