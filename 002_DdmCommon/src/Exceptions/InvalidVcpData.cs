using System;

namespace DdmCommon.Exceptions
{
    /// <summary>
    /// A VCP getter returned an unacceptable value for a VCP code.
    /// This can occur if OEMs update firmware to support new features without updating VCP specs accordingly.
    /// </summary>
    public class InvalidVcpData : Exception
    {
        public InvalidVcpData()
        { 
        }
    }
}
