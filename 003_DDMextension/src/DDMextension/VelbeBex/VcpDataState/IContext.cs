namespace DDMextension.VelbeBex.VcpDataState
{
    public interface IContext
    {
        void SetVcpDataState(BaseState newState);

        /// <summary>
        /// Shared lock object for state changes, so callers synchronise on the same instance.
        /// </summary>
        object VcpDataStateLock { get; }

        /// <summary>
        /// The prefix of the states' log lines.
        /// </summary>
        string LogPrefix() => "[SKVM][VcpDataState] ";

        /// <summary>
        /// The prefix of a state's error lines, naming where the error came from.
        /// </summary>
        string ErrorPrefix([System.Runtime.CompilerServices.CallerMemberName] string member = "") => $"[SKVM][VcpDataState] {member}: ";
    }
}
