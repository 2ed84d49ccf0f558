using System.Windows.Forms;
using App.Cluster;
using VelbeBex.Common.Proto;

namespace VelbeBex.Keyboard
{
    /// <summary>
    /// While another machine is active, every key is sent there and swallowed here.
    /// </summary>
    class LocalKeyboardHandler
    {
        private readonly IClusterOperations _core;
        private volatile bool _redirect;

        public LocalKeyboardHandler(IClusterOperations core)
        {
            _core = core;
        }

        public void EnableRedirect()
        {
            _redirect = true;
        }

        public void DisableRedirect()
        {
            _redirect = false;
        }

        /// <summary>
        /// True swallows the key.
        /// </summary>
        public bool OnKeyEvent(CommandKeyboard.Types.SubType type, Keys key)
        {
            if (!_redirect)
            {
                return false;
            }
            _core.SendKeyboardCommand(type, key);
            return true;
        }
    }
}
