using DorreTia.Communication;
using DorreTia.Monitor;

namespace DorreTia.Utility
{
    /// <summary>
    /// Writes a VCP value to a monitor, trying again while the monitor refuses it; with an
    /// expected value, until the monitor reads back that value. Each write's end is told to
    /// onDelegate (job fwUpdateCompleted, param1 1 on success, param2 the code, obj the monitor).
    /// </summary>
    public class VCPSetAndVerifyService
    {
        public delegate object OnDelegateHandler(MessageObject mo);
        public event OnDelegateHandler onDelegate;

        /// <summary>The tries of one write, and the wait before each read back or new try.</summary>
        public int Tries { get; set; } = 3;
        public int WaitMilliseconds { get; set; } = 500;

        public bool VCPSet(MonitorInfo info, VcpTypes vcptype, int value)
        {
            return Set(info, vcptype, value, null);
        }

        public bool VCPSet(MonitorInfo info, VcpTypes vcptype, int value, int expected)
        {
            return Set(info, vcptype, value, expected);
        }

        private bool Set(MonitorInfo info, VcpTypes vcptype, int value, int? expected)
        {
            bool ok = false;
            for (int attempt = 0; attempt < Tries && !ok; attempt++)
            {
                if (attempt > 0)
                    Thread.Sleep(WaitMilliseconds);
                if (!CLI.SetVCP(info, vcptype, value))
                    continue;
                if (expected == null)
                {
                    ok = true;
                    continue;
                }
                Thread.Sleep(WaitMilliseconds);
                int now = 0, max = 0;
                ok = CLI.GetVCP(info, vcptype, ref now, ref max) && now == expected.Value;
            }
            Logger.LogLine(LogLevel.DDCCI_RW, $"[VCPSetAndVerifyService] {info?.name} {(byte)vcptype:X2}={value} ok={ok}");
            onDelegate?.Invoke(new MessageObject { job = TargetJob.fwUpdateCompleted, param1 = ok ? 1 : 0, param2 = (byte)vcptype, obj = info });
            return ok;
        }
    }
}
