namespace DDMextension.VelbeBex.VcpDataState
{
    public interface IContext
    {
        void SetVcpDataState(BaseState newState);

        /// <summary>
        /// Shared lock object for state changes, so callers synchronise on the same instance.
        /// </summary>
        object VcpDataStateLock { get; }
    }
}
