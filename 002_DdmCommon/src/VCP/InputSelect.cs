/*
 * Wraps the raw Input Select VCP value, whose low byte holds the main source and whose next byte
 * holds the command input source. The getters decode Value through the helper split and source
 * conversion on every read. Setting Value or calling SetSources therefore changes them
 * immediately, and no separate state is stored.
 */
using System;
using System.Text;

using static DdmCommon.VCP.Enums;
using static DorreTia.Utility.InputSelectStructure;
using static DdmCommon.VCP.VcpHelperMethods;

namespace DdmCommon.VCP
{
    public class InputSelect : IVcpCodeValue
    {
        #region implement IVcpCodeValue Properties and Methods

        public VcpCode Code => VcpCode.InputSelect;

        public int Value { get; set; } = 0;

        /// <summary>
        /// Valid when each decoded source, after conversion, is zero or a defined source name other
        /// than NONE.
        /// </summary>
        public bool Valid
            => ValidInputSourceOrZero((int)MainSource) &&
               ValidInputSourceOrZero((int)CommandInputSource);

        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.AppendLine($"[SKVM]InputSelect: Code=0x{Code:X} Value=0x{Value:X} Valid:{Valid}");
            b.AppendLine($"[SKVM]InputSelect: MainSource={MainSource} CommandInputSource={CommandInputSource}");
            return b.ToString();
        }

        #endregion

        public InputSelect()
        {
        }

        public InputSelect(int mainSource, int commandInputSource)
        {
            SetSources(mainSource, commandInputSource);
        }

        public InputSelectName MainSource
        {
            get
            {
                int mainSource = DivideInputSelect(Value).mainSource;
                return (InputSelectName)ConvertSource(mainSource);
            }
        }

        public InputSelectName CommandInputSource
        {
            get
            {
                // Example: Value 0x0A0F yields command source 10, which ConvertSource turns into
                // 27 before the cast.
                int commandInputSource = DivideInputSelect(Value).commandInputSource;
                return (InputSelectName)ConvertSource(commandInputSource);
            }
        }

        // ref. VCP.Enum.PIPPBPInputSource
        // Match the layout of PipPbpInput for backward compatibility
        public InputSelectName Source_0 => MainSource;

        public void SetSources(int mainSource, int commandInputSource)
        {
            // Each source is masked to its low byte, so out-of-range inputs are truncated rather
            // than rejected.
            Value = CombineInputSelect(mainSource, commandInputSource);
        }
    }
}
