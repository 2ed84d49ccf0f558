using System;
using System.Collections.Generic;

using DdmCommon;
using static DdmCommon.Constants;
using DorreTia;

namespace DdmCommon
{
    /// <summary>
    /// Consolidate IMonitorInfo
    /// </summary>
    public interface IMonitorInfoHelper
    {
        /// <summary>
        /// Returns info only for monitors on the supported list.
        /// </summary>
        List<MonitorInfo> GetSupportedMonitorInfo();
        /// <summary>
        /// Replaces the list that supported monitors are matched against.
        /// </summary>
        void UpdateSupportedMonitorList(List<string> monitors);

        List<string> GetAllSupportedDeviceID();

        /// <summary>
        /// Occurs when Monitor Info changes, for example, new monitor detected
        /// </summary>
        event EventHandler<IDdmNotification> DisplaySettingsChanged;
        event EventHandler<IDdmNotification> MonitorPlugDetected;
    }
}
