/*
 * Pairs a monitor's MonitorInfo with a service tag; both start null.
 */
using DorreTia;
using DorreTia.Monitor;

namespace DDM2._0_UX.DorreTia.Utility.MMS
{
    public class MMSImportMonitor
    {
        public MonitorInfo info = null;
        public string serviceTag = null;
    }
}
