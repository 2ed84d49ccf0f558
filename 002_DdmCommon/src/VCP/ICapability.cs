using System.Collections.Generic;

using static DdmCommon.VCP.Enums;

namespace DdmCommon.VCP
{
    /// <summary>
    /// APIs to figure out if VCP code is supported by monitors.
    /// </summary>
    public interface ICapability
    {
        /// <summary>
        /// Check VCP code in capability string.
        /// </summary>
        public bool IsSupportedCode(int code);

        /// <summary>
        /// Check VCP value of a given VCP code
        /// </summary>
        public bool IsSupportedValue(int code, int value);

        /// <summary>
        /// Get all supported values of a given VCP code
        /// </summary>
        public List<int> GetSupportedValues(int code);
    }
}
