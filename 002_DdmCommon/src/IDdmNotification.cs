namespace DdmCommon
{
    /// <summary>
    /// Marks a notification that the network KVM side raises to its listeners (display
    /// changes, plug detection, VCP sets).
    /// </summary>
    public interface IDdmNotification
    {
    }
}
