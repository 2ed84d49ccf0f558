/*
 * Sends monitor control (VCP) requests from the UI to the communication channel and hands values
 * read back to event subscribers. Each request is a CommunityDataStruct of named fields sent
 * through the UI2WinformCommunication singleton. Set and monitor-change requests are sent without
 * reading a reply. GetVCP reads the reply dictionary and raises the static events. The async
 * methods contain no await, so each runs to completion before its task is returned.
 */
using DorreTia;
using DorreTia;
using DorreTia.Communication;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DDM2._0_UX
{
    public class ClassUwpVcpEngine
    {
        /// <summary>
        /// Created lazily by GetInstance with no locking, so two first calls on different threads
        /// could each create an instance.
        /// </summary>
        private static ClassUwpVcpEngine INSTANCE;

        public delegate void GetDataHandler(global::DorreTia.Monitor.VcpTypes target, int data, int max);
        public static event GetDataHandler GetVCPDataEvent;
        public delegate void GetDataWidHandler(global::DorreTia.Monitor.VcpTypes target, int data, int max, int SendID = 0, int targetMoID=-1);
        /// <summary>
        /// Raised by GetVCP only when the caller passed a SendID other than -1, so a reply can be
        /// matched to its request.
        /// </summary>
        public static event GetDataWidHandler GetVCPDataWidEvent;

        public static ClassUwpVcpEngine GetInstance()
        {
            if (INSTANCE == null)
            {
                INSTANCE = new ClassUwpVcpEngine();
            }
            return INSTANCE;
        }

        /// <summary>
        /// Returns true once the request is sent, whatever the monitor does with it; a negative
        /// index sends nothing and returns false. Fields use the same Job code 4 as GetVCP, with
        /// GETSET 1 and a SetVal field.
        /// </summary>
        public async Task<bool> SetVCP(global::DorreTia.Monitor.VcpTypes vcptype, double setval, int currMoniIdx)
        {
            bool val = false;
            Logger.LogLine(LogLevel.INFO, string.Format("[SetVCP] currMoniIdx:{0}, vcptype:{1}, SetVal:{2}", currMoniIdx, vcptype, setval));
            if (currMoniIdx >= 0)
            {
                CommunityDataStruct sendData = new CommunityDataStruct();
                UI2WinformCommunication.GetInstance().DataPackage("Job", (byte)4, ref sendData);
                UI2WinformCommunication.GetInstance().DataPackage("VCPTYPE", (byte)(int)vcptype, ref sendData);
                UI2WinformCommunication.GetInstance().DataPackage("GETSET", (byte)1, ref sendData);
                UI2WinformCommunication.GetInstance().DataPackage("MonitorID", currMoniIdx, ref sendData);
                // SetVal is truncated to an int, so 42.9 is sent as 42.
                UI2WinformCommunication.GetInstance().DataPackage("SetVal", (int)setval, ref sendData);
                UI2WinformCommunication.GetInstance().Send(sendData);
                val = true;
            }
            return val;
        }

        /// <summary>
        /// Builds the same set request as SetVCP with AddVal directly, adding the MatrixControl ID
        /// list and a fixed Retry count of 2.
        /// </summary>
        public async Task<bool> SetVCPMatrixControl(global::DorreTia.Monitor.VcpTypes vcptype, double setval, int currMoniIdx, List<int> MatrixControlID)
        {
            bool val = false;
            Logger.LogLine(LogLevel.INFO, string.Format("[SetVCPMatrixControl] currMoniIdx:{0}, vcptype:{1}, SetVal:{2}", currMoniIdx, vcptype, setval));
            if (currMoniIdx >= 0)
            {
                CommunityDataStruct sendData = new CommunityDataStruct();
                sendData.AddVal("Job", (byte)4);
                sendData.AddVal("VCPTYPE", (byte)(int)vcptype);
                sendData.AddVal("GETSET", (byte)1);
                sendData.AddVal("MonitorID", currMoniIdx);
                sendData.AddVal("SetVal", (int)setval);
                sendData.AddVal("MatrixControl", MatrixControlID);
                sendData.AddVal("Retry", 2);
                UI2WinformCommunication.GetInstance().Send(sendData);
                val = true;
            }
            return val;
        }

        /// <summary>
        /// Returns the NOW value from the reply, or -1 when the index is negative or the reply has
        /// no NOW field. NOW is returned even when the reply reports failure; only the events are
        /// held back.
        /// </summary>
        public async Task<int> GetVCP(global::DorreTia.Monitor.VcpStruct target, int currMoniIdx, int SendID = -1)
        {
            Logger.LogLine(LogLevel.INFO, string.Format("[GetVCP] currMoniIdx:{0}, vcptype:{1}", currMoniIdx, target.vcptype));
            if (currMoniIdx < 0)
                return -1;

            CommunityDataStruct sendData = new CommunityDataStruct();
            sendData.AddVal("Job", (byte)4);
            sendData.AddVal("VCPTYPE", (byte)(int)target.vcptype);
            sendData.AddVal("GETSET", (byte)0);
            sendData.AddVal("MonitorID", currMoniIdx);
            // The default of -1 doubles as the flag that suppresses GetVCPDataWidEvent.
            sendData.AddVal("SendID", SendID);
            sendData.AddVal("Retry", target.retry);
            CommunityDataStruct response = UI2WinformCommunication.GetInstance().Send(sendData);

            int val = -1;
            var values = (Dictionary<string, object>)response.Value;
            if (values.ContainsKey("NOW"))
            {
                val = Convert.ToInt32(values["NOW"]);
                // MAX is read without a key check, so a reply carrying NOW is expected to carry
                // MAX too.
                int max = Convert.ToInt32(values["MAX"]);
                bool IsSuccess = true;
                // A reply without IsSuccess is treated as a success.
                if (values.ContainsKey("IsSuccess"))
                    IsSuccess = (bool)values["IsSuccess"];
                // Anything a subscriber throws is caught here, so GetVCP still returns val.
                try
                {
                    if (IsSuccess)
                    {
                        GetVCPDataEvent?.Invoke(target.vcptype, val, max);
                        if (SendID != -1 && GetVCPDataWidEvent != null)
                            GetVCPDataWidEvent(target.vcptype, val, max, SendID, currMoniIdx);
                    }
                }
                catch
                {
                }
            }
            return val;
        }

        /// <summary>
        /// Sends Job code 14 with the monitor index; a negative index sends nothing.
        /// </summary>
        public void ChangeMonitorId(int currMoniIdx)
        {
            Logger.LogLine(LogLevel.INFO, string.Format("[ChangeMonitorId] currMoniIdx:{0}", currMoniIdx));
            if (currMoniIdx >= 0)
            {
                CommunityDataStruct data = new CommunityDataStruct();
                UI2WinformCommunication.GetInstance().DataPackage("Job", (byte)14, ref data);
                UI2WinformCommunication.GetInstance().DataPackage("MonitorID", currMoniIdx, ref data);
                UI2WinformCommunication.GetInstance().Send(data);
            }
        }
    }

}
