using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using App.Connection;
using Google.Protobuf;
using ShareMouseUtility;
using ShareMouseUtility.Pipe;
using ShareMouseUtility.Security;
using VelbeBex.Common.Proto;
using VelbeBex.Utils;

namespace ShareMouseCore
{
    /// <summary>
    /// The logon screen's input, handed to the network KVM's service: the mouse and keyboard of
    /// the logon desktop (low-level hooks) go as cluster commands (CommandMouse, CommandKeyboard,
    /// base64 of their bytes) through the service's pipe for this program, after the handshake
    /// the pipe asks (the hash of the program's install folder, name and process id).
    /// </summary>
    internal class MouseHandler
    {
        private const string SERVICE_PROCESS = "TorritixDisplayManagerNetworkKVMService";

        private readonly IKeyManagement _keyManagement;
        private readonly KeyMapper _keyMapper = new KeyMapper();
        private readonly object _lock = new object();
        private PipeClient _pipe;
        private string _pipeName;
        private Hooker _mouseHooker;
        private Hooker _keyboardHooker;
        private int _lastX, _lastY;
        private bool _hasLast;

        public MouseHandler(IKeyManagement keyManagement)
        {
            _keyManagement = keyManagement;
        }

        /// <summary>
        /// Links to the service's pipe named pipeName and hooks the desktop's input (on the
        /// calling thread, which must pump messages).
        /// </summary>
        public void Start(string pipeName)
        {
            _pipeName = pipeName;
            Connect();
            _mouseHooker ??= new Hooker(14, OnMouse);
            _keyboardHooker ??= new Hooker(13, OnKeyboard);
            _mouseHooker.SetHook();
            _keyboardHooker.SetHook();
        }

        public void Stop()
        {
            _mouseHooker?.UnHook();
            _keyboardHooker?.UnHook();
            lock (_lock)
            {
                _pipe?.Stop();
                _pipe = null;
            }
        }

        /// <summary>
        /// New keys: the link to the service is made again, so it goes on with them.
        /// </summary>
        public void OnKeysRenewed(object sender, DateTime validTime)
        {
            DorreTia.Logger.LogLine(DorreTia.LogLevel.Info, $"Skvm(logon) keys renewed, valid until {validTime}");
            Connect();
        }

        private void Connect()
        {
            lock (_lock)
            {
                _pipe?.Stop();
                _pipe = null;
                var service = ProcessUtility.FindProcessesByName(SERVICE_PROCESS, 0);
                if (service.Length == 0)
                {
                    DorreTia.Logger.LogLine(DorreTia.LogLevel.Info, "Skvm(logon) the service is not running");
                    return;
                }
                _pipe = new PipeClient(_pipeName, service[0].Id);
                _pipe.Start();
                var self = Process.GetCurrentProcess();
                string installPath = System.IO.Path.Combine(BinaryCheckHelper.GetRegInstallPath(), PipeValidator.WinLogonDir).ToLower();
                _pipe.Send(PipeValidator.SHA256Hash(installPath.Trim() + self.ProcessName + self.Id));
            }
        }

        private void Send(BaseClusterCommand command)
        {
            lock (_lock)
            {
                _pipe?.Send(Convert.ToBase64String(command.ToByteArray()));
            }
        }

        /// <summary>
        /// MSLLHOOKSTRUCT: pt.x, pt.y, mouseData (wheel delta in its high word), flags.
        /// </summary>
        private bool OnMouse(int message, nint data)
        {
            int x = Marshal.ReadInt32(data), y = Marshal.ReadInt32(data, 4);
            var mouse = new CommandMouse();
            switch (message)
            {
                case 0x200:
                    mouse.Type = CommandMouse.Types.SubType.Move;
                    mouse.Dx = _hasLast ? x - _lastX : 0;
                    mouse.Dy = _hasLast ? y - _lastY : 0;
                    break;
                case 0x201: mouse.Type = CommandMouse.Types.SubType.LeftDown; break;
                case 0x202: mouse.Type = CommandMouse.Types.SubType.LeftUp; break;
                case 0x204: mouse.Type = CommandMouse.Types.SubType.RightDown; break;
                case 0x205: mouse.Type = CommandMouse.Types.SubType.RightUp; break;
                case 0x207: mouse.Type = CommandMouse.Types.SubType.MiddleDown; break;
                case 0x208: mouse.Type = CommandMouse.Types.SubType.MiddleUp; break;
                case 0x20A:
                    mouse.Type = CommandMouse.Types.SubType.Wheel;
                    mouse.Delta = (short)(Marshal.ReadInt32(data, 8) >> 16);
                    break;
                default:
                    return false;
            }
            (_lastX, _lastY, _hasLast) = (x, y, true);
            Send(new BaseClusterCommand { Type = BaseClusterCommand.Types.Type.Mouse, Mouse = mouse });
            return false;
        }

        /// <summary>
        /// KBDLLHOOKSTRUCT: vkCode first; key up is WM_KEYUP or WM_SYSKEYUP.
        /// </summary>
        private bool OnKeyboard(int message, nint data)
        {
            var key = _keyMapper.ToVirtualKey((System.Windows.Forms.Keys)Marshal.ReadInt32(data));
            if (key == VirtualKey.InvalidKey)
                return false;
            bool up = message == 0x101 || message == 0x105;
            Send(new BaseClusterCommand
            {
                Type = BaseClusterCommand.Types.Type.Keyboard,
                Keyboard = new CommandKeyboard { Type = up ? CommandKeyboard.Types.SubType.Keyup : CommandKeyboard.Types.SubType.Keydown, VkCode = key },
            });
            return false;
        }

        private class Hooker : LowLevelHooker
        {
            private readonly Func<int, nint, bool> _onEvent;

            public Hooker(int hookType, Func<int, nint, bool> onEvent) : base(hookType)
            {
                _onEvent = onEvent;
            }

            protected override bool OnEvent(int message, nint data) => _onEvent(message, data);
        }
    }
}
