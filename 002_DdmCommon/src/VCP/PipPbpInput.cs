/*
 * Wraps the raw PIP/PBP input VCP value, which packs three secondary sources into five-bit fields:
 * source 1 in bits 0–4, source 2 in bits 5–9 and source 3 in bits 10–14. Each getter re-splits
 * Value on every read. Unlike in InputSelect, the fields are cast directly without ConvertSource.
 */
using System.Text;

using static DdmCommon.VCP.Enums;
using static DorreTia.Utility.InputSelectStructure;
using static DdmCommon.VCP.VcpHelperMethods;

namespace DdmCommon.VCP
{
    public class PipPbpInput : IVcpCodeValue
    {
        #region implement IVcpCodeValue Properties and Methods

        public VcpCode Code => VcpCode.PIPPBPInput;

        public int Value { get; set; } = 0;

        /// <summary>
        /// Valid requires all three fields to be zero or a defined source other than NONE; zero
        /// marks an empty slot.
        /// </summary>
        public bool Valid
            => ValidInputSourceOrZero((int)Source_1) &&
               ValidInputSourceOrZero((int)Source_2) &&
               ValidInputSourceOrZero((int)Source_3);

        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.AppendLine($"[SKVM]PipPbpInput: Code=0x{Code:X} Value=0x{Value:X} Valid:{Valid}");
            b.AppendLine($"[SKVM]PipPbpInput: Source_1={Source_1} Source_2={Source_2} Source_3={Source_3}");
            return b.ToString();
        }

        #endregion

        public PipPbpInput()
        {
        }

        public PipPbpInput(int source1, int source2, int source3)
        {
            SetSources(source1, source2, source3);
        }

        public InputSelectName Source_1
        {
            get
            {
                (int source1, int source2, int source3) = DividePipPbpInput(Value);
                return (InputSelectName)source1;
            }
        }

        public InputSelectName Source_2
        {
            get
            {
                (int source1, int source2, int source3) = DividePipPbpInput(Value);
                return (InputSelectName)source2;
            }
        }

        public InputSelectName Source_3
        {
            get
            {
                (int source1, int source2, int source3) = DividePipPbpInput(Value);
                return (InputSelectName)source3;
            }
        }

        public void SetSources(int source1, int source2, int source3)
        {
            // Example: sources 1, 2 and 3 combine to (3<<10)|(2<<5)|1 = 0x0C41; values above 31
            // lose their high bits.
            Value = CombinePipPbpInput(source1, source2, source3);
        }
    }
}
