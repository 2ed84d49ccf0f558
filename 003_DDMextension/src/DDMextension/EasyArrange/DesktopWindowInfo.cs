/*
 * Records one desktop window's handle, executable path, process name, process id and title as
 * settable properties.
 */
using System;

namespace DDMExtension.EasyArrange
{
    public class DesktopWindowInfo
    {
        public nint hWnd { get;set; }
        public string exePath { get; set; }
        public string processName { get; set; }
        public int processId { get; set; }
        public string title { get; set; }
        /// <summary>
        /// The title argument comes before the process name, unlike the property order. IntPtr and
        /// nint are one type, so hWnd keeps the handle unchanged.
        /// </summary>
        public DesktopWindowInfo(IntPtr hWnd, string exePath, string title, string processName, int processId) {
            this.hWnd = hWnd;
            this.exePath = exePath;
            this.title = title;
            this.processName = processName;
            this.processId = processId;
        }
    }
}
