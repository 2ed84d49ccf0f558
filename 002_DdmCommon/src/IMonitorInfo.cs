using System;
using DdmCommon.VCP;

namespace DdmCommon
{
    /// By default, model name and service tag are normalized to upper case

    public interface IMonitorInfo
    {
        /// <summary>
        /// Monitor position among the detected monitors.
        /// </summary>
        int Index { get; set; }
        string ModelName { get; }
        string SerialNumber { get; }
        string ServiceTag { get; }
        string DeviceName { get; }
        Capability Capability { get; set; }
        /// <summary>
        /// Monitor only supports main source
        /// </summary>
        bool LimitedSW { get; set; }
        /// <summary>
        /// Monitor support iMStream
        /// </summary>
        bool iMST { get; }
        /// <summary>
        /// Device access for this monitor, including its capability gate and error event.
        /// </summary>
        IVCP VCP { get; set; }

        /// <summary>
        /// Occurs when error happend in VCP or capability specification 
        /// </summary>
        event EventHandler<Exception> ErrorOccurred;
    }
}
