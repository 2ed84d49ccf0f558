using System;
using System.Collections.Generic;
using Microsoft.Win32;
using DorreTia;

namespace DdmCommon
{
    /// 
    /// Query monitor capability and functions using monitor configuration API
    /// <see cref="https://docs.microsoft.com/en-us/windows/win32/monitor/monitor-configuration-functions"/>
    /// Provide wrappers/helpers for API calls

    public interface IMonitorUtilities
    {
        /// <summary>
        /// Handles are native pointer-sized values used by the monitor configuration API.
        /// </summary>
        List<nint> GetLogicalMonitorHandles();
        string GetDeviceName(nint hMonitor);
        uint GetPhysicalMonitorCount(nint hMonitor);
        List<string> GetCapabilityStrings(nint hMonitor);
        /// <summary>
        /// Read and write a VCP code of one physical monitor (by its position under hMonitor).
        /// </summary>
        (bool success, int value) GetVcpValue(nint hMonitor, int physicalIndex, byte code);
        bool SetVcpValue(nint hMonitor, int physicalIndex, byte code, int value);
        List<string> GetDeviceIDs(nint hMonitor);
        List<string> GetModelNames(nint hMonitor);
        string GetModelName(string deviceID);
        List<string> GetSerialNums(nint hMonitor);
        string GetSerialNum(string deviceID);
        List<string> GetServiceTags(nint hMonitor);
        string GetServiceTag(string deviceId);
        /// <summary>
        /// Checks whether the device ID belongs to a Torritix monitor.
        /// </summary>
        bool IsTorritixMonitor(string deviceId);
        /// <summary>
        /// From GetCapabilityStrings() 
        /// </summary>
        Dictionary<int, List<int>> ParseCapabilityStringVcp(string capabilityString);
        string RemovePrefix(string input, string prefix);
        List<ScreenInfo> GetAllScreenInfo();
        /// <summary>
        /// These compare two snapshots of screens, for example before and after a display change.
        /// </summary>
        bool AreSameScreens(List<ScreenInfo> screenInfos1, List<ScreenInfo> screenInfos2);
        bool AreSameScreenPositions(List<ScreenInfo> screenInfos1, List<ScreenInfo> screenInfos2);
        bool AreSameScreenResolutions(List<ScreenInfo> screenInfos1, List<ScreenInfo> screenInfos2);
    }
}
