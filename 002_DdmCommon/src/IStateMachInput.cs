namespace DdmCommon
{
    /// <summary>
    /// Marks an input that drives the network KVM state machine.
    /// </summary>
    public interface IStateMachInput
    {
    }
}
