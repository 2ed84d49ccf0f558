/*
 * Base class for reading and writing monitor VCP codes. Subclasses supply the raw transfer in
 * GetValueImpl and SetValueImpl, while GetValue and SetValue first check each code and value
 * against Capability whenever CheckCaps is true. The source, PxP mode and swap methods build or
 * split packed values with VcpHelperMethods and go through GetValue and SetValue, so the
 * capability check covers them as well. Failed or undecodable reads return NONE or PXP_OFF.
 * Subclasses forward errors to ErrorOccurred through OnErrorOccurred.
 */
using System;

using DdmCommon;
using static DdmCommon.VCP.Enums;
using static DorreTia.Utility.InputSelectStructure;
using static DdmCommon.VCP.VcpHelperMethods;
using DorreTia;

namespace DdmCommon.VCP
{
    public abstract class VCP : IVCP
    {
        protected abstract (bool success, int value) GetValueImpl(byte code);
        protected abstract bool SetValueImpl(byte code, int value);

        public Capability Capability { get; }

        /// <summary>
        /// True to use functional VCP.Capability to validate VCP code and value. 
        /// </summary>
        public bool CheckCaps { get; set; } = true;

        public VCP(Capability capability)
        {
            // A null capability is replaced by a default Capability instance, so Capability is
            // non-null after construction and the checks below need no null test.
            this.Capability = capability != null ? capability : new Capability();
        }

        public virtual (bool success, int value) GetValue(byte code)
        {
            // An unsupported code returns (false, 0) without touching the monitor; with CheckCaps
            // false, every code reaches GetValueImpl.
            if (CheckCaps && !this.Capability.IsSupportedCode(code))
                return (false, 0);

            (bool success, int value) = GetValueImpl(code);
            return (success, value);
        }

        public virtual bool SetValue(byte code, int value)
        {
            // Both the code and the specific value must be listed in the capability; otherwise
            // nothing is written and false is returned.
            if (CheckCaps && (!this.Capability.IsSupportedCode(code) || !this.Capability.IsSupportedValue(code, value)))
                return false;

            bool success = SetValueImpl(code, value);
            return success;
        }

        public virtual InputSelectName GetCommandInputSource()
        {
            (bool success, int value) = GetValue((byte)VcpCode.InputSelect);
            if (!success)
                return InputSelectName.NONE;

            // The high byte of the Input Select value is the command input source; ConvertSource
            // then remaps codes 10–13 before validation.
            int source = DivideInputSelect(value).commandInputSource;
            source = ConvertSource(source);
            // Returns NONE for undefined values; a raw 0 is NONE as well.
            if (!ValidInputSourceOrZero(source))
                return InputSelectName.NONE;

            return (InputSelectName)source;
        }

        public virtual InputSelectName GetMainSource()
        {
            (bool success, int value) = GetValue((byte)VcpCode.InputSelect);
            if (!success)
                return InputSelectName.NONE;

            int source = DivideInputSelect(value).mainSource;
            source = ConvertSource(source);
            if (!ValidInputSourceOrZero(source))
                return InputSelectName.NONE;

            return (InputSelectName)source;
        }

        public virtual bool SetMainSource(InputSelectName main)
        {
            if (!ValidInputSource((int)main))
                return false;

            // Only the main byte carries data and the command input byte is sent as zero. Example:
            // main source 0x0F gives value 0x000F.
            int value = CombineInputSelect((int)main, 0);
            bool success = SetValue((byte)VcpCode.InputSelect, value);
            return success;
        }

        public virtual PxPModeNames GetPipPbpMode()
        {
            bool success = false;
            int value = 0;

            (success, value) = GetValue((byte)VcpCode.PIPPBPMode);
            // A read failure and an unlisted mode value both fall back to PXP_OFF, so a caller
            // cannot tell "off" from "unknown".
            if (success && ValidPipPbpMode(value))
                return (PxPModeNames)value;

            return PxPModeNames.PXP_OFF;
        }

        public virtual bool SetPipPbpMode(PxPModeNames mode)
        {
            bool success = false;

            if (ValidPipPbpMode((int)mode))
                success = SetValue((byte)VcpCode.PIPPBPMode, (int)mode);

            return success;
        }

        public virtual (InputSelectName main, InputSelectName source1, InputSelectName source2, InputSelectName source3) GetSources()
        {
            // The InputSelectName.NONE will denote that the value is unknown
            InputSelectName main = GetMainSource();
            // Like SetSources, this check honours CheckCaps, so reads skip PIP input only when
            // caps are checked and the capability lacks it.
            if (CheckCaps && !this.Capability.IsSupportedCode((byte)VcpCode.PIPPBPInput))
                return (main, InputSelectName.NONE, InputSelectName.NONE, InputSelectName.NONE);

            (bool success, int value) = GetValue((byte)VcpCode.PIPPBPInput);
            if (!success)
                return (main, InputSelectName.NONE, InputSelectName.NONE, InputSelectName.NONE);


            // Undecodable fields are reset to 0, so the returned casts hold only 0 or defined
            // source names.
            int[] sources = new int[3];
            (sources[0], sources[1], sources[2]) = DividePipPbpInput(value);
            for (int i = 0; i < sources.Length; i++)
            {
                if (!ValidInputSourceOrZero(sources[i]))
                    sources[i] = 0;
            }

            return (main: main, source1: (InputSelectName)sources[0], source2: (InputSelectName)sources[1], source3: (InputSelectName)sources[2]);
        }

        public virtual bool SetSources(InputSelectName main, InputSelectName source_1 = InputSelectName.NONE, InputSelectName source_2 = InputSelectName.NONE, InputSelectName source_3 = InputSelectName.NONE)
        {
            // All four inputs are validated before any write, so an invalid secondary source also
            // leaves the main source unchanged.
            int[] sources = { (int)main, (int)source_1, (int)source_2, (int)source_3 };
            foreach (int source in sources)
            {
                if (!ValidInputSourceOrZero(source))
                    return false;
            }

            bool success;
            success = SetMainSource(main);
            if (!success)
                return false;

            // When the capability lacks PIP input, the result of the main write alone is returned
            // and the secondary sources are ignored.
            if (CheckCaps && !this.Capability.IsSupportedCode((byte)VcpCode.PIPPBPInput))
            {
                // Monitor supports main source only
                return success;
            }

            int value = CombinePipPbpInput((int)source_1, (int)source_2, (int)source_3);
            success = SetValue((byte)VcpCode.PIPPBPInput, value);
            return success;
        }

        public virtual bool SwapPosition(int x, int y)
        {
            // Swapping a position with itself, or using a position outside 0–3, is refused before
            // any write.
            if (x == y ||
                !ValidPbpPosition(x) ||
                !ValidPbpPosition(y))
                return false;

            // Example: positions 0 and 2 become 0xF002.
            int value = CombineSwapPositions(x, y);
            bool success = SetValue((byte)VcpCode.PIPPBPVideoSwap, value);
            return success;
        }

        public event EventHandler<Exception> ErrorOccurred;

        protected void OnErrorOccurred(Exception ex)
        {
            // With no subscribers, the error is dropped.
            ErrorOccurred?.Invoke(this, ex);
        }
    }
}
