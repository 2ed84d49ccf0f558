/*
 * VCP data states, from Invalid (zero, the default) through Chosing.
 */
namespace DDMextension.VelbeBex.VcpDataState
{
    public enum Status
    {
        Invalid,
        Init,
        Unplugged,
        Plugged,
        PipPbpModeIsSet,
        SourcesIsSet,
        Chosing
    }
}
