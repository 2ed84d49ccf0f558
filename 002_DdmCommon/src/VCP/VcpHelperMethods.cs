/*
 * Static helpers that validate VCP source and PxP mode numbers and that pack or unpack the raw
 * values for Input Select, PIP/PBP input and video swap. For in-range fields, each Combine method
 * is the inverse of its Divide or Get counterpart. VCP, VcpCache and the value wrappers all rely
 * on that pairing. GetVcpCodeValue picks a typed wrapper for a code.
 */
using System;
using DorreTia;

using static DdmCommon.VCP.Enums;
using static DorreTia.Utility.InputSelectStructure;

namespace DdmCommon.VCP
{
    public static class VcpHelperMethods
    {
        public static bool ValidPipPbpMode(int mode)
        {
            return IsPxPMode(mode);
        }

        public static bool ValidInputSource(int source)
        {
            // NONE is defined but is no source.
            return source != (int)InputSelectName.NONE && Enum.IsDefined(typeof(InputSelectName), source);
        }

        /// <summary>
        /// Zero means NONE
        /// </summary>
        public static bool ValidPipPbpModeOrZero(int mode)
        {
            // Zero passes even when it is not a defined mode, so 0 can stand for an unset mode.
            return mode == 0 || ValidPipPbpMode(mode);
        }

        /// <summary>
        /// Zero means NONE
        /// </summary>
        public static bool ValidInputSourceOrZero(int source)
        {
            // Zero is accepted before the enum check, so empty slots in packed values pass
            // validation.
            return source == 0 || ValidInputSource(source);
        }

        /// <summary>
        /// Maps a PxP mode to its window count: two for the 2H and 2V layouts, three for the 3WIN
        /// layouts, four for the 4WIN layouts, and one for any other mode, including PXP_OFF.
        /// </summary>
        public static int PbpWindowCount(PxPModeNames mode)
        {
            switch (mode)
            {
                case PxPModeNames.PBP_2H:
                case PxPModeNames.PBP_2H_FILL:
                case PxPModeNames.PBP_2H_37:
                case PxPModeNames.PBP_2H_73:
                case PxPModeNames.PBP_2H_28:
                case PxPModeNames.PBP_2H_82:
                case PxPModeNames.PBP_2H_2575:
                case PxPModeNames.PBP_2H_7527:
                case PxPModeNames.PBP_2H_2674:
                case PxPModeNames.PBP_2H_7426:
                case PxPModeNames.PBP_2H_3367:
                case PxPModeNames.PBP_2H_6733:
                case PxPModeNames.PBP_2V:
                    return 2;
                case PxPModeNames.PBP_3WIN_L1R2:
                case PxPModeNames.PBP_3WIN_L2R1:
                case PxPModeNames.PBP_3WIN_T1B2:
                case PxPModeNames.PBP_3WIN_3C:
                case PxPModeNames.PBP_3WIN_T2B1:
                    return 3;
                case PxPModeNames.PBP_4WIN_QR:
                case PxPModeNames.PBP_4WIN_4C:
                    return 4;
                default:
                    return 1;
            }
        }

        public static (int mainSource, int commandInputSource) DivideInputSelect(int inputSelect)
        {
            // Example: 0x0A0F splits into main 0x0F and command source 0x0A; bits above 15 are
            // dropped.
            return (mainSource: inputSelect & 0x00FF, commandInputSource: (inputSelect & 0xFF00) >> 8);
        }

        public static (int source_1, int source_2, int source_3) DividePipPbpInput(int pipPBPInput)
        {
            // Each source is a 5-bit field and so ranges over 0–31. Example: 0x0C41 gives 1, 2 and
            // 3.
            return (source_1: pipPBPInput & 0x1F, source_2: (pipPBPInput >> 5) & 0x1F, source_3: (pipPBPInput >> 10) & 0x1F);
        }

        public static int CombineInputSelect(int mainSource, int commandInputSource)
        {
            // Inverse of DivideInputSelect; both inputs are masked to 8 bits.
            return ((commandInputSource & 0xFF) << 8) | (mainSource & 0xFF);
        }

        public static int CombinePipPbpInput(int source_1, int source_2, int source_3)
        {
            return ((source_3 & 0x1F) << 10) | ((source_2 & 0x1F) << 5) | (source_1 & 0x1F);
        }

        /// <summary>
        /// Windows API uses ddc/ci spec as documented in <see cref="https://docs.microsoft.com/en-us/windows/win32/api/lowlevelmonitorconfigurationapi/ne-lowlevelmonitorconfigurationapi-mc_display_usage_type"/>.
        /// But Monitors use extension proto such as  <see cref="https://download.lenovo.com/pccbbs/mobiles_pdf/t1vagrd-14-17inch_7bit_ddc-ci_commands_r101_20170731.pdf"/> 
        /// </summary>
        public static int ConvertSource(int source)
        {
            // Codes 10–13 are remapped to 27–30 and every other code passes through unchanged;
            // each remap is logged.
            int result = source;
            switch (source)
            {
                case 10: result = 27; break;
                case 11: result = 28; break;
                case 12: result = 29; break;
                case 13: result = 30; break;
            }
            if (result != source)
                Logger.LogLine(LogLevel.Information, $"[SKVM] ConvertSource: 0x{source:X} -> 0x{result:X}");
            return result;
        }

        public static bool ValidPbpPosition(int position)
        {
            // Positions 0–3 match the four slots that VcpCache swaps: the main source followed by
            // the three secondary sources.
            return 0 <= position && position < 4;
        }

        public static bool IsSwap(int value)
        {
            // Only a full 0xF top nibble counts, so 0x7000 and zero are not swap requests.
            return (value & 0xF000) == 0xF000;
        }

        public static (int x, int y) GetSwapPositions(int value)
        {
            // Example: 0xF013 gives x=1, y=3; the marker nibble is ignored here.
            return ((value & 0xF0) >> 4, value & 0x0F);
        }

        public static int CombineSwapPositions(int x, int y)
        {
            // Positions are masked to 4 bits, so 16 wraps to 0.
            return 0xF000 | ((x & 0x0F) << 4) | (y & 0x0F);
        }

        /// <summary>
        /// Returns a typed wrapper holding value for the four input and PIP/PBP codes; the USB
        /// codes and any other code yield null, so callers must check the result.
        /// </summary>
        public static IVcpCodeValue GetVcpCodeValue(VcpCode code, int value = 0)
        {
            switch (code)
            {
                case VcpCode.InputSelect:
                    return new InputSelect() { Value = value };
                case VcpCode.PIPPBPInput:
                    return new PipPbpInput() { Value = value };
                case VcpCode.PIPPBPMode:
                    return new PipPbpMode() { Value = value };
                case VcpCode.PIPPBPVideoSwap:
                    return new PipPbpVideoSwap() { Value = value };
                case VcpCode.USBCSwitch:
                    break;
                case VcpCode.USBUpstreamAssociation:
                    break;
                default:
                    break;
            }
            return null;
        }
    }
}
