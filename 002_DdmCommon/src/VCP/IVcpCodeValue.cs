/*
 * Contract for a typed wrapper around one VCP code and its raw value.
 */
using static DdmCommon.VCP.Enums;

namespace DdmCommon.VCP
{
    public interface IVcpCodeValue
    {
        VcpCode Code { get; }
        int Value { get; set; }
        bool Valid { get; }
        string ToString();
    }
}
