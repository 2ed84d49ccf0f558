using System.Windows.Forms;
using ShareMouseUtility.KVM;
using VelbeBex.Keyboard;
using VelbeBex.Mouse;

namespace VelbeBex.Service
{
    /// <summary>
    /// Hidden window that owns the input hooks: once it has a handle it sets the keyboard and
    /// mouse hooks and takes the raw mouse input (WM_INPUT), and closing it undoes all three. The
    /// hooks run on the thread that shows it, which must pump messages.
    /// </summary>
    class SystemMouseKeyboardHooker : Form
    {
        private readonly LocalKeyboardHooker _keyboardHooker;
        private readonly LocalMouseHooker _mouseHooker;
        private readonly RawMouseHooker _rawMouseHooker;

        public SystemMouseKeyboardHooker(LocalKeyboardHooker keyboardHooker, LocalMouseHooker mouseHooker, RawMouseHooker rawMouseHooker)
        {
            _keyboardHooker = keyboardHooker;
            _mouseHooker = mouseHooker;
            _rawMouseHooker = rawMouseHooker;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new System.Drawing.Size(1, 1);
            Opacity = 0;
        }

        protected override bool ShowWithoutActivation => true;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            _keyboardHooker.SetHook();
            _mouseHooker.SetHook();
            _rawMouseHooker.Register(Handle);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            _rawMouseHooker.Unregister();
            _mouseHooker.UnHook();
            _keyboardHooker.UnHook();
            base.OnHandleDestroyed(e);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == RawMouseHooker.WM_INPUT)
            {
                _rawMouseHooker.Process(m.LParam);
            }
            base.WndProc(ref m);
        }
    }
}
