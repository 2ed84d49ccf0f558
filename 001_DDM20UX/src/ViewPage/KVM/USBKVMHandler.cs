using System.Collections.Generic;
using DDMExtension.Utility;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;

namespace DDM2._0_UX.ViewPage.KVM
{
    /// <summary>
    /// Writes the USB KVM setting to the monitor when the wizard finishes (KVMPage's
    /// SetSetting2Monitor): each PC's USB upstream port into the USB association of its input
    /// (0xE7), the layout (0xE9), and the PCs' inputs: the first in the main window (0x60) and
    /// the others in the layout's other windows (0xE8), or the chosen PC's input in a single
    /// layout. It asks its host for the setting (GetData 0) and tells it to read the monitor
    /// again (UpdateVcpValue).
    /// </summary>
    public class USBKVMHandler
    {
        public delegate object onDelegateHandler(MessageObject mo);
        public event onDelegateHandler onDelegate;

        public void StartSetKVMSetting2Monitor()
        {
            MonitorInfo info = MISCEX.GetMonitorInfo();
            KVMSetting setting = onDelegate?.Invoke(new MessageObject { job = TargetJob.GetData, param1 = 0 }) as KVMSetting;
            if (info == null || setting == null || setting.PCList.Count == 0)
                return;

            Dictionary<int, USBUpstreamPort> ports = new Dictionary<int, USBUpstreamPort>();
            foreach (KVMPCParam pc in setting.PCList)
                ports[pc.inputId] = pc.usbUpStreamPort;
            int e7 = 0, max = 0;
            if (info.CapsDataMap.ContainsKey("E7") && MISCEX.GetVCP(info, VcpTypes.USBUpStreamAssociationToInput, ref e7, ref max))
                MISCEX.SetVCP(info, VcpTypes.USBUpStreamAssociationToInput, E7Value(e7, MISCLibrary.parseSupportInputList(info), info.VCPEE, ports));

            int windows = 1;
            if (setting.PxPMode >= 0 && info.CapsDataMap.ContainsKey("E9") && InputSelectStructure.PIPPBPMode.TryGetValue(setting.PxPMode, out PIPPBPStructure mode))
            {
                MISCEX.SetPIPPBPMode(info, setting.PxPMode);
                windows = mode.windowCount;
            }
            if (windows < 2)
                MISCEX.SetVCP(info, VcpTypes.InputSource, setting.PCList[setting.iPCIndex].inputId);
            else
            {
                MISCEX.SetVCP(info, VcpTypes.InputSource, setting.PCList[0].inputId);
                int sources = 0;
                for (int i = 1; i < windows && i < setting.PCList.Count && i < 4; i++)
                    sources |= (setting.PCList[i].inputId & 0x1F) << (5 * (i - 1));
                MISCEX.SetVCP(info, VcpTypes.PxPPBPPIP, sources);
            }
            onDelegate?.Invoke(new MessageObject { job = TargetJob.UpdateVcpValue });
        }

        /// <summary>
        /// The upstream port of each input (the monitor's inputs, in its capabilities' order) in
        /// the USB association value e7: input i has 2 bits, with the EE table (vcpee) counted from
        /// the top (bits 15-14 for the first) and naming the port by its place in that table,
        /// else counted from the bottom (bits 1-0 for the first) and naming the port itself.
        /// </summary>
        public static Dictionary<int, USBUpstreamPort> InputUSBPorts(int e7, List<int> inputs, List<int> vcpee)
        {
            Dictionary<int, USBUpstreamPort> ports = new Dictionary<int, USBUpstreamPort>();
            for (int i = 0; i < inputs.Count && i < 8; i++)
            {
                int field = (e7 >> Shift(i, vcpee)) & 0x3;
                if (vcpee == null || field < vcpee.Count)
                    ports[inputs[i]] = (USBUpstreamPort)(vcpee == null ? field : vcpee[field]);
            }
            return ports;
        }

        /// <summary>e7 with the fields of the inputs of ports set to their ports (as InputUSBPorts reads them); the others kept.</summary>
        public static int E7Value(int e7, List<int> inputs, List<int> vcpee, Dictionary<int, USBUpstreamPort> ports)
        {
            foreach (KeyValuePair<int, USBUpstreamPort> port in ports)
            {
                int i = inputs.IndexOf(port.Key);
                int field = vcpee == null ? (int)port.Value : vcpee.IndexOf((int)port.Value);
                if (i < 0 || i >= 8 || field < 0 || field > 3 || port.Value == USBUpstreamPort.NotSet)
                    continue;
                e7 = (e7 & ~(0x3 << Shift(i, vcpee))) | (field << Shift(i, vcpee));
            }
            return e7;
        }

        private static int Shift(int input, List<int> vcpee) => 2 * (vcpee == null ? input : 7 - input);
    }
}
