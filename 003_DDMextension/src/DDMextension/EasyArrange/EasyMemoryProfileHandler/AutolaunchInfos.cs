/*
 * Pairs a MonitorInfo with a ClassEAProfileInfo so the two travel as one value; the constructor
 * fills both properties.
 */
using DorreTia.Monitor;
using DorreTia.Utility;

namespace DDMextension.EasyArrange.EasyMemoryProfileHandler
{

    internal class AutolaunchInfos
    {
        public MonitorInfo monitorInfo { get; set; }

        public ClassEAProfileInfo ProfileInfo { get; set; }

        public AutolaunchInfos(MonitorInfo info, ClassEAProfileInfo profile)
        {
            monitorInfo = info;
            ProfileInfo = profile;
        }
    }
}
