/*
 * Describes one detected monitor: its position index, identity strings, capability set,
 * KVM-related flags and an optional VCP channel. Both parameterised constructors chain to the
 * default constructor, so every field starts from the same defaults before being overwritten, and
 * subclasses report failures through the ErrorOccurred event.
 */
using DdmCommon.VCP;

namespace DdmCommon
{
    public class MonitorInfo : IMonitorInfo
    {
        public int Index { get; set; }
    
        public string ModelName { get; protected set; }

        public string SerialNumber { get; protected set; }

        public string ServiceTag { get; protected set; }

        public string DeviceName { get; protected set; }

        public Capability Capability { get; set; }

        public bool LimitedSW { get; set; }

        public bool iMST { get; protected set; }

        public IVCP VCP { get; set; }

        public bool NetworkKVMSupported { get; protected set; }

        public MonitorInfo()
        {
            // -1 marks a monitor with no index assigned yet; MonitorInfoHelper numbers kept
            // monitors from 0.
            Index = -1;
            ModelName = "";
            SerialNumber = "";
            ServiceTag = "";
            DeviceName = "";
            Capability = new Capability();
            LimitedSW = true;       // Default is enable software KVM
            iMST = false;           // Regular (from EDID reading) monitors
            this.VCP = null;        // The 'MonitorInfo' create by default constructor is new device plugged later
        }

        public MonitorInfo(string modelName, string serialNo, string serviceTag, string deviceName):this()
        {
            ModelName = modelName;
            SerialNumber = serialNo;
            ServiceTag = serviceTag;
            DeviceName = deviceName;
        }

        public MonitorInfo(IMonitorInfo monitorInfo):this()
        {
            // A null source leaves the object with the chained constructor's defaults instead of
            // throwing.
            if (monitorInfo == null)
                return;

            Index = monitorInfo.Index;
            ModelName = monitorInfo.ModelName;
            SerialNumber = monitorInfo.SerialNumber;
            ServiceTag = monitorInfo.ServiceTag;
            DeviceName = monitorInfo.DeviceName;
            // The copy gets a new Capability object built from the source's; VCP is not copied and
            // stays null.
            Capability = new Capability(monitorInfo.Capability);
            LimitedSW = monitorInfo.LimitedSW;
            iMST = monitorInfo.iMST;
        }

        /// <summary>
        /// Protected, so only this class and subclasses raise ErrorOccurred; with no subscribers
        /// the exception is dropped.
        /// </summary>
        protected void OnErrorOccurred(Exception ex)
        {
            ErrorOccurred?.Invoke(this, ex);
        }

        public event EventHandler<Exception>? ErrorOccurred;
    }
}
