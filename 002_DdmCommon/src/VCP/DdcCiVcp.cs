using DdmCommon.Exceptions;

namespace DdmCommon.VCP
{
    /// <summary>
    /// The monitor itself as a VCP source: reads and writes the codes of one physical monitor
    /// over DDC/CI, through the dxva2 calls that IMonitorUtilities wraps. A failed exchange
    /// returns false and raises ErrorOccurred.
    /// </summary>
    public class DdcCiVcp : VCP
    {
        private readonly IMonitorUtilities _monitorUtilities;
        private readonly nint _hMonitor;
        private readonly int _physicalIndex;

        /// <param name="hMonitor">The logical monitor the physical one belongs to.</param>
        /// <param name="physicalIndex">The physical monitor's position under hMonitor.</param>
        public DdcCiVcp(IMonitorUtilities monitorUtilities, nint hMonitor, int physicalIndex, Capability capability)
            : base(capability)
        {
            _monitorUtilities = monitorUtilities;
            _hMonitor = hMonitor;
            _physicalIndex = physicalIndex;
        }

        protected override (bool success, int value) GetValueImpl(byte code)
        {
            (bool success, int value) = _monitorUtilities.GetVcpValue(_hMonitor, _physicalIndex, code);
            if (!success)
                OnErrorOccurred(new NoApiResponse());
            return (success, value);
        }

        protected override bool SetValueImpl(byte code, int value)
        {
            bool success = _monitorUtilities.SetVcpValue(_hMonitor, _physicalIndex, code, value);
            if (!success)
                OnErrorOccurred(new NoApiResponse());
            return success;
        }
    }
}
