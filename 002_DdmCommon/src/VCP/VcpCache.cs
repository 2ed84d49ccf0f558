/*
 * Caches the decoded input, PxP mode and source layout of a wrapped IVCP. Reads of Input Select,
 * PIP/PBP mode and PIP/PBP input are answered from the cached properties, and other codes pass
 * through to the wrapped object. Successful writes go to the wrapped object and then update the
 * cache. Fetch fills the cache from the device; until Fetch or a write runs, the properties hold
 * their default enum values. The cache shares the wrapped object's Capability and re-raises its
 * errors.
 */
using System;

using static DdmCommon.VCP.Enums;
using static DorreTia.Utility.InputSelectStructure;
using static DdmCommon.VCP.VcpHelperMethods;

namespace DdmCommon.VCP
{
    public class VcpCache : VCP
    {
        private IVCP _vcp;
        
        // Command Input Source
        public InputSelectName CmdInputSource { get; set; }

        public InputSelectName MainSource { get; set; }

        public PxPModeNames PipPbpMode { get; set; }

        public InputSelectName Source1 { get; set; }

        public InputSelectName Source2 { get; set; }

        public InputSelectName Source3 { get; set; }

        /// <summary>
        /// vcp may be null: the base then receives a default Capability, and GetValueImpl and
        /// SetValueImpl return failure.
        /// </summary>
        public VcpCache(IVCP vcp) : base(vcp?.Capability)
        {
            _vcp = vcp;
            if (_vcp != null)
                _vcp.ErrorOccurred += _vcp_ErrorOccurred;
        }

        public void UpdateCache(byte code, int value)
        {
            switch (code)
            {
                case (byte)VcpCode.InputSelect:
                    (int mainSource, int commandInputSource) = DivideInputSelect(value);
                    // Raw bytes are cast without ConvertSource, unlike in VCP.GetMainSource, so
                    // the cached sources keep the codes as read.
                    MainSource = (InputSelectName)mainSource;
                    CmdInputSource = (InputSelectName)commandInputSource;
                    break;

                case (byte)VcpCode.PIPPBPMode:
                    PipPbpMode = (PxPModeNames)value;
                    break;

                case (byte)VcpCode.PIPPBPInput:
                    (int source1, int source2, int source3) = DividePipPbpInput(value);
                    Source1 = (InputSelectName)source1;
                    Source2 = (InputSelectName)source2;
                    Source3 = (InputSelectName)source3;
                    break;

                // A swap exchanges the cached entries at positions x and y, where 0 is the main
                // source and 1–3 are the secondary sources. Example: with value 0xF002, the main
                // source and Source2 trade places; the swap value itself is not cached.
                case (byte)VcpCode.PIPPBPVideoSwap:
                    (int x, int y) = GetSwapPositions(value);
                    // Sort out the swap result for RC query
                    InputSelectName[] sortSources = { MainSource, Source1, Source2, Source3 };
                    (sortSources[x], sortSources[y]) = (sortSources[y], sortSources[x]);
                    (MainSource, Source1, Source2, Source3) = (sortSources[0], sortSources[1], sortSources[2], sortSources[3]);
                    break;

                case (byte)VcpCode.USBUpstreamAssociation:
                    break;

                case (byte)VcpCode.USBCSwitch:
                    break;
                default:
                    break;
            }
        }

        public bool GetCacheValue(byte code, out int value)
        {
            bool success = false;
            value = 0;
            switch (code)
            {
                case (byte)VcpCode.InputSelect:
                    success = true;
                    value = CombineInputSelect((int)MainSource, (int)CmdInputSource);
                    break;
                case (byte)VcpCode.PIPPBPMode:
                    success = true;
                    value = (int)PipPbpMode;
                    break;
                case (byte)VcpCode.PIPPBPInput:
                    success = true;
                    value = CombinePipPbpInput((int)Source1, (int)Source2, (int)Source3);
                    break;
                // Codes that are not cached, including the swap and USB codes, report false, so
                // GetValueImpl reads them from the wrapped object.
                default:
                    break;
            }
            return success;
        }

        public void Fetch()
        {
            bool success = false;
            int value = 0;

            // Only these three codes are read, and a failed read leaves that part of the cache
            // unchanged.
            byte[] codes = { (byte)VcpCode.InputSelect,
                             (byte)VcpCode.PIPPBPInput,
                             (byte)VcpCode.PIPPBPMode
            };

            foreach (byte code in codes)
            {
                (success, value) = _vcp.GetValue(code);
                if (success)
                {
                    UpdateCache(code, value);
                }
            }
        }

        protected override (bool success, int value) GetValueImpl(byte code)
        {
            if (_vcp == null)
                return (false, 0);

            bool success;
            int value;

            // Cache hits never reach the device, so cached codes return whatever was last stored
            // until Fetch or a successful write refreshes them.
            success = GetCacheValue(code, out value);

            if (success)
            {
                return (success, value);
            }
            else
            {
                (success, value) = _vcp.GetValue(code);
                return (success, value);
            }
        }

        protected override bool SetValueImpl(byte code, int value)
        {
            if (_vcp == null)
                return false;

            bool success = _vcp.SetValue(code, value);
            // The cache is updated only after the wrapped write reports success.
            if (success)
            {
                UpdateCache(code, value);
            }

            return success;
        }

        /// <summary>
        /// Occurs when error happend in VCP
        /// </summary>
        private void _vcp_ErrorOccurred(object sender, Exception e)
        {
            // Errors from the wrapped object are re-raised with this cache as the sender.
            OnErrorOccurred(e);
        }
    }
}
