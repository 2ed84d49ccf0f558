/*
 * Wraps the PIP/PBP video swap VCP value. A 0xF in bits 12–15 marks a swap request, bits 4–7 hold
 * position X and bits 0–3 hold position Y. X and Y are read back from Value on each access.
 */
using System.Text;

using static DdmCommon.VCP.Enums;
using static DdmCommon.VCP.VcpHelperMethods;

namespace DdmCommon.VCP
{
    public class PipPbpVideoSwap : IVcpCodeValue
    {
        #region implement IVcpCodeValue Properties and Methods

        public VcpCode Code => VcpCode.PIPPBPVideoSwap;

        public int Value { get; set; } = 0;

        /// <summary>
        /// Valid only when the swap marker is set and both positions lie in the range 0–3.
        /// </summary>
        public bool Valid
            => IsSwap &&
               ValidPbpPosition(X) &&
               ValidPbpPosition(Y);

        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.AppendLine($"[SKVM]PipPbpVideoSwap: Code=0x{Code:X} Value=0x{Value:X} Valid:{Valid}");
            b.AppendLine($"[SKVM]PipPbpVideoSwap: X={X} Y={Y}");
            return b.ToString();
        }

        #endregion

        public PipPbpVideoSwap()
        {
        }

        public PipPbpVideoSwap(int x, int y)
        {
            // Swap X and Y to make X always smaller.
            if (x > y)
            {
                int temp = y;
                y = x;
                x = temp;
            }
            // Example: (3, 1) is reordered to x=1, y=3 and stored as 0xF013.
            SetSwapPositions(x, y);
        }

        public bool IsSwap => (Value & 0xF000) == 0xF000;

        public int X => GetSwapPositions(Value).x;

        public int Y => GetSwapPositions(Value).y;

        public void SetSwapPositions(int x, int y)
        {
            Value = CombineSwapPositions(x, y);
        }
    }
}
