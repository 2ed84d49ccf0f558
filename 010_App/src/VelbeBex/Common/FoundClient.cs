/*
 * Declares the callback type that receives a protobuf DiscoveryReport.
 */
using VelbeBex.Common.Proto;


namespace VelbeBex.Common
{
    public delegate void DiscoveryReportHandler(DiscoveryReport _reort);
}
