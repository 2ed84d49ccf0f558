using DorreTia.Communication;
using DorreTia.Monitor;

namespace DorreTia.Utility
{
    public static partial class MISCLibrary
    {
        /// <summary>
        /// Model names (upper case, no maker prefix) supported by the network KVM beside the
        /// supported series. The first commit names none.
        /// </summary>
        public static readonly HashSet<string> WhiteList = new HashSet<string>();

        /// <summary>
        /// True while an automatic USB switch is under way; no other is started then.
        /// </summary>
        public static bool IgnoreAutoSwitchUSB;

        public static readonly object LockAutoSwitchUSB = new object();

        /// <summary>
        /// Tells the UI a VCP value of a monitor changed: the job, the code (under "UpdateUI"),
        /// the value and its maximum.
        /// </summary>
        public static void SendTargetJobEvent(TargetJob job, VcpTypes vcptype, int value, int max)
        {
            MessageBroker.Notify(TargetJobEvent(job, vcptype, value, max));
        }

        /// <summary>
        /// The same, with whether the value is for several monitors of one model and their indexes.
        /// </summary>
        public static void SendTargetJobEvent(TargetJob job, VcpTypes vcptype, int value, int max, bool bMatrix, List<int> matrix)
        {
            CommunityDataStruct data = TargetJobEvent(job, vcptype, value, max);
            data.AddVal("Bool", bMatrix);
            data.AddVal("List", matrix);
            MessageBroker.Notify(data);
        }

        private static CommunityDataStruct TargetJobEvent(TargetJob job, VcpTypes vcptype, int value, int max)
        {
            CommunityDataStruct data = new CommunityDataStruct();
            data.AddVal("Job", job);
            data.AddVal("UpdateUI", (byte)vcptype);
            data.AddVal("NOW", value);
            data.AddVal("MAX", max);
            return data;
        }
    }
}
