namespace DDMextension.VelbeBex.VcpDataState
{
    /// <summary>
    /// State entered after a source change is requested (main source or PbP sources): as
    /// PipPbpModeIsSet, it keeps the requested values and does not read them back from the
    /// monitor until a refresh returns to Plugged.
    /// </summary>
    public class SourcesIsSet : PipPbpModeIsSet
    {
        public SourcesIsSet(BaseState preState) : base(preState)
        {
            Status = VcpDataState.Status.SourcesIsSet;
        }
    }
}
