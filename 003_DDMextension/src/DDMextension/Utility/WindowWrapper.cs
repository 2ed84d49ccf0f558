/*
 * Adapts a raw window handle, or the handle WindowInteropHelper reports for a WPF Window, to
 * WinForms' IWin32Window, so APIs that expect an owner window can use it.
 */
using System.Windows.Forms;

namespace DDMextension.Utility
{
    public class WindowWrapper : IWin32Window
    {
        private System.IntPtr _hwnd;

        // 构造函数：接收已有的窗口句柄
        public WindowWrapper(System.IntPtr handle)
        {
            _hwnd = handle;
        }

        // 构造函数：接收 WPF 的窗口对象（假设传入的是 System.Windows.Window 类型）
        public WindowWrapper(System.Windows.Window window)
        {
            // 通过 WindowInteropHelper 获取窗口句柄
            _hwnd = new System.Windows.Interop.WindowInteropHelper(window).Handle;
        }

        // 实现接口的属性，返回窗口句柄
        public System.IntPtr Handle => _hwnd;
    }
}
