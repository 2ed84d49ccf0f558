using System.Text;

using static DdmCommon.VCP.Enums;
using static DorreTia.Utility.InputSelectStructure;
using static DdmCommon.VCP.VcpHelperMethods;

namespace DdmCommon.VCP
{
    /// <summary>
    /// Wraps the PIP/PBP mode code value: the whole value is one PxPModeNames mode.
    /// </summary>
    public class PipPbpMode : IVcpCodeValue
    {
        #region implement IVcpCodeValue Properties and Methods

        public VcpCode Code => VcpCode.PIPPBPMode;

        public int Value { get; set; } = 0;

        /// <summary>
        /// Valid when the value is a defined mode; 0 is PXP_OFF.
        /// </summary>
        public bool Valid => ValidPipPbpMode(Value);

        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.AppendLine($"[SKVM]PipPbpMode: Code=0x{Code:X} Value=0x{Value:X} Valid:{Valid}");
            b.AppendLine($"[SKVM]PipPbpMode: Mode={Mode} WindowCount={PbpWindowCount(Mode)}");
            return b.ToString();
        }

        #endregion

        public PxPModeNames Mode => (PxPModeNames)Value;
    }
}
